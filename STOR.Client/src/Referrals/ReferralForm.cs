/*
 * Declares a form extending Customers.CustomerDetailsForm. It adds two link boxes, a date box, a
 * text box, a link label and six labels.
 */
using GEst.UI;

namespace Referrals
{
    public class ReferralForm : Customers.CustomerDetailsForm
    {
        private System.ComponentModel.IContainer components;
        private DbcLinkBox linkBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Protected, so classes deriving from this form can use this link box. The other added
        /// fields are private.
        /// </summary>
        protected DbcLinkBox SpecialtyLink;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private VCLibDateBox dateBox1;
        private DbcTextBox textBox1;
        private System.Windows.Forms.LinkLabel linkLabel1;
    }
}
