using System;
using VCLib.Entities;
using GEst.Common;
using GEst.Common.Connection;
using GEst.Common.Kernel;
using GEst.Common.Processes;
using GEst.DAL;
using GEst.Description;
using GEst.Expression;
using GEst.Common.Collections;
using GEst.System.Process;

namespace STOR.Entities
{
  /// <summary>
  /// Serializable so settings can cross the client/server boundary; subclasses must keep the
  /// deserialization constructor below or binary deserialization fails.
  /// </summary>
  [Serializable]
  public class KKM_SETTINGS: BASE_KKM_SETTINGS
  {
    /// <summary>
    /// Таблица Склад
    /// </summary>
    public const string pStorage = "Storage";

    /// <summary>
    /// Таблица Привязки точек к кассе ККМ
    /// </summary>
    public const string cKkmPostLinks = "KkmPostLinks";

    /// <summary>
    /// Описание сущности (по умолчанию)
    /// </summary>
    public const string ObjectDescription = "Настройки ККМ склада";  //Description of this entity (default locale lang)

    /// <summary>
    /// Имя сущности
    /// </summary>
    public const string _Entity = "STOR.KKM_SETTINGS";
    public const string sigClassName = _Entity;
    public new const string entityName = _Entity;

    /// <summary>
    /// Конструктор
    /// </summary>
public KKM_SETTINGS(): base("STOR.KKM_SETTINGS")
    {
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="DataName">Наименование</param>
    protected KKM_SETTINGS(string DataName): base(DataName)
    {
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="od">Description of this entity</param>
    /// <param name="apartment">Apartment where this entity will be stored</param>
    /// <param name="pkValue">KKM_SETTINGS identifier</param>
    protected KKM_SETTINGS(IObjectDescription od, Apartment apartment, object pkValue): base(od, apartment, pkValue)
    {
    }

    /// <summary>
    /// Конструктор для десериализации
    /// </summary>
    protected KKM_SETTINGS(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
    {
    }

    /// <summary>
    /// Создает экземпляр объекта в зависимости от типа
    /// </summary>
    protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
    {
      // Kernel factory hook: the base class calls this to build typed instances, so a subclass
      // must override it or loaded objects come back as KKM_SETTINGS.
      return new KKM_SETTINGS(od, apartment, pkValue);
    }

    /// <summary>
    /// Создает экземпляр объекта в зависимости от типа
    /// </summary>
    protected override BaseObject KernelGetObject()
    {
      // Keeps the DataName of this instance, so a copy made through a subclass or alternate entity
      // name stays bound to the same description.
      return new KKM_SETTINGS(this.DataName); 
    }
    /// <summary>
    /// Склад
    /// </summary>
    public STORAGE Storage
    {
      // Cast fails with InvalidCastException if the field holds anything but a STORAGE; null
      // passes through unchanged.
      get { return (STORAGE) Fields[pStorage].Value; }
      set { Fields[pStorage].Value = value; }
    }
    /// <summary>
    /// Таблица Привязки точек к кассе ККМ
    /// </summary>
    public ChildList KkmPostLinks
    {
      // The field itself is the child collection; there is no setter, so rows are added to or
      // removed from this list rather than replacing it.
      get { return (ChildList)Fields[cKkmPostLinks]; }
    }

    /// <summary>
    /// Возвращает экземпляр по умолчанию объекта KKM_SETTINGS.
    /// </summary>
    /// <param name="isNew">true, если объект должен быть новым.</param>
    /// <param name="apartment">Apartment, где должен находится объект</param>
    /// <returns>Экземпляр объекта <see cref="KKM_SETTINGS"/>.</returns>
    public static KKM_SETTINGS GetInstance(bool isNew = true, Apartment apartment = null)
    {
      // Without an apartment the static base lookup is used; passing one keeps the new object
      // inside that apartment's identity scope.
      return (KKM_SETTINGS)(apartment == null? GetInstance(_Entity, isNew):apartment.GetInstance(_Entity, isNew));
    }

    /// <summary>
    /// Возвращает экземпляр объекта KKM_SETTINGS по его первичному ключу.
    /// </summary>
    /// <param name="primaryKey">Первичный ключ.</param>
    /// <param name="apartment">Apartment, где должен находится объект</param>
    /// <returns>Экземпляр объекта <see cref="KKM_SETTINGS"/>.</returns>
    public static KKM_SETTINGS GetInstance(object primaryKey, Apartment apartment = null)
    {
      // Same split as above; the result is cast, so a key belonging to another entity type throws
      // on the cast.
      return (KKM_SETTINGS)(apartment == null? GetInstance(_Entity, primaryKey):apartment.GetInstance(_Entity, primaryKey)); 
    }

    /// <summary>
    /// Устанавливает значения полей по умолчанию.
    /// </summary>
    protected override void Initialize()
    {
      // Base defaults must be applied first so the warehouse assignment below is not overwritten.
      base.Initialize();
      // New settings default to the workstation's current warehouse; this runs a process call and
      // yields null if that call returns no STORAGE.
      Storage = STOR.Entities.LocalConfiguration.Storage;
    }

    /// <summary>
    /// Функция для получения коллекции путей для получения объекта KKM_SETTINGS.
    /// </summary>
    /// <returns>Коллекция путей <see cref="PathsCollection"/>.</returns>
    public static PathsCollection GetPathsCollection()
    {
      // Only scalar connection and cashier attributes are listed; Storage and KkmPostLinks are not
      // loaded by these paths and must be requested separately.
      var pc = new PathsCollection();
      pc.Add(new Path(siaKkmName));
      pc.Add(new Path(siaDeviceNumber));
      pc.Add(new Path(siaHost));
      pc.Add(new Path(siaPort));
      pc.Add(new Path(siaFio));
      pc.Add(new Path(siaInn));
      pc.Add(new Path(siaLogin));
      pc.Add(new Path(siaPassword));
      pc.Add(new Path(siaTimeOut));
      return pc;
    }
    /// <summary>
    /// StepString. Таблица Склад
    /// </summary>
    public static readonly StepString sipStorage = new StepString(pStorage);

    /// <summary>
    /// StepString. Таблица Привязки точек к кассе ККМ
    /// </summary>
    public static readonly StepString sicKkmPostLinks = new StepString(cKkmPostLinks);
  }
}
