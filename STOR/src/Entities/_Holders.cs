using System;
using System.Collections.Generic;
using System.Linq;
using EHR.Entities;
using PHARM.Entities;
using VCLib.Common;
using VCLib.Entities;
using VCLib.Expressions;
using GEst.Common;
using GEst.Common.Holders;
using GEst.Common.Processes;
using GEst.Entities;
using GEst.Expression;
using GEst.System.Exceptions;
using GEst.Common.Connection;

namespace STOR.Entities
{
  /// <summary>
  /// Empty holder that only inherits base enum behaviour; kept as the module's enum registration
  /// point.
  /// </summary>
  public class EnumHolder : BaseEnumHolder
  {
    public EnumHolder()
      : base()
    {
    }

  }
  /// <summary>
  /// Представляет синглтон <see cref="StorageHolder"/>.
  /// </summary>
  public abstract class StorageHolder : BaseObjectHolder<Guid, STORAGE>
  {
    /// <summary>
    /// Конструктор синглтона <see cref="StorageHolder"/>.
    /// </summary>
    public StorageHolder()
      : base()
    {
      // Cache is reloaded only on explicit refresh or notify events, not on every access.
      this.refreshMode = RefreshMode.OnRefresh;
      Description = "";
      // Entity name must match the STORAGE registration in SchemaEntities or the holder loads
      // nothing.
      storedEntity = "STOR.STORAGE";
    }

    /// <summary>
    /// Синглтон
    /// </summary>
    public static StorageHolder CurrentHolder
    {
      get
      {
        // Throws if the component under Key was never registered with the starter, or if it is not
        // a StorageHolder.
        return (StorageHolder)Starter.CurrentStarter.GetComponentInfo(Key).Component;
      }
    }

    /// <summary>
    /// Получает список компонентов, от которых зависит этот
    /// </summary>
    /// <returns>Cписок компонентов</returns>
    public override IList<ComponentKey> GetReferences()
    {
      IList<ComponentKey> list = base.GetReferences();
      // Declares ParametersHolder as a dependency so it starts first; GetCriteria reads the
      // current user through it.
      list.Add(ParametersHolder.Key);
      return list;
    }

    /// <summary>
    /// Текущая аптека
    /// </summary>
    public abstract POST CurrentPost { get; }

    /// <summary>
    /// Составляет коллекцию полей для сущности Склад
    /// </summary>
    /// <returns>список полей</returns>
    protected override PathsCollection GetRequiredAttributes()
    {
      PathsCollection pc = base.GetRequiredAttributes();
      // Step.All loads every own field of STORAGE; the paths below add fields of the referenced
      // person and accounting system.
      pc.Add(Step.All);
      pc.Add(new Path(STORAGE.sipResponsiblePerson, BaseObject.SSDisplayName));
      pc.Add(new Path(STORAGE.sipResponsiblePerson, POST.siaInn));
      pc.Add(new Path(STORAGE.sipResponsiblePerson, POST.siaFIo));
      pc.Add(new Path(STORAGE.sipAccountingSystem, ACCOUNTING_SYSTEM.siaASID));
      pc.Add(new Path(STORAGE.sipAccountingSystem, ACCOUNTING_SYSTEM.siaClientId));
      pc.Add(new Path(STORAGE.sipAccountingSystem, ACCOUNTING_SYSTEM.siaName));
      pc.Add(new Path(STORAGE.sipAccountingSystem, ACCOUNTING_SYSTEM.siaSecretCode));
      return pc;
    }

    /// <summary>
    /// Получает ID объекта
    /// </summary>
    /// <param name="bo">объект</param>
    /// <returns>ID</returns>
    protected override Guid GetHashKey(STORAGE bo)
    {
      // Assumes StorageID is set; a warehouse with a null ID throws when the cache is keyed.
      return bo.StorageID.Value;
    }

    /// <summary>
    /// Главное условие выборки
    /// </summary>
    /// <returns></returns>
    protected override Criteria GetCriteria()
    {
      var criteria = new Criteria();
      // Base criteria are kept and the access filter is ANDed on top.
      criteria.Add(base.GetCriteria());
      //условие для доступа
      if (!CI.Provider.IsServerSide && LocalConfiguration.CurrentUser != null)
      {
        // Client-side only: restricts the list to warehouses that have a USER_STORAGE_LINK row for
        // the current user. The server and sessions without a user see every warehouse.
        var exCriterion = new CriterionChildExists {Path = new Path(STORAGE.sicUserStorageLinks), EntityName = "STOR.USER_STORAGE_LINK"};
        exCriterion.Condition = new Criterion(new Path(USER_STORAGE_LINK.sipUsers), new BaseObjectOperand(LocalConfiguration.CurrentUser, null));
        criteria.Add(exCriterion);
      }
      return criteria;
    }

    /// <summary>
    /// Получает список событий, при получении которых происходит обновление комопнента.
    /// </summary>
    /// <returns>Список событий</returns>
    public override List<ProcessKey> GetNotifyKeys()
    {
      List<ProcessKey> list = base.GetNotifyKeys();
      // Adding or removing a user-warehouse link changes the filtered result above, so these
      // events trigger a reload.
      list.Add(new ProcessKey("KERNEL_INSERT", "STOR.USER_STORAGE_LINK"));
      list.Add(new ProcessKey("KERNEL_DELETE", "STOR.USER_STORAGE_LINK"));
      return list;
    }

    /// <summary>
    /// Registration key; CurrentHolder and dependents resolve the holder through it.
    /// </summary>
    public static ComponentKey Key = new ComponentKey("STOR", "StorageHolder");
  }
}
