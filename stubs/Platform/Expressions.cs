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
    public class Step : ILexem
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
    public class Path : ILexem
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

        public PathsCollection() { }
        public PathsCollection(IEnumerable<Path> paths) { this.paths.AddRange(paths); }

        public void Add(ILexem lexem) => paths.Add(lexem as Path ?? new Path(lexem));
        public void Add(PathsCollection other) { if (other != null) paths.AddRange(other.paths); }
        public int Count => paths.Count;
        public PathsCollection GetCollection() => new PathsCollection(paths);
        public IEnumerator<Path> GetEnumerator() => paths.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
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
                var field = obj.Fields[s.Name];
                if (field.Attribute.Calculated)
                    obj.Calculate(field, s);
                current = field.Attribute.Calculated && !(field is GEst.Common.Fields.LinkField) ? field.StoredValue : field.Value;
            }
            return current;
        }
    }
}
