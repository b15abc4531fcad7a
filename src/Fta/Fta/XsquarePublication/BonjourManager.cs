/*
 * Keeps the values the agent advertises and publishes them as one service registration, named by
 * the application id, on the given port. The text entries carry the session id, both service URLs,
 * the Xsquare host and the licence flag. Setters only store values, which show up at the next
 * Publish.
 */
using Bonjour;
using ProjectBase.Logging;
using ProjectBase.Tools.Logging.Wrapper;
using System;
using System.Collections.Generic;

namespace XsquarePublication
{
    public class BonjourManager : IDisposable
    {
        private static readonly ILogger Logger = LoggerHelper.LoggerFactory.GetLogger(typeof(BonjourManager));

        private string _applicationId;
        private string _sessionId;
        private string _jobUrl;
        private string _configUrl;
        private int _port;
        /// <summary>
        /// Stays empty until a host is set, so an earlier Publish advertises an empty xsquareHost
        /// entry.
        /// </summary>
        private string _xsquareHost = "";
        private ServiceRegistration _registration;

        public void SetApplicationIds(string applicationId, string sessionId)
        {
            _applicationId = applicationId;
            _sessionId = sessionId;
        }

        public void SetEndPoints(string jobUrl, string configUrl, int port)
        {
            _jobUrl = jobUrl;
            _configUrl = configUrl;
            _port = port;
        }

        public void SetXsquareHost(string host)
        {
            _xsquareHost = host;
        }

        /// <summary>
        /// Replaces any earlier registration so that at most one is live; licenseValid.ToString
        /// gives True or False.
        /// </summary>
        public void Publish(bool licenseValid)
        {
            Unpublish();
            _registration = new ServiceRegistration(_applicationId, _port, new Dictionary<string, string>
            {
                { "sessionId", _sessionId },
                { "jobUrl", _jobUrl },
                { "configUrl", _configUrl },
                { "xsquareHost", _xsquareHost },
                { "license", licenseValid.ToString() }
            });
            Logger.LogInfoFormat("Published {0} on port {1}, Xsquare host '{2}', license {3}", _applicationId, _port, _xsquareHost, licenseValid);
        }

        public void Unpublish()
        {
            _registration?.Dispose();
            _registration = null;
        }

        public void Dispose()
        {
            Unpublish();
        }
    }
}
