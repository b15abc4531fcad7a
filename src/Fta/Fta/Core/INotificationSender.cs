/*
 * Sends job notifications to the current Xsquare host; disposable.
 */
using Fta.ServiceProtocol;
using System;

namespace Fta.Core
{
    public interface INotificationSender : IDisposable
    {
        void SetXsquareHost(string hostName);

        void Send(JobNotification notification);
    }
}
