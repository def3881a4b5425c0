/*
 * Defines the contract-group reference entity, with two string fields, Name and Alias, read
 * through the base Fields collection by name. Instances come from GetInstance, either through an
 * Apartment or through BaseObject, and KernelGetObject lets the framework rebuild the concrete
 * type. Initialize sets Alias to an empty string after base setup, and InitAlias reruns that whole
 * sequence.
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
  public class SUPPLIER_CONTRACT_GROUP : STORDataObject
  {
//>>>CONSTRUCTORS:BEGIN
    #region CONSTRUCTORS
    public SUPPLIER_CONTRACT_GROUP() : base(SUPPLIER_CONTRACT_GROUP._Entity)
    {
    }

    protected SUPPLIER_CONTRACT_GROUP(string DataName) : base(DataName)
    {
    }

    protected SUPPLIER_CONTRACT_GROUP(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue)
    {
    }

    protected SUPPLIER_CONTRACT_GROUP(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    #endregion CONSTRUCTORS
//<<<CONSTRUCTORS:END
//>>>GetObject:BEGIN
    #region KernelOverride

    //Получение экземпляра бизнес-объекта через конкретный конструктор. 
    protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
    {
      // Lets the base produce this concrete type from a description, apartment and key value.
      return new SUPPLIER_CONTRACT_GROUP(od, apartment, pkValue);
    }

    //Получение инстанса объекта в общем случае.
    protected override BaseObject KernelGetObject()
    {
      // Carries the current DataName over to the new instance.
      return new SUPPLIER_CONTRACT_GROUP(this.DataName);
    }
    #endregion KernelOverride
//<<<GetObject:END
//[BLToEntitySupplierContractGroup.tt][8400529c-48c1-4914-8f18-3b81abf687c9]
//>>>Fields:BEGIN
    #region Fields
    //Альшас
    public const string aName = "Name";
    public static readonly StepString siaName = new StepString(aName);
    public StringField Name
    {
      // The cast throws InvalidCastException if the field stored under "Name" is not a
      // StringField.
      get { return (StringField)this.Fields[aName]; }
    }

    //Расшифровка альяса
    public const string aAlias = "Alias";
    public static readonly StepString siaAlias = new StepString(aAlias);
    public StringField Alias
    {
      // Initialize empties this field; it is never left null.
      get { return (StringField)this.Fields[aAlias]; }
    }
    #endregion Fields
//<<<Fields:END
//>>>Get_Instance:BEGIN
    #region Get_Instance
    public static SUPPLIER_CONTRACT_GROUP GetInstance(bool isNew = true, Apartment apartment = null)
    {
      // A null apartment falls back to the static BaseObject factory; a no-argument call picks
      // this overload with isNew true.
      if (apartment == null)
        return (SUPPLIER_CONTRACT_GROUP)BaseObject.GetInstance(_Entity, isNew);
      else
        return (SUPPLIER_CONTRACT_GROUP)apartment.GetInstance(_Entity, isNew);
    }

    /// <summary>
    /// Loads an existing group by key, either through the apartment or through BaseObject.
    /// </summary>
    public static SUPPLIER_CONTRACT_GROUP GetInstance(object primaryKey, Apartment apartment = null)
    {
      if (apartment == null)
        return (SUPPLIER_CONTRACT_GROUP)BaseObject.GetInstance(_Entity, primaryKey);
      else
        return (SUPPLIER_CONTRACT_GROUP)apartment.GetInstance(_Entity, primaryKey);
    }
    #endregion Get_Instance
//<<<Get_Instance:END
//>>>OBJECT_DESCRIPTION:BEGIN
    #region ObjectDescription
    public const string ObjectDescription = "Справочник группировки договоров";
    public const string _Entity = "STOR.SUPPLIER_CONTRACT_GROUP";
    /// <summary>
    /// Same value as _Entity.
    /// </summary>
    public const string _DataName = _Entity;
    #endregion ObjectDescription
//<<<OBJECT_DESCRIPTION:END
//[BLToEntitySupplierContractGroup.tt][6177decd-02b3-4d32-ac2e-b8bb1935852f]
#region CUSTVALUES
    protected override void Initialize()
    {
        base.Initialize();
        // Set after base.Initialize(), so the empty string remains once the base's own setup has
        // finished.
        this.Alias.Value = string.Empty;
    }

    /// <summary>
    /// Public wrapper around the protected Initialize; besides Alias, it reruns everything that
    /// base.Initialize() does.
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
