/*
 * Keeps a lock-guarded map in the inherited innerHashtable from the current user's Id to the
 * write-off registrator that user is sending to, and turns REST responses into client exceptions.
 * Add stores one entry per user and refuses a registrator that is already in the map. DeleteByUser
 * and DeleteByRv remove entries by user or by registrator id, each under the writer lock.
 * GetSoldPart formats the sold part of a package as a "part/whole" string from an invoice item and
 * its remains. GetPathsForSoldPart builds the attribute paths that reach the item, remains and
 * bill-of-goods fields involved in that calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.IO;
using RestSharp;

namespace STOR.Server
{
    partial class MarkProcessHolder : GEst.Common.CachedDataHolder<Guid, STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY>
    {
        #region Methods



        /// <summary>
        /// Throws on a null response. Otherwise it takes transport error text or the body of a
        /// non-OK reply, then adds wording by status code. adr is added to the final message so the
        /// trace and the exception show which request failed.
        /// </summary>
        private void CheckError(RestSharp.RestResponse restResponse, VCLib.Common.Process process, string adr)
        {
            if (restResponse == null)
            {
                GEst.Common.TraceWrapper.WriteLine("Ошибка получения/отправки сообщений в МДЛП ответ(restResponse) вернулся null!");
                throw new VCLib.Exceptions.ClientInformationException("Ответ из МДЛП вернулся пустой. Обратитесь к администратору!", "Ошибка выполнения операции");
            }

            string errorMessage = string.Empty;

            // A transport-level failure prefers the full exception text, including inner
            // exceptions and stack, and falls back to ErrorMessage only when no exception was
            // captured.
            if (restResponse.ResponseStatus == ResponseStatus.Error)
            {
                if (restResponse.ErrorException != null)
                {
                    errorMessage = restResponse.ErrorException.ToString();
                }
                else
                {
                    errorMessage = restResponse.ErrorMessage;
                }
            }
            else if (restResponse.StatusCode != System.Net.HttpStatusCode.OK && !string.IsNullOrEmpty(restResponse.Content))
            {
                errorMessage = restResponse.Content;
            }

            // Each case other than OK and NoContent yields a non-empty message, so it always ends
            // in the throw below. For example, a 500 with body "x" becomes "Неизвестная ошибка ...
            // InternalServerError. x".
            switch (restResponse.StatusCode)
            {
                case System.Net.HttpStatusCode.MovedPermanently:
                case System.Net.HttpStatusCode.TemporaryRedirect:  //ошибка 301 и 307
                    errorMessage = string.Format("Ошибка получения/отправки сообщений в МДЛП: {0}. Статус: Перенаправление на URL, который необходимо использовать для доступа к ресурсу. Адрес нового месторасположения указывается в поле Location в заголовке ответа сервера.", errorMessage);
                    break;
                case System.Net.HttpStatusCode.BadRequest:
                    errorMessage = string.Format("Ошибка получения/отправки сообщений в МДЛП: {0}. Статус: Ошибка при выполнении операции", errorMessage);

                    break;
                case System.Net.HttpStatusCode.Unauthorized:

                    errorMessage = string.Format("Ошибка получения/отправки сообщений в МДЛП: {0}. Статус: Требуется авторизация", errorMessage);

                    break;
                case System.Net.HttpStatusCode.Forbidden:
                    {
                        errorMessage = string.Format("Ошибка получения/отправки сообщений в МДЛП: Недостаточно прав для осуществления операции.{0}", errorMessage);
                        break;
                    }
                case System.Net.HttpStatusCode.RequestTimeout:
                    {
                        errorMessage = string.Format("Ошибка получения/отправки сообщений в МДЛП: Превышено максимальное время обработки запроса.{0}", errorMessage);
                        break;
                    }
                // The response detail is dropped here, so a 404 always gives the same fixed text.
                case System.Net.HttpStatusCode.NotFound:
                    {
                        errorMessage = "Ошибка получения/отправки сообщений в МДЛП: Запись не найдена";
                        break;
                    }
                // These keep whatever text was collected above, so a transport error reported with
                // one of these codes still throws.
                case System.Net.HttpStatusCode.OK:
                case System.Net.HttpStatusCode.NoContent:
                    break;
                default:
                    errorMessage = string.Format("Неизвестная ошибка получения/отправки сообщений в МДЛП: {0}. {1}", restResponse.StatusCode.ToString(), errorMessage);
                    break;
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                errorMessage = string.Format("Ошибка:{0}. Запрос:{1}", errorMessage, adr);
                GEst.Common.TraceWrapper.WriteLine(errorMessage);
                throw new VCLib.Exceptions.ClientInformationException(errorMessage, "Ошибка выполнения операции");
            }
        }

        /// <summary>
        /// The calling thread's principal must be a ConnectedUser. Each user may hold one entry,
        /// and a registrator already in the map is rejected. The duplicate checks use the caller's
        /// instance before any clone is made.
        /// </summary>
        public void Add(STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY reg)
        {
            GEst.Authentication.ConnectedUser user = System.Threading.Thread.CurrentPrincipal as GEst.Authentication.ConnectedUser;
            if (user == null)
            {
                throw new Exception("Текущий пользователь не установлен.");
            }

            // The lock is taken before the try block, and the finally releases it even when a
            // duplicate check throws.
            AcquireWriterLock();
            {
                try
                {
                    if (innerHashtable.ContainsKey(user.Id))
                    {
                        throw new Exception("Текущий пользователь уже отправляет объекты в РВ!");
                    }
                    else if (innerHashtable.Values.Contains(reg))
                    {
                        throw new Exception("Отправка сообщений на указанный РВ уже выполняется!");
                    }
                    else
                    {
                        // For an entity bound to an apartment context, a clone made inside an
                        // ApartmentContext(false) scope is stored in place of the caller's
                        // instance.
                        if (reg.Apartment.Context != null)
                        {
                            using (new GEst.Common.ApartmentContext(false))
                            {
                                reg = reg.Clone() as STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY;
                            }
                        }
                        innerHashtable.Add(user.Id, reg);
                    }
                }
                finally
                {
                    ReleaseWriterLock();
                }
            }

        }

        /// <summary>
        /// Removes only the current user's entry and does nothing if there is none. It still throws
        /// when no ConnectedUser principal is set.
        /// </summary>
        public void DeleteByUser()
        {
            GEst.Authentication.ConnectedUser user = System.Threading.Thread.CurrentPrincipal as GEst.Authentication.ConnectedUser;
            if (user == null)
            {
                throw new Exception("Текущий пользователь не установлен.");
            }

            AcquireWriterLock();
            {
                try
                {
                    if (innerHashtable.ContainsKey(user.Id))
                    {
                        innerHashtable.Remove(user.Id);
                    }
                }
                finally
                {
                    ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Searches linearly for the first entry whose registrator id equals reg. The key is only
        /// remembered during the loop, and removal happens afterwards, so the collection is not
        /// changed while it is being enumerated.
        /// </summary>
        public void DeleteByRv(Guid reg)
        {
            AcquireWriterLock();
            {
                try
                {
                    Guid? key = null;
                    foreach (KeyValuePair<Guid, STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY> kvp in innerHashtable)
                    {
                        if (Equals(kvp.Value.WriteOffRegistratorsDictionaryID.Value, reg))
                        {
                            key = kvp.Key;
                            break;
                        }
                    }
                    if (key.HasValue)
                    {
                        innerHashtable.Remove(key.Value);
                    }
                }
                finally
                {
                    ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Returns "part/whole" for the sold share of a package. With a rate above 1 and matching
        /// package types, PackQuantity 10 and Amount 0.3 give round(3) = "3/10". Math.Round rounds
        /// halves to even, so 2.5 becomes 2.
        /// </summary>
        private string GetSoldPart(STOR.Entities.INVOICE_ITEM item, VCLib.Common.Process process, STOR.Entities.REMAINS r)
        {
            STOR.Entities.REMAINS_LINK_PACKAGE_TYPE PackageSold = r.GetAttribute(new GEst.Expression.StepString("cUnitPrice")) as STOR.Entities.REMAINS_LINK_PACKAGE_TYPE;

            // The rate-above-1 branch requires PackQuantity to be set and not 0 or 1, because it
            // is used as the whole of the fraction.
            if (item.BillOfGoods.Rate.Value > 1)
            {
                if (item.BillOfGoods.PackQuantity.IsNull ||
                    item.BillOfGoods.PackQuantity.Value == 0 ||
                    item.BillOfGoods.PackQuantity.Value == 1)
                {
                    throw new VCLib.Exceptions.ClientInformationException("У препарата не правильно указано количество в упаковке!", "Ошибка выполнения операции");
                }
                if (GEst.Common.BaseObject.Equals(PackageSold.PackageType, item.PackageType))
                {
                    return string.Format("{0}/{1}", Math.Round(item.BillOfGoods.PackQuantity.Value * item.Amount.Value), item.BillOfGoods.PackQuantity.Value);
                }
                else
                {
                    // When the item's package type differs from the remains' price package, the
                    // counts come from the item and the remains. For example,
                    // TotalApplicationCount 4 and QuantityInPackage 20 give "4/20".
                    return string.Format("{0}/{1}", Math.Round(item.TotalApplicationCount.Value), Math.Round(r.QuantityInPackage.Value));
                }
            }
            else
            {
                // With a rate of 1 or less, the fraction can only be built when the item's package
                // type differs from the price package type. Equal types fall through to the
                // exception below.
                if (!GEst.Common.BaseObject.Equals(PackageSold.PackageType, item.PackageType))
                {
                    // The remains attribute is asked for with the item and price package type ids.
                    // A true result is treated as a bad quantity and throws.
                    if ((bool)r.GetAttribute(new GEst.Expression.StepString("PackageCoefficientType", new GEst.Expression.LexemList(new GEst.Expression.ConstOperand(item.PackageType.PackageTypeID.Value), new GEst.Expression.ConstOperand(PackageSold.PackageType.PackageTypeID.Value)))))
                    {
                        throw new VCLib.Exceptions.ClientInformationException("У препарата не правильно указано количество!", "Ошибка выполнения операции");
                    }
                    // The casts truncate rather than round, so 7.9 applications of 20 gives
                    // "7/20".
                    return string.Format("{0}/{1}", (int)item.TotalApplicationCount.Value, (int)r.QuantityInPackage.Value);
                }
                else
                {
                    throw new VCLib.Exceptions.ClientInformationException("Не удалось расчитать дробную часть упаковки! Обратитесь к администратору!", "Ошибка выполнения операции");
                }
            }
        }
        
        /// <summary>
        /// Builds a fresh collection on each call. It covers the item's package type, counts and
        /// bill-of-goods rate, pack quantity and display name. It also covers package,
        /// price-package, coefficient and quantity fields through both the PrepareRemains and
        /// Remains links.
        /// </summary>
        private GEst.Expression.PathsCollection GetPathsForSoldPart()
        {
            GEst.Expression.PathsCollection paths = new GEst.Expression.PathsCollection();
            paths.Add(new GEst.Expression.Path(STOR.Entities.ELEMENT.sipPackageType));
            paths.Add(new GEst.Expression.Path(STOR.Entities.ELEMENT.siaTotalApplicationCount));
            paths.Add(new GEst.Expression.Path(STOR.Entities.ELEMENT.siaAmount));
            paths.Add(new GEst.Expression.Path(STOR.Entities.INVOICE_ITEM.sipPrepareRemains, STOR.Entities.REMAINS.siaQuantityInPackage));
            paths.Add(new GEst.Expression.Path(STOR.Entities.INVOICE_ITEM.sipPrepareRemains, STOR.Entities.REMAINS.sipPackageType));
            paths.Add(new GEst.Expression.Path(STOR.Entities.INVOICE_ITEM.sipPrepareRemains, STOR.Entities.REMAINS.sipcUnitPrice, STOR.Entities.REMAINS_LINK_PACKAGE_TYPE.sipPackageType));
            paths.Add(new GEst.Expression.Path(STOR.Entities.INVOICE_ITEM.sipPrepareRemains, STOR.Entities.REMAINS.siaPackageCoefficientType));
            paths.Add(new GEst.Expression.Path(STOR.Entities.INVOICE_ITEM.sipPrepareRemains, STOR.Entities.REMAINS.siaPackageCoefficient));
            paths.Add(new GEst.Expression.Path(STOR.Entities.INVOICE_ITEM.sipRemains, STOR.Entities.REMAINS.sipcUnitPrice, STOR.Entities.REMAINS_LINK_PACKAGE_TYPE.sipPackageType));
            paths.Add(new GEst.Expression.Path(STOR.Entities.INVOICE_ITEM.sipRemains, STOR.Entities.REMAINS.siaPackageCoefficientType));
            paths.Add(new GEst.Expression.Path(STOR.Entities.INVOICE_ITEM.sipRemains, STOR.Entities.REMAINS.siaPackageCoefficient));
            paths.Add(new GEst.Expression.Path(STOR.Entities.INVOICE_ITEM.sipRemains, STOR.Entities.REMAINS.siaQuantityInPackage));
            paths.Add(new GEst.Expression.Path(STOR.Entities.ELEMENT.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaRate));
            paths.Add(new GEst.Expression.Path(STOR.Entities.ELEMENT.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaPackQuantity));
            paths.Add(new GEst.Expression.Path(STOR.Entities.ELEMENT.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaCDisplayName));
            return paths;
        }

        #endregion
    }
}
