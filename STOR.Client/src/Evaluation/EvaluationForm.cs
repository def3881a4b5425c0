/*
 * Declares a VCLibDataForm holding four private text boxes and four private labels, numbered one
 * to four.
 */
using GEst.UI;
using VCLib.Client;

namespace Evaluation
{
    public class EvaluationForm : VCLibDataForm
    {
        private System.ComponentModel.IContainer components;
        private DbcTextBox textBox1;
        private DbcTextBox textBox2;
        private DbcTextBox textBox3;
        private DbcTextBox textBox4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
    }
}
