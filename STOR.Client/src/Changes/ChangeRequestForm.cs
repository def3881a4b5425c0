/*
 * Declares a form that extends Customers.CustomerDetailsForm. It adds a private flag plus a link
 * box, a text box, a date box, a check box, two buttons and three labels.
 */
using GEst.UI;
using System.Windows.Forms;
using STOR.Entities;
using VCLib.Client;
using VCLib.Expressions;

namespace Changes
{
    public class ChangeRequestForm : Customers.CustomerDetailsForm
    {
        /// <summary>
        /// A bool field with no initializer, so it reads false until something assigns it.
        /// </summary>
        private bool updatableRecord;

        private System.ComponentModel.IContainer components;
        private DbcLinkBox StatusTxt;
        private System.Windows.Forms.Label supplierLbl;
        private System.Windows.Forms.Label codeLbl;
        private DbcTextBox codeTxt;
        private System.Windows.Forms.Label dateLbl;
        private VCLibDateBox createDateTxt;
        private CheckBox checkBox1;
        private Button button1;
        private Button button2;
    }
}
