/*
 * Runs a job through the shared FaspManager with the job's paths, progress callback and token,
 * returning when Transfer returns.
 */
using Fta.ServiceProtocol;
using System;
using System.Threading;

namespace Fta.JobProcessors.Aspera
{
    public class AsperaJobProcessor : IJobProcessor
    {
        public void Process(TransferJob job, Action<int> progress, CancellationToken cancellation)
        {
            FaspManagerSingleton.Instance.Transfer(job.Source, job.Destination, progress, cancellation);
        }
    }
}
