/*
 * Carries out one transfer, reporting percent progress and honouring a cancellation token.
 */
using Fta.ServiceProtocol;
using System;
using System.Threading;

namespace Fta.JobProcessors
{
    public interface IJobProcessor
    {
        void Process(TransferJob job, Action<int> progress, CancellationToken cancellation);
    }
}
