/*
 * Accepts transfer jobs over WCF only while the licence is valid and jobs are enabled, logging and
 * throwing a fault otherwise. An accepted job is logged and handed to the job handler; the enable
 * flag is switched by EnableJobs and DisableJobs from other threads, hence volatile.
 */
using Fta.ServiceProtocol;
using ProjectBase.Logging;
using ProjectBase.Tools.Logging.Wrapper;
using System.ServiceModel;

namespace Fta.Core
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class FtaJobService : IFtaJobService
    {
        private static readonly ILogger Logger = LoggerHelper.LoggerFactory.GetLogger(typeof(FtaJobService));

        private readonly IJobHandler _jobHandler;
        private readonly ILicenseManager _license;
        private volatile bool _jobsEnabled;

        public FtaJobService(IJobHandler jobHandler, ILicenseManager license)
        {
            _jobHandler = jobHandler;
            _license = license;
        }

        public void SubmitJob(TransferJob job)
        {
            // The licence is checked first, so with neither a licence nor a host the fault reads
            // No valid license.
            if (!_license.LicenseValidity())
            {
                Refuse(job, "No valid license");
            }
            if (!_jobsEnabled)
            {
                Refuse(job, "Jobs are disabled: no Xsquare host is registered");
            }

            Logger.LogInfoFormat("Job {0} accepted: {1} to {2}", job.JobId, job.Source, job.Destination);
            _jobHandler.StartJob(job);
        }

        public void EnableJobs()
        {
            _jobsEnabled = true;
        }

        public void DisableJobs()
        {
            _jobsEnabled = false;
        }

        /// <summary>
        /// Logs the refusal and always throws a FaultException carrying the reason, so SubmitJob
        /// never reaches StartJob after it.
        /// </summary>
        private static void Refuse(TransferJob job, string reason)
        {
            Logger.LogErrorFormat("Job {0} refused: {1}", job.JobId, reason);
            throw new FaultException(reason);
        }
    }
}
