/*
 * Runs the Web API host either as a Windows service or, through the static UruchomHost, from the
 * configuration window. It also registers or removes the service with sc.exe. The address comes
 * from KonfZALTAREN.Singleton.BaseUri, and the host returned by UruchomHost must be disposed to
 * stop listening.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;
using DrariDex;
using Microsoft.Owin.Hosting;

namespace ZALTARENMobileServer
{
    public class ServerService : ServiceBase
    {
        public const string NazwaUslugi = "ZALTARENMobileServer";

        IDisposable m_Host;

        public ServerService()
        {
            ServiceName = NazwaUslugi;
        }

        /// <summary>
        /// Metoda - Uruchamia host Web API (DrariDex.Startup) pod adresem z konfiguracji
        /// </summary>
        public static IDisposable UruchomHost()
        {
            string adres = KonfZALTAREN.Singleton.BaseUri;
            // A null BaseUri means no address is configured, so starting is refused.
            if (adres == null)
            {
                throw new Exception("Brak konfiguracji adresu serwera (AdresIp, Port)");
            }
            IDisposable host = WebApp.Start<Startup>(adres);
            Logowanie.Get.ZapiszDoLogu("Serwer nasłuchuje pod adresem " + adres);
            return host;
        }

        protected override void OnStart(string[] args)
        {
            var log = Logowanie.Get;
            // OnStop sets the log's Stop flag, so a start after an earlier stop in the same
            // process restarts the log before writing to it.
            if (log.Stop)
            {
                log.Start();
            }
            log.ZapiszDoLogu("Start usługi " + NazwaUslugi);
            try
            {
                m_Host = UruchomHost();
            }
            catch (Exception ex)
            {
                log.ZapiszDoLogu("Błąd startu usługi: " + ex.Message);
                log.Stop = true;
                // Rethrowing lets the service controller report the start as failed.
                throw;
            }
        }

        protected override void OnStop()
        {
            if (m_Host != null)
            {
                m_Host.Dispose();
                m_Host = null;
            }
            Logowanie.Get.ZapiszDoLogu("Stop usługi " + NazwaUslugi);
            Logowanie.Get.Stop = true;
        }

        public static void Install()
        {
            string sciezka = Assembly.GetExecutingAssembly().Location;
            // sc.exe needs the space after "binPath=" and "start="; the quotes keep a path with
            // spaces intact.
            UruchomSc("create " + NazwaUslugi + " binPath= \"" + sciezka + "\" start= auto");
        }

        public static void Uninstall()
        {
            UruchomSc("delete " + NazwaUslugi);
        }

        static void UruchomSc(string argumenty)
        {
            var psi = new ProcessStartInfo("sc.exe", argumenty)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            using (var proces = Process.Start(psi))
            {
                // Output is read to the end before waiting, so a full output pipe cannot block the
                // child process.
                string wynik = proces.StandardOutput.ReadToEnd();
                proces.WaitForExit();
                if (proces.ExitCode != 0)
                {
                    // A nonzero exit code becomes an exception carrying sc.exe's own output.
                    throw new Exception(wynik.Trim());
                }
            }
        }
    }
}
