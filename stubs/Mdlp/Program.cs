// Stand-in of the drug-marking service (МДЛП), not STOR's code: a small HTTP server in place of the marking register
// that MarkProcessHolder calls over REST. It listens at MarkProcessHolder's "Adress" in host.settings.xml, knows what
// its seed names (mdlp.seed.json, the same values as STOR's seed) and keeps what it is sent in the folder mdlp-data
// beside it, so that a restart keeps it.
using System;
using System.IO;
using System.Net;
using GEst.Configuration;
using VCLib.Common;

namespace Mdlp
{
    public static class Program
    {
        /// <summary>Usage: Mdlp.exe [host.settings.xml] (default: the file beside the program, as the host reads it).</summary>
        public static void Main(string[] args)
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var settings = HostSettings.Load(args.Length > 0 ? args[0] : Path.Combine(folder, "host.settings.xml"));
            var address = settings.GetComponentParameter(new ComponentKey("STOR", "MarkProcessHolder"), "Adress").TrimEnd('/') + "/";
            var service = new Service(new Uri(address).AbsolutePath, Seed.Load(Path.Combine(folder, "mdlp.seed.json")), new Store(Path.Combine(folder, "mdlp-data")));
            var listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            Console.WriteLine("Mdlp: listening at " + address);
            while (true)
                service.Answer(listener.GetContext());
        }
    }
}
