using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using JR.Utils.GUI.Forms;
using log4net;
using log4net.Config;

namespace IEXplorer
{
    static class Program
    {
        //Get a logger instance for this class to do the logging 
        private static readonly ILog log = LogManager.GetLogger(typeof(Program));

        //Start value as 1 in order that if user restored the down-sized window, 
        //the window will still appear in normal size rather than be very small 
        private const int SW_SHOWNORMAL = 1;

        //Window functions imported from User32.dll 
        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // A non-null result means another copy is running; it is brought forward instead of
            // starting a second one.
            Process instance = Utils.RunningInstance();
            if (instance == null)
            {
                Application.EnableVisualStyles();

                // Logging is configured from a file relative to the working directory, so
                // launching from elsewhere may leave logging unconfigured.
                XmlConfigurator.Configure(new FileInfo("log4net.xml"));

                // Handlers are attached before the form is created so that any failure during form
                // construction or later is shown and logged instead of ending the process
                // silently.
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                Application.ThreadException += Application_ThreadException;

                Application.Run(new Mainfrm());
            }
            else
                HandleRunningInstance(instance);
        }


        //Bring the already running instance to the front 
        public static void HandleRunningInstance(Process instance)
        {
            ShowWindowAsync(instance.MainWindowHandle, SW_SHOWNORMAL);
            //Set the real instance to be the foreground window 
            SetForegroundWindow(instance.MainWindowHandle);
        }

        /// <summary>
        /// Raised for exceptions on any thread; the cast assumes the thrown object is an Exception.
        /// Application.Exit in finally runs even if showing the message or logging throws.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                Exception ex = (Exception)e.ExceptionObject;
                FlexibleMessageBox.Show(null, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
                log.Error(ex.Message);
                log.Error(ex.StackTrace);

            }
            finally
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Raised for exceptions on the UI thread; instead of letting the app continue in an
        /// unknown state, it always exits after reporting.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            try
            {
                FlexibleMessageBox.Show(null, e.Exception.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
                log.Error(e.Exception.Message);
                log.Error(e.Exception.StackTrace);

            }
            finally
            {
                Application.Exit();
            }
        }
    }
}
