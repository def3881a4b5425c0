/*
 * Declares a VCLibDataForm whose controls are mostly private. The tab control, an items group box,
 * two link labels and one button are internal, so any code in the same assembly can reach them.
 * The remaining fields are date, text and link boxes, labels, two tab pages and seven list column
 * headers.
 */
using GEst.UI;
using STOR.Entities;
using VCLib.Client;
using VCLib.Expressions;

namespace Registration
{
    public class RegistrationForm : VCLibDataForm
    {
        private System.ComponentModel.IContainer components;
        private VCLibDateBox createDateTxt;
        private DbcTextBox codeTxt;
        private DbcLinkBox linkBox1;
        private DbcLinkBox linkBox2;
        private DbcLinkBox linkBox3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Internal access makes this field visible across the whole assembly. Renaming it or
        /// changing its type affects every user of it there, not just this class.
        /// </summary>
        internal System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPage1;
        internal System.Windows.Forms.GroupBox itemsGroup;
        /// <summary>
        /// Seven ColumnHeader fields follow in two runs. Each defines one ListView column's text,
        /// width and alignment, in the order it is added.
        /// </summary>
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        internal System.Windows.Forms.LinkLabel linkLabel1;
        internal System.Windows.Forms.LinkLabel linkLabel2;
        private System.Windows.Forms.TabPage tabPage2;
        private DbcTextBox textBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label6;
        private DbcTextBox textBox2;
        private System.Windows.Forms.Label label7;
        private DbcTextBox textBox3;
        /// <summary>
        /// Internal like the tab control and link labels above, unlike button1, which stays
        /// private.
        /// </summary>
        internal System.Windows.Forms.Button button2;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
    }
}
