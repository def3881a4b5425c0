/*
 * Models one line of goods released against a storage application item as a persistent data
 * object. Typed properties read and write named entries of the inherited Fields collection: scalar
 * values come back as field objects, and references to other entities are unwrapped from the
 * field's Value. Static GetInstance methods create or load instances either through the default
 * store or through a given Apartment, and KernelGetObject lets the base class produce objects of
 * this exact type. For display, GetRequiredAttributes asks for the serial number of the linked
 * remains in style contexts, and GetStyle colours the row green when that serial number is filled.
 */
using System;
using System.Runtime.Serialization;
using GEst;
using GEst.Common;
using GEst.Common.Attributes;
using GEst.Common.Fields;
using GEst.Common.Collections;
using GEst.Description;
using GEst.Expression;
using PHARM.Entities;

namespace STOR.Entities
{
    /// <summary>
    /// Отпущенный товар по заявке
    /// </summary>
    [Serializable]
    public class APPLICATION_ISSUED_GOODS : STORDataObject
    {
        /// <summary>Код отпущенного товара</summary>
        public const string aApplicationIssuedGoodsID = "ApplicationIssuedGoodsID";
        /// <summary>Количество</summary>
        public const string aAmount = "Amount";
        /// <summary>Остаточное количество</summary>
        public const string aRemAmount = "RemAmount";
        /// <summary>Сумма</summary>
        public const string aSum = "Sum";
        /// <summary>Количество записей</summary>
        public const string aCountItems = "CountItems";
        /// <summary>Заявка на получение</summary>
        public const string pStorageApplicationItems = "StorageApplicationItems";
        /// <summary>Остатки</summary>
        public const string pRemains = "Remains";
        /// <summary>Отпущенная упаковка</summary>
        public const string pPackageType = "PackageType";
        /// <summary>ApplicationIssuedGoodsElementss</summary>
        public const string cApplicationIssuedGoodsElementss = "ApplicationIssuedGoodsElementss";

        /// <summary>
        /// Постоянное описание(Формальное представление) объекта отображения
        /// </summary>
        public const string ObjectDescription = "Отпущенный товар по заявке";

        /// <summary>
        /// Имя сущности для данного объекта
        /// </summary>
        public const string _Entity = "STOR.APPLICATION_ISSUED_GOODS";

        #region Конструкторы

        /// <summary>
        /// Конструктор для создания нового объекта "APPLICATION_ISSUED_GOODS" с описанием по умолчанию
        /// </summary>
        public APPLICATION_ISSUED_GOODS()
            : base("STOR.APPLICATION_ISSUED_GOODS")
        {}

        /// <summary>
        /// Конструктор для создания нового объекта с описанием APPLICATION_ISSUED_GOODS
        /// </summary>
        /// <param name="DataName">Имя создаваемы объект</param>
        protected APPLICATION_ISSUED_GOODS(string DataName)
            : base(DataName)
        { }

        /// <summary>
        /// Конструктор для создания объекта по описанию
        /// </summary>
        /// <param name="od">Описание</param>
        /// <param name="apartment">Контекст хранения объекта</param>
        /// <param name="pkValue">Значение ключа объекта</param>
        protected APPLICATION_ISSUED_GOODS(IObjectDescription od, Apartment apartment, object pkValue)
            : base(od, apartment, pkValue)
        { }

        /// <summary>
        /// Специальный конструктор для сериализации объекта
        /// </summary>
        protected APPLICATION_ISSUED_GOODS(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        #endregion

        /// <summary>
        /// Создать объект той же фактической сущности
        /// </summary>
        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
        {
            // Returns this concrete type so that base-class code building an object from a
            // description gets an APPLICATION_ISSUED_GOODS instead of a plain base object.
            return new APPLICATION_ISSUED_GOODS(od, apartment, pkValue);
        }

        /// <summary>
        /// Создать объект той же фактической сущности
        /// </summary>
        protected override BaseObject KernelGetObject()
        {
            // Passes on the current DataName, so an object made through the protected string
            // constructor keeps the entity name it was created with.
            return new APPLICATION_ISSUED_GOODS(DataName);
        }

        #region Поля

        /// <summary>Код отпущенного товара</summary>
        public GuidField ApplicationIssuedGoodsID
        {
            // Returns the field object itself, not its content; callers read or assign through its
            // Value. The cast throws InvalidCastException if the description maps this name to
            // another field type.
            get { return (GuidField)Fields[aApplicationIssuedGoodsID]; }
        }
        /// <summary>Количество</summary>
        public DecimalField Amount
        {
            get { return (DecimalField)Fields[aAmount]; }
        }
        /// <summary>Остаточное количество</summary>
        public DecimalField RemAmount
        {
            get { return (DecimalField)Fields[aRemAmount]; }
        }
        /// <summary>Сумма</summary>
        public DecimalField Sum
        {
            get { return (DecimalField)Fields[aSum]; }
        }
        /// <summary>Заявка на получение</summary>
        public STORAGE_APPLICATION_ITEMS StorageApplicationItems
        {
            // Reference properties unwrap the field's Value and cast it; a null Value casts to
            // null without throwing, so callers must check for null, as GetStyle does for Remains.
            get { return (STORAGE_APPLICATION_ITEMS)Fields[pStorageApplicationItems].Value; }
			set { Fields[pStorageApplicationItems].Value = value; }
        }
        /// <summary>Остатки</summary>
        public REMAINS Remains
        {
            get { return (REMAINS)Fields[pRemains].Value; }
			set { Fields[pRemains].Value = value; }
        }
        /// <summary>Отпущенная упаковка</summary>
        public PACKAGE_TYPE PackageType
        {
            get { return (PACKAGE_TYPE)Fields[pPackageType].Value; }
			set { Fields[pPackageType].Value = value; }
        }
        /// <summary>ApplicationIssuedGoodsElementss</summary>
        public ChildList ApplicationIssuedGoodsElementss
        {
            // Returned as the field itself, so callers enumerate or change the child rows through
            // this list object.
            get { return (ChildList)Fields[cApplicationIssuedGoodsElementss]; }
        }

        #endregion

        #region Для выборки

        /// <summary>
        /// Each step name repeats its string constant and serves as a step when building Path
        /// objects, as GetRequiredAttributes does with sipRemains. CountItems has no typed
        /// property, so it is reached only through siaCountItems.
        /// </summary>
        public static readonly StepString siaApplicationIssuedGoodsID = new StepString("ApplicationIssuedGoodsID");
        public static readonly StepString siaAmount = new StepString("Amount");
        public static readonly StepString siaRemAmount = new StepString("RemAmount");
        public static readonly StepString siaSum = new StepString("Sum");
        public static readonly StepString siaCountItems = new StepString("CountItems");
        public static readonly StepString sipStorageApplicationItems = new StepString("StorageApplicationItems");
        public static readonly StepString sipRemains = new StepString("Remains");
        public static readonly StepString sipPackageType = new StepString("PackageType");
        public static readonly StepString sicApplicationIssuedGoodsElementss = new StepString("ApplicationIssuedGoodsElementss");

        #endregion


        #region Статистические методы

        /// <summary>Статический метод для создания объекта</summary>
        public static APPLICATION_ISSUED_GOODS GetInstance(bool isNew = true, Apartment apartment = null)
        {
            // With no apartment the object comes from the default BaseObject store, otherwise from
            // that apartment. A bool argument selects this overload; any other value selects the
            // primary-key overload below.
            return apartment == null ?  
                (APPLICATION_ISSUED_GOODS)BaseObject.GetInstance(_Entity, isNew) :
                (APPLICATION_ISSUED_GOODS)apartment.GetInstance(_Entity, isNew);
        }

        /// <summary>Статический метод для создания объекта</summary>
        public static APPLICATION_ISSUED_GOODS GetInstance(object primaryKey, Apartment apartment = null)
        {
            // Loads by primary key; a null result passes through the cast as null.
            return apartment == null ?  
                (APPLICATION_ISSUED_GOODS)BaseObject.GetInstance(_Entity, primaryKey) :
                (APPLICATION_ISSUED_GOODS)apartment.GetInstance(_Entity, primaryKey);
        }

        #endregion

        public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
        {
            // Starts from the base paths so inherited requirements are kept; only a StyleContext
            // adds more.
            var paths = base.GetRequiredAttributes(context);
            if (context is StyleContext)
            {
                // Two-step path from the Remains reference to its GTINSerialNumber, which GetStyle
                // reads; the path is added only for style contexts.
                paths.Add(new Path(sipRemains, REMAINS.siaGTINSerialNumber));
            }
            return paths;
        }
        public override string GetStyle(string styleType, string context)
        {
            // Only the "COLOR_TYPE" style is decided here; every other style type goes straight to
            // the base class.
            if (styleType == "COLOR_TYPE")
            {
                // Example: linked remains with a non-empty serial number give "GREEN"; no remains,
                // or an empty or null serial number, fall through to the base result.
                if(Remains != null && !string.IsNullOrEmpty(Remains.GTINSerialNumber.Value))
                    return "GREEN";
            }
            return base.GetStyle(styleType, context);
        }
    }
}
