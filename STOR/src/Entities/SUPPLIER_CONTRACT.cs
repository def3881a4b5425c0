/*
 * Defines the supplier-contract entity: scalar, choice and reference fields read through the base
 * Fields collection by name, plus three child lists. Instances come from GetInstance, either
 * through an Apartment or through BaseObject, and KernelGetObject lets the framework rebuild the
 * concrete type. Initialize sets TypeOfContract to its "not defined" code after base setup.
 * DefineCommands replaces the base command set with a single open-form command when the context is
 * "Storage". GetPathsCollection composes the contract's related-data paths with those of
 * CONTRACT_ELEMENTS.
 */
using System;
using System.IO;
using GEst;
using GEst.Attributes;
using GEst.Client;
using GEst.Common;
using GEst.Common.Collections;
using GEst.Common.Fields;
using GEst.Description;
using GEst.Description.CodeGenShared;
using GEst.Expression;
using Newtonsoft.Json.Linq;
using VCLib;
using VCLib.Common;
using VCLib.DataAccess.MetaData;
using VCLib.Expressions;
using VCLib.Processes.UI;
using STOR.Entities;
using Path = GEst.Expression.Path;

namespace STOR.Entities
{
  /// <summary>
  /// The attribute works together with the protected SerializationInfo constructor, which hands the
  /// data to the base.
  /// </summary>
  [Serializable]
  public class SUPPLIER_CONTRACT : STORDataObject
  {
//>>>CONSTRUCTORS:BEGIN
    #region CONSTRUCTORS
    public SUPPLIER_CONTRACT() : base(SUPPLIER_CONTRACT._Entity)
    {
    }

    protected SUPPLIER_CONTRACT(string DataName) : base(DataName)
    {
    }

    /// <summary>
    /// Used by the first KernelGetObject override to build an instance bound to a description,
    /// apartment and key value.
    /// </summary>
    protected SUPPLIER_CONTRACT(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue)
    {
    }

    protected SUPPLIER_CONTRACT(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    #endregion CONSTRUCTORS
//<<<CONSTRUCTORS:END
//>>>GetObject:BEGIN
    #region KernelOverride

    //Получение экземпляра бизнес-объекта через конкретный конструктор. 
    protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
    {
      // Lets the base produce a SUPPLIER_CONTRACT rather than a plain base object from a
      // description, apartment and key.
      return new SUPPLIER_CONTRACT(od, apartment, pkValue);
    }

    //Получение инстанса объекта в общем случае.
    protected override BaseObject KernelGetObject()
    {
      // Passes the current DataName on, so a subclass's data name is kept instead of _Entity.
      return new SUPPLIER_CONTRACT(this.DataName);
    }
    #endregion KernelOverride
//<<<GetObject:END
//[BLToPartialSupplierContract.tt][8400529c-48c1-4914-8f18-3b81abf687c9]
//>>>Fields:BEGIN
    #region Fields
    //Первичный ключ. Суррогатный GUID договора от поставщика.
    public const string aSupplierContractID = "SupplierContractID";
    public static readonly StepString siaSupplierContractID = new StepString(aSupplierContractID);
    public GuidField SupplierContractID
    {
      // Explicit cast of the field found by name; it throws InvalidCastException if that field is
      // not a GuidField.
      get { return (GuidField)this.Fields[aSupplierContractID]; }
    }

    //Дата договора.
    public const string aDate = "Date";
    public static readonly StepString siaDate = new StepString(aDate);
    public DateTimeField Date
    {
      get { return (DateTimeField)this.Fields[aDate]; }
    }

    //Номер договора.
    public const string aNumber = "Number";
    public static readonly StepString siaNumber = new StepString(aNumber);
    public StringField Number
    {
      get { return (StringField)this.Fields[aNumber]; }
    }

    //Комментарий.
    public const string aComment = "Comment";
    public static readonly StepString siaComment = new StepString(aComment);
    public StringField Comment
    {
      get { return (StringField)this.Fields[aComment]; }
    }

    //ИД для регистрации в другой системе.
    public const string aOtherID = "OtherID";
    public static readonly StepString siaOtherID = new StepString(aOtherID);
    /// <summary>
    /// Unlike the string fields around it, this is an IntField, so it holds a whole number.
    /// </summary>
    public IntField OtherID
    {
      get { return (IntField)this.Fields[aOtherID]; }
    }

    //Дата окончания договора.
    public const string aEndDate = "EndDate";
    public static readonly StepString siaEndDate = new StepString(aEndDate);
    public DateTimeField EndDate
    {
      get { return (DateTimeField)this.Fields[aEndDate]; }
    }

    //Без НДС.
    public const string aAmount = "Amount";
    /// <summary>
    /// Only the name and its StepString are declared here, with no typed property, so code reads
    /// this value through Fields[aAmount] or uses siaAmount in paths.
    /// </summary>
    public static readonly StepString siaAmount = new StepString(aAmount);

    //Сумма.
    public const string aSum = "Sum";
    public static readonly StepString siaSum = new StepString(aSum);
    /// <summary>
    /// Decimal field, read the same way as the other typed accessors.
    /// </summary>
    public DecimalField Sum
    {
      get { return (DecimalField)this.Fields[aSum]; }
    }

    //Общая сумма.
    public const string aTotalSum = "TotalSum";
    /// <summary>
    /// Like Amount, this field has only its name constants in this class.
    /// </summary>
    public static readonly StepString siaTotalSum = new StepString(aTotalSum);

    //Тип документа.
    public const string chContractType = "ContractType";
    public static readonly StepString sichContractType = new StepString(chContractType);
    /// <summary>
    /// Integer codes that the ContractType choice field holds; only the comments beside the
    /// constants describe their meaning.
    /// </summary>
    public static class _ContractType
    {
      //Договор поставки ЛП
      public const int _1 = 1; 
      //Корректировка стоимости, Акт корректировки
      public const int _2 = 2; //Протокол разногласий - P
      public const int _3 = 3; 
      //Уступка
      public const int _4 = 4; //Корректировка регистра - R
      public const int _5 = 5;//Акт на перемещение ЛП внутри склада
      public const int _6 = 6; //Передаточный акт
      public const int _7 = 7;//Уведомление
      public const int _8 = 8;//Спецификация.
    }

    /// <summary>
    /// Compare its value with the _ContractType constants, not with literal numbers.
    /// </summary>
    public ChoiceField ContractType
    {
      get { return (ChoiceField)this.Fields[chContractType]; }
    }

    //Тип договора.
    public const string chTypeOfContract = "TypeOfContract";
    public static readonly StepString sichTypeOfContract = new StepString(chTypeOfContract);
    public static class _TypeOfContract
    {
      //Не определен
      public const int _0 = 0; 
      //Гос услуги
      public const int _1 = 1; 
      //Спот
      public const int _2 = 2; 
    }

    /// <summary>
    /// Holds one of the _TypeOfContract codes; Initialize sets it to _0 on every newly initialized
    /// contract.
    /// </summary>
    public ChoiceField TypeOfContract
    {
      get { return (ChoiceField)this.Fields[chTypeOfContract]; }
    }

    //Тип платежа в системе МДЛП (способ оплаты).
    public const string chMdlpPaymentType = "MdlpPaymentType";
    public static readonly StepString sichMdlpPaymentType = new StepString(chMdlpPaymentType);
    /// <summary>
    /// Codes for MdlpPaymentType, which has only name constants here and no typed property.
    /// </summary>
    public static class _MdlpPaymentType
    {
      //Отсрочка
      public const int _1 = 1; 
      //Рассрочка
      public const int _2 = 2; 
      //Предоплата
      public const int _3 = 3; 
      //Кредит
      public const int _4 = 4; 
      //Постоплата
      public const int _5 = 5; 
    }

    //Тип выплаты поставщику
    public const string pPaymentType = "PaymentType";
    /// <summary>
    /// Only the name constants are declared here; the typed PaymentType reference is on
    /// SUPPLIER_CONTRACT_ABR.
    /// </summary>
    public static readonly StepString sipPaymentType = new StepString(pPaymentType);

    //Поставщик.
    public const string pGoodsSupplier = "GoodsSupplier";
    public static readonly StepString sipGoodsSupplier = new StepString(pGoodsSupplier);
    public GOODS_SUPPLIER GoodsSupplier
    {
      // Casts the field's Value; an empty reference gives null, and a Value of another type throws
      // InvalidCastException.
      get { return (GOODS_SUPPLIER)this.Fields[pGoodsSupplier].Value; }
      // Assigns the referenced object through the field's Value, so the field, not this property,
      // holds the link.
      set { this.Fields[pGoodsSupplier].Value = value; }
    }

    //аббревиатура договора из справочника
    public const string pSupplierContractAbr = "SupplierContractAbr";
    public static readonly StepString sipSupplierContractAbr = new StepString(pSupplierContractAbr);
    public SUPPLIER_CONTRACT_ABR SupplierContractAbr
    {
      get { return (SUPPLIER_CONTRACT_ABR)this.Fields[pSupplierContractAbr].Value; }
      set { this.Fields[pSupplierContractAbr].Value = value; }
    }

    //Группа договоров.
    public const string pSupplierContractGroup = "SupplierContractGroup";
    public static readonly StepString sipSupplierContractGroup = new StepString(pSupplierContractGroup);
    public SUPPLIER_CONTRACT_GROUP SupplierContractGroup
    {
      get { return (SUPPLIER_CONTRACT_GROUP)this.Fields[pSupplierContractGroup].Value; }
      set { this.Fields[pSupplierContractGroup].Value = value; }
    }
    #endregion Fields
//<<<Fields:END
//>>>CHILDS:BEGIN
    #region CHILDS
    //Доп. соглашения.
    public const string cSupplementaryAgreements = "SupplementaryAgreements";
    public static readonly StepString sicSupplementaryAgreements = new StepString(cSupplementaryAgreements);
    /// <summary>
    /// The child collection comes back as the ChildList stored under this name, the same way as the
    /// other two child accessors.
    /// </summary>
    public ChildList SupplementaryAgreements
    {
      get { return (ChildList)this.Fields[cSupplementaryAgreements]; }
    }

    //Элементы договора.
    public const string cContractElementss = "ContractElementss";
    public static readonly StepString sicContractElementss = new StepString(cContractElementss);
    public ChildList ContractElementss
    {
      get { return (ChildList)this.Fields[cContractElementss]; }
    }

    //контракты на склады
    public const string cContractStorageLinks = "ContractStorageLinks";
    public static readonly StepString sicContractStorageLinks = new StepString(cContractStorageLinks);
    public ChildList ContractStorageLinks
    {
      get { return (ChildList)this.Fields[cContractStorageLinks]; }
    }
    #endregion CHILDS
//<<<CHILDS:END
//>>>Get_Instance:BEGIN
    #region Get_Instance
    public static SUPPLIER_CONTRACT GetInstance(bool isNew = true, Apartment apartment = null)
    {
      // Without an apartment, the static BaseObject factory creates the object; a no-argument call
      // takes this overload with isNew true.
      if (apartment == null)
        return (SUPPLIER_CONTRACT)BaseObject.GetInstance(_Entity, isNew);
      else
        return (SUPPLIER_CONTRACT)apartment.GetInstance(_Entity, isNew);
    }

    /// <summary>
    /// Loads by key; a boxed bool passed as object binds here rather than to the isNew overload.
    /// </summary>
    public static SUPPLIER_CONTRACT GetInstance(object primaryKey, Apartment apartment = null)
    {
      if (apartment == null)
        return (SUPPLIER_CONTRACT)BaseObject.GetInstance(_Entity, primaryKey);
      else
        return (SUPPLIER_CONTRACT)apartment.GetInstance(_Entity, primaryKey);
    }
    #endregion Get_Instance
//<<<Get_Instance:END
//>>>OBJECT_DESCRIPTION:BEGIN
    #region ObjectDescription
    public const string ObjectDescription = "Договор от поставщика";
    public const string _Entity = "STOR.SUPPLIER_CONTRACT";
    /// <summary>
    /// Both aliases equal _Entity, so code that reads either one gets the same entity name.
    /// </summary>
    public const string sigClassName = _Entity;
    public const string _DataName = _Entity;
    #endregion ObjectDescription
//<<<OBJECT_DESCRIPTION:END
//[BLToPartialSupplierContract.tt][6177decd-02b3-4d32-ac2e-b8bb1935852f]
#region CUSTVALUES
    protected override void Initialize()
    {
        base.Initialize();
        // Runs after base.Initialize(), so this default is what remains once the base's own setup
        // has finished.
        this.TypeOfContract.Value = _TypeOfContract._0;
    }
#endregion CUSTVALUES
//[BLCustom.tt][b21ec2f5-64e5-4589-89b8-0e3f2336ed22]
//>>>CUSTOM:BEGIN
    #region CUSTOM
    public override void DefineCommands(CommandCollection collection, BaseObject bo, string context, CommandsRequestType requestType)
    {
      // Exact, case-sensitive match; a null context or any other value skips this branch and goes
      // to the base.
      if (context == "Storage")
      {
        // Adds a single view-object command that opens this contract's form, with its icon taken
        // from the VCLib.Client assembly resource.
        collection.AddToAll(
          ProcessCommand.CreateForObjectDefault(
            OpenFormCommandName,
            OpenFormProcess.Create(this, false, context),
            ProcessCommandPurpose.ViewObject),
          "VCLib.Client", "VCLib.Client.DbControls.Icons.Properties.ico");

        // Returning here means that, in the "Storage" context, none of the base commands are
        // added.
        return;
      }

      // In every context other than "Storage", the command set comes entirely from the base.
      base.DefineCommands(collection, bo, context, requestType);
    }

    #region PathsCollection
    public static PathsCollection GetPathsCollection()
    {
      // Builds a fresh collection on each call, so a caller may change the result without
      // affecting other callers.
      PathsCollection pc = new PathsCollection();
      // Nests the CONTRACT_ELEMENTS paths under the ContractElementss child step, so each
      // element's own related data is reached through the contract.
      pc.GetCollection(new Path(sicContractElementss)).Add(Entities.CONTRACT_ELEMENTS.GetPathsCollection());  
      // Adds the abbreviation reference as a direct path; GoodsSupplier, SupplierContractGroup and
      // the other child lists are not included.
      pc.Add(new Path(SUPPLIER_CONTRACT.sipSupplierContractAbr));
      return pc;
    }
    #endregion PathsCollection
    #endregion CUSTOM
//<<<CUSTOM:END
  }
}
