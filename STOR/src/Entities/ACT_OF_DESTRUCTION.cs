using System;
using System.Runtime.Serialization;
using GEst.Common;
using GEst.Common.Attributes;
using GEst.Common.Fields;
using GEst.Common.Collections;
using GEst.Description;
using GEst.Expression;

namespace STOR.Entities
{
    /// <summary>
    /// Акт уничтожения
    /// </summary>
    [Serializable]
    public class ACT_OF_DESTRUCTION : STORDataObject
    {
        /// <summary>
        /// Allowed values of the DestructionMethod choice field. The field stores the integer, so
        /// the numbers must not change once rows exist.
        /// </summary>
        public static class _DestructionMethod
        {
            public const int _1 = 1;
            public const int _2 = 2;
            public const int _3 = 3;
        }
        /// <summary>Код акта уничтожения</summary>
        public const string aActOfDestructionID = "ActOfDestructionID";
        /// <summary>Дата акта</summary>
        public const string aActDate = "ActDate";
        /// <summary>Номер акта</summary>
        public const string aActNumber = "ActNumber";
        /// <summary>Способ уничтожения</summary>
        public const string chDestructionMethod = "DestructionMethod";
        /// <summary>Накладная на уничтожение</summary>
        public const string pInvoiceOfDestruction = "InvoiceOfDestruction";
        /// <summary>Опознавательный знак упаковки лекарственного препарата</summary>
        public const string pMarkMessage = "MarkMessage";

        /// <summary>
        /// Постоянное описание(Формальное представление) объекта отображения
        /// </summary>
        public const string ObjectDescription = "Акт уничтожения";

        /// <summary>
        /// Имя сущности для данного объекта
        /// </summary>
        public const string _Entity = "STOR.ACT_OF_DESTRUCTION";
        public const string sigClassName = _Entity;

        #region Конструкторы

        /// <summary>
        /// Конструктор для создания нового объекта "ACT_OF_DESTRUCTION" с описанием по умолчанию
        /// </summary>
        public ACT_OF_DESTRUCTION()
            : base("STOR.ACT_OF_DESTRUCTION")
        {}

        /// <summary>
        /// Конструктор для создания нового объекта с описанием ACT_OF_DESTRUCTION
        /// </summary>
        /// <param name="DataName">Имя создаваемы объект</param>
        protected ACT_OF_DESTRUCTION(string DataName)
            : base(DataName)
        { }

        /// <summary>
        /// Конструктор для создания объекта по описанию
        /// </summary>
        /// <param name="od">Описание</param>
        /// <param name="apartment">Контекст хранения объекта</param>
        /// <param name="pkValue">Значение ключа объекта</param>
        protected ACT_OF_DESTRUCTION(IObjectDescription od, Apartment apartment, object pkValue)
            : base(od, apartment, pkValue)
        { }

        /// <summary>
        /// Специальный конструктор для сериализации объекта
        /// </summary>
        protected ACT_OF_DESTRUCTION(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        #endregion

        /// <summary>
        /// Создать объект той же фактической сущности
        /// </summary>
        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
        {
            // Keeps the concrete type when the framework builds an object from a description, so
            // loaded rows come back as ACT_OF_DESTRUCTION and the casts in GetInstance succeed.
            return new ACT_OF_DESTRUCTION(od, apartment, pkValue);
        }

        /// <summary>
        /// Создать объект той же фактической сущности
        /// </summary>
        protected override BaseObject KernelGetObject()
        {
            // Passes on this instance's DataName rather than the default entity name, so an object
            // built through the protected name constructor is copied under that same name.
            return new ACT_OF_DESTRUCTION(DataName);
        }

        #region Поля

        /// <summary>Код акта уничтожения</summary>
        public GuidField ActOfDestructionID
        {
            get { return (GuidField)Fields[aActOfDestructionID]; }
        }
        /// <summary>Дата акта</summary>
        public DateTimeField ActDate
        {
            get { return (DateTimeField)Fields[aActDate]; }
        }
        /// <summary>Номер акта</summary>
        public StringField ActNumber
        {
            get { return (StringField)Fields[aActNumber]; }
        }
        /// <summary>Способ уничтожения</summary>
        public ChoiceField DestructionMethod
        {
            get { return (ChoiceField)Fields[chDestructionMethod]; }
        }
        /// <summary>Накладная на уничтожение</summary>
        public INVOICE_OF_DESTRUCTION InvoiceOfDestruction
        {
            // Casts the stored value to the invoice type; a value of any other type throws
            // InvalidCastException here.
            get { return (INVOICE_OF_DESTRUCTION)Fields[pInvoiceOfDestruction].Value; }
			set { Fields[pInvoiceOfDestruction].Value = value; }
        }

        #endregion

        #region Для выборки

        /// <summary>
        /// Each step string repeats the matching name constant above and must stay identical to it.
        /// MarkMessage can be reached only through this path and the pMarkMessage constant.
        /// </summary>
        public static readonly StepString siaActOfDestructionID = new StepString("ActOfDestructionID");
        public static readonly StepString siaActDate = new StepString("ActDate");
        public static readonly StepString siaActNumber = new StepString("ActNumber");
        public static readonly StepString sichDestructionMethod = new StepString("DestructionMethod");
        public static readonly StepString sipInvoiceOfDestruction = new StepString("InvoiceOfDestruction");
        public static readonly StepString sipMarkMessage = new StepString("MarkMessage");

        #endregion


        #region Статистические методы

        /// <summary>Статический метод для создания объекта</summary>
        public static ACT_OF_DESTRUCTION GetInstance(bool isNew = true, Apartment apartment = null)
        {
            // With no apartment the global BaseObject factory creates the object; otherwise it is
            // created in the given apartment's context. isNew is passed straight through to the
            // factory.
            return apartment == null ?  
                (ACT_OF_DESTRUCTION)BaseObject.GetInstance(_Entity, isNew) :
                (ACT_OF_DESTRUCTION)apartment.GetInstance(_Entity, isNew);
        }

        /// <summary>Статический метод для создания объекта</summary>
        public static ACT_OF_DESTRUCTION GetInstance(object primaryKey, Apartment apartment = null)
        {
            // Same factory choice as above, but the object is looked up by primary key.
            return apartment == null ?  
                (ACT_OF_DESTRUCTION)BaseObject.GetInstance(_Entity, primaryKey) :
                (ACT_OF_DESTRUCTION)apartment.GetInstance(_Entity, primaryKey);
        }

        #endregion
    }
}
