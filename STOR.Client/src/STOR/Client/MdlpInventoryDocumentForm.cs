/*
 * Edits an MDLP inventory document, binding its date, status and storage to read-only controls and
 * showing a list below them that depends on the status. In status 0 the list shows stock remains,
 * and the filter the user sets there is copied into the document's Condition. In any other status
 * it shows the document's inventory elements, which three check boxes filter. RefreshData sets the
 * button's caption and enabled state from the status and rebuilds the list only while firstRefresh
 * is set. CreateButton_Click saves pending edits, runs the fill process, then sets firstRefresh
 * again so the next refresh rebuilds the list for the new status.
 */
using GEst;
using GEst.Common;
using GEst.Common.UI;
using MessageBox = GEst.Common.UI.MessageBox;
using MessageBoxIcon = GEst.Common.UI.MessageBoxIcon;
using GEst.Entity;
using GEst.Expression;
using GEst.UI;
using GEst.UI.Common;
using STOR.Entities;
using System;
using System.Windows.Forms;
using VCLib.Common;
using VCLib.Entities;
using VCLib.Processes.UI;

namespace STOR.Client
{
  public partial class MdlpInventoryDocumentForm : STORDataForm
  {
    public MdlpInventoryDocumentForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Each control is given its document attribute path and then registered with the form through
    /// Connect.
    /// </summary>
    protected override void CustomInitControls()
    {
      DateVCLibDateBox.SetDataPath(MDLP_INVENTORY_DOCUMENT.siaDate);
      Connect(DateVCLibDateBox);
      StatusDbcComboBoxTbl.SetDataPath(MDLP_INVENTORY_DOCUMENT.sichStatus);
      Connect(StatusDbcComboBoxTbl);
      StorageVCLibLinkBox.SetDataPath(MDLP_INVENTORY_DOCUMENT.sipStorage);
      Connect(StorageVCLibLinkBox);
    }

    public override void RefreshData()
    {
      InfoLabel.Visible = MdlpInventoryDocument.Status.Value != 6;
      // The button is enabled only for statuses 0, 2, 3 and 5, the four that get a caption below.
      // In any other status it is disabled and keeps whatever caption it had before, e.g. status 2
      // gives "continue search in register".
      CreateButton.Enabled = MdlpInventoryDocument.Status.Value == 0 || MdlpInventoryDocument.Status.Value == 2 || MdlpInventoryDocument.Status.Value == 3 || MdlpInventoryDocument.Status.Value == 5;
      if (MdlpInventoryDocument.Status.Value == 0)
      {
        CreateButton.Text = "Поиск в реестре КИЗ";
      }
      else if (MdlpInventoryDocument.Status.Value == 3)
      {
        CreateButton.Text = "Поиск в архиве КИЗ";
      }
      else if (MdlpInventoryDocument.Status.Value == 2)
      {
        CreateButton.Text = "Продолжить поиск в реестре КИЗ";
      }
      else if (MdlpInventoryDocument.Status.Value == 5)
      {
        CreateButton.Text = "Продолжить поиск в архиве КИЗ";
      }
      // These filters act on inventory elements, so they are disabled in status 0, when the list
      // shows remains instead.
      DifferenceRemainsCheckBox.Enabled = MdlpInventoryDocument.Status.Value != 0;
      NotFindCheckBox.Enabled = MdlpInventoryDocument.Status.Value != 0;
      OwnerCheckBox.Enabled = MdlpInventoryDocument.Status.Value != 0;
      // The list's entity and filters depend on the status, so they are built once per
      // firstRefresh cycle rather than on every refresh.
      if (firstRefresh)
      {
        InitializeListParams();
        firstRefresh = false;
      }
      base.RefreshData();
    }

    /// <summary>
    /// Получить обязательные атрибуты.
    /// </summary>
    public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
    {
      // Status, Condition and the storage's MarkID are read or written elsewhere in this form, so
      // they are loaded with the document.
      PathsCollection attributes = base.GetRequiredAttributes(context);
      attributes.Add(new Path(MDLP_INVENTORY_DOCUMENT.sichStatus));
      attributes.Add(new Path(MDLP_INVENTORY_DOCUMENT.siaCondition));
      attributes.Add(new Path(MDLP_INVENTORY_DOCUMENT.sipStorage, STORAGE.siaMarkID));
      return attributes;
    }

    /// <summary>
    /// Создать акт ревизии.
    /// </summary>
    private void CreateButton_Click(object sender, EventArgs e)
    {
      try
      {
        // Pending edits, including the Condition stored by the search handler through SetDirty,
        // must be saved first. If the user declines or DoSave fails, the method returns, but the
        // finally block still runs.
        if (MdlpInventoryDocument.IsModified(true) || _IsDirty)
        {
          if (MessageBox.Show(this, "Для продолжения необходимо сохранить.\n\rСохранить данные?", "Сохранение данных", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes || !DoSave()) return;
        }
        Process process = new Process("FillMdlpInventoryDocumentProcess", MdlpInventoryDocument);
        process.Run();
        // The button stays disabled until DoRefresh below recomputes it from the status.
        CreateButton.Enabled = false;
        MessageBox.Show("Данные отправлены на обработку.", "Обработка данных", MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      finally
      {
        // This runs on success, early return or exception: it clears the list filter and forces
        // InitializeListParams on the next refresh.
        firstRefresh = true;
        RemainsStandardListForm.SetPreferredFilter(null);
        DoRefresh();
      }
    }

    /// <summary>
    /// Инициализировать настройки списка.
    /// </summary>
    private void InitializeListParams()
    {
      StandardListFormParameters listParams = new StandardListFormParameters();
      listParams.CloseOnSelect = true;
      // In status 0 the list shows remains limited by a hidden criterion built from the document's
      // storage, with the saved Lexem preloaded as the editable filter. Otherwise it shows only
      // elements whose document is this one.
      if (MdlpInventoryDocument.Status.Value == 0)
      {
        listParams.Entity = "STOR.REMAINS";
        listParams.CheckBoxes = false;
        listParams.SaveListState = false;
        listParams.ShowFilterBar = true;
        listParams.PreferedFilterLexem = MdlpInventoryDocument.LexemValue as Lexem;
        listParams.HiddenFilterLexem = MDLP_INVENTORY_DOCUMENT.GetCriteria(MdlpInventoryDocument.Storage);
      }
      else
      {
        listParams.Entity = "STOR.MDLP_INVENTORY_ELEMENTS";
        listParams.CheckBoxes = false;
        listParams.SaveListState = false;
        listParams.ShowFilterBar = true;
        listParams.MultiSelect = false;
        listParams.HiddenFilterLexem = new Criterion(new Path(MDLP_INVENTORY_ELEMENTS.sipMdlpInventoryDocument), new BaseObjectOperand(MdlpInventoryDocument, null));
      }
      RemainsStandardListForm.Initialize(listParams, true);
    }

    private MDLP_INVENTORY_DOCUMENT MdlpInventoryDocument
    {
      // This cast throws if the bound object is of another type.
      get { return (MDLP_INVENTORY_DOCUMENT)DataObjectAtPath; }
    }

    /// <summary>
    /// Событие окончания поиска в мдлп.
    /// </summary>
    private void RemainsStandardListForm_SearchCompleteFinished(object sender, EventArgs e)
    {
      // The user's remains filter is kept only in status 0. Its XML goes into Condition, or
      // Condition becomes null when there is no valid filter.
      if (MdlpInventoryDocument.Status.Value == 0)
      {
        StandardListForm list = sender as StandardListForm;
        if (list != null)
        {
          Lexem lexem = list.GetValidPreferredFilter();
          if (lexem != null)
          {
            MdlpInventoryDocument.Condition.Value = lexem.Xml;
          }
          else
          {
            MdlpInventoryDocument.Condition.IsNull = true;
          }
          SetDirty();
        }
      }
    }

    /// <summary>
    /// Активация строки элемента в списке.
    /// </summary>
    private void RemainsStandardListForm_ItemActivated(object sender, EventArgs e)
    {
      // In status 0 the selected items are remains, so the cast gives null and nothing opens. For
      // an element, only Remains is set as the fetch path, so that reference is loaded before its
      // form opens.
      QueryResult selected = RemainsStandardListForm.GetSelectedObjects(true);
      if (selected.Count > 0)
      {
        MDLP_INVENTORY_ELEMENTS element = selected[0] as MDLP_INVENTORY_ELEMENTS;
        if (element != null)
        {
          element.FetchAttributes = new PathsCollection();
          element.FetchAttributes.Add(MDLP_INVENTORY_ELEMENTS.sipRemains);
          element.Fetch(false);
          OpenFormProcess.Run(element.Remains, true);
        }
      }
    }

    /// <summary>
    /// Cleared by RefreshData after the list is built.
    /// </summary>
    private bool firstRefresh = true;
    
    /// <summary>
    /// Фильтр Не найдены.
    /// </summary>
    private void NotFindCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      // All three check boxes share this handler. Checking one builds its filter and unchecks the
      // other two; an uncheck re-enters here with Checked false and applies a null filter, before
      // this call applies its own. Unchecking leaves criteria null, which removes the filter.
      Criteria criteria = null;
      if (((CheckBox)sender).Checked)
      {
        if (sender == NotFindCheckBox)
        {
          criteria = new Criteria();
          criteria.Add(new Criterion(new Path(MDLP_INVENTORY_ELEMENTS.sichStatus), new ConstOperand(1)));
          DifferenceRemainsCheckBox.Checked = false;
          OwnerCheckBox.Checked = false;
        }
        else if (sender == DifferenceRemainsCheckBox)
        {
          criteria = new Criteria();
          Criteria notExpenceOr = new Criteria();
          notExpenceOr.Add(new Criterion(new Path(new Step[] { MDLP_INVENTORY_ELEMENTS.sipRemains, REMAINS.siaAmount }), new ConstOperand(0)));
          notExpenceOr.Add(new Criterion(new Path(MDLP_INVENTORY_ELEMENTS.siaTotalWithdrawalPart), new ConstOperand("1")));
          Criteria expenceOr = new Criteria();
          expenceOr.Add(new Criterion(new Path(new Step[] { MDLP_INVENTORY_ELEMENTS.sipRemains, REMAINS.siaAmount }), new ConstOperand(1)));
          expenceOr.Add(new Criterion(new Path(MDLP_INVENTORY_ELEMENTS.siaTotalWithdrawalPart), new ConstOperand("0")));
          // The Case yields false when the first group (amount 0, withdrawal part "1") or the
          // second group (amount 1, withdrawal part "0") matches, and true for any other row. Only
          // rows where it yields true are kept.
          Criterion equal = new Criterion(
            new Case().If(notExpenceOr, new ConstOperand(false)).If(expenceOr, new ConstOperand(false)).Else(new ConstOperand(true)),
            new ConstOperand(true));
          criteria.Add(equal);
          NotFindCheckBox.Checked = false;
          OwnerCheckBox.Checked = false;
        }
        else if (sender == OwnerCheckBox)
        {
          criteria = new Criteria();
          // Element Owner is compared with the MarkID of the document's storage, which
          // GetRequiredAttributes loads.
          criteria.Add(new Criterion(new Path(MDLP_INVENTORY_ELEMENTS.siaOwner), new ConstOperand(MdlpInventoryDocument.Storage.MarkID.Value), true));
          DifferenceRemainsCheckBox.Checked = false;
          NotFindCheckBox.Checked = false;
        }
      }
      RemainsStandardListForm.SetPreferredFilter(criteria);
      // The list is refreshed at once so the new filter, or its removal, shows.
      RemainsStandardListForm.RefreshList(true, true);
    }
  }
}
