/*
 * Declares a VCLibDataForm with a private flag, a public string-keyed dictionary of line items,
 * and many private controls. The controls include text, numeric, link and DbcComboBoxTbl boxes, a
 * tab control with four tab pages, list column headers, and a context menu strip with three menu
 * items. RecordIndex is the only public member, so it is the one field other classes can read or
 * replace directly.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using GEst.UI;
using STOR.Entities;
using VCLib.Client;
using VCLib.Expressions;

namespace Search
{
    public class SearchForm : VCLibDataForm
    {
        /// <summary>
        /// No initializer, so this flag reads false until assigned.
        /// </summary>
        private bool stateFlag;
        /// <summary>
        /// Maps string keys to Forms.Lines.LineItemsForm.LineItem objects. Keys are unique and, by
        /// default, compared case-sensitively. Add throws on a duplicate key while the indexer
        /// overwrites, reading an absent key throws KeyNotFoundException, and a null key throws.
        /// The field is public and not readonly, so callers may also swap the whole instance.
        /// </summary>
        public Dictionary<string, Forms.Lines.LineItemsForm.LineItem> RecordIndex;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabPage tabPage1;
        private DbcTextBox codeTxt;
        private System.Windows.Forms.TabPage productsTabPage;
        private DbcTextBox textBox1;
        private DbcNumBox numBox1;
        private DbcNumBox numBox2;
        private DbcNumBox numBox3;
        private DbcNumBox numBox4;
        private DbcLinkBox invoiceKey;
        private DbcLinkBox stockLocationKey;
        /// <summary>
        /// Several identifiers here use Cyrillic or mix Cyrillic and Latin letters. C# treats each
        /// as a distinct Unicode name, so any look-alike substitution refers to a different member.
        /// </summary>
        private System.Windows.Forms.Label контрагентLbl;
        private DbcLinkBox контрагентLkp;
        private System.Windows.Forms.Label кодДДСLbl;
        private System.Windows.Forms.Label счетDDSLbl;
        private System.Windows.Forms.Label pay_typeLbl;
        private System.Windows.Forms.Label codeLbl;
        private DbcTextBox textBox2;
        private DbcComboBoxTbl paytTypeTxt;
        private System.Windows.Forms.Label invDueDateLbl;
        private System.Windows.Forms.Label documentCountLbl;
        private VCLibDateBox createDateTxt;
        private System.Windows.Forms.TabControl tabControl;
        /// <summary>
        /// A plain LinkBox, unlike the DbcLinkBox type used for every other link box on this form.
        /// </summary>
        private LinkBox linkBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;
        private DbcLinkBox этAccount2;
        private System.Windows.Forms.Label label2;
        private DbcNumBox numBox5;
        private DbcNumBox numBox6;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.LinkLabel invCommentLink;
        private System.Windows.Forms.TabPage tabPage2;
        /// <summary>
        /// Column headers each define one ListView column's text, width and alignment. They appear
        /// in the order they are added.
        /// </summary>
        private System.Windows.Forms.ColumnHeader amountHeader;
        private System.Windows.Forms.ColumnHeader partqtyHeader;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private DbcTextBox textBox3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        /// <summary>
        /// A ContextMenuStrip opens on right-click for any control whose ContextMenuStrip property
        /// is set to it. Each ToolStripMenuItem raises Click when chosen.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem openNomenclatureToolStrip;
        private System.Windows.Forms.ToolStripMenuItem openInvoiceToolStrip;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private DbcComboBoxTbl docTypeTxt;
        private DbcComboBoxTbl этmartLkp;
        private DbcTextBox textBox4;
        private System.Windows.Forms.ColumnHeader columnHeader9;
    }
}
