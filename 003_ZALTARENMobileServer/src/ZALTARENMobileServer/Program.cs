/*
 * Chooses the run mode from the command-line arguments. "install" and "uninstall" call the
 * matching ServerService method, print the outcome and exit. Otherwise an interactive session
 * shows the FrmSerwis window, and a non-interactive start runs ServerService under the Windows
 * service control manager.
 */
using System;
using System.Linq;
using System.ServiceProcess;

namespace ZALTARENMobileServer
{
    static class Program
    {
        /// <summary>
        /// Główny punkt wejścia dla aplikacji.
        /// </summary>
        static void Main(string[] args)
        {
            if (args.Contains("install"))
            {
                try
                {
                    ServerService.Install();
                    Console.WriteLine($"Usługa {ServerService.NazwaUslugi} została zainstalowana.");
                }
                catch (Exception ex)
                {
                    // Walks down to the innermost exception so the printed message is the root
                    // cause rather than a wrapper's text.
                    while (ex.InnerException != null)
                        ex = ex.InnerException;
                    Console.WriteLine(ex.Message);
                }
                return;
            }

            if (args.Contains("uninstall"))
            {
                try
                {
                    ServerService.Uninstall();
                    Console.WriteLine($"Usługa {ServerService.NazwaUslugi} została usunięta.");
                }
                catch (Exception ex)
                {
                    while (ex.InnerException != null)
                        ex = ex.InnerException;
                    Console.WriteLine(ex.Message);
                }
                return;
            }

            if (Environment.UserInteractive)
            {
                bool debug = args.Contains("debug");
                if (!debug)
                {
                    // When the service is registered, its own process has the same name, so two
                    // processes are allowed. For example, with the service process plus this
                    // window, the count is 2, which is not greater than 2; a third copy would be
                    // refused.
                    var maxInstances = ServiceController.GetServices().Any(x => x.ServiceName == ServerService.NazwaUslugi) ? 2 : 1;
                    string nazwaProcesu;
                    using (var proces = System.Diagnostics.Process.GetCurrentProcess())
                        nazwaProcesu = proces.ProcessName;
                    if (System.Diagnostics.Process.GetProcesses().Count(x => x.ProcessName == nazwaProcesu) > maxInstances)
                    {
                        System.Windows.Forms.MessageBox.Show($"Program {nazwaProcesu} jest już otwarty.");
                        return;
                    }
                }

                // In debug mode the single-instance check above is skipped, and the flag is passed
                // on to the form.
                using (var f = new FrmSerwis())
                {
                    f.Debugging = debug;
                    System.Windows.Forms.Application.Run(f);
                }
            }
            else
            {
                ServiceBase.Run(new ServerService());
            }
        }
    }
}
