/*
 * Loads one shared set of program settings from settings.xml the first time the Settings type is
 * used, and exposes them through the nested static classes Logging, Paths and General. The static
 * constructor first runs the private constructor, which picks the root folder as the assembly's
 * folder or else the current folder, whichever holds settings.xml first. It then deserializes that
 * file and, if that succeeds, replaces the instance, so LogPath, LoggingLevel and General come
 * from the XML while the XmlIgnore members are never read from it. ErrorState reports whether the
 * file was missing or could not be read.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;

namespace MidaRo.QuadaTor
{
    /// <summary>
    /// The <see cref="Settings"/> is used for storing the game main setting to give the game
    /// better portability and simplicity. The client resource should be accessed using this
    /// method.
    /// 
    /// <example>
    ///     strPath = (<see cref="Settings"/>.Instance.RootPath + "/Graphics/samplefile.txt");
    /// </example>
    /// 
    /// <example>
    ///     <see cref="File"/>.exists( (<see cref="Settings"/>.Instance.RootPath + "/Graphics/samplefile.txt") )
    /// </example>
    /// 
    /// </summary>
    /// 
    public sealed class Settings
    {
        #region Singleton
        /// <summary>
        /// Assigned only in the static constructor: first to the path-probing instance, then to the
        /// deserialized one if reading succeeds.
        /// </summary>
        private static readonly Settings _instance;

        [XmlIgnore]
        public String InstanceRootPath
        {
            get { 
                return this._instanceRootPath;
            }
            set {
                this._instanceRootPath = value;
            }
        }
        private String _instanceRootPath;

        [XmlIgnore]
        public ERROR_STATE InstanceErrorState
        {
            get {
                return this._instanceErrorState; 
            }
            set { 
                this._instanceErrorState = value;
            }
        }
        private ERROR_STATE _instanceErrorState;

        [XmlIgnore]
        public String[] InstanceAvailableRootPaths
        {
            get {
                return this._instanceAvailableRootPaths;
            }
            set {
                this._instanceAvailableRootPaths = value;
            }
        }
        /// <summary>
        /// Two candidate roots, each ending in a directory separator: index 0 is the assembly's
        /// folder and index 1 is the current folder. Both are filled by the private constructor.
        /// </summary>
        private String[] _instanceAvailableRootPaths = new String[2];


        [XmlElement(ElementName = "LogPath")]
        public String InstanceLogPath
        {
            get {
                return this._instanceLogPath;
            }
            set {
                this._instanceLogPath = value;
            }
        }
        private String _instanceLogPath;

        [XmlElement(ElementName = "LoggingLevel")]
        public String InstanceLoggingLevel
        {
            get {
                return this._instanceLoggingLevel;
            }
            set {
                this._instanceLoggingLevel = value;
            }
        }
        private String _instanceLoggingLevel;


        [XmlElement(ElementName = "General")]
        public GeneralStructure InstanceGeneral
        {
            get {
                return this._instanceGeneral;
            }
            set {
                this._instanceGeneral = value;
            }
        }
        private GeneralStructure _instanceGeneral;

        /// <summary>
        /// This is the <see cref="Settings"/> Constructor where it will look for the xml file 
        /// depending on where you run the application. This should be done before you access 
        /// any other methods.
        /// </summary>
        private Settings()
        {
            // The assembly folder is cut at the platform's last directory separator.
            _instanceAvailableRootPaths[0] =
                Assembly.GetExecutingAssembly().Location.Substring(
                    0, Assembly.GetExecutingAssembly().Location.LastIndexOf(Path.DirectorySeparatorChar))
                    + Path.DirectorySeparatorChar;
            _instanceAvailableRootPaths[1] = Path.GetFullPath(".") + Path.DirectorySeparatorChar;


            // The assembly folder wins when both folders hold settings.xml; for a Location of
            // /opt/app/Game.dll the file checked is /opt/app/settings.xml.
            if (File.Exists(Assembly.GetExecutingAssembly().Location.
                Substring(0, Assembly.GetExecutingAssembly().Location.LastIndexOf(Path.DirectorySeparatorChar))
                                                            + Path.DirectorySeparatorChar + "settings.xml"))
            {
                _instanceRootPath = Assembly.GetExecutingAssembly().Location.Substring(
                    0, Assembly.GetExecutingAssembly().Location.LastIndexOf(Path.DirectorySeparatorChar))
                                                                    + Path.DirectorySeparatorChar;
                return;
            }
            else if (File.Exists(Path.GetFullPath(".") + Path.DirectorySeparatorChar + "settings.xml"))
            {
                _instanceRootPath = Path.GetFullPath(".") + Path.DirectorySeparatorChar;
                return;
            }

            // Neither folder has the file, so the root path stays null and the error state records
            // the miss.
            _instanceErrorState = ERROR_STATE.FILE_NOT_FOUND;
        }
        #endregion

        #region Instance Utilities

        static Settings()
        {
            _instance = new Settings();

            // With a null root path the name opened is just the relative "settings.xml". The
            // checks above found no such file in the current folder, so opening fails and the
            // catch keeps FILE_NOT_FOUND.
            try
            {
                XmlSerializer xmlSerial = new XmlSerializer(_instance.GetType());
                using TextReader textReader = new StreamReader(_instance.InstanceRootPath + "settings.xml");
                // _instance is replaced only if deserialization completes; on an exception the
                // probing instance and its error state stay in place.
                _instance = (Settings)xmlSerial.Deserialize(textReader);
                textReader.Close();
            }
            catch
            {
                // A settings.xml that is there but cannot be read is reported, so Log turns off
                // instead of using empty settings.
                if (_instance.InstanceErrorState == ERROR_STATE.NONE)
                {
                    _instance.InstanceErrorState = ERROR_STATE.UNKOWN_ERROR;
                }
            }

        }

        private static Settings Instance
        {
            get { 
               return _instance; 
            }
        }

        public static ERROR_STATE ErrorState
        {
            get { 
                return Settings._instance.InstanceErrorState; 
            }
        }

        /// <summary>
        /// NONE is value 0, the state every instance starts in until another state is assigned.
        /// </summary>
        public enum ERROR_STATE
        {
            NONE,
            FILE_NOT_FOUND,
            UNKOWN_ERROR
        }

        #endregion

        public static class Logging
        {
            /// <summary>
            /// Returns the LoggingLevel text exactly as written in the file, or null if that
            /// element is absent.
            /// </summary>
            public static String Level
            {
                get {
                    return Settings._instance.InstanceLoggingLevel;
                }
            }
            /// <summary>
            /// Same value as Paths.LogPath: the root folder plus LogPath, e.g. "/opt/app/" and
            /// "logs/game.log" give "/opt/app/logs/game.log".
            /// </summary>
            public static String Path
            {
                get { 
                       return Settings._instance.InstanceRootPath 
                                + Settings._instance.InstanceLogPath; 
                    }
            }
        }


        public static class Paths
        {
            public static String LogPath
            {
                get {
                    return Settings._instance.InstanceRootPath
                            + Settings._instance.InstanceLogPath;
                }
            }
            public static String SettingsPath
            {
                get { 
                    return Settings._instance.InstanceRootPath; 
                }
            }
            /// <summary>
            /// Returns the instance's own array, not a copy, so changes to its entries are seen by
            /// every later caller.
            /// </summary>
            public static String[] AvailableSettingsPaths
            {
                get {
                    return Settings._instance.InstanceAvailableRootPaths;
                }
            }
        }

        public static class General
        {
            public static int fps
            {
                get
                {
                    // GeneralStructure is a struct, so a file without a General element yields fps
                    // 0 instead of failing.
                    return Settings._instance._instanceGeneral.fps;
                }
            }
        }

    }

    public struct GeneralStructure
    {
        public int fps;
    }
}
