using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

// The tests share the one started program (its sides, session parameters and database).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace STOR.Tests
{
    /// <summary>The program as README's start command runs it (host.settings.xml beside the tests), started once.</summary>
    public static class TestHost
    {
        private static readonly Lazy<Host.Host> host = new Lazy<Host.Host>(() =>
        {
            PutTestCertificateIntoStore();
            StartMarkingService();
            var h = new Host.Host(GEst.Configuration.HostSettings.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "host.settings.xml")));
            h.Start();
            return h;
        });

        public static Host.Host Instance => host.Value;

        /// <summary>The test certificate with its key in the user's store, where SelectCertificateForm reads it, as the
        /// start command puts it there (make-test-certificate.sh beside the tests).</summary>
        private static void PutTestCertificateIntoStore()
        {
            using (var script = Process.Start(new ProcessStartInfo("bash", "make-test-certificate.sh --store") { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false }))
            {
                script.WaitForExit();
                if (script.ExitCode != 0) throw new InvalidOperationException("make-test-certificate.sh --store: exit code " + script.ExitCode);
            }
        }

        /// <summary>The marking service's stand-in (Mdlp.exe beside the tests), started before the host as the start
        /// command starts it, and ended with the tests.</summary>
        private static void StartMarkingService()
        {
            var listening = new ManualResetEventSlim();
            var mdlp = new Process { StartInfo = new ProcessStartInfo("mono", "Mdlp.exe") { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false, RedirectStandardOutput = true } };
            mdlp.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("Mdlp: listening")) listening.Set(); };
            mdlp.Start();
            mdlp.BeginOutputReadLine();
            // The tests run in an application domain of their own, unloaded at the end (else the process ends).
            EventHandler end = (s, e) => { if (!mdlp.HasExited) mdlp.Kill(); };
            AppDomain.CurrentDomain.DomainUnload += end;
            AppDomain.CurrentDomain.ProcessExit += end;
            while (!listening.Wait(100))
                if (mdlp.HasExited) throw new InvalidOperationException("Mdlp.exe ended before it listened");
        }
    }
}
