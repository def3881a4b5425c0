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
    /// Получатель(склад)
    /// </summary>
    [Serializable]
    public class CONSUMER : STORDataObject
    {
        /// <summary>
        /// Allowed values of WriteOffType. Initialize sets new rows to _0.
        /// </summary>
        public static class _WriteOffType
        {
            public const int _0 = 0;
            public const int _1 = 1;
        }
        /// <summary>Ключ</summary>
        public const string aConsumerID = "ConsumerID";
        /// <summary>Зависит</summary>
        public const string aDependentStorage = "DependentStorage";
        /// <summary>Тип списания ИЛП из РАС</summary>
        public const string chWriteOffType = "WriteOffType";
        /// <summary>Склад</summary>
        public const string pStorage = "Storage";
        /// <summary>Получатель</summary>
        public const string pConsumer = "Consumer";
        /// <summary>Схема маркировки</summary>
        public const string pMarkSchemes = "MarkSchemes";

        /// <summary>
        /// Постоянное описание(Формальное представление) объекта отображения
        /// </summary>
        public const string ObjectDescription = "Получатель(склад)";

        /// <summary>
        /// Имя сущности для данного объекта
        /// </summary>
        public const string _Entity = "STOR.CONSUMER";
        public const string sigClassName = _Entity;

        #region Конструкторы

        /// <summary>
        /// Конструктор для создания нового объекта "CONSUMER" с описанием по умолчанию
        /// </summary>
        public CONSUMER()
            : base("STOR.CONSUMER")
        {}

        /// <summary>
        /// Конструктор для создания нового объекта с описанием CONSUMER
        /// </summary>
        /// <param name="DataName">Имя создаваемы объект</param>
        protected CONSUMER(string DataName)
            : base(DataName)
        { }

        /// <summary>
        /// Конструктор для создания объекта по описанию
        /// </summary>
        /// <param name="od">Описание</param>
        /// <param name="apartment">Контекст хранения объекта</param>
        /// <param name="pkValue">Значение ключа объекта</param>
        protected CONSUMER(IObjectDescription od, Apartment apartment, object pkValue)
            : base(od, apartment, pkValue)
        { }

        /// <summary>
        /// Специальный конструктор для сериализации объекта
        /// </summary>
        protected CONSUMER(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        #endregion

        /// <summary>
        /// Создать объект той же фактической сущности
        /// </summary>
        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
        {
            // Keeps the concrete type so framework-built objects cast back to CONSUMER.
            return new CONSUMER(od, apartment, pkValue);
        }

        /// <summary>
        /// Создать объект той же фактической сущности
        /// </summary>
        protected override BaseObject KernelGetObject()
        {
            // Copies under this instance's DataName.
            return new CONSUMER(DataName);
        }

        #region Поля

        /// <summary>Ключ</summary>
        public GuidField ConsumerID
        {
            get { return (GuidField)Fields[aConsumerID]; }
        }
        /// <summary>Зависит</summary>
        public BoolField DependentStorage
        {
            get { return (BoolField)Fields[aDependentStorage]; }
        }
        /// <summary>Тип списания ИЛП из РАС</summary>
        public ChoiceField WriteOffType
        {
            get { return (ChoiceField)Fields[chWriteOffType]; }
        }
        /// <summary>Склад</summary>
        public STORAGE Storage
        {
            get { return (STORAGE)Fields[pStorage].Value; }
			set { Fields[pStorage].Value = value; }
        }
        /// <summary>Получатель</summary>
        public STORAGE Consumer
        {
            // Consumer is typed as STORAGE, the same as Storage, so each row links two warehouses.
            get { return (STORAGE)Fields[pConsumer].Value; }
			set { Fields[pConsumer].Value = value; }
        }
        /// <summary>Схема маркировки</summary>
        public MARK_SCHEMES MarkSchemes
        {
            get { return (MARK_SCHEMES)Fields[pMarkSchemes].Value; }
			set { Fields[pMarkSchemes].Value = value; }
        }

        #endregion

        #region Для выборки

        /// <summary>
        /// Each step string repeats the matching name constant above and must stay identical to it.
        /// </summary>
        public static readonly StepString siaConsumerID = new StepString("ConsumerID");
        public static readonly StepString siaDependentStorage = new StepString("DependentStorage");
        public static readonly StepString sichWriteOffType = new StepString("WriteOffType");
        public static readonly StepString sipStorage = new StepString("Storage");
        public static readonly StepString sipConsumer = new StepString("Consumer");
        public static readonly StepString sipMarkSchemes = new StepString("MarkSchemes");

        #endregion


        #region Статистические методы

        /// <summary>Статический метод для создания объекта</summary>
        public static CONSUMER GetInstance(bool isNew = true, Apartment apartment = null)
        {
            // A null apartment uses the global factory; otherwise the given apartment's context.
            return apartment == null ?  
                (CONSUMER)BaseObject.GetInstance(_Entity, isNew) :
                (CONSUMER)apartment.GetInstance(_Entity, isNew);
        }

        /// <summary>Статический метод для создания объекта</summary>
        public static CONSUMER GetInstance(object primaryKey, Apartment apartment = null)
        {
            // Lookup by primary key, with the same choice of factory.
            return apartment == null ?  
                (CONSUMER)BaseObject.GetInstance(_Entity, primaryKey) :
                (CONSUMER)apartment.GetInstance(_Entity, primaryKey);
        }

        #endregion
        /// <summary>
        /// Sets defaults for new rows. base.Initialize runs first so the fields exist before values
        /// are assigned.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.DependentStorage.Value = false;
			// The literal 0 is _WriteOffType._0.
			this.WriteOffType.Value = 0;
        }
    }
}
