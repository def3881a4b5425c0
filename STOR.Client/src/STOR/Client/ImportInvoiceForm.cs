/*
 * Lists STOR.IMPORT_INVOICE rows belonging to the current user and lets that user load, process or
 * clear them. Loading reads the chosen DBF files into memory and hands them to ImportProcess with
 * two stored procedure names. Processing and clearing each run an ImportDataProcess with the
 * current user and one procedure name. Every button handler refreshes the embedded list once its
 * process has run. Commands and context commands are passed through to that list, and Save does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VCLib.Common;
using System.IO;

using GEst.UI.Common;

using GEst.UI;
using GEst.Common;
using GEst.Common.Data;
using GEst.Common.UI;
using GEst.Processes;
using STOR.Entities;
using STOR.Processes;
using GEst.Processes.UI;
using GEst.Config;
using GEst.Expression;
using Path = GEst.Expression.Path;
using GEst.Common.ComponentModel;

namespace STOR.Client
{
	public partial class ImportInvoiceForm : STORDataForm
	{
        public ImportInvoiceForm()
            : base()
        {
            InitializeComponent();
        }

        protected override void CustomInitControls()
        {
            StandardListFormParameters p = new StandardListFormParameters();
            p.Entity = "STOR.IMPORT_INVOICE";
            p.CheckBoxes = false;
            p.ShowFilterBar = true;
            // Restricts the list to rows whose users path equals the current user.
            p.HiddenFilterLexem = new Criterion(new Path(IMPORT_ELEMENTS.sipUsers), new BaseObjectOperand(LocalConfiguration.CurrentUser, null));
            StandardListForm.Initialize(p, true);
        }

        /// <summary>
        /// Adds nothing to the base decision; the base result is returned unchanged.
        /// </summary>
        public override bool CanClose(bool discardData)
        {
            bool value = base.CanClose(discardData);
            if (value)
            {
            }
            return value;
        }

        /// <summary>
        /// Empty on purpose for this form's flow, so a save here writes nothing.
        /// </summary>
        protected override void Save()
        {
        }

        public override string Caption
        {
            get
            {
                return "Загрузка накладных";
            }
        }

        private void ImportButton_Click(object sender, EventArgs e)
        {
            // Both procedure names go to ImportProcess in this order, together with the target
            // type name.
            List<string> procedureNames = new List<string>();
            procedureNames.Add("STOR.sp_PrepareImportInvoice");
            procedureNames.Add("STOR.sp_LoadImportInvoice");

            Import(procedureNames, "STORAGE_INVOICE");
        }

        private void Import(List<string> list,string objType)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Накладные (*.dbf)|*.dbf|Файлы Dbf (*.dbf)|*.dbf|Все (*.*)|*.*";
            dialog.Title = "Укажите путь к файлу с накладными";
            dialog.Multiselect = true;

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // One byte array is created per chosen file, at the same index as that file's name
                // in FileNames, so content and name stay paired when passed on. Each file is read
                // whole into memory. Cancelling the dialog skips all of this.
                byte[][] bytes = new byte[dialog.FileNames.Length][];
                for (int i = 0; i < dialog.FileNames.Length; i++)
                {
                    bytes[i] = File.ReadAllBytes(dialog.FileNames[i]);
                }
                VCLib.Common.Process process = ImportProcess.Create(bytes, dialog.FileNames, list, objType);
                // The selection is cleared before the run, and the list is refreshed once Run
                // returns.
                StandardListForm.ClearSelection();
                process.Run();
                StandardListForm.RefreshList(false, false);
            }
        }

        private void RealImpordInvoiceButton_Click(object sender, EventArgs e)
        {
            // Uses the same process as the clear button and differs only in the procedure name.
            VCLib.Common.Process process = new VCLib.Common.Process("ImportDataProcess");
            process.SetParameterValue("User", LocalConfiguration.CurrentUser);
            process.SetParameterValue("NameProc", "STOR.sp_ImportInvoice");
            process.Run();
            StandardListForm.RefreshList(false, false);
        }

        public override object ExecCommand(Command command)
        {
            return StandardListForm.ExecCommand(command);
        }

        public override CommandCollection ContextCommands
        {
            get
            {
                // Returns null while the list has no parameters yet.
                return StandardListForm.ListParams != null ? StandardListForm.ContextCommands : null;
            }
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            VCLib.Common.Process process = new VCLib.Common.Process("ImportDataProcess");
            process.SetParameterValue("User", LocalConfiguration.CurrentUser);
            process.SetParameterValue("NameProc", "STOR.sp_DeleteImportInvoice");
            process.Run();
            StandardListForm.RefreshList(false, false);
        }
	}
}
