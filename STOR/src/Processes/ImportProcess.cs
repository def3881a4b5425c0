/*
 * Builds and runs the process named ImportProcess. It carries an array of byte arrays as its main
 * argument, plus file names, a list of strings and an object type as named parameters. Create only
 * assembles the Process, so a caller can run it later. Run creates one and runs it at once,
 * discarding whatever Run returns.
 */
using System.Collections.Generic;

using VCLib.Entities;
using VCLib.Common;
using VCLib.Expressions;

using PHARM.Entities.Processes;

namespace STOR.Processes
{
    public static class ImportProcess
    {
        public const string Name = "ImportProcess";
        /// <summary>
        /// These are the parameter keys under which Create stores its arguments. Code that reads
        /// the values back has to use the same strings.
        /// </summary>
        public const string FileNameParam = "FileNameParam";
        public const string ListProcParam = "ListProcParam";
        public const string ObjTypeParam = "ObjTypeParam";

        public static void Run(
            byte[][] archive,
            string[] fileNames,
            List<string> storProc,
            string typeObj)
        {
            Create( archive, fileNames, storProc, typeObj).Run();
        }

        public static Process Create(
            byte[][] archive,
            string[] fileNames,
            List<string> storProc,
            string typeObj)
        {
            Process process = new Process(Name, archive);
            process.SetParameterValue(FileNameParam, fileNames);
            process.SetParameterValue(ListProcParam, storProc);
            process.SetParameterValue(ObjTypeParam, typeObj);
            
            return process;
        }
    }
}
