/*
 * Starts transfer jobs and cancels every running one.
 */
using Fta.ServiceProtocol;

namespace Fta.Core
{
    public interface IJobHandler
    {
        void StartJob(TransferJob job);

        void CancelAllJobs();
    }
}
