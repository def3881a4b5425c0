/*
 * Defines the contract-abbreviation entity: two string fields and a PAYMENT_TYPE reference, each
 * read through the base Fields collection by name. Instances come from GetInstance, either through
 * an Apartment or through BaseObject, and KernelGetObject lets the framework rebuild the concrete
 * type. Initialize sets Alias to an empty string after base setup, and the public InitAlias reruns
 * that same sequence.
 */
using System;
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

namespace STOR.Entities
{
  [Serializable]
  public class SUPPLIER_CONTRACT_ABR : STORDataObject
  {
//>>>CONSTRUCTORS:BEGIN
    #region CONSTRUCTORS
    public SUPPLIER_CONTRACT_ABR() : base(SUPPLIER_CONTRACT_ABR._Entity)
    {
    }

    protected SUPPLIER_CONTRACT_ABR(string DataName) : base(DataName)
    {
    }

    protected SUPPLIER_CONTRACT_ABR(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue)
    {
    }

    protected SUPPLIER_CONTRACT_ABR(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    #endregion CONSTRUCTORS
//<<<CONSTRUCTORS:END
//>>>GetObject:BEGIN
    #region KernelOverride

    //Получение экземпляра бизнес-объекта через конкретный конструктор. 
    protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
    {
      // Lets the base produce this concrete type from a description, apartment and key value.
      return new SUPPLIER_CONTRACT_ABR(od, apartment, pkValue);
    }

    //Получение инстанса объекта в общем случае.
    protected override BaseObject KernelGetObject()
    {
      // Keeps the current DataName on the new instance instead of falling back to _Entity.
      return new SUPPLIER_CONTRACT_ABR(this.DataName);
    }
    #endregion KernelOverride
//<<<GetObject:END
//[BLToEntitySupplierContractAbr.tt][8400529c-48c1-4914-8f18-3b81abf687c9]
//>>>Fields:BEGIN
    #region Fields
    //Аббревиатура
    public const string aAbr = "Abr";
    public static readonly StepString siaAbr = new StepString(aAbr);
    public StringField Abr
    {
      // The cast throws InvalidCastException if the field stored under "Abr" is not a StringField.
      get { return (StringField)this.Fields[aAbr]; }
    }

    //Расшифровка аббревиатуры
    public const string aAlias = "Alias";
    public static readonly StepString siaAlias = new StepString(aAlias);
    public StringField Alias
    {
      get { return (StringField)this.Fields[aAlias]; }
    }

    //Тип выплаты поставщику
    public const string pPaymentType = "PaymentType";
    public static readonly StepString sipPaymentType = new StepString(pPaymentType);
    /// <summary>
    /// The payment type of the abbreviation; SUPPLIER_CONTRACT only declares the same field name
    /// and has no typed accessor for it.
    /// </summary>
    public PAYMENT_TYPE PaymentType
    {
      // An empty reference casts to null; a Value of another type throws InvalidCastException.
      get { return (PAYMENT_TYPE)this.Fields[pPaymentType].Value; }
      // Stores the reference in the field's Value, so setting null clears the link.
      set { this.Fields[pPaymentType].Value = value; }
    }
    #endregion Fields
//<<<Fields:END
//>>>Get_Instance:BEGIN
    #region Get_Instance
    public static SUPPLIER_CONTRACT_ABR GetInstance(bool isNew = true, Apartment apartment = null)
    {
      // A null apartment falls back to the static BaseObject factory; a call with no arguments
      // lands here with isNew true.
      if (apartment == null)
        return (SUPPLIER_CONTRACT_ABR)BaseObject.GetInstance(_Entity, isNew);
      else
        return (SUPPLIER_CONTRACT_ABR)apartment.GetInstance(_Entity, isNew);
    }

    /// <summary>
    /// Loads an existing abbreviation by key, either through the given apartment or through
    /// BaseObject.
    /// </summary>
    public static SUPPLIER_CONTRACT_ABR GetInstance(object primaryKey, Apartment apartment = null)
    {
      if (apartment == null)
        return (SUPPLIER_CONTRACT_ABR)BaseObject.GetInstance(_Entity, primaryKey);
      else
        return (SUPPLIER_CONTRACT_ABR)apartment.GetInstance(_Entity, primaryKey);
    }
    #endregion Get_Instance
//<<<Get_Instance:END
//>>>OBJECT_DESCRIPTION:BEGIN
    #region ObjectDescription
    public const string ObjectDescription = "Аббревиатура договора";
    public const string _Entity = "STOR.SUPPLIER_CONTRACT_ABR";
    /// <summary>
    /// Same value as _Entity.
    /// </summary>
    public const string _DataName = _Entity;
    #endregion ObjectDescription
//<<<OBJECT_DESCRIPTION:END
//[BLToEntitySupplierContractAbr.tt][6177decd-02b3-4d32-ac2e-b8bb1935852f]
#region CUSTVALUES
    protected override void Initialize()
    {
        base.Initialize();
        // Runs after base.Initialize(), so Alias ends up as an empty string, not null, whatever
        // the base setup leaves there.
        this.Alias.Value = string.Empty;
    }

    /// <summary>
    /// Public entry to the protected Initialize, so it reruns base.Initialize() as well as the
    /// Alias reset.
    /// </summary>
    public void InitAlias()
    {
        Initialize();
    }

#endregion CUSTVALUES
//[BLCustom.tt][b21ec2f5-64e5-4589-89b8-0e3f2336ed22]
//>>>CUSTOM:BEGIN
//<<<CUSTOM:END
  }
}
