/*
 * Runs the agent as a desktop process with a tray icon instead of under a service host. Main hooks
 * console control events and then starts an FtaService. A background task waits for that service
 * to stop and then ends the process. Meanwhile the main thread runs a dispatcher loop behind the
 * tray icon, whose Exit item stops the service.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Windows.Threading;
using ProjectBase.Tools.Logging.Wrapper;
using ProjectBase.Logging;
using System.Reflection;
using Fta.Core;

namespace Fta
{
    public class Program
    {
        /// <summary>
        /// These values match the Windows console control event codes passed to the handler.
        /// </summary>
        enum CtrlType
        {
            CTRL_C_EVENT = 0,
            CTRL_BREAK_EVENT = 1,
            CTRL_CLOSE_EVENT = 2,
            CTRL_LOGOFF_EVENT = 5,
            CTRL_SHUTDOWN_EVENT = 6
        }

        [DllImport("Kernel32")]
        private static extern bool SetConsoleCtrlHandler(EventHandler handler, bool add);

        private delegate bool EventHandler(CtrlType sig);

        // To build a menuItem
        //
        // http://stackoverflow.com/questions/827879/simplest-way-to-display-system-tray-icon-in-c-sharp
        //
        static void InitSysTrayAndWaitQuitMsg()
        {
            _ni = new NotifyIcon { ContextMenu = new ContextMenu() };

            // Create menuItem
            MenuItem menuItem = new MenuItem { Text = "Exit" };
            menuItem.Click += (sender, args) =>
            {
                _fta.Stop();
            };
            _ni.ContextMenu.MenuItems.Add(menuItem);

            // Create TrayIcon equipment
            _ni.Text = string.Format("FTA {0}", Assembly.GetExecutingAssembly().GetName().Version);
            _ni.Icon = global::Fta.Properties.Resources.FileTransfer_IN;
            _ni.Visible = true;

            // Run the message loop
            Dispatcher.Run();

            _fta.Stop();
        }
        
        const string FtaServiceName = "TORBETORFileTransferAgent";
        const string FtaServiceDisplayName = "TORBETOR File Transfer Agent Service";
        const string FtaServiceDescription = "Handles tranfer jobs sent from Xsquare";

        private static ILogger Logger = LoggerHelper.GetLogger(typeof(Program));
        private static NotifyIcon _ni;
        /// <summary>
        /// Keeping the delegate in a static field keeps it reachable while the native handler list
        /// refers to it; a collected delegate would fail on the next console event.
        /// </summary>
        static EventHandler _handler;
        private static FtaService _fta;

        static bool Handler(CtrlType sig)
        {
            switch (sig)
            {
                case CtrlType.CTRL_C_EVENT:
                case CtrlType.CTRL_LOGOFF_EVENT:
                case CtrlType.CTRL_SHUTDOWN_EVENT:
                case CtrlType.CTRL_CLOSE_EVENT:
                // Every signal takes the same path: stop the service, then exit with code 0.
                // Environment.Exit does not return, so the false result is never reached.
                default:
                    _fta.Stop();
                    Environment.Exit(0);
                    return false;
            }
        }

        /// <summary>
        /// Only logs the message; the process is not ended here.
        /// </summary>
        private static void FatalErrorHandler(object sender, UnhandledExceptionEventArgs args)
        {
            var ex = (Exception)args.ExceptionObject;
            Logger.LogFatalFormat("Exiting {0}", ex.Message);
        }

        public static void Main(string[] args)
        {

            AppDomain.CurrentDomain.UnhandledException += FatalErrorHandler;

            _handler += Handler;
            SetConsoleCtrlHandler(_handler, true);
            
            // A matching argument makes FtaService use NoLicenseManager.
            ManualRun(args.Contains("<no-license-switch>"));
        }

        private static void ManualRun(bool nolicense)
        {
            _fta = new FtaService(Program.FtaServiceName, nolicense);
            if (!_fta.Start())
            {
                Environment.Exit(1);
            }

            // Any call to FtaService.Stop, such as from the tray menu, releases WaitStop here;
            // this task then disposes the icon and exits the process with code 0.
            Task.Factory.StartNew(() =>
            {
                _fta.WaitStop();
                _ni.Dispose();
                Logger.LogInfoFormat("Exiting {0}", FtaServiceName);
                Environment.Exit(0);
            });

            InitSysTrayAndWaitQuitMsg();

            Logger.LogInfoFormat("Exiting {0}", FtaServiceName);
            _ni.Dispose();
        }
    }
}
