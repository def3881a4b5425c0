// Stand-in of the platform's host program (not STOR's code): the application server and the client in one process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GEst.Common;
using GEst.Common.Holders;
using GEst.Common.Database;
using GEst.Configuration;
using GEst.Description;
using VCLib.Client;
using VCLib.Common;

namespace Host
{
    /// <summary>Starts the server side, then the client side, each with the schema starters of its assemblies.</summary>
    public class Host
    {
        private readonly List<(Starter starter, List<SchemaStarter> schemas)> sides = new List<(Starter, List<SchemaStarter>)>();

        public Host(HostSettings settings)
        {
            Settings = settings;
        }

        public HostSettings Settings { get; }
        public Starter Server { get; private set; }
        public Starter Client { get; private set; }

        public void Start()
        {
            // The program runs in the Russian culture it is made for (dates as dd.MM.yyyy, as the marking documents write them).
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("ru-RU");
            UpdateDatabase();
            Server = StartSide(true, Settings.ServerAssemblies);
            ProcessPipeline.Server = Server;
            Client = StartSide(false, Settings.ClientAssemblies);
            Client.MakeMain();
        }

        /// <summary>Loads the entity descriptions, creates or updates their tables, then runs the SQL files (views, procedures, seed).</summary>
        private void UpdateDatabase()
        {
            var folder = Settings.Folder;
            Db.ConnectionString = Settings.ConnectionString;
            ObjectDescriptions.LoadAll(Settings.Descriptions.Select(f => Path.Combine(folder, f)));
            Db.Execute(ObjectDescriptions.TablesSql());
            foreach (var file in Settings.SqlFiles.Select(f => Path.Combine(folder, f)).Where(File.Exists))
                Db.Execute(File.ReadAllText(file));
        }

        private Starter StartSide(bool serverSide, IEnumerable<string> assemblies)
        {
            var starter = new Starter(serverSide, Settings);
            var schemas = FindSchemaStarters(assemblies)
                .Select(t => (SchemaStarter)Activator.CreateInstance(t, starter)).ToList();
            sides.Add((starter, schemas));
            using (starter.Enter())
            {
                starter.RegisterObjectType(GEst.Common.ENUMS._Entity, typeof(GEst.Common.ENUMS));
                starter.AddComponent(ParametersHolder.Key, serverSide ? typeof(ParametersHolder) : typeof(GEst.Client.Holders.ParameterHolder), StartupType.Shared);
                if (serverSide)
                {
                    starter.AddComponent(GEst.Authentication.AuthenticationHolder.Key, typeof(GEst.Authentication.AuthenticationHolder), StartupType.Shared);
                    starter.AddComponent(GEst.Reporting.ReportRenderer.Key, typeof(GEst.Reporting.ReportRenderer), StartupType.Shared);
                }
                schemas.ForEach(s => s.BeforeStart());
                schemas.ForEach(s => s.Start());
                // The client's own component that opens the forms the modules choose comes after the schemas'
                // components, so that it sees the forms they add in every notification stage.
                if (!serverSide)
                    starter.AddComponent(GEst.Client.FormsComponent.Key, typeof(GEst.Client.FormsComponent), StartupType.Shared);
                starter.StartComponents();
                schemas.ForEach(s => s.AfterStart());
            }
            return starter;
        }

        /// <summary>The SchemaStarter subclasses of the named assemblies; an assembly that is not there is skipped.</summary>
        private static IEnumerable<Type> FindSchemaStarters(IEnumerable<string> assemblies)
        {
            foreach (var name in assemblies)
            {
                Assembly assembly;
                try { assembly = Assembly.Load(name); }
                catch (FileNotFoundException) { continue; }
                foreach (var type in assembly.GetTypes().Where(t => typeof(SchemaStarter).IsAssignableFrom(t) && !t.IsAbstract))
                    yield return type;
            }
        }

        /// <summary>Runs BeforeStop and Stop of every schema, the client side first, and stops the components.</summary>
        public void Stop()
        {
            for (int i = sides.Count - 1; i >= 0; i--)
            {
                var (starter, schemas) = sides[i];
                using (starter.Enter())
                {
                    schemas.ForEach(s => s.BeforeStop());
                    starter.StopComponents();
                    schemas.ForEach(s => s.Stop());
                }
            }
            sides.Clear();
        }

        /// <summary>
        /// Makes the main window, has every client module fill one command collection (InitializeModule, with the
        /// features of the settings) and renders it as the window's menus and toolbars.
        /// </summary>
        public MainForm CreateMainForm()
        {
            using (Client.Enter())
            {
                var mainForm = new MainForm(Settings);
                var commands = new CommandCollection();
                GEst.Client.ClientModules.ClientModulesProcessor.InitializeModules(Client, commands, GEst.Client.ClientModules.ClientModulesProcessor.GetFeatures(Settings));
                mainForm.SetCommands(commands);
                return mainForm;
            }
        }

        [STAThread]
        public static void Main(string[] args)
        {
            var path = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "host.settings.xml");
            var host = new Host(HostSettings.Load(path));
            Application.EnableVisualStyles();
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (s, e) => GEst.Client.ExceptionHandler.Catch(e.Exception);
            host.Start();
            var mainForm = host.CreateMainForm();
            Application.Run(mainForm);
            host.Stop();
        }
    }
}
