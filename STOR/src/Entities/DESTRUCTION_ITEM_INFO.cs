using System;
using System.Runtime.Serialization;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Description;
using GEst.Expression;

namespace STOR.Entities
{
	/// <summary>
	/// Дополнительные реквизиты для уничтожения: the destruction data of one line of a
	/// destruction invoice (INVOICE_ITEM.DestructionItemInfo), sent in the MDLP destruction
	/// document as reason_for_destruction, destruction_type and decision.
	/// </summary>
	[Serializable]
	public class DESTRUCTION_ITEM_INFO : STORDataObject
	{
		public const string aDestructionItemInfoID = @"DestructionItemInfoID";
		/// <summary>
		/// Реквизиты решения Росздравнадзора: filled only for DestructionType 2.
		/// </summary>
		public const string aRoszdravDecision = @"RoszdravDecision";
		public const string chDestructionType = @"DestructionType";
		public const string chDestructionReason = @"DestructionReason";
		public const string pInvoiceItem = @"InvoiceItem";

		public const string ObjectDescription = @"Дополнительные реквизиты для уничтожения";
		public const string _Entity = "STOR.DESTRUCTION_ITEM_INFO";
		public DESTRUCTION_ITEM_INFO() : base(_Entity) { }
		protected DESTRUCTION_ITEM_INFO(string DataName) : base(DataName) { }
		protected DESTRUCTION_ITEM_INFO(IObjectDescription od, GEst.Common.Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
		protected DESTRUCTION_ITEM_INFO(SerializationInfo info, StreamingContext context) : base(info, context) { }

		protected override BaseObject KernelGetObject(IObjectDescription od, GEst.Common.Apartment apartment, object pkValue) { return new DESTRUCTION_ITEM_INFO(od, apartment, pkValue); }
		protected override BaseObject KernelGetObject() { return new DESTRUCTION_ITEM_INFO(this.DataName); }

		///<summary>
		///Реквизиты решения Росздравнадзора
		///</summary>
		public StringField RoszdravDecision
		{
			get { return (StringField)this.Fields[aRoszdravDecision]; }
		}
		///<summary>
		///Основание уничтожения, values of <see cref="_DestructionType"/>
		///</summary>
		public ChoiceField DestructionType
		{
			get { return (ChoiceField)this.Fields[chDestructionType]; }
		}
		///<summary>
		///Причина уничтожения, values of <see cref="_DestructionReason"/>
		///</summary>
		public ChoiceField DestructionReason
		{
			get { return (ChoiceField)this.Fields[chDestructionReason]; }
		}
		///<summary>
		///Элемент накладной уничтожения
		///</summary>
		public INVOICE_ITEM InvoiceItem
		{
			get { return (INVOICE_ITEM)Fields[pInvoiceItem].Value; }
			set { Fields[pInvoiceItem].Value = value; }
		}

		public static DESTRUCTION_ITEM_INFO GetInstance(bool isNew = true, GEst.Common.Apartment apartment = null)
		{
			if (apartment == null) { return (DESTRUCTION_ITEM_INFO)BaseObject.GetInstance(DESTRUCTION_ITEM_INFO._Entity, isNew); }
			return (DESTRUCTION_ITEM_INFO)apartment.GetInstance(DESTRUCTION_ITEM_INFO._Entity, isNew);
		}
		public static DESTRUCTION_ITEM_INFO GetInstance(object primaryKey, GEst.Common.Apartment apartment = null)
		{
			if (apartment == null) { return (DESTRUCTION_ITEM_INFO)BaseObject.GetInstance(DESTRUCTION_ITEM_INFO._Entity, primaryKey); }
			return (DESTRUCTION_ITEM_INFO)apartment.GetInstance(DESTRUCTION_ITEM_INFO._Entity, primaryKey);
		}

		public static readonly StepString siaDestructionItemInfoID = new StepString(DESTRUCTION_ITEM_INFO.aDestructionItemInfoID);
		public static readonly StepString siaRoszdravDecision = new StepString(DESTRUCTION_ITEM_INFO.aRoszdravDecision);
		public static readonly StepString sichDestructionType = new StepString(DESTRUCTION_ITEM_INFO.chDestructionType);
		public static readonly StepString sichDestructionReason = new StepString(DESTRUCTION_ITEM_INFO.chDestructionReason);
		public static readonly StepString sipInvoiceItem = new StepString(DESTRUCTION_ITEM_INFO.pInvoiceItem);

		/// <summary>
		/// Основание уничтожения (MDLP destruction_type). Only _2 needs RoszdravDecision; the
		/// line form and INVOICE_ITEM's validation rely on that code.
		/// </summary>
		public static class _DestructionType
		{
			public const int _1 = 1; // Решение собственника
			public const int _2 = 2; // Решение Росздравнадзора
			public const int _3 = 3; // Решение суда
		}

		/// <summary>
		/// Причина уничтожения (MDLP reason_for_destruction).
		/// </summary>
		public static class _DestructionReason
		{
			public const int _1 = 1; // Истечение срока годности
			public const int _2 = 2; // Недоброкачественное ЛП
			public const int _3 = 3; // Фальсифицированное ЛП
			public const int _4 = 4; // Контрафактное ЛП
			public const int _5 = 5; // Иное
		}
	}
}
