// Stand-in of the host platform (not STOR's code): entity descriptions, read from the plain description files
// (STOR/schema/entities.xml for STOR, stubs/Schemas/entities.xml for the other schemas).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace GEst.Description
{
    public enum AttributeKind { Value, Choice, Link, Child }

    public interface IAttribute
    {
        string Name { get; }
    }

    /// <summary>One attribute of an entity: a value, a choice, a link to another entity or a child list.</summary>
    public class AttributeDescription : IValueAttributeDescription
    {
        public string Name { get; internal set; }
        public AttributeKind Kind { get; internal set; }
        private string type;

        /// <summary>String, Guid, Decimal, Int, DateTime, Bool, GZipString (Int for choices; for links, the linked entity's key type).</summary>
        public string Type
        {
            get => Kind == AttributeKind.Link && ObjectDescriptions.Exists(Entity) ? ObjectDescriptions.Get(Entity).GetAttribute(ObjectDescriptions.Get(Entity).Key).Type : type;
            internal set => type = value;
        }
        /// <summary>The linked entity (links) or the child entity (child lists).</summary>
        public string Entity { get; internal set; }
        /// <summary>The child's link back to its owner (child lists).</summary>
        public string BackLink { get; internal set; }
        public bool Calculated { get; internal set; }
        public Dictionary<int, string> Choices { get; } = new Dictionary<int, string>();
        public IObjectDescription Owner { get; internal set; }
        public string Column => Name.ToLowerInvariant();
        /// <summary>Kept in a column: not calculated, not a child list, not a reverse link (a link with a backlink: the
        /// object of its entity whose backlink points here).</summary>
        public bool Stored => !Calculated && Kind != AttributeKind.Child && !(Kind == AttributeKind.Link && BackLink != null);
    }

    public interface IObjectDescription
    {
        string Name { get; }
        string Caption { get; }
        string Key { get; }
        IObjectDescription Base { get; }
        IObjectDescription RootDescription { get; }
        /// <summary>The entity name, by which objects are got.</summary>
        string Index { get; }
        bool IsView { get; }
        string Table { get; }
        IEnumerable<AttributeDescription> OwnAttributes { get; }
        IEnumerable<AttributeDescription> Attributes { get; }
        /// <summary>The columns of the entity's lists in forms (attribute paths, links' steps joined by dots); null: none named.</summary>
        string[] ListColumns { get; }
        AttributeDescription GetAttribute(string name);
        bool IsKindOf(string entityName);
    }

    public class ObjectDescription : IObjectDescription
    {
        internal readonly List<AttributeDescription> own = new List<AttributeDescription>();
        internal string baseName, key;

        public string Name { get; internal set; }
        public string Caption { get; internal set; }
        public string Key => key ?? Base?.Key;
        public IValueAttributeDescription PrimaryKey => GetAttribute(Key);
        public IObjectDescription Base => baseName == null ? null : ObjectDescriptions.Get(baseName);
        public IObjectDescription RootDescription => Base?.RootDescription ?? this;
        public string Index => Name;
        public bool IsView { get; internal set; }
        public string[] ListColumns { get; internal set; }
        /// <summary>schema.table: the entity name lower-cased ("STOR.POST" gives stor.post).</summary>
        public string Table => Name.ToLowerInvariant();
        public IEnumerable<AttributeDescription> OwnAttributes => own;
        public IEnumerable<AttributeDescription> Attributes => (Base?.Attributes ?? Enumerable.Empty<AttributeDescription>()).Concat(own);

        public AttributeDescription GetAttribute(string name) =>
            own.FirstOrDefault(a => a.Name == name) ?? Base?.GetAttribute(name)
            ?? own.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));

        public bool IsKindOf(string entityName) => Name == entityName || (Base != null && Base.IsKindOf(entityName));

        /// <summary>The root of the subtype chain first, this entity last.</summary>
        public IEnumerable<IObjectDescription> Chain() => Base == null ? new[] { this } : ((ObjectDescription)Base).Chain().Concat(new[] { this });

        public override string ToString() => Name;
    }

    /// <summary>All the entity descriptions the host has loaded.</summary>
    public static class ObjectDescriptions
    {
        private static readonly Dictionary<string, ObjectDescription> all = new Dictionary<string, ObjectDescription>();

        public static IEnumerable<IObjectDescription> All => all.Values;

        public static IObjectDescription Get(string entityName)
        {
            if (entityName != null && all.TryGetValue(entityName, out var od))
                return od;
            throw new ArgumentException("Unknown entity: " + entityName);
        }

        public static bool Exists(string entityName) => entityName != null && all.ContainsKey(entityName);

        /// <summary>Reads a description file (&lt;entities&gt;&lt;entity name key base caption view list&gt; with attribute, choice, link,
        /// child; list: the list columns, separated by blanks).</summary>
        public static void Load(string path)
        {
            foreach (var e in XElement.Load(path).Elements("entity"))
            {
                var od = new ObjectDescription
                {
                    Name = (string)e.Attribute("name"),
                    Caption = (string)e.Attribute("caption"),
                    key = (string)e.Attribute("key"),
                    baseName = (string)e.Attribute("base"),
                    IsView = (bool?)e.Attribute("view") ?? false,
                    ListColumns = ((string)e.Attribute("list"))?.Split(' '),
                };
                foreach (var a in e.Elements())
                {
                    var kind = a.Name.LocalName == "choice" ? AttributeKind.Choice
                        : a.Name.LocalName == "link" ? AttributeKind.Link
                        : a.Name.LocalName == "child" ? AttributeKind.Child : AttributeKind.Value;
                    var ad = new AttributeDescription
                    {
                        Name = (string)a.Attribute("name"),
                        Kind = kind,
                        Type = kind == AttributeKind.Choice ? "Int" : kind == AttributeKind.Link ? "Guid" : (string)a.Attribute("type"),
                        Entity = (string)a.Attribute("entity"),
                        BackLink = (string)a.Attribute("backlink"),
                        Calculated = (bool?)a.Attribute("calculated") ?? false,
                        Owner = od,
                    };
                    foreach (var v in a.Elements("value"))
                        ad.Choices[(int)v.Attribute("id")] = (string)v.Attribute("name");
                    od.own.Add(ad);
                }
                all[od.Name] = od;
            }
        }

        /// <summary>The CREATE TABLE / ALTER TABLE statements that make the tables of every loaded entity.</summary>
        public static string TablesSql()
        {
            var sql = new global::System.Text.StringBuilder();
            // An entity whose base is not described (yet) gets no table.
            foreach (var od in all.Values.Where(o => !o.IsView && (o.baseName == null || all.ContainsKey(o.baseName))))
            {
                var schema = od.Table.Split('.')[0];
                sql.AppendLine($"CREATE SCHEMA IF NOT EXISTS {schema};");
                var key = od.Attributes.First(a => a.Name == od.Key);
                sql.AppendLine($"CREATE TABLE IF NOT EXISTS {od.Table} ({key.Column} {SqlType(key)} PRIMARY KEY{(od.baseName == null ? ", objecttype text" : "")});");
                foreach (var a in od.OwnAttributes.Where(a => a.Stored && a.Name != od.Key))
                    sql.AppendLine($"ALTER TABLE {od.Table} ADD COLUMN IF NOT EXISTS {a.Column} {SqlType(a)};");
            }
            return sql.ToString();
        }

        private static string SqlType(AttributeDescription a)
        {
            switch (a.Type)
            {
                case "Guid": return "uuid";
                case "Decimal": return "numeric";
                case "Int": return "integer";
                case "DateTime": return "timestamp";
                case "Bool": return "boolean";
                default: return "text";
            }
        }

        /// <summary>Loads every entities.xml under the given folders.</summary>
        public static void LoadAll(IEnumerable<string> files)
        {
            foreach (var f in files.Where(File.Exists))
                Load(f);
        }
    }
}
