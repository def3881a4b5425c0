/*
 * Declares a small VCLibDataForm with two text boxes, a date box, a link box and four labels, all
 * private.
 */
using GEst.UI;
using VCLib.Client;

namespace Audit
{
    public class AuditForm : VCLibDataForm
    {
        private System.ComponentModel.IContainer components;
        private DbcTextBox textBox1;
        private VCLibDateBox dateBox1;
        private DbcLinkBox linkBox1;
        private DbcTextBox textBox2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
    }
}
