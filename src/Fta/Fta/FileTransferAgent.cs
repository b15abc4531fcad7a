/*
 * Wires the agent's two servers, job handling, notifications and network announcement into one
 * unit with a start and stop lifecycle. The constructor builds the notification sender, a
 * JobHandler over the processor factory, a config server and a job server. Start opens both
 * servers and then announces their addresses through the BonjourManager, together with the current
 * license validity. When the config service reports a new host, the announcement is republished
 * and job intake on the job service is switched on or off. Stop takes everything down in a fixed
 * order.
 */
using Fta.Core;
using Fta.JobProcessors;
using Fta.JobProcessors.Aspera;
using Fta.ServiceProtocol;
using ProjectBase.Logging;
using ProjectBase.Tools.Logging.Wrapper;
using System;
using System.Globalization;
using System.Linq;
using System.ServiceModel.Channels;
using XsquarePublication;

namespace Fta
{
    public class FileTransferAgent
    {
        private readonly Server<FtaConfigService> _configService;
        private readonly Server<FtaJobService> _jobService;
        private readonly BonjourManager _bonjour;
        private readonly IJobHandler _jobHandler;
        private readonly NotificationSender _notificationSender;
        private static readonly ILogger Logger = LoggerHelper.LoggerFactory.GetLogger(typeof(FileTransferAgent));

        private ILicenseManager _license;

        /// <summary>
        /// sessionId and applicationId go only to the BonjourManager and the config service. A null
        /// jobListeningDelegate leaves JobReceived unsubscribed.
        /// </summary>
        public FileTransferAgent(string sessionId, string applicationId, IJobProcessorFactory processorFactory, ILicenseManager license, EventHandler<Message> jobListeningDelegate)
        {
            _license = license;

            _bonjour = new BonjourManager();
            _bonjour.SetApplicationIds(applicationId, sessionId);

            _notificationSender = new NotificationSender();
            _jobHandler = new JobHandler(_notificationSender, processorFactory);

            // The notification sender is shared: the config service receives it directly and the
            // job handler was built over it, so it must exist before either is created.
            this._configService = CreateConfigService(_notificationSender, sessionId);
            this._jobService = CreateJobService();
            if (jobListeningDelegate != null)
            {
                this._jobService.JobReceived += jobListeningDelegate;
            }
        }

        public void Start()
        {
            this._configService.Start();
            this._jobService.Start();

            // This runs after both Start calls, since the endpoints are read from BaseAddresses.
            // Only the first address of each server is announced, and the port comes from the
            // config server's address.
            this._bonjour.SetEndPoints(_jobService.BaseAddresses.First().ToString(), this._configService.BaseAddresses.First().ToString(), this._configService.BaseAddresses.First().Port);
            this._bonjour.Publish(_license.LicenseValidity());
        }

        private Server<FtaJobService> CreateJobService()
        {
            FtaJobService service = new FtaJobService(_jobHandler, _license);
            return Server<FtaJobService>.CreateServer(service, CultureInfo.CurrentCulture);
        }

        public void Stop()
        {
            this._bonjour.Unpublish();
            this._bonjour.Dispose();

            if (this._configService != null)
            {
                this._configService.Service.Stop();
            }

            if (this._jobService != null)
            {
                // Job intake is disabled before CancelAllJobs, and both servers are closed only
                // after the cancellation.
                this._jobService.Service.DisableJobs();
            }

            this._jobHandler.CancelAllJobs();

            if (this._jobService != null)
            {
                this._jobService.Stop();
            }

            if (this._configService != null)
            {
                this._configService.Stop();
            }

            _notificationSender.Dispose();

            FaspManagerSingleton.Destroy();
        }

        private Server<FtaConfigService> CreateConfigService(INotificationSender notificationSender, string sessionId)
        {
            var service = new FtaConfigService(notificationSender, sessionId);
            service.NewXsquareHost += OnNewXsquareHost;

            return Server<FtaConfigService>.CreateServer(service, CultureInfo.CurrentCulture);
        }

        private void OnNewXsquareHost(object sender, HostEventArgs e)
        {
            PublishBonjourOnNewXsquareHost(e);
            ToggleJobServerOnNewXsquareHost(e);
        }

        private void PublishBonjourOnNewXsquareHost(HostEventArgs e)
        {
            _bonjour.SetXsquareHost(e.HostName);
            _bonjour.Publish(_license.LicenseValidity());
        }

        private void ToggleJobServerOnNewXsquareHost(HostEventArgs e)
        {
            // An empty host name disables job intake and any other name enables it, so intake
            // follows the most recent host reported.
            if (e.HostName == "")
            {
                _jobService.Service.DisableJobs();
            }
            else
            {
                _jobService.Service.EnableJobs();
            }
        }
    }

}
