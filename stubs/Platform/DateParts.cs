// Stand-in of the host platform (not STOR's code): the part of a date (year, month, ...) as an operand, translated
// to SQL extract(...) as an integer.
using System;
using GEst.Common;
using VCLib.SDProcessing;

namespace VCLib.SDProcessing
{
    /// <summary>The parts of a date a DatePart operand gives.</summary>
    public enum DatePartEnum { Year, Quarter, Month, Week, Day, DayOfWeek, DayOfYear, Hour, Minute, Second }
}

namespace GEst.Expression
{
    /// <summary>A part of a date value (a path or a step to a date attribute, or another operand), as an integer.</summary>
    public class DatePart : Operand
    {
        public DatePart(DatePartEnum part, ILexem date)
        {
            Part = part;
            Date = date;
        }

        public DatePartEnum Part { get; }
        public ILexem Date { get; }

        internal static string Field(DatePartEnum part)
        {
            switch (part)
            {
                case DatePartEnum.Year: return "year";
                case DatePartEnum.Quarter: return "quarter";
                case DatePartEnum.Month: return "month";
                case DatePartEnum.Week: return "week";
                case DatePartEnum.Day: return "day";
                case DatePartEnum.DayOfWeek: return "dow";
                case DatePartEnum.DayOfYear: return "doy";
                case DatePartEnum.Hour: return "hour";
                case DatePartEnum.Minute: return "minute";
                case DatePartEnum.Second: return "second";
            }
            throw new NotSupportedException("Date part " + part);
        }

        internal override string ToSql(SqlContext context) => $"extract({Field(Part)} from {context.Operand(Date)})::int";
    }
}
