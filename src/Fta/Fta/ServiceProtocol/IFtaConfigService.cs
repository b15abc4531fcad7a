/*
 * Service contract through which a caller sets the Xsquare host for its session.
 */
using System.ServiceModel;

namespace Fta.ServiceProtocol
{
    [ServiceContract]
    public interface IFtaConfigService
    {
        [OperationContract]
        void SetXsquareHost(string sessionId, string hostName);
    }
}
