/*
 * Receives the Xsquare host over WCF for one session. It first checks that the agent is not
 * stopping and that the caller's session id matches. It then hands the host to the notification
 * sender before raising NewXsquareHost for other listeners.
 */
using Fta.ServiceProtocol;
using System;
using System.ServiceModel;

namespace Fta.Core
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class FtaConfigService : IFtaConfigService
    {
        private readonly INotificationSender _notificationSender;
        private readonly string _sessionId;
        /// <summary>
        /// Volatile because Stop and the service calls can run on different threads; once it is
        /// set, every later call faults.
        /// </summary>
        private volatile bool _stopped;

        public event EventHandler<HostEventArgs> NewXsquareHost;

        public FtaConfigService(INotificationSender notificationSender, string sessionId)
        {
            _notificationSender = notificationSender;
            _sessionId = sessionId;
        }

        public void SetXsquareHost(string sessionId, string hostName)
        {
            if (_stopped)
            {
                throw new FaultException("The file transfer agent is stopping");
            }
            if (sessionId != _sessionId)
            {
                throw new FaultException(string.Format("Unknown session id {0}", sessionId));
            }

            _notificationSender.SetXsquareHost(hostName);
            NewXsquareHost?.Invoke(this, new HostEventArgs(hostName));
        }

        public void Stop()
        {
            _stopped = true;
        }
    }
}
