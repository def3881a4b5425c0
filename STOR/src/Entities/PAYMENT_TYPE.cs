using System;
using VCLib.Expressions;
using GEst.Common;
using GEst.Description;
using GEst.Expression;
using GEst.Common.Filter;
using GEst.ObjectProvider;
using GEst.Common.Fields;
using STOR.Entities;
using GEst.Data;
using VCLib.Entities;

namespace STOR.Entities
{
	/// <summary>
	/// Funding source with a code, a name, a nesting level and two ENUMS references.
	/// </summary>
	[System.Serializable]
	public class PAYMENT_TYPE : STORDataObject
	{
		public const string aCode = @"Code";
		public const string aName = @"Name";
		/// <summary>
		/// The prefix marks the field kind: a for plain fields, ch for the choice field, p for
		/// fields whose value is an ENUMS object.
		/// </summary>
		public const string chMarkType = @"MarkType";
		public const string pFinance = @"Finance";
		public const string pPaymentType = @"PaymentType";

		public const string ObjectDescription = @"Источник финансирования";
		public const string _Entity = "STOR.PAYMENT_TYPE";
		public const string _DataName = _Entity;
		public PAYMENT_TYPE() : base(_Entity) { }
		protected PAYMENT_TYPE(string DataName) : base(DataName) { }
		protected PAYMENT_TYPE(IObjectDescription od, GEst.Common.Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
		protected PAYMENT_TYPE(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

		protected override BaseObject KernelGetObject(IObjectDescription od, GEst.Common.Apartment apartment, object pkValue) { return new PAYMENT_TYPE(od, apartment, pkValue); }
		protected override BaseObject KernelGetObject() { return new PAYMENT_TYPE(this.DataName); }
		///<summary>
		///Код
		///</summary>
		public IntField Code 
		{
			get { return (IntField)this.Fields[aCode]; }
		}
		///<summary>
		///Наименование
		///</summary>
		public StringField Name 
		{
			get { return (StringField)this.Fields[aName]; }
		}
		///<summary>
		///Уровень вложенности
		///</summary>
		public ChoiceField MarkType {
			// The integer codes for this field are listed in _MarkType, 1 to 4.
			get { return (ChoiceField)this.Fields[chMarkType]; }
		}
		///<summary>
		///Тип источника финансирования
		///</summary>
		public ENUMS Finance
		{
			// Returns the stored value rather than the field object, so Fields[pFinance] is the
			// way to reach the field itself. The cast throws if Value holds a non-ENUMS object.
			get { return (ENUMS)this.Fields[pFinance].Value;}
			// The setter puts the object straight into Value, with no check in this property.
			set { this.Fields[pFinance].Value = value; }
		}
		///<summary>
		///Тип для закупок
		///</summary>
		public ENUMS PaymentType
		{
			// Same access pattern as Finance, for the field pPaymentType.
			get { return (ENUMS)this.Fields[pPaymentType].Value;}
			set { this.Fields[pPaymentType].Value = value; }
		}
		/// <summary>
		/// Создает экземпляр объекта <see cref="PAYMENT_TYPE">PAYMENT_TYPE</see>
		/// используется для создания нового объекта или для загрузки одного объекта по заранее определённому первичному ключу
		/// </summary>
		/// <param name="isNew">Признак нового экземпляра</param>
		/// <param name="apartment">В случае спользования апартамента объект будет создан в нем</param>
		public static PAYMENT_TYPE GetInstance(bool isNew = true, GEst.Common.Apartment apartment = null)
		{
			if (apartment == null) { return (PAYMENT_TYPE)BaseObject.GetInstance(PAYMENT_TYPE._Entity, isNew); }
			return (PAYMENT_TYPE)apartment.GetInstance(PAYMENT_TYPE._Entity, isNew);
		}
		/// <summary>
		/// Создает экземпляр объекта <see cref="PAYMENT_TYPE">PAYMENT_TYPE</see>
		/// </summary>
		/// <param name="primaryKey">Первичный ключ объекта</param>
		/// <param name="apartment">В случае спользования апартамента объект будет создан в нем</param>
		public static PAYMENT_TYPE GetInstance(object primaryKey, GEst.Common.Apartment apartment = null)
		{
			if (apartment == null) { return (PAYMENT_TYPE)BaseObject.GetInstance(PAYMENT_TYPE._Entity, primaryKey); }
			return (PAYMENT_TYPE)apartment.GetInstance(PAYMENT_TYPE._Entity, primaryKey);
		}

		public static readonly StepString siaCode = new StepString(PAYMENT_TYPE.aCode);
		public static readonly StepString siaName = new StepString(PAYMENT_TYPE.aName);
		public static readonly StepString sichMarkType = new StepString(PAYMENT_TYPE.chMarkType);
		public static readonly StepString sipFinance = new StepString(PAYMENT_TYPE.pFinance);
		public static readonly StepString sipPaymentType = new StepString(PAYMENT_TYPE.pPaymentType);
		#region Константы для поля MarkType
		/// <summary>
		/// Constant names repeat their values. Compare MarkType against these rather than bare
		/// numbers.
		/// </summary>
		public static class _MarkType
		{
			public const int _1 = 1;
			public const int _2 = 2;
			public const int _3 = 3;
			public const int _4 = 4;
		}
		#endregion
	}
}
