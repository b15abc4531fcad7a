/*
 * Posts job notifications to the JobNotificationService at the current Xsquare host, using a new
 * channel for each notification. A single lock serializes host changes, sends and disposal.
 */
using Fta.ServiceProtocol;
using ProjectBase.Logging;
using ProjectBase.Tools.Logging.Wrapper;
using System;
using System.ServiceModel;

namespace Fta.Core
{
    public class NotificationSender : INotificationSender
    {
        private static readonly ILogger Logger = LoggerHelper.LoggerFactory.GetLogger(typeof(NotificationSender));

        private readonly object _lock = new object();
        private ChannelFactory<IJobNotificationService> _factory;

        public void SetXsquareHost(string hostName)
        {
            lock (_lock)
            {
                // Lock is re-entrant on the same thread, so Dispose can take it again here; it
                // aborts the previous factory.
                Dispose();
                // An empty host leaves no factory, so later sends fail inside the try and are only
                // logged.
                if (hostName != "")
                {
                    _factory = new ChannelFactory<IJobNotificationService>(new BasicHttpBinding(), string.Format("http://{0}/JobNotificationService/", hostName));
                }
            }
        }

        public void Send(JobNotification notification)
        {
            lock (_lock)
            {
                try
                {
                    var channel = _factory.CreateChannel();
                    channel.Notify(notification);
                    ((IClientChannel)channel).Close();
                }
                catch (Exception e)
                {
                    Logger.LogErrorFormat("Could not notify job {0} {1} to Xsquare: {2}", notification.JobId, notification.State, e.Message);
                }
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _factory?.Abort();
                _factory = null;
            }
        }
    }
}
