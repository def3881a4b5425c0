/*
 * Defines the accounting-system entity as a STORDataObject whose values live in the base Fields
 * collection, where each typed property looks up its field by the string constant declared beside
 * it. Callers get instances from the static GetInstance methods, which use either the given
 * Apartment or BaseObject. The framework rebuilds the concrete type through the KernelGetObject
 * overrides. The _Entity constant ties the public constructor and both factories to the same
 * entity name.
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
  /// <summary>
  /// The attribute pairs with the protected SerializationInfo constructor below, which passes the
  /// stored data to the base.
  /// </summary>
  [Serializable]
  public class ACCOUNTING_SYSTEM : STORDataObject
  {
//>>>CONSTRUCTORS:BEGIN
    #region CONSTRUCTORS
    public ACCOUNTING_SYSTEM() : base(ACCOUNTING_SYSTEM._Entity)
    {
    }

    /// <summary>
    /// Protected, so only this class and its subclasses can create an instance under an arbitrary
    /// data name; KernelGetObject() uses it.
    /// </summary>
    protected ACCOUNTING_SYSTEM(string DataName) : base(DataName)
    {
    }

    protected ACCOUNTING_SYSTEM(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue)
    {
    }

    protected ACCOUNTING_SYSTEM(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    #endregion CONSTRUCTORS
//<<<CONSTRUCTORS:END
//>>>GetObject:BEGIN
    #region KernelOverride

    //Получение экземпляра бизнес-объекта через конкретный конструктор. 
    protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
    {
      // Lets the base create this concrete type when it builds an object from a description,
      // apartment and key value.
      return new ACCOUNTING_SYSTEM(od, apartment, pkValue);
    }

    //Получение инстанса объекта в общем случае.
    protected override BaseObject KernelGetObject()
    {
      // Passes this instance's DataName, so the new object keeps the same data name, which may
      // differ from _Entity.
      return new ACCOUNTING_SYSTEM(this.DataName);
    }
    #endregion KernelOverride
//<<<GetObject:END
//>>>FIELDS:BEGIN
    #region FIELDS
    //ИД
    public const string aAccountingSystemID = "AccountingSystemID";
    /// <summary>
    /// StepString form of the field name, for building Path and expression steps without repeating
    /// the literal.
    /// </summary>
    public static readonly StepString siaAccountingSystemID = new StepString(aAccountingSystemID);
    public GuidField AccountingSystemID
    {
      // Looks the field up by name, and the explicit cast throws InvalidCastException if the
      // stored field is not a GuidField; the other accessors follow the same pattern.
      get { return (GuidField)this.Fields[aAccountingSystemID]; }
    }

    //Наименование
    public const string aName = "Name";
    public static readonly StepString siaName = new StepString(aName);
    public StringField Name
    {
      get { return (StringField)this.Fields[aName]; }
    }

    //ASID
    public const string aASID = "ASID";
    public static readonly StepString siaASID = new StepString(aASID);
    public StringField ASID
    {
      get { return (StringField)this.Fields[aASID]; }
    }

    //client id
    public const string aClientId = "ClientId";
    public static readonly StepString siaClientId = new StepString(aClientId);
    public StringField ClientId
    {
      get { return (StringField)this.Fields[aClientId]; }
    }

    //secret code
    public const string aSecretCode = "SecretCode";
    public static readonly StepString siaSecretCode = new StepString(aSecretCode);
    public StringField SecretCode
    {
      get { return (StringField)this.Fields[aSecretCode]; }
    }
    #endregion FIELDS
//<<<FIELDS:END
//>>>Get_Instance:BEGIN
    #region Get_Instance
    public static ACCOUNTING_SYSTEM GetInstance(bool isNew = true, Apartment apartment = null)
    {
      // A null apartment falls back to the static BaseObject factory; otherwise the apartment
      // creates the object. A call to GetInstance() with no arguments binds here with isNew true,
      // because the key overload has no default for primaryKey.
      if (apartment == null)
        return (ACCOUNTING_SYSTEM)BaseObject.GetInstance(_Entity, isNew);
      else
        return (ACCOUNTING_SYSTEM)apartment.GetInstance(_Entity, isNew);
    }

    /// <summary>
    /// Fetches by key; a bool that has been boxed as object also lands here, not in the isNew
    /// overload.
    /// </summary>
    public static ACCOUNTING_SYSTEM GetInstance(object primaryKey, Apartment apartment = null)
    {
      if (apartment == null)
        return (ACCOUNTING_SYSTEM)BaseObject.GetInstance(_Entity, primaryKey);
      else
        return (ACCOUNTING_SYSTEM)apartment.GetInstance(_Entity, primaryKey);
    }
    #endregion Get_Instance
//<<<Get_Instance:END
//>>>OBJECT_DESCRIPTION:BEGIN
    #region ObjectDescription
    public const string ObjectDescription = "Учетная система";
    /// <summary>
    /// Entity name that both GetInstance overloads and the parameterless constructor pass on, so it
    /// must match the entity's registered name.
    /// </summary>
    public const string _Entity = "STOR.ACCOUNTING_SYSTEM";
    #endregion ObjectDescription
//<<<OBJECT_DESCRIPTION:END
  }
}
