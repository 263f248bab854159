/*
 * Lets only one copy of the app run, using a named mutex. The process that acquires it runs
 * Velopack's startup hook, builds and runs the WPF App, and releases the mutex when Run returns.
 * Any later process asks Windows to show the running process's main window maximized.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using Velopack;

namespace Single
{
    public class Program
    {
        private static Mutex mutex = new Mutex(true, "{EBE2FBED-5324-4E29-B2D5-2043B5CA11C3}");

        private const int SW_SHOWMAXIMIZED = 3;

        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [STAThread]
        private static void Main()
        {
            // A zero timeout makes WaitOne return at once; false means another process holds the
            // mutex.
            if (mutex.WaitOne(TimeSpan.Zero, true))
            {
                VelopackApp.Build().Run();
                var app = new App();
                app.InitializeComponent();
                app.ConfigureServices();
                app.Run();
                mutex.ReleaseMutex();
            }
            else
            {
                var process = Process.GetProcesses().Where(x => x.ProcessName == "Single").FirstOrDefault();
                // MainWindowHandle is zero when that process has no main window, so nothing is
                // shown then.
                IntPtr programExecutando = process == null ? IntPtr.Zero : process.MainWindowHandle;
                if (!programExecutando.Equals(IntPtr.Zero))
                {
                    ShowWindowAsync(programExecutando, SW_SHOWMAXIMIZED);
                }
            }
        }
    }
}
