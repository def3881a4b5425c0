/*
 * Declares a minimal VCLibDataForm with one link box, one text box, one button and two labels, all
 * private.
 */
using GEst.UI;
using VCLib.Client;

namespace Contacts
{
    public class ContactForm : VCLibDataForm
    {
        private System.ComponentModel.IContainer components;
        private DbcLinkBox linkBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private DbcTextBox textBox1;
        private System.Windows.Forms.Button button1;
    }
}
