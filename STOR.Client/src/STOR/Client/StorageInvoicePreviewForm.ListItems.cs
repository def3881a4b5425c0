/*
 * Declares two nested row classes inside StorageInvoicePreviewForm. One holds an invoice item line
 * and the other holds one SGTIN entry. Both are plain public fields with no logic.
 */
using System;
using System.Windows.Forms;
using VCLib.Controls;
using VCLib.Entities;
using VCLib.Expressions;
using VCLib.Client;
using VCLib;
using VCLib.Common;
using GEst.UI;
using GEst.Classes;
using VCLib.WinForms.Controls;
using GEst.UI.Interfaces;
using GEst.Actions.UI;
using GEst.Collections;
using GEst.Processes.UI;
using GEst.DatabaseConnector;
using GEst.Common;
using STOR.Entities;
using PHARM.Entities;
using GEst.Expression;

namespace STOR.Client
{
    /// <summary>
    /// Содержит основные поля и свойства формы приходной накладной
    /// </summary>
    public partial class StorageInvoicePreviewForm : STORDataForm
    {
        /// <summary>
        /// Row for one invoice item. The item's id, amounts and prices sit next to the marking
        /// flags and the SGTIN and SSCC text.
        /// </summary>
        public class InviceItemListItem
        {
            public Guid InviceItemId;
            public Int32 OrdinalNumber;
            public String Series;
            public String BgName;
            public String PackageType;
            public Decimal Amount;
            public Decimal Price;
            public Decimal Sum;
            public DateTime ExpirationDate;
            public String SupplierContractAbr;
            public bool MarkCheck;
            public bool ScanerCheck;
            public String Sgtin;
            public String MedicamentProducer;
            /// <summary>
            /// Starts at zero.
            /// </summary>
            public Decimal cAmount = 0;
            public String StorageInvoiceAdd;
            public Decimal RestOnDay;
            public Decimal RealAmount;
            public Guid PreRemains;
            public Int32 PaymentTypeCode;
            public String SSCC;
            public String Name;
        }

        /// <summary>
        /// Row for one SGTIN code, with its price, VAT text, error text and product details.
        /// </summary>
        public class SgtinsItemListItem
        {
            public Guid Id;
            public Int32 OrdinalNumber;
            public String sgtin;
            public Decimal Price;
            public String VAT;
            public String Error;
            public String Serial;
            public String ProductName;
            /// <summary>
            /// Nullable, so a missing expiry date can be held, unlike ExpirationDate in the invoice
            /// item row.
            /// </summary>
            public DateTime? ExDate;
            /// <summary>
            /// Links to an invoice item but is held as a string, while InviceItemId is a Guid.
            /// </summary>
            public String IdInvoiceItem;
        }
    }
}
