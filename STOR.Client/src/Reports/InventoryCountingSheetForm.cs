/*
 * Declares a small VCLibDataForm with a text box, its label, a group box and two list column
 * headers. It imports entity namespaces from both STOR and PHARM.
 */
using GEst.UI;
using STOR.Entities;
using VCLib.Client;
using VCLib.Expressions;
using PHARM.Entities;

namespace Reports
{
    public class InventoryCountingSheetForm : VCLibDataForm
    {
        private System.ComponentModel.IContainer components;
        private DbcTextBox codeTxt;
        private System.Windows.Forms.Label codeLbl;
        private System.Windows.Forms.GroupBox itemsGroupBox;
        private System.Windows.Forms.ColumnHeader madeInHeader;
        private System.Windows.Forms.ColumnHeader gtinHeader;
    }
}
