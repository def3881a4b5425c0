/*
 * Declares a VCLibDataForm whose DetailTabs tab control and SaveButton and CancelButton buttons
 * are internal, so other code in the assembly can reach them. The private fields are two labels,
 * two tab pages, a text box, two numeric boxes and fifteen list column headers.
 */
using GEst.UI;
using STOR.Entities;
using VCLib.Client;
using VCLib.Expressions;

namespace Review
{
    public class ReviewForm : VCLibDataForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Internal, so code elsewhere in the assembly may select or change tabs on this control
        /// directly.
        /// </summary>
        internal System.Windows.Forms.TabControl DetailTabs;
        private System.Windows.Forms.TabPage tabPage1;
        /// <summary>
        /// Eight column headers are declared here and seven more after tabPage2. Each ColumnHeader
        /// sets the text, width and alignment of one ListView column.
        /// </summary>
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.TabPage tabPage2;
        private DbcTextBox textBox1;
        private System.Windows.Forms.ColumnHeader columnHeader9;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.ColumnHeader columnHeader11;
        private System.Windows.Forms.ColumnHeader columnHeader12;
        private System.Windows.Forms.ColumnHeader columnHeader13;
        private System.Windows.Forms.ColumnHeader columnHeader14;
        private System.Windows.Forms.ColumnHeader columnHeader15;
        private DbcNumBox numBox1;
        private DbcNumBox numBox2;
        /// <summary>
        /// Both buttons are internal fields, reachable from other classes in the same assembly.
        /// </summary>
        internal System.Windows.Forms.Button SaveButton;
        internal System.Windows.Forms.Button CancelButton;
    }
}
