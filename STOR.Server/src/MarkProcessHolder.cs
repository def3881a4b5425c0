/*
 * Wraps a component holder that is keyed by Guid and caches WRITE_OFF_REGISTRATORS_DICTIONARY
 * data. On initialization it looks up the storage and authentication component infos. Between
 * start and stop it owns a RestClient whose base address comes from the "Adress" holder parameter.
 * It also appends its component reference and process registrations to the lists supplied by the
 * base class.
 */
using System;
using System.Collections.Generic;
using GEst.Authentication;
using GEst.Common;
using PHARM.Entities.ECItems;
using RestSharp;
using STOR.Entities;
using VCLib.Common;
using VCLib.Entities;
using VCLib.Expressions;
using VCLib.Tools;

namespace STOR.Server
{
    partial class MarkProcessHolder : CachedDataHolder<Guid, WRITE_OFF_REGISTRATORS_DICTIONARY>
    {
        private RestClient restClient;

        private ComponentInfo _storageProcessHolder;
        private ComponentInfo _authenticationHolder;

        public MarkProcessHolder()
        {
            Description = "";
        }

        public override void Initialize(ComponentInfo info)
        {
            // The base class is initialized before the sibling holders are looked up through
            // info.Provider.
            base.Initialize(info);
            _storageProcessHolder = info.Provider.GetComponentInfo(StorageProcessHolder.Key);
            _authenticationHolder = info.Provider.GetComponentInfo(AuthenticationHolder.Key);
        }

        protected override void OnStart(Dictionary<string, object> data)
        {
            base.OnStart(data);

            // Because of the null check, a repeated OnStart without an OnStop keeps the existing
            // client instead of creating a second one.
            if (restClient == null)
            {
                // The parameter name is looked up exactly as spelled, so the configuration must
                // use "Adress".
                var uri = CI.GetParameterValue("Adress");
                if (String.IsNullOrEmpty(uri))
                {
                    TraceWrapper.WriteLine(
                        $"{nameof(MarkProcessHolder)}: Отсутствует или пуст параметр холдера \"Adress\"");
                    // On a missing or empty address the method logs and returns, so restClient
                    // stays null. The next OnStart will try to read the parameter again.
                    return;
                }

                var options = new RestClientOptions(uri);
                restClient = new RestClient(options);
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            // The null-conditional call covers a start that never built a client because the
            // address was missing.
            restClient?.Dispose();
            // Clearing the field lets the null check in OnStart build a fresh client on the next
            // start.
            restClient = null;
        }

        public override IList<ComponentKey> GetReferences()
        {
            // Only the storage holder's key is appended to the base list. The authentication
            // holder is resolved in Initialize but is not added here.
            var list = base.GetReferences();
            list.Add(StorageProcessHolder.Key);
            return list;
        }

        public override List<ProcessKey> GetProcessKeys()
        {
            // Each ProcessKey pairs a process name with an entity name, and some entries pass null
            // instead of an entity. The name strings are matched as written, so spelling variants
            // such as "Sent", "Publik" and "Tiket" must stay unchanged.
            var list = base.GetProcessKeys();
            list.Add(new ProcessKey("MarkAuthorization", "STOR.STORAGE"));
            list.Add(new ProcessKey("GetMarkToken", "STOR.STORAGE"));
            list.Add(new ProcessKey("SentMessageToMark", "STOR.MARK_MESSAGE"));
            list.Add(new ProcessKey("SentBigMessageToMark", "STOR.MARK_MESSAGE"));
            list.Add(new ProcessKey("CancelSendDocument", "STOR.MARK_MESSAGE"));
            list.Add(new ProcessKey("GetDocuments", null));
            list.Add(new ProcessKey("CreateMarkDocuments", null));
            list.Add(new ProcessKey("GetStatusDocument", "STOR.MARK_MESSAGE"));
            list.Add(new ProcessKey("DeleteMarkMessageProcess", "STOR.MARK_MESSAGE"));
            list.Add(new ProcessKey("GetTicket", null));
            list.Add(new ProcessKey("DownloadDocumentProcess", null));
            list.Add(new ProcessKey("MarkLogout", "STOR.STORAGE"));
            list.Add(new ProcessKey("FullInfoSGTINProcess", null));
            list.Add(new ProcessKey("FullInfoGTINProcess", null));
            list.Add(new ProcessKey("GetSgtinInfoByStorageProcess", "STOR.STORAGE"));
            list.Add(new ProcessKey("UnpackSSCCProcess", null));
            list.Add(new ProcessKey("UnpackSSCCAllProcess", "STOR.STORAGE_INVOICE"));
            list.Add(new ProcessKey("PublikInfoSGTINByFilterProcess", null));
            list.Add(new ProcessKey("CreateInvoiceFromMarkDocumentProcess", null));
            list.Add(new ProcessKey("CreateDocumentForRVProcess", null));
            list.Add(new ProcessKey("StartClientThreadRVProcess", "STOR.WRITE_OFF_REGISTRATORS_DICTIONARY"));
            list.Add(new ProcessKey("StopClientThreadRVProcess", null));
            list.Add(new ProcessKey("DeleteRVFromThreadProcess", null));
            list.Add(new ProcessKey("CanSendRVMessageProcess", "STOR.WRITE_OFF_REGISTRATORS_DICTIONARY"));
            list.Add(new ProcessKey("GetListRVSenderProcess", null));
            list.Add(new ProcessKey("LinkRVMessageWithMarkMessageProcess", "STOR.REGISTRATOR_MESSAGE"));
            list.Add(new ProcessKey("LinkRVMessageWithMarkMessageTiketProcess", "STOR.REGISTRATOR_MESSAGE"));
            list.Add(new ProcessKey("CheckInvoiceItemFromMarkDocProcess", "STOR.STORAGE_INVOICE"));
            list.Add(new ProcessKey("CheckExistsSSCCProcess", "STOR.SHIPPING_CONTAINER"));
            list.Add(new ProcessKey("FillMdlpInventoryDocumentProcess", "STOR.MDLP_INVENTORY_DOCUMENT"));
            list.Add(new ProcessKey("DeleteMdlpInventoryDocumentProcess", "STOR.MDLP_INVENTORY_DOCUMENT"));
            list.Add(new ProcessKey("FillSgtinInfoFromMdlpProcess", "STOR.STORAGE_INVOICE"));
            list.Add(new ProcessKey("FillSsccInfoFromMdlpProcess", "STOR.SHIPPING_CONTAINER"));
            list.Add(new ProcessKey("GetUnpackSSCCMarkMessage", "STOR.SHIPPING_CONTAINER"));
            return list;
        }
    }
}
