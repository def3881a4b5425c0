/*
 * Declares the private control fields of a form derived from VCLibDataForm. Besides labels, link
 * boxes, a text box, a date box and a DbcComboBoxTbl, it holds a tab control with one tab page
 * field and five list column headers.
 */
using GEst.UI;
using EHR.Entities;
using VCLib.Client;
using VCLib.Expressions;

namespace Assessment
{
    public class AssessmentForm : VCLibDataForm
    {
        /// <summary>
        /// Container for the form's components; IContainer extends IDisposable, so whatever is
        /// added to it can be released as a group.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label supplyDateLbl;
        private DbcLinkBox sellerLink;
        private System.Windows.Forms.Label codeLbl;
        private System.Windows.Forms.Label dateLbl;
        private DbcTextBox codeTxt;
        private System.Windows.Forms.Label doctorLbl;
        private VCLibDateBox createDateTxt;
        /// <summary>
        /// Protected rather than private, so forms derived from this class can reach this link box
        /// directly; it is the only field here that is not private.
        /// </summary>
        protected DbcLinkBox npcLink;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPage1;
        /// <summary>
        /// A ColumnHeader describes one ListView column: its header text, width and alignment.
        /// Columns appear in the order they are added.
        /// </summary>
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private DbcLinkBox dispEpisodeLink;
        private System.Windows.Forms.Label dispEpisodeLbl;
        private System.Windows.Forms.Label npcLbl;
        private DbcLinkBox patientLink;
        private System.Windows.Forms.Label docTypeLbl;
        private DbcComboBoxTbl docTypeTxt;
        private DbcLinkBox linkBox1;
        private System.Windows.Forms.Label tagTxt;
    }
}
