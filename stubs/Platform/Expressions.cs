// Stand-in of the host platform (not STOR's code): expressions (steps, paths, criteria, operands).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GEst.Common;
using GEst.Common.Collections;

namespace GEst.Expression
{
    /// <summary>A part of an expression: a step, a path, an operand or a condition.</summary>
    public interface ILexem { }

    /// <summary>A step to an attribute, link or child list by name, with optional parameters.</summary>
    public class StepString : Step
    {
        public StepString(string name) : this(name, null) { }

        /// <summary>A copy of a step (same name and parameters).</summary>
        public StepString(StepString step) : this(step.Name, step.Parameters) { }

        public StepString(string name, LexemList parameters) : base(name)
        {
            Name = name;
            Parameters = parameters ?? new LexemList();
        }

        public string Name { get; }
        public LexemList Parameters { get; }
        public int ParametersCount => Parameters.Count;
        public ILexem GetParameter(int index) => Parameters[index];

        public override string ToString() => Name;
        public override bool Equals(object obj) => obj is StepString s && s.Name == Name;
        public override int GetHashCode() => Name.GetHashCode();
    }

    /// <summary>Special steps: every own attribute, the current object.</summary>
    public class Step : Lexem
    {
        private readonly string name;
        protected Step(string name) { this.name = name; }

        public static readonly Step All = new Step("*");
        public static readonly Step CurrentObject = new Step(".");

        public override string ToString() => name;
    }

    /// <summary>A step that treats the object as the given subtype.</summary>
    public class StepAs : Step
    {
        public StepAs(string entityName) : base(entityName) { EntityName = entityName; }
        public string EntityName { get; }
    }

    /// <summary>A path of steps from an object through links and child lists to an attribute.</summary>
    public class Path : Lexem
    {
        public Path(params ILexem[] steps)
        {
            Steps = steps.SelectMany(s => s is Path p ? p.Steps : new[] { s }).ToArray();
        }

        public ILexem[] Steps { get; }
        public int OwnerQueryLevel { get; set; }

        public override string ToString() => string.Join(".", Steps.Select(s => s.ToString()));
    }

    public class PathsCollection : IEnumerable<Path>
    {
        private readonly List<Path> paths = new List<Path>();
        private readonly PathsCollection parent;
        private readonly Path prefix;

        public PathsCollection(params ILexem[] paths) { foreach (var p in paths) Add(p); }

        private PathsCollection(PathsCollection parent, Path prefix)
        {
            this.parent = parent;
            this.prefix = prefix;
        }

        public void Add(ILexem lexem)
        {
            var path = lexem as Path ?? new Path(lexem);
            if (parent != null) parent.Add(new Path(prefix, path));
            else paths.Add(path);
        }

        /// <summary>Adds the path made of the steps (a link, then an attribute of the linked object, ...).</summary>
        public void Add(ILexem first, ILexem second, params ILexem[] more) => Add(new Path(new[] { first, second }.Concat(more).ToArray()));

        public void Add(PathsCollection other) { if (other != null) foreach (var p in other.ToList()) Add(p); }
        public int Count => paths.Count;
        public PathsCollection GetCollection() => new PathsCollection(paths.ToArray());

        /// <summary>The paths under a prefix: what is added to it is added here behind the prefix.</summary>
        public PathsCollection GetCollection(ILexem prefix) => new PathsCollection(this, prefix as Path ?? new Path(prefix));
        public IEnumerator<Path> GetEnumerator() => paths.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Paths to sort by.</summary>
    public class PathsList : List<Path>, ILexem
    {
        public PathsList(params Path[] paths) : base(paths) { }

        public void Add(ILexem lexem) => base.Add(lexem as Path ?? new Path(lexem));
    }

    public static class LexemExtensions
    {
        /// <summary>The value of a lexem on an object: a constant's value, a path's value from the object.</summary>
        public static object Evaluate(this ILexem lexem, BaseObject bo, object context)
        {
            switch (lexem)
            {
                case ConstOperand c: return c.Value;
                case BaseObjectOperand b: return b.Value;
                case ChoiceOperand ch: return ch.Value;
                case null: return null;
            }
            return PathEvaluator.Evaluate(bo, lexem);
        }
    }

    public class LexemList : List<ILexem>, ILexem
    {
        public LexemList() { }
        public LexemList(params ILexem[] lexems) : base(lexems) { }
        public LexemList(IEnumerable<ILexem> lexems) : base(lexems) { }
    }

    /// <summary>Evaluates a path on an object: links are followed, the last step's value is returned.</summary>
    public static class PathEvaluator
    {
        public static object Evaluate(BaseObject bo, ILexem lexem)
        {
            object current = bo;
            var steps = lexem is Path p ? p.Steps : new[] { lexem };
            foreach (var step in steps)
            {
                if (current == null) return null;
                if (!(step is StepString s)) continue;
                var obj = current as BaseObject;
                if (obj == null) return null;
                if (s.Name == BaseObject.SSDisplayNameAttribute) { current = obj.DisplayName; continue; }
                if (s.Name == BaseObject.SSObjectTypeAttribute || s.Name == BaseObject.SSObjectTypeID.Name) { current = obj.DataName; continue; }
                var field = obj.Fields[s.Name];
                if (field.Attribute.Calculated)
                    obj.Calculate(field, s);
                current = field.Attribute.Calculated && !(field is GEst.Common.Fields.LinkField) ? field.StoredValue : field.Value;
            }
            return current;
        }
    }
}
