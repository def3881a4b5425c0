/*
 * Shows a list of import-contract records limited to the current user, with three buttons that
 * each run a process and then reload the list. Loading reads one or more chosen DBF files into
 * memory and hands their bytes, their paths, two procedure names and an object type to an import
 * process. Processing and clearing each start the same named process with the current user and a
 * different procedure name. Commands and context commands go straight to the embedded list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GEst;
using GEst.Common;
using GEst.Common.UI;
using GEst.Expression;
using GEst.Processes.UI;
using GEst.UI;
using STOR.Entities;
using STOR.Processes;
using VCLib.Common;
using Path = GEst.Expression.Path;

namespace STOR.Client
{
    /// <summary>
    /// Data form that hosts a standard list under a top-docked row of action buttons.
    /// </summary>
    public class ImportContractForm : STORDataForm
    {

        private System.ComponentModel.IContainer components;
        private GEst.UI.StandardListForm StandardListForm;
        private ImageList imageList1;
        private Button ImportContractButton;
        private Button RealImpordContractButton;
        private Button DeleteButton;
        private GroupBox ButtonGroupBox;

        public ImportContractForm()
            : base()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Binds the list to the import-contract entity and adds a hidden criterion matching the
        /// sipUsers path against the current user, so the user cannot remove it from the filter
        /// bar.
        /// </summary>
        protected override void CustomInitControls()
        {
            var listParameters = new GEst.Common.UI.StandardListFormParameters();
            listParameters.Entity = "STOR.IMPORT_CONTRACT";
            listParameters.CheckBoxes = false;
            listParameters.ShowFilterBar = true;
            listParameters.HiddenFilterLexem =
                new Criterion(
                    new Path(IMPORT_ELEMENTS.sipUsers),
                    new BaseObjectOperand((BaseObject)LocalConfiguration.CurrentUser, null)
                );

            StandardListForm.Initialize(listParameters, true);
        }

        public override bool CanClose(bool discardData)
        {
            bool canClose = base.CanClose(discardData);
            if (canClose)
            {
            }
            return canClose;
        }

        protected override void Save()
        {
        }

        public override string Caption
        {
            get { return "Загрузка гос. контрактов"; }
        }


        private void ImportButton_Click(object sender, EventArgs e)
        {
            // The two procedure names are added in order, prepare first and load second, and
            // passed to the import process with the object type.
            List<string> procs = new List<string>();
            procs.Add("STOR.sp_PrepareImportContract");
            procs.Add("STOR.sp_LoadImportContract");
            Import(procs, "SUPPLIER_CONTRACT");
        }

        private void Import(List<string> list, string objType)
        {
            OpenFileDialog op = new OpenFileDialog();
            op.Filter =
                "Накладные (*.dbf)|*.dbf|Файлы Dbf (*.dbf)|*.dbf|Все (*.*)|*.*";
            op.Title = "Укажите путь к файлу с накладными";
            // Several files may be picked at once; if the dialog is cancelled, nothing is read and
            // the list is not refreshed.
            op.Multiselect = true;
            if (op.ShowDialog(this) == DialogResult.OK)
            {
                // Each buffer at index i holds the file at FileNames[i], so the two arrays must
                // stay aligned. A file that cannot be read throws here, before any process starts.
                byte[][] BufList = new byte[op.FileNames.Length][];
                for (int i = 0; i < op.FileNames.Length; i++)
                {
                    BufList[i] = File.ReadAllBytes(op.FileNames[i]);
                }

                VCLib.Common.Process process = STOR.Processes.ImportProcess.Create(BufList, op.FileNames, list, objType);
                // Selection is cleared before the run, and the list is reloaded after Run returns,
                // without changing its restriction.
                StandardListForm.ClearSelection();
                process.Run();

                // Обновляем поиск:
                StandardListForm.RefreshList(/*AutoChangeRestriction:*/false, /*ExecOpenCommand:*/false);
            }
        }

        private void RealImpordContractButton_Click(object sender, EventArgs e)
        {
            // Uses the same process name as clearing; only the NameProc value decides which
            // procedure runs.
            VCLib.Common.Process process = new VCLib.Common.Process("ImportDataProcess");
            process.SetParameterValue("User", LocalConfiguration.CurrentUser);
            process.SetParameterValue("NameProc", "STOR.sp_ImportContract");

            // Сбрасываем выбранные
            StandardListForm.ClearSelection();
            // Запуск
            process.Run();

            // Обновляем поиск:
            StandardListForm.RefreshList(/*AutoChangeRestriction:*/false, /*ExecOpenCommand:*/false);
        }

        public override object ExecCommand(GEst.Common.Command command)
        {
            // Every command goes to the embedded list, and its result is returned unchanged.
            return StandardListForm.ExecCommand(command);
        }

        public override CommandCollection ContextCommands
        {
            get
            {
                // Returns null until the list has parameters, so callers must accept having no
                // context commands.
                if (StandardListForm.ListParams != null)
                    return StandardListForm.ContextCommands;
                return null;
            }
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            // Unlike the other two buttons, this one does not clear the list selection before
            // running.
            VCLib.Common.Process process = new VCLib.Common.Process("ImportDataProcess");
            process.SetParameterValue("User", LocalConfiguration.CurrentUser);
            process.SetParameterValue("NameProc", "STOR.sp_DeleteImportContract");
            // Запуск
            process.Run();

            // Обновляем поиск:
            StandardListForm.RefreshList(/*AutoChangeRestriction:*/false, /*ExecOpenCommand:*/false);
        }
        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, including the image list, only when called from
            // Dispose rather than a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Обязательный метод для поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportContractForm));
            this.StandardListForm = new GEst.UI.StandardListForm();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.ImportContractButton = new System.Windows.Forms.Button();
            this.RealImpordContractButton = new System.Windows.Forms.Button();
            this.DeleteButton = new System.Windows.Forms.Button();
            this.ButtonGroupBox = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
            this.ButtonGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // StandardListForm
            // 
            this.StandardListForm.AutoRefreshAllowed = false;
            this.StandardListForm.AutoScroll = true;
            this.StandardListForm.AutoScrollMinSize = new System.Drawing.Size(0, 132);
            this.StandardListForm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StandardListForm.ForceReadOnly = false;
            this.StandardListForm.HideSelection = false;
            this.StandardListForm.Location = new System.Drawing.Point(0, 41);
            this.StandardListForm.Name = "StandardListForm";
            this.StandardListForm.ProcessIndicatorVisible = false;
            this.StandardListForm.Size = new System.Drawing.Size(760, 619);
            this.StandardListForm.TabIndex = 0;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.White;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            // 
            // ImportContractButton
            // 
            this.ImportContractButton.Location = new System.Drawing.Point(6, 12);
            this.ImportContractButton.Name = "ImportContractButton";
            this.ImportContractButton.Size = new System.Drawing.Size(175, 23);
            this.ImportContractButton.TabIndex = 4;
            this.ImportContractButton.Text = "Загрузить гос. контракт";
            this.ImportContractButton.UseVisualStyleBackColor = true;
            this.ImportContractButton.Click += new System.EventHandler(this.ImportButton_Click);
            // 
            // RealImpordContractButton
            // 
            this.RealImpordContractButton.Location = new System.Drawing.Point(187, 12);
            this.RealImpordContractButton.Name = "RealImpordContractButton";
            this.RealImpordContractButton.Size = new System.Drawing.Size(175, 23);
            this.RealImpordContractButton.TabIndex = 6;
            this.RealImpordContractButton.Text = "Обработать гос. контракт";
            this.RealImpordContractButton.UseVisualStyleBackColor = true;
            this.RealImpordContractButton.Click += new System.EventHandler(this.RealImpordContractButton_Click);
            // 
            // DeleteButton
            // 
            this.DeleteButton.Location = new System.Drawing.Point(368, 12);
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.Size = new System.Drawing.Size(175, 23);
            this.DeleteButton.TabIndex = 8;
            this.DeleteButton.Text = "Очистить";
            this.DeleteButton.UseVisualStyleBackColor = true;
            this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
            // 
            // ButtonGroupBox
            // 
            this.ButtonGroupBox.Controls.Add(this.ImportContractButton);
            this.ButtonGroupBox.Controls.Add(this.RealImpordContractButton);
            this.ButtonGroupBox.Controls.Add(this.DeleteButton);
            this.ButtonGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.ButtonGroupBox.Location = new System.Drawing.Point(0, 0);
            this.ButtonGroupBox.Name = "ButtonGroupBox";
            this.ButtonGroupBox.Size = new System.Drawing.Size(760, 41);
            this.ButtonGroupBox.TabIndex = 9;
            this.ButtonGroupBox.TabStop = false;
            // 
            // ImportContractForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.StandardListForm);
            this.Controls.Add(this.ButtonGroupBox);
            this.FetchMode = GEst.UI.FetchMode.None;
            this.MinimumSize = new System.Drawing.Size(760, 660);
            this.Name = "ImportContractForm";
            this.Size = new System.Drawing.Size(760, 660);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
            this.ButtonGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
