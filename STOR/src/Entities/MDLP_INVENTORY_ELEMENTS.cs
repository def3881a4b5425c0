using System;
using System.Runtime.Serialization;
using GEst.Description;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Expression;

namespace STOR.Entities
{
	/// <summary>
	/// One stock row of an MDLP stock-check document (MDLP_INVENTORY_DOCUMENT.MdlpInventoryElementss)
	/// with what the public SGTIN register answered for its code: found or not (Status), the
	/// owner, the withdrawn part, the register status (MdlpStatus) and the whole answer as JSON.
	/// </summary>
	[Serializable]
	public class MDLP_INVENTORY_ELEMENTS : STORDataObject
	{
		public const string aMdlpInventoryElementsID = "MdlpInventoryElementsID"; // ИД элемента
		public const string aOwner = "Owner"; // Хозяин товара
		public const string aTotalWithdrawalPart = "TotalWithdrawalPart"; // Списанная часть
		public const string aProductName = "ProductName"; // Наименование
		public const string aJson = "Json"; // Полученная информация

		public const string chStatus = "Status"; // Статус
		public const string chMdlpStatus = "MdlpStatus"; // Статус в МДЛП

		public const string pMdlpInventoryDocument = "MdlpInventoryDocument"; // Документ инвентаризации МДЛП
		public const string pRemains = "Remains"; // Остатки на складе

		public const string ObjectDescription = "Элемент документа инвентаризации в МДЛП";

		public const string _Entity = "STOR.MDLP_INVENTORY_ELEMENTS";

		public MDLP_INVENTORY_ELEMENTS()
			: base(_Entity)
		{
		}

		protected MDLP_INVENTORY_ELEMENTS(string DataName)
			: base(DataName)
		{
		}

		protected MDLP_INVENTORY_ELEMENTS(IObjectDescription od, Apartment apartment, object pkValue)
			: base(od, apartment, pkValue)
		{
		}

		protected MDLP_INVENTORY_ELEMENTS(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment,
			object pkValue)
		{
			return new MDLP_INVENTORY_ELEMENTS(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
			return new MDLP_INVENTORY_ELEMENTS(DataName);
		}

		/// <summary>
		/// The register's branch_id: the place of business the pack is registered at.
		/// </summary>
		public StringField Owner => (StringField)Fields[aOwner];
		/// <summary>
		/// The register's total_sold_part as it writes it: "1" when the pack is fully withdrawn.
		/// </summary>
		public StringField TotalWithdrawalPart => (StringField)Fields[aTotalWithdrawalPart];
		public StringField ProductName => (StringField)Fields[aProductName];
		public StringField Json => (StringField)Fields[aJson];

		/// <summary>
		/// Values: <see cref="_Status"/>; empty until the code has been looked up.
		/// </summary>
		public ChoiceField Status => (ChoiceField)Fields[chStatus];
		/// <summary>
		/// Values: <see cref="_MdlpStatus"/>, set from the register's status by Get_MdlpStatus.
		/// </summary>
		public ChoiceField MdlpStatus => (ChoiceField)Fields[chMdlpStatus];

		public MDLP_INVENTORY_DOCUMENT MdlpInventoryDocument { get => (MDLP_INVENTORY_DOCUMENT)Fields[pMdlpInventoryDocument].Value; set => Fields[pMdlpInventoryDocument].Value = value; }
		public REMAINS Remains { get => (REMAINS)Fields[pRemains].Value; set => Fields[pRemains].Value = value; }

		public static MDLP_INVENTORY_ELEMENTS GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (MDLP_INVENTORY_ELEMENTS)BaseObject.GetInstance(_Entity, isNew);
			}
			return (MDLP_INVENTORY_ELEMENTS)apartment.GetInstance(_Entity, isNew);
		}

		public static MDLP_INVENTORY_ELEMENTS GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (MDLP_INVENTORY_ELEMENTS)BaseObject.GetInstance(_Entity, primaryKey);
			}
			return (MDLP_INVENTORY_ELEMENTS)apartment.GetInstance(_Entity, primaryKey);
		}

		/// <summary>
		/// The MdlpStatus code of a status text of the public SGTIN register. The comparison
		/// ignores case; an empty or unknown status gives _0 (other), so a new register status
		/// does not break the check.
		/// </summary>
		public static int Get_MdlpStatus(string status)
		{
			switch ((status ?? string.Empty).Trim().ToLowerInvariant())
			{
				case "in_circulation":
					return _MdlpStatus._1;
				case "paused_circulation":
					return _MdlpStatus._2;
				case "moved_for_disposal":
					return _MdlpStatus._3;
				case "disposed":
					return _MdlpStatus._4;
				case "out_of_circulation":
					return _MdlpStatus._5;
				case "marked":
					return _MdlpStatus._6;
				case "expired":
					return _MdlpStatus._7;
				default:
					return _MdlpStatus._0;
			}
		}

		public static readonly StepString siaMdlpInventoryElementsID = new StepString(aMdlpInventoryElementsID);
		public static readonly StepString siaOwner = new StepString(aOwner);
		public static readonly StepString siaTotalWithdrawalPart = new StepString(aTotalWithdrawalPart);
		public static readonly StepString siaProductName = new StepString(aProductName);
		public static readonly StepString siaJson = new StepString(aJson);

		public static readonly StepString sichStatus = new StepString(chStatus);
		public static readonly StepString sichMdlpStatus = new StepString(chMdlpStatus);

		public static readonly StepString sipMdlpInventoryDocument = new StepString(pMdlpInventoryDocument);
		public static readonly StepString sipRemains = new StepString(pRemains);

		/// <summary>
		/// Codes held by Status: whether the register found the code.
		/// </summary>
		public static class _Status
		{
			public const int _0 = 0; // Найден в реестре
			public const int _1 = 1; // Не найден в реестре
		}

		/// <summary>
		/// Codes held by MdlpStatus, one per status of the public SGTIN register.
		/// </summary>
		public static class _MdlpStatus
		{
			public const int _0 = 0; // Прочий
			public const int _1 = 1; // В обороте
			public const int _2 = 2; // Оборот приостановлен
			public const int _3 = 3; // Передан на уничтожение
			public const int _4 = 4; // Уничтожен
			public const int _5 = 5; // Выбыл из оборота
			public const int _6 = 6; // Маркирован, не введен в оборот
			public const int _7 = 7; // Истек срок годности
		}
	}
}
