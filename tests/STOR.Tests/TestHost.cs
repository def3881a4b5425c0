using System;
using System.IO;

// The tests share the one started program (its sides, session parameters and database).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace STOR.Tests
{
    /// <summary>The program as README's start command runs it (host.settings.xml beside the tests), started once.</summary>
    public static class TestHost
    {
        private static readonly Lazy<Host.Host> host = new Lazy<Host.Host>(() =>
        {
            var h = new Host.Host(GEst.Configuration.HostSettings.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "host.settings.xml")));
            h.Start();
            return h;
        });

        public static Host.Host Instance => host.Value;
    }
}
