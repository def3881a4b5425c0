using System;
using VCLib.Common;
using STOR.Entities;
using GEst;
using GEst.Common.UI;
using GEst.UI;

namespace STOR.Client
{
  partial class MdlpInventoryDocumentForm
  {
    /// <summary> 
    /// Обязательная переменная конструктора.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Освободить все используемые ресурсы.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #region Код, автоматически созданный конструктором компонентов

    /// <summary> 
    /// Требуемый метод для поддержки конструктора — не изменяйте 
    /// содержимое этого метода с помощью редактора кода.
    /// </summary>
    private void InitializeComponent()
    {
      this.DateLabel = new System.Windows.Forms.Label();
      this.StatusLabel = new System.Windows.Forms.Label();
      this.StorageLabel = new System.Windows.Forms.Label();
      this.DateVCLibDateBox = new GEst.UI.VCLibDateBox();
      this.StatusDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
      this.StorageVCLibLinkBox = new GEst.UI.VCLibLinkBox();
      this.RemainsGroupBox = new System.Windows.Forms.GroupBox();
      this.RemainsStandardListForm = new GEst.UI.StandardListForm();
      this.CreateButton = new System.Windows.Forms.Button();
      this.InfoLabel = new System.Windows.Forms.Label();
      this.NotFindCheckBox = new System.Windows.Forms.CheckBox();
      this.DifferenceRemainsCheckBox = new System.Windows.Forms.CheckBox();
      this.OwnerCheckBox = new System.Windows.Forms.CheckBox();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
      this.RemainsGroupBox.SuspendLayout();
      this.SuspendLayout();
      //
      // DateLabel
      //
      this.DateLabel.AutoSize = true;
      this.DateLabel.Location = new System.Drawing.Point(12, 13);
      this.DateLabel.Name = "DateLabel";
      this.DateLabel.Size = new System.Drawing.Size(87, 13);
      this.DateLabel.TabIndex = 0;
      this.DateLabel.Text = "Дата создания:";
      //
      // StatusLabel
      //
      this.StatusLabel.AutoSize = true;
      this.StatusLabel.Location = new System.Drawing.Point(238, 13);
      this.StatusLabel.Name = "StatusLabel";
      this.StatusLabel.Size = new System.Drawing.Size(44, 13);
      this.StatusLabel.TabIndex = 4;
      this.StatusLabel.Text = "Статус:";
      //
      // StorageLabel
      //
      this.StorageLabel.AutoSize = true;
      this.StorageLabel.Location = new System.Drawing.Point(12, 36);
      this.StorageLabel.Name = "StorageLabel";
      this.StorageLabel.Size = new System.Drawing.Size(41, 13);
      this.StorageLabel.TabIndex = 6;
      this.StorageLabel.Text = "Склад:";
      //
      // DateVCLibDateBox
      //
      this.DateVCLibDateBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.DateVCLibDateBox.EditTextInShortDateFromat = true;
      this.DateVCLibDateBox.ForceReadOnly = true;
      this.DateVCLibDateBox.Location = new System.Drawing.Point(105, 10);
      this.DateVCLibDateBox.Name = "DateVCLibDateBox";
      this.DateVCLibDateBox.Size = new System.Drawing.Size(120, 20);
      this.DateVCLibDateBox.TabIndex = 1;
      //
      // StatusDbcComboBoxTbl
      //
      this.StatusDbcComboBoxTbl.ChoiceAttributeMode = true;
      this.StatusDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.StatusDbcComboBoxTbl.ForceReadOnly = true;
      this.StatusDbcComboBoxTbl.FormattingEnabled = true;
      this.StatusDbcComboBoxTbl.Location = new System.Drawing.Point(288, 10);
      this.StatusDbcComboBoxTbl.Name = "StatusDbcComboBoxTbl";
      this.StatusDbcComboBoxTbl.Size = new System.Drawing.Size(155, 21);
      this.StatusDbcComboBoxTbl.TabIndex = 5;
      //
      // StorageVCLibLinkBox
      //
      this.StorageVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.StorageVCLibLinkBox.EnteredText = "";
      this.StorageVCLibLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.StorageVCLibLinkBox.ForceReadOnly = true;
      this.StorageVCLibLinkBox.Location = new System.Drawing.Point(105, 36);
      this.StorageVCLibLinkBox.Name = "StorageVCLibLinkBox";
      this.StorageVCLibLinkBox.Size = new System.Drawing.Size(648, 20);
      this.StorageVCLibLinkBox.TabIndex = 7;
      //
      // RemainsGroupBox
      //
      this.RemainsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.RemainsGroupBox.Controls.Add(this.RemainsStandardListForm);
      this.RemainsGroupBox.Location = new System.Drawing.Point(3, 91);
      this.RemainsGroupBox.Name = "RemainsGroupBox";
      this.RemainsGroupBox.Size = new System.Drawing.Size(822, 352);
      this.RemainsGroupBox.TabIndex = 8;
      this.RemainsGroupBox.TabStop = false;
      this.RemainsGroupBox.Text = "Остатки";
      //
      // RemainsStandardListForm
      //
      this.RemainsStandardListForm.AutoRefreshAllowed = false;
      this.RemainsStandardListForm.AutoScroll = true;
      this.RemainsStandardListForm.AutoScrollMinSize = new System.Drawing.Size(0, 132);
      this.RemainsStandardListForm.Dock = System.Windows.Forms.DockStyle.Fill;
      this.RemainsStandardListForm.ForceReadOnly = false;
      this.RemainsStandardListForm.HideSelection = false;
      this.RemainsStandardListForm.ItemActivated += new EventHandler(this.RemainsStandardListForm_ItemActivated);
      this.RemainsStandardListForm.SearchCompleteFinished += new EventHandler(this.RemainsStandardListForm_SearchCompleteFinished);
      this.RemainsStandardListForm.Location = new System.Drawing.Point(3, 16);
      this.RemainsStandardListForm.Name = "RemainsStandardListForm";
      this.RemainsStandardListForm.ProcessIndicatorVisible = false;
      this.RemainsStandardListForm.Size = new System.Drawing.Size(816, 333);
      this.RemainsStandardListForm.TabIndex = 3;
      //
      // CreateButton
      //
      this.CreateButton.Location = new System.Drawing.Point(105, 62);
      this.CreateButton.Name = "CreateButton";
      this.CreateButton.Size = new System.Drawing.Size(302, 23);
      this.CreateButton.TabIndex = 14;
      this.CreateButton.Text = "Поиск в реестре КИЗ";
      this.CreateButton.UseVisualStyleBackColor = true;
      this.CreateButton.Click += new System.EventHandler(this.CreateButton_Click);
      //
      // InfoLabel
      //
      this.InfoLabel.ForeColor = System.Drawing.Color.Maroon;
      this.InfoLabel.Location = new System.Drawing.Point(449, 2);
      this.InfoLabel.Name = "InfoLabel";
      this.InfoLabel.Size = new System.Drawing.Size(284, 31);
      this.InfoLabel.TabIndex = 15;
      this.InfoLabel.Text = "Проверка данных в МДЛП осуществляется по 500 записей в 10 секунд!";
      this.InfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      //
      // NotFindCheckBox
      //
      this.NotFindCheckBox.AutoSize = true;
      this.NotFindCheckBox.Location = new System.Drawing.Point(414, 66);
      this.NotFindCheckBox.Name = "NotFindCheckBox";
      this.NotFindCheckBox.Size = new System.Drawing.Size(87, 17);
      this.NotFindCheckBox.TabIndex = 16;
      this.NotFindCheckBox.Text = "Не найдены";
      this.NotFindCheckBox.UseVisualStyleBackColor = true;
      this.NotFindCheckBox.CheckedChanged += new System.EventHandler(this.NotFindCheckBox_CheckedChanged);
      //
      // DifferenceRemainsCheckBox
      //
      this.DifferenceRemainsCheckBox.AutoSize = true;
      this.DifferenceRemainsCheckBox.Location = new System.Drawing.Point(507, 66);
      this.DifferenceRemainsCheckBox.Name = "DifferenceRemainsCheckBox";
      this.DifferenceRemainsCheckBox.Size = new System.Drawing.Size(126, 17);
      this.DifferenceRemainsCheckBox.TabIndex = 17;
      this.DifferenceRemainsCheckBox.Text = "Разница в остатках";
      this.DifferenceRemainsCheckBox.UseVisualStyleBackColor = true;
      this.DifferenceRemainsCheckBox.CheckedChanged += new System.EventHandler(this.NotFindCheckBox_CheckedChanged);
      //
      // OwnerCheckBox
      //
      this.OwnerCheckBox.AutoSize = true;
      this.OwnerCheckBox.Location = new System.Drawing.Point(639, 66);
      this.OwnerCheckBox.Name = "OwnerCheckBox";
      this.OwnerCheckBox.Size = new System.Drawing.Size(114, 17);
      this.OwnerCheckBox.TabIndex = 18;
      this.OwnerCheckBox.Text = "Другой владелец";
      this.OwnerCheckBox.UseVisualStyleBackColor = true;
      this.OwnerCheckBox.CheckedChanged += new System.EventHandler(this.NotFindCheckBox_CheckedChanged);
      //
      // MdlpInventoryDocumentForm
      //
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.OwnerCheckBox);
      this.Controls.Add(this.DifferenceRemainsCheckBox);
      this.Controls.Add(this.NotFindCheckBox);
      this.Controls.Add(this.InfoLabel);
      this.Controls.Add(this.CreateButton);
      this.Controls.Add(this.RemainsGroupBox);
      this.Controls.Add(this.DateLabel);
      this.Controls.Add(this.DateVCLibDateBox);
      this.Controls.Add(this.StatusLabel);
      this.Controls.Add(this.StatusDbcComboBoxTbl);
      this.Controls.Add(this.StorageLabel);
      this.Controls.Add(this.StorageVCLibLinkBox);
      this.FetchMode = GEst.UI.FetchMode.Smart;
      this.MinimumSize = new System.Drawing.Size(828, 446);
      this.Name = "MdlpInventoryDocumentForm";
      this.Size = new System.Drawing.Size(828, 446);
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
      this.RemainsGroupBox.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    private VCLibDateBox DateVCLibDateBox;
    private DbcComboBoxTbl StatusDbcComboBoxTbl;
    private VCLibLinkBox StorageVCLibLinkBox;
    private System.Windows.Forms.Label DateLabel;
    private System.Windows.Forms.Label StatusLabel;
    private System.Windows.Forms.Label StorageLabel;
    private System.Windows.Forms.GroupBox RemainsGroupBox;
    private StandardListForm RemainsStandardListForm;
    private System.Windows.Forms.Button CreateButton;
    private System.Windows.Forms.Label InfoLabel;
    private System.Windows.Forms.CheckBox NotFindCheckBox;
    private System.Windows.Forms.CheckBox DifferenceRemainsCheckBox;
    private System.Windows.Forms.CheckBox OwnerCheckBox;
  }
}
