/*
 * Declares the private control fields of a VCLibDataForm. These are eight text boxes, two numeric
 * boxes, two date boxes, one DbcCheckBox and twelve labels. It imports both STOR and PHARM entity
 * namespaces.
 */
using GEst.UI;
using PHARM.Entities;
using STOR.Entities;
using VCLib.Client;
using VCLib.Expressions;

namespace Scheduling
{
    public class ScheduleForm : VCLibDataForm
    {
        private System.ComponentModel.IContainer components;
        private DbcNumBox qtyTxt;
        private DbcTextBox codeTxt;
        private DbcTextBox docTxt;
        private DbcTextBox textBox2;
        private DbcTextBox textBox3;
        private DbcTextBox textBox4;
        private VCLibDateBox createDateTxt;
        /// <summary>
        /// Second date box, alongside createDateTxt.
        /// </summary>
        private VCLibDateBox dueDateTxt;
        /// <summary>
        /// A DbcCheckBox, not the standard WinForms CheckBox used on some other forms.
        /// </summary>
        private DbcCheckBox checkBox1;
        private System.Windows.Forms.Label supplyDateLbl;
        private System.Windows.Forms.Label codeLbl;
        private System.Windows.Forms.Label dateLbl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private DbcTextBox textBox5;
        private System.Windows.Forms.Label label7;
        private DbcNumBox numBox1;
        private System.Windows.Forms.Label label8;
        private DbcTextBox textBox6;
        private DbcTextBox textBox7;
        private System.Windows.Forms.Label label9;
    }
}
