/*
 * Event data carrying the Xsquare host name that was just set.
 */
using System;

namespace Fta.Core
{
    public class HostEventArgs : EventArgs
    {
        public HostEventArgs(string hostName)
        {
            HostName = hostName;
        }

        public string HostName { get; }
    }
}
