/*
 * Collects each notification posted to it in a blocking queue; as a single instance, every call
 * feeds the same queue, which the tests drain with a timeout.
 */
using Fta.ServiceProtocol;
using System.Collections.Concurrent;
using System.ServiceModel;

namespace Fta.Tests
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class JobNotificationService : IJobNotificationService
    {
        public BlockingCollection<JobNotification> Notifications { get; } = new BlockingCollection<JobNotification>();

        public void Notify(JobNotification notification)
        {
            Notifications.Add(notification);
        }
    }
}
