using System;
using System.IO;
using System.Xml.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Diagnostics;
using NGSolutionGlobals;
using System.Globalization;
using System.Resources;

namespace NGPluginManager
{
    /// <summary>
    /// Enums for Plugin Manager Exceptions
    /// </summary>
    public enum ExceptionType
    {
        METADATA_READ_ERROR,
        PLUGIN_ALREADY_EXISTS,
        PLUGIN_FILE_INVALID,
        LOCAL_PLUGIN_LIST_READ_ERROR,
        ERROR_UPDATING_CONFIGXML,
        GET_SCANNER_ERROR,
        CANT_CREATE_PLUGIN,
        IMPORT_PLUGIN_ERROR,
        EXPORT_PLUGIN_ERROR,
        REFRESH_PLUGINLIST_ERROR,
        PLUGIN_INVALID, 
        PLUGIN_DELETE_ERROR,
        CANT_READ_XML,
        XML_FILE_ERROR,
        CANT_UNCOMPRESS,
        CANT_CREATE_CONFIGXML,
        NO_MODELS_DEFINED,
        CANT_READ_PLUGIN,
        PLUGIN_MANAGER_NOT_INIT,
    }

    /// <summary>
    /// Plugin Directory Type
    /// </summary>
    public enum PluginDirectoryType
    {
        /// <summary>
        /// Plugin Directory Location
        /// </summary>
        Root = 0,
        /// <summary>
        /// Family Directory Location
        /// </summary>
        Family = 1,
        /// <summary>
        /// Model Directory Location
        /// </summary>
        ModelReleaseType = 2,
        /// <summary>
        /// Specific Model Directory Location
        /// </summary>
        Plugin = 3,
        /// <summary>
        /// Others
        /// </summary>
        NotAssigned = 4
    }

    /// <summary>
    /// Plugin Release Type
    /// </summary>
    public enum PluginReleaseType
    {
        /// <summary>
        /// Custom
        /// </summary>
        Custom = 0,
        /// <summary>
        /// Standard
        /// </summary>
        Standard = 1,
        /// <summary>
        /// Beta
        /// </summary>
        beta = 2,
        /// <summary>
        /// Unknown
        /// </summary>
        unknown = 3,
        /// <summary>
        /// X-Custom-Beta
        /// </summary>
        x_custom_beta = 4,
        /// <summary>
        /// Empty
        /// </summary>
        none = 5
    }    

    /// <summary>
    /// Plugin File Type
    /// </summary>
    public enum PluginFileTypeEnum
    {
        /// <summary>
        /// Metadata.xml
        /// </summary>
        MetadataXml = 0,
        /// <summary>
        /// Scanner definition file which is in .SCNDEF format
        /// </summary>
        ScannerDef = 1,
        /// <summary>
        /// Scanner plugin file which is in .SCNPLG format
        /// </summary>
        ScannerPlg = 2,
        /// <summary>
        /// Image file like .PNG
        /// </summary>
        ScannerImage = 3,
        /// <summary>
        /// Firmware files
        /// </summary>
        Firmware = 4,
        /// <summary>
        /// Release notes file which is in .TXT format
        /// </summary>
        ReleaseNotes = 5,
        /// <summary>
        /// File type cannot be found
        /// </summary>
        NotAssigned = 6
    }

    /// <summary>
    /// File for Error Messages
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]   
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class PluginManagerResource {        
       
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal PluginManagerResource() {
        }       
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NGPluginManager.PluginManagerResource", typeof(PluginManagerResource).Assembly);
                    resourceMan = temp;

                }
                return resourceMan;
            }
        }        
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }       
        internal static string BackSlash {
            get {
                return ResourceManager.GetString("BackSlash", resourceCulture);
            }
        }   
        internal static string build {
            get {
                return ResourceManager.GetString("build", resourceCulture);
            }
        }
        
        internal static string C {
            get {
                return ResourceManager.GetString("C", resourceCulture);
            }
        }
        
        internal static string CANT_CREATE_CONFIGXML {
            get {
                return ResourceManager.GetString("CANT_CREATE_CONFIGXML", resourceCulture);
            }
        }
        
        internal static string CANT_CREATE_PLUGIN {
            get {
                return ResourceManager.GetString("CANT_CREATE_PLUGIN", resourceCulture);
            }
        }
        
        internal static string CANT_READ_PLUGIN {
            get {
                return ResourceManager.GetString("CANT_READ_PLUGIN", resourceCulture);
            }
        }
        
        internal static string CANT_READ_XML {
            get {
                return ResourceManager.GetString("CANT_READ_XML", resourceCulture);
            }
        }
        
        internal static string CANT_UNCOMPRESS {
            get {
                return ResourceManager.GetString("CANT_UNCOMPRESS", resourceCulture);
            }
        }
        
        internal static string combinedfirmware {
            get {
                return ResourceManager.GetString("combinedfirmware", resourceCulture);
            }
        }
        
        internal static string combinedfirmwarename {
            get {
                return ResourceManager.GetString("combinedfirmwarename", resourceCulture);
            }
        }
        
        internal static string COMMONMODLESS {
            get {
                return ResourceManager.GetString("COMMONMODLESS", resourceCulture);
            }
        }
        
        internal static string component {
            get {
                return ResourceManager.GetString("component", resourceCulture);
            }
        }
        
        internal static string componentname {
            get {
                return ResourceManager.GetString("componentname", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_BUILD {
            get {
                return ResourceManager.GetString("CONFIGXML_BUILD", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_COMBINED_FIRMWARE {
            get {
                return ResourceManager.GetString("CONFIGXML_COMBINED_FIRMWARE", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_COMPONENT {
            get {
                return ResourceManager.GetString("CONFIGXML_COMPONENT", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_DESCRIPTION {
            get {
                return ResourceManager.GetString("CONFIGXML_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_FAMILY {
            get {
                return ResourceManager.GetString("CONFIGXML_FAMILY", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_FIRMWARE {
            get {
                return ResourceManager.GetString("CONFIGXML_FIRMWARE", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_FIRMWARE_FILE_PATH {
            get {
                return ResourceManager.GetString("CONFIGXML_FIRMWARE_FILE_PATH", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_FW_NAMING_STYLE {
            get {
                return ResourceManager.GetString("CONFIGXML_FW_NAMING_STYLE", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_IMAGE {
            get {
                return ResourceManager.GetString("CONFIGXML_IMAGE", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_METAFILE {
            get {
                return ResourceManager.GetString("CONFIGXML_METAFILE", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_MODEL {
            get {
                return ResourceManager.GetString("CONFIGXML_MODEL", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_MODELS {
            get {
                return ResourceManager.GetString("CONFIGXML_MODELS", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_NAME {
            get {
                return ResourceManager.GetString("CONFIGXML_NAME", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_PLUGIN {
            get {
                return ResourceManager.GetString("CONFIGXML_PLUGIN", resourceCulture);
            }
        }

        internal static string CONFIGXML_PLUGIN_SCHEMA_VERSION
        {
            get
            {
                return ResourceManager.GetString("CONFIGXML_PLUGIN_SCHEMA_VERSION", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_PLUGINLIST {
            get {
                return ResourceManager.GetString("CONFIGXML_PLUGINLIST", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_RELEASENOTES {
            get {
                return ResourceManager.GetString("CONFIGXML_RELEASENOTES", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_REVISION {
            get {
                return ResourceManager.GetString("CONFIGXML_REVISION", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_SCANNERDEF {
            get {
                return ResourceManager.GetString("CONFIGXML_SCANNERDEF", resourceCulture);
            }
        }
        
        internal static string CONFIGXML_SCNPLG {
            get {
                return ResourceManager.GetString("CONFIGXML_SCNPLG", resourceCulture);
            }
        }
        
        internal static string configxmlName {
            get {
                return ResourceManager.GetString("configxmlName", resourceCulture);
            }
        }
        
        internal static string DAT {
            get {
                return ResourceManager.GetString("DAT", resourceCulture);
            }
        }
        
        internal static string description {
            get {
                return ResourceManager.GetString("description", resourceCulture);
            }
        }
        
        internal static string ERROR_UPDATING_CONFIGXML {
            get {
                return ResourceManager.GetString("ERROR_UPDATING_CONFIGXML", resourceCulture);
            }
        }
        
        internal static string EXPORT_PLUGIN_ERROR {
            get {
                return ResourceManager.GetString("EXPORT_PLUGIN_ERROR", resourceCulture);
            }
        }
        
        internal static string family
        {
            get
            {
                return ResourceManager.GetString("family", resourceCulture);
            }
        }

        internal static string files {
            get {
                return ResourceManager.GetString("files", resourceCulture);
            }
        }
        
        internal static string files_firmware {
            get {
                return ResourceManager.GetString("files_firmware", resourceCulture);
            }
        }
        
        internal static string files_picture {
            get {
                return ResourceManager.GetString("files_picture", resourceCulture);
            }
        }
        
        internal static string files_release_note {
            get {
                return ResourceManager.GetString("files_release_note", resourceCulture);
            }
        }
        
        internal static string files_scanner_def {
            get {
                return ResourceManager.GetString("files_scanner_def", resourceCulture);
            }
        }
        
        internal static string firmware {
            get {
                return ResourceManager.GetString("firmware", resourceCulture);
            }
        }
        
        internal static string firmwarenamingstyle {
            get {
                return ResourceManager.GetString("firmwarenamingstyle", resourceCulture);
            }
        }
        
        internal static string firmwarenamingstyleversion {
            get {
                return ResourceManager.GetString("firmwarenamingstyleversion", resourceCulture);
            }
        }
        
        internal static string firmwareversion {
            get {
                return ResourceManager.GetString("firmwareversion", resourceCulture);
            }
        }
        
        internal static string ForwardSlash {
            get {
                return ResourceManager.GetString("ForwardSlash", resourceCulture);
            }
        }
        
        internal static string FULLSTOP {
            get {
                return ResourceManager.GetString("FULLSTOP", resourceCulture);
            }
        }
        
        internal static string GET_SCANNER_ERROR {
            get {
                return ResourceManager.GetString("GET_SCANNER_ERROR", resourceCulture);
            }
        }
        
        internal static string hash {
            get {
                return ResourceManager.GetString("hash", resourceCulture);
            }
        }
        
        internal static string HashByteFormat {
            get {
                return ResourceManager.GetString("HashByteFormat", resourceCulture);
            }
        }
        
        internal static string Hyphen {
            get {
                return ResourceManager.GetString("Hyphen", resourceCulture);
            }
        }
        
        internal static string IMPORT_PLUGIN_ERROR {
            get {
                return ResourceManager.GetString("IMPORT_PLUGIN_ERROR", resourceCulture);
            }
        }
        
        internal static string LOCAL_PLUGIN_LIST_READ_ERROR {
            get {
                return ResourceManager.GetString("LOCAL_PLUGIN_LIST_READ_ERROR", resourceCulture);
            }
        }
        
        internal static string METADATA_READ_ERROR {
            get {
                return ResourceManager.GetString("METADATA_READ_ERROR", resourceCulture);
            }
        }
        
        internal static string metadataxml {
            get {
                return ResourceManager.GetString("metadataxml", resourceCulture);
            }
        }
        
        internal static string metadataxmlFromPlugin {
            get {
                return ResourceManager.GetString("metadataxmlFromPlugin", resourceCulture);
            }
        }
        
        internal static string model {
            get {
                return ResourceManager.GetString("model", resourceCulture);
            }
        }
        
        internal static string models {
            get {
                return ResourceManager.GetString("models", resourceCulture);
            }
        }
        
        internal static string name {
            get {
                return ResourceManager.GetString("name", resourceCulture);
            }
        }
        
        internal static string NO_MODELS_DEFINED {
            get {
                return ResourceManager.GetString("NO_MODELS_DEFINED", resourceCulture);
            }
        }
        
        internal static string PLUGIN_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("PLUGIN_ALREADY_EXISTS", resourceCulture);
            }
        }
        
        internal static string PLUGIN_DELETE_ERROR {
            get {
                return ResourceManager.GetString("PLUGIN_DELETE_ERROR", resourceCulture);
            }
        }
        
        internal static string PLUGIN_FILE_INVALID {
            get {
                return ResourceManager.GetString("PLUGIN_FILE_INVALID", resourceCulture);
            }
        }
        
        internal static string PLUGIN_INVALID {
            get {
                return ResourceManager.GetString("PLUGIN_INVALID", resourceCulture);
            }
        }
        
        internal static string PLUGIN_MANAGER_NOT_INIT
        {
            get
            {
                return ResourceManager.GetString("PLUGIN_MANAGER_NOT_INIT", resourceCulture);
            }
        }
        
        internal static string pluginschemaversion {
            get {
                return ResourceManager.GetString("pluginschemaversion", resourceCulture);
            }
        }   

        internal static string PNG {
            get {
                return ResourceManager.GetString("PNG", resourceCulture);
            }
        }
        
        internal static string REFRESH_PLUGINLIST_ERROR {
            get {
                return ResourceManager.GetString("REFRESH_PLUGINLIST_ERROR", resourceCulture);
            }
        }
        
        internal static string releasedate {
            get {
                return ResourceManager.GetString("releasedate", resourceCulture);
            }
        }
        
        internal static string releasetype {
            get {
                return ResourceManager.GetString("releasetype", resourceCulture);
            }
        }
        
        internal static string revision {
            get {
                return ResourceManager.GetString("revision", resourceCulture);
            }
        }
        
        internal static string rsm_version {
            get {
                return ResourceManager.GetString("rsm_version", resourceCulture);
            }
        }
        
        internal static string SCNDEF {
            get {
                return ResourceManager.GetString("SCNDEF", resourceCulture);
            }
        }
        
        internal static string SCNPLG {
            get {
                return ResourceManager.GetString("SCNPLG", resourceCulture);
            }
        }
        
        internal static string STANDARD {
            get {
                return ResourceManager.GetString("STANDARD", resourceCulture);
            }
        }
        
        internal static string temp {
            get {
                return ResourceManager.GetString("temp", resourceCulture);
            }
        }
        
        internal static string tempconfigxml {
            get {
                return ResourceManager.GetString("tempconfigxml", resourceCulture);
            }
        }
        
        internal static string TXT {
            get {
                return ResourceManager.GetString("TXT", resourceCulture);
            }
        }
        
        internal static string XML_FILE_ERROR {
            get {
                return ResourceManager.GetString("XML_FILE_ERROR", resourceCulture);
            }
        }
    }    
}
