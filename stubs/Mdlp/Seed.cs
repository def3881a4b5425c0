// Stand-in of the drug-marking service (МДЛП): what it knows from the start, read from mdlp.seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Mdlp
{
    /// <summary>The seed: the accounting systems registered in the service.</summary>
    public class Seed
    {
        public List<AccountingSystem> accounting_systems { get; set; } = new List<AccountingSystem>();

        public static Seed Load(string path) => JsonConvert.DeserializeObject<Seed>(File.ReadAllText(path));
    }

    /// <summary>An accounting system: it signs in with its client id and secret.</summary>
    public class AccountingSystem
    {
        public string name { get; set; }
        public Guid client_id { get; set; }
        public string client_secret { get; set; }
    }
}
