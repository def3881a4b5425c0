/*
 * Declares the private control fields of a VCLibDataForm. These are link boxes, text boxes, three
 * numeric boxes, a date box and labels, with a tab control and two tab page fields.
 */
using System.Windows.Forms;
using GEst.UI;
using STOR.Entities;
using VCLib.Client;

namespace Lookup
{
    public class LookupForm : VCLibDataForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage productsTabPage;
        /// <summary>
        /// Cyrillic and mixed-script identifiers are legal C# names. A Latin letter that looks like
        /// a Cyrillic one still makes a different identifier, so copy these names exactly.
        /// </summary>
        private DbcLinkBox контрагентLkp;
        private System.Windows.Forms.Label контрагентLbl;
        private DbcTextBox codeTxt;
        private DbcNumBox numBox1;
        private DbcNumBox numBox2;
        private DbcNumBox numBox3;
        /// <summary>
        /// Despite the Key suffix, this field and invoiceKey are DbcLinkBox controls, not key
        /// values.
        /// </summary>
        private DbcLinkBox stockLocationKey;
        private DbcLinkBox этAccount2;
        private System.Windows.Forms.Label счетDDSLbl;
        private DbcLinkBox invoiceKey;
        private System.Windows.Forms.Label кодДДСLbl;
        private System.Windows.Forms.Label codeLbl;
        private System.Windows.Forms.Label pay_typeLbl;
        private System.Windows.Forms.Label invDueDateLbl;
        private DbcTextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private VCLibDateBox createDateTxt;
        private System.Windows.Forms.TabPage tabPage2;
        private DbcTextBox textBox2;
        private System.Windows.Forms.Label label3;
    }
}
