using STOR.Server;
using System.Configuration;
using System.Diagnostics;
using VCLib.Diagnostics.Configuration;
using VCLib.Expressions;

namespace STOR.Server
{
    /// <summary>
    /// A class that implements access to app settings parameters and connection strings
    /// defined in application configuration file.
    /// </summary>
    public partial class Configuration : IConfigurationSectionHandler
    { 
        #region Private Data Members

        /// <summary>
        /// Static, so these flags and cached values are shared by every instance.
        /// </summary>
        private static bool _isInitialized;
        private static bool _isLoaded;
        private static int _intSetting1;
        private static int _intSetting2;
        private static int _intSetting3;
        private static int _intSetting4;
        private static int _intSetting5;
        private static int _intSetting6;
        private static int _intSetting7;
        /// <summary>
        /// Readonly, so this switch can be assigned only by an initializer or the static
        /// constructor, and the same instance then serves every caller for the process lifetime.
        /// </summary>
        private static readonly BooleanSwitch _traceSwitch;
        private static int _intSetting8;
        private static int _intSetting9;
        private static int _intSetting10;
        private static readonly BooleanSwitch _debugSwitch;
        private static int _intSetting11;
        private static int _intSetting12;
        private static string _stringSetting;

        #endregion Private Data Members

        /// <summary>
        /// Timeout, in seconds, of long database commands: the LongCommandTimeout attribute of the STOR.Server section
        /// of the application configuration file, 600 where the section does not set it.
        /// </summary>
        public static int LongCommandTimeout
        {
            get
            {
                if (!_isInitialized)
                {
                    _isInitialized = true;
                    _intSetting1 = 600;
                    ConfigurationManager.GetSection("STOR.Server");
                }
                return _intSetting1;
            }
        }

        /// <summary>Reads the STOR.Server section of the application configuration file.</summary>
        public object Create(object parent, object configContext, System.Xml.XmlNode section)
        {
            var timeout = section.Attributes?["LongCommandTimeout"];
            if (timeout != null)
                _intSetting1 = int.Parse(timeout.Value);
            _isLoaded = true;
            return this;
        }
    }
}
