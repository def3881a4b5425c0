/*
 * Edits a CONSUMER record through four bound controls. CustomInitControls binds the storage,
 * consumer, schema and write-off controls to CONSUMER paths. Two OnSelecting handlers narrow the
 * consumer and schema lookup lists just before the user picks from them.
 */
using GEst.Expression;
using GEst.UI;
using GEst.UI.Common;
using STOR.Entities;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace STOR.Client
{
    public class ConsumerForm : STORDataForm
    {

        private IContainer components = null;
        private VCLibLinkBox StorageVCLibLinkBox;
        private VCLibLinkBox ConsumerVCLibLinkBox;
        private Label StorageLabel;
        private Label ConsumerLabel;
        private Label label1;
        private VCLibLinkBox SchemaLinkBox;
        private GEst.UI.DbcComboBoxTbl WriteOffComboBox;
        private Label label2;

        /// <summary>
        /// Current record, cast from DataObjectAtPath; the cast fails if the bound object is not a
        /// CONSUMER.
        /// </summary>
        private CONSUMER Consumer
        {
            get { return (CONSUMER)DataObjectAtPath; }
        }

        public ConsumerForm()
        {
            InitializeComponent();
        }

        protected override void CustomInitControls()
        {
            // Each control gets its CONSUMER data path before Connect registers it with the form.
            this.StorageVCLibLinkBox.SetDataPath(CONSUMER.sipStorage);
            this.Connect(this.StorageVCLibLinkBox);

            this.ConsumerVCLibLinkBox.SetDataPath(CONSUMER.sipConsumer);  
            this.Connect(this.ConsumerVCLibLinkBox);

            this.SchemaLinkBox.SetDataPath(CONSUMER.sipMarkSchemes);
            this.Connect(this.SchemaLinkBox);

            this.WriteOffComboBox.SetDataPath(CONSUMER.sichWriteOffType);
            this.Connect(this.WriteOffComboBox);
        }

        private void ConsumerVCLibLinkBox_OnSelecting(object sender, EventArgs e)
        {
            // With no storage chosen, any earlier HiddenFilter stays as it was.
            if (Consumer.Storage != null)
            {
                // Offers only entries whose storage ID matches the record's storage.
                ConsumerVCLibLinkBox.HiddenFilter = new Criterion(
                    new Path(STORAGE.siaStorageID),
                    new ConstOperand(Consumer.Storage.StorageID.Value), true);
            }
        }


        private void SchemaLinkBox_OnSelecting(object sender, EventArgs e)
        {
            // Rebuilt on every selection, comparing SchemaType with choice 2 of the
            // STOR.MARK_SCHEMES SchemaType list.
            SchemaLinkBox.HiddenFilter = new Criterion(
                   new Path(MARK_SCHEMES.sichSchemaType),
                   new ChoiceOperand(2, "STOR.MARK_SCHEMES", "SchemaType"), true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConsumerForm));
            this.StorageLabel = new Label();
            this.ConsumerLabel = new Label();
            this.StorageVCLibLinkBox = new VCLibLinkBox();
            this.ConsumerVCLibLinkBox = new VCLibLinkBox();
            this.label1 = new Label();
            this.SchemaLinkBox = new VCLibLinkBox();
            this.WriteOffComboBox = new GEst.UI.DbcComboBoxTbl();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // StorageLabel
            // 
            this.StorageLabel.AutoSize = true;
            this.StorageLabel.Location = new System.Drawing.Point(6, 6);
            this.StorageLabel.Name = "StorageLabel";
            this.StorageLabel.Size = new System.Drawing.Size(41, 13);
            this.StorageLabel.TabIndex = 0;
            this.StorageLabel.Text = "Склад:";
            // 
            // ConsumerLabel
            // 
            this.ConsumerLabel.AutoSize = true;
            this.ConsumerLabel.Location = new System.Drawing.Point(6, 33);
            this.ConsumerLabel.Name = "ConsumerLabel";
            this.ConsumerLabel.Size = new System.Drawing.Size(69, 13);
            this.ConsumerLabel.TabIndex = 2;
            this.ConsumerLabel.Text = "Получатель:";
            // 
            // StorageVCLibLinkBox
            // 
            this.StorageVCLibLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.StorageVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.StorageVCLibLinkBox.EnteredText = "";
            this.StorageVCLibLinkBox.ForceReadOnly = true;
            this.StorageVCLibLinkBox.Location = new System.Drawing.Point(92, 3);
            this.StorageVCLibLinkBox.Name = "StorageVCLibLinkBox";
            this.StorageVCLibLinkBox.Size = new System.Drawing.Size(374, 20);
            this.StorageVCLibLinkBox.TabIndex = 0;
            // 
            // ConsumerVCLibLinkBox
            // 
            this.ConsumerVCLibLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.ConsumerVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ConsumerVCLibLinkBox.EnteredText = "";
            this.ConsumerVCLibLinkBox.Location = new System.Drawing.Point(92, 29);
            this.ConsumerVCLibLinkBox.Name = "ConsumerVCLibLinkBox";
            this.ConsumerVCLibLinkBox.Size = new System.Drawing.Size(374, 20);
            this.ConsumerVCLibLinkBox.TabIndex = 1;
            this.ConsumerVCLibLinkBox.OnSelecting += new System.EventHandler(this.ConsumerVCLibLinkBox_OnSelecting);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 59);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(42, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Схема:";
            // 
            // SchemaLinkBox
            // 
            this.SchemaLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.SchemaLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.SchemaLinkBox.EnteredText = "";
            this.SchemaLinkBox.Location = new System.Drawing.Point(92, 55);
            this.SchemaLinkBox.Name = "SchemaLinkBox";
            this.SchemaLinkBox.Size = new System.Drawing.Size(374, 20);
            this.SchemaLinkBox.TabIndex = 2;
            this.SchemaLinkBox.OnSelecting += new System.EventHandler(this.SchemaLinkBox_OnSelecting);
            // 
            // WriteOffComboBox
            // 
            this.WriteOffComboBox.ChoiceAttributeMode = true;
            this.WriteOffComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.WriteOffComboBox.FormattingEnabled = true;
            this.WriteOffComboBox.Location = new System.Drawing.Point(92, 81);
            this.WriteOffComboBox.Name = "WriteOffComboBox";
            this.WriteOffComboBox.Size = new System.Drawing.Size(151, 21);
            this.WriteOffComboBox.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 84);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 13);
            this.label2.TabIndex = 18;
            this.label2.Text = "Тип списания:";
            // 
            // ConsumerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.WriteOffComboBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.SchemaLinkBox);
            this.Controls.Add(this.StorageLabel);
            this.Controls.Add(this.StorageVCLibLinkBox);
            this.Controls.Add(this.ConsumerLabel);
            this.Controls.Add(this.ConsumerVCLibLinkBox);
            this.FetchMode = GEst.UI.FetchMode.Editing;
            this.MaximumSize = new System.Drawing.Size(469, 108);
            this.MinimumSize = new System.Drawing.Size(469, 108);
            this.Name = "ConsumerForm";
            this.Size = new System.Drawing.Size(469, 108);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
