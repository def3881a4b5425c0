/*
 * Represents one line of a supplier contract: amount, price, sum, lot and ordinal numbers, a VAT
 * choice, and references to the contract, the package type, the goods name and a funding-source
 * record. New objects get VAT code 1 in Initialize. GetRequiredAttributes names the paths that
 * GetStyle and InternalValidate read: in style contexts the row is coloured by its Balance value,
 * and in validation the row's funding source must be set and must agree with the one already on
 * its contract. The static GetPathsCollection and GetCriteria build a set of paths to fetch and a
 * filter that limits rows to contracts linked to the locally configured storage or to none.
 */
using System;
using System.Runtime.Serialization;
using GEst;
using GEst.Common;
using GEst.Common.Attributes;
using GEst.Common.Fields;
using GEst.Description;
using GEst.Expression;
using PHARM.Entities;

namespace STOR.Entities
{
    /// <summary>
    /// Элементы договора
    /// </summary>
    [Serializable]
    public class CONTRACT_ELEMENTS : STORDataObject
    {
        /// <summary>
        /// Integer codes stored in the VAT choice field; Initialize sets new rows to 1.
        /// </summary>
        public static class _VAT
        {
            public const int _0 = 0;
            public const int _1 = 1;
            public const int _2 = 2;
            public const int _3 = 3;
        }
        /// <summary>Идентификатор (первичный ключ)</summary>
        public const string aContractElementsID = "ContractElementsID";
        /// <summary>Количество</summary>
        public const string aAmount = "Amount";
        /// <summary>Цена</summary>
        public const string aPrice = "Price";
        /// <summary>Сумма</summary>
        public const string aSum = "Sum";
        /// <summary>Номер партии</summary>
        public const string aLotNumber = "LotNumber";
        /// <summary>ПоступилоТоваров</summary>
        public const string aComeGoods = "ComeGoods";
        /// <summary>Возврат</summary>
        public const string aReturn = "Return";
        /// <summary>Остаток по количеству</summary>
        public const string aBalance = "Balance";
        /// <summary>Порядковый номер</summary>
        public const string aOrdinalNumber = "OrdinalNumber";
        /// <summary>Ставка НДС</summary>
        public const string chVAT = "VAT";
        /// <summary>Договор поставщика</summary>
        public const string pSupplierContract = "SupplierContract";
        /// <summary>Упаковка</summary>
        public const string pPackageType = "PackageType";
        /// <summary>Наименование товара</summary>
        public const string pBillOfGoods = "BillOfGoods";
        /// <summary>Подфилтр, заполняемый данными из раздела непосредственно источника финансирования документа(SupplierContract) в строке невыполненной заявки</summary>
        public const string pSupplierContractAbr = "SupplierContractAbr";

        /// <summary>
        /// Постоянное описание(Формальное представление) объекта отображения
        /// </summary>
        public const string ObjectDescription = "Элементы договора";

        /// <summary>
        /// Имя сущности для данного объекта
        /// </summary>
        public const string _Entity = "STOR.CONTRACT_ELEMENTS";
        /// <summary>
        /// Both aliases equal _Entity, so sigClassName, _DataName and _Entity all give
        /// "STOR.CONTRACT_ELEMENTS".
        /// </summary>
        public const string sigClassName = _Entity;
        public const string _DataName = _Entity;

        #region Конструкторы

        /// <summary>
        /// Конструктор для создания нового объекта "CONTRACT_ELEMENTS" с описанием по умолчанию
        /// </summary>
        public CONTRACT_ELEMENTS()
            : base("STOR.CONTRACT_ELEMENTS")
        {}

        /// <summary>
        /// Конструктор для создания нового объекта с описанием CONTRACT_ELEMENTS
        /// </summary>
        /// <param name="DataName">Имя создаваемы объект</param>
        protected CONTRACT_ELEMENTS(string DataName)
            : base(DataName)
        { }

        /// <summary>
        /// Конструктор для создания объекта по описанию
        /// </summary>
        /// <param name="od">Описание</param>
        /// <param name="apartment">Контекст хранения объекта</param>
        /// <param name="pkValue">Значение ключа объекта</param>
        protected CONTRACT_ELEMENTS(IObjectDescription od, Apartment apartment, object pkValue)
            : base(od, apartment, pkValue)
        { }

        /// <summary>
        /// Специальный конструктор для сериализации объекта
        /// </summary>
        protected CONTRACT_ELEMENTS(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        #endregion

        /// <summary>
        /// Создать объект той же фактической сущности
        /// </summary>
        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
        {
            // Lets the base class create objects of this exact type from a description, apartment
            // and key.
            return new CONTRACT_ELEMENTS(od, apartment, pkValue);
        }

        /// <summary>
        /// Создать объект той же фактической сущности
        /// </summary>
        protected override BaseObject KernelGetObject()
        {
            // Reuses the current DataName so the new object keeps the same entity name.
            return new CONTRACT_ELEMENTS(DataName);
        }

        #region Поля

        /// <summary>Идентификатор (первичный ключ)</summary>
        public GuidField ContractElementsID
        {
            get { return (GuidField)Fields[aContractElementsID]; }
        }
        /// <summary>Количество</summary>
        public DecimalField Amount
        {
            get { return (DecimalField)Fields[aAmount]; }
        }
        /// <summary>Цена</summary>
        public DecimalField Price
        {
            get { return (DecimalField)Fields[aPrice]; }
        }
        /// <summary>Сумма</summary>
        public DecimalField Sum
        {
            get { return (DecimalField)Fields[aSum]; }
        }
        /// <summary>Номер партии</summary>
        public IntField LotNumber
        {
            get { return (IntField)Fields[aLotNumber]; }
        }
        /// <summary>Порядковый номер</summary>
        public IntField OrdinalNumber
        {
            get { return (IntField)Fields[aOrdinalNumber]; }
        }
        /// <summary>Ставка НДС</summary>
        public ChoiceField VAT
        {
            get { return (ChoiceField)Fields[chVAT]; }
        }
        /// <summary>Договор поставщика</summary>
        public SUPPLIER_CONTRACT SupplierContract
        {
            // Both GetStyle and InternalValidate dereference this reference without a null check
            // of their own.
            get { return (SUPPLIER_CONTRACT)Fields[pSupplierContract].Value; }
			set { Fields[pSupplierContract].Value = value; }
        }
        /// <summary>Упаковка</summary>
        public PACKAGE_TYPE PackageType
        {
            get { return (PACKAGE_TYPE)Fields[pPackageType].Value; }
			set { Fields[pPackageType].Value = value; }
        }
        /// <summary>Наименование товара</summary>
        public BILL_OF_GOODS BillOfGoods
        {
            get { return (BILL_OF_GOODS)Fields[pBillOfGoods].Value; }
			set { Fields[pBillOfGoods].Value = value; }
        }
        /// <summary>Подфилтр, заполняемый данными из раздела непосредственно источника финансирования документа(SupplierContract) в строке невыполненной заявки</summary>
        public SUPPLIER_CONTRACT_ABR SupplierContractAbr
        {
            // InternalValidate requires this to be set and, when the contract also has a funding
            // source, to equal it.
            get { return (SUPPLIER_CONTRACT_ABR)Fields[pSupplierContractAbr].Value; }
			set { Fields[pSupplierContractAbr].Value = value; }
        }

        #endregion

        #region Для выборки

        /// <summary>
        /// ComeGoods, Return and Balance have step names but no typed property; Balance is read
        /// only through GetAttribute(siaBalance) in GetStyle.
        /// </summary>
        public static readonly StepString siaContractElementsID = new StepString("ContractElementsID");
        public static readonly StepString siaAmount = new StepString("Amount");
        public static readonly StepString siaPrice = new StepString("Price");
        public static readonly StepString siaSum = new StepString("Sum");
        public static readonly StepString siaLotNumber = new StepString("LotNumber");
        public static readonly StepString siaComeGoods = new StepString("ComeGoods");
        public static readonly StepString siaReturn = new StepString("Return");
        public static readonly StepString siaBalance = new StepString("Balance");
        public static readonly StepString siaOrdinalNumber = new StepString("OrdinalNumber");
        public static readonly StepString sichVAT = new StepString("VAT");
        public static readonly StepString sipSupplierContract = new StepString("SupplierContract");
        public static readonly StepString sipPackageType = new StepString("PackageType");
        public static readonly StepString sipBillOfGoods = new StepString("BillOfGoods");
        public static readonly StepString sipSupplierContractAbr = new StepString("SupplierContractAbr");

        #endregion


        #region Статистические методы

        /// <summary>Статический метод для создания объекта</summary>
        public static CONTRACT_ELEMENTS GetInstance(bool isNew = true, Apartment apartment = null)
        {
            // With no apartment the default BaseObject store is used, otherwise the given
            // apartment. A bool argument selects this overload, any other value the primary-key
            // one.
            return apartment == null ?  
                (CONTRACT_ELEMENTS)BaseObject.GetInstance(_Entity, isNew) :
                (CONTRACT_ELEMENTS)apartment.GetInstance(_Entity, isNew);
        }

        /// <summary>Статический метод для создания объекта</summary>
        public static CONTRACT_ELEMENTS GetInstance(object primaryKey, Apartment apartment = null)
        {
            return apartment == null ?  
                (CONTRACT_ELEMENTS)BaseObject.GetInstance(_Entity, primaryKey) :
                (CONTRACT_ELEMENTS)apartment.GetInstance(_Entity, primaryKey);
        }

        #endregion
        /// <summary>
        /// base.Initialize runs first, so the VAT default of 1 set afterwards replaces any value
        /// set by the base class.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            VAT.Value = 1;
        }

        public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
        {
            // Base paths are kept and extended per context; other context types get only the base
            // set.
            PathsCollection paths = base.GetRequiredAttributes(context);
            if (context is StyleContext)
            {
                // Balance and the contract reference are the values GetStyle reads to decide the
                // colour.
                paths.Add(siaBalance);
                paths.Add(sipSupplierContract);
            }
            else if (context is ValidationContext)
            {
                // Validation compares the row's funding source with the contract's, so the path
                // through SupplierContract to its SupplierContractAbr is needed as well as the
                // row's own reference; VAT is requested too.
                paths.Add(new Path(sipSupplierContract, SUPPLIER_CONTRACT.sipSupplierContractAbr));
                paths.Add(new Path( sipSupplierContractAbr));
                paths.Add(new Path(sichVAT));
            }
            return paths;
        }

        public override string GetStyle(string styleType, string context)
        {
            // Colour is given only for "COLOR_TYPE", and only when neither this row nor its
            // contract is new and Balance has a value; otherwise the result is null.
            if (styleType == "COLOR_TYPE")
            {
                if(!SupplierContract.IsNew && !IsNew)
                if(GetAttribute(siaBalance) != null)
                {
                    // Example: Balance 0 gives "GREEN", Balance -2 gives "RED", Balance 5 gives no
                    // colour and falls through to null.
                    Decimal balance = (Decimal)GetAttribute(siaBalance);
                    if(balance == 0)
                        return "GREEN";
                    else if(balance < 0)
                        return "RED";
                }
            }
            // Returns null instead of calling base.GetStyle, so this class yields no style for
            // other style types or uncoloured rows.
            return null;
        }
        protected override ValidateErrorsCollection InternalValidate(ValidationContext context)
        {
            // Errors found here are added to those already reported by the base validation.
            ValidateErrorsCollection result = base.InternalValidate(context);
            // A conflict needs both funding sources set and unequal under BaseObject.Equals.
            // Example: row source A and contract source B give the conflict message; a contract
            // with no source accepts any row source; a row with no source gets the required-field
            // message.
            if(SupplierContractAbr != null && SupplierContract.SupplierContractAbr != null && !BaseObject.Equals(SupplierContractAbr, SupplierContract.SupplierContractAbr))
            {
                // The error is keyed to this row and the sipSupplierContractAbr path, so it
                // belongs to the funding-source field.
                result[this, sipSupplierContractAbr] =  "В договоре уже пред заполнен источник финансирования!";
            }
            else if(SupplierContractAbr == null)
                result[this, sipSupplierContractAbr] =  "Обязательное поле";

            return result;
        }
        public static PathsCollection GetPathsCollection()
        {
            // Collects the attributes fetched together with a contract line: package type, price,
            // VAT, both funding-source references and the contract.
            PathsCollection result = new PathsCollection();
            result.Add(new Path(sipPackageType));
            result.Add(new Path(siaPrice));
            result.Add(new Path(sichVAT));
            result.Add(new Path(sipSupplierContractAbr));
            result.Add(new Path(sipSupplierContract));

            // The goods paths from BILL_OF_GOODS are nested under the BillOfGoods step, so they
            // are resolved relative to that reference rather than to this row.
            result.GetCollection(new Path(sipBillOfGoods)).Add(BILL_OF_GOODS.GetPathsCollection());
            return result;
        }
        public static Criteria GetCriteria()
        {
            Criteria criteria = new Criteria();
            // With a local storage set, a row passes when its contract either has a storage link
            // to that storage or has no storage links at all. Example: a contract linked only to
            // another storage is excluded. Without a local storage, ContractElementsID is compared
            // with a null constant instead.
            if(LocalConfiguration.Storage != null)
            {
                Criteria subCriteria = new Criteria(ConditionType.OR);
                // The condition inside the child-exists test compares each link's Storage with the
                // configured local storage.
                CriterionChildExists childExists = new CriterionChildExists();
                childExists.Path = new Path(sipSupplierContract, SUPPLIER_CONTRACT.sicContractStorageLinks);
                childExists.EntityName = CONTRACT_STORAGE_LINK._Entity;
			    childExists.Condition = new Criterion(new Path(CONTRACT_STORAGE_LINK.sipStorage), new BaseObjectOperand(LocalConfiguration.Storage));
			    subCriteria.Add(childExists);
                childExists = new CriterionChildExists();
                // Not with no condition means the contract has no CONTRACT_STORAGE_LINK children
                // of any kind.
                childExists.Not = true;
                childExists.Path = new Path(sipSupplierContract, SUPPLIER_CONTRACT.sicContractStorageLinks);
                childExists.EntityName = CONTRACT_STORAGE_LINK._Entity;
			    subCriteria.Add(childExists);
                // The two tests are joined by OR inside subCriteria and added to the outer
                // criteria as one condition.
                criteria.Add(subCriteria);
            }
            else
                criteria.Add(new Criterion(new Path(siaContractElementsID), new ConstOperand(null)));
            return criteria;
        }
    }
}
