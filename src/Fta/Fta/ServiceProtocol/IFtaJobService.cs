/*
 * Service contract for submitting a transfer job to the agent.
 */
using System.ServiceModel;

namespace Fta.ServiceProtocol
{
    [ServiceContract]
    public interface IFtaJobService
    {
        [OperationContract]
        void SubmitJob(TransferJob job);
    }
}
