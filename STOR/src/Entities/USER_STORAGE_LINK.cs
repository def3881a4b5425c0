/*
 * Defines a link entity that pairs one BASE_USERS user with one STORAGE through two reference
 * fields and a GUID key, all read through the base Fields collection by name. Instances come from
 * GetInstance, either through an Apartment or through BaseObject, and KernelGetObject lets the
 * framework rebuild the concrete type. This class itself puts no limit on how many links one user
 * or storage may have.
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
  public class USER_STORAGE_LINK : STORDataObject
  {
//>>>CONSTRUCTORS:BEGIN
    #region CONSTRUCTORS
    public USER_STORAGE_LINK() : base(USER_STORAGE_LINK._Entity)
    {
    }

    protected USER_STORAGE_LINK(string DataName) : base(DataName)
    {
    }

    protected USER_STORAGE_LINK(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue)
    {
    }

    protected USER_STORAGE_LINK(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    #endregion CONSTRUCTORS
//<<<CONSTRUCTORS:END
//>>>GetObject:BEGIN
    #region KernelOverride

    //Получение экземпляра бизнес-объекта через конкретный конструктор. 
    protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
    {
      // Lets the base produce this concrete type from a description, apartment and key value.
      return new USER_STORAGE_LINK(od, apartment, pkValue);
    }

    //Получение инстанса объекта в общем случае.
    protected override BaseObject KernelGetObject()
    {
      // Carries the current DataName over to the new instance.
      return new USER_STORAGE_LINK(this.DataName);
    }
    #endregion KernelOverride
//<<<GetObject:END
//>>>FIELDS:BEGIN
    #region FIELDS
    //Первичный ключ. Суррогатный GUID.
    public const string aUserStorageLinkID = "UserStorageLinkID";
    public static readonly StepString siaUserStorageLinkID = new StepString(aUserStorageLinkID);
    public GuidField UserStorageLinkID
    {
      // The cast throws InvalidCastException if the field stored under this name is not a
      // GuidField.
      get { return (GuidField)this.Fields[aUserStorageLinkID]; }
    }

    //Пользователь
    public const string pUsers = "Users";
    public static readonly StepString sipUsers = new StepString(pUsers);
    public VCLib.Entities.BASE_USERS Users
    {
      // The user type comes from VCLib.Entities, not STOR.Entities; an empty reference casts to
      // null.
      get { return (VCLib.Entities.BASE_USERS)this.Fields[pUsers].Value; }
      // Stores the user in the field's Value; assigning null clears that side of the link.
      set { this.Fields[pUsers].Value = value; }
    }

    //Склад
    public const string pStorage = "Storage";
    public static readonly StepString sipStorage = new StepString(pStorage);
    public STORAGE Storage
    {
      // A Value that is not a STORAGE throws InvalidCastException on this cast.
      get { return (STORAGE)this.Fields[pStorage].Value; }
      set { this.Fields[pStorage].Value = value; }
    }
    #endregion FIELDS
//<<<FIELDS:END
//>>>Get_Instance:BEGIN
    #region Get_Instance
    public static USER_STORAGE_LINK GetInstance(bool isNew = true, Apartment apartment = null)
    {
      // A null apartment falls back to the static BaseObject factory; a no-argument call binds
      // here with isNew true.
      if (apartment == null)
        return (USER_STORAGE_LINK)BaseObject.GetInstance(_Entity, isNew);
      else
        return (USER_STORAGE_LINK)apartment.GetInstance(_Entity, isNew);
    }

    /// <summary>
    /// Loads an existing link by its key; a boxed bool passed as object also lands here.
    /// </summary>
    public static USER_STORAGE_LINK GetInstance(object primaryKey, Apartment apartment = null)
    {
      if (apartment == null)
        return (USER_STORAGE_LINK)BaseObject.GetInstance(_Entity, primaryKey);
      else
        return (USER_STORAGE_LINK)apartment.GetInstance(_Entity, primaryKey);
    }
    #endregion Get_Instance
//<<<Get_Instance:END
//>>>OBJECT_DESCRIPTION:BEGIN
    #region ObjectDescription
    public const string ObjectDescription = "Связь пользователя со складом";
    /// <summary>
    /// Entity name used by the parameterless constructor and by both GetInstance overloads.
    /// </summary>
    public const string _Entity = "STOR.USER_STORAGE_LINK";
    #endregion ObjectDescription
//<<<OBJECT_DESCRIPTION:END
  }
}
