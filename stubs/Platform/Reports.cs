// Stand-in of the host platform (not STOR's code): the report renderer. CREATE_DOCUMENT writes the data of the
// object (its attributes and the rows of its child lists) for the template named in reports.config to an HTML file; Utils.OpenFile opens it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using GEst.Common;
using GEst.Common.Collections;
using GEst.Common.Fields;
using VCLib.Common;

namespace VCLib.Common.Collections
{
    /// <summary>A rendered report: its file.</summary>
    public class ReportResult
    {
        public ReportResult(string fileName) { FileName = fileName; }
        public string FileName { get; }
    }

    public class ReportResults : List<ReportResult> { }
}

namespace VCLib.Client
{
    public static class Utils
    {
        /// <summary>Opens a rendered report with the program the system has for it; where there is none, the user
        /// is told where the file was written.</summary>
        public static void OpenFile(VCLib.Common.Collections.ReportResult result, bool wait = false)
        {
            global::System.Diagnostics.Process process;
            try
            {
                process = global::System.Diagnostics.Process.Start(result.FileName);
            }
            catch (global::System.ComponentModel.Win32Exception)
            {
                GEst.Common.UI.MessageBox.Show("Нет программы, открывающей файл отчёта. Отчёт записан в файл:\n" + result.FileName, "Отчёт",
                    global::System.Windows.Forms.MessageBoxButtons.OK, GEst.Common.UI.MessageBoxIcon.Information);
                return;
            }
            if (wait) process?.WaitForExit();
        }
    }
}

namespace GEst.Reporting
{
    using VCLib.Common.Collections;

    /// <summary>Renders CREATE_DOCUMENT: the template's title from reports.config (&lt;report template=".." title=".."/&gt;), then the object's data.</summary>
    public class ReportRenderer : BaseComponent
    {
        public static readonly ComponentKey Key = new ComponentKey("GEst", "ReportRenderer");

        public override List<ProcessKey> GetProcessKeys() => new List<ProcessKey> { new ProcessKey("CREATE_DOCUMENT") };

        public override void Execute(Process process, ProcessOutput processOutput)
        {
            var template = (string)process.GetParameterValue("Template");
            var report = XElement.Load((string)process.GetParameterValue("XmlFilePath")).Elements("report")
                .First(r => (string)r.Attribute("template") == template);
            var bo = (BaseObject)process.Object;
            var html = new StringBuilder($"<html><head><meta charset=\"utf-8\"><title>{Encode((string)report.Attribute("title"))}</title></head><body>");
            html.Append($"<h1>{Encode((string)report.Attribute("title"))}</h1>").Append(Table(new[] { bo }));
            foreach (var list in bo.Fields.OfType<ChildList>().Where(l => l.Count > 0))
                html.Append($"<h2>{Encode(list.Attribute.Name)}</h2>").Append(Table(list.Cast<BaseObject>().ToList()));
            var file = Path.Combine(Path.GetTempPath(), $"{template}-{bo.PrimaryKeyAsString}.html");
            File.WriteAllText(file, html.Append("</body></html>").ToString());
            processOutput[process] = new ReportResults { new ReportResult(file) };
        }

        private static string Table(IList<BaseObject> rows)
        {
            var fields = rows[0].Fields.Where(f => !(f is ChildList) && f.Attribute.Name != rows[0].Description.Key).ToList();
            var html = new StringBuilder("<table border=\"1\"><tr>");
            foreach (var f in fields) html.Append($"<th>{Encode(f.Attribute.Name)}</th>");
            html.Append("</tr>");
            foreach (var row in rows)
                html.Append("<tr>").Append(string.Concat(fields.Select(f => $"<td>{Encode(Cell(row.Fields[f.Attribute.Name]))}</td>"))).Append("</tr>");
            return html.Append("</table>").ToString();
        }

        /// <summary>A value as text; a date as a date (without a zero time).</summary>
        private static string Cell(Field field) => field.Value is global::System.DateTime d ? GEst.UI.DataBinder.Format(d) : field.ToString();

        private static string Encode(string text) => WebUtility.HtmlEncode(text ?? "");
    }
}
