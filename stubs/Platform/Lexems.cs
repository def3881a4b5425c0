// Stand-in of the host platform (not STOR's code): the XML form of conditions and operands, in which a list's
// filter is kept in a text attribute and read back.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using GEst.Common;

namespace GEst.Expression
{
    /// <summary>An expression part that has an XML form.</summary>
    public abstract class Lexem : ILexem
    {
        public string Xml => XmlHRSerializer.WriteString(this);
    }

    /// <summary>Writes a lexem as XML and reads it back.</summary>
    public static class XmlHRSerializer
    {
        public static string WriteString(ILexem lexem) => Write(lexem).ToString(SaveOptions.DisableFormatting);

        public static ILexem ReadString(string xml) => string.IsNullOrEmpty(xml) ? null : Read(XElement.Parse(xml));

        private static XElement Write(ILexem lexem)
        {
            switch (lexem)
            {
                case null: return new XElement("Null");
                case CriterionChildExists e: return new XElement("ChildExists", new XAttribute("entity", e.EntityName ?? ""), new XAttribute("not", e.Not), Write(e.Path), Write(e.Condition));
                case CriterionExists e: return new XElement("Exists", new XAttribute("entity", e.EntityName ?? ""), new XAttribute("not", e.Not), Write(e.Condition));
                case Criteria c: return new XElement("Criteria", new XAttribute("type", c.Type), new XAttribute("not", c.Not), c.Select(Write));
                case Criterion c: return new XElement("Criterion", new XAttribute("op", c.Operator), new XAttribute("not", c.Not), Write(c.Left), Write(c.Right));
                case Path p: return new XElement("Path", new XAttribute("level", p.OwnerQueryLevel), p.Steps.Select(Write));
                case StepAs s: return new XElement("StepAs", new XAttribute("entity", s.EntityName));
                case StepString s: return new XElement("Step", new XAttribute("name", s.Name), s.Parameters.Select(Write));
                case Step s: return new XElement(s == Step.All ? "All" : "Current");
                case ConstOperand c: return new XElement("Const", new XAttribute("type", c.Value?.GetType().FullName ?? ""), Convert.ToString(c.Value, CultureInfo.InvariantCulture));
                case BaseObjectOperand b: return new XElement("Object", new XAttribute("entity", (b.Value as BaseObject)?.DataName ?? b.EntityName ?? ""), (b.Value as BaseObject)?.PrimaryKeyAsString);
                case ChoiceOperand c: return new XElement("Choice", new XAttribute("entity", c.EntityName ?? ""), new XAttribute("attribute", c.Attribute ?? ""), c.Value);
                case ParamHolderParam p: return new XElement("Param", Write(p.Name));
                case QueryValue q: return new XElement("QueryValue", new XAttribute("entity", q.EntityName), new XAttribute("top", q.Top), Write(q.Value), Write(q.Condition));
                case MathOperator m: return new XElement("Math", new XAttribute("sign", m.Sign), Write(m.Operand1), Write(m.Operand2));
                case LexemList l: return new XElement("List", l.Select(Write));
            }
            throw new NotSupportedException("No XML form for " + lexem.GetType().Name);
        }

        private static ILexem Read(XElement e)
        {
            var items = e.Elements().Select(Read).ToList();
            bool not = (bool?)e.Attribute("not") ?? false;
            switch (e.Name.LocalName)
            {
                case "Null": return null;
                case "ChildExists": return new CriterionChildExists { EntityName = (string)e.Attribute("entity"), Not = not, Path = (Path)items[0], Condition = items[1] };
                case "Exists": return new CriterionExists { EntityName = (string)e.Attribute("entity"), Not = not, Condition = items[0] };
                case "Criteria":
                    var criteria = new Criteria((ConditionType)Enum.Parse(typeof(ConditionType), (string)e.Attribute("type"))) { Not = not };
                    items.ForEach(criteria.Add);
                    return criteria;
                case "Criterion": return new Criterion(items[0], items[1], (CriterionOperator)Enum.Parse(typeof(CriterionOperator), (string)e.Attribute("op"))) { Not = not };
                case "Path": return new Path(items.ToArray()) { OwnerQueryLevel = (int)e.Attribute("level") };
                case "StepAs": return new StepAs((string)e.Attribute("entity"));
                case "Step": return new StepString((string)e.Attribute("name"), new LexemList(items));
                case "All": return Step.All;
                case "Current": return Step.CurrentObject;
                case "Const":
                    var type = (string)e.Attribute("type");
                    return new ConstOperand(type == "" ? null : type == typeof(Guid).FullName ? Guid.Parse(e.Value)
                        : Convert.ChangeType(e.Value, global::System.Type.GetType(type), CultureInfo.InvariantCulture));
                case "Object":
                    var entity = (string)e.Attribute("entity");
                    return new BaseObjectOperand(e.Value == "" ? null : BaseObject.GetInstance(entity, (object)Guid.Parse(e.Value)), entity);
                case "Choice": return new ChoiceOperand((int)e, (string)e.Attribute("entity"), (string)e.Attribute("attribute"));
                case "Param": return new ParamHolderParam((StepString)items[0]);
                case "QueryValue": return new QueryValue { EntityName = (string)e.Attribute("entity"), Top = (int)e.Attribute("top"), Value = items[0], Condition = items[1] };
                case "Math": return new MathOperator { Sign = (string)e.Attribute("sign"), Operand1 = items[0], Operand2 = items[1] };
                case "List": return new LexemList(items);
            }
            throw new NotSupportedException("Unknown lexem " + e.Name);
        }
    }

    /// <summary>Reads a lexem from its stored form.</summary>
    public static class LexemProcessor
    {
        public static ILexem ParseAny(object value) => value is ILexem lexem ? lexem : XmlHRSerializer.ReadString(value as string);
    }
}
