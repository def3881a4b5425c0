// Stand-in of the drug-marking service (МДЛП): what it knows from the start, read from mdlp.seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Mdlp
{
    /// <summary>The seed: the accounting systems registered in the service, the registry of marked goods as it
    /// starts (what it is sent changes it; the changed codes are kept in the store, Service.Documents.cs) and the
    /// documents others filed for the storages before (a supplier's notification: filed in the store when it holds
    /// none of its request id, Service.Documents.cs).</summary>
    public class Seed
    {
        public List<AccountingSystem> accounting_systems { get; set; } = new List<AccountingSystem>();
        public List<Sgtin> sgtins { get; set; } = new List<Sgtin>();
        public List<Container> containers { get; set; } = new List<Container>();
        public List<Document> documents { get; set; } = new List<Document>();

        public static Seed Load(string path) => JsonConvert.DeserializeObject<Seed>(File.ReadAllText(path));
    }

    /// <summary>An accounting system: it signs in with its client id and secret.</summary>
    public class AccountingSystem
    {
        public string name { get; set; }
        public Guid client_id { get; set; }
        public string client_secret { get; set; }
    }

    /// <summary>A pack in the registry: its code (GTIN and serial), batch, expiry, status and the place that owns it.</summary>
    public class Sgtin
    {
        public string sgtin { get; set; }
        public string gtin { get; set; }
        public string batch { get; set; }
        public string expiration_date { get; set; }
        public string status { get; set; }
        public string owner { get; set; }
    }

    /// <summary>A shipping container in the registry: its code, the GTIN, batch and expiry of its packs, status, owner
    /// and the packs in it.</summary>
    public class Container
    {
        public string sscc { get; set; }
        public string gtin { get; set; }
        public string batch { get; set; }
        public string expiration_date { get; set; }
        public string status { get; set; }
        public string owner { get; set; }
        public List<string> sgtins { get; set; } = new List<string>();
    }
}
