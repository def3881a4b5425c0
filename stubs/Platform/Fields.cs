// Stand-in of the host platform (not STOR's code): the typed fields of an object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GEst.Common;
using GEst.Description;

namespace GEst.Description
{
    public interface IObjectField
    {
        IAttribute Description { get; }
        BaseObject Owner { get; }
        object Value { get; set; }
        bool IsNull { get; set; }
    }
}

namespace GEst.Common.Fields
{
    /// <summary>A field of an object: its value as stored, null or not, and whether it was changed since the load.</summary>
    public class Field : IObjectField
    {
        protected object value;

        public Field(BaseObject owner, AttributeDescription description)
        {
            Owner = owner;
            Attribute = description;
        }

        public BaseObject Owner { get; }
        public AttributeDescription Attribute { get; }
        public IAttribute Description => Attribute;
        public bool WasEdited { get; set; }

        public virtual object Value
        {
            get
            {
                if (Attribute.Calculated)
                    Owner.Calculate(this);
                return value;
            }
            set => Set(value);
        }

        public virtual bool IsNull
        {
            get => Value == null;
            set { if (value) Set(null); }
        }

        /// <summary>The value as the database holds it (a link's key).</summary>
        public virtual object StoredValue => value;

        internal protected virtual void Load(object stored)
        {
            value = stored is DBNull ? null : stored;
            WasEdited = false;
        }

        protected virtual void Set(object newValue)
        {
            if (Attribute.Calculated) { value = newValue; return; }
            if (Equals(value, newValue))
                return;
            value = newValue;
            WasEdited = true;
            Owner.SetDirty();
        }

        public override string ToString() => Value?.ToString() ?? "";
    }

    /// <summary>A value field whose Value is of type T (default(T) when null).</summary>
    public class Field<T> : Field
    {
        public Field(BaseObject owner, AttributeDescription description) : base(owner, description) { }

        public new T Value
        {
            get { var v = base.Value; return v == null ? default(T) : (T)Convert.ChangeType(v, typeof(T)); }
            set => base.Value = value;
        }
    }

    public class StringField : Field<string>
    {
        public StringField(BaseObject owner, AttributeDescription description) : base(owner, description) { }
        public bool IsEmpty => string.IsNullOrEmpty(Value);
    }

    public class GZipStringField : StringField
    {
        public GZipStringField(BaseObject owner, AttributeDescription description) : base(owner, description) { }
    }

    public class GuidField : Field
    {
        public GuidField(BaseObject owner, AttributeDescription description) : base(owner, description) { }
        public new Guid Value { get => base.Value is Guid g ? g : Guid.Empty; set => base.Value = value; }
    }

    public class DecimalField : Field<decimal>
    {
        public DecimalField(BaseObject owner, AttributeDescription description) : base(owner, description) { }
    }

    public class IntField : Field<int>
    {
        public IntField(BaseObject owner, AttributeDescription description) : base(owner, description) { }
    }

    public class DateTimeField : Field<DateTime>
    {
        public DateTimeField(BaseObject owner, AttributeDescription description) : base(owner, description) { }
        public string ToShortDateString() => IsNull ? "" : Value.ToShortDateString();
    }

    public class BoolField : Field<bool>
    {
        public BoolField(BaseObject owner, AttributeDescription description) : base(owner, description) { }
    }

    /// <summary>A choice: an int value out of the attribute's choice list.</summary>
    public class ChoiceField : Field<int>
    {
        public ChoiceField(BaseObject owner, AttributeDescription description) : base(owner, description) { }
        public string DisplayValue => Attribute.Choices.TryGetValue(Value, out var name) ? name : "";
        public override string ToString() => IsNull ? "" : DisplayValue;
        public string ToString(string format, IFormatProvider provider) => ToString();
    }

    /// <summary>A link to another object: holds its key, gives the object from the owner's apartment.</summary>
    public class LinkField : Field
    {
        private BaseObject linked;

        public LinkField(BaseObject owner, AttributeDescription description) : base(owner, description) { }

        public override object Value
        {
            get
            {
                if (Attribute.Calculated)
                    Owner.Calculate(this);
                else if (Attribute.BackLink != null && !WasEdited && !Owner.IsNew)
                {
                    var key = GEst.Common.Database.Persistence.Keys(ObjectDescriptions.Get(Attribute.Entity), Attribute.BackLink, Owner.PrimaryKey).FirstOrDefault();
                    if (!Equals(key, value)) { value = key; linked = null; }
                }
                if (linked == null && value != null)
                    linked = Owner.Apartment.GetInstance(Attribute.Entity, value);
                return linked;
            }
            set => Set(value);
        }

        public override bool IsNull { get => value == null; set { if (value) Set(null); } }

        /// <summary>The linked object where it was already read (not read here).</summary>
        internal BaseObject Linked => linked;

        internal protected override void Load(object stored)
        {
            base.Load(stored);
            linked = null;
        }

        protected override void Set(object newValue)
        {
            if (Attribute.Calculated) { linked = newValue as BaseObject; value = linked?.PrimaryKey ?? newValue; return; }
            var bo = newValue as BaseObject;
            var key = bo?.PrimaryKey ?? (newValue is BaseObject ? null : newValue);
            linked = bo != null ? Owner.Apartment.Adopt(bo) : null;
            if (Equals(value, key)) return;
            value = key;
            WasEdited = true;
            Owner.SetDirty();
        }
    }
}

namespace GEst.Common.Collections
{
    using GEst.Common.Fields;

    /// <summary>The child objects of an owner: the rows of the child entity whose back-link points at the owner.</summary>
    public class ChildList : Field, IEnumerable
    {
        private List<BaseObject> items;
        internal readonly List<BaseObject> Removed = new List<BaseObject>();

        public ChildList(BaseObject owner, AttributeDescription description) : base(owner, description) { }

        public override object Value { get => this; set { } }
        public override bool IsNull { get => false; set { } }

        internal List<BaseObject> Items
        {
            get
            {
                if (items == null)
                    items = Owner.IsNew ? new List<BaseObject>() : Owner.Apartment.LoadChildren(Attribute.Entity, Attribute.BackLink, Owner.PrimaryKey);
                return items;
            }
        }

        internal bool Loaded => items != null;
        internal void Reset() { items = null; Removed.Clear(); }

        public int Count => Items.Count;
        public BaseObject this[int index] => Items[index];
        public IEnumerator GetEnumerator() => Items.ToList().GetEnumerator();

        /// <summary>A new child, linked to the owner and added to the list.</summary>
        public BaseObject AddNewChild()
        {
            var child = Owner.Apartment.GetInstance(Attribute.Entity, true);
            Add(child);
            return child;
        }

        public void Add(BaseObject child)
        {
            child.Fields[Attribute.BackLink].Value = Owner;
            if (!Items.Contains(child))
                Items.Add(child);
            Removed.Remove(child);
        }

        /// <summary>Takes every child out of the list; they are deleted when the owner is saved.</summary>
        public void RemoveAll()
        {
            foreach (var child in Items.ToList())
                Remove(child);
        }

        /// <summary>Takes the child out of the list; it is deleted when the owner is saved.</summary>
        public void Remove(BaseObject child)
        {
            if (Items.Remove(child) && !child.IsNew)
                Removed.Add(child);
        }

        public bool Contains(BaseObject child) => Items.Contains(child);

        /// <summary>The stored children taken out of the list since its load (deleted when the owner is saved).</summary>
        public IList<BaseObject> DeletedItems => Removed.AsReadOnly();

        /// <summary>Sorts by the lexems (paths or steps) of the list.</summary>
        public void Sort(GEst.Expression.LexemList lexems, bool[] descending = null)
        {
            var paths = new GEst.Expression.PathsList();
            foreach (var l in lexems) paths.Add(l);
            Sort(paths, descending);
        }

        /// <summary>Sorts the list in place by the values of the paths (descending where the path's flag is true).</summary>
        public void Sort(GEst.Expression.PathsList paths, bool[] descending = null)
        {
            var sorted = Items.OrderBy(x => 0);
            for (int i = 0; i < paths.Count; i++)
            {
                var path = paths[i];
                Func<BaseObject, object> key = b => b.GetAttribute(path);
                sorted = descending != null && i < descending.Length && descending[i] ? sorted.ThenByDescending(key) : sorted.ThenBy(key);
            }
            items = sorted.ToList();
        }
        public override string ToString() => Attribute.Name;
    }
}
