/*
 * Runs two server-side import processes. For "ImportProcess", Prepare writes each uploaded byte
 * array to a uniquely named temporary .dbf file. It then queues one child stored-procedure process
 * per listed name and replaces the process object with converter settings. Execute later binds
 * those settings to the server's current transaction, loads the files into tables and deletes the
 * temporary files. "ImportDataProcess" runs a single named stored procedure immediately, inside
 * Prepare. Prepare must run before Execute, because Execute acts only when the process object is a
 * ConverterParam.
 */
using GEst.Common;
using GEst.Server.Processing;
using STOR.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using VCLib.Entities;
using VCLib.Tools;

namespace STOR.Server
{
    class ImportProcessHandler : BaseHandler
    {
        /// <summary>
        /// Возвращает ключи базовых процессов.
        /// </summary>
        public override List<ProcessKey> GetProcessKeys()
        {
            // Keeps the base class keys and appends the two import process names.
            var list = base.GetProcessKeys();

            list.Add(new ProcessKey("ImportProcess"));
            list.Add(new ProcessKey("ImportDataProcess"));

            return list;
        }

        /// <summary>
        /// Подготавливает процесс: добавляет дочерние процессы, подготавливает входные данные
        /// </summary>
        public override void Prepare(VCLib.Common.Process process, VCLib.Common.ProcessOutput processOutput)
        {
            switch (process.Name)
            {
                //Выполнить импорт файла с ошибками (картокнижка)
                case "ImportProcess":
                    {
                        var objs = process.Object as byte[][];
                        var procedureName = process.GetParameterValue("ListProcParam") as List<string>;
                        var objType = process.GetParameterValue("ObjTypeParam") as string;
                        var filesName = process.GetParameterValue("FileNameParam") as string[];

                        // All four inputs must be present and objType non-empty, or the process
                        // fails with a client-facing message. An empty objs array passes this
                        // check but creates no files, so the process object stays a byte array and
                        // no children are added.
                        if (objs != null && filesName != null && procedureName != null && !string.IsNullOrEmpty(objType))
                        {
                            //По скольким файлам нужно создать временные файлы
                            List<FileToSQLItem> listFileToSql = new List<FileToSQLItem>();
                            for (int i = 0; i < objs.Length; i++)
                            {
                                // filesName is indexed with the same i, so it needs at least as
                                // many entries as objs. For an upload named "report.dbf" the path
                                // becomes "report_<guid>.dbf" in the temp folder, so two uploads
                                // with the same name never overwrite each other.
                                string tempPath = Path.Combine(Path.GetTempPath(), String.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(filesName[i]), Guid.NewGuid(), ".dbf"));
                                File.WriteAllBytes(tempPath, objs[i]);

                                listFileToSql.Add(new FileToSQLItem(tempPath, objType));
                            }
                            if (listFileToSql.Count > 0)
                            {

                                //Создаём дочернии процессы, которые будут вызывать процедуры преобразования данных. Процедуры упорядочены по важности
                                Hashtable param2 = new Hashtable();
                                // A single Hashtable is shared by every child process, so each
                                // procedure receives the current user's ID as @UserID.
                                param2["@UserID"] = LocalConfiguration.CurrentUser.UserId.Value;
                                // Children are added in the order of the supplied list, which is
                                // the order they are queued in.
                                foreach (var procName in procedureName)
                                {
                                    process.Add(GEst.Processes.ExecStoredProcedureProcess.Create(procName, param2));
                                }

                                //Создаём параметр, который приведёт к выполнению импорта данных. Файл DBF, содержимое которого преобразувется в временную таблицу.
                                ConverterParam converterParam     = new ConverterParam();
                                converterParam.DefaultEncoding    = System.Text.Encoding.GetEncoding(866); //русская кодировка dos866(cp866)
                                converterParam.DropExistingTables = true;
                                converterParam.FilePaths          = listFileToSql;
                                converterParam.IsBulkLoad         = true;
                                converterParam.SQLSchemaName      = "idb"; //схема временных таблиц
                                converterParam.FileNameColumn     = "FileNameColumn"; //Добавляет в таблицы "FileNameColumn" varchar, в которую записывает имя преобразованного файла

                                // From here on the process object is the converter settings, not
                                // the raw bytes. Execute relies on this type to recognise an
                                // import that still has to be loaded.
                                process.Object                    = converterParam;

                                // Нужно для самовыполняющихся процессов
                                process.NeedTransaction           = true;
                            }
                        }
                        else
                        {
                            throw new VCLib.Exceptions.ClientInformationException("Не задан один из обязательных параметров!", "Ошибка выполнения операции");
                        }
                    }
                    break;

                //Выполнить процедуру для загрузки данных
                case "ImportDataProcess":
                    {
                        // Direct casts are used here, so a missing or mistyped parameter throws. A
                        // user without a UserID value also throws before the procedure runs.
                        var user       = (BASE_USERS)process.GetParameterValue("User");
                        var nameProc   = (string)process.GetParameterValue("NameProc");
                        var paramsProc = new Dictionary<string, object>();
                        paramsProc.Add("@UserID", user.UserID.Value);//Код пользователя выполняющего операции

                        //Для самовыполняющихся процессов создавать Execute не обязательно
                        GEst.Processes.ExecStoredProcedureProcess.Run(nameProc, paramsProc);
                    }
                    break;
            }
        }
 

        /// <summary>
        /// Обрабатывает процесс самостоятельно, не делегируя дочерним процессам
        /// </summary>
        public override void Execute(VCLib.Common.Process process, VCLib.Common.ProcessOutput processOutput)
        {
            // Only "ImportProcess" has work left at this stage, because "ImportDataProcess"
            // already ran its procedure in Prepare.
            if (process.Name == "ImportProcess")
            {
                var ccnc = process.Object  as ConverterParam;
                if (ccnc != null)
                {
                    // Clearing the object means a repeated Execute on the same process finds no
                    // ConverterParam and does nothing.
                    process.Object = null;
                    CancellationToken cancellationToken;
                    // The converter writes through the server's current transaction, and the
                    // database name is taken from that transaction's connection, so the loaded
                    // tables commit or roll back together with the rest of the process.
                    IDbTransaction transaction = ServerProcessor.GetTransaction(out cancellationToken);
                    ccnc.Transaction = transaction;
                    ccnc.SQLDbName = transaction.Connection.Database;

                    Converter converter = null;
                    // The XLS settings type is tested first, and any other ConverterParam goes to
                    // the DBF converter.
                    if (ccnc is XLSConverterParam)
                        converter = new XLSConverter((XLSConverterParam)ccnc);
                    else if (ccnc is ConverterParam)
                        converter = new DBFConverter((ConverterParam)ccnc);

                    if (converter != null)
                    {
                        try
                        {
                            converter.Start();
                        }
                        finally
                        {
                            // The temporary files are removed whether the conversion succeeds or
                            // throws. A failed delete is ignored, so cleanup never replaces the
                            // original exception.
                            foreach (FileToSQLItem path in ccnc.FilePaths)
                            {
                                if (File.Exists(path.FilePath))
                                {
                                    try { File.Delete(path.FilePath); }
                                    catch (Exception) { }
                                }
                            }                                
                        }
                    }
                }
            }
        }
    }
}
