// Stand-in of the host platform (not STOR's code): conditions and operands, translated to SQL over the entity
// tables (values as parameters); paths through links become sub-selects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GEst.Common;
using GEst.Common.Database;
using GEst.Description;

namespace GEst.Expression
{
    public enum ConditionType { And, Or, OR = Or, All = And }

    public enum CriterionOperator
    {
        Equal, EQ = Equal, oE = Equal,
        NotEqual, NotEq = NotEqual, matNotEqual = NotEqual,
        Greater, GT = Greater, GreaterThan = Greater, MoreThan = Greater, mtMore = Greater,
        GreaterOrEqual, MoreOrEqual = GreaterOrEqual,
        Less, LessThan = Less, oL = Less,
        LessOrEqual, LessThanOrEqual = LessOrEqual,
        In, IN = In, IsOneOf = In, Including = In,
        NotInList,
        Like,
    }

    /// <summary>Translation state: the aliases of the enclosing queries and the parameters.</summary>
    public class SqlContext
    {
        internal readonly List<(string alias, IObjectDescription od)> levels = new List<(string, IObjectDescription)>();
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();
        private int aliases;

        public string Parameter(object value)
        {
            var name = "p" + Parameters.Count;
            Parameters[name] = value is BaseObject bo ? bo.PrimaryKey : value is Enum e ? Convert.ToInt32(e) : value;
            return "@" + name;
        }

        internal string NewAlias() => "t" + aliases++;

        internal string Push(IObjectDescription od)
        {
            var alias = NewAlias();
            levels.Add((alias, od));
            return alias;
        }

        internal void Pop() => levels.RemoveAt(levels.Count - 1);

        internal (string alias, IObjectDescription od) Level(int owner) => levels[levels.Count - 1 - owner];

        /// <summary>SQL of an operand or path at the current query level.</summary>
        public string Operand(ILexem lexem)
        {
            switch (lexem)
            {
                case null: return "NULL";
                case Path p: { var (a, od) = Level(p.OwnerQueryLevel); return PathSql(a, od, p.Steps, 0); }
                case Step s: { var (a, od) = Level(0); return PathSql(a, od, new ILexem[] { s }, 0); }
                case Operand o: return o.ToSql(this);
                case LexemList l: return string.Join(", ", l.Select(Operand));
            }
            throw new NotSupportedException("Operand " + lexem.GetType().Name);
        }

        private string PathSql(string alias, IObjectDescription od, ILexem[] steps, int index)
        {
            if (index >= steps.Length)
                return $"{alias}.{od.Key.ToLowerInvariant()}";
            var step = steps[index];
            if (step == Step.CurrentObject || step == Step.All)
                return PathSql(alias, od, steps, index + 1);
            if (step is StepAs cast)
            {
                var sub = ObjectDescriptions.Get(cast.EntityName);
                var b = NewAlias();
                return $"(SELECT {PathSql(b, sub, steps, index + 1)} FROM {Persistence.Source(sub)} {b} WHERE {b}.{sub.Key.ToLowerInvariant()} = {alias}.{od.Key.ToLowerInvariant()})";
            }
            var name = ((StepString)step).Name;
            if (name == "SSObjectTypeID") return $"{alias}.objecttype";
            if (name == BaseObject.SSDisplayNameAttribute)
            {
                var display = od.GetAttribute("Name") ?? od.GetAttribute("Number") ?? od.Attributes.FirstOrDefault(x => x.Type == "String" && x.Stored);
                return display == null ? $"{alias}.{od.Key.ToLowerInvariant()}::text" : $"{alias}.{display.Column}";
            }
            var a = od.GetAttribute(name) ?? throw new ArgumentException($"{od.Name} has no attribute {name}");
            if (a.Kind == AttributeKind.Link && index + 1 < steps.Length)
            {
                var target = ObjectDescriptions.Get(a.Entity);
                var b = NewAlias();
                return $"(SELECT {PathSql(b, target, steps, index + 1)} FROM {Persistence.Source(target)} {b} WHERE {b}.{target.Key.ToLowerInvariant()} = {alias}.{a.Column})";
            }
            return $"{alias}.{a.Column}";
        }
    }

    /// <summary>A condition: translated to SQL at a query level.</summary>
    public abstract class Condition : ILexem
    {
        public bool Not { get; set; }
        internal abstract string Sql(SqlContext context);
        public string ToSql(SqlContext context) => Not ? $"NOT ({Sql(context)})" : Sql(context);
    }

    public class Criteria : Condition, IEnumerable<ILexem>
    {
        private readonly List<ILexem> items = new List<ILexem>();

        public Criteria() : this(ConditionType.And) { }
        public Criteria(ConditionType type) { Type = type; }

        public ConditionType Type { get; set; }
        public int Count => items.Count;

        public void Add(ILexem condition)
        {
            if (condition != null) items.Add(condition);
        }

        internal override string Sql(SqlContext context)
        {
            var parts = items.OfType<Condition>().Select(c => c.ToSql(context)).ToList();
            if (parts.Count == 0) return "TRUE";
            return "(" + string.Join(Type == ConditionType.Or ? " OR " : " AND ", parts) + ")";
        }

        public IEnumerator<ILexem> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>left operator right; a null right side (or a null constant) compares with IS NULL.</summary>
    public class Criterion : Condition
    {
        public Criterion(ILexem left, ILexem right) : this(left, right, CriterionOperator.Equal) { }

        public Criterion(ILexem left, ILexem right, CriterionOperator op)
        {
            Left = left;
            Right = right;
            Operator = op;
        }

        public ILexem Left { get; set; }
        public ILexem Right { get; set; }
        public CriterionOperator Operator { get; set; }

        internal override string Sql(SqlContext context)
        {
            var left = context.Operand(Left);
            if (Right == null || (Right is Operand o && o.IsNull))
                return Operator == CriterionOperator.NotEqual ? $"{left} IS NOT NULL" : $"{left} IS NULL";
            var list = Right is LexemList || Operator == CriterionOperator.In || Operator == CriterionOperator.NotInList;
            var right = context.Operand(Right);
            switch (Operator)
            {
                case CriterionOperator.NotEqual: return $"{left} IS DISTINCT FROM {right}";
                case CriterionOperator.Greater: return $"{left} > {right}";
                case CriterionOperator.GreaterOrEqual: return $"{left} >= {right}";
                case CriterionOperator.Less: return $"{left} < {right}";
                case CriterionOperator.LessOrEqual: return $"{left} <= {right}";
                case CriterionOperator.Like: return $"{left}::text ILIKE {right}";
                case CriterionOperator.NotInList: return $"{left} NOT IN ({right})";
            }
            return list ? $"{left} IN ({right})" : $"{left} = {right}";
        }
    }

    /// <summary>There is (or with Not, there is no) row of EntityName that meets Condition; inner paths reach the
    /// outer row with OwnerQueryLevel 1.</summary>
    public class CriterionExists : Condition
    {
        public string EntityName { get; set; }
        public ILexem Condition { get; set; }

        internal override string Sql(SqlContext context)
        {
            var od = ObjectDescriptions.Get(EntityName);
            var alias = context.Push(od);
            try
            {
                var where = Condition is Condition c ? c.ToSql(context) : "TRUE";
                return $"EXISTS (SELECT 1 FROM {Persistence.Source(od)} {alias} WHERE {Extra(context, alias, od)}{where})";
            }
            finally { context.Pop(); }
        }

        internal virtual string Extra(SqlContext context, string alias, IObjectDescription od) => "";
    }

    /// <summary>There is a child in the child list at Path (from the current row) that meets Condition.</summary>
    public class CriterionChildExists : CriterionExists
    {
        public Path Path { get; set; }

        internal override string Extra(SqlContext context, string alias, IObjectDescription od)
        {
            // The owner of the child list is reached through the path's links from the outer row.
            var steps = Path.Steps;
            var child = (StepString)steps[steps.Length - 1];
            var (outer, outerOd) = context.Level(1);
            var owner = context.Operand(new Path(steps.Take(steps.Length - 1).ToArray()) { OwnerQueryLevel = 1 });
            var ownerOd = outerOd;
            foreach (var s in steps.Take(steps.Length - 1).OfType<StepString>())
                ownerOd = ObjectDescriptions.Get(ownerOd.GetAttribute(s.Name).Entity);
            var backLink = ownerOd.GetAttribute(child.Name).BackLink;
            return $"{alias}.{backLink.ToLowerInvariant()} = {owner} AND ";
        }
    }

    public abstract class Operand : ILexem
    {
        internal virtual bool IsNull => false;
        internal abstract string ToSql(SqlContext context);
    }

    public class ConstOperand : Operand
    {
        public ConstOperand(object value) { Value = value; }
        public object Value { get; }
        internal override bool IsNull => Value == null;
        internal override string ToSql(SqlContext context) => context.Parameter(Value);
    }

    /// <summary>An object as an operand: its key.</summary>
    public class BaseObjectOperand : Operand
    {
        public BaseObjectOperand(object value) : this(value, null) { }
        public BaseObjectOperand(object value, string entityName) { Value = value; EntityName = entityName; }
        public object Value { get; }
        public string EntityName { get; }
        internal override bool IsNull => !(Value is BaseObject);
        internal override string ToSql(SqlContext context) => context.Parameter(((BaseObject)Value).PrimaryKey);
    }

    /// <summary>A choice value of an entity's choice attribute.</summary>
    public class ChoiceOperand : Operand
    {
        public ChoiceOperand(int value, string entityName, string attribute) { Value = value; EntityName = entityName; Attribute = attribute; }
        public int Value { get; }
        public string EntityName { get; }
        public string Attribute { get; }
        internal override string ToSql(SqlContext context) => context.Parameter(Value);
    }
}
