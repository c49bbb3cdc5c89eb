namespace ZigBeeDemo.Properties
{
    /// <summary>
    /// 强类型资源类
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// 此类使用的缓存的 ResourceManager 实例
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZigBeeDemo.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// 当前线程的 CurrentUICulture 属性
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Error
        /// </summary>
        internal static string ErrorTitle
        {
            get { return ResourceManager.GetString("ErrorTitle", resourceCulture); }
        }

        /// <summary>
        /// Export Data
        /// </summary>
        internal static string ExportData
        {
            get { return ResourceManager.GetString("ExportData", resourceCulture); }
        }

        /// <summary>
        /// The data has been exported.
        /// </summary>
        internal static string ExportDataSucceed
        {
            get { return ResourceManager.GetString("ExportDataSucceed", resourceCulture); }
        }

        /// <summary>
        /// The error logs could not be deleted.
        /// </summary>
        internal static string FORM_LOG_REMOVEERRORLOGS_FAILED
        {
            get { return ResourceManager.GetString("FORM_LOG_REMOVEERRORLOGS_FAILED", resourceCulture); }
        }

        /// <summary>
        /// The error logs have been deleted.
        /// </summary>
        internal static string FORM_LOG_REMOVEERRORLOGS_SUCCESS
        {
            get { return ResourceManager.GetString("FORM_LOG_REMOVEERRORLOGS_SUCCESS", resourceCulture); }
        }

        /// <summary>
        /// Information
        /// </summary>
        internal static string Info
        {
            get { return ResourceManager.GetString("Info", resourceCulture); }
        }

        /// <summary>
        /// The driver could not be installed. On Windows 8 the driver signature enforcement must be disabled first. Open the instructions?
        /// </summary>
        internal static string InstallDriver_DisableDriverSignature
        {
            get { return ResourceManager.GetString("InstallDriver_DisableDriverSignature", resourceCulture); }
        }

        /// <summary>
        /// The address width of the processor could not be read.
        /// </summary>
        internal static string InstallDriver_FailGetAddress
        {
            get { return ResourceManager.GetString("InstallDriver_FailGetAddress", resourceCulture); }
        }

        /// <summary>
        /// The driver installation tool was not found.
        /// </summary>
        internal static string InstallDriver_FileNotFound
        {
            get { return ResourceManager.GetString("InstallDriver_FileNotFound", resourceCulture); }
        }

        /// <summary>
        /// The driver installation failed.
        /// </summary>
        internal static string InstallDriver_InstallFailed
        {
            get { return ResourceManager.GetString("InstallDriver_InstallFailed", resourceCulture); }
        }

        /// <summary>
        /// The driver has been installed.
        /// </summary>
        internal static string InstallDriver_InstallSuccessfully
        {
            get { return ResourceManager.GetString("InstallDriver_InstallSuccessfully", resourceCulture); }
        }

        /// <summary>
        /// The driver is already installed.
        /// </summary>
        internal static string InstallDriver_InstalledAlready
        {
            get { return ResourceManager.GetString("InstallDriver_InstalledAlready", resourceCulture); }
        }

        /// <summary>
        /// Installing the driver...
        /// </summary>
        internal static string InstallDriver_Installing
        {
            get { return ResourceManager.GetString("InstallDriver_Installing", resourceCulture); }
        }

        /// <summary>
        /// No wireless master unit found.
        /// </summary>
        internal static string InstallDriver_NoDeviceFound
        {
            get { return ResourceManager.GetString("InstallDriver_NoDeviceFound", resourceCulture); }
        }

        /// <summary>
        /// The wireless master unit was found.
        /// </summary>
        internal static string InstallDriver_OneDeviceFound
        {
            get { return ResourceManager.GetString("InstallDriver_OneDeviceFound", resourceCulture); }
        }

        /// <summary>
        /// Please plug the wireless master unit into the computer.
        /// </summary>
        internal static string InstallDriver_PlugIntoComputer
        {
            get { return ResourceManager.GetString("InstallDriver_PlugIntoComputer", resourceCulture); }
        }

        /// <summary>
        /// Hardware scan completed.
        /// </summary>
        internal static string InstallDriver_ScanComplete
        {
            get { return ResourceManager.GetString("InstallDriver_ScanComplete", resourceCulture); }
        }

        /// <summary>
        /// Scanning for hardware changes...
        /// </summary>
        internal static string InstallDriver_ScanHardware
        {
            get { return ResourceManager.GetString("InstallDriver_ScanHardware", resourceCulture); }
        }

        /// <summary>
        /// Searching the driver files...
        /// </summary>
        internal static string InstallDriver_SearchDriverFiles
        {
            get { return ResourceManager.GetString("InstallDriver_SearchDriverFiles", resourceCulture); }
        }

        /// <summary>
        /// Searching the hardware ID of the wireless master unit...
        /// </summary>
        internal static string InstallDriver_SearchingID
        {
            get { return ResourceManager.GetString("InstallDriver_SearchingID", resourceCulture); }
        }

        /// <summary>
        /// Message
        /// </summary>
        internal static string Message
        {
            get { return ResourceManager.GetString("Message", resourceCulture); }
        }

        /// <summary>
        /// Open the file now?
        /// </summary>
        internal static string OpenFile
        {
            get { return ResourceManager.GetString("OpenFile", resourceCulture); }
        }

        /// <summary>
        /// The readings file {0} cannot be read: {1}
        /// </summary>
        internal static string ReadFileFailed
        {
            get { return ResourceManager.GetString("ReadFileFailed", resourceCulture); }
        }
    }
}
