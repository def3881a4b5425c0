// Stand-in of the drug-marking service (МДЛП): what it was sent, kept on disk.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Mdlp
{
    /// <summary>Records by kind and id, one JSON file each (folder/kind/id.json), so that a restart keeps them.</summary>
    public class Store
    {
        private readonly string folder;

        public Store(string folder)
        {
            this.folder = folder;
        }

        public void Put(string kind, object id, object record)
        {
            Directory.CreateDirectory(Path.Combine(folder, kind));
            File.WriteAllText(FileOf(kind, id), JsonConvert.SerializeObject(record));
        }

        /// <summary>The record, or null when there is none.</summary>
        public T Get<T>(string kind, object id) where T : class
        {
            var file = FileOf(kind, id);
            return File.Exists(file) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(file)) : null;
        }

        /// <summary>All records of a kind.</summary>
        public List<T> All<T>(string kind) =>
            Directory.Exists(Path.Combine(folder, kind))
                ? Directory.GetFiles(Path.Combine(folder, kind), "*.json").Select(f => JsonConvert.DeserializeObject<T>(File.ReadAllText(f))).ToList()
                : new List<T>();

        public void Delete(string kind, object id) => File.Delete(FileOf(kind, id));

        private string FileOf(string kind, object id) => Path.Combine(folder, kind, id + ".json");
    }
}
