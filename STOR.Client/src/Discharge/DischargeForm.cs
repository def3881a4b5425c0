/*
 * Declares the private control fields of a VCLibDataForm. These are four link boxes, six numeric
 * boxes, a date box, a text box, labels and a group box, plus a tab control with two tab page
 * fields and six list column headers.
 */
using GEst.UI;
using STOR.Entities;
using VCLib.Client;
using VCLib.Expressions;

namespace Discharge
{
    public class DischargeForm : VCLibDataForm
    {
        private System.ComponentModel.IContainer components;
        private DbcLinkBox DrugStoreLink;
        private DbcLinkBox linkBox2;
        private System.Windows.Forms.Label supplyDateLbl;
        private System.Windows.Forms.Label codeLbl;
        private System.Windows.Forms.Label dateLbl;
        private DbcNumBox numBox1;
        private System.Windows.Forms.Label label1;
        private DbcNumBox numBox2;
        private DbcNumBox numBox3;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// A TabPage is shown only after it is added to a TabControl's TabPages collection, and
        /// each page then hosts its own child controls.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPage1;
        /// <summary>
        /// Each ColumnHeader defines one ListView column, with its header text, width and
        /// alignment. Columns are shown in the order they are added.
        /// </summary>
        private System.Windows.Forms.ColumnHeader prodCodeHeader;
        private System.Windows.Forms.ColumnHeader productHeader;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.TabPage productsTabPage;
        private System.Windows.Forms.Label label3;
        private VCLibDateBox createDateTxt;
        private System.Windows.Forms.Label label4;
        private DbcNumBox numBox4;
        private DbcTextBox docTxt;
        /// <summary>
        /// Declared as a Label despite its textBox1 name.
        /// </summary>
        private System.Windows.Forms.Label textBox1;
        private DbcNumBox numBox5;
        private System.Windows.Forms.Label label5;
        private DbcLinkBox linkBox3;
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// A GroupBox frames related controls. Its children follow its position and its Enabled and
        /// Visible state.
        /// </summary>
        private System.Windows.Forms.GroupBox payGroup;
        private DbcLinkBox linkBox4;
        private System.Windows.Forms.Label label7;
        private DbcNumBox numBox6;
    }
}
