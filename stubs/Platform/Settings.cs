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

        public HostSettings(XElement root)
        {
            this.root = root;
        }

        public static HostSettings Load(string path) => new HostSettings(XElement.Load(path));

        public string ConnectionString => (string)root.Element("connectionString");
        public string User => (string)root.Element("user");
        public IEnumerable<string> ServerAssemblies => List("serverAssemblies");
        public IEnumerable<string> ClientAssemblies => List("clientAssemblies");
        public IEnumerable<string> Features => List("features");

        private IEnumerable<string> List(string name) =>
            ((string)root.Element(name) ?? "").Split(';', ',').Select(s => s.Trim()).Where(s => s.Length > 0);

        public string GetComponentParameter(ComponentKey key, string name) =>
            (string)root.Elements("component")
                .Where(c => (string)c.Attribute("schema") == key.Schema && (string)c.Attribute("name") == key.Name)
                .Elements("parameter").FirstOrDefault(p => (string)p.Attribute("name") == name)?.Attribute("value");
    }
}
