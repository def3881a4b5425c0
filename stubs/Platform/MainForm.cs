// Stand-in of the host platform (not STOR's code): the client's main window. Its menus and toolbars are rendered
// from the CommandCollection the client modules filled in InitializeModule; it keeps the GUI settings
// (GetGuiConfig/SetGuiConfig) in a file beside the host's settings.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using GEst.Common;

namespace VCLib.Client
{
    /// <summary>The main window: the menus and toolbars that the client modules fill.</summary>
    public class MainForm : Form
    {
        /// <summary>The GUI settings file, in the folder of the host's settings.</summary>
        public const string GuiConfigFileName = "gui.settings.xml";

        private readonly string guiConfigPath;
        private XElement guiConfig;

        public MainForm() : this(Starter.CurrentStarter?.Settings) { }

        public MainForm(GEst.Configuration.HostSettings settings)
        {
            var user = settings?.User;
            Text = "Складской учет (STOR)" + (string.IsNullOrEmpty(user) ? "" : " — " + user);
            Width = 1024;
            Height = 700;
            IsMdiContainer = false;
            Menu = new MenuStrip { Dock = DockStyle.Top };
            ToolBar = new ToolStrip { Dock = DockStyle.Top, ImageScalingSize = new Size(24, 24) };
            Controls.Add(ToolBar);
            Controls.Add(Menu);
            MainMenuStrip = Menu;
            guiConfigPath = Path.Combine(settings?.Folder ?? AppDomain.CurrentDomain.BaseDirectory, GuiConfigFileName);
            Form = this;
        }

        /// <summary>The main window of the client (made before the modules are initialized: they read its GUI settings).</summary>
        public static MainForm Form { get; private set; }

        public new MenuStrip Menu { get; }
        public ToolStrip ToolBar { get; }

        /// <summary>The toolbars, one per toolbar collection ("ТулбарДляСклада", ...), by name.</summary>
        public Dictionary<string, ToolStrip> ToolBars { get; } = new Dictionary<string, ToolStrip>();

        public CommandCollection Commands { get; private set; }

        #region Menus and toolbars

        /// <summary>
        /// Renders the commands: a top-level collection becomes a menu (its sub-collections sub-menus) with the
        /// commands meant for a menu, and a toolbar with the commands meant for a toolbar.
        /// </summary>
        public void SetCommands(CommandCollection commands)
        {
            Commands = commands;
            SuspendLayout();
            Menu.Items.Clear();
            foreach (var bar in ToolBars.Values) { Controls.Remove(bar); bar.Dispose(); }
            ToolBars.Clear();
            ToolBar.Items.Clear();

            var file = new ToolStripMenuItem("Файл");
            file.DropDownItems.Add(new ToolStripMenuItem("Выход", null, (s, e) => Close()));
            Menu.Items.Add(file);

            var rootItems = new List<ToolStripItem>();
            AddMenuItems(rootItems, commands.Where(IsMenuCommand));
            foreach (var collection in commands.Collections.OrderBy(c => MenuRank(c.Name)))
            {
                var menu = BuildMenu(collection);
                if (menu != null) Menu.Items.Add(menu);
            }
            foreach (var item in rootItems) Menu.Items.Add(item);

            var toolbarCommands = new List<(string bar, Command command)>();
            CollectToolBarCommands(commands, commands.Name ?? "", toolbarCommands);
            foreach (var group in toolbarCommands.GroupBy(t => t.bar))
            {
                var bar = ToolBars.Count == 0 ? ToolBar : new ToolStrip { Dock = DockStyle.Top, ImageScalingSize = new Size(24, 24) };
                bar.Name = group.Key;
                ToolBars[group.Key] = bar;
                if (bar != ToolBar) { Controls.Add(bar); bar.BringToFront(); }
                foreach (var (_, command) in group)
                    bar.Items.Add(ToolBarItem(command));
            }
            Menu.SendToBack();
            ResumeLayout(true);
        }

        private static bool IsMenuCommand(Command command) => command.InMenu || !command.InToolBar;

        /// <summary>The main menu's sections come in this order (others after them, in the order the modules made them).</summary>
        public static readonly string[] MenuOrder = { "Складской учет", "Справочники", "Настройки", "Импорт-Экспорт" };

        private static int MenuRank(string name)
        {
            var index = Array.IndexOf(MenuOrder, name);
            return index < 0 ? MenuOrder.Length : index;
        }

        private ToolStripMenuItem BuildMenu(CommandCollection collection)
        {
            var items = new List<ToolStripItem>();
            AddMenuItems(items, collection.Where(IsMenuCommand));
            foreach (var sub in collection.Collections)
            {
                var subMenu = BuildMenu(sub);
                if (subMenu != null) items.Add(subMenu);
            }
            if (items.Count == 0) return null;
            var menu = new ToolStripMenuItem(collection.Name);
            menu.DropDownItems.AddRange(items.ToArray());
            return menu;
        }

        private void AddMenuItems(List<ToolStripItem> items, IEnumerable<Command> commands)
        {
            foreach (var command in commands)
            {
                var cmd = command;
                var item = new ToolStripMenuItem(cmd.Name);
                if (cmd.InToolBar || cmd.DisplayStyle == CommandDisplayStyle.TextForToolBarImageForMenu)
                    item.Image = LoadIcon(cmd.IconAssembly, cmd.IconResource, false);
                item.Click += (s, e) => Execute(cmd);
                items.Add(item);
            }
        }

        private static void CollectToolBarCommands(CommandCollection collection, string bar, List<(string, Command)> result)
        {
            foreach (var command in collection.Where(c => c.InToolBar))
                result.Add((bar, command));
            foreach (var sub in collection.Collections)
                CollectToolBarCommands(sub, sub.Name, result);
        }

        private ToolStripItem ToolBarItem(Command command)
        {
            var item = new ToolStripButton(command.Name) { ToolTipText = command.Name };
            item.Image = LoadIcon(command.IconAssembly, command.IconResource, true);
            switch (command.DisplayStyle)
            {
                case CommandDisplayStyle.ImageOnly: item.DisplayStyle = ToolStripItemDisplayStyle.Image; break;
                case CommandDisplayStyle.ImageAndText: item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText; break;
                default: item.DisplayStyle = ToolStripItemDisplayStyle.Text; break;
            }
            item.Click += (s, e) => Execute(command);
            return item;
        }

        /// <summary>Runs a menu or toolbar command; an error is shown to the user.</summary>
        public static void Execute(Command command)
        {
            try
            {
                command.Execute();
            }
            catch (Exception ex)
            {
                GEst.Client.ExceptionHandler.Catch(ex);
            }
        }

        private static readonly Dictionary<string, Image> icons = new Dictionary<string, Image>();

        /// <summary>
        /// The icon embedded in the named assembly as a manifest resource; a missing assembly or resource gives a
        /// blank image (blank: true) or none.
        /// </summary>
        public static Image LoadIcon(string assemblyName, string resourceName, bool blank)
        {
            if (string.IsNullOrEmpty(assemblyName) || string.IsNullOrEmpty(resourceName))
                return blank ? Blank() : null;
            var key = assemblyName + "|" + resourceName;
            if (!icons.TryGetValue(key, out var image))
            {
                try
                {
                    var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName)
                                   ?? Assembly.Load(assemblyName);
                    using (var stream = assembly.GetManifestResourceStream(resourceName))
                    {
                        if (stream != null)
                        {
                            if (resourceName.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
                                using (var icon = new System.Drawing.Icon(stream, 24, 24))
                                    image = icon.ToBitmap();
                            else
                                image = new Bitmap(Image.FromStream(stream));
                        }
                    }
                }
                catch (Exception ex) when (ex is FileNotFoundException || ex is FileLoadException || ex is BadImageFormatException || ex is ArgumentException)
                {
                    image = null;
                }
                icons[key] = image;
            }
            return image ?? (blank ? Blank() : null);
        }

        private static Image Blank() => new Bitmap(16, 16);

        #endregion

        #region GUI settings

        private XElement GuiConfig
        {
            get
            {
                if (guiConfig == null)
                {
                    try { guiConfig = File.Exists(guiConfigPath) ? XElement.Load(guiConfigPath) : null; }
                    catch (System.Xml.XmlException) { guiConfig = null; }
                    if (guiConfig == null) guiConfig = new XElement("gui");
                }
                return guiConfig;
            }
        }

        /// <summary>A GUI setting kept from an earlier session, as the given type; null when there is none (or it does not read as that type).</summary>
        public object GetGuiConfig(string name, Type type)
        {
            var text = (string)GuiConfig.Elements("item").FirstOrDefault(e => (string)e.Attribute("name") == name);
            if (text == null) return null;
            try
            {
                if (type == null || type == typeof(string) || type == typeof(object)) return text;
                if (type == typeof(Guid)) return Guid.Parse(text);
                if (type.IsEnum) return Enum.Parse(type, text);
                if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                return Convert.ChangeType(text, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is ArgumentException || ex is OverflowException)
            {
                return null;
            }
        }

        /// <summary>Keeps a GUI setting for the next sessions (null removes it).</summary>
        public void SetGuiConfig(string name, object value)
        {
            var item = GuiConfig.Elements("item").FirstOrDefault(e => (string)e.Attribute("name") == name);
            if (value == null)
                item?.Remove();
            else
            {
                var text = value is DateTime d ? d.ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
                if (item == null)
                    GuiConfig.Add(item = new XElement("item", new XAttribute("name", name)));
                item.Value = text;
            }
            try { GuiConfig.Save(guiConfigPath); }
            catch (IOException ex) { Console.Error.WriteLine("GUI settings not saved: " + ex.Message); }
            catch (UnauthorizedAccessException ex) { Console.Error.WriteLine("GUI settings not saved: " + ex.Message); }
        }

        #endregion
    }
}
