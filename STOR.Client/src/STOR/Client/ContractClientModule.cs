/*
 * Registers the contract list and three dictionary list commands, answers completed open-form and
 * create processes for those entities with the matching forms, and builds query criteria for
 * choosing contracts and contract elements. InitializeModule stores the feature flag in a static
 * field that Notify later reads to decide whether dictionary forms open read-only. GetNotifyKeys
 * routes the open-form and create processes to Notify, which acts only at the Completed stage.
 * GetFilter needs the StorageClientModule component info, which is why GetReferences declares that
 * module; InitializeModule also uses GetFilter as the hidden filter of the contract list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GEst;
using GEst.Common.UI;
using VCLib;
using VCLib.Common;
using GEst.Common;
using GEst.Expression;
using GEst.Client.UI;
using STOR.Entities;
using GEst.Client.ClientModules;
using GEst.UI.Common;
using GEst.Processes.UI;
using VCLib.WinForms.Controls;
using PHARM.Entities;

namespace STOR.Client {
	/// <summary>
	/// клиентский модуль ведения справочников поставщиков
	/// </summary>
	internal class ContractClientModule : VCLib.Client.ClientModuleBase {
		
		/// <summary>
		/// Identifies the module to ClientModulesProcessor; IsLoaded checks by this key.
		/// </summary>
		public static ComponentKey Key = new ComponentKey("STOR","ContractClientModule");
		/// <summary>
		/// Written into every list opened from InitializeModule; Notify only opens forms when the
		/// process Context parameter equals this value, so open-form processes carrying another
		/// context are left to other modules.
		/// </summary>
		public const string ContractContext = "Contract";
		
		// редактировать справочники с спецкоде входа
		public static bool EditStorDictionary;

		/// <summary>
		/// инициализация клиентского модуля
		/// </summary>
		public override void InitializeModule(CommandCollection commands,Hashtable features) {
			// True whenever the feature key is present with any non-null value. The field is
			// static and stays false until this runs, so until then the abbreviation, payment type
			// and group forms open read-only.
			EditStorDictionary = features["EditStorDictionary"] != null;
			// список контрактов
			CommandCollection commandCollection = commands.GetCollection("Складской учет");
			StandardListFormParameters parameters = new StandardListFormParameters();
			parameters.Caption = "Договоры";
			parameters.Entity = SUPPLIER_CONTRACT._DataName;
			// All optional arguments are null and addAgreement is false, so the list is restricted
			// to plain supplier contracts, not supplementary agreements, that either have no
			// storage links or have a link matching the StorageClientModule storage filter; no
			// type, payment, bill or abbreviation condition is added.
			parameters.HiddenFilterLexem = ContractClientModule.GetFilter(this,null,null,null,null,false);
			// The two criteria below are joined by Or: a contract is preferred when it has no end
			// date, or when its end date's year is at least the current year from
			// LocalConfiguration. A contract that ended last year is dropped by default, while one
			// ending in December of this year stays.
			Criteria preferedFilterLexem = new Criteria(ConditionType.Or);
			preferedFilterLexem.Add(new Criterion(new Path(SUPPLIER_CONTRACT.siaEndDate),new ConstOperand(null)));
			preferedFilterLexem.Add(new Criterion(new DatePart(VCLib.SDProcessing.DatePartEnum.Year,SUPPLIER_CONTRACT.siaEndDate),new ConstOperand(LocalConfiguration.GetDateTime().Year),CriterionOperator.GreaterOrEqual));
			parameters.PreferedFilterLexem = preferedFilterLexem;
			parameters.Context = ContractClientModule.ContractContext;
			commandCollection.Add(RootCommand.CreateForAction(ProcessCommand.CreateOpenListCommand(parameters)));
			
			// раздел Справочники
			CommandCollection commandCollectionDict = commands.GetCollection("Справочники");
			
			// справочник виды оплаты
			commandCollection = commandCollectionDict.GetCollection("Виды оплаты");
			// Goes into the "Виды оплаты" sub-collection; the variable is not reassigned
			// afterwards, so the abbreviation and grouping commands below are added to the same
			// sub-collection.
			parameters = new StandardListFormParameters();
			parameters.Caption = "Источники финансирования";
			parameters.Entity = PAYMENT_TYPE._DataName;
			parameters.Context = ContractClientModule.ContractContext;
			commandCollection.Add(RootCommand.CreateForAction(ProcessCommand.CreateOpenListCommand(parameters)));

			// аббревиатура договора
			parameters = new StandardListFormParameters();
			parameters.Caption = "Аббревиатура договора";
			parameters.Entity = SUPPLIER_CONTRACT_ABR._DataName;
			parameters.Context = ContractClientModule.ContractContext;
			commandCollection.Add(RootCommand.CreateForAction(ProcessCommand.CreateOpenListCommand(parameters)));

			// группировка договоров
			parameters = new StandardListFormParameters();
			parameters.Caption = "Группировка договоров";
			parameters.Entity = SUPPLIER_CONTRACT_GROUP._DataName;
			parameters.Context = ContractClientModule.ContractContext;
			commandCollection.Add(RootCommand.CreateForAction(ProcessCommand.CreateOpenListCommand(parameters)));
		}
		
		
		
		/// <summary>
		/// список объектов, при изменении которых данный модуль должен быть уведомлен
		/// </summary>
		public override List<ProcessKey> GetNotifyKeys() {
			// Adds open-form keys for the five contract entities, plus a create key that matches
			// any object.
			List<ProcessKey> ret = base.GetNotifyKeys();

			ret.Add(new ProcessKey("COMMAND_OPEN_FORM",SUPPLIER_CONTRACT._DataName));
			ret.Add(new ProcessKey("COMMAND_OPEN_FORM",CONTRACT_ELEMENTS._DataName));
			ret.Add(new ProcessKey("COMMAND_OPEN_FORM",SUPPLIER_CONTRACT_ABR._DataName));
			ret.Add(new ProcessKey("COMMAND_OPEN_FORM",PAYMENT_TYPE._DataName));
			ret.Add(new ProcessKey("COMMAND_OPEN_FORM",SUPPLIER_CONTRACT_GROUP._DataName));
			
			// A null object matches create processes for any entity; Notify then narrows them by
			// comparing the process object with the abbreviation and group data names.
			ret.Add(new ProcessKey("COMMAND_CREATE",null));
			return ret;
		}

		
		/// <summary>
		/// список процессов, выполнение которых должен обрабатывать клиентский модуль
		/// </summary>
		public override List<ProcessKey> GetProcessKeys() {
			// Same open-form keys as GetNotifyKeys, without the create key.
			List<ProcessKey> ret = base.GetProcessKeys();
			ret.Add(new ProcessKey("COMMAND_OPEN_FORM", SUPPLIER_CONTRACT._DataName));
			ret.Add(new ProcessKey("COMMAND_OPEN_FORM",CONTRACT_ELEMENTS._DataName));
			ret.Add(new ProcessKey("COMMAND_OPEN_FORM",SUPPLIER_CONTRACT_ABR._DataName));
			ret.Add(new ProcessKey("COMMAND_OPEN_FORM",PAYMENT_TYPE._DataName));
			ret.Add(new ProcessKey("COMMAND_OPEN_FORM",SUPPLIER_CONTRACT_GROUP._DataName));

			return ret;
		}
		
		
		/// <summary>
		/// метод получения списка модулей, от которых зависит текущий
		/// </summary>
		public override IList<ComponentKey> GetReferences() {
			IList<ComponentKey> ret = base.GetReferences();
			// GetFilter reads StorageClientModule component info, so that module must be known to
			// this one.
			ret.Add(StorageClientModule.Key);
			return ret;
		}
		
		
		/// <summary>
		/// модуль загружен?
		/// </summary>
		static public bool IsLoaded() {
			return ClientModulesProcessor.IsModuleLoaded(ContractClientModule.Key);
		}
		
		
		/// <summary>
		/// метод обработки процессов
		/// </summary>
		public override void Notify(NotifyStage stage,Process process,ProcessOutput processOutput) {
			// Earlier stages are ignored; the object and context are read only once the process
			// has completed.
			if (stage == NotifyStage.Completed) {
				// если открытие формы - процесс модуля
				string v_context = process.GetParameter("Context") as string;
				// Becomes null when the process object is not a BaseObject, as for create commands
				// that carry a data name string, so the open-form branch is skipped.
				BaseObject baseObject = process.Object as BaseObject;
				if (baseObject != null && process.Name == "COMMAND_OPEN_FORM" && v_context == ContractClientModule.ContractContext) {
					// клиентский процесс
					process.SendOnServer = false;
					IForm form = null;
					// No branch sets this, so every form is opened non-modally by this method.
					bool forceModal = false;
					// если запись новая - пробрасываем диалоговое окно
					switch (baseObject.DataName) {
						case SUPPLIER_CONTRACT._DataName :
						case SUPPLEMENTARY_AGREEMENT._DataName : 
							form = new SupplierContractForm();
							break;
						case CONTRACT_ELEMENTS._DataName :
							CONTRACT_ELEMENTS contractElements = (CONTRACT_ELEMENTS)baseObject;
							// The path from the element to its contract's abbreviation is fetched
							// first so that SupplierContract.SupplierContractAbr can be read
							// below.
							contractElements.FetchAttributes = new PathsCollection(new Path(CONTRACT_ELEMENTS.sipSupplierContract,SUPPLIER_CONTRACT.sipSupplierContractAbr));
							contractElements.Fetch(false);
							// Only a new element without its own abbreviation inherits the one
							// from its contract; existing elements and explicitly set values are
							// kept.
							if (contractElements.IsNew && contractElements.SupplierContractAbr == null) {
								contractElements.SupplierContractAbr = contractElements.SupplierContract.SupplierContractAbr;
							}
							form = new ContractElementsForm();
							break;
						case SUPPLIER_CONTRACT_ABR._DataName :
							form = new SupplierContractAbrForm();
							// These dictionary forms open read-only unless EditStorDictionary is set.
							form.ForceReadOnly = !ContractClientModule.EditStorDictionary;
							break;
						case PAYMENT_TYPE._DataName :
							form = new PaymentTypeForm();
							form.ForceReadOnly = !ContractClientModule.EditStorDictionary;
							break;
						case SUPPLIER_CONTRACT_GROUP._DataName :
							form = new SupplierContractGroupForm();
							form.ForceReadOnly = !ContractClientModule.EditStorDictionary;
							break;
					}
					if (form != null) {
						// The form receives the entity and this module as schema component, and
						// its open process is added as a child of the completed process.
						form.Data = baseObject;
						form.SchemaComponent = this;
						process.Add(OpenFormProcess.Create(form,forceModal));
					}
				} else if (process.Name == "COMMAND_CREATE") {
					// For create commands the object is the entity's data name string; it is
					// replaced with a fresh instance that InitAlias prepares and SetIsNewFlag
					// marks as new, and ForceModal is set to true.
					if (object.Equals(process.Object,SUPPLIER_CONTRACT_ABR._DataName)) {
						SUPPLIER_CONTRACT_ABR supplierContractAbr = (SUPPLIER_CONTRACT_ABR)BaseObject.GetInstance(SUPPLIER_CONTRACT_ABR._DataName,String.Empty);
						supplierContractAbr.InitAlias();
						supplierContractAbr.SetIsNewFlag();
						process.Object = supplierContractAbr;
						process.SetParameterValue("ForceModal",true);
					} else if (object.Equals(process.Object,SUPPLIER_CONTRACT_GROUP._DataName)) {
						// Same replacement as above for the contract group entity.
						SUPPLIER_CONTRACT_GROUP supplierContractGroup = (SUPPLIER_CONTRACT_GROUP)BaseObject.GetInstance(SUPPLIER_CONTRACT_GROUP._DataName,String.Empty);
						supplierContractGroup.InitAlias();
						supplierContractGroup.SetIsNewFlag();
						process.Object = supplierContractGroup;
						process.SetParameterValue("ForceModal",true);
					}
				}
			}
		}
		
		/// <summary>
		/// условие для выборки только подходящих контрактов для обобщенной накладной
		/// </summary>
		static public Criteria GetFilter(ISchemaComponent schemaComponent,STORAGE_INVOICE invoice,PAYMENT_TYPE paymentType,PHARM.Entities.BILL_OF_GOODS bg,SUPPLIER_CONTRACT_ABR supplierContractAbr,bool addAgreement = true) {
			// The State of this info decides whether the storage condition from
			// StorageClientModule is applied to the storage-link checks below.
			ComponentInfo componentInfo = schemaComponent.CI.Provider.GetComponentInfo(StorageClientModule.Key);
			Criteria filter = new Criteria();
			
			// Or of two branches: plain contracts, and, when addAgreement is set, supplementary
			// agreements.
			Criteria internalFilter = new Criteria(ConditionType.Or);
			
			// только контракты (состояние должно быть активно)
			Criteria contractFilter = new Criteria();
			// A contract passes when it has no storage links at all, or when it has a link that
			// satisfies the storage condition.
			Criteria contractCondition = new Criteria(ConditionType.Or);
			CriterionChildExists contractLinksExists = new CriterionChildExists();
			contractLinksExists.Not = true;
			contractLinksExists.Path = new Path(SUPPLIER_CONTRACT.sicContractStorageLinks);
			contractLinksExists.EntityName = CONTRACT_STORAGE_LINK._DataName;
			contractCondition.Add(contractLinksExists);
			CriterionChildExists contractLinksExists2 = new CriterionChildExists();
			contractLinksExists2.Path = new Path(SUPPLIER_CONTRACT.sicContractStorageLinks);
			contractLinksExists2.EntityName = CONTRACT_STORAGE_LINK._DataName;
			// состояние склада
			contractLinksExists2.Condition = (componentInfo.State == ExecutionState.Client)? componentInfo.Get<StorageClientModule>().GetFilterOnStorageForContract() : null;
			contractCondition.Add(contractLinksExists2);
			contractFilter.Add(contractCondition);
			// Exact match on the object type index, so supplementary agreements do not pass this
			// branch.
			contractFilter.Add(new Criterion(new Path(BaseObject.SSObjectTypeID),new ConstOperand(BaseObject.GetObjectDescription(SUPPLIER_CONTRACT._DataName).Index)));
			internalFilter.Add(contractFilter);

			// или только доп. соглашения
			if (addAgreement) {
				Criteria agreementFilter = new Criteria();
				agreementFilter.Add(new Criterion(new Path(BaseObject.SSObjectTypeID),new ConstOperand(BaseObject.GetObjectDescription(SUPPLEMENTARY_AGREEMENT._DataName).Index)));
				Criteria agreementCondition = new Criteria(ConditionType.Or);
				CriterionChildExists agreementLinksExists = new CriterionChildExists();
				agreementLinksExists.Not = true;
				// StepAs treats the row as a supplementary agreement and follows it to its base
				// contract, so an agreement is judged by the storage links of that base contract.
				agreementLinksExists.Path = new Path(new StepAs(SUPPLEMENTARY_AGREEMENT._DataName),SUPPLEMENTARY_AGREEMENT.sipBaseSupplierContract,SUPPLIER_CONTRACT.sicContractStorageLinks);
				agreementLinksExists.EntityName = CONTRACT_STORAGE_LINK._DataName;
				agreementCondition.Add(agreementLinksExists);
				CriterionChildExists agreementLinksExists2 = new CriterionChildExists();
				agreementLinksExists2.Path = new Path(new StepAs(SUPPLEMENTARY_AGREEMENT._DataName),SUPPLEMENTARY_AGREEMENT.sipBaseSupplierContract,SUPPLIER_CONTRACT.sicContractStorageLinks);
				agreementLinksExists2.EntityName = CONTRACT_STORAGE_LINK._DataName;
				// состояние склада
				agreementLinksExists2.Condition = (componentInfo.State == ExecutionState.Client)? componentInfo.Get<StorageClientModule>().GetFilterOnStorageForContract() : null;
				agreementCondition.Add(agreementLinksExists2);
				agreementFilter.Add(agreementCondition);
				internalFilter.Add(agreementFilter);
			}
			
			filter.Add(internalFilter);
	
			// дополнительные условия - для накладных -  исключаем договора на поставку/услуги 
			if (invoice != null) {
				Criteria typesFilter = new Criteria(ConditionType.Or);
				if (invoice is STORAGE_INVOICE_ADD) {
					typesFilter.Add(new Criterion(new Path(SUPPLIER_CONTRACT.sichTypeOfContract),new ChoiceOperand(2,"STOR.SUPPLIER_CONTRACT","TypeOfContract"),true));
				} else {
					typesFilter.Add(new Criterion(new Path(SUPPLIER_CONTRACT.sichTypeOfContract),new ChoiceOperand(1,"STOR.SUPPLIER_CONTRACT","TypeOfContract"),true));
				}
				filter.Add(typesFilter);
			}
			
			// A contract passes when its own abbreviation has this payment type, or when any of
			// its contract elements has an abbreviation with it.
			if (paymentType != null) {
				Criteria typesFilter = new Criteria(ConditionType.Or);
				typesFilter.Add(new Criterion(new Path(SUPPLIER_CONTRACT.sipSupplierContractAbr,SUPPLIER_CONTRACT_ABR.sipPaymentType),new BaseObjectOperand(paymentType)));
				CriterionChildExists criterion = new CriterionChildExists();
				criterion.Path = new Path(SUPPLIER_CONTRACT.sicContractElementss);
				criterion.EntityName = CONTRACT_ELEMENTS._DataName;
				criterion.Condition = new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr,SUPPLIER_CONTRACT_ABR.sipPaymentType),new BaseObjectOperand(paymentType));
				typesFilter.Add(criterion);
				filter.Add(typesFilter);
			}
			
			// Requires at least one contract element referring to this bill of goods.
			if (bg != null) {
				CriterionChildExists criterionForAbr = new CriterionChildExists();
				criterionForAbr.Path = new Path(SUPPLIER_CONTRACT.sicContractElementss);
				criterionForAbr.EntityName = CONTRACT_ELEMENTS._DataName;
				criterionForAbr.Condition = new Criterion(new Path(CONTRACT_ELEMENTS.sipBillOfGoods),new BaseObjectOperand(bg));
				filter.Add(criterionForAbr);
			}
			
			// A contract passes when it carries this abbreviation itself or any of its elements
			// does.
			if (supplierContractAbr != null) {
				Criteria conditionForAbr = new Criteria(ConditionType.Or);
				conditionForAbr.Add(new Criterion(new Path(SUPPLIER_CONTRACT.sipSupplierContractAbr),new BaseObjectOperand(supplierContractAbr)));
				CriterionChildExists criterionForAbr = new CriterionChildExists();
				criterionForAbr.Path = new Path(SUPPLIER_CONTRACT.sicContractElementss);
				criterionForAbr.EntityName = CONTRACT_ELEMENTS._DataName;
				criterionForAbr.Condition = new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr),new BaseObjectOperand(supplierContractAbr));
				conditionForAbr.Add(criterionForAbr);
				filter.Add(conditionForAbr);
			}

			// Each optional block is added only for a non-null argument; for example, passing an
			// invoice and a payment type yields the contract or agreement branch, the type
			// condition and the payment condition.
			return filter;
		}

		/// <summary>
		/// условия выборки для позиций договора - только контракты с таким же складом
		/// </summary>
		static public Criteria GetFilterForCE(STORAGE_INVOICE invoice,STORAGE storage) {
			// Builds criteria over contract elements; every path starts at the element's supplier
			// contract, and the storage links are compared with the given storage directly rather
			// than through StorageClientModule.
			Criteria filter = new Criteria();
			if (invoice != null) {
				Criteria typesFilter = new Criteria();
				if (invoice is STORAGE_INVOICE_ADD) {
					typesFilter.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContract,SUPPLIER_CONTRACT.sichTypeOfContract),new ChoiceOperand(2,"STOR.SUPPLIER_CONTRACT","TypeOfContract"),true));
				} else {
					typesFilter.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContract,SUPPLIER_CONTRACT.sichTypeOfContract),new ChoiceOperand(1,"STOR.SUPPLIER_CONTRACT","TypeOfContract"),true));
				}
				filter.Add(typesFilter);
			}
			
			// Same structure as in GetFilter, but the supplementary agreement branch is always
			// included here.
			Criteria internalFilter = new Criteria(ConditionType.Or);
			
			// только контракты (состояние должно быть активно)
			Criteria contractFilter = new Criteria();
			Criteria contractCondition = new Criteria(ConditionType.Or);
			CriterionChildExists contractLinksExists = new CriterionChildExists();
			contractLinksExists.Not = true;
			contractLinksExists.Path = new Path(CONTRACT_ELEMENTS.sipSupplierContract,SUPPLIER_CONTRACT.sicContractStorageLinks);
			contractLinksExists.EntityName = CONTRACT_STORAGE_LINK._DataName;
			contractCondition.Add(contractLinksExists);
			CriterionChildExists contractLinksExists2 = new CriterionChildExists();
			contractLinksExists2.Path = new Path(CONTRACT_ELEMENTS.sipSupplierContract,SUPPLIER_CONTRACT.sicContractStorageLinks);
			contractLinksExists2.EntityName = CONTRACT_STORAGE_LINK._DataName;
			// The link must point to exactly the storage passed in.
			contractLinksExists2.Condition = new Criterion(new Path(CONTRACT_STORAGE_LINK.sipStorage),new BaseObjectOperand(storage));
			contractCondition.Add(contractLinksExists2);
			contractFilter.Add(contractCondition);
			contractFilter.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContract,BaseObject.SSObjectTypeID),new ConstOperand(BaseObject.GetObjectDescription(SUPPLIER_CONTRACT._DataName).Index)));
			internalFilter.Add(contractFilter);

			// или только доп. соглашения
			Criteria agreementFilter = new Criteria();
			agreementFilter.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContract,BaseObject.SSObjectTypeID),new ConstOperand(BaseObject.GetObjectDescription(SUPPLEMENTARY_AGREEMENT._DataName).Index)));
			Criteria agreementCondition = new Criteria(ConditionType.Or);
			CriterionChildExists agreementLinksExists = new CriterionChildExists();
			agreementLinksExists.Not = true;
			agreementLinksExists.Path = new Path(CONTRACT_ELEMENTS.sipSupplierContract,new StepAs(SUPPLEMENTARY_AGREEMENT._DataName),SUPPLEMENTARY_AGREEMENT.sipBaseSupplierContract,SUPPLIER_CONTRACT.sicContractStorageLinks);
			agreementLinksExists.EntityName = CONTRACT_STORAGE_LINK._DataName;
			agreementCondition.Add(agreementLinksExists);
			CriterionChildExists agreementLinksExists2 = new CriterionChildExists();
			agreementLinksExists2.Path = new Path(CONTRACT_ELEMENTS.sipSupplierContract,new StepAs(SUPPLEMENTARY_AGREEMENT._DataName),SUPPLEMENTARY_AGREEMENT.sipBaseSupplierContract,SUPPLIER_CONTRACT.sicContractStorageLinks);
			agreementLinksExists2.EntityName = CONTRACT_STORAGE_LINK._DataName;
			agreementLinksExists2.Condition = new Criterion(new Path(CONTRACT_STORAGE_LINK.sipStorage),new BaseObjectOperand(storage));
			agreementCondition.Add(agreementLinksExists2);
			agreementFilter.Add(agreementCondition);
			internalFilter.Add(agreementFilter);
			
			filter.Add(internalFilter);
			return filter;
		}
	}
}
