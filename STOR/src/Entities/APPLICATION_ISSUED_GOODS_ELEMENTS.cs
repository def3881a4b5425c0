using System;
using System.Runtime.Serialization;
using GEst.Common;
using GEst.Common.Attributes;
using GEst.Common.Fields;
using GEst.Description;
using GEst.Expression;

namespace STOR.Entities
{
    /// <summary>
    /// Отпущенный товар по заявке(маркированные элементы)
    /// </summary>
    [Serializable]
    public class APPLICATION_ISSUED_GOODS_ELEMENTS : STORDataObject
    {
        /// <summary>Код отпущенного товара по заявке(маркированный элемент)</summary>
        public const string aApplicationIssuedGoodsElementsID = "ApplicationIssuedGoodsElementsID";
        /// <summary>Штрих-код</summary>
        public const string aBarcode = "Barcode";
        /// <summary>Отпущенный товар по заявке</summary>
        public const string pApplicationIssuedGoods = "ApplicationIssuedGoods";
        /// <summary>Остатки(маркированные элементы)</summary>
        public const string pRemains = "Remains";

        /// <summary>
        /// Постоянное описание(Формальное представление) объекта отображения
        /// </summary>
        public const string ObjectDescription = "Отпущенный товар по заявке(маркированные элементы)";

        /// <summary>
        /// Имя сущности для данного объекта
        /// </summary>
        public const string _Entity = "STOR.APPLICATION_ISSUED_GOODS_ELEMENTS";

        #region Конструкторы

        /// <summary>
        /// Конструктор для создания нового объекта "APPLICATION_ISSUED_GOODS_ELEMENTS" с описанием по умолчанию
        /// </summary>
        public APPLICATION_ISSUED_GOODS_ELEMENTS()
            : base("STOR.APPLICATION_ISSUED_GOODS_ELEMENTS")
        {}

        /// <summary>
        /// Конструктор для создания нового объекта с описанием APPLICATION_ISSUED_GOODS_ELEMENTS
        /// </summary>
        /// <param name="DataName">Имя создаваемы объект</param>
        protected APPLICATION_ISSUED_GOODS_ELEMENTS(string DataName)
            : base(DataName)
        { }

        /// <summary>
        /// Конструктор для создания объекта по описанию
        /// </summary>
        /// <param name="od">Описание</param>
        /// <param name="apartment">Контекст хранения объекта</param>
        /// <param name="pkValue">Значение ключа объекта</param>
        protected APPLICATION_ISSUED_GOODS_ELEMENTS(IObjectDescription od, Apartment apartment, object pkValue)
            : base(od, apartment, pkValue)
        { }

        /// <summary>
        /// Специальный конструктор для сериализации объекта
        /// </summary>
        protected APPLICATION_ISSUED_GOODS_ELEMENTS(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        #endregion

        /// <summary>
        /// Создать объект той же фактической сущности
        /// </summary>
        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
        {
            // Keeps the concrete type for objects the framework builds from a description.
            return new APPLICATION_ISSUED_GOODS_ELEMENTS(od, apartment, pkValue);
        }

        /// <summary>
        /// Создать объект той же фактической сущности
        /// </summary>
        protected override BaseObject KernelGetObject()
        {
            // Copies under this instance's DataName.
            return new APPLICATION_ISSUED_GOODS_ELEMENTS(DataName);
        }

        #region Поля

        /// <summary>Код отпущенного товара по заявке(маркированный элемент)</summary>
        public GuidField ApplicationIssuedGoodsElementsID
        {
            get { return (GuidField)Fields[aApplicationIssuedGoodsElementsID]; }
        }
        /// <summary>Штрих-код</summary>
        public StringField Barcode
        {
            get { return (StringField)Fields[aBarcode]; }
        }
        /// <summary>Отпущенный товар по заявке</summary>
        public APPLICATION_ISSUED_GOODS ApplicationIssuedGoods
        {
            // Link back to the issued-goods row this labelled element belongs to.
            get { return (APPLICATION_ISSUED_GOODS)Fields[pApplicationIssuedGoods].Value; }
			set { Fields[pApplicationIssuedGoods].Value = value; }
        }
        /// <summary>Остатки(маркированные элементы)</summary>
        public REMAINS Remains
        {
            // Each labelled element can point at its own REMAINS row, separate from the one on the
            // issued-goods row.
            get { return (REMAINS)Fields[pRemains].Value; }
			set { Fields[pRemains].Value = value; }
        }

        #endregion

        #region Для выборки

        /// <summary>
        /// Each step string repeats the matching name constant above and must stay identical to it.
        /// </summary>
        public static readonly StepString siaApplicationIssuedGoodsElementsID = new StepString("ApplicationIssuedGoodsElementsID");
        public static readonly StepString siaBarcode = new StepString("Barcode");
        public static readonly StepString sipApplicationIssuedGoods = new StepString("ApplicationIssuedGoods");
        public static readonly StepString sipRemains = new StepString("Remains");

        #endregion


        #region Статистические методы

        /// <summary>Статический метод для создания объекта</summary>
        public static APPLICATION_ISSUED_GOODS_ELEMENTS GetInstance(bool isNew = true, Apartment apartment = null)
        {
            // A null apartment uses the global factory; otherwise the given apartment's context.
            return apartment == null ?  
                (APPLICATION_ISSUED_GOODS_ELEMENTS)BaseObject.GetInstance(_Entity, isNew) :
                (APPLICATION_ISSUED_GOODS_ELEMENTS)apartment.GetInstance(_Entity, isNew);
        }

        /// <summary>Статический метод для создания объекта</summary>
        public static APPLICATION_ISSUED_GOODS_ELEMENTS GetInstance(object primaryKey, Apartment apartment = null)
        {
            // Lookup by primary key, with the same choice of factory.
            return apartment == null ?  
                (APPLICATION_ISSUED_GOODS_ELEMENTS)BaseObject.GetInstance(_Entity, primaryKey) :
                (APPLICATION_ISSUED_GOODS_ELEMENTS)apartment.GetInstance(_Entity, primaryKey);
        }

        #endregion
    }
}
