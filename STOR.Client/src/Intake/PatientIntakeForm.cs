/*
 * Declares the private control fields of a VCLibDataForm, all inside one #region, which only folds
 * lines in the editor and does not change the compiled class. Inputs include date, text, numeric,
 * link and DbcComboBoxTbl boxes with labels. There is also a tab control with tab pages and list
 * column headers, three group boxes, and three pairs of link labels. A DbcListView2 field is the
 * last control declared.
 */
using GEst.UI;
using System.Windows.Forms;
using STOR.Entities;
using VCLib.Expressions;
using VCLib.Client;

namespace Intake
{
    public class PatientIntakeForm : VCLibDataForm
    {

        #region Fields and Variables
        private System.ComponentModel.IContainer components;
        private VCLibDateBox createDateTxt;
        private DbcTextBox codeTxt;
        private DbcLinkBox supplierLink;
        private System.Windows.Forms.Label supplyDateLbl;
        private System.Windows.Forms.Label codeLbl;
        private System.Windows.Forms.Label dateLbl;
        /// <summary>
        /// Written with short type names, which the using System.Windows.Forms directive allows.
        /// These name the same types as the fully qualified fields around them.
        /// </summary>
        private TabControl tabControl;
        private TabPage tabPage1;
        private TabPage productsTabPage;
        private ColumnHeader prodCodeHeader;
        private ColumnHeader productHeader;
        /// <summary>
        /// C# accepts Unicode letters in identifiers, so this Cyrillic-named field is an ordinary
        /// private member. Every reference must use exactly the same characters.
        /// </summary>
        private DbcLinkBox подразделениеLink;
        private System.Windows.Forms.Label подразделениеLbl;
        /// <summary>
        /// Declared as a TabPage; go by this type, not the name.
        /// </summary>
        private TabPage columnHeader3;
        private ColumnHeader costHeader;
        private ColumnHeader amtHeader;
        private TabPage tabPage2;
        private DbcTextBox docTxt;
        private System.Windows.Forms.Label textBox1;
        private System.Windows.Forms.Label label2;
        private DbcLinkBox linkBox1;
        private System.Windows.Forms.Label label3;
        private DbcNumBox numBox1;
        private System.Windows.Forms.GroupBox payGroup;
        /// <summary>
        /// LinkLabel controls raise LinkClicked when their link text is clicked. Three such pairs
        /// are declared after the three group boxes.
        /// </summary>
        private System.Windows.Forms.LinkLabel markAsPaidLink;
        private System.Windows.Forms.LinkLabel markAsUnpaidLink;
        private System.Windows.Forms.GroupBox reqGroup;
        private System.Windows.Forms.LinkLabel markReqPaidLink;
        private System.Windows.Forms.LinkLabel markReqUnpaidLink;
        private System.Windows.Forms.GroupBox ptGroup;
        private System.Windows.Forms.LinkLabel ptFinalizeLink;
        private System.Windows.Forms.LinkLabel ptReopenLink;
        private System.Windows.Forms.Label label1;
        private VCLibDateBox fromDateTxt;
        /// <summary>
        /// Another Cyrillic identifier; a look-alike Latin letter typed in its place names a
        /// different, undeclared member.
        /// </summary>
        private DbcLinkBox графикLink;
        private System.Windows.Forms.Label графикLbl;
        private DbcNumBox qtyTxt;
        private System.Windows.Forms.Label label4;
        private DbcNumBox costTxt;
        private System.Windows.Forms.Label label5;
        private DbcTextBox checkNoTxt;
        private System.Windows.Forms.Label label7;
        private DbcComboBoxTbl DbcComboBoxTbl2;
        private System.Windows.Forms.Label label6;
        private DbcComboBoxTbl аптекаLkp;
        private System.Windows.Forms.Label lkpLbl;
        private DbcComboBoxTbl lkpTxt;
        private DbcListView2 dgvProds;
        #endregion
    }
}
