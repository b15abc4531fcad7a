/*
 * One-way contract for job notifications, so the sender gets no reply or fault back.
 */
using System.ServiceModel;

namespace Fta.ServiceProtocol
{
    [ServiceContract]
    public interface IJobNotificationService
    {
        [OperationContract(IsOneWay = true)]
        void Notify(JobNotification notification);
    }
}
