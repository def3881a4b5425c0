// Stand-in of the host platform (not STOR's code): the host's settings file.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using VCLib.Common;

namespace GEst.Configuration
{
    /// <summary>
    /// The host's settings: the database, the user to sign in, the schema assemblies of each side, the features
    /// and the component parameters (&lt;component schema="STOR" name="MarkProcessHolder"&gt;&lt;parameter name="Adress" value=".."/&gt;).
    /// </summary>
    public class HostSettings
    {
        private readonly XElement root;

        public HostSettings(XElement root, string folder)
        {
            this.root = root;
            Folder = folder;
        }

        public static HostSettings Load(string path) => new HostSettings(XElement.Load(path), global::System.IO.Path.GetDirectoryName(global::System.IO.Path.GetFullPath(path)));

        /// <summary>The folder of the settings file: the other files named here are relative to it.</summary>
        public string Folder { get; }

        public string ConnectionString => (string)root.Element("connectionString");
        public string User => (string)root.Element("user");
        public IEnumerable<string> ServerAssemblies => List("serverAssemblies");
        public IEnumerable<string> ClientAssemblies => List("clientAssemblies");
        public IEnumerable<string> Features => List("features");
        /// <summary>The entity description files and the SQL files (views, procedures, seed) the database is made from.</summary>
        public IEnumerable<string> Descriptions => List("descriptions");
        public IEnumerable<string> SqlFiles => List("sql");

        private IEnumerable<string> List(string name) =>
            ((string)root.Element(name) ?? "").Split(';', ',').Select(s => s.Trim()).Where(s => s.Length > 0);

        public string GetComponentParameter(ComponentKey key, string name) =>
            (string)root.Elements("component")
                .Where(c => (string)c.Attribute("schema") == key.Schema && (string)c.Attribute("name") == key.Name)
                .Elements("parameter").FirstOrDefault(p => (string)p.Attribute("name") == name)?.Attribute("value");
    }
}
