/*
 * Declares a small VCLibDataForm with one text box, its label and one button, all private.
 */
using GEst.UI;
using STOR.Entities;
using VCLib.Client;
using VCLib.Expressions;

namespace Notes
{
    public class NoteEditForm : VCLibDataForm
    {
        private System.ComponentModel.IContainer components;
        private DbcTextBox noteTxt;
        private System.Windows.Forms.Label noteLbl;
        private System.Windows.Forms.Button okButton;
    }
}
