/*
 * Declares the private control fields of a VCLibDataForm with a tab control and two tab pages. Its
 * inputs are four DbcLinkBox fields plus one plain LinkBox, three numeric boxes, two text boxes
 * and a DbcComboBoxTbl, with labels, a link label and a button.
 */
using GEst.UI;
using EHR.Entities;
using VCLib.Client;

namespace Treatment
{
    public class TreatmentForm : VCLibDataForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.LinkLabel linkLabel1;
        /// <summary>
        /// A DbcLinkBox despite the Txt suffix in its name.
        /// </summary>
        private DbcLinkBox StatusTxt;
        private System.Windows.Forms.Label supplierLbl;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label codeLbl;
        /// <summary>
        /// A plain LinkBox, while the other link boxes here are DbcLinkBox.
        /// </summary>
        private LinkBox linkBox1;
        private DbcNumBox numBox1;
        private DbcNumBox numBox2;
        private DbcNumBox numBox3;
        private DbcLinkBox linkBox2;
        private DbcLinkBox linkBox3;
        private System.Windows.Forms.Label dateLbl;
        private DbcLinkBox linkBox4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private DbcTextBox codeTxt;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// The only DbcComboBoxTbl on this form.
        /// </summary>
        private DbcComboBoxTbl comboBox1;
        private System.Windows.Forms.TabPage tabPage2;
        private DbcTextBox textBox1;
    }
}
