/*
 * Adds two import commands to the "Импорт-Экспорт" menu and handles their processes, plus opening
 * forms for the import entities, in Prepare. The import commands open their forms immediately and
 * non-modally, while open-form requests add a child process carrying the form. Every branch keeps
 * the process from being sent to the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GEst.Client;
using GEst.Common;
using GEst.Common.UI;
using GEst.Processes.UI;
using GEst.UI.Common;
using VCLib.Common;

namespace STOR.Client {
	/// <summary>
	/// клиентский модуль, обрабатывающий загрузку контратка ТТН
	/// </summary>
	internal class ImportClientModule : VCLib.Client.ClientModuleBase {
		
		public static ComponentKey Key = new ComponentKey("STOR","ImportClientModule");

		/// <summary>
		/// инициализация клиентского модуля
		/// </summary>
		public override void InitializeModule(CommandCollection commands,Hashtable features) {
			// раздел "Импорт-Экспорт"
			CommandCollection commandCollection = commands.GetCollectionForMenu("Импорт-Экспорт");
			// процесс "Загрузка гос. контрактов" 
			commandCollection.AddToMenu(new ProcessCommand("Загрузка гос. контрактов","ImportContractProcess"));
			// процесс "Загрузка накладных"
			commandCollection.AddToMenu(new ProcessCommand("Загрузка накладных","ImportInvoiceProcess"));

		}
		
		
		/// <summary>
		/// список процессов, выполнение которых должен обрабатывать клиентский модуль
		/// </summary>
		public override List<ProcessKey> GetProcessKeys() {
			List<ProcessKey> ret = base.GetProcessKeys();
			ret.Add(new ProcessKey("ImportInvoiceProcess",null));
			ret.Add(new ProcessKey("ImportContractProcess",null));
			// Of the import entities, only IMPORT_ELEMENTS is registered for open-form here.
			ret.Add(new ProcessKey("COMMAND_OPEN_FORM",STOR.Entities.IMPORT_ELEMENTS._Entity));
			return ret;
		}
		
		
		/// <summary>
		/// модуль загружен?
		/// </summary>
		static public bool IsLoaded() {
			return GEst.Client.ClientModules.ClientModulesProcessor.IsModuleLoaded(ImportClientModule.Key);
		}
		
		
		/// <summary>
		/// предварительный метод обработки процессов
		/// </summary>
		public override void Prepare(Process process,ProcessOutput processOutput) {
			switch (process.Name) {
				case "COMMAND_OPEN_FORM" :
					{
						// обработка штатных команд по открытию формы
						BaseObject baseObject = (BaseObject)process.Object;
						IForm form = null;
						process.GetParameter("Context");
						// Matched by description name; the three import entities share one form,
						// and any other entity opens nothing.
						switch (baseObject.Description.Name) {
							case STOR.Entities.IMPORT_ELEMENTS._Entity :
							case STOR.Entities.IMPORT_CONTRACT._Entity :
							case STOR.Entities.IMPORT_INVOICE._Entity :
								form = new ImportElementsForm();
								break;
						}
						if (form != null) {
							((IFormOwner)form).Data = baseObject;
							((IComponentContainer)form).SchemaComponent = this;
							process.Add(new Process("COMMAND_OPEN_FORM",form));
						}
						// Set even when no form was created, so the process stays on the client in
						// every case.
						process.SendOnServer = false;
					}
					break;
				case "ImportInvoiceProcess" : {
					process.SendOnServer = false;
					IForm form = new ImportInvoiceForm();
					form.SchemaComponent = this;
					// The form is created and run straight away, non-modally, instead of being
					// added as a child process.
					OpenFormProcess.Create(form,false).Run();
					break;
				}
				case "ImportContractProcess" : {
					process.SendOnServer = false;
					IForm form = new ImportContractForm();
					form.SchemaComponent = this;
					OpenFormProcess.Create(form,false).Run();
					break;
				}
			}
		}
	}
}
