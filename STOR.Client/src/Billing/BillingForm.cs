/*
 * Declares the private control fields of a VCLibDataForm. They are text and numeric boxes with
 * matching labels, two group boxes, two link labels and one list column header.
 */
using GEst.UI;
using STOR.Entities;
using VCLib.Client;
using VCLib.Expressions;

namespace Billing
{
    public class BillingForm : VCLibDataForm
    {
        private System.ComponentModel.IContainer components;
        private DbcTextBox invNoTxt;
        private DbcNumBox invAmtTxt;
        private DbcTextBox waybillTxt;
        private DbcTextBox invDueDateTxtList;
        private DbcNumBox invPpmTxt;
        private DbcTextBox codeTxt;
        private DbcTextBox docTxt;
        private DbcTextBox textBox2;
        private System.Windows.Forms.Label invoiceNoLbl;
        private System.Windows.Forms.Label invAmtLbl;
        private System.Windows.Forms.Label wayBillLbl;
        private System.Windows.Forms.Label invDueDateLbl;
        private System.Windows.Forms.Label invPpmLbl;
        private System.Windows.Forms.Label codeLbl;
        private System.Windows.Forms.Label dateLbl;
        private System.Windows.Forms.Label supplyDateLbl;
        private System.Windows.Forms.Label invoiceDateLbl;
        /// <summary>
        /// A GroupBox frames related controls. Child controls placed in it move with it and show as
        /// disabled or hidden when the group box is disabled or hidden.
        /// </summary>
        private System.Windows.Forms.GroupBox payGroup;
        private System.Windows.Forms.GroupBox reqGroup;
        /// <summary>
        /// A LinkLabel shows clickable link text and raises LinkClicked when that text is clicked.
        /// </summary>
        private System.Windows.Forms.LinkLabel markAsPaidLink;
        private System.Windows.Forms.LinkLabel markAsUnpaidLink;
        /// <summary>
        /// Declared as a Label, not a text box, whatever its name suggests.
        /// </summary>
        private System.Windows.Forms.Label textBox1;
        private DbcTextBox textBox3;
        private System.Windows.Forms.ColumnHeader prodCodeHeader;
    }
}
