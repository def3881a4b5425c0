// Stand-in of the host platform (not STOR's code): how a bound control reaches the attribute at its data path: the
// path is followed from the form's object through links to the object that holds the last attribute, whose field
// is read and written; values are converted to the attribute's type. Also the in-memory test of a list's view
// filter and the colours of the styles objects give (GetStyle).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GEst.Common;
using GEst.Common.Collections;
using GEst.Common.Fields;
using GEst.Description;
using GEst.Expression;

namespace GEst.UI
{
    /// <summary>What a bound control is connected to: a form, or a list whose selected object detail controls show.</summary>
    public interface IDbcContainer
    {
        /// <summary>The object the connected controls' data paths start from.</summary>
        BaseObject CurrentObject { get; }
        /// <summary>The container shows its data read-only.</summary>
        bool ReadOnly { get; }
        /// <summary>A connected control wrote a change into the object.</summary>
        void ControlEdited(IDbcControl control);
    }

    /// <summary>A control bound to an attribute of an object by its data path.</summary>
    public interface IDbcControl
    {
        IDbcContainer Owner { get; set; }
        ILexem DataPath { get; }
        /// <summary>The object the path starts from when it is not the container's.</summary>
        BaseObject DataObject { get; set; }
        bool ForceReadOnly { get; set; }
        bool ForceEditable { get; set; }
        void SetDataPath(ILexem path);
        /// <summary>Shows the current value from the object.</summary>
        void RefreshData();
        /// <summary>Writes what the control holds (and has not written yet) into the object.</summary>
        void Commit();
    }

    /// <summary>Reads and writes the attribute at the end of a path from an object.</summary>
    public static class DataBinder
    {
        public static ILexem[] Steps(ILexem path) => path is Path p ? p.Steps : path == null ? new ILexem[0] : new[] { path };

        /// <summary>The object that holds the last attribute of the path (following the links before it), and that
        /// attribute's name; null when a link on the way is empty.</summary>
        public static BaseObject Target(BaseObject root, ILexem path, out string attribute)
        {
            attribute = null;
            var steps = Steps(path).Where(s => s is StepString).Cast<StepString>().ToArray();
            if (root == null || steps.Length == 0) return root;
            var current = root;
            for (int i = 0; i < steps.Length - 1; i++)
            {
                if (steps[i].Name == BaseObject.SSDisplayNameAttribute) return null;
                current = current.Fields[steps[i].Name].Value as BaseObject;
                if (current == null) return null;
            }
            attribute = steps[steps.Length - 1].Name;
            return current;
        }

        /// <summary>The field at the end of the path, or null (empty link on the way, display name).</summary>
        public static Field GetField(BaseObject root, ILexem path)
        {
            var target = Target(root, path, out var name);
            if (target == null || name == null || name == BaseObject.SSDisplayNameAttribute || !target.Fields.Contains(name)) return null;
            return target.Fields[name];
        }

        /// <summary>The description of the last attribute of the path, from the entity descriptions (no object needed).</summary>
        public static AttributeDescription GetAttribute(IObjectDescription od, ILexem path)
        {
            AttributeDescription a = null;
            foreach (var step in Steps(path).OfType<StepString>())
            {
                if (a != null)
                {
                    if (a.Entity == null || !ObjectDescriptions.Exists(a.Entity)) return null;
                    od = ObjectDescriptions.Get(a.Entity);
                }
                if (od == null || step.Name == BaseObject.SSDisplayNameAttribute) return null;
                a = od.GetAttribute(step.Name);
                if (a == null) return null;
            }
            return a;
        }

        public static AttributeDescription GetAttribute(BaseObject root, ILexem path) =>
            root == null ? null : GetField(root, path)?.Attribute ?? GetAttribute(root.Description, path);

        /// <summary>The value at the end of the path (a link gives the object, a choice its number).</summary>
        public static object GetValue(BaseObject root, ILexem path)
        {
            if (root == null || path == null) return null;
            try
            {
                return PathEvaluator.Evaluate(root, path);
            }
            catch (ArgumentException)
            {
                // A path of a subtype's attribute on an object of another type shows nothing.
                return null;
            }
        }

        /// <summary>The value at the end of the path as text: a choice's name, an object's display name, a date
        /// without a zero time.</summary>
        public static string GetDisplay(BaseObject root, ILexem path)
        {
            if (root == null) return "";
            if (path == null) return root.DisplayName ?? "";
            Field field = null;
            try { field = GetField(root, path); } catch (ArgumentException) { }
            if (field is ChoiceField choice)
                return choice.IsNull ? "" : choice.DisplayValue;
            return Format(GetValue(root, path));
        }

        public static string Format(object value)
        {
            switch (value)
            {
                case null: return "";
                case BaseObject bo: return bo.DisplayName ?? "";
                case DateTime d: return d.TimeOfDay == TimeSpan.Zero ? d.ToString("dd.MM.yyyy") : d.ToString("dd.MM.yyyy HH:mm:ss");
                case decimal m: return m.ToString("0.#######", CultureInfo.CurrentCulture);
                case bool b: return b ? "Да" : "Нет";
                case ChildList l: return l.Count.ToString();
            }
            return global::System.Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>Whether the path ends at an attribute a control can write (a stored value, choice or link).</summary>
        public static bool CanWrite(BaseObject root, ILexem path)
        {
            var steps = Steps(path).OfType<StepString>().ToArray();
            if (steps.Length == 0 || steps[steps.Length - 1].Name == BaseObject.SSDisplayNameAttribute) return false;
            var a = root == null ? null : GetAttribute(root.Description, path);
            return a == null || a.Kind != AttributeKind.Child;
        }

        /// <summary>Writes the value into the attribute at the end of the path (converted to its type); true when
        /// the value changed.</summary>
        public static bool SetValue(BaseObject root, ILexem path, object value)
        {
            var field = GetField(root, path);
            if (field == null) return false;
            var converted = Convert(field.Attribute, value);
            var old = field is LinkField ? (object)(field.Value as BaseObject) : field.IsNull ? null : field.Value;
            if (Equals(old, converted) || (old is BaseObject ob && converted is BaseObject nb && ob.Equals(nb))) return false;
            field.Value = converted;
            return true;
        }

        /// <summary>A value as the attribute's type (empty text is null).</summary>
        public static object Convert(AttributeDescription a, object value)
        {
            if (value == null || value is DBNull || value is string s && s.Length == 0 && a.Type != "String" && a.Type != "GZipString") return null;
            if (a.Kind == AttributeKind.Link) return value as BaseObject;
            if (a.Kind == AttributeKind.Choice) return value is DbcComboBoxItem item ? item.Object : global::System.Convert.ToInt32(value);
            switch (a.Type)
            {
                case "Guid": return value is Guid g ? g : Guid.Parse(value.ToString());
                case "Decimal": return global::System.Convert.ToDecimal(value, CultureInfo.CurrentCulture);
                case "Int": return global::System.Convert.ToInt32(value, CultureInfo.CurrentCulture);
                case "DateTime": return global::System.Convert.ToDateTime(value, CultureInfo.CurrentCulture);
                case "Bool": return global::System.Convert.ToBoolean(value);
                default: return value is string text ? (text.Length == 0 ? null : text) : global::System.Convert.ToString(value, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>Reads a number typed with either a comma or a point.</summary>
        public static bool TryParseDecimal(string text, out decimal value)
        {
            text = (text ?? "").Trim().Replace(" ", "").Replace("\u00a0", "");
            var sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            text = text.Replace(",", sep).Replace(".", sep);
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out value);
        }

        /// <summary>Reads a date typed as dd.MM.yyyy (or any form the culture reads).</summary>
        public static bool TryParseDate(string text, out DateTime value)
        {
            text = (text ?? "").Trim();
            return DateTime.TryParseExact(text, new[] { "dd.MM.yyyy", "d.M.yyyy", "dd.MM.yy", "dd.MM.yyyy HH:mm", "dd.MM.yyyy HH:mm:ss" },
                       CultureInfo.InvariantCulture, DateTimeStyles.None, out value)
                   || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out value);
        }

        /// <summary>The objects a list path gives: a child list's children, or the objects of a query result or of any
        /// enumeration of objects.</summary>
        public static List<BaseObject> GetObjects(BaseObject root, ILexem path)
        {
            var value = path == null ? null : GetValue(root, path);
            switch (value)
            {
                case null: return new List<BaseObject>();
                case BaseObject single: return new List<BaseObject> { single };
                case IEnumerable items: return items.OfType<BaseObject>().ToList();
            }
            return new List<BaseObject>();
        }

        /// <summary>The colour of a style an object gives (GREEN, RED, ...), or empty.</summary>
        public static Color StyleColor(string style)
        {
            if (string.IsNullOrEmpty(style)) return Color.Empty;
            var name = style.Trim();
            foreach (KnownColor k in Enum.GetValues(typeof(KnownColor)))
                if (string.Equals(k.ToString(), name, StringComparison.OrdinalIgnoreCase))
                    return Color.FromKnownColor(k);
            return Color.Empty;
        }

        /// <summary>The style of an object for a style type, or null (objects that fail to give one have none).</summary>
        public static string GetStyle(BaseObject bo, string styleType, string context)
        {
            if (bo == null || string.IsNullOrEmpty(styleType)) return null;
            try { return bo.GetStyle(styleType, context); }
            catch (Exception) { return null; }
        }
    }

    /// <summary>Tests a condition (Criteria, Criterion, CriterionExists over child lists) on an object in memory,
    /// as the lists do with their ViewFilter.</summary>
    public static class ConditionEvaluator
    {
        public static bool Test(ILexem condition, BaseObject bo)
        {
            switch (condition)
            {
                case null: return true;
                case Criteria c:
                    var results = c.Select(x => Test(x, bo));
                    var all = c.Type == ConditionType.Or ? results.Any(r => r) || c.Count == 0 : results.All(r => r);
                    return c.Not ? !all : all;
                case Criterion cr:
                    var r1 = Compare(cr, bo);
                    return cr.Not ? !r1 : r1;
                case CriterionChildExists ce:
                    var children = DataBinder.GetObjects(bo, ce.Path);
                    var e1 = children.Any(ch => Test(ce.Condition, ch));
                    return ce.Not ? !e1 : e1;
            }
            return true;
        }

        private static object Operand(ILexem lexem, BaseObject bo)
        {
            switch (lexem)
            {
                case null: return null;
                case ConstOperand c: return c.Value;
                case BaseObjectOperand b: return b.Value;
                case ChoiceOperand ch: return ch.Value;
                case LexemList l: return l.Select(x => Operand(x, bo)).ToList();
                case Path p when p.OwnerQueryLevel > 0: return null;
            }
            return DataBinder.GetValue(bo, lexem);
        }

        private static bool Compare(Criterion cr, BaseObject bo)
        {
            var left = Normalize(Operand(cr.Left, bo));
            var rightRaw = Operand(cr.Right, bo);
            if (cr.Operator == CriterionOperator.In || cr.Operator == CriterionOperator.NotInList || rightRaw is IList && !(rightRaw is string))
            {
                var list = rightRaw is IEnumerable e && !(rightRaw is string) ? e.Cast<object>().Select(Normalize).ToList() : new List<object> { Normalize(rightRaw) };
                var found = list.Any(x => Equal(left, x));
                return cr.Operator == CriterionOperator.NotInList ? !found : found;
            }
            var right = Normalize(rightRaw);
            switch (cr.Operator)
            {
                case CriterionOperator.NotEqual: return !Equal(left, right);
                case CriterionOperator.Greater: return Order(left, right) > 0;
                case CriterionOperator.GreaterOrEqual: return Order(left, right) >= 0;
                case CriterionOperator.Less: return Order(left, right) < 0;
                case CriterionOperator.LessOrEqual: return Order(left, right) <= 0;
                case CriterionOperator.Like:
                    var pattern = "^" + global::System.Text.RegularExpressions.Regex.Escape(right?.ToString() ?? "").Replace("%", ".*").Replace("_", ".") + "$";
                    return left != null && global::System.Text.RegularExpressions.Regex.IsMatch(left.ToString(), pattern, global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            return Equal(left, right);
        }

        private static object Normalize(object v)
        {
            switch (v)
            {
                case int i: return (decimal)i;
                case long l: return (decimal)l;
                case double d: return (decimal)d;
                case float f: return (decimal)f;
                case short s: return (decimal)s;
                case Enum e: return (decimal)global::System.Convert.ToInt32(e);
                case BaseObject b: return b;
            }
            return v;
        }

        private static bool Equal(object a, object b)
        {
            if (a == null || b == null) return a == null && b == null;
            if (a is BaseObject x && b is BaseObject y) return x.Equals(y) || ReferenceEquals(x, y);
            if (a is BaseObject xo) return Equals(xo.PrimaryKey, b);
            if (b is BaseObject yo) return Equals(yo.PrimaryKey, a);
            return Equals(a, b);
        }

        private static int Order(object a, object b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (a is IComparable c && a.GetType() == b.GetType()) return c.CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
        }
    }

    /// <summary>Keeps the binding state a bound control needs: its container, data path, object and read-only flags.</summary>
    public sealed class DbcBinding
    {
        private readonly IDbcControl control;

        public DbcBinding(IDbcControl control) { this.control = control; }

        public IDbcContainer Owner { get; set; }
        public ILexem DataPath { get; set; }
        public BaseObject DataObject { get; set; }
        public bool ForceReadOnly { get; set; }
        public bool ForceEditable { get; set; }

        /// <summary>The object the path starts from.</summary>
        public BaseObject Root => DataObject ?? Owner?.CurrentObject;

        /// <summary>Read-only when forced, or (unless forced editable) when the container is read-only or the path
        /// cannot be written (display name, a path through links).</summary>
        public bool ReadOnly
        {
            get
            {
                if (ForceReadOnly) return true;
                if (ForceEditable) return false;
                if (Owner?.ReadOnly == true) return true;
                if (DataPath == null) return false;
                return !DataBinder.CanWrite(Root, DataPath) || DataBinder.Steps(DataPath).OfType<StepString>().Count() > 1;
            }
        }

        public object Value => DataBinder.GetValue(Root, DataPath);
        public string Display => DataBinder.GetDisplay(Root, DataPath);
        public Field Field => Root == null || DataPath == null ? null : DataBinder.GetField(Root, DataPath);
        public AttributeDescription Attribute => Root == null || DataPath == null ? null : DataBinder.GetAttribute(Root, DataPath);

        /// <summary>Writes a value into the object; the container hears of a change.</summary>
        public bool Write(object value)
        {
            if (Root == null || DataPath == null) return false;
            if (!DataBinder.SetValue(Root, DataPath, value)) return false;
            Owner?.ControlEdited(control);
            return true;
        }
    }
}
