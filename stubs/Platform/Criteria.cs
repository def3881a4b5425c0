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
    public enum ConditionType { And, Or, OR = Or }

    public enum CriterionOperator
    {
        Equal, EQ = Equal,
        NotEqual, NotEq = NotEqual, matNotEqual = NotEqual,
        Greater, GT = Greater, GreaterThan = Greater, MoreThan = Greater, mtMore = Greater,
        GreaterOrEqual, MoreOrEqual = GreaterOrEqual,
        Less, LessThan = Less, oL = Less,
        LessOrEqual, LessThanOrEqual = LessOrEqual,
        In, IN = In, IsOneOf = In, Including = In,
        /// <summary>In the list; written with the negation flag (Criterion(..., Including_Not, true)) it keeps the values not in the list.</summary>
        Including_Not = In,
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

        /// <summary>The attribute type (String, Guid, ...) at the end of a path from the current row; null for other lexems.</summary>
        internal string TypeOf(ILexem lexem)
        {
            var steps = lexem is Path p ? p.Steps : new[] { lexem };
            var od = Level(0).od;
            AttributeDescription a = null;
            foreach (var step in steps.OfType<StepString>())
            {
                if (a != null) od = ObjectDescriptions.Get(a.Entity);
                a = od.GetAttribute(step.Name);
                if (a == null) return null;
            }
            return a?.Type;
        }

        /// <summary>The alias of a path's sub-select, from its outer alias and step: the same path gives the same SQL
        /// (so a path in GROUP BY matches the same path selected).</summary>
        private static string PathAlias(string alias, int index) => alias + "_" + index;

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
                var b = PathAlias(alias, index);
                return $"(SELECT {PathSql(b, sub, steps, index + 1)} FROM {Persistence.Source(sub)} {b} WHERE {b}.{sub.Key.ToLowerInvariant()} = {alias}.{od.Key.ToLowerInvariant()})";
            }
            var name = ((StepString)step).Name;
            if (name == "SSObjectTypeID" || name == BaseObject.SSObjectTypeAttribute) return $"{alias}.objecttype";
            if (name == BaseObject.SSDisplayNameAttribute)
            {
                var display = od.GetAttribute("Name") ?? od.GetAttribute("Number") ?? od.Attributes.FirstOrDefault(x => x.Type == "String" && x.Stored);
                return display == null ? $"{alias}.{od.Key.ToLowerInvariant()}::text" : $"{alias}.{display.Column}";
            }
            var a = od.GetAttribute(name) ?? throw new ArgumentException($"{od.Name} has no attribute {name}");
            if (a.Kind == AttributeKind.Link && a.BackLink != null)
            {
                var target = ObjectDescriptions.Get(a.Entity);
                var b = PathAlias(alias, index);
                return $"(SELECT {PathSql(b, target, steps, index + 1)} FROM {Persistence.Source(target)} {b} WHERE {b}.{a.BackLink.ToLowerInvariant()} = {alias}.{od.Key.ToLowerInvariant()} LIMIT 1)";
            }
            // A calculated attribute is the database function the objects compute it with: <table>_<attribute>(key, parameters...).
            var column = !a.Calculated ? $"{alias}.{a.Column}"
                : $"{((ObjectDescription)od).Chain().First(o => o.Base == null).Table}_{a.Column}({string.Join(", ", new[] { $"{alias}.{od.Key.ToLowerInvariant()}" }.Concat(((StepString)step).Parameters.Select(Operand)))})";
            if (a.Kind == AttributeKind.Link && index + 1 < steps.Length)
            {
                var target = ObjectDescriptions.Get(a.Entity);
                var b = PathAlias(alias, index);
                return $"(SELECT {PathSql(b, target, steps, index + 1)} FROM {Persistence.Source(target)} {b} WHERE {b}.{target.Key.ToLowerInvariant()} = {column})";
            }
            return column;
        }
    }

    /// <summary>A condition: translated to SQL at a query level.</summary>
    public abstract class Condition : Lexem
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

        /// <summary>Adds left = right, negated where not is true.</summary>
        public void Add(ILexem left, ILexem right, bool not) => Add(new Criterion(left, right, not));

        /// <summary>Adds path = value.</summary>
        public void Add(ILexem path, object value) => Add(new Criterion(path, value as ILexem ?? new ConstOperand(value)));

        internal override string Sql(SqlContext context)
        {
            var parts = items.OfType<Condition>().Select(c => c.ToSql(context)).ToList();
            if (parts.Count == 0) return "TRUE";
            return "(" + string.Join(Type == ConditionType.Or ? " OR " : " AND ", parts) + ")";
        }

        public IEnumerator<ILexem> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>left operator right; a null right side (or a null constant) compares with IS NULL, and the empty
    /// string with a text that is empty or was never set.</summary>
    public class Criterion : Condition
    {
        public Criterion(ILexem left, ILexem right) : this(left, right, CriterionOperator.Equal) { }

        /// <summary>left operator right (QueryValue.OperatorInList: left IN the list).</summary>
        public Criterion(ILexem left, CriterionOperator op, ILexem right) : this(left, right, op) { }

        /// <summary>left operator right, negated where not is true.</summary>
        public Criterion(ILexem left, ILexem right, CriterionOperator op, bool not) : this(left, right, op) { Not = not; }

        /// <summary>left = a constant value.</summary>
        public Criterion(ILexem left, object value) : this(left, value as ILexem ?? new ConstOperand(value)) { }

        public Criterion(ILexem left, ILexem right, CriterionOperator op)
        {
            Left = left;
            Right = right;
            Operator = op;
        }

        /// <summary>left = right, negated where not is true.</summary>
        public Criterion(ILexem left, ILexem right, bool not) : this(left, right) { Not = not; }

        public ILexem Left { get; set; }
        public ILexem Right { get; set; }
        public CriterionOperator Operator { get; set; }

        internal override string Sql(SqlContext context)
        {
            var left = context.Operand(Left);
            if (Right == null || (Right is Operand o && o.IsNull))
                return Operator == CriterionOperator.NotEqual ? $"{left} IS NOT NULL" : $"{left} IS NULL";
            if (Right is ConstOperand c && Equals(c.Value, ""))
                left = $"coalesce({left}, '')";
            var list = Right is LexemList || Operator == CriterionOperator.In || Operator == CriterionOperator.NotInList;
            var right = context.Operand(Right);
            // A Guid attribute compared with a key given as text is compared with the key (as the platform's
            // database converts it).
            if (Right is ConstOperand text && text.Value is string s && context.TypeOf(Left) == "Guid" && Guid.TryParse(s, out var key))
                right = context.Operand(new ConstOperand(key));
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
            foreach (var s in steps.Take(steps.Length - 1))
                if (s is StepAs cast)
                    ownerOd = ObjectDescriptions.Get(cast.EntityName);
                else if (s is StepString link)
                    ownerOd = ObjectDescriptions.Get(ownerOd.GetAttribute(link.Name).Entity);
            var backLink = ownerOd.GetAttribute(child.Name).BackLink;
            return $"{alias}.{backLink.ToLowerInvariant()} = {owner} AND ";
        }
    }

    public abstract class Operand : Lexem
    {
        internal virtual bool IsNull => false;
        internal abstract string ToSql(SqlContext context);
    }

    /// <summary>A local parameter of the session (CURRENT_STORAGE, ...), set on the client by ParameterHolder.</summary>
    public class ParamHolderParam : Operand
    {
        public ParamHolderParam(StepString name) { Name = name; }
        public StepString Name { get; }

        internal ILexem Value => GEst.Common.Holders.ParametersHolder.CurrentHolder?.GetLocalParameter(Name.Name);
        internal override bool IsNull => Value == null || Value is Operand o && o.IsNull;
        internal override string ToSql(SqlContext context) => context.Operand(Value);
    }

    public class ConstOperand : Operand
    {
        public ConstOperand(object value) { Value = value; }
        public object Value { get; }
        internal override bool IsNull => Value == null;

        /// <summary>A list value (an array of keys, ...) gives one parameter per element, for IN (...); an empty one gives NULL.</summary>
        internal override string ToSql(SqlContext context)
        {
            if (Value is IEnumerable values && !(Value is string) && !(Value is byte[]))
            {
                var items = values.Cast<object>().Select(context.Parameter).ToList();
                return items.Count == 0 ? "NULL" : string.Join(", ", items);
            }
            return context.Parameter(Value);
        }
    }

    /// <summary>An object as an operand: its key.</summary>
    public class BaseObjectOperand : Operand
    {
        public BaseObjectOperand(object value) : this(value, null) { }
        public BaseObjectOperand(object value, string entityName) { Value = value; EntityName = entityName; }

        /// <summary>The object of the entity with that key (got from the apartment, or the default one); no key gives a null operand.</summary>
        public BaseObjectOperand(string entityName, object primaryKey, Apartment apartment)
            : this(primaryKey == null ? null : (apartment ?? Apartment.Default).GetInstance(entityName, primaryKey), entityName) { }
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

namespace GEst.Expression
{
    /// <summary>
    /// Values (a path, an aggregate, or a LexemList of columns) of the rows of an entity that meet Condition, grouped
    /// and ordered as asked, the first Top of them. Run gives the rows; as an operand it is a sub-select of its first column.
    /// </summary>
    public class QueryValue : Operand
    {
        public const CriterionOperator OperatorInList = CriterionOperator.In;
        private readonly List<(ILexem lexem, bool descending)> orderBy = new List<(ILexem, bool)>();

        public QueryValue() { }
        public QueryValue(string entityName, ILexem condition) { EntityName = entityName; Condition = condition; }

        public int Top { get; set; }
        public string EntityName { get; set; }
        public ILexem Value { get; set; }
        public ILexem Condition { get; set; }
        public LexemList GroupBy { get; set; }

        public void AddLexemToGroupBy(ILexem lexem) => (GroupBy = GroupBy ?? new LexemList()).Add(lexem);
        public void AddLexemToOrderBy(ILexem lexem, bool descending) => orderBy.Add((lexem, descending));

        internal string Select(SqlContext context)
        {
            var od = ObjectDescriptions.Get(EntityName);
            var alias = context.Push(od);
            try
            {
                var columns = Value is LexemList list ? list.ToList() : Value is PathsList paths ? paths.Cast<ILexem>().ToList() : new List<ILexem> { Value };
                // Each column under its own name (c0, c1, ...): two sums would otherwise come back as one "sum".
                var sql = $"SELECT {string.Join(", ", columns.Select((l, i) => context.Operand(l) + " AS c" + i))} FROM {Persistence.Source(od)} {alias}"
                    + $" WHERE {(Condition is Condition c ? c.ToSql(context) : "TRUE")}";
                if (GroupBy != null && GroupBy.Count > 0)
                    sql += " GROUP BY " + string.Join(", ", GroupBy.Select(context.Operand));
                if (orderBy.Count > 0)
                    sql += " ORDER BY " + string.Join(", ", orderBy.Select(o => context.Operand(o.lexem) + (o.descending ? " DESC" : "")));
                return sql + (Top > 0 ? " LIMIT " + Top : "");
            }
            finally { context.Pop(); }
        }

        internal override string ToSql(SqlContext context) => $"({Select(context)})";

        public QueryValueResult Run()
        {
            var context = new SqlContext();
            var sql = Select(context);
            return new QueryValueResult(GEst.Common.Database.Db.Query(sql, context.Parameters).Select(r => r.Values.ToArray()).ToList(), Value is LexemList);
        }
    }

    /// <summary>The rows of a QueryValue, each the array of its column values: [row][column] or [row, column].
    /// Enumerated, each row comes as its values (object[]), or, for a LexemList of values, as a table of one row
    /// (object[][]).</summary>
    public class QueryValueResult : List<object[]>
    {
        private readonly bool tables;

        internal QueryValueResult(List<object[]> rows, bool tables) : base(rows) { this.tables = tables; }

        public object this[int row, int column] => this[row][column];

        public new IEnumerator<object> GetEnumerator() => this.Select(row => tables ? new[] { row } : (object)row).ToList().GetEnumerator();
    }

    /// <summary>An aggregate over the rows of a query: the name is the SQL function.</summary>
    public abstract class Aggregate : Operand
    {
        private readonly string function;
        protected Aggregate(string function, ILexem operand) { this.function = function; Operand = operand; }
        public ILexem Operand { get; }
        internal override string ToSql(SqlContext context) => $"{function}({(Operand == null ? "*" : context.Operand(Operand))})";
    }

    /// <summary>The number of rows (an int, as callers read it).</summary>
    public class Count : Aggregate
    {
        public Count() : base("count", null) { }
        public Count(ILexem operand) : base("count", operand) { }
        internal override string ToSql(SqlContext context) => base.ToSql(context) + "::int";
    }

    public class Sum : Aggregate { public Sum(ILexem operand) : base("sum", operand) { } }

    /// <summary>The greatest value (of keys too: PostgreSQL has no max of uuid, so those are compared as text).</summary>
    public class Maximum : Aggregate
    {
        public Maximum(ILexem operand) : base("max", operand) { }
        internal override string ToSql(SqlContext context) =>
            context.TypeOf(Operand) == "Guid" ? $"max(({context.Operand(Operand)})::text)::uuid" : base.ToSql(context);
    }

    /// <summary>DISTINCT values, inside an aggregate.</summary>
    public class DistinctOP : Operand
    {
        public DistinctOP(LexemList operands) { Operands = operands; }
        public LexemList Operands { get; }
        internal override string ToSql(SqlContext context) => "DISTINCT " + context.Operand(Operands);
    }

    /// <summary>An aggregate (Count) over the children of the current row in a child list.</summary>
    public class ChildCount : Operand
    {
        public ChildCount(Path childList, Aggregate aggregate) { ChildList = childList; Aggregate = aggregate; }
        public Path ChildList { get; }
        public Aggregate Aggregate { get; }

        internal override string ToSql(SqlContext context)
        {
            var (outer, od) = context.Level(0);
            var list = od.GetAttribute(((StepString)ChildList.Steps.Last()).Name);
            var child = ObjectDescriptions.Get(list.Entity);
            var alias = context.Push(child);
            try
            {
                return $"(SELECT {Aggregate.ToSql(context)} FROM {Persistence.Source(child)} {alias} WHERE {alias}.{list.BackLink.ToLowerInvariant()} = {outer}.{od.Key.ToLowerInvariant()})";
            }
            finally { context.Pop(); }
        }
    }

    /// <summary>NULL.</summary>
    public class Null : Operand
    {
        public Null(LexemList parameters) { }
        internal override bool IsNull => true;
        internal override string ToSql(SqlContext context) => "NULL";
    }

    /// <summary>CASE WHEN condition THEN value ... ELSE value END.</summary>
    public class Case : Operand
    {
        private readonly List<(ILexem condition, ILexem value)> branches = new List<(ILexem, ILexem)>();
        private ILexem otherwise;

        public Case If(ILexem condition, ILexem value) { branches.Add((condition, value)); return this; }
        public Case Else(ILexem value) { otherwise = value; return this; }

        internal override string ToSql(SqlContext context) =>
            "CASE " + string.Join(" ", branches.Select(b => $"WHEN {((Condition)b.condition).ToSql(context)} THEN {context.Operand(b.value)}"))
            + (otherwise == null ? "" : " ELSE " + context.Operand(otherwise)) + " END";
    }

    /// <summary>Operand1 Sign Operand2; "+" joins strings where a string constant takes part.</summary>
    public class MathOperator : Operand
    {
        public string Sign { get; set; }
        public ILexem Operand1 { get; set; }
        public ILexem Operand2 { get; set; }

        internal bool IsText => new[] { Operand1, Operand2 }.Any(o => o is ConstOperand c && c.Value is string || o is MathOperator m && m.IsText);

        internal override string ToSql(SqlContext context)
        {
            var a = context.Operand(Operand1);
            var b = context.Operand(Operand2);
            return Sign == "+" && IsText ? $"(({a})::text || ({b})::text)" : $"(({a}) {Sign} ({b}))";
        }
    }
}

namespace GEst.Expression
{
    /// <summary>The objects of an entity (subtypes included) that meet Condition, the first Top of them where Top is set.</summary>
    public class Query
    {
        public Query() { }
        public Query(string entityName) { EntityName = entityName; }
        public Query(string entityName, ILexem condition) { EntityName = entityName; Condition = condition; }

        public string EntityName { get; set; }
        public ILexem Condition { get; set; }
        public int Top { get; set; }
        /// <summary>The attributes the caller reads (every own attribute is loaded here; links load on use).</summary>
        public PathsCollection ReturnAttributes { get; set; } = new PathsCollection();
        public bool TempTableMode { get; set; }

        private readonly List<(ILexem lexem, bool descending)> orderBy = new List<(ILexem, bool)>();

        /// <summary>Orders the objects by the value of the lexem (a path from the object), ascending unless descending.</summary>
        public void AddLexemToOrderBy(ILexem lexem, bool descending = false) => orderBy.Add((lexem, descending));

        public QueryResult Run()
        {
            var apartment = Apartment.Current ?? new Apartment();
            var keys = Persistence.Select(ObjectDescriptions.Get(EntityName), Condition, Top, orderBy);
            return new QueryResult(keys.Select(k => apartment.GetInstance(EntityName, k)).Where(o => o != null));
        }
    }

}

namespace GEst.Common
{
    /// <summary>The objects a query or a list gave.</summary>
    public class QueryResult : IEnumerable<BaseObject>
    {
        private readonly List<BaseObject> objects;

        public QueryResult(IEnumerable<BaseObject> objects) { this.objects = objects.ToList(); }

        public int Count => objects.Count;
        public BaseObject this[int index] => objects[index];
        public IEnumerator<BaseObject> GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
