/*
 * Runs the marking work behind named server processes. Each case reads parameters and
 * process.Object, and usually takes a PIX_Locker key on an entity or document id. It then calls
 * Request against the register and writes its answer to processOutput under the process as key.
 * Registrator cases read and change the per-user innerHashtable under AcquireWriterLock and
 * ReleaseWriterLock. Several cases chain by building and running new processes whose names match
 * other cases here, such as GetTicket, DownloadDocumentProcess, CancelSendDocument and
 * GetDocuments. Database changes are either saved on the entity or collected into BLANK_PROCESS
 * batches of insert and update processes that run at the end of a unit of work.
 */
using GEst.Authentication;
using GEst.Common;
using GEst.Expression;
using GEst.Processes.LowLevel;
using GEst.Threading;
using Newtonsoft.Json;
using PHARM.Entities;
using RestSharp;
using STOR.Entities;
using STOR.MarkServiceType;
using STOR.MarkServiceTypeAutoCreating;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using VCLib.Common;
using VCLib.Entities;
using VCLib.Exceptions;
using VCLib.Extensions.BaseObject;
using VCLib.Extensions.Objects;
using VCLib.Processes;
using Path = GEst.Expression.Path;

namespace STOR.Server
{
    partial class MarkProcessHolder : CachedDataHolder<Guid, WRITE_OFF_REGISTRATORS_DICTIONARY>
    {

        /// <summary>
        /// Every case takes its inputs from process.Object and named parameters. When it has a
        /// result, it writes it to processOutput with the process itself as key. A name that
        /// matches no case falls through the switch and leaves processOutput untouched. Errors
        /// meant for the user are raised as ClientInformationException with a message, a caption
        /// and an icon. Failing casts, lookups and dictionary Add calls propagate exactly as the
        /// runtime raised them.
        /// </summary>
        public override void Prepare(Process process, ProcessOutput processOutput)
        {
            // Names are compared exactly, case included. The nested processes built further down
            // rely on these same strings to reach their cases.
            switch (process.Name)
            {
                case "StartClientThreadRVProcess":
                    {
                        // The registrator comes from the client. Its FetchAttributes are replaced
                        // so that only the name is loaded before the object is kept in the table.
                        WRITE_OFF_REGISTRATORS_DICTIONARY registrator = (WRITE_OFF_REGISTRATORS_DICTIONARY)process.Object;
                       registrator.FetchAttributes = new PathsCollection();
                       registrator.FetchAttributes.Add(WRITE_OFF_REGISTRATORS_DICTIONARY.siaName);
                       // Only the name path listed above is loaded. The entry that
                       // GetListRVSenderProcess later lists therefore shows the fetched name.
                       registrator.Fetch(false);

                        // Adding is serialized per registrator id, so two clients registering the
                        // same registrator do not interleave.
                        String lockKey = PIX_Locker.Wait(registrator.WriteOffRegistratorsDictionaryID.Value.ToString());
                        try
                        {
                            // Add belongs to this holder and is called only while this
                            // registrator's key is held. CanSendRVMessageProcess later reads the
                            // same table under the writer lock.
                            Add(registrator);
                        }
                        finally
                        {
                            // Set is given back the key that Wait returned. Because it sits in
                            // finally, a failing Add never leaves the registrator key taken, which
                            // would block the next registration or send check for the same id.
                            PIX_Locker.Set(lockKey);
                        }
                    }
                    break;
                case "StopClientThreadRVProcess":
                    {
                        // Stopping locks on the process name, so all stop requests are serialized
                        // with each other.
                        String lockKey = PIX_Locker.Wait(process.Name);
                        try
                        {
                            // DeleteByUser takes no arguments and the process object is not read
                            // here, so which entry is removed is decided inside that method.
                            DeleteByUser();
                        }
                        finally
                        {
                            PIX_Locker.Set(lockKey);
                        }
                    }
                    break;
                case "DeleteRVFromThreadProcess":
                    {
                    // Here the process object is the bare Guid, not an entity as in the other
                    // registrator cases. A boxed value of any other type throws
                    // InvalidCastException before any key is taken.
                    Guid id = (Guid)process.Object;
                    // The key is the id's text form. The registrator cases build their keys the
                    // same way from WriteOffRegistratorsDictionaryID, so a removal and a
                    // registration for the same id run one after the other.
                    String lockKey = PIX_Locker.Wait(id.ToString());
                    try
                    {
                        // DeleteByRv receives the id itself. Which entries it removes is decided
                        // inside that method.
                        DeleteByRv(id);
                    }
                    finally
                    {
                        PIX_Locker.Set(lockKey);
                    }
                    break;
                    }
                    case "CanSendRVMessageProcess":
                    {
                        // Only the registrator's id is used below. The object is not fetched, so
                        // the caller must supply an entity whose id is already set.
                        WRITE_OFF_REGISTRATORS_DICTIONARY registrator = (WRITE_OFF_REGISTRATORS_DICTIONARY)process.Object;
                        // The caller's identity comes from Thread.CurrentPrincipal, not from a
                        // parameter. The answer therefore always concerns the connected user
                        // running this process.
                        ConnectedUser user = Thread.CurrentPrincipal as ConnectedUser;
                        if (user == null) throw new Exception("Текущий пользователь не установлен.");
                        // The registrator key is taken first and released last. The writer lock is
                        // therefore held only for the short table lookup nested inside it.
                        String lockKey = PIX_Locker.Wait(registrator.WriteOffRegistratorsDictionaryID.Value.ToString());
                        try
                        {
                            // The writer lock is taken even for this read, so the lookup does not
                            // run while the table is being changed.
                            AcquireWriterLock();
                            try
                            {
                                // Receives the registrator stored for the current user, if there
                                // is one. The table is keyed by user Id, so each user has at most
                                // one stored registrator at a time.
                                WRITE_OFF_REGISTRATORS_DICTIONARY storedRegistator;
                                // A user may send only through the registrator that user
                                // registered. Any other registrator, or no registration at all,
                                // gives false.
                                if (this.innerHashtable.TryGetValue(user.Id, out storedRegistator))
                                {
                                    // Only the two ids are compared. For example, if user A stored
                                    // registrator R1 and asks about R2, the output is false, even
                                    // when R2 is registered by another user.
                                    if (registrator.WriteOffRegistratorsDictionaryID.Value == storedRegistator.WriteOffRegistratorsDictionaryID.Value)
                                    {
                                        processOutput[process] = true;
                                    }
                                    else
                                    {
                                        processOutput[process] = false;
                                    }

                                }
                                else
                                    processOutput[process] = false;
                            }
                            finally
                            {
                                // ReleaseWriterLock sits in its own finally inside the outer try.
                                // The writer lock is therefore released before the registrator
                                // key, even when the lookup throws.
                                ReleaseWriterLock();
                            }
                        }
                        finally
                        {
                            PIX_Locker.Set(lockKey);
                        }
                    }
                    break;
                case "GetListRVSenderProcess":
                    // Only the holder's writer lock guards the listing. No PIX_Locker key is
                    // taken, so this case never waits for per-registrator work in the other cases.
                    AcquireWriterLock();
                    try
                    {
                        String[,] result = null;
                        // With no registered senders, the output is null instead of an empty
                        // array.
                        if (this.innerHashtable.Count > 0)
                        {
                            // Each row holds registrator name, user name (or the user id when no
                            // longer authenticated), and registrator id.
                            result = new String[this.innerHashtable.Count, 3];
                            // ri is the row index. The array was sized from Count while the writer
                            // lock was already held, and the table is walked under that same lock,
                            // so ri ends exactly at Count.
                            int ri = 0;
                            ConnectedUser user;
                            foreach (KeyValuePair<Guid, STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY> pair in this.innerHashtable)
                            {
                                // Each table key is a user id, looked up in the authentication
                                // holder to turn it into a user name. Example with two entries
                                // where only the first user is still found: row 0 holds that
                                // user's name, and row 1 holds the second key as Guid text.
                                if (_authenticationHolder.Get<AuthenticationHolder>().TryGetValue(pair.Key, out user))
                                {
                                    result[ri, 1] = user.UserName;
                                    result[ri, 0] = pair.Value.Name.Value;
                                    result[ri, 2] = pair.Value.WriteOffRegistratorsDictionaryID.Value.ToString();
                                }
                                else
                                {
                                    result[ri, 1] = pair.Key.ToString();
                                    result[ri, 0] = pair.Value.Name.Value;
                                    result[ri, 2] = pair.Value.WriteOffRegistratorsDictionaryID.Value.ToString();
                                }
                                ri++;
                            }
                        }
                        // For a table with two entries, the output is a 2-by-3 array. result[0,0]
                        // is the first registrator's name, result[0,1] its user, result[0,2] its
                        // id text, and row 1 holds the same for the second entry, in the table's
                        // enumeration order.
                        processOutput[process] = result;
                    }
                    finally
                    {
                        ReleaseWriterLock();
                    }
                    break;
                case "MarkAuthorization":
                    {
                        // The storage from the client is fetched again with only the client id and
                        // secret code paths of its accounting system. No other storage data is
                        // loaded for this call.
                        STORAGE storege = (STORAGE)process.Object;
                        storege.FetchAttributes = new PathsCollection();
                        storege.FetchAttributes.Add(new Path(STORAGE.sipAccountingSystem, ACCOUNTING_SYSTEM.siaClientId));
                        storege.FetchAttributes.Add(new Path(STORAGE.sipAccountingSystem, ACCOUNTING_SYSTEM.siaSecretCode));
                        storege.Fetch(false);
                        // Authorization needs the storage's accounting system for its client id
                        // and secret.
                        if (storege.AccountingSystem == null)
                            throw new ClientInformationException("У склада не указана учетная система!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                        // user_id is read as a string and passed on unchanged. A non-string
                        // parameter throws on the cast.
                        String user_id = (String)process.GetParameter("user_id");
                        // Auth receives the process, the user id, the client id and the secret
                        // code. Its string result becomes the output without further checks.
                        String output = Auth(process, user_id, storege.AccountingSystem.ClientId.Value, storege.AccountingSystem.SecretCode.Value);
                        processOutput[process] = output;

                    }
                    break;
                case "GetMarkToken":
                    {
                        // The token request needs only the client id of the storage's accounting
                        // system, so the secret code is not loaded here.
                        STORAGE storege = (STORAGE)process.Object;
                        storege.FetchAttributes = new PathsCollection();
                        storege.FetchAttributes.Add(new Path(STORAGE.sipAccountingSystem, ACCOUNTING_SYSTEM.siaClientId));
                        storege.Fetch(false);
                        // code and signature come from the caller as strings and are passed on
                        // without checks. An empty value reaches Token unchanged.
                        String curCode = (String)process.GetParameter("code");
                        String curSignature = (String)process.GetParameter("signature");
                        // Token receives the client id as text. Its string result is returned as
                        // the token that the other register cases take as their token parameter.
                        String token = Token(process, curCode, curSignature, storege.AccountingSystem.ClientId.Value.ToString());
                        processOutput[process] = token;

                    }
                    break;
                case "MarkLogout":
                    {
                        // The storage is fetched for its client id before the token test below, so
                        // even a logout that does nothing loads it.
                        STORAGE storege = (STORAGE)process.Object;
                        storege.FetchAttributes = new PathsCollection();
                        storege.FetchAttributes.Add(new Path(STORAGE.sipAccountingSystem, ACCOUNTING_SYSTEM.siaClientId));
                        storege.Fetch(false);                        
                        String token = (String)process.GetParameter("token");
                        // Logging out without a token is a no-op.
                        if (String.IsNullOrEmpty(token)) break;
                        // Logout is a GET on the logout path with the token and client id. No body
                        // is sent, and the response is not read, so nothing is written to
                        // processOutput.
                        Request(process, null, "/auth/logout", Method.Get, token, 1000, storege.AccountingSystem.ClientId.Value.ToString(), null);
                       
                    }
                    break;
                case "SentMessageToMark":
                    {
                        // The message comes from the caller. Its status is reloaded below under
                        // the message key before anything is sent.
                        MARK_MESSAGE markMessage = (MARK_MESSAGE)process.Object;
                        // The send, cancel and status cases all key on the message id, so for one
                        // message only one of them runs at a time. A second send that waited here
                        // then reloads state 1 and is refused.
                        String lockKey = PIX_Locker.Wait(markMessage.MarkMessageID.Value.ToString());
                        try
                        {
                            markMessage.FetchAttributes = new PathsCollection();
                            markMessage.FetchAttributes.Add(MARK_MESSAGE.sichStatus);
                            // Status is fetched again under the key instead of trusting the
                            // caller's copy, which may predate a send made by another client.
                            markMessage.Fetch(false);
                            // In the send cases ClientId is a parameter, not read from the storage
                            // as in the authorization cases.
                            String ClientId = (String)process.GetParameter("ClientId");
                            // Only a message in state 0 (created) or 2 (previous send failed) may
                            // be sent. A successful send moves it to 1.
                            if (markMessage.Status.Value == 0 || markMessage.Status.Value == 2)
                            {
                                // token, document and sign are the caller's values. The document
                                // text and its signature arrive ready; this case neither builds
                                // nor signs them.
                                String token = (String)process.GetParameter("token");
                                String document = (String)process.GetParameter("document");
                                String sign = (String)process.GetParameter("sign");
                                RequestDocument requestDocument = new RequestDocument();
                                requestDocument.document = document;
                                // request_id is the message's own id, so every retry of the same
                                // message sends the same request id.
                                requestDocument.request_id = markMessage.MarkMessageID.Value;
                                requestDocument.sign = sign;
                                // The signed JSON request is stored on the message before the
                                // send, so it is kept even when the send fails.
                                markMessage.SignedMessage.Value = JsonConvert.SerializeObject(requestDocument);
                                ResponseDocument responseDocument;
                                try
                                {
                                    // The signed request is sent as a POST to /documents/send. The
                                    // reply body is deserialized at once, and its document_id
                                    // becomes the message's IdDoc.
                                    RestResponse output = Request(process, requestDocument, "/documents/send", Method.Post, token, 500, ClientId, null);
                                    responseDocument = JsonConvert.DeserializeObject<ResponseDocument>(output.Content);
                                    markMessage.IdDoc.Value = responseDocument.document_id;
                                    // SendDateTime is set only after a reply was parsed. On any
                                    // failure it keeps whatever value it had before.
                                    markMessage.SendDateTime.Value = LocalConfiguration.GetDateTime();
                                }
                                catch (Exception ex)
                                {
                                    // On any failure the message is saved with state 2, which
                                    // permits a retry, and the error goes back to the client.
                                    markMessage.Status.Value = 2;
                                    markMessage.Save();
                                    // The caught exception goes along as the inner exception, so
                                    // its type and stack stay attached to what the client
                                    // receives.
                                    throw new ClientInformationException(ex.Message, "Ошибка", GEst.Common.UI.MessageBoxIcon.Error, ex);
                                }
                                // State 1 is only reached after the register returned a document
                                // id.
                                markMessage.Status.Value = 1;
                                // This one Save stores state 1 together with the signed request,
                                // IdDoc and send time set above.
                                markMessage.Save();
                            }
                            else
                                throw new ClientInformationException("Сообщение уже было отправлено!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                        }
                        finally
                        {
                            PIX_Locker.Set(lockKey);
                        }
                    }
                    break;
                case "SentBigMessageToMark":
                    {
                        MARK_MESSAGE markMessage = (MARK_MESSAGE)process.Object;
                        // These parameters are read before the key is taken. They are the caller's
                        // values and are never reloaded.
                        String token = (String)process.GetParameter("token");
                        String document = (String)process.GetParameter("document");
                        String sign = (String)process.GetParameter("sign");
                        // hash is sent as hash_sum in the first step. The document body itself
                        // goes only to the upload step.
                        String hash = (String)process.GetParameter("hash");
                        String ClientId = (String)process.GetParameter("ClientId");
                        String lockKey = PIX_Locker.Wait(markMessage.MarkMessageID.Value.ToString());
                        try
                        {
                            markMessage.FetchAttributes = new PathsCollection();
                            markMessage.FetchAttributes.Add(MARK_MESSAGE.sichStatus);
                            // Status is reloaded under the message key, as in the normal send, so
                            // a send of the same message that just finished is seen.
                            markMessage.Fetch(false);
                            // The large-document path has the same state gate as the normal send:
                            // only 0 or 2 may proceed.
                            if (markMessage.Status.Value == 0 || markMessage.Status.Value == 2)
                            {
                                RequestBigDocument requestBigDocument = new RequestBigDocument();
                                requestBigDocument.hash_sum = hash;
                                // request_id is again the message id, which matches the normal
                                // send path.
                                requestBigDocument.request_id = markMessage.MarkMessageID.Value;
                                requestBigDocument.sign = sign;
                                try
                                {
                                    // Large documents go in three steps: register the hash and
                                    // signature to get an upload link, upload the body over
                                    // WebDAV, then report send_finished. All three must succeed
                                    // before the state becomes 1.
                                    RestResponse output = Request(process, requestBigDocument, "/documents/send_large", Method.Post, token, 500, ClientId, null);
                                    // The first reply gives both the register's document id, kept
                                    // as IdDoc, and the upload link read next.
                                    var responseBigDocument = JsonConvert.DeserializeObject<ResponseBigDocument>(output.Content);
                                    markMessage.IdDoc.Value = responseBigDocument.document_id;
                                    string uri = responseBigDocument.link;
                                    // The upload is tried only when a link came back.
                                    if (!String.IsNullOrEmpty(uri))
                                    {
                                        try
                                        {
                                            // The document arrives Base64-encoded and is decoded
                                            // to UTF-8 text before upload.
                                            RequestWebDav(process, Encoding.GetEncoding("UTF-8").GetString(Convert.FromBase64String(document)), uri, token);
                                        }
                                        catch (Exception ex)
                                        {
                                            // If the upload fails after the register issued a
                                            // document id, the send is cancelled so no half-sent
                                            // document is left open.
                                            Process processCancel = new Process("CancelSendDocument", markMessage) { NeedReturn = false };
                                            processCancel.SetParameterValue("token", token);
                                            processCancel.SetParameterValue("ClientId", ClientId);
                                            processCancel.Run();
                                            // The message text is ex.ToString(), so the full
                                            // exception text reaches the client. This exception is
                                            // itself caught by the handler below, which stores
                                            // state 2 and wraps it once more.
                                            throw new ClientInformationException(ex.ToString(), "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                        }
                                    }
                                    else
                                        throw new ClientInformationException("Не удалось отправить сообщение большого обьема в МДЛП!",
                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);

                                    // A new ResponseDocument is filled with only the stored IdDoc,
                                    // the one value the finishing call carries.
                                    ResponseDocument responseDocument = new ResponseDocument();
                                    responseDocument.document_id = markMessage.IdDoc.Value;
                                    // send_finished takes only the document id, reusing the
                                    // ResponseDocument shape as the request body.
                                    Request(process, responseDocument, "/documents/send_finished", Method.Post, token, 500, ClientId, null);
                                    markMessage.Status.Value = 1;
                                    // The send time is taken after the finishing call returned, so
                                    // it marks the end of the three steps, not their start.
                                    markMessage.SendDateTime.Value = LocalConfiguration.GetDateTime();
                                    markMessage.Save();
                                }
                                catch (Exception ex)
                                {
                                    // Any failure in the three steps, including a missing upload
                                    // link, leaves the message in state 2.
                                    markMessage.Status.Value = 2;
                                    markMessage.Save();
                                    // The caught exception is attached as the inner exception, as
                                    // in the normal send path.
                                    throw new ClientInformationException(ex.Message, "Ошибка", GEst.Common.UI.MessageBoxIcon.Error, ex);
                                }

                            }
                            else
                                throw new ClientInformationException("Сообщение уже было отправлено!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                        }
                        finally
                        {
                            PIX_Locker.Set(lockKey);
                        }



                    }
                    break;
                case "GetDocuments":
                    {
                        // The listing case takes its client id and token from the parameters and
                        // passes both on to every download it starts.
                        String ClientId = (String)process.GetParameter("ClientId");
                        String token = (string)process.GetParameter("token");
                        bool GetTiket = false;
                        Object objGetTiket = process.GetParameter("GetTiket");
                        // GetTiket becomes true only when the parameter is a boxed bool true.
                        // Null, a string or any other type leaves it false.
                        if (objGetTiket is bool)
                        {
                            bool curGetTiket = (bool)objGetTiket;
                            GetTiket = curGetTiket;
                        }
                        bool curShowcase = false;
                        // The same object variable is reused to read Showcase, under the same
                        // bool-only rule. A missing flag therefore selects the normal listing.
                        objGetTiket = process.GetParameter("Showcase");
                        if (objGetTiket is bool)
                        {
                            bool curGetTiket = (bool)objGetTiket;
                            curShowcase = curGetTiket;
                        }
                        // process.Object is sent as the request body, for example the
                        // RequestDocuments filter built by LinkRVMessageWithMarkMessageProcess.
                        // Its shape is not checked here.
                        Object objReqest = process.Object;
                        if (objReqest == null)
                            throw new ClientInformationException("Документ пуст!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                        String type = String.Empty;
                        // GetParameter is called twice, once for the null test and once for the
                        // value. The value must be a string or the cast throws.
                        if (process.GetParameter("type") != null)
                            type = (String)process.GetParameter("type");
                        else
                            throw new ClientInformationException("Не указан тип документов!",
                                           "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                        // The showcase flag switches to the showcase listing endpoint. The
                        // document type is appended to the path in both cases.
                        String curPath = curShowcase ? "/documents/showcase/" : "/documents/";
                        // The listing is a POST to the chosen path plus type. Example: type
                        // "outcome" without Showcase gives /documents/outcome, and with Showcase
                        // /documents/showcase/outcome.
                        RestResponse output = Request(process, objReqest, curPath + type, Method.Post, token, 1000, ClientId, "documents");
                        // Each entry of the reply's documents array is a DocumentInfo, handed on
                        // to the download case below.
                        var curDocuments = JsonConvert.DeserializeObject<ResponseDocuments>(output.Content);
                        foreach (var item in curDocuments.documents)
                        {
                            // Each listed document gets its own DownloadDocumentProcess run, one
                            // after another in list order. A failure in one stops the loop, and no
                            // listing output is set.
                            Process curProcess = new Process("DownloadDocumentProcess", item);

                            curProcess.SetParameterValue("ClientId", ClientId);
                            curProcess.NeedReturn = false;
                            curProcess.SetParameterValue("token", token);
                            // GetTiket is forwarded so each download can also fetch the ticket of
                            // an outgoing document after storing it.
                            curProcess.SetParameterValue("GetTiket", GetTiket);

                            // Documents listed under "income" are saved as incoming (type 1).
                            // Every other list type is saved as outgoing (type 0).
                            if (type == "income")
                                curProcess.SetParameterValue("MessageType", 1);
                            else
                                curProcess.SetParameterValue("MessageType", 0);
                            // Each listed document is stored as raw text rather than parsed, and
                            // the list response itself is the output.
                            curProcess.SetParameterValue("retunObj", false);
                            // Run returns the download's output, but it is not read here.
                            curProcess.Run();
                        }
                        // The output is the deserialized listing, not the downloaded documents.
                        processOutput[process] = curDocuments;
                    }
                    break;
                case "CreateMarkDocuments":
                    {
                        // A non-entity object, including null, ends the case quietly with no
                        // output and no error.
                        BaseObject baseObject = process.Object as BaseObject;
                        if (baseObject == null)
                            break;
                        // The key is the source object's primary key, so for one object the
                        // duplicate query and the building of a new message do not interleave.
                        String lockKey = PIX_Locker.Wait(baseObject.PrimaryKeyAsString);
                        try
                        {
                            // user must be Guid text, because it is parsed into a Guid when the
                            // creator of the new message is set.
                            String curUser = (String)process.GetParameter("user");
                            // Schema must be a boxed int. A missing parameter throws on unboxing
                            // before the query is built.
                            int Schema = (int)process.GetParameter("Schema");
                            // userText is optional and becomes an empty string when absent. It is
                            // passed to the builder below.
                            String curUserText = process.GetParameter("userText") != null ? (String)process.GetParameter("userText") : String.Empty;
                            String PrimaryKeyAsString = baseObject.PrimaryKeyAsString;
                            MARK_MESSAGE curMarkMessage = null;
                            // Rejects a second send of the same object with the same schema. A
                            // sent message (state 1) blocks it unless it has no linked message, or
                            // its linked message has state 4 and message type 2.
                            Criteria criteria = new Criteria();
                            criteria.Add(MARK_MESSAGE.siaObjId, PrimaryKeyAsString);
                            criteria.Add(MARK_MESSAGE.sichStatus, 1);
                            criteria.Add(new Path(MARK_MESSAGE.sipSchema, MARK_SCHEMES.siaCode), Schema);
                            Criteria criteria1 = new Criteria(ConditionType.Or);
                            criteria1.Add(MARK_MESSAGE.sipMarkMessage, new BaseObjectOperand(MARK_MESSAGE.EntityName, null));
                            Criteria criteria2 = new Criteria();
                            criteria2.Add(new Path(MARK_MESSAGE.sipMarkMessage, MARK_MESSAGE.sichStatus), 4);
                            criteria2.Add(new Path(MARK_MESSAGE.sipMarkMessage, MARK_MESSAGE.sichMessageType), 2);
                            criteria1.Add(criteria2);
                            criteria.Add(criteria1);
                            // Only one row is asked for, since the check only needs to know
                            // whether any match exists.
                            QueryValue queryMarkMessage = new QueryValue(MARK_MESSAGE.EntityName, criteria);
                            queryMarkMessage.Top = 1;
                            queryMarkMessage.Value = MARK_MESSAGE.siaIdDoc;
                            var dataMarkMessage = queryMarkMessage.Run();
                            if (dataMarkMessage.Count > 0)
                                throw new ClientInformationException("Документ был уже отправлен в МДЛП!",
                                "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                            // The new message is returned unsaved. The caller receives it in state
                            // 0 and is expected to sign and send it.
                            curMarkMessage = (MARK_MESSAGE)BaseObject.GetInstance(MARK_MESSAGE.EntityName, true);
                            // An empty document string means the package could not be built. That
                            // is reported as an error and nothing is returned.
                            String curDocument = CreateMarkDocuments(baseObject, Schema, curMarkMessage, process, curUserText);
                            // Every field below is set only after the builder returned text, so a
                            // failed build leaves the new message untouched apart from what the
                            // builder itself did.
                            if (!String.IsNullOrEmpty(curDocument))
                            {

                                // State 0 is a state the send cases accept. MessageType 0 marks
                                // the message as outgoing, which GetTicket requires.
                                curMarkMessage.Status.Value = 0;
                                // ObjId is parsed from PrimaryKeyAsString, so the source object's
                                // key must be Guid text or a FormatException is raised.
                                curMarkMessage.ObjId.Value = new Guid(PrimaryKeyAsString);
                                curMarkMessage.Message.Value = curDocument;
                                curMarkMessage.CreateDate.Value = LocalConfiguration.GetDateTime();
                                curMarkMessage.BaseUsers = (BASE_USERS)BaseObject.GetInstance(BASE_USERS.EntityName, new Guid(curUser));
                                curMarkMessage.MessageType.Value = 0;
                                // The schema entity is obtained by the Schema code, the same value
                                // used in the duplicate query above.
                                curMarkMessage.Schema = (MARK_SCHEMES)BaseObject.GetInstance(MARK_SCHEMES.EntityName, Schema);
                                // DocDate keeps only the date part of the configured clock, while
                                // CreateDate keeps the full time.
                                curMarkMessage.DocDate.Value = LocalConfiguration.GetDateTime().Date;
                            }
                            else
                                throw new ClientInformationException("Не удалось создать пакет на отправку в МДЛП!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                            // The output is the new message itself, obtained through GetInstance
                            // with true. This case never calls Save on it.
                            processOutput[process] = curMarkMessage;
                        }
                        finally
                        {
                            PIX_Locker.Set(lockKey);
                        }
                    }
                    break;
                case "GetStatusDocument":
                    {
                        // The message is cast with 'as'. Token and client id are parameters.
                        MARK_MESSAGE curMessage = process.Object as MARK_MESSAGE;
                        String token = (String)process.GetParameter("token");
                        String ClientId = (String)process.GetParameter("ClientId");
                        // The lock key reads curMessage before the null check below, so a null
                        // object fails here.
                        String lockKey = PIX_Locker.Wait(curMessage.MarkMessageID.Value.ToString());
                        try
                        {
                            if (curMessage != null)
                            {
                                // IdDoc, MarkStatus, MessageType and Tiket are loaded. The id
                                // builds the request path, the status drives the skip test, and
                                // type and ticket drive the ticket step below.
                                curMessage.FetchAttributes = new PathsCollection(new Path(MARK_MESSAGE.siaIdDoc));
                                curMessage.FetchAttributes.Add(new Path(MARK_MESSAGE.sichMarkStatus));
                                curMessage.FetchAttributes.Add(new Path(MARK_MESSAGE.sichMessageType));
                                curMessage.FetchAttributes.Add(new Path(MARK_MESSAGE.siaTiket));
                                curMessage.Fetch(false);
                                // The status is requested again when none is stored yet, or when
                                // the caller forces it with Anew. Otherwise stored states 4 and 6
                                // are treated as final and returned without a request.
                                bool DcumentStatus = curMessage.MarkStatus.IsNull;
                                // When Anew is given, it replaces the null test instead of adding
                                // to it. Examples: with stored status 4 and no Anew, no request is
                                // made and the stored status is returned as text. With stored
                                // status 3, a request is made whatever Anew says.
                                if (process.GetParameter("Anew") != null)
                                    DcumentStatus = (bool)process.GetParameter("Anew");
                                if (DcumentStatus || (curMessage.MarkStatus.Value != 4 && curMessage.MarkStatus.Value != 6))
                                {
                                    //Можно запрашивать статус
                                    if (!String.IsNullOrEmpty(token))
                                    {
                                        // The status request is a GET on /documents/ followed by
                                        // IdDoc, using the same token and client id as the rest of
                                        // the case.
                                        RestResponse output = Request(process, null, String.Format("/documents/{0}", curMessage.IdDoc.Value), Method.Get, token, 500, ClientId, "documents");
                                        var curResult = JsonConvert.DeserializeObject<OutcomeDocument>(output.Content);
                                        // GetDocStatusEnumRu receives both the register status and
                                        // the message. Its return value becomes the output, and
                                        // whatever it sets on the message is stored by the Save
                                        // below.
                                        processOutput[process] = DocumentInfo.GetDocStatusEnumRu(curResult.doc_status, curMessage);
                                        // The stored ticket is cleared after each status refresh,
                                        // so the check below fetches a fresh ticket for outgoing
                                        // messages.
                                        curMessage.Tiket.IsNull = true;
                                        // This Save stores the cleared ticket together with
                                        // anything the status helper set.
                                        curMessage.Save();
                                    }
                                    else
                                        throw new ClientInformationException("Не указан токен!",
                                           "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                }
                                else
                                {
                                    //Не надо запрашивать статус
                                    if (!curMessage.MarkStatus.IsNull)
                                        processOutput[process] = curMessage.MarkStatus.ToString(null, null);
                                }
                                // Only outgoing messages (type 0) have tickets fetched
                                // automatically.
                                if (curMessage.MessageType.Value == 0 && curMessage.Tiket.IsNull)
                                {
                                    // GetTicket runs while this message's key is still held, with
                                    // the same token and client id. Its output is not read; that
                                    // case writes the ticket onto the message and saves it.
                                    Process processGetTiket = new Process("GetTicket", curMessage) { NeedReturn = false };
                                    processGetTiket.SetParameterValue("token", token);
                                    processGetTiket.SetParameterValue("ClientId", ClientId);
                                    processGetTiket.Run();
                                }
                            }

                        }
                        finally
                        {
                            PIX_Locker.Set(lockKey);
                        }
                    }
                    break;
                case "CancelSendDocument":
                    {
                        // The message is cast directly, and its id keys the lock, the same key
                        // both send cases use.
                        MARK_MESSAGE markMessage = (MARK_MESSAGE)process.Object;
                        String ClientId = (String)process.GetParameter("ClientId");
                        String lockKey = PIX_Locker.Wait(markMessage.MarkMessageID.Value.ToString());
                        try
                        {

                            // Only IdDoc is added to the fetch, since the cancel body needs it.
                            markMessage.FetchAttributes = new PathsCollection(new Path(MARK_MESSAGE.siaIdDoc));
                            markMessage.Fetch(false);
                            // Only a sent message (state 1) can be cancelled. After cancellation
                            // it moves to state 3, which neither send path accepts.
                            if (markMessage.Status.Value == 1)
                            {
                                String token = (String)process.GetParameter("token");
                                CancelDocument cancelDocument = new CancelDocument();
                                // The cancel body names the register's document id, and this
                                // message's id as request id, the same request id used when the
                                // message was sent.
                                cancelDocument.document_id = markMessage.IdDoc.Value;
                                cancelDocument.request_id = markMessage.MarkMessageID.Value;
                                // The cancel is a POST whose reply is not read. If Request returns
                                // without throwing, the next lines mark the message as cancelled.
                                Request(process, cancelDocument, "/documents/cancel", Method.Post, token, 500, ClientId, null);
                                markMessage.Status.Value = 3;
                                markMessage.Save();
                            }
                            else
                                throw new ClientInformationException("Документ уже был отменен или еще не отправлен!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);

                        }
                        finally
                        {
                            PIX_Locker.Set(lockKey);
                        }
                    }
                    break;
                case "GetTicket":
                    {
                        // ClientId is read first because both source types below use it for the
                        // ticket request.
                        String ClientId = (String)process.GetParameter("ClientId");
                        MARK_MESSAGE curMessage = null;
                        DocumentInfo curDocument = null;
                        String curIdDoc = String.Empty;
                        // The object may be a stored message or a DocumentInfo from a listing.
                        // Anything else leaves curIdDoc empty and curMessage null.
                        if (process.Object is MARK_MESSAGE)
                        {
                            curMessage = (MARK_MESSAGE)process.Object;
                            curMessage.FetchAttributes = new PathsCollection(new Path(MARK_MESSAGE.siaIdDoc));
                            curMessage.FetchAttributes.Add(new Path(MARK_MESSAGE.siaTiket));
                            curMessage.FetchAttributes.Add(new Path(MARK_MESSAGE.siaObjId));
                            curMessage.FetchAttributes.Add(new Path(MARK_MESSAGE.sichMessageType));
                            curMessage.Fetch(false);
                            // An incoming message is refused here, before any key is taken or any
                            // request made.
                            if (curMessage.MessageType.Value != 0)
                                throw new ClientInformationException("Запрос квитанции только для исходящего документа!",
                                           "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                            // An empty IdDoc leaves curIdDoc empty, which is reported below as a
                            // missing document id unless a ticket is already stored.
                            if (!curMessage.IdDoc.IsNull)
                                curIdDoc = curMessage.IdDoc.Value.ToString();

                        }
                        else if (process.Object is DocumentInfo)
                        {
                            // For a DocumentInfo the document id comes straight from the listing
                            // entry. The stored message for it is looked up later, inside the
                            // lock.
                            DocumentInfo curDoc = (DocumentInfo)process.Object;
                            curDocument = (DocumentInfo)process.Object;
                            curIdDoc = curDoc.document_id;
                        }

                        // The lock is keyed by the document id, so concurrent ticket requests for
                        // the same document are serialized. When no id could be determined, the
                        // key is the empty string.
                        String lockKey = PIX_Locker.Wait(curIdDoc);
                        try
                        {
                            // An incoming DocumentInfo is resolved to a stored message by document
                            // id and schema code. If none exists, the ticket is still downloaded
                            // and returned, but nothing is saved.
                            if (process.Object is DocumentInfo)
                            {
                                DocumentInfo curDoc = (DocumentInfo)process.Object;
                                // The lookup returns at most one message, with IdDoc, Tiket and
                                // ObjId loaded, so the stored-ticket check and the later Save can
                                // use it.
                                Query queryMarkMessage = new Query(MARK_MESSAGE.EntityName);
                                queryMarkMessage.Top = 1;
                                queryMarkMessage.ReturnAttributes = new PathsCollection(new Path(MARK_MESSAGE.siaIdDoc));
                                queryMarkMessage.ReturnAttributes.Add(new Path(MARK_MESSAGE.siaTiket));
                                queryMarkMessage.ReturnAttributes.Add(new Path(MARK_MESSAGE.siaObjId));

                                Criteria criteria = new Criteria();
                                criteria.Add(MARK_MESSAGE.siaIdDoc, curDoc.document_id);
                                // doc_type from the listing is compared with the schema code, so a
                                // message with the same document id but another schema is not
                                // matched.
                                criteria.Add(new Path(MARK_MESSAGE.sipSchema, MARK_SCHEMES.siaCode), curDoc.doc_type);

                                queryMarkMessage.Condition = criteria;
                                var dataMarkMessage = queryMarkMessage.Run();
                                // Without a match curMessage stays null. The ticket is then still
                                // fetched and returned, but nothing is saved or flagged.
                                if (dataMarkMessage.Count > 0)
                                    curMessage = dataMarkMessage[0] as MARK_MESSAGE;
                            }
                            // A ticket already stored on the message is returned as is, without
                            // another request to the register.
                            if (curMessage != null && !curMessage.Tiket.IsNull)
                            {
                                // The stored ticket text is returned unchanged, and the register
                                // is not contacted.
                                processOutput[process] = curMessage.Tiket.Value;
                            }
                            else
                            {
                                if (!String.IsNullOrEmpty(curIdDoc))
                                {
                                    String token = (String)process.GetParameter("token");
                                    // The token is checked only when a request is really needed. A
                                    // stored ticket is returned even without one.
                                    if (!String.IsNullOrEmpty(token))
                                    {
                                        // This first GET returns JSON holding a link to the
                                        // ticket, not the ticket itself.
                                        var output = Request(process, null, String.Format("/documents/{0}/ticket", curIdDoc), Method.Get, token, 500, ClientId, "/documents/ticket");
                                        LinkTiket link = new LinkTiket();
                                        link = JsonConvert.DeserializeObject<LinkTiket>(output.Content);
                                        String curUrl = link.link;
                                        // The ticket link may point at a different host than the
                                        // configured REST base URL. Its scheme and authority are
                                        // swapped for the configured one, so the download goes
                                        // through the same endpoint and token.
                                        var curDomen = new Uri(curUrl).GetLeftPart(UriPartial.Authority);
                                        var curDomen2 = new Uri(restClient.Options.BaseUrl.ToString()).GetLeftPart(UriPartial.Authority);
                                        if(!String.Equals(curDomen2, curDomen))
                                        {
                                            // Replace swaps every occurrence of the link's
                                            // authority for the configured one. Example: for a
                                            // link on host A with a base URL on host B, path and
                                            // query stay as they are and only the host part
                                            // becomes B.
                                            curUrl = curUrl.Replace(curDomen, curDomen2);
                                        }
                                        // The second GET is given the full rewritten URL instead
                                        // of a relative path. Its body is the ticket XML.
                                        output = Request(process, null, curUrl, Method.Get, token, 500, ClientId, "/documents/ticket");
                                        // The raw ticket text is the output whether or not a
                                        // stored message was found.
                                        processOutput[process] = output.Content;
                                        if (curMessage != null)
                                        {
                                            // Tiket is set before the XML is parsed. If LoadXml or
                                            // Deserialize throws, the Save below is never reached
                                            // and the ticket is not stored.
                                            curMessage.Tiket.Value = output.Content;
                                            XmlDocument curXmlDoc = new XmlDocument();
                                            curXmlDoc.LoadXml(output.Content);
                                            // XmlSerializer maps the ticket onto the documents
                                            // type. The XmlDocument is written into a
                                            // MemoryStream, and the stream is rewound to position
                                            // 0 before it is read back.
                                            XmlSerializer serializer1 = new XmlSerializer(typeof(documents));
                                            documents curResponse;
                                            using (MemoryStream outputStream = new MemoryStream())
                                            {
                                                curXmlDoc.Save(outputStream);
                                                outputStream.Position = 0;
                                                curResponse = (documents)serializer1.Deserialize(outputStream);
                                            }
                                            // When Item is not a result, the ticket has no
                                            // operation result to test, and TiketError is left as
                                            // it was.
                                            result curResult = curResponse.Item as result;
                                            // A ticket whose result is anything other than
                                            // Completed marks the message with a ticket error.
                                            // Only such messages may be deleted by
                                            // DeleteMarkMessageProcess.
                                            if (curResult != null && curResult.operation_result != operation_result_type_enum.Completed)
                                            {
                                                curMessage.TiketError.Value = true;
                                            }
                                            // This Save stores the ticket text and any error flag
                                            // together.
                                            curMessage.Save();
                                        }
                                    }
                                    else
                                        throw new ClientInformationException("Не указан токен!",
                                           "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                }
                                else
                                    throw new ClientInformationException("Не удалось получить идентификатор документа!",
                                           "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);

                            }
                        }
                        finally
                        {
                            PIX_Locker.Set(lockKey);
                        }
                    }
                    break;
                case "DownloadDocumentProcess":
                    {
                        // The listing entry supplies the document id, type, status and processed
                        // date used for the stored message.
                        DocumentInfo curDocument = process.Object as DocumentInfo;
                        String ClientId = (String)process.GetParameter("ClientId");
                        // MessageType must be a boxed Int32. The listing case passes 1 for income
                        // and 0 otherwise, and a missing value throws on unboxing.
                        Int32 MessageType = (Int32)process.GetParameter("MessageType");
                        String token = (string)process.GetParameter("token");
                        bool GetTiket = false;
                        Object objGetTiket = process.GetParameter("GetTiket");
                        // GetTiket follows the same bool-only rule as in the listing case.
                        if (objGetTiket is bool)
                        {
                            bool curGetTiket = (bool)objGetTiket;
                            GetTiket = curGetTiket;
                        }
                        MARK_MESSAGE curMarkMessage = null;
                        // Reads curDocument.document_id before the null check below, so a null
                        // object fails here.
                        String lockKey = PIX_Locker.Wait(curDocument.document_id);
                        try
                        {
                            bool curReturnObj = true;
                            // retunObj defaults to true, so a direct call returns the parsed
                            // document. The listing case passes false to get the raw text.
                            if (process.GetParameter("retunObj") != null)
                                curReturnObj = (bool)process.GetParameter("retunObj");
                            if (curDocument != null)
                            {

                                Query query1 = new Query(MARK_MESSAGE.EntityName);
                                query1.Top = 1;
                                query1.ReturnAttributes = new PathsCollection();
                                query1.ReturnAttributes.Add(MARK_MESSAGE.siaMessage);
                                query1.ReturnAttributes.Add(MARK_MESSAGE.siaObjId);
                                query1.ReturnAttributes.Add(MARK_MESSAGE.sichMessageType);
                                query1.ReturnAttributes.Add(MARK_MESSAGE.siaTiket);
                                // The lookup uses the document id alone. Unlike the ticket lookup,
                                // the schema is not part of the match.
                                query1.Condition = new Criterion(MARK_MESSAGE.siaIdDoc, curDocument.document_id);
                                QueryResult result = query1.Run();
                                // A document already stored under this id is served from the
                                // database, so repeated downloads do not create duplicate
                                // messages.
                                if (result.Count == 0)
                                {
                                    // The download also goes in two steps: a GET that returns a
                                    // link, then a GET on that link for the document body.
                                    var output = Request(process, null, string.Format("/documents/download/{0}", curDocument.document_id), Method.Get, token, 500, ClientId, "/documents/download");
                                    LinkTiket link = new LinkTiket();
                                    link = JsonConvert.DeserializeObject<LinkTiket>(output.Content);
                                    String curUrl = link.link;
                                    // Same host substitution as for tickets: the download link is
                                    // rewritten to the configured base URL's authority before it
                                    // is fetched.
                                    var curDomen = new Uri(curUrl).GetLeftPart(UriPartial.Authority);
                                    var curDomen2 = new Uri(restClient.Options.BaseUrl.ToString()).GetLeftPart(UriPartial.Authority);
                                    if (!String.Equals(curDomen2, curDomen))
                                    {
                                        curUrl = curUrl.Replace(curDomen, curDomen2);
                                    }
                                    // The body fetched here is what is stored as Message and,
                                    // depending on retunObj, returned either parsed or raw.
                                    output = Request(process, null, curUrl, Method.Get, token, 500, ClientId, "documents/download");
                                    if (curReturnObj)
                                        processOutput[process] = MARK_MESSAGE.CreateDocumentsFromMark(output.Content);
                                    else
                                        processOutput[process] = output.Content;

                                    // A new message is created only after both requests succeeded,
                                    // so a failed download stores nothing.
                                    curMarkMessage = (MARK_MESSAGE)BaseObject.GetInstance(MARK_MESSAGE.EntityName, true);
                                    // Incoming documents (MessageType 1) are stored with state 4,
                                    // outgoing ones with state 1.
                                    curMarkMessage.Status.Value = MessageType == 1 ? 4 : 1;
                                    curMarkMessage.Message.Value = output.Content;
                                    curMarkMessage.CreateDate.Value = LocalConfiguration.GetDateTime();
                                    // The creator is the configured current user, not a parameter.
                                    curMarkMessage.BaseUsers = LocalConfiguration.CurrentUser;
                                    // The schema entity is looked up by the listing's doc_type
                                    // code.
                                    curMarkMessage.Schema = (MARK_SCHEMES)BaseObject.GetInstance(MARK_SCHEMES.EntityName, curDocument.doc_type);
                                    curMarkMessage.MessageType.Value = MessageType;
                                    // document_id must be Guid text. Its string form was already
                                    // used as the lock key.
                                    curMarkMessage.IdDoc.Value = new Guid(curDocument.document_id);
                                    // The return value is dropped here. The call is made for what
                                    // it sets on the new message.
                                    DocumentInfo.GetDocStatusEnumRu(curDocument.doc_status, curMarkMessage);
                                    // FillMessage receives the new message before DocDate is set
                                    // and before the Save, so whatever it fills is stored together
                                    // with the rest.
                                    FillMessage(curMarkMessage);
                                    // DocDate is the register's processed_date from the listing,
                                    // not the local clock used for CreateDate.
                                    curMarkMessage.DocDate.Value = curDocument.processed_date;
                                    curMarkMessage.Save();
                                }
                                else
                                {
                                    // An existing row supplies the stored message. The register is
                                    // not contacted and nothing is saved.
                                    curMarkMessage = (MARK_MESSAGE)result[0];
                                    if (curReturnObj)
                                        processOutput[process] = MARK_MESSAGE.CreateDocumentsFromMark(curMarkMessage.Message.Value);
                                    else
                                        processOutput[process] = curMarkMessage.Message.Value;
                                }
                                // The message also goes out under the fixed key "MARK_MESSAGE", so
                                // a caller can read the entity beside the document.
                                processOutput["MARK_MESSAGE"] = curMarkMessage;
                            }
                        }
                        finally
                        {
                            PIX_Locker.Set(lockKey);
                        }
                        // The ticket is fetched after the document lock is released. GetTicket
                        // takes its own lock on the same document id.
                        if (GetTiket)
                        {
                            // The ticket is requested only for an outgoing message that has no
                            // ticket yet. Incoming messages and messages that already have a
                            // ticket are left alone.
                            if (curMarkMessage != null)
                                if (curMarkMessage.MessageType.Value == 0)
                                    if (curMarkMessage.Tiket.IsNull)
                                    {
                                        // GetTicket runs with NeedReturn false and its output is
                                        // not read. That case stores the ticket on the message
                                        // itself.
                                        Process processGetTiket = new Process("GetTicket", curMarkMessage) { NeedReturn = false };
                                        processGetTiket.SetParameterValue("token", token);
                                        processGetTiket.SetParameterValue("ClientId", ClientId);
                                        processGetTiket.Run();
                                    }
                        }
                    }
                    break;
                case "FullInfoSGTINProcess":
                    {
                        // The SGTIN is the process object and goes into the path as is. The
                        // reply's JSON text is returned unparsed.
                        var token = (string)process.GetParameter("token");
                        var sgtin = (string)process.Object;
                        var ClientId = (string)process.GetParameter("ClientId");
                        if (!String.IsNullOrEmpty(sgtin))
                        {
                            var output = Request(process, null, string.Format("/reestr/sgtin/{0}", sgtin), Method.Get, token, 500, ClientId, "reestr/sgtin");
                            processOutput[process] = output.Content;
                        }
                        else
                            throw new ClientInformationException("Не указан SGTIN!",
                                           "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                    }
                    break;
                case "PublikInfoSGTINByFilterProcess":
                    {
                        String sgtin = (String)process.Object;
                        var ClientId = (String)process.GetParameter("ClientId");
                        String token = (String)process.GetParameter("token");
                        if (!String.IsNullOrEmpty(sgtin))
                        {
                            // A one-element list filter is sent, the same request shape that the
                            // batch fill further down uses with up to 500 codes.
                            RequestPublikInfoSGTINByFilter requestPublikInfoSGTINByFilter = new RequestPublikInfoSGTINByFilter();
                            SgtinsFilter filter = new SgtinsFilter();
                            filter.sgtins = new String[1];
                            filter.sgtins[0] = sgtin;
                            requestPublikInfoSGTINByFilter.filter = filter;
                            // Request is called here with seven arguments, without the last
                            // argument the other cases pass.
                            var output = Request(process, requestPublikInfoSGTINByFilter, "/reestr/sgtin/public/sgtins-by-list", Method.Post, token, 5000, ClientId);
                            // The raw JSON text of the public registry reply is the output.
                            processOutput[process] = output.Content;
                        }
                        else
                            throw new ClientInformationException("Не указан SGTIN!",
                                           "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);

                    }
                    break;

                case "FullInfoGTINProcess":
                    {
                        var token = (string)process.GetParameter("token");
                        var gtin = (string)process.Object;
                        var ClientId = (string)process.GetParameter("ClientId");
                        if (!String.IsNullOrEmpty(gtin))
                        {
                            // The GTIN lookup is a GET on the public product path, and the JSON
                            // body is returned unparsed.
                            var output = Request(process, null, string.Format("/reestr/med_products/public/{0}", gtin), Method.Get, token, 500, ClientId, "/reestr/med_products/public");
                            processOutput[process] = output.Content;
                        }
                        else
                            throw new ClientInformationException("Не указан SGTIN!",
                                           "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                    }
                    break;
                case "GetSgtinInfoByStorageProcess":
                    {
                        // The storage supplies two things: its accounting system's client id for
                        // the requests, and its MarkID, sent as sys_id in the filter.
                        STORAGE curStor = (STORAGE)process.Object;
                        curStor.FetchAttributes = new PathsCollection();
                        curStor.FetchAttributes.Add(new Path(STORAGE.sipAccountingSystem, ACCOUNTING_SYSTEM.siaClientId));
                        curStor.FetchAttributes.Add(STORAGE.siaMarkID);
                        curStor.Fetch(false);
                        String token = (String)process.GetParameter("token");
                        if (!String.IsNullOrEmpty(token))
                        {
                            // Maps each marked SGTIN to every REMAINS row carrying it, because one
                            // code can sit on several remainder rows and all of them get the
                            // register status.
                            var dicExistSgtin = new Dictionary<String, List<Guid>>();
                            // Every REMAINS and UNRECOGNIZED_KIZ instance below is obtained from
                            // this one Apartment.
                            Apartment apartment = new Apartment();
                            QueryValue qvRemains = new QueryValue();
                            qvRemains.EntityName = REMAINS.EntityName;
                            Criteria c = new Criteria();
                            // Only remainders of this storage take part.
                            c.Add(REMAINS.sipStorage, curStor);
                            // Excludes empty GTIN/serial values, so only marked remainders take
                            // part in the match.
                            c.Add(REMAINS.siaGTINSerialNumber, new ConstOperand(String.Empty), true);
                            qvRemains.Condition = c;
                            // Two values are selected per row: GTIN/serial first, REMAINS id
                            // second.
                            qvRemains.Value = new LexemList(REMAINS.siaGTINSerialNumber, REMAINS.siaRemainsID);
                            foreach (var item in qvRemains.Run())
                            {
                                // Each row comes back as object[][]. The SGTIN is at [0][0] and
                                // the remainder id at [0][1], in the order of the LexemList above.
                                object[][] curItem = (object[][])item;
                                var curSgtin = (String)curItem[0][0];
                                var curGuid = (Guid)curItem[0][1];
                                List<Guid> curList;
                                // Example: two remainder rows that share one SGTIN give that SGTIN
                                // a list of both ids, and both rows receive the status below.
                                if (dicExistSgtin.TryGetValue(curSgtin, out curList))
                                {
                                    curList.Add(curGuid);
                                }
                                else
                                {
                                    curList = new List<Guid>();
                                    curList.Add(curGuid);
                                    dicExistSgtin.Add(curSgtin, curList);
                                }
                            }

                            // Page size for the register's SGTIN filter. start_from advances by
                            // this amount after each page.
                            Int32 count = 100;
                            Int32 start_from = 0;
                            while (true)
                            {
                                // A new batch is built for each page, so a failure on one page
                                // leaves the earlier pages already written.
                                Process process_Task = new Process("BLANK_PROCESS");
                                process_Task.NeedReturn = false;
                                RequestSgtin requestSgtin = new RequestSgtin();
                                SgtinFilter filter = new SgtinFilter();
                                // sys_id is the storage's MarkID, so the register returns the
                                // codes it holds for this storage.
                                filter.sys_id = curStor.MarkID.Value;
                                requestSgtin.filter = filter;
                                requestSgtin.start_from = start_from;
                                requestSgtin.count = count;
                                Int32 curRead = 0;
                                // Each page is a POST with start_from and count. The client id
                                // comes from the storage, not from a parameter.
                                var outputSgtin = Request(process, requestSgtin, "/reestr/sgtin/filter", Method.Post, token, 5000, curStor.AccountingSystem.ClientId.Value.ToString());
                                var sgtinsResult = JsonConvert.DeserializeObject<ResponseSgtin>(outputSgtin.Content);

                                // Paging stops on an empty page or when the rows read equal the
                                // reported total. curRead is reset on every iteration, so the
                                // total check only ends the loop when everything fits on a single
                                // page. With count = 100 and total = 250, the loop instead runs
                                // until the register returns an empty page.
                                if (sgtinsResult.entries.Length == 0)
                                    break;
                                curRead += sgtinsResult.entries.Length;

                                foreach (SgtinExtended sgtin in sgtinsResult.entries)
                                {
                                    List<Guid> exitList;
                                    if (dicExistSgtin.TryGetValue(sgtin.sgtin, out exitList))
                                    {
                                        foreach (var idGuid in exitList)
                                        {
                                            // The remainder is obtained from the shared Apartment
                                            // by id. It receives the status text and the
                                            // withdrawal type as an int, and is queued as an
                                            // update.
                                            REMAINS oldRemains = (REMAINS)apartment.GetInstance(REMAINS.EntityName, idGuid);
                                            oldRemains.SgtinMdlpStatus.Value = sgtin.status.ToString();
                                            oldRemains.MdlpWithdrawalType.Value = (int)sgtin.withdrawal_type.Value;
                                            process_Task.Add(KernelUpdateProcess.Create(oldRemains));
                                        }
                                    }
                                    else
                                    {
                                        // A code that the register lists for this storage but no
                                        // remainder carries becomes a new UNRECOGNIZED_KIZ row
                                        // holding the full JSON entry.
                                        UNRECOGNIZED_KIZ unrecognizedKIZ = (UNRECOGNIZED_KIZ)apartment.GetInstance(UNRECOGNIZED_KIZ._Entity, true);
                                        // The storage is obtained again by id in the new row's own
                                        // Apartment instead of reusing curStor.
                                        unrecognizedKIZ.Storage = (STORAGE)unrecognizedKIZ.Apartment.GetInstance(STORAGE.EntityName, curStor.StorageID.Value);
                                        unrecognizedKIZ.Sgtin.Value = sgtin.sgtin;
                                        unrecognizedKIZ.Name.Value = sgtin.sell_name;
                                        unrecognizedKIZ.Response.Value = JsonConvert.SerializeObject(sgtin);
                                        process_Task.Add(KernelInsertProcess.Create(unrecognizedKIZ));
                                    }


                                }
                                // Each page's updates and inserts run as one batch before the next
                                // page is requested.
                                process_Task.Run();
                                if (sgtinsResult.total == curRead)
                                    break;
                                // With count 100, successive pages start at 0, 100, 200 and so on.
                                start_from += count;

                            }

                        }
                        else
                            throw new ClientInformationException("Не указан Токен!",
                                           "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                    }
                    break;
                case "UnpackSSCCProcess":
                    {
                        // Both unpack cases lock on the current storage id, so unpacking within
                        // one storage is serialized.
                        String lockKey = PIX_Locker.Wait(LocalConfiguration.Storage.StorageID.Value.ToString());
                        try
                        {
                            // The process object is a LexemList of container ids, used as the IN
                            // list in the query below.
                            LexemList objChTables = (LexemList)process.Object;
                            String token = (String)process.GetParameter("token");
                            String ClientId = (String)process.GetParameter("ClientId");
                            // An empty list does nothing, although the key is still taken and
                            // released.
                            if (objChTables.Count > 0)
                            {
                                // One query loads all chosen containers, with everything the
                                // checks and FillInvFromSSCC read. That includes price, VAT,
                                // serial, dates, contract data, package forms, the invoice state
                                // with its items and containers, and the composition message's
                                // ticket, schema and status.
                                Query query = new Query();
                                query.EntityName = SHIPPING_CONTAINER.EntityName;
                                query.TempTableMode = true;
                                query.ReturnAttributes = new PathsCollection();
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.siaPrice));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.siaVat_Value));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.siaSerial));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.siaExpirationDate));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.sipSupplierContractAbr));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.sipBillOfGoods));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.siaSSCC));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.siaComment));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.siaExpirationDate));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.siaLotNumber));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.sipInfoSSCCMarkMessage, MARK_MESSAGE.siaTiket));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.sipInfoSSCCMarkMessage, MARK_MESSAGE.sipSchema));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.sipInfoSSCCMarkMessage, MARK_MESSAGE.sichMarkStatus));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.sipStorageInvoice, STORAGE_INVOICE.sichState));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.sipStorageInvoice, STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaGTINSerialNumber));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.sipStorageInvoice, STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.siaSSCC));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.sipSupplierContract, SUPPLIER_CONTRACT.sipSupplierContractAbr));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice, PRODUCT_FORM.sipPackageType, PACKAGE_TYPE.siaName));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.sipBillOfGoods, BILL_OF_GOODS.sipcWriteOff, PRODUCT_FORM.sipPackageType, PACKAGE_TYPE.siaName));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice, PRODUCT_FORM.siaOrdinalNumber));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.sipBillOfGoods, BILL_OF_GOODS.sipcWriteOff, PRODUCT_FORM.siaOrdinalNumber));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficient));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficientType));
                                query.ReturnAttributes.Add(new Path(SHIPPING_CONTAINER.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.siaWriteOff));
                                query.Condition = new Criterion(SHIPPING_CONTAINER.siaShippingContainerID,
                                                                        QueryValue.OperatorInList, objChTables);
                                QueryResult queryResult = query.Run();
                                // Containers are handled one by one, each with its own batch run
                                // at the end of its iteration. An error on a later container
                                // therefore leaves earlier ones already unpacked.
                                foreach (SHIPPING_CONTAINER shippingContainer in queryResult)
                                {
                                    // Unpacking needs price, VAT, serial, expiration date,
                                    // contract, contract abbreviation and bill of goods on the
                                    // container. Items created from it inherit these.
                                    if (shippingContainer.Price.IsNull || shippingContainer.Vat_Value.IsNull || shippingContainer.Serial.IsNull ||
                                        shippingContainer.ExpirationDate.IsNull || shippingContainer.SupplierContract == null ||
                                        shippingContainer.SupplierContractAbr == null || shippingContainer.BillOfGoods == null)
                                    {
                                       throw new ClientInformationException("Ошибка! В SSCC(" + shippingContainer.SSCC.Value + ") не заполнены обязательные поля для расформирования!",
                                        "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                    }
                                    // An approved invoice may not be changed. This is checked per
                                    // container before anything is written.
                                    if (shippingContainer.StorageInvoice.State.Value == STORAGE_INVOICE.State_.Approved)
                                        throw new ClientInformationException("Накладная проведена! Любые действия с накладной запрещены!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                    // The composition message is read through the loaded path. A
                                    // container without one cannot be unpacked.
                                    MARK_MESSAGE curInfo = shippingContainer.GetAttribute(SHIPPING_CONTAINER.sipInfoSSCCMarkMessage) as MARK_MESSAGE;
                                    if (curInfo == null)
                                        throw new ClientInformationException("В SSCC(" + shippingContainer.SSCC.Value + ") отсутствует информация о составе упаковки!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                    String curTiket = String.Empty;
                                    if (!String.IsNullOrEmpty(curInfo.Tiket.Value))
                                    {
                                        curTiket = curInfo.Tiket.Value;
                                    }
                                    else
                                    {
                                        // GetTicket runs while the storage key is held, and takes
                                        // its own key on the document id. NeedReturn is false, yet
                                        // the output is read from the result keyed by that
                                        // process.
                                        Process curProcessTiket = new Process("GetTicket", curInfo);
                                        curProcessTiket.NeedReturn = false;
                                        curProcessTiket.SetParameterValue("token", token);
                                        curProcessTiket.SetParameterValue("ClientId", ClientId);
                                        var resultTiket = curProcessTiket.Run();
                                        String curBattonTiket = resultTiket[curProcessTiket] as String;
                                        if (curBattonTiket != null)
                                            curTiket = curBattonTiket;
                                    }

                                    // The composition ticket is either the stored one or a freshly
                                    // downloaded one. Without it the container cannot be unpacked.
                                    if (!String.IsNullOrEmpty(curTiket))
                                    {
                                        // Inserts and updates for this container collect in this
                                        // blank process until it runs at the end.
                                        Process process_Task = new Process("BLANK_PROCESS");

                                        XmlDocument curXmlDoc = new XmlDocument();
                                        curXmlDoc.LoadXml(curTiket);
                                        XmlSerializer serializer1 = new XmlSerializer(typeof(documents));
                                        documents curResponse;
                                        using (MemoryStream outputStream = new MemoryStream())
                                        {
                                            curXmlDoc.Save(outputStream);
                                            outputStream.Position = 0;
                                            curResponse = (documents)serializer1.Deserialize(outputStream);
                                        }
                                        // Only a result item has an operation_result. Other ticket
                                        // contents skip this test.
                                        result curResult = curResponse.Item as result;
                                        // A ticket whose operation did not complete means the
                                        // container composition cannot be trusted, so unpacking
                                        // stops.
                                        if (curResult != null && curResult.operation_result != operation_result_type_enum.Completed)
                                        {
                                            throw new ClientInformationException(
                                                String.Format("Ошибка в квитанции документа о составе упаковки! SSCC - {0}", shippingContainer.SSCC.Value),
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                        }
                                        // Existing items are indexed by SGTIN, so a code already
                                        // on the invoice is marked checked instead of being
                                        // inserted again. A duplicate code on the invoice is an
                                        // error.
                                        Dictionary<String, INVOICE_ITEM> dictionaryInvoiveItem = new Dictionary<String, INVOICE_ITEM>();
                                        // Items with an empty code are skipped, so uncoded items
                                        // never clash in the index.
                                        foreach (INVOICE_ITEM invoiceItem in shippingContainer.StorageInvoice.InvoiceItems)
                                        {
                                            if (!String.IsNullOrEmpty(invoiceItem.GTINSerialNumber.Value))
                                            {
                                                if (!dictionaryInvoiveItem.ContainsKey(invoiceItem.GTINSerialNumber.Value))
                                                    dictionaryInvoiveItem.Add(invoiceItem.GTINSerialNumber.Value, invoiceItem);
                                                else
                                                    throw new ClientInformationException(
                                                   String.Format("Дубль SGTIN - {0}", invoiceItem.GTINSerialNumber.Value),
                                               "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                            }
                                        }

                                        // Containers are indexed by SSCC so FillInvFromSSCC can
                                        // reuse nested containers that already exist. A duplicate
                                        // SSCC is an error.
                                        Dictionary<String, SHIPPING_CONTAINER> dictionaryShippingContainer = new Dictionary<String, SHIPPING_CONTAINER>();
                                        // Containers are indexed whatever their SSCC, so two empty
                                        // SSCCs count as a duplicate.
                                        foreach (SHIPPING_CONTAINER curDicSHC in shippingContainer.StorageInvoice.ShippingContainers)
                                        {
                                            if (!dictionaryShippingContainer.ContainsKey(curDicSHC.SSCC.Value))
                                                dictionaryShippingContainer.Add(curDicSHC.SSCC.Value, curDicSHC);
                                            else
                                                throw new ClientInformationException(
                                                   String.Format("Дубль SSCC - {0}", curDicSHC.SSCC.Value),
                                               "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);

                                        }
                                        // The same ticket text is turned into a typed document,
                                        // and its runtime type decides which unpack path below
                                        // applies.
                                        var curDocuments = MARK_MESSAGE.CreateDocumentsFromMark(curTiket);

                                        // A kiz_info ticket lists the container's SGTINs directly.
                                        // Each unknown SGTIN becomes a new item with amount 1,
                                        // marked checked by the register but not by the scanner.
                                        if (curDocuments is kiz_info)
                                        {
                                            kiz_info kiz_Info = curDocuments as kiz_info;
                                            // found false means the register does not know this
                                            // SSCC. That case is raised as an error below.
                                            if (kiz_Info.result.found)
                                            {
                                                // Only a kiz_infoSscc_down item is unpacked. Any
                                                // other Item leaves the batch empty, and it still
                                                // runs.
                                                if (kiz_Info.Item != null)
                                                {
                                                    var kiz_infoSscc_down = kiz_Info.Item as kiz_infoSscc_down;
                                                    if (kiz_infoSscc_down != null)
                                                    {

                                                        foreach (kiz_infoSscc_downTree kiz_infoSscc_downTree in kiz_infoSscc_down.tree)
                                                        {
                                                            // String entries pass this test but produce nothing,
                                                            // because the cast below yields null for them.
                                                            if (kiz_infoSscc_downTree.Item is kiz_infoSscc_downTreeSgtin || kiz_infoSscc_downTree.Item is String)
                                                            {
                                                                kiz_infoSscc_downTreeSgtin curkiz_infoSscc_downTreeSgtin = kiz_infoSscc_downTree.Item as kiz_infoSscc_downTreeSgtin;
                                                                if (curkiz_infoSscc_downTreeSgtin != null)
                                                                {
                                                                    INVOICE_ITEM curInvoiceItem = null;
                                                                    // The SGTIN from info_sgtin is looked up in the item
                                                                    // index built above.
                                                                    if (!dictionaryInvoiveItem.TryGetValue(curkiz_infoSscc_downTreeSgtin.info_sgtin.sgtin, out curInvoiceItem))
                                                                    {
                                                                        // A new child is added to the invoice's item
                                                                        // collection and queued for insert further down.
                                                                        curInvoiceItem = (INVOICE_ITEM)shippingContainer.StorageInvoice.InvoiceItems.AddNewChild();
                                                                        curInvoiceItem.MarkCheck.Value = true;
                                                                        curInvoiceItem.ScanerCheck.Value = false;
                                                                        // Each SGTIN is one unit, so the amount is always 1.
                                                                        curInvoiceItem.Amount.Value = 1;
                                                                        curInvoiceItem.GTINSerialNumber.Value = curkiz_infoSscc_downTreeSgtin.info_sgtin.sgtin;
                                                                        if (curkiz_infoSscc_downTreeSgtin.info_sgtin.expiration_date != null &&
                                                                            !String.IsNullOrEmpty(curkiz_infoSscc_downTreeSgtin.info_sgtin.expiration_date))
                                                                        {
                                                                            // An expiration date that does not parse is left
                                                                            // empty instead of failing the whole unpack.
                                                                            if (DateTime.TryParse(curkiz_infoSscc_downTreeSgtin.info_sgtin.expiration_date, out DateTime curDate))
                                                                                curInvoiceItem.ExpirationDate.Value = curDate;
                                                                        }
                                                                        // Series is copied from series_number without a
                                                                        // check.
                                                                        curInvoiceItem.Series.Value = curkiz_infoSscc_downTreeSgtin.info_sgtin.series_number;
                                                                        // New items are added to the index so a repeated
                                                                        // SGTIN in the same tree updates that item instead
                                                                        // of creating a second one.
                                                                        dictionaryInvoiveItem.Add(curkiz_infoSscc_downTreeSgtin.info_sgtin.sgtin, curInvoiceItem);
                                                                        process_Task.Add(KernelInsertProcess.Create(curInvoiceItem));
                                                                    }
                                                                    else
                                                                    {
                                                                        // An item already on the invoice only gets MarkCheck
                                                                        // set. Its other fields stay as they are.
                                                                        curInvoiceItem.MarkCheck.Value = true;
                                                                        process_Task.Add(KernelUpdateProcess.Create(curInvoiceItem));
                                                                    }
                                                                }

                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                                throw new ClientInformationException("SSCC(" + shippingContainer.SSCC.Value + ") в МДЛП не найден!",
                                                   "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                        }
                                        else
                                        {
                                            // A hierarchy_info ticket is expanded recursively. The
                                            // container is flagged disbanded and queued for update
                                            // once for every child.
                                            if (curDocuments is hierarchy_info)
                                            {
                                                hierarchy_info hierarchy_Info = curDocuments as hierarchy_info;

                                                // sscc_down and sscc_info are tested before
                                                // childs.Length is read, so the && chain stops
                                                // before touching a missing part.
                                                if (hierarchy_Info.sscc_down != null && hierarchy_Info.sscc_down.sscc_info != null &&
                                                    hierarchy_Info.sscc_down.sscc_info.childs.Length > 0)
                                                {
                                                    foreach (var item in hierarchy_Info.sscc_down.sscc_info.childs)
                                                    {
                                                        // FillInvFromSSCC receives the child, the parent
                                                        // container, the process, both indexes and this
                                                        // container's batch. Whatever it queues runs with
                                                        // that batch below.
                                                        FillInvFromSSCC(item, shippingContainer, process, dictionaryInvoiveItem, dictionaryShippingContainer, process_Task);
                                                        shippingContainer.Disbanded.Value = true;
                                                        process_Task.Add(KernelUpdateProcess.Create(shippingContainer));

                                                    }

                                                }
                                                else
                                                    throw new ClientInformationException("В SSCC(" + shippingContainer.SSCC.Value + ") не удалось разобрать xml, обратитесь к администратору!",
                                                    "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                            }
                                        }
                                        // All inserts and updates for this container run together
                                        // as one batch.
                                        process_Task.Run();
                                    }
                                    else
                                        throw new ClientInformationException("В SSCC(" + shippingContainer.SSCC.Value + ") отсутствует информация о составе упаковки!",
                                                "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                }
                            }
                        }
                        finally
                        {
                            PIX_Locker.Set(lockKey);
                        }

                    }
                    break;
                case "UnpackSSCCAllProcess":
                    {
                        // A non-invoice object ends the case quietly, before any key is taken.
                        STORAGE_INVOICE curInvoice = process.Object as STORAGE_INVOICE;
                        if (curInvoice == null)
                            break;
                        // Only the token is a parameter here. The client id is read from the
                        // invoice's storage later.
                        String token = (String)process.GetParameter("token");

                        String lockKey = PIX_Locker.Wait(LocalConfiguration.Storage.StorageID.Value.ToString());
                        try
                        {
                            // Only State is loaded first, so the approved check runs before the
                            // large fetch below.
                            curInvoice.FetchAttributes = new PathsCollection(new Path(STORAGE_INVOICE.sichState));
                            // The state is reloaded before any change, so an invoice that is
                            // already approved is never modified.
                            curInvoice.Fetch(true);
                            if (curInvoice.State.Value == STORAGE_INVOICE.State_.Approved)
                                throw new ClientInformationException("Накладная проведена! Любые действия с накладной запрещены!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                            curInvoice.FetchAttributes = new PathsCollection();
                            // This client id path is what the GetTicket calls below receive as
                            // ClientId.
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.sipAccountingSystem, ACCOUNTING_SYSTEM.siaClientId));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaGTINSerialNumber));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.siaSSCC));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.sipInfoSSCCMarkMessage, MARK_MESSAGE.siaTiket));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.sipInfoSSCCMarkMessage, MARK_MESSAGE.sipSchema));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.sipInfoSSCCMarkMessage, MARK_MESSAGE.sichMarkStatus));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.siaPrice));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.siaVat_Value));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.siaComment));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.siaExpirationDate));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.siaLotNumber));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.sipSupplierContractAbr));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.sipSupplierContract, SUPPLIER_CONTRACT.sipSupplierContractAbr));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice, PRODUCT_FORM.sipPackageType, PACKAGE_TYPE.siaName));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.sipBillOfGoods, BILL_OF_GOODS.sipcWriteOff, PRODUCT_FORM.sipPackageType, PACKAGE_TYPE.siaName));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice, PRODUCT_FORM.siaOrdinalNumber));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.sipBillOfGoods, BILL_OF_GOODS.sipcWriteOff, PRODUCT_FORM.siaOrdinalNumber));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficient));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficientType));
                            curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.siaWriteOff));
                            curInvoice.Fetch(true, true);
                            Dictionary<String, INVOICE_ITEM> dictionaryInvoiveItem = new Dictionary<String, INVOICE_ITEM>();
                            foreach (INVOICE_ITEM invoiceItem in curInvoice.InvoiceItems)
                            {
                                // Every invoice item is indexed by SGTIN. An item without one, or
                                // a duplicate, makes Add throw, unlike the single-container path,
                                // which skips empty codes and reports duplicates.
                                dictionaryInvoiveItem.Add(invoiceItem.GTINSerialNumber.Value, invoiceItem);
                            }
                            // Containers are indexed by SSCC with plain Add, so a duplicate SSCC
                            // throws without the named message that the single-container path
                            // gives.
                            Dictionary<String, SHIPPING_CONTAINER> dictionaryShippingContainer = new Dictionary<String, SHIPPING_CONTAINER>();
                            foreach (SHIPPING_CONTAINER curDicSHC in curInvoice.ShippingContainers)
                            {
                                dictionaryShippingContainer.Add(curDicSHC.SSCC.Value, curDicSHC);
                            }

                            // Each container gets its own batch, run after that container is
                            // processed. An error on a later container leaves earlier containers
                            // already unpacked.
                            foreach (SHIPPING_CONTAINER item in curInvoice.ShippingContainers)
                            {
                                var process_Task = new Process("BLANK_PROCESS");
                                // Each container's composition message comes from the loaded path.
                                // A missing one stops the whole run with an error naming that
                                // SSCC.
                                MARK_MESSAGE curInfo = item.GetAttribute(SHIPPING_CONTAINER.sipInfoSSCCMarkMessage) as MARK_MESSAGE;
                                if (curInfo == null)
                                    throw new ClientInformationException("В SSCC(" + item.SSCC.Value + ") отсутствует информация о составе упаковки!",
                                        "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                String curTiket = String.Empty;
                                // The stored ticket is reused only when the message status is
                                // Completed and a ticket is present. Otherwise it is requested
                                // again.
                                if (!curInfo.MarkStatus.IsNull && curInfo.MarkStatus.Value == MARK_STATES_.Completed && !String.IsNullOrEmpty(curInfo.Tiket.Value))
                                {
                                    curTiket = curInfo.Tiket.Value;
                                }
                                else
                                {
                                    Process curProcessTiket = new Process("GetTicket", curInfo);
                                    curProcessTiket.NeedReturn = false;
                                    curProcessTiket.SetParameterValue("token", token);
                                    // The client id comes from the invoice's storage accounting
                                    // system, loaded by the fetch above, not from a parameter.
                                    curProcessTiket.SetParameterValue("ClientId", curInvoice.Storage.AccountingSystem.ClientId.Value);
                                    var resultTiket = curProcessTiket.Run();
                                    String curBattonTiket = resultTiket[curProcessTiket] as String;
                                    if (curBattonTiket != null)
                                        curTiket = curBattonTiket;
                                }

                                // An empty ticket here means that both the stored ticket and the
                                // fetched one were missing.
                                if (!String.IsNullOrEmpty(curTiket))
                                {
                                    XmlDocument curXmlDoc = new XmlDocument();
                                    curXmlDoc.LoadXml(curTiket);
                                    XmlSerializer serializer1 = new XmlSerializer(typeof(documents));
                                    documents curResponse;
                                    using (MemoryStream outputStream = new MemoryStream())
                                    {
                                        curXmlDoc.Save(outputStream);
                                        outputStream.Position = 0;
                                        curResponse = (documents)serializer1.Deserialize(outputStream);
                                    }
                                    result curResult = curResponse.Item as result;
                                    // A ticket whose operation did not complete stops the run at
                                    // this container, before its batch runs.
                                    if (curResult != null && curResult.operation_result != operation_result_type_enum.Completed)
                                    {
                                        throw new ClientInformationException("В SSCC(" + item.SSCC.Value + ") ошибка в квитанции документа о составе упаковки! SSCC - " + item.SSCC.Value,
                                       "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                    }

                                    // Only hierarchy documents are unpacked here. Any other ticket
                                    // content leaves the batch empty, yet the batch still runs.
                                    var curDocuments = MARK_MESSAGE.CreateDocumentsFromMark(curTiket) as hierarchy_info;

                                    if (curDocuments != null)
                                    {
                                        if (curDocuments.sscc_down != null && curDocuments.sscc_down.sscc_info != null &&
                                            curDocuments.sscc_down.sscc_info.childs.Length > 0)
                                        {
                                            foreach (var child in curDocuments.sscc_down.sscc_info.childs)
                                            {
                                                // FillInvFromSSCC receives invoice-wide indexes, so
                                                // codes that an earlier container placed are found
                                                // again here.
                                                FillInvFromSSCC(child, item, process, dictionaryInvoiveItem, dictionaryShippingContainer, process_Task);
                                                item.Disbanded.Value = true;
                                                process_Task.Add(KernelUpdateProcess.Create(item));

                                            }

                                        }
                                        else
                                            throw new ClientInformationException("В SSCC(" + item.SSCC.Value + ") не удалось разобрать xml, обратитесь к администратору!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                    }
                                    process_Task.Run();
                                }
                                else
                                    throw new ClientInformationException("В SSCC(" + item.SSCC.Value + ") отсутствует информация о составе упаковки!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                            }
                        }
                        finally
                        {
                            PIX_Locker.Set(lockKey);
                        }
                    }
                    break;
                case "CreateInvoiceFromMarkDocumentProcess":
                    {
                        // MarkMessage and Contract are read with 'as', so a value of the wrong
                        // type is reported as not given.
                        MARK_MESSAGE markMessage = process.GetParameter("MarkMessage") as MARK_MESSAGE;
                        SUPPLIER_CONTRACT curSupplierContract = process.GetParameter("Contract") as SUPPLIER_CONTRACT;
                        if (markMessage == null)
                            throw new ClientInformationException("Не указан входящий документ из МДЛП!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                        if (curSupplierContract == null)
                            throw new ClientInformationException("Не указан договор!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                        // Only move-order and state-dispatch notifications can become invoices.
                        // Number, date, sender and receiver come from whichever of the two it is.
                        if (process.Object is move_order_notification || process.Object is state_dispatch_notification)
                        {
                            // Exactly one of the two casts succeeds, since the test above admits
                            // only these two types.
                            move_order_notification notification = process.Object as move_order_notification;
                            state_dispatch_notification notification2 = process.Object as state_dispatch_notification;
                            markMessage.FetchAttributes = new PathsCollection();
                            markMessage.FetchAttributes.Add(new Path(MARK_MESSAGE.sipSchema));
                            markMessage.Fetch(false);
                            // For a state_dispatch_notification, notification is null, so all four
                            // values come from notification2.
                            String curNumber = notification != null ? notification.doc_num : notification2.doc_num;
                            String curDate = notification != null ? notification.doc_date : notification2.doc_date;
                            String curSender = notification != null ? notification.subject_id : notification2.subject_id;
                            String curRecv = notification != null ? notification.receiver_id : notification2.receiver_id;
                            STORAGE_INVOICE_ADD curInvoiceAdd = null;
                            Query query = new Query();
                            query.EntityName = STORAGE_INVOICE_ADD.EntityName;
                            query.Top = 1;
                            // The query has Top 1, so Count == 1 below means that any match was
                            // found.
                            query.TempTableMode = true;
                            Criteria criteria = new Criteria();
                            // The document number is matched against the shipment document number,
                            // not the invoice's own number.
                            criteria.Add(STORAGE_INVOICE.siaShipmentDocumentNumber, curNumber);
                            // DateTime.Parse throws on a malformed document date. The fallback
                            // path below uses TryParse and leaves the shipment date empty instead.
                            criteria.Add(STORAGE_INVOICE.siaShipmentDate, DateTime.Parse(curDate));
                            criteria.Add(new Path(STORAGE_INVOICE.sipSupplierContract), curSupplierContract);
                            Criteria criteria1 = new Criteria(ConditionType.Or);
                            // The Or group accepts an invoice whose storage MarkID equals either
                            // the sender id or the receiver id from the document.
                            criteria1.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.siaMarkID), curSender);
                            criteria1.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.siaMarkID), curRecv);
                            criteria.Add(criteria1);
                            // First choice is a single new incoming invoice with the same shipment
                            // number, date and contract whose storage is either the sender or the
                            // receiver. Its items are refilled from the document.
                            criteria.Add(new Path(STORAGE_INVOICE.sichState), STORAGE_INVOICE.State_.New);
                            query.Condition = criteria;
                            QueryResult result = query.Run();
                            if (result.Count == 1)
                            {
                                curInvoiceAdd = (STORAGE_INVOICE_ADD)result[0];
                                // FillItemFromMark receives the notification itself and the
                                // matched invoice.
                                INVOICE_ITEM.FillItemFromMark(process.Object, (STORAGE_INVOICE)curInvoiceAdd);
                            }
                            else
                            {
                                // Second choice is a between-storage write-off to this storage
                                // matching number, date, contract, sender and receiver. Its
                                // incoming invoice is created from it, and only once.
                                query = new Query();
                                query.EntityName = INVOICE_WRITE_OFF_BETWEEN_STORAGE._Entity;
                                query.Top = 1;
                                // Only the state of the linked incoming invoice is loaded, enough
                                // to tell whether that invoice exists.
                                query.ReturnAttributes = new PathsCollection(new Path(INVOICE_WRITE_OFF_BETWEEN_STORAGE.silStorageInvoiceAdd, STORAGE_INVOICE.sichState));
                                criteria = new Criteria();
                                // Here the number and date are matched against the write-off's own
                                // Number and Date, not the shipment fields.
                                criteria.Add(STORAGE_INVOICE.siaNumber, curNumber);
                                criteria.Add(STORAGE_INVOICE.siaDate, DateTime.Parse(curDate));
                                criteria.Add(new Path(STORAGE_INVOICE.sipSupplierContract), curSupplierContract);
                                // The consumer must be the configured storage, and its MarkID must
                                // equal the receiver id.
                                criteria.Add(new Path(INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer), LocalConfiguration.Storage);
                                criteria.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.siaMarkID), curSender);
                                criteria.Add(new Path(INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer, STORAGE.siaMarkID), curRecv);
                                query.Condition = criteria;
                                result = query.Run();
                                if (result.Count == 1)
                                {
                                    INVOICE_WRITE_OFF_BETWEEN_STORAGE writeOffBetweenStorage = (INVOICE_WRITE_OFF_BETWEEN_STORAGE)result[0];
                                    if (writeOffBetweenStorage.StorageInvoiceAdd == null)
                                    {
                                        // CreateInvoiceAdd runs as a separate process on the
                                        // write-off. Its output is read from the result keyed by
                                        // that process.
                                        Process curProcess = new Process("CreateInvoiceAdd", writeOffBetweenStorage);
                                        curProcess.NeedReturn = false;
                                        STORAGE_INVOICE_ADD curNewInvoiceAdd = (STORAGE_INVOICE_ADD)curProcess.Run()[curProcess];
                                        // A null output leaves curInvoiceAdd null.
                                        if (curNewInvoiceAdd != null)
                                        {
                                            curNewInvoiceAdd.FetchAttributes = new PathsCollection();
                                            curNewInvoiceAdd.FetchAttributes.Add(new Path(STORAGE_INVOICE.sipMarkSchemes));
                                            curNewInvoiceAdd.Fetch(false);
                                            // The created incoming invoice must use the same
                                            // marking schema as the document.
                                            if (curNewInvoiceAdd.MarkSchemes.Code.Value != markMessage.Schema.Code.Value)
                                            {
                                                // The mismatch is raised before anything from the
                                                // document is filled in.
                                                throw new ClientInformationException("Схема в складе не равна указанной!",
                                                "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                            }
                                            curInvoiceAdd = curNewInvoiceAdd;
                                            INVOICE_ITEM.FillItemFromMark(process.Object, (STORAGE_INVOICE)curInvoiceAdd);
                                        }
                                    }
                                    else
                                    {
                                        throw new ClientInformationException("Выбранный документ уже был обработан!",
                                               "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                    }
                                }
                                else
                                {
                                    // With no match, a new incoming invoice is built for the
                                    // current storage. The sender is set only when exactly one
                                    // storage has the document's sender id.
                                    curInvoiceAdd = (STORAGE_INVOICE_ADD)markMessage.Apartment.GetInstance(STORAGE_INVOICE_ADD.EntityName, true);
                                    // The number comes from GEN_NUMBERS.GetNumberName for the new
                                    // invoice.
                                    curInvoiceAdd.Number.Value = GEN_NUMBERS.GetNumberName(curInvoiceAdd).ToString();
                                    // The invoice date is today's date from the configured clock.
                                    // The document date goes only to ShipmentDate.
                                    curInvoiceAdd.Date.Value = LocalConfiguration.GetDateTime().Date;
                                    curInvoiceAdd.Storage = LocalConfiguration.Storage;
                                    // PaymentType is set only when the contract has an
                                    // abbreviation with a payment type. It is obtained again by
                                    // code in the invoice's Apartment.
                                    if (curSupplierContract.SupplierContractAbr != null && curSupplierContract.SupplierContractAbr.PaymentType != null)
                                        curInvoiceAdd.PaymentType = (PAYMENT_TYPE)curInvoiceAdd.Apartment.GetInstance(PAYMENT_TYPE._Entity, curSupplierContract.SupplierContractAbr.PaymentType.Code.Value);
                                    // The contract is obtained again by id in the invoice's
                                    // Apartment instead of being attached as the caller passed it.
                                    curInvoiceAdd.SupplierContract = (SUPPLIER_CONTRACT)curInvoiceAdd.Apartment.GetInstance(SUPPLIER_CONTRACT._Entity, curSupplierContract.SupplierContractID.Value);
                                    curInvoiceAdd.MarkSchemes = (MARK_SCHEMES)curInvoiceAdd.Apartment.GetInstance(MARK_SCHEMES.EntityName, markMessage.Schema.Code.Value);
                                    DateTime curDateApply;
                                    if (DateTime.TryParse(curDate, out curDateApply))
                                        curInvoiceAdd.ShipmentDate.Value = curDateApply;
                                    curInvoiceAdd.ShipmentDocumentNumber.Value = curNumber;
                                    // The sender storage is found by MarkID. Top 1 yields at most
                                    // one id, read from cell [0, 0].
                                    QueryValue queryValue = new QueryValue(STORAGE.EntityName, new Criterion(STORAGE.siaMarkID, curSender));
                                    queryValue.Top = 1;
                                    queryValue.Value = STORAGE.siaStorageID;
                                    var curValue = queryValue.Run();
                                    if (curValue.Count == 1)
                                    {
                                        curInvoiceAdd.Sender = (STORAGE)curInvoiceAdd.Apartment.GetInstance(STORAGE.EntityName, curValue[0, 0]);
                                    }
                                    INVOICE_ITEM.FillItemFromMark(process.Object, (STORAGE_INVOICE)curInvoiceAdd);
                                }

                            }


                            if (curInvoiceAdd != null)
                            {
                                // The message is bound to the invoice and both are saved in one
                                // process, so the link and the invoice are stored together.
                                markMessage.ObjId.Value = curInvoiceAdd.InvoiceID.Value;
                                // The invoice is added to the message's Apartment with
                                // UpdateCloned before the save below.
                                markMessage.Apartment.Add(curInvoiceAdd, MergeOverwriteMode.UpdateCloned);
                                Process process_Save = GEst.Processes.SaveProcess.Create(curInvoiceAdd);
                                process_Save.Add(GEst.Processes.SaveProcess.Create(markMessage));
                                // Both saves are run as one process, so the message's ObjId and
                                // the invoice are stored by a single Run.
                                process_Save.Run();
                                // DropIsNewFlag is called only after the save process has run.
                                curInvoiceAdd.DropIsNewFlag();
                            }
                            // When CreateInvoiceAdd returned null, curInvoiceAdd stays null and
                            // this line fails.
                            processOutput[process] = curInvoiceAdd.GetTheSame(null);
                        }
                        else
                            throw new ClientInformationException("Документы указанного типа не могут быть обработаны!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                    }
                    break;
                case "CreateDocumentForRVProcess":
                    {
                        // The object is cast with 'as'. Its primary key keys the lock and becomes
                        // the message's ObjId.
                        BaseObject boForRV = process.Object as BaseObject;
                        bool NeedSave = true;
                        // NeedSave and Check default to true and are replaced only when the
                        // parameter is present, in which case it must be a bool.
                        if (process.GetParameterValue("NeedSave") != null)
                            NeedSave = (bool)process.GetParameterValue("NeedSave");

                        bool needCheack = true;
                        if (process.GetParameterValue("Check") != null)
                            needCheack = (bool)process.GetParameterValue("Check");
                        String lockKey = PIX_Locker.Wait(boForRV.PrimaryKeyAsString);
                        try
                        {
                            // Unless the caller disables the check, an object may have only one
                            // registrator message.
                            if (needCheack)
                            {
                                // The check query returns at most one id. Any existing registrator
                                // message for the same object counts.
                                QueryValue queryCanSend = new QueryValue();
                                queryCanSend.EntityName = REGISTRATOR_MESSAGE.EntityName;
                                queryCanSend.Top = 1;
                                queryCanSend.Value = REGISTRATOR_MESSAGE.siaRegistratorMessageID;
                                Criteria criteriaCanSend = new Criteria();
                                criteriaCanSend.Add(REGISTRATOR_MESSAGE.siaObjId, boForRV.PrimaryKeyAsString);
                                queryCanSend.Condition = criteriaCanSend;
                                if (queryCanSend.Run().Count > 0)
                                    throw new ClientInformationException("Документ для регистратора выбытия уже был создан!",
                                                    "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                            }
                            // User must be Guid text, since it becomes the message's creator.
                            String User = (String)process.GetParameter("User");
                            String Type = (String)process.GetParameter("Type");
                            if (String.IsNullOrEmpty(Type))
                                throw new ClientInformationException("Не указан тип операции!",
                                                        "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                            if (String.IsNullOrEmpty(User))
                                throw new ClientInformationException("Не указан пользователь!",
                                                        "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                            WRITE_OFF_REGISTRATORS_DICTIONARY rvObject = null;
                            // The new message is created first, so that its Apartment can hold the
                            // registrator instance found below.
                            REGISTRATOR_MESSAGE registrator_message = (REGISTRATOR_MESSAGE)BaseObject.GetInstance(REGISTRATOR_MESSAGE.EntityName, true);
                            // Each branch of the switch below sets both curTask and rvObject, or
                            // throws.
                            MarkServiceType.Task curTask = null;
                            // Builds the request for the disposal registrator. RECIPE and
                            // STORAGE_INVOICE give a disposal report (message type 2), and
                            // CHECK_MARK gives a mark check (message type 1).
                            switch (Type)
                            {
                                case "RECIPE":
                                    // RECIPE needs a STORAGE_INVOICE_FOR_MEDICAL_USE. Any other
                                    // entity throws on this cast.
                                    STORAGE_INVOICE_FOR_MEDICAL_USE curRecipe = (STORAGE_INVOICE_FOR_MEDICAL_USE)boForRV;
                                    curRecipe.FetchAttributes = new PathsCollection();
                                    curRecipe.FetchAttributes.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.sipWriteOffRegistratorsDictionary));
                                    curRecipe.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaGTINSerialNumber));
                                    curRecipe.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.siaBarcode));
                                    // The paths from GetPathsForSoldPart are added under the
                                    // invoice items collection, beside the code and barcode paths,
                                    // before the single Fetch.
                                    curRecipe.FetchAttributes.GetCollection(new Path(STORAGE_INVOICE.sicInvoiceItems)).Add(GetPathsForSoldPart());
                                    curRecipe.Fetch(false);
                                    TaskRegistrationDisposalReport taskRegistrationDisposalReport = new TaskRegistrationDisposalReport();
                                    taskRegistrationDisposalReport.type = "registerMarksByRequisites";
                                    taskRegistrationDisposalReport.documentOut = new DisposalReport();


                                    if (curRecipe.Storage.WriteOffRegistratorsDictionary == null)
                                        throw new ClientInformationException("У склада не указан РВ!",
                                                    "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                    rvObject = (WRITE_OFF_REGISTRATORS_DICTIONARY)registrator_message.Apartment.GetInstance(WRITE_OFF_REGISTRATORS_DICTIONARY.EntityName,
                                                                                                                            curRecipe.Storage.WriteOffRegistratorsDictionary.WriteOffRegistratorsDictionaryID.Value
                                                                                                                            );

                                    // Params must be a Dictionary<String, object> with the keys
                                    // RecipeDate, RecipeSerial, RecipeNumber and MedicalDevice. A
                                    // missing key throws KeyNotFoundException, and a value of the
                                    // wrong type throws on its cast.
                                    var dicReceipt = process.GetParameter("Params") as Dictionary<String, object>;
                                    if (dicReceipt == null)
                                        throw new ClientInformationException("Не указаны параметры рецепта!",
                                                    "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                    DateTime curRecipeDate = (DateTime)dicReceipt["RecipeDate"];
                                    String curReceiptSerial = (String)dicReceipt["RecipeSerial"];
                                    String curReceiptNumber = (String)dicReceipt["RecipeNumber"];
                                    bool curMedicalDevice = (bool)dicReceipt["MedicalDevice"];
                                    taskRegistrationDisposalReport.documentOut.type = DisposalReport_Type_Enum.RECEIPT;
                                    // MedicalDevice chooses between the two form names written as
                                    // codeName.
                                    if (curMedicalDevice == false)
                                        taskRegistrationDisposalReport.documentOut.codeName = "Рецепт по форме № 148 1/у-04(л)";
                                    else
                                        taskRegistrationDisposalReport.documentOut.codeName = "№ 1-МИ";

                                    // The date is formatted with a literal Z suffix, and the value
                                    // is not converted to UTC first.
                                    taskRegistrationDisposalReport.documentOut.date = curRecipeDate.ToString("yyyy-MM-ddTHH:mm:ssZ");
                                    taskRegistrationDisposalReport.documentOut.series = curReceiptSerial;
                                    taskRegistrationDisposalReport.documentOut.number = curReceiptNumber;
                                    Dictionary<int, Mark> markObject = new Dictionary<int, Mark>();
                                    // i starts at 1, so the first marked item gets key 1.
                                    int i = 1;
                                    foreach (INVOICE_ITEM item in curRecipe.InvoiceItems)
                                    {
                                        if (!String.IsNullOrEmpty(item.GTINSerialNumber.Value))
                                        {
                                            if (String.IsNullOrEmpty(item.Barcode.Value))
                                                throw new ClientInformationException("У элемента накладной не заполнен штрих-код!",
                                                "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                            Mark mark = new Mark();
                                            // The barcode is sent Base64-encoded from its UTF-8
                                            // bytes.
                                            mark.mark = Convert.ToBase64String(Encoding.UTF8.GetBytes(item.Barcode.Value));
                                            // PrepareRemains is used when the item has no Remains.
                                            // Its cUnitPrice attribute is the price link tested
                                            // below.
                                            REMAINS curRemains = item.Remains == null ? item.PrepareRemains : item.Remains;
                                            REMAINS_LINK_PACKAGE_TYPE curPrice = curRemains.GetAttribute("cUnitPrice") as REMAINS_LINK_PACKAGE_TYPE;
                                            // A sold part is added when less than one unit is
                                            // dispensed or the item's package type differs from
                                            // the remainder's price package type. Without a price
                                            // link, the whole mark is sold.
                                            if (curPrice != null)
                                                if (item.Amount.Value < 1 || !BaseObject.Equals(curPrice.PackageType, item.PackageType))
                                                    mark.soldPart = GetSoldPart(item, process, curRemains);
                                            // Marks are keyed 1, 2, 3… in item order, counting
                                            // only items that have an SGTIN.
                                            markObject.Add(i, mark);
                                            i++;
                                        }
                                    }

                                    taskRegistrationDisposalReport.marks = markObject;
                                    curTask = taskRegistrationDisposalReport;
                                    break;
                                case "STORAGE_INVOICE":
                                    // The STORAGE_INVOICE type requires the object to be a
                                    // STORAGE_INVOICE, and the cast throws otherwise.
                                    STORAGE_INVOICE curStorageInvoice = (STORAGE_INVOICE)boForRV;
                                    curStorageInvoice.FetchAttributes = new PathsCollection();
                                    curStorageInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaGTINSerialNumber));
                                    curStorageInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.siaBarcode));
                                    curStorageInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaOrdinalNumber));

                                    curStorageInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.sipWriteOffRegistratorsDictionary));
                                    curStorageInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.siaNumber));
                                    curStorageInvoice.FetchAttributes.GetCollection(new Path(STORAGE_INVOICE.sicInvoiceItems)).Add(GetPathsForSoldPart());
                                    curStorageInvoice.Fetch(true, true);

                                    if (curStorageInvoice.Storage.WriteOffRegistratorsDictionary == null)
                                        throw new ClientInformationException("У склада не указан РВ!",
                                                    "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                    rvObject = (WRITE_OFF_REGISTRATORS_DICTIONARY)registrator_message.Apartment.GetInstance(WRITE_OFF_REGISTRATORS_DICTIONARY.EntityName,
                                                                                                                            curStorageInvoice.Storage.WriteOffRegistratorsDictionary.WriteOffRegistratorsDictionaryID.Value
                                                                                                                            );

                                    TaskRegistrationDisposalReport taskRegistrationDisposalReport1 = new TaskRegistrationDisposalReport();
                                    taskRegistrationDisposalReport1.type = "registerMarksByRequisites";
                                    taskRegistrationDisposalReport1.documentOut = new DisposalReport();
                                    // The document type here is REQUISITION, with the invoice's
                                    // own number and date.
                                    taskRegistrationDisposalReport1.documentOut.type = DisposalReport_Type_Enum.REQUISITION;
                                    taskRegistrationDisposalReport1.documentOut.codeName = "Требование накладная";
                                    // The invoice date is formatted exactly as the recipe date,
                                    // with the same literal Z.
                                    taskRegistrationDisposalReport1.documentOut.date = curStorageInvoice.Date.Value.ToString("yyyy-MM-ddTHH:mm:ssZ");
                                    taskRegistrationDisposalReport1.documentOut.number = curStorageInvoice.Number.Value;

                                    Dictionary<int, Mark> markObject1 = new Dictionary<int, Mark>();
                                    int i1 = 1;
                                    foreach (INVOICE_ITEM item in curStorageInvoice.InvoiceItems)
                                    {
                                        if (!String.IsNullOrEmpty(item.GTINSerialNumber.Value))
                                        {
                                            if (String.IsNullOrEmpty(item.Barcode.Value))
                                                throw new ClientInformationException("У элемента накладной не заполнен штрих-код!" + "(Порядковый номер - " + (item.OrdinalNumber.IsNull ? "" : item.OrdinalNumber.Value.ToString()) + ")",
                                                "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                            var curBarcode = item.Barcode.Value;
                                            // Character 29 is the GS separator. A barcode without
                                            // it is refused for any positive amount, because the
                                            // full code with separators is needed.
                                            if (!curBarcode.Contains(Convert.ToChar(29).ToString()) && !item.Amount.IsNull && item.Amount.Value > 0)
                                            {
                                                throw new ClientInformationException("Для списания маркированного товара, через РВ, штрих-код должен содержать непечатаемые символы!"
                                                    + "(Порядковый номер - " + (item.OrdinalNumber.IsNull ? "" : item.OrdinalNumber.Value.ToString()) + ")",
                                                "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                            }
                                            Mark mark = new Mark();
                                            mark.mark = Convert.ToBase64String(Encoding.UTF8.GetBytes(item.Barcode.Value));
                                            // The sold part follows the same rule as in the recipe
                                            // branch.
                                            REMAINS curRemains = item.Remains == null ? item.PrepareRemains : item.Remains;
                                            REMAINS_LINK_PACKAGE_TYPE curPrice = curRemains.GetAttribute("cUnitPrice") as REMAINS_LINK_PACKAGE_TYPE;
                                            if (curPrice != null)
                                                if (item.Amount.Value < 1 || !BaseObject.Equals(curPrice.PackageType, item.PackageType))
                                                    mark.soldPart = GetSoldPart(item, process, curRemains);
                                            markObject1.Add(i1, mark);
                                            i1++;
                                        }
                                    }

                                    taskRegistrationDisposalReport1.marks = markObject1;
                                    curTask = taskRegistrationDisposalReport1;

                                    break;
                                case "CHECK_MARK":
                                    TaskCheckMarkingCode taskCheckMarkingCode = new TaskCheckMarkingCode();
                                    taskCheckMarkingCode.type = "checkMarks";
                                    // localCheck is always true for the mark checks built here.
                                    taskCheckMarkingCode.localCheck = true;
                                    INVOICE_ITEM curItem = boForRV as INVOICE_ITEM;
                                    // An INVOICE_ITEM with a code takes the single-item path.
                                    // Anything else is tried as a STORAGE_INVOICE.
                                    if (curItem != null && !curItem.GTINSerialNumber.IsEmpty)
                                    {
                                        curItem.FetchAttributes = new PathsCollection();
                                        curItem.FetchAttributes.Add(ELEMENT.siaGTINSerialNumber);
                                        curItem.FetchAttributes.Add(INVOICE_ITEM.siaBarcode);
                                        curItem.FetchAttributes.Add(new Path(INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.sipStorage, STORAGE.sipWriteOffRegistratorsDictionary));
                                        curItem.Fetch(false);
                                        // CHECK_MARK on a single item assumes its invoice's
                                        // storage has a registrator. A missing one fails here
                                        // instead of reaching the check below.
                                        rvObject = (WRITE_OFF_REGISTRATORS_DICTIONARY)registrator_message.Apartment.GetInstance(WRITE_OFF_REGISTRATORS_DICTIONARY.EntityName, curItem.StorageInvoice.Storage.WriteOffRegistratorsDictionary.WriteOffRegistratorsDictionaryID.Value);
                                        Dictionary<int, Mark> taskMark = new Dictionary<int, Mark>();
                                        if (!String.IsNullOrEmpty(curItem.Barcode.Value))
                                        {
                                            Mark curMark = new Mark();
                                            curMark.mark = Convert.ToBase64String(Encoding.UTF8.GetBytes(curItem.Barcode.Value));
                                            // A single item is always sent under key 1.
                                            taskMark.Add(1, curMark);
                                            taskCheckMarkingCode.marks = taskMark;
                                        }
                                        else
                                            throw new ClientInformationException("У элемента накладной не заполнен штрих-код!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                    }
                                    else
                                    {
                                        // For an invoice, every item with a code goes into the
                                        // check, keyed 1, 2, 3 in item order.
                                        STORAGE_INVOICE curInvoiceItem = boForRV as STORAGE_INVOICE;
                                        if (curInvoiceItem != null)
                                        {
                                            curInvoiceItem.FetchAttributes = new PathsCollection();
                                            curInvoiceItem.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaGTINSerialNumber));
                                            curInvoiceItem.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.siaBarcode));
                                            curInvoiceItem.FetchAttributes.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.sipWriteOffRegistratorsDictionary));
                                            curInvoiceItem.Fetch(true, true);
                                            rvObject = (WRITE_OFF_REGISTRATORS_DICTIONARY)registrator_message.Apartment.GetInstance(WRITE_OFF_REGISTRATORS_DICTIONARY.EntityName, curInvoiceItem.Storage.WriteOffRegistratorsDictionary.WriteOffRegistratorsDictionaryID.Value);
                                            Dictionary<int, Mark> taskMark = new Dictionary<int, Mark>();
                                            int n = 1;
                                            foreach (INVOICE_ITEM item in curInvoiceItem.InvoiceItems)
                                            {
                                                if (!String.IsNullOrEmpty(item.GTINSerialNumber.Value))
                                                {
                                                    if (String.IsNullOrEmpty(item.Barcode.Value))
                                                        throw new ClientInformationException("У элемента накладной не заполнен штрих-код!",
                                                    "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                                    Mark mark = new Mark();
                                                    mark.mark = Convert.ToBase64String(Encoding.UTF8.GetBytes(item.Barcode.Value));
                                                    taskMark.Add(n, mark);
                                                    n++;

                                                }
                                            }
                                            taskCheckMarkingCode.marks = taskMark;
                                        }
                                        else
                                            throw new ClientInformationException(String.Format("Переданный тип объкта не поддерживается: {0}", boForRV.Description.Name),
                                                        "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                    }
                                    curTask = taskCheckMarkingCode;
                                    break;
                                default:
                                    // Any other Type is rejected before anything is written.
                                    throw new ClientInformationException(String.Format("Не верно указан тип: {0}", Type),
                                                       "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                            }

                            if (rvObject == null)
                                throw new ClientInformationException("У склада не указан РВ!",
                                                        "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);

                            if (curTask != null)
                            {
                                // A new request id is generated for every message and written into
                                // the serialized request as rvRequestId.
                                registrator_message.MdlpRequestId.Value = Guid.NewGuid();
                                registrator_message.BaseUsers = (BASE_USERS)BaseObject.GetInstance(BASE_USERS.EntityName, new Guid(User));
                                registrator_message.CreateDate.Value = LocalConfiguration.GetDateTime();
                                registrator_message.Status.Value = 0; //Новый
                                // The object's primary key must be a Guid. Another key type throws
                                // on this cast.
                                registrator_message.ObjId.Value = (Guid)boForRV.PrimaryKey;
                                registrator_message.WriteOffRegistratorsDictionary = rvObject;
                                RequestToRV requestToRV = null;
                                // The message type and request wrapper follow Type: 2 with a
                                // disposal report wrapper, 1 with a check wrapper.
                                if(Type == "RECIPE" || Type == "STORAGE_INVOICE")
                                {
                                    registrator_message.MessageType.Value = 2;
                                    requestToRV = new RequestToRVDisposalReport { request = (TaskRegistrationDisposalReport)curTask };
                                }
                                else if (Type == "CHECK_MARK")
                                {
                                    registrator_message.MessageType.Value = 1;
                                    requestToRV = new RequestToRVCheckMarkingCode { request = (TaskCheckMarkingCode)curTask };
                                }
                                // rvRequestId carries the same Guid as MdlpRequestId, written as
                                // text.
                                requestToRV.rvRequestId = registrator_message.MdlpRequestId.Value.ToString();
                                // The wrapper is stored in Request as indented JSON.
                                registrator_message.Request.Value = JsonConvert.SerializeObject(requestToRV, Newtonsoft.Json.Formatting.Indented);
                                // With NeedSave off, the unsaved message is returned to the caller
                                // instead of being stored.
                                if (NeedSave)
                                    registrator_message.Save();
                                else
                                    processOutput[process] = registrator_message.GetTheSame(null);
                            }
                            else
                                throw new ClientInformationException("Не удалось создать пакет на отправку в РВ!",
                                                        "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                        }
                        finally
                        {
                            PIX_Locker.Set(lockKey);
                        }
                    }
                    break;
                case "LinkRVMessageWithMarkMessageProcess":
                    {
                        // The registrator message is fetched with its type, send time, status, the
                        // linked incoming message text, object id, request, request id and MarkId.
                        String token = (String)process.GetParameter("token");
                        REGISTRATOR_MESSAGE registratorMessage = (REGISTRATOR_MESSAGE)process.Object;
                        registratorMessage.FetchAttributes = new PathsCollection();
                        registratorMessage.FetchAttributes.Add(new Path(REGISTRATOR_MESSAGE.sichMessageType));
                        registratorMessage.FetchAttributes.Add(new Path(REGISTRATOR_MESSAGE.siaSendDateTime));
                        registratorMessage.FetchAttributes.Add(new Path(REGISTRATOR_MESSAGE.sichStatus));
                        registratorMessage.FetchAttributes.Add(new Path(REGISTRATOR_MESSAGE.sipIncomeMarkMessage, MARK_MESSAGE.siaMessage));
                        registratorMessage.FetchAttributes.Add(new Path(REGISTRATOR_MESSAGE.siaObjId));
                        registratorMessage.FetchAttributes.Add(new Path(REGISTRATOR_MESSAGE.siaRequest));
                        registratorMessage.FetchAttributes.Add(new Path(REGISTRATOR_MESSAGE.siaMdlpRequestId));
                        registratorMessage.FetchAttributes.Add(new Path(REGISTRATOR_MESSAGE.siaMarkId));
                        registratorMessage.Fetch(false);
                        String ClientId = (String)process.GetParameter("ClientId");
                        // Linking applies only to disposal messages (type 2) in state 3.
                        if (registratorMessage.MessageType.Value == 2 && registratorMessage.Status.Value == 3)
                        {
                            // A linked incoming message is returned directly, without contacting
                            // the register.
                            MARK_MESSAGE incomeMessage = registratorMessage.GetAttribute(new Path(REGISTRATOR_MESSAGE.sipIncomeMarkMessage)) as MARK_MESSAGE;
                            if (incomeMessage != null)
                            {
                                if (!incomeMessage.Message.IsNull)
                                    processOutput[process] = incomeMessage.Message.Value;
                                else
                                    throw new ClientInformationException("Документ отсутствует!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                            }
                            else if (!registratorMessage.MarkId.IsNull)
                            {
                                // The result of deserializing the stored request is discarded.
                                JsonConvert.DeserializeObject<RequestToRVDisposalReport>(registratorMessage.Request.Value);
                                RequestDocuments requestDocuments = new RequestDocuments();
                                // count 1 starting at 0 asks for a single document.
                                requestDocuments.count = 1;
                                requestDocuments.start_from = 0;
                                requestDocuments.filter = new DocFilter();
                                // The register document is located by the registrator report id
                                // with document status "4". GetDocuments then downloads it and its
                                // ticket before the link is read again.
                                requestDocuments.filter.skzkm_report_id = registratorMessage.MarkId.Value.ToString();
                                requestDocuments.filter.doc_status = "4";
                                Process processGetDocuments = new Process("GetDocuments", requestDocuments);
                                processGetDocuments.SetParameterValue("ClientId", ClientId);
                                processGetDocuments.NeedReturn = false;
                                // With type "outcome", GetDocuments posts to /documents/outcome
                                // and downloads each entry with MessageType 0, so a newly stored
                                // message gets state 1. GetTiket true also makes it fetch that
                                // message's ticket.
                                processGetDocuments.SetParameterValue("type", "outcome");
                                processGetDocuments.SetParameterValue("token", token);
                                processGetDocuments.SetParameterValue("GetTiket", true);
                                // The listing output is read from the result keyed by that
                                // process. An empty documents array means the register returned no
                                // match.
                                if ((processGetDocuments.Run()[processGetDocuments] as ResponseDocuments).documents.Length == 0)
                                    throw new ClientInformationException("Документ в МДЛП не найден!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                registratorMessage.FetchAttributes = new PathsCollection();
                                registratorMessage.FetchAttributes.Add(new Path(REGISTRATOR_MESSAGE.sipIncomeMarkMessage, MARK_MESSAGE.siaMessage));
                                // The income message link is fetched again, since the download
                                // above may have just created it.
                                registratorMessage.Fetch(true);
                                // After the refetch the link is read again. Still null means the
                                // download did not attach a message to this registrator message.
                                incomeMessage = registratorMessage.GetAttribute(new Path(REGISTRATOR_MESSAGE.sipIncomeMarkMessage)) as MARK_MESSAGE;
                                if (incomeMessage != null)
                                {
                                    if (!incomeMessage.Message.IsNull)
                                        processOutput[process] = incomeMessage.Message.Value;
                                    else
                                        throw new ClientInformationException("Документ отсутствует!",
                                                "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                }
                                else
                                    throw new ClientInformationException("Документы не найдены!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                            }
                            else
                                throw new ClientInformationException("У сообщения в РВ отсутствует ID в МДЛП!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                        }
                        else
                            throw new ClientInformationException("Неверный статус или тип сообщения в РВ!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                    }
                    break;
                case "LinkRVMessageWithMarkMessageTiketProcess":
                    {
                        String token = (String)process.GetParameter("token");
                        String ClientId = (String)process.GetParameter("ClientId");
                        REGISTRATOR_MESSAGE registratorMessage = (REGISTRATOR_MESSAGE)process.Object;
                        registratorMessage.FetchAttributes = new PathsCollection();
                        registratorMessage.FetchAttributes.Add(new Path(REGISTRATOR_MESSAGE.sichMessageType));
                        // Only the message type and the linked message's ticket are loaded.
                        registratorMessage.FetchAttributes.Add(new Path(REGISTRATOR_MESSAGE.sipIncomeMarkMessage, MARK_MESSAGE.siaTiket));
                        registratorMessage.FetchAttributes.Add(new Path(REGISTRATOR_MESSAGE.sipIncomeMarkMessage, MARK_MESSAGE.siaTiket));
                        registratorMessage.Fetch(false);
                        // Only type 2 is accepted. Unlike the previous case, the status is not
                        // checked.
                        if (registratorMessage.MessageType.Value == 2)
                        {
                            MARK_MESSAGE incomeMessage = registratorMessage.GetAttribute(new Path(REGISTRATOR_MESSAGE.sipIncomeMarkMessage)) as MARK_MESSAGE;
                            if (incomeMessage != null)
                            {
                                // A ticket missing on the linked incoming message is fetched on
                                // demand. Otherwise the stored ticket is returned.
                                if (incomeMessage.Tiket.IsNull)
                                {
                                    // GetTicket runs on the linked message with this case's token
                                    // and client id, and it stores the ticket on that message too.
                                    Process processGetTiket = new Process("GetTicket", incomeMessage);
                                    processGetTiket.NeedReturn = false;
                                    processGetTiket.SetParameterValue("token", token);
                                    processGetTiket.SetParameterValue("ClientId", ClientId);
                                    // A null or non-string output is reported as a failed ticket
                                    // load.
                                    String curTiket = processGetTiket.Run()[processGetTiket] as String;
                                    if (curTiket != null)
                                        processOutput[process] = curTiket;
                                    else
                                        throw new ClientInformationException("Не удалось загрузить квитанцию!",
                                                "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                }
                                else
                                    processOutput[process] = incomeMessage.Tiket.Value;
                            }
                            else
                                throw new ClientInformationException("Ошибка. Запрос документа МДЛП не был произведен!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                        }
                        else
                            throw new ClientInformationException("Неверный статус или тип сообщения в РВ!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                    }
                    break;
                case "CheckInvoiceItemFromMarkDocProcess":
                    {
                        // The invoice is fetched with its state, item codes, check flags, VAT and
                        // price, container SSCCs and check flags, and its existing SGTIN rows.
                        STORAGE_INVOICE curInvoice = (STORAGE_INVOICE)process.Object;
                        curInvoice.FetchAttributes = new PathsCollection();
                        curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sichState));
                        curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaGTINSerialNumber));
                        curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.siaMarkCheck));
                        curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sichVAT));
                        curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaPrice));
                        curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.siaSSCC));
                        curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.siaMarkCheck));
                        curInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicSgtinss, SGTINS.siaSgtin));
                        curInvoice.Fetch(true, true);
                        // The register document comes from the "Object" parameter, separate from
                        // process.Object, which is the invoice.
                        Object markDocument = process.GetParameterValue("Object");
                        // Only invoices in the New state are checked. Others are left untouched
                        // without an error.
                        if (curInvoice.State.Value != STORAGE_INVOICE.State_.New)
                            break;
                        // Items are indexed by code with plain Add. Two items with the same code,
                        // including two empty codes, make it throw.
                        Dictionary<String, INVOICE_ITEM> dictionaryInvoiceItem = new Dictionary<String, INVOICE_ITEM>();
                        foreach (INVOICE_ITEM invoiceItem in curInvoice.InvoiceItems)
                        {
                            dictionaryInvoiceItem.Add(invoiceItem.GTINSerialNumber.Value, invoiceItem);
                        }
                        Dictionary<String, SHIPPING_CONTAINER> dictionaryShippingContainer = new Dictionary<String, SHIPPING_CONTAINER>();
                        foreach (SHIPPING_CONTAINER curDicSHC in curInvoice.ShippingContainers)
                        {
                            dictionaryShippingContainer.Add(curDicSHC.SSCC.Value, curDicSHC);
                        }
                        // Existing SGTIN rows are indexed, so a repeated code adds to the stored
                        // error text instead of creating another row.
                        Dictionary<String, SGTINS> dictionarySgtins = new Dictionary<String, SGTINS>();
                        foreach (SGTINS curDicSgtin in curInvoice.Sgtinss)
                        {
                            dictionarySgtins.Add(curDicSgtin.Sgtin.Value, curDicSgtin);
                        }
                        move_order_notification notification = markDocument as move_order_notification;
                        if (notification != null)
                        {
                            // An invoice with no items and no containers is filled from the
                            // notification instead of being compared with it.
                            if (curInvoice.InvoiceItems.Count > 0 || curInvoice.ShippingContainers.Count > 0)
                            {
                                foreach (move_order_notificationUnion detail in notification.order_details)
                                {
                                    String curError = String.Empty;
                                    String curCode = String.Empty;
                                    // Each order detail carries as Item either an SSCC detail or a
                                    // bare SGTIN string.
                                    move_order_notificationUnionSscc_detail ssccDetail = detail.Item as move_order_notificationUnionSscc_detail;
                                    if (ssccDetail != null)
                                    {
                                        curCode = ssccDetail.sscc;
                                        SHIPPING_CONTAINER curContainer;
                                        // A known container only gets MarkCheck. Price and VAT are
                                        // not compared for containers.
                                        if (dictionaryShippingContainer.TryGetValue(ssccDetail.sscc, out curContainer))
                                        {
                                            curContainer.MarkCheck.Value = true;
                                        }
                                        else
                                        {
                                            // An unknown SSCC is added as a new container flagged
                                            // with an error text, carrying the document's VAT and
                                            // cost. Its number is the collection Count read after
                                            // it was added.
                                            curContainer = (SHIPPING_CONTAINER)curInvoice.ShippingContainers.AddNewChild();
                                            curContainer.Error.Value = "Элемент не найден!";
                                            curContainer.SSCC.Value = curCode;
                                            curContainer.MarkCheck.Value = true;
                                            curContainer.Vat_Value.Value = detail.vat_value;
                                            curContainer.Price.Value = detail.cost;
                                            curContainer.OrdinalNumber.Value = curInvoice.ShippingContainers.Count;
                                            dictionaryShippingContainer.Add(curContainer.SSCC.Value, curContainer);
                                        }
                                    }
                                    else
                                    {
                                        // A VAT of -1 means the document's VAT could not be
                                        // matched to a rate. The item is then flagged and the
                                        // price is not compared.
                                        int curVat = INVOICE_ITEM.GetVat(detail.vat_value, detail.cost);
                                        // A non-SSCC Item is cast to a string, and any other type
                                        // throws.
                                        curCode = (String)detail.Item;
                                        INVOICE_ITEM foundItem = null;
                                        if (dictionaryInvoiceItem.TryGetValue(curCode, out foundItem))
                                        {
                                            // The checks run VAT first, then price. The first
                                            // failure sets the error and clears MarkCheck.
                                            if (curVat == -1)
                                            {
                                                foundItem.MarkCheck.Value = false;
                                                curError = String.Format("В документе из МДЛП не правильно указан НДС! Sgtin : {0}", curCode);
                                            }
                                            else if (foundItem.VAT.Value == curVat)
                                            {
                                                foundItem.MarkCheck.Value = true;
                                            }
                                            else
                                            {
                                                foundItem.MarkCheck.Value = false;
                                                curError = String.Format("Элемент найден, но НДС разные! Sgtin : {0}", curCode);
                                            }
                                            if (String.IsNullOrEmpty(curError))
                                            {
                                                // The price is compared only when the VAT matched,
                                                // so each item gets at most one error.
                                                if (foundItem.Price.Value == detail.cost)
                                                {
                                                    foundItem.MarkCheck.Value = true;
                                                }
                                                else
                                                {
                                                    foundItem.MarkCheck.Value = false;
                                                    curError = String.Format("Элемент найден, но цены разные! Sgtin : {0}", curCode);
                                                }
                                            }
                                        }
                                        else
                                            curError = String.Format("Элемент не найден! Sgtin : {0}", curCode);
                                        SGTINS curSgtin = null;
                                        // Errors for an SGTIN already listed are appended with " |
                                        // ". New rows are numbered after the existing ones,
                                        // starting at the dictionary count plus 1.
                                        if (dictionarySgtins.TryGetValue(curCode, out curSgtin))
                                        {
                                            if (!String.IsNullOrEmpty(curError))
                                            {
                                                // Example: a row holding error E1 that fails again
                                                // with E2 ends up with "E1 | E2".
                                                curSgtin.Error.Value = curSgtin.Error.IsNull ? curError : curSgtin.Error.Value + " | " + curError;
                                                if (foundItem != null)
                                                    curSgtin.IdInvoiceItem.Value = foundItem.ElementID.Value;
                                            }
                                        }
                                        else
                                        {
                                            curSgtin = (SGTINS)curInvoice.Sgtinss.AddNewChild();
                                            curSgtin.Sgtin.Value = curCode;
                                            // VAT is copied only when it matched a rate. The price
                                            // always comes from the document cost.
                                            if (curVat != -1)
                                                curSgtin.VAT.Value = curVat;
                                            curSgtin.Price.Value = detail.cost;
                                            if (!String.IsNullOrEmpty(curError))
                                                curSgtin.Error.Value = curError;
                                            if (foundItem != null)
                                                curSgtin.IdInvoiceItem.Value = foundItem.ElementID.Value;
                                            // With three rows already indexed, the new row gets
                                            // OrderNumber 4.
                                            curSgtin.OrderNumber.Value = dictionarySgtins.Count + 1;
                                            dictionarySgtins.Add(curSgtin.Sgtin.Value, curSgtin);
                                        }
                                    }
                                }
                            }
                            else
                                INVOICE_ITEM.FillItemFromMark(notification, curInvoice);
                        }
                        else
                        {
                            move_place movePlace = markDocument as move_place;
                            if (movePlace != null)
                            {
                                // A move_place document carries no prices, so new SGTIN rows take
                                // VAT and price from the matched item, or price 0 when there is
                                // none.
                                foreach (String placeCode in movePlace.order_details.Items)
                                {
                                    String placeError = String.Empty;
                                    INVOICE_ITEM placeItem;
                                    // move_place carries only codes, so a match sets MarkCheck
                                    // without any VAT or price comparison.
                                    if (dictionaryInvoiceItem.TryGetValue(placeCode, out placeItem))
                                        placeItem.MarkCheck.Value = true;
                                    else
                                        placeError = String.Format("Элемент не найден! Sgtin : {0}", placeCode);
                                    SGTINS placeSgtin = null;
                                    if (dictionarySgtins.TryGetValue(placeCode, out placeSgtin))
                                    {
                                        if (!String.IsNullOrEmpty(placeError))
                                        {
                                            placeSgtin.Error.Value = placeSgtin.Error.IsNull ? placeError : placeSgtin.Error.Value + " | " + placeError;
                                            if (placeItem != null)
                                                placeSgtin.IdInvoiceItem.Value = placeItem.ElementID.Value;
                                        }
                                    }
                                    else
                                    {
                                        placeSgtin = (SGTINS)curInvoice.Sgtinss.AddNewChild();
                                        placeSgtin.Sgtin.Value = placeCode;
                                        if (placeItem != null)
                                        {
                                            placeSgtin.VAT.Value = placeItem.VAT.Value;
                                            placeSgtin.Price.Value = placeItem.Price.Value;
                                        }
                                        else
                                            placeSgtin.Price.Value = 0;
                                        if (!String.IsNullOrEmpty(placeError))
                                            placeSgtin.Error.Value = placeError;
                                        if (placeItem != null)
                                            placeSgtin.IdInvoiceItem.Value = placeItem.ElementID.Value;
                                        placeSgtin.OrderNumber.Value = dictionarySgtins.Count + 1;
                                        dictionarySgtins.Add(placeSgtin.Sgtin.Value, placeSgtin);
                                    }
                                }
                            }
                            else
                            {
                                state_dispatch_notification dispatchNotification = markDocument as state_dispatch_notification;
                                if (dispatchNotification != null)
                                {
                                    // elementIndex walks ItemsElementName in step with Items.
                                    int elementIndex = 0;
                                    // Items and ItemsElementName are parallel arrays. The index
                                    // keeps them aligned, and only entries tagged sgtin are
                                    // checked.
                                    foreach (String dispatchCode in dispatchNotification.order_details.Items)
                                    {
                                        ItemsChoiceType30 elementName = dispatchNotification.order_details.ItemsElementName[elementIndex];
                                        elementIndex++;
                                        if (elementName == ItemsChoiceType30.sgtin)
                                        {
                                            String dispatchError = String.Empty;
                                            INVOICE_ITEM dispatchItem;
                                            if (dictionaryInvoiceItem.TryGetValue(dispatchCode, out dispatchItem))
                                                dispatchItem.MarkCheck.Value = true;
                                            else
                                                dispatchError = String.Format("Элемент не найден! Sgtin : {0}", dispatchCode);
                                            SGTINS dispatchSgtin = null;
                                            if (dictionarySgtins.TryGetValue(dispatchCode, out dispatchSgtin))
                                            {
                                                if (!String.IsNullOrEmpty(dispatchError))
                                                {
                                                    dispatchSgtin.Error.Value = dispatchSgtin.Error.IsNull ? dispatchError : dispatchSgtin.Error.Value + " | " + dispatchError;
                                                    if (dispatchItem != null)
                                                        dispatchSgtin.IdInvoiceItem.Value = dispatchItem.ElementID.Value;
                                                }
                                            }
                                            else
                                            {
                                                dispatchSgtin = (SGTINS)curInvoice.Sgtinss.AddNewChild();
                                                dispatchSgtin.Sgtin.Value = dispatchCode;
                                                if (dispatchItem != null)
                                                {
                                                    dispatchSgtin.VAT.Value = dispatchItem.VAT.Value;
                                                    dispatchSgtin.Price.Value = dispatchItem.Price.Value;
                                                }
                                                else
                                                    dispatchSgtin.Price.Value = 0;
                                                if (!String.IsNullOrEmpty(dispatchError))
                                                    dispatchSgtin.Error.Value = dispatchError;
                                                if (dispatchItem != null)
                                                    dispatchSgtin.IdInvoiceItem.Value = dispatchItem.ElementID.Value;
                                                dispatchSgtin.OrderNumber.Value = dictionarySgtins.Count + 1;
                                                dictionarySgtins.Add(dispatchSgtin.Sgtin.Value, dispatchSgtin);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // All check marks, errors and new rows are saved together at the end.
                        curInvoice.Save();
                    }
                    break;
                case "CheckExistsSSCCProcess":
                    {
                        // The container is fetched with its SSCC and the client id of its
                        // invoice's storage accounting system.
                        SHIPPING_CONTAINER curContainer = (SHIPPING_CONTAINER)process.Object;
                        curContainer.FetchAttributes = new PathsCollection();
                        curContainer.FetchAttributes.Add(SHIPPING_CONTAINER.siaSSCC);
                        curContainer.FetchAttributes.Add(new Path(SHIPPING_CONTAINER.sipStorageInvoice, STORAGE_INVOICE.sipStorage, STORAGE.sipAccountingSystem, ACCOUNTING_SYSTEM.siaClientId));
                        curContainer.Fetch(false);
                        String token = (String)process.GetParameter("token");
                        RequestExistsSscc requestExistsSscc = new RequestExistsSscc();
                        requestExistsSscc.sscc = new List<String>();
                        // The check request carries a single SSCC in a list.
                        requestExistsSscc.sscc.Add(curContainer.SSCC.Value);
                        RestResponse output = Request(process, requestExistsSscc, "/reestr/sscc/sscc_check", Method.Post, token, 500, curContainer.StorageInvoice.Storage.AccountingSystem.ClientId.Value.ToString(), null);
                        ResponseExistsSscc responseExistsSscc = JsonConvert.DeserializeObject<ResponseExistsSscc>(output.Content);
                        // The output is the deserialized reply object, not raw text.
                        processOutput[process] = responseExistsSscc;
                    }
                    break;
                case "DeleteMarkMessageProcess":
                    {
                        MARK_MESSAGE curMarkMessage = (MARK_MESSAGE)process.Object;
                        curMarkMessage.FetchAttributes = new PathsCollection();
                        curMarkMessage.FetchAttributes.Add(MARK_MESSAGE.siaTiketError);
                        // Only the ticket error flag is loaded for the test below.
                        curMarkMessage.Fetch(false);
                        // Deletion is only allowed for messages whose ticket reported an error.
                        if (curMarkMessage.TiketError.Value)
                        {
                            // Delete is called directly on the entity.
                            curMarkMessage.Delete();
                        }
                        else
                            throw new ClientInformationException("Запрещено удаление указанного сообщения!",
                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                    }
                    break;
                case "FillMdlpInventoryDocumentProcess":
                    {
                        // The token is checked before the task starts, so a missing token still
                        // fails the call itself.
                        var token = (string)process.GetParameter("token");
                        if (String.IsNullOrEmpty(token))
                            throw new ClientInformationException("Не указан Токен!",
                                "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                        // The token source is never cancelled here, so it does not stop the
                        // running task.
                        var cts = new CancellationTokenSource();
                        var cancellationToken = cts.Token;
                        // The fill runs on a background task and this case returns at once. An
                        // exception there is logged, but the rethrow never reaches the caller
                        // because nothing awaits the task.
                        System.Threading.Tasks.Task.Run(() =>
                        {

                            try
                            {
                                // FillMdlpInventoryDocumentProcess receives the same process
                                // object and token, usually after this case has already returned.
                                FillMdlpInventoryDocumentProcess(process, token);
                            }
                            catch (Exception ex)
                            {
                                // The error text is written through TraceWrapper before the
                                // rethrow.
                                TraceWrapper.WriteLine(String.Format("Ошибка {0}", ex.ToString()));
                                throw new ClientInformationException(ex.ToString(), "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                            }
                        },
                        cancellationToken);

                    }
                    break;
                case "DeleteMdlpInventoryDocumentProcess":
                    {
                        var curMdlpInventoryDocument = (MDLP_INVENTORY_DOCUMENT)process.Object;
                        curMdlpInventoryDocument.FetchAttributes = new PathsCollection();
                        curMdlpInventoryDocument.FetchAttributes.Add(MDLP_INVENTORY_DOCUMENT.sichStatus);
                        // The status is reloaded before the check.
                        curMdlpInventoryDocument.Fetch(true);
                        // Removal is done by a stored procedure that is added to this process. It
                        // is only allowed in the PROCESS state.
                        if (curMdlpInventoryDocument.Status.Value == MDLP_INVENTORY_DOCUMENT_STATES_.PROCESS)
                        {
                            Hashtable parameters = new Hashtable();
                            // @Id is the document's id, the only parameter the procedure receives.
                            parameters["@Id"] = curMdlpInventoryDocument.MdlpInventoryDocumentID.Value;

                            // The procedure is added as a child of the current process, not run
                            // here.
                            process.Add(GEst.Processes.ExecStoredProcedureProcess.Create("stor.sp_DeleteMdlpInventoryDocumentProcess", parameters));
                        }
                        else
                            throw new ClientInformationException("Документ обрабатывается удаление запрещено!",
                             "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                    }

                    break;
                case "FillSgtinInfoFromMdlpProcess":
                    {
                        // The client id keys the lock and is passed to every registry request
                        // below.
                        var ClientId = (string)process.GetParameter("ClientId");
                        // Both fill cases lock on the client id, so registry lookups for one
                        // client are serialized.
                        String lockKey = PIX_Locker.Wait(ClientId);
                        try
                        {
                            String token = (String)process.GetParameter("token");
                            // The invoice is the process object. Its SGTIN rows are queried, not
                            // fetched through the invoice.
                            var curInvoive = (STORAGE_INVOICE)process.Object;

                            Query queryMarkMessage = new Query();
                            queryMarkMessage.EntityName = SGTINS._Entity;

                            queryMarkMessage.ReturnAttributes = new PathsCollection();
                            queryMarkMessage.ReturnAttributes.Add(SGTINS.siaSgtin);

                            Criteria criteriaMarkMessage = new Criteria();
                            // Only rows of this invoice are selected.
                            criteriaMarkMessage.Add(new Path(SGTINS.sipStorageInvoice), new BaseObjectOperand(curInvoive));
                            // Only SGTIN rows without a product code are looked up, so rows filled
                            // earlier are skipped.
                            criteriaMarkMessage.Add(new Path(SGTINS.siaProductCode), new ConstOperand(null));
                            queryMarkMessage.Condition = criteriaMarkMessage;
                            var queryMarkMessageResult = queryMarkMessage.Run();
                            // All row updates collect in one blank process, which runs after every
                            // batch has been answered.
                            var process_TaskSGTIN = BlankProcess.Create();
                            var curSgtinFilter = new List<SgtinsFilter>();
                            var curDicSgtin = new Dictionary<String, SGTINS>();

                            var curSgtinFilterItem = new SgtinsFilter();
                            // The first batch is sized to at most 500 SGTINs, since each
                            // public-registry request carries one batch. With no rows the array is
                            // empty and one empty batch is still sent.
                            curSgtinFilterItem.sgtins = new String[queryMarkMessageResult.Count > 500 ? 500 : queryMarkMessageResult.Count];
                            curSgtinFilter.Add(curSgtinFilterItem);
                            // n is the next free slot in the current batch.
                            int n = 0;
                            foreach (SGTINS it in queryMarkMessageResult)
                            {
                                // Rows fill the current batch until its length is reached.
                                if (n < curSgtinFilterItem.sgtins.Length)
                                {
                                    curSgtinFilterItem.sgtins[n] = it.Sgtin.Value;
                                    n++;
                                }
                                else
                                {
                                    // Starts the next batch once the current one is full. The
                                    // remainder is the total minus the SGTINs already indexed,
                                    // capped at 500. Worked example: 1200 rows give batches of
                                    // 500, 500 and 200. The row that overflowed becomes element 0
                                    // of the new batch, so n restarts at 1.
                                    if (queryMarkMessageResult.Count > curDicSgtin.Count)
                                    {
                                        curSgtinFilterItem = new SgtinsFilter();
                                        var curCount = queryMarkMessageResult.Count - curDicSgtin.Count;
                                        curSgtinFilterItem.sgtins = new String[curCount > 500 ? 500 : curCount];
                                        curSgtinFilterItem.sgtins[0] = it.Sgtin.Value;
                                        n = 1;
                                        curSgtinFilter.Add(curSgtinFilterItem);
                                    }
                                }
                                // Every row is indexed, whichever batch it landed in, so the
                                // response entries can be matched back by SGTIN. A duplicate SGTIN
                                // in the query result makes Add throw.
                                curDicSgtin.Add(it.Sgtin.Value, it);
                            }

                            // One POST is made per batch.
                            foreach (var sgtinsFilterItem in curSgtinFilter)
                            {
                                RequestPublikInfoSGTINByFilter requestPublikInfoSGTINByFilter = new RequestPublikInfoSGTINByFilter();
                                requestPublikInfoSGTINByFilter.filter = sgtinsFilterItem;
                                var outputSgtin2 = Request(process, requestPublikInfoSGTINByFilter, "/reestr/sgtin/public/sgtins-by-list", Method.Post, token, 5000, ClientId);
                                var curSources = JsonConvert.DeserializeObject<ResponsePublicRegistryKIZ>(outputSgtin2.Content);

                                foreach (PublicSgtin curPublicSgtin in curSources.entries)
                                {
                                    SGTINS curSgtins;
                                    // Entries whose code is not among the indexed rows are
                                    // ignored.
                                    if (curDicSgtin.TryGetValue(curPublicSgtin.sgtin, out curSgtins))
                                    {
                                        curSgtins.ProductCode.Value = curPublicSgtin.drug_code;
                                        curSgtins.ExpirationDate.Value = curPublicSgtin.expiration_date;
                                        curSgtins.Serial.Value = curPublicSgtin.batch;
                                        // ProductName joins sell name, form name, dose name and
                                        // holder with single spaces.
                                        curSgtins.ProductName.Value = curPublicSgtin.sell_name + " " + curPublicSgtin.prod_form_name + " " + curPublicSgtin.prod_d_name + " " + curPublicSgtin.reg_holder;
                                        // Updates are collected and saved in one batch after all
                                        // requests have finished.
                                        process_TaskSGTIN.Add(KernelUpdateProcess.Create(curSgtins));
                                    }
                                }

                            }
                            // If any request above throws, this Run is never reached and no row is
                            // updated.
                            process_TaskSGTIN.Run();
                        }
                        finally
                        {
                            PIX_Locker.Set(lockKey);
                        }
                    }
                    break;
                case "FillSsccInfoFromMdlpProcess":
                    {

                        var ClientId = (string)process.GetParameter("ClientId");
                        String lockKey = PIX_Locker.Wait(ClientId);
                        try
                        {
                            var token = (string)process.GetParameter("token");
                            var curShCont = (SHIPPING_CONTAINER)process.Object;
                            curShCont.FetchAttributes = new PathsCollection();
                            curShCont.FetchAttributes.Add(new Path(SHIPPING_CONTAINER.sipInfoSSCCMarkMessage, MARK_MESSAGE.siaTiket));
                            curShCont.FetchAttributes.Add(new Path(SHIPPING_CONTAINER.siaSSCC));
                            curShCont.FetchAttributes.Add(new Path(SHIPPING_CONTAINER.sipStorageInvoice, STORAGE_INVOICE.sichState));
                            // The container is fetched with its composition message ticket, its
                            // SSCC and its invoice's state.
                            curShCont.Fetch(false);
                            // SSCC data may only be filled while the invoice is still New.
                            if (curShCont.StorageInvoice.State.Value == STORAGE_INVOICE.State_.New)
                            {
                                MARK_MESSAGE curInfo = curShCont.GetAttribute(SHIPPING_CONTAINER.sipInfoSSCCMarkMessage) as MARK_MESSAGE;
                                if (curInfo != null)
                                {
                                    String curTiket = String.Empty;
                                    // A stored ticket is reused. Otherwise GetTicket is run and
                                    // its string output read.
                                    if (!String.IsNullOrEmpty(curInfo.Tiket.Value))
                                    {
                                        curTiket = curInfo.Tiket.Value;
                                    }
                                    else
                                    {
                                        // GetTicket runs while the client-id key is held. Its own
                                        // key is the document id.
                                        Process curProcessTiket = new Process("GetTicket", curInfo);
                                        curProcessTiket.NeedReturn = false;
                                        curProcessTiket.SetParameterValue("token", token);
                                        curProcessTiket.SetParameterValue("ClientId", ClientId);
                                        var resultTiket = curProcessTiket.Run();
                                        String curBattonTiket = resultTiket[curProcessTiket] as String;
                                        if (curBattonTiket != null)
                                            curTiket = curBattonTiket;

                                    }

                                    if (!String.IsNullOrEmpty(curTiket))
                                    {

                                        XmlDocument curXmlDoc = new XmlDocument();
                                        curXmlDoc.LoadXml(curTiket);
                                        XmlSerializer serializer1 = new XmlSerializer(typeof(documents));
                                        documents curResponse;
                                        using (MemoryStream outputStream = new MemoryStream())
                                        {
                                            curXmlDoc.Save(outputStream);
                                            outputStream.Position = 0;
                                            curResponse = (documents)serializer1.Deserialize(outputStream);
                                        }
                                        result curResult = curResponse.Item as result;
                                        // A failed operation in the ticket stops the fill before
                                        // any registry request is made.
                                        if (curResult != null && curResult.operation_result != operation_result_type_enum.Completed)
                                        {
                                            throw new ClientInformationException(
                                                String.Format("Ошибка в квитанции документа о составе упаковки! SSCC - {0}", curShCont.SSCC.Value),
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                        }
                                        String curIdSgtin = String.Empty;
                                        {
                                            // Only a hierarchy_info ticket is searched. Other
                                            // types leave curIdSgtin empty and end in the error
                                            // below.
                                            var curHierarchyInfo = MARK_MESSAGE.CreateDocumentsFromMark(curTiket) as hierarchy_info;
                                            if (curHierarchyInfo != null)
                                            {
                                                if (curHierarchyInfo.sscc_down != null)
                                                {
                                                    if (curHierarchyInfo.sscc_down.sscc_info != null)
                                                    {
                                                        foreach (var item in curHierarchyInfo.sscc_down.sscc_info.childs)
                                                        {
                                                            if (item.sgtin_info != null)
                                                            {
                                                                // Only the first SGTIN found among the children is
                                                                // looked up. Its public registry data is copied onto
                                                                // the container.
                                                                curIdSgtin = item.sgtin_info[0].sgtin;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        if (!String.IsNullOrEmpty(curIdSgtin))
                                        {
                                            RequestPublikInfoSGTINByFilter requestPublikInfoSGTINByFilter = new RequestPublikInfoSGTINByFilter();
                                            SgtinsFilter filter = new SgtinsFilter();
                                            filter.sgtins = new String[1];
                                            filter.sgtins[0] = curIdSgtin;
                                            requestPublikInfoSGTINByFilter.filter = filter;
                                            // A one-element list is sent to the public registry.
                                            var outputSgtin2 = Request(process, requestPublikInfoSGTINByFilter, "/reestr/sgtin/public/sgtins-by-list", Method.Post, token, 5000, ClientId);
                                            var curSources = JsonConvert.DeserializeObject<ResponsePublicRegistryKIZ>(outputSgtin2.Content);
                                            foreach (PublicSgtin curPublicSgtin in curSources.entries)
                                            {
                                                curShCont.ProductCode.Value = curPublicSgtin.drug_code;
                                                curShCont.ExpirationDate.Value = curPublicSgtin.expiration_date;
                                                curShCont.Serial.Value = curPublicSgtin.batch;
                                                curShCont.ProductName.Value = curPublicSgtin.sell_name + " " + curPublicSgtin.prod_form_name + " " + curPublicSgtin.prod_d_name + " " + curPublicSgtin.reg_holder;
                                                // The container is saved inside the loop, right
                                                // after the fields are copied.
                                                curShCont.Save();
                                                // Only the first returned entry is used and saved.
                                                break;
                                            }
                                        }
                                        else
                                            throw new ClientInformationException("Не удалось найти sgtin по документе о составе упаковки!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                    }
                                    else
                                        throw new ClientInformationException("Не удалось получить квитанцию по документу о составе упаковки!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                                }
                                else
                                    throw new ClientInformationException("Отсутствует документ о составе упаковки!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);
                            }
                            else
                                throw new ClientInformationException("Накладная проведена, действия запрещены!",
                                            "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error);

                        }
                        finally
                        {
                            PIX_Locker.Set(lockKey);
                        }
                    }
                    break;
                case "GetUnpackSSCCMarkMessage":
                    // This case makes no request. It only switches the process to run in a
                    // transaction.
                    process.NeedTransaction = true;
                    break;
            }

        }

    }
}
