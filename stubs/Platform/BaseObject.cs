// Stand-in of the host platform (not STOR's code): the object model. An object is a row of its entity's table,
// with typed fields made from the entity's description; objects live in an Apartment (one instance per key).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using GEst.Common.Collections;
using GEst.Common.Database;
using GEst.Common.Fields;
using GEst.Description;
using GEst.Expression;

namespace GEst.Common
{
    [Serializable]
    public class BaseObject
    {
        public const string SSDisplayNameAttribute = "SSDisplayName";
        public static readonly StepString SSDisplayName = new StepString(SSDisplayNameAttribute);
        /// <summary>The entity name of the object (its subtype).</summary>
        public static readonly StepString SSObjectTypeID = new StepString("SSObjectTypeID");
        public const string SSObjectTypeAttribute = "SSObjectType";
        /// <summary>The type (entity name) of the object, as a column of lists.</summary>
        public static readonly StepString SSObjectType = new StepString(SSObjectTypeAttribute);

        /// <summary>The description of an entity by name.</summary>
        public static IObjectDescription GetObjectDescription(string entityName) => ObjectDescriptions.Get(entityName);

        public const string NewObjectCommandName = "Новый";
        public const string OpenFormCommandName = "Открыть";
        public const string DeleteObjectCommandName = "Удалить";

        private Dictionary<string, Field> fields;
        private IObjectDescription description;

        /// <summary>A prototype of the entity: only its name; KernelGetObject makes the real objects.</summary>
        protected BaseObject(string DataName)
        {
            this.DataName = DataName;
        }

        protected BaseObject(IObjectDescription od, Apartment apartment, object pkValue)
        {
            description = od;
            DataName = od.Name;
            Apartment = apartment;
            primaryKey = pkValue;
        }

        protected BaseObject(SerializationInfo info, StreamingContext context)
        {
            DataName = info.GetString("DataName");
        }

        public string DataName { get; }
        public IObjectDescription Description => description ?? (description = ObjectDescriptions.Get(DataName));
        public Apartment Apartment { get; private set; }
        private readonly object primaryKey;

        /// <summary>The value of the key field (set by the user where the key is a code).</summary>
        public object PrimaryKey => fields == null ? primaryKey : fields[Description.Key].StoredValue;
        public string PrimaryKeyAsString => PrimaryKey?.ToString();
        public bool IsNew { get; internal set; }
        public bool IsDirty { get; private set; }
        public bool IsDeleted { get; internal set; }

        /// <summary>The fields by attribute name, the key field among them.</summary>
        public FieldCollection Fields => new FieldCollection(this);

        internal Dictionary<string, Field> FieldMap
        {
            get
            {
                if (fields == null)
                {
                    fields = new Dictionary<string, Field>();
                    foreach (var a in Description.Attributes)
                        fields[a.Name] = CreateField(a);
                    fields[Description.Key].Load(primaryKey);
                }
                return fields;
            }
        }

        private Field CreateField(AttributeDescription a)
        {
            switch (a.Kind)
            {
                case AttributeKind.Child: return new ChildList(this, a);
                case AttributeKind.Link: return new LinkField(this, a);
                case AttributeKind.Choice: return new ChoiceField(this, a);
            }
            switch (a.Type)
            {
                case "Guid": return new GuidField(this, a);
                case "Decimal": return new DecimalField(this, a);
                case "Int": return new IntField(this, a);
                case "DateTime": return new DateTimeField(this, a);
                case "Bool": return new BoolField(this, a);
                case "GZipString": return new GZipStringField(this, a);
                default: return new StringField(this, a);
            }
        }

        public void SetDirty() => IsDirty = true;

        internal void Saved()
        {
            IsNew = false;
            IsDirty = false;
            foreach (var f in FieldMap.Values) f.WasEdited = false;
        }

        /// <summary>Takes the values of a row read from the database; with keepEdits, the fields changed since are kept.</summary>
        internal void Loaded(IDictionary<string, object> row, bool keepEdits = false)
        {
            foreach (var f in FieldMap.Values.Where(f => f.Attribute.Stored && !(keepEdits && f.WasEdited)))
                if (row.TryGetValue(f.Attribute.Column, out var v))
                    f.Load(v);
            foreach (var c in FieldMap.Values.OfType<ChildList>().Where(c => !keepEdits || !c.Loaded))
                c.Reset();
            IsNew = false;
            IsDirty = keepEdits && FieldMap.Values.Any(f => f.WasEdited);
        }

        #region Factory

        /// <summary>Makes an object of this type for the given description, apartment and key.</summary>
        protected virtual BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) => new BaseObject(od, apartment, pkValue);
        protected virtual BaseObject KernelGetObject() => new BaseObject(DataName);

        internal static BaseObject Create(IObjectDescription od, Apartment apartment, object pkValue)
        {
            var type = Starter.CurrentStarter?.GetObjectType(od.Name) ?? typeof(BaseObject);
            var prototype = (BaseObject)Activator.CreateInstance(type, global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic,
                null, type.GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[] { typeof(string) }, null) != null ? new object[] { od.Name } : new object[0], null);
            return prototype.KernelGetObject(od, apartment, pkValue);
        }

        /// <summary>Sets the defaults of a new object.</summary>
        protected virtual void Initialize() { }

        internal void InitializeNew() => Initialize();

        public static BaseObject GetInstance(string entityName, bool isNew) => Apartment.Default.GetInstance(entityName, isNew);
        public static BaseObject GetInstance(string entityName, object primaryKey) => Apartment.Default.GetInstance(entityName, primaryKey);

        /// <summary>The same object in another apartment (or the default one); a new object, not stored yet, with its values.</summary>
        public T GetTheSame<T>(PathsCollection fetchAttributes = null, Apartment apartment = null) where T : BaseObject =>
            (T)(IsNew ? CopyInto(apartment ?? Apartment.Default) : (apartment ?? Apartment.Default).GetInstance(DataName, PrimaryKey));

        /// <summary>A copy of the object (same key and values) in a new apartment, detached from this one.</summary>
        public BaseObject Clone() => CopyInto(new Apartment());

        private BaseObject CopyInto(Apartment apartment)
        {
            var copy = Create(Description, apartment, PrimaryKey);
            copy.IsNew = IsNew;
            foreach (var f in FieldMap.Values.Where(f => f.Attribute.Stored))
                copy.FieldMap[f.Attribute.Name].Load(f.StoredValue);
            return copy;
        }

        /// <summary>Whether the object (with children: or any loaded child) was changed since its load.</summary>
        public bool IsModified(bool withChildren = false) =>
            IsNew || IsDirty || withChildren && FieldMap.Values.OfType<ChildList>().Where(l => l.Loaded)
                .Any(l => l.Removed.Count > 0 || l.Items.Any(c => c.IsModified(true)));

        /// <summary>The object counts as stored from now on.</summary>
        public void DropIsNewFlag() => IsNew = false;

        /// <summary>The object counts as new from now on: its save inserts it.</summary>
        public void SetIsNewFlag() => IsNew = true;

        /// <summary>
        /// Takes into this object the values of the same object from another apartment (an edited clone): its stored
        /// values and its loaded child lists (children added there are added here, ones removed there are removed here,
        /// the others are merged in turn). With UpdateCloned every value is taken; with KeepExisting or Remains the
        /// values edited here remain and only the others are taken.
        /// </summary>
        public void MergeFrom(BaseObject source, MergeOverwriteMode mode = MergeOverwriteMode.UpdateCloned)
        {
            if (source == null || ReferenceEquals(source, this)) return;
            bool changed = false;
            foreach (var f in source.FieldMap.Values)
            {
                if (!FieldMap.TryGetValue(f.Attribute.Name, out var mine)) continue;
                if (f is ChildList theirs)
                {
                    if (!theirs.Loaded) continue;
                    var list = (ChildList)mine;
                    foreach (var removed in theirs.Removed)
                    {
                        var held = list.Items.FirstOrDefault(c => Equals(c.PrimaryKey, removed.PrimaryKey));
                        if (held != null) list.Remove(held);
                    }
                    foreach (var child in theirs.Items)
                    {
                        var held = child.PrimaryKey == null ? null : list.Items.FirstOrDefault(c => Equals(c.PrimaryKey, child.PrimaryKey));
                        if (held != null) { held.MergeFrom(child, mode); continue; }
                        var copy = Create(child.Description, Apartment ?? new Apartment(), child.PrimaryKey);
                        copy.IsNew = child.IsNew;
                        foreach (var cf in child.FieldMap.Values.Where(x => x.Attribute.Stored))
                            copy.FieldMap[cf.Attribute.Name].Load(cf.StoredValue);
                        if (child.IsDirty) copy.SetDirty();
                        Apartment?.Add(copy, MergeOverwriteMode.KeepExisting);
                        list.Add(copy);
                    }
                    continue;
                }
                if (!f.Attribute.Stored || f.Attribute.Name == Description.Key) continue;
                if (mode != MergeOverwriteMode.UpdateCloned && mine.WasEdited) continue;
                if (Equals(mine.StoredValue, f.StoredValue)) continue;
                mine.Load(f.StoredValue);
                mine.WasEdited = true;
                changed = true;
            }
            if (changed) SetDirty();
        }

        public string GetAttributeAsString(ILexem path) => GetAttribute(path)?.ToString();

        #endregion

        #region Attributes

        /// <summary>Computes a calculated attribute into its field.</summary>
        protected virtual void CalculateAttribute(IObjectField of, StepString step)
        {
            // Left to the database: the function <table>_<attribute>(key, parameters...), if the schema defines one.
            var function = $"{((ObjectDescription)Description).Chain().First(o => o.Base == null).Table}_{step.Name}".ToLowerInvariant();
            if (PrimaryKey == null || GEst.Common.Database.Db.Scalar("SELECT to_regproc(@f)::text", new Dictionary<string, object> { ["f"] = function }) is DBNull)
                return;
            var parameters = new Dictionary<string, object> { ["key"] = PrimaryKey };
            var i = 0;
            foreach (var p in step.Parameters)
                parameters["p" + i++] = p is ConstOperand c ? c.Value : null;
            var result = GEst.Common.Database.Db.Scalar($"SELECT {function}({string.Join(", ", parameters.Keys.Select(k => "@" + k))})", parameters);
            of.Value = result is DBNull ? null : result;
        }

        internal void Calculate(Field field, StepString step = null) => CalculateAttribute(field, step ?? new StepString(field.Attribute.Name));

        /// <summary>The value at the end of a path from this object (through links).</summary>
        public object GetAttribute(ILexem path) => PathEvaluator.Evaluate(this, path);

        /// <summary>A (calculated) attribute by name, with the given parameters.</summary>
        public object GetAttribute(string name, params object[] parameters) =>
            PathEvaluator.Evaluate(this, new StepString(name, new LexemList(parameters.Select(p => (ILexem)new ConstOperand(p)))));

        public virtual string DisplayName
        {
            get
            {
                var a = Description.GetAttribute("Name") ?? Description.GetAttribute("Number")
                    ?? Description.Attributes.FirstOrDefault(x => x.Type == "String" && x.Stored);
                return a == null ? PrimaryKeyAsString : Fields[a.Name].Value?.ToString();
            }
        }

        public override string ToString() => DisplayName ?? "";

        #endregion

        #region Fetch, save, delete

        /// <summary>The paths a Fetch loads (here every own attribute is loaded; links and child lists load on use).</summary>
        public PathsCollection FetchAttributes { get; set; } = new PathsCollection();

        /// <summary>Reads the object from the database, keeping what was changed since (refresh: discarding it).</summary>
        public void Fetch() => Fetch(false);

        public void Fetch(bool refresh)
        {
            if (!IsNew)
                Apartment.Reload(this, !refresh);
        }

        /// <summary>Reads the object again; withChildren: its children too (the ones the apartment already holds keep
        /// their instances, so they are read again as well).</summary>
        public void Fetch(bool refresh, bool withChildren)
        {
            Fetch(refresh);
            if (!withChildren || IsNew) return;
            foreach (var list in FieldMap.Values.OfType<ChildList>().ToList())
                foreach (var child in list.Cast<BaseObject>().ToList())
                    child.Fetch(refresh, true);
        }

        /// <summary>The required attributes of an entity in a context (from a prototype of its class).</summary>
        public static PathsCollection GetRequiredAttributes(string entityName, RequiredAttributeContext context) =>
            Create(ObjectDescriptions.Get(entityName), new Apartment(), null).GetRequiredAttributes(context);

        /// <summary>Validates every child of a child list, adding their errors to errors.</summary>
        protected void Validate(ValidationContext context, StepString childList, ValidateErrorsCollection errors)
        {
            foreach (BaseObject child in (ChildList)Fields[childList.Name])
                errors.Add(child.Validate());
        }

        /// <summary>Paths a list or form of this object needs.</summary>
        public virtual PathsCollection GetRequiredAttributes(RequiredAttributeContext context) => new PathsCollection();

        protected virtual ValidateErrorsCollection InternalValidate(ValidationContext context) => new ValidateErrorsCollection();

        /// <summary>Validates the object by its own rules (InternalValidate); GetRequiredAttributes only names what they read.</summary>
        public ValidateErrorsCollection Validate() => InternalValidate(new ValidationContext());

        public virtual void Save()
        {
            var errors = Validate();
            if (errors.Count > 0)
                throw new VCLib.Exceptions.ClientInformationException(errors.ToString());
            GEst.Processes.SaveProcess.Create(this).Run();
        }

        public virtual void Delete() => GEst.Processes.DeleteProcess.Create(this).Run();

        #endregion

        public virtual string GetStyle(string styleType, string context) => null;

        /// <summary>The commands of the object in a list or form: new, open, delete.</summary>
        public virtual void DefineCommands(CommandCollection collection, BaseObject bo, string context, GEst.CommandsRequestType requestType)
        {
            collection.AddToMenu(new ProcessCommand(NewObjectCommandName, "COMMAND_NEW_OBJECT"));
            if (bo != null)
            {
                collection.AddToMenu(ProcessCommand.CreateForObjectDefault(OpenFormCommandName, GEst.Processes.UI.OpenFormProcess.Create(bo, false, context), ProcessCommandPurpose.Main));
                collection.AddToMenu(ProcessCommand.CreateForObjectDefault(DeleteObjectCommandName, GEst.Processes.DeleteProcess.Create(bo), ProcessCommandPurpose.Destroy));
            }
        }

        public override bool Equals(object obj) => obj is BaseObject bo && bo.DataName == DataName && Equals(bo.PrimaryKey, PrimaryKey) && PrimaryKey != null;
        public override int GetHashCode() => PrimaryKey?.GetHashCode() ?? 0;
    }

    public static class BaseObjectExtensions
    {
        /// <summary>The same object (of the same class) in another apartment, or in the default one.</summary>
        public static T GetTheSame<T>(this T bo, Apartment apartment = null) where T : BaseObject => bo.GetTheSame<T>(null, apartment);
        public static T GetTheSame<T>(this T bo, PathsCollection fetchAttributes, Apartment apartment = null) where T : BaseObject => bo.GetTheSame<T>(fetchAttributes, apartment);
    }

    /// <summary>The fields of an object by attribute name.</summary>
    public struct FieldCollection : IEnumerable<Field>
    {
        private readonly BaseObject owner;
        internal FieldCollection(BaseObject owner) { this.owner = owner; }

        public Field this[string name]
        {
            get
            {
                if (owner.FieldMap.TryGetValue(name, out var f)) return f;
                var a = owner.Description.GetAttribute(name);
                if (a != null) return owner.FieldMap[a.Name];
                throw new ArgumentException($"{owner.DataName} has no attribute {name}");
            }
        }

        public bool Contains(string name) => owner.Description.GetAttribute(name) != null;
        public IEnumerator<Field> GetEnumerator() => owner.FieldMap.Values.GetEnumerator();
        global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>How a merge treats what is held already: UpdateCloned replaces it; KeepExisting and Remains keep it.</summary>
    public enum MergeOverwriteMode { UpdateCloned, KeepExisting, Remains }

    /// <summary>An identity map: at most one object per entity and key, loaded on first use.</summary>
    public class Apartment
    {
        /// <summary>The ApartmentContext that made this apartment current, if any.</summary>
        public ApartmentContext Context { get; internal set; }

        public BaseObject this[string entityName, object primaryKey] => GetInstance(entityName, primaryKey);

        /// <summary>Puts an object of another apartment into this one (replacing the one held, with UpdateCloned).</summary>
        public void Add(BaseObject bo, MergeOverwriteMode mode)
        {
            var key = (Root(bo.Description), bo.PrimaryKey);
            if (mode == MergeOverwriteMode.UpdateCloned || !objects.ContainsKey(key))
                objects[key] = bo;
        }

        [ThreadStatic] private static Apartment current;
        private readonly Dictionary<(string, object), BaseObject> objects = new Dictionary<(string, object), BaseObject>();

        /// <summary>The apartment of the current ApartmentContext, else a new one per call.</summary>
        public static Apartment Default => current ?? new Apartment();

        internal static Apartment Current { get => current; set => current = value; }

        public BaseObject GetInstance(string entityName, bool isNew)
        {
            var od = ObjectDescriptions.Get(entityName);
            if (!isNew)
                return BaseObject.Create(od, this, null);
            var keyType = od.GetAttribute(od.Key).Type;
            var bo = BaseObject.Create(od, this, keyType == "Guid" ? (object)Guid.NewGuid() : null);
            bo.IsNew = true;
            if (bo.PrimaryKey != null)
                objects[(Root(od), bo.PrimaryKey)] = bo;
            bo.InitializeNew();
            return bo;
        }

        /// <summary>The object of the entity with that key, read from the database; a key with no row gives a new object
        /// of that key (not stored yet; the caller fills it in).</summary>
        public BaseObject GetInstance(string entityName, object primaryKey)
        {
            if (primaryKey == null || primaryKey is DBNull) return null;
            var od = ObjectDescriptions.Get(entityName);
            if (objects.TryGetValue((Root(od), primaryKey), out var known))
                return known;
            var row = Persistence.Load(od, primaryKey);
            if (row == null)
            {
                var created = BaseObject.Create(od, this, primaryKey);
                created.IsNew = true;
                return objects[(Root(od), primaryKey)] = created;
            }
            var actual = row.TryGetValue("objecttype", out var t) && t is string s && ObjectDescriptions.Exists(s) ? ObjectDescriptions.Get(s) : od;
            if (actual != od && !actual.IsKindOf(od.Name)) actual = od;
            if (actual != od) row = Persistence.Load(actual, primaryKey);
            var bo = BaseObject.Create(actual, this, primaryKey);
            objects[(Root(od), primaryKey)] = bo;
            bo.Loaded(row);
            return bo;
        }

        internal BaseObject Adopt(BaseObject bo)
        {
            if (bo.Apartment == this || bo.PrimaryKey == null) return bo;
            var key = (Root(bo.Description), bo.PrimaryKey);
            if (objects.TryGetValue(key, out var known)) return known;
            return bo;
        }

        internal void Reload(BaseObject bo, bool keepEdits)
        {
            var row = Persistence.Load(bo.Description, bo.PrimaryKey);
            if (row != null) bo.Loaded(row, keepEdits);
        }

        internal List<BaseObject> LoadChildren(string entityName, string backLink, object ownerKey) =>
            Persistence.Keys(ObjectDescriptions.Get(entityName), backLink, ownerKey).Select(k => GetInstance(entityName, k)).Where(b => b != null).ToList();

        internal void Forget(BaseObject bo) => objects.Remove((Root(bo.Description), bo.PrimaryKey));

        private static string Root(IObjectDescription od) => od.Base == null ? od.Name : Root(od.Base);
    }

    /// <summary>Makes a new apartment current for the using block (or keeps the current one).</summary>
    public class ApartmentContext : IDisposable
    {
        private readonly Apartment previous;

        public ApartmentContext(bool newApartment)
        {
            previous = Apartment.Current;
            if (newApartment || previous == null)
                Apartment.Current = new Apartment { Context = this };
        }

        public void Dispose() => Apartment.Current = previous;
    }
}
