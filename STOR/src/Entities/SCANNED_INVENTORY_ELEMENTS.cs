using System;
using System.Runtime.Serialization;

using GEst;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Expression;
using GEst.Description;

using EHR.Entities;

namespace STOR.Entities
{
	/// <summary>
	/// Отсканированные элементы инвентаризации
	/// </summary>
	[Serializable]
	public class SCANNED_INVENTORY_ELEMENTS : STORDataObject
	{
		#region Имена атрибутов
		/// <summary>
		/// These names are Fields keys and StepString sources, so they must stay identical to the
		/// entity's attribute names.
		/// </summary>
		public const string aScannedInventoryElementsID = "ScannedInventoryElementsID";
		public const string aSgtin = "Sgtin";
		public const string aBarcode = "Barcode";
		public const string aOrdinalNumber = "OrdinalNumber";
		public const string aAmount = "Amount";
		public const string aSpecifiedQuantity = "SpecifiedQuantity";
		/// <summary>
		/// Type is a choice field whose allowed values are the constants in _Type.
		/// </summary>
		public const string chType = "Type";
		#endregion Имена атрибутов

		#region Имена параметров связи
		public const string pRemains = "Remains";
		public const string pInventoryElements = "InventoryElements";
		public const string pSupplierContractAbr = "SupplierContractAbr";
		public const string pSupplierContract = "SupplierContract";
		public const string pSpecifiedPackageType = "SpecifiedPackageType";
		#endregion Имена параметров связи

		public new const string ObjectDescription = @"Отсканированные элементы инвентаризации";
		public new const string _Entity = "STOR.SCANNED_INVENTORY_ELEMENTS";
		public const string sigClassName = _Entity;
		#region Методы создания

		/// <summary>
		/// Конструктор класса SCANNED_INVENTORY_ELEMENTS
		/// </summary>
		/// <remarks>
		/// Предназначен для создания объекта "по умолчанию" для данного класса.
		/// </remarks>
		public SCANNED_INVENTORY_ELEMENTS() : base(_Entity)
		{
		}

		/// <summary>
		/// Конструктор класса SCANNED_INVENTORY_ELEMENTS для наследования
		/// </summary>
		/// <remarks>
		/// Если в конструкторах или остальных методах класса нужно обратиться к методам или полям класса, 
		/// нужно использовать этот конструктор, т.к. конструктор без параметров использует 
		/// virtual-методы, т.е. в конструкторе класса PART будут вызваны методы перегрузки для класса
		/// наследника, что может привести к неожиданным результатам
		/// </remarks>
		/// <param name="DataName">Имя класса</param>
		protected SCANNED_INVENTORY_ELEMENTS(string DataName) : base(DataName)
		{
		}
		
		/// <summary>
		/// Конструктор класса SCANNED_INVENTORY_ELEMENTS
		/// </summary>
		/// <remarks>
		/// Предназначен для создания сущности указанного класса из хранилища.
		/// Вызывается из функции <see cref="GetObject(pkValue)"/>.
		/// </remarks>
		/// <param name="od">Описание класса</param>
		/// <param name="apartment">Изолированная область памяти для создаваемого объекта</param>
		/// <param name="pkValue">Значение первичного ключа создаваемого объекта</param>
		protected SCANNED_INVENTORY_ELEMENTS(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue)
		{
		}		
			/// <summary>
		/// Конструктор класса SCANNED_INVENTORY_ELEMENTS
		/// </summary>
		/// <remarks>
		/// Предназначен для создания данного класса из потока
		/// </remarks>
		/// <param name="info">Поток, содержащий данные для инициализации создаваемого объекта</param>
		/// <param name="context">Контекст потока</param>
		protected SCANNED_INVENTORY_ELEMENTS(SerializationInfo info, StreamingContext context) : base(info, context){}
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			return new SCANNED_INVENTORY_ELEMENTS(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
			return new SCANNED_INVENTORY_ELEMENTS(DataName);
		}

		#endregion Методы создания

		#region Атрибуты
		/// <summary>
		/// Код отсканированного элемента инвентаризации
		/// </summary>
		public GuidField ScannedInventoryElementsID
		{
			get { return (GuidField)Fields[aScannedInventoryElementsID]; }
		}

		/// <summary>
		/// SGTIN
		/// </summary>
		public StringField Sgtin
		{
			get { return (StringField)Fields[aSgtin]; }
		}

		/// <summary>
		/// Штриход
		/// </summary>
		public StringField Barcode
		{
			get { return (StringField)Fields[aBarcode]; }
		}

		/// <summary>
		/// Порядковый номер
		/// </summary>
		public IntField OrdinalNumber
		{
			get { return (IntField)Fields[aOrdinalNumber]; }
		}

		/// <summary>
		/// Количество
		/// </summary>
		public DecimalField Amount
		{
			get { return (DecimalField)Fields[aAmount]; }
		}

		/// <summary>
		/// Указанное количество
		/// </summary>
		public DecimalField SpecifiedQuantity
		{
			get { return (DecimalField)Fields[aSpecifiedQuantity]; }
		}

		/// <summary>
		/// Тип отсканированного элемента инвентаризации
		/// </summary>
		public ChoiceField Type
		{
			get { return (ChoiceField)Fields[chType]; }
		}
		#endregion Атрибуты

		#region Связи
		
		/// <summary>
		/// Остаток
		/// </summary>
		public REMAINS Remains
		{
			get { return (REMAINS)Fields[pRemains].Value; }
			set { Fields[pRemains].Value = value; }			
		}
		
		/// <summary>
		/// Элемент инвентаризации
		/// </summary>
		public INVENTORY_ELEMENTS InventoryElements
		{
			get { return (INVENTORY_ELEMENTS)Fields[pInventoryElements].Value; }
			set { Fields[pInventoryElements].Value = value; }			
		}
		
		/// <summary>
		/// Согласованный вид поставщика
		/// </summary>
		public SUPPLIER_CONTRACT_ABR SupplierContractAbr
		{
			get { return (SUPPLIER_CONTRACT_ABR)Fields[pSupplierContractAbr].Value; }
			set { Fields[pSupplierContractAbr].Value = value; }			
		}
		
		/// <summary>
		/// Согласованные условия с поставщиком
		/// </summary>
		public SUPPLIER_CONTRACT SupplierContract
		{
			get { return (SUPPLIER_CONTRACT)Fields[pSupplierContract].Value; }
			set { Fields[pSupplierContract].Value = value; }			
		}
		
		/// <summary>
		/// Указанная форма выпуска
		/// </summary>
		public PHARM.Entities.PACKAGE_TYPE SpecifiedPackageType
		{
			get { return (PHARM.Entities.PACKAGE_TYPE)Fields[pSpecifiedPackageType].Value; }
			set { Fields[pSpecifiedPackageType].Value = value; }			
		}
		#endregion Связи

		/// <summary>
		/// A null apartment selects the global lookup, and the cast throws if _Entity maps to
		/// another class.
		/// </summary>
		public static new SCANNED_INVENTORY_ELEMENTS GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
				return (SCANNED_INVENTORY_ELEMENTS)GetInstance(_Entity, isNew);
			else
				return (SCANNED_INVENTORY_ELEMENTS)apartment.GetInstance(_Entity, isNew);
		}
				
		public new static SCANNED_INVENTORY_ELEMENTS GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
				return (SCANNED_INVENTORY_ELEMENTS)GetInstance(_Entity, primaryKey);
			else
				return (SCANNED_INVENTORY_ELEMENTS)apartment.GetInstance(_Entity, primaryKey);
		}
		
		protected override void Initialize()
		{
			base.Initialize();

			// Инициализация полей
			Barcode.Value = string.Empty;
		}
		#region Удобные для разработчика члены
		/// <summary>
		/// Only 0 and 1 are defined for Type, and nothing in this class branches on them.
		/// </summary>
		public static class _Type
		{
			public const int _0 = 0;
			public const int _1 = 1;
		}
		public static readonly StepString siaScannedInventoryElementsID = new StepString(aScannedInventoryElementsID);
		public static readonly StepString siaSgtin = new StepString(aSgtin);
		public static readonly StepString siaBarcode = new StepString(aBarcode);
		public static readonly StepString siaOrdinalNumber = new StepString(aOrdinalNumber);
		public static readonly StepString siaAmount = new StepString(aAmount);
		public static readonly StepString siaSpecifiedQuantity = new StepString(aSpecifiedQuantity);
		public static readonly StepString sichType = new StepString(chType);
		public static readonly StepString sipRemains = new StepString(pRemains);
		public static readonly StepString sipInventoryElements = new StepString(pInventoryElements);
		public static readonly StepString sipSupplierContractAbr = new StepString(pSupplierContractAbr);
		public static readonly StepString sipSupplierContract = new StepString(pSupplierContract);
		public static readonly StepString sipSpecifiedPackageType = new StepString(pSpecifiedPackageType);
		#endregion Удобные для разработчике члены

		public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
		{
			PathsCollection c = base.GetRequiredAttributes(context);
			// Under a ValidationContext, Amount is requested along with the BillOfGoods rate and
			// display name, reached through InventoryElements, because InternalValidate reads all
			// three.
			if (context is ValidationContext)
			{
				c.Add(siaAmount);
				c.Add(new Path(new ILexem[] { sipInventoryElements, INVENTORY_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaRate }));
				c.Add(new Path(new ILexem[] { sipInventoryElements, INVENTORY_ELEMENTS.sipBillOfGoods, BaseObject.SSDisplayName }));
			}
			return c;
		}

		/// <summary>
		/// Errors from the base are kept, and the checks below only add to the collection.
		/// </summary>
		protected override ValidateErrorsCollection InternalValidate(ValidationContext context)
		{
			ValidateErrorsCollection c = base.InternalValidate(context);

			// Any amount above 1 is rejected, while 1 itself and fractions of a unit pass this
			// check.
			if (!Amount.IsNull && Amount.Value > 1)
				c[this, aAmount] = "Количество не может быть больше 1!";

			// The split check runs only when the amount is set and the linked bill of goods has a
			// rate. Otherwise no split error is raised.
			if (!Amount.IsNull && InventoryElements != null && InventoryElements.BillOfGoods != null && !InventoryElements.BillOfGoods.Rate.IsNull)
			{
				// The cast truncates toward zero, so 1.25 gives 0.25 and whole numbers give 0. A
				// negative amount gives a negative remainder and skips the check.
				decimal fractional = Amount.Value - (int)Amount.Value;
				if (fractional > 0.0m)
				{
					// A fractional amount needs a rate other than 0 or 1 and must be a whole
					// multiple of 1/Rate. Because || short-circuits, the division never runs when
					// Rate is 0. With Rate 4 the step is 0.25, so 0.5 % 0.25 = 0 passes and 0.3 %
					// 0.25 = 0.05 fails.
					if (InventoryElements.BillOfGoods.Rate.Value == 0  ||
						InventoryElements.BillOfGoods.Rate.Value == 1  ||
						fractional % ((decimal)1 / InventoryElements.BillOfGoods.Rate.Value) != 0)
						c[this, siaAmount] = string.Format("Указанное количество({0}), для препарата '{1}', не соответствует коэффициенту дробления({2})!",
							Amount.Value,
							InventoryElements.BillOfGoods.DisplayName,
							InventoryElements.BillOfGoods.Rate.Value);
				}
			}

			return c;
		}
	}
}
