/*
 * Adapts the FileTransferAgent to the Topshelf ServiceControl contract and lets a caller block
 * until the service is stopped. The constructor reads the persisted application id, picks a
 * license manager and builds the agent. Start and Stop forward to the agent, log, and turn any
 * exception into a false result. A ManualResetEvent links Stop to WaitStop.
 */
using ProjectBase.Logging;
using System;
using Topshelf;
using ProjectBase.Tools.Logging.Wrapper;
using Fta.Core;
using Fta.JobProcessors;
using System.Threading;
using System.Reflection;

namespace Fta
{
    public class FtaService : ServiceControl
    {
        private static ILogger Logger = LoggerHelper.LoggerFactory.GetLogger(typeof(FtaService));

        const string ApplicationName = "FileTransferAgent";
        const string CompanyName = "Torbetor Broadcast Equipment";

        public static readonly string ServiceName = string.Format("TORBETOR {0}", ApplicationName);
        public const string ServiceDescription = "File transfer agent";

        private readonly String _serviceName;
        private readonly FileTransferAgent _agent;
        /// <summary>
        /// Starts signaled, so WaitStop returns at once before a successful Start. Start resets it
        /// and Stop sets it again.
        /// </summary>
        private ManualResetEvent _event = new ManualResetEvent(true);

        public FtaService(string serviceName, bool noLicense)
        {
            _serviceName = serviceName;

            var config = new StaticConfig<FtaConfig>(ApplicationName, CompanyName);
            // A new session id is made on every construction, unlike the application id, which is
            // kept in the static config file.
            var sessionId = Guid.NewGuid().ToString();
            var license = noLicense ? (ILicenseManager)new NoLicenseManager(): (ILicenseManager)new FtaLicenseManager();

            _agent = new FileTransferAgent(sessionId, config.Config.ApplicationId, new JobProcessorFactory(), license, null);

            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
        }

        /// <summary>
        /// Any unhandled exception in the process is logged as fatal and ends it with exit code 1.
        /// </summary>
        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.LogFatal(e.ExceptionObject.ToString());
            Environment.Exit(1);
        }


        public bool Start(HostControl hostControl = null)
        {
            try
            {
                var version = Assembly.GetExecutingAssembly().GetName().Version;
                LoggerHelper.LoggerFactory.GetLogger("Versions").LogInfoFormat("Starting {0} v {1}", _serviceName, version);
                _agent.Start();
                // Reset only after the agent has started; if Start throws, the event stays
                // signaled and false is returned.
                _event.Reset();
                return true;
            }
            catch(Exception e)
            {
                Logger.LogFatalFormat("Failed to start : {0}", e);
                return false;
            }
        }

        public bool Stop(HostControl hostControl = null)
        {
            try
            {
                Logger.LogInfoFormat("Stopping {0} ...", _serviceName);

                _agent.Stop();
                _event.Set();

                Logger.LogInfoFormat("{0} stopped.", _serviceName);

                return true;
            }
            catch(Exception e)
            {
                Logger.LogErrorFormat("Could not stop service {0} properly: {1}", _serviceName, e);
                return false;
            }
        }

        public void WaitStop()
        {
            _event.WaitOne();
        }
    }
}
