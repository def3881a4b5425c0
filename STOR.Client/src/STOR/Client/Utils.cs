/*
 * Builds reports by running the CREATE_DOCUMENT process on a report object with a named template.
 * It points the process at a reports.config file beside the executing assembly and passes the
 * fetch flags through.
 */
using System;
using System.IO;
using System.Reflection;
using VCLib.Common;
using VCLib.Common.Collections;

namespace STOR.Client
{
    public static class Utils
    {
        #region Members
        private static string location;
        #endregion

        #region Properties
        private static string Location
        {
            get
            {
                // The path is resolved once and cached in the static field. For an assembly at
                // C:\App\STOR.Client.dll, the path becomes C:\App\reports.config.
                if (location == null)
                {
                    Assembly exe = System.Reflection.Assembly.GetExecutingAssembly();
                    var path = exe.Location;
                    var folder = Path.GetDirectoryName(path);
                    location = folder + Path.DirectorySeparatorChar + "reports.config";
                }
                return location;
            }
        }
        #endregion

        #region Methods
        internal static ReportResults GenerateReport(object reportObject, String templName)
        {
            // This shortcut always requests a fetch (needFetch true) and no smart fetch.
            return GenerateReport(reportObject, templName, true, false);
        }

        internal static ReportResults GenerateReport(object reportObj, String templName, bool needFetch, bool smartFetch)
        {
            Process process = new Process("CREATE_DOCUMENT", reportObj);
            process.SetParameterValue("Template", templName);
            process.SetParameterValue("XmlFilePath", Utils.Location);
            process.SetParameterValue("NEED_FETCH", needFetch);
            process.SetParameterValue("SMART_FETCH", smartFetch);

            // The result of Run is indexed by the same process object and cast. A value that is
            // not ReportResults throws InvalidCastException.
            return (ReportResults)process.Run()[process];
        }
        #endregion
    }
}
