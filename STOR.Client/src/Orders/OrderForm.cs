/*
 * Declares a VCLibDataForm with a private changed flag and private controls. These are date,
 * combo, link and numeric boxes, a group box, three check boxes, a button and labels.
 */
using GEst.UI;
using STOR.Entities;
using VCLib.Client;
using VCLib.Expressions;

namespace Orders
{
    public class OrderForm : VCLibDataForm
    {
        /// <summary>
        /// No initializer, so this flag reads false until assigned.
        /// </summary>
        private bool changed;
        private System.ComponentModel.IContainer components;
        private VCLibDateBox createDateTxt;
        private DbcComboBoxTbl paytTypeTxt;
        private DbcLinkBox sellerLink;
        private System.Windows.Forms.Label supplyDateLbl;
        private System.Windows.Forms.Label codeLbl;
        private System.Windows.Forms.Label dateLbl;
        private System.Windows.Forms.GroupBox payGroup;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label invDueDateLbl;
        /// <summary>
        /// Standard WinForms CheckBox controls. Each exposes Checked and raises CheckedChanged when
        /// it toggles.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox3;
        private DbcNumBox invAmtTxt;
        private System.Windows.Forms.Label invAmtLbl;
        private DbcNumBox invPpmTxt;
        private System.Windows.Forms.Label invPpmLbl;
    }
}
