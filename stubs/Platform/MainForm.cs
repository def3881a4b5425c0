// Stand-in of the host platform (not STOR's code): the client's main window.
using System.Windows.Forms;

namespace VCLib.Client
{
    /// <summary>The main window: the menus and toolbars that the client modules fill.</summary>
    public class MainForm : System.Windows.Forms.Form
    {
        public MainForm()
        {
            Text = "STOR";
            Width = 1024;
            Height = 700;
            ToolBar = new ToolStrip();
            Menu = new MenuStrip();
            Controls.Add(ToolBar);
            Controls.Add(Menu);
            MainMenuStrip = Menu;
            Form = this;
        }

        public static MainForm Form { get; private set; }

        public new MenuStrip Menu { get; }
        public ToolStrip ToolBar { get; }
    }
}
