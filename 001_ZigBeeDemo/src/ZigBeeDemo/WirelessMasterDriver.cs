/*
 * Finds the wireless master device through WMI and installs its driver with the bundled devcon
 * tools. GetWirelessMaster scans Plug and Play entities for a device ID containing WMD_DEVICE_ID,
 * which the static constructor may override from Version.ini. It then maps the device name to a
 * port through the matching serial port and serial port configuration lists. InstallDriver runs a
 * fixed series of devcon commands through cmd.exe, chooses each next step by phrases found in the
 * captured output, and writes progress to a TextBox. The devcon binary is picked by processor
 * address width.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Text;
using System.Windows.Forms;
using ZigBeeDemo.Properties;
using Application = System.Windows.Forms.Application;

namespace ZigBeeDemo
{
    public class WirelessMasterDriver
    {
        public static string configPath = Application.StartupPath + "\\WMDDriver\\Version.ini";
        public static string WMD_DEVICE_ID = "USB\\VID_FFFF&PID_0037";
        /// <summary>
        /// Runs once before first use, and a non-empty DeviceID value under the Version section of
        /// configPath replaces the built-in ID.
        /// </summary>
        static WirelessMasterDriver()
        {
            string devId = iProfile.GetValue("Version", "DeviceID", configPath);
            if (devId != "")
                WMD_DEVICE_ID = devId;
        }

        public string Name { get; set; }
        public string Port { get; set; }
        public bool IsUnknown { get; set; }
        public bool Online { get; set; }

        /// <summary>
        /// The first WMI pass only logs the text after the first '=' of each Dependent value and
        /// does not change the result. The second pass returns a driver for the first PnP entity
        /// whose DeviceID contains WMD_DEVICE_ID, or null when none matches.
        /// </summary>
        public static WirelessMasterDriver GetWirelessMaster()
        {
            var usbs = new ManagementObjectSearcher("SELECT * FROM Win32_USBControllerDevice").Get();
            if (usbs != null)
            {
                StringBuilder usbInfo = new StringBuilder();
                foreach (ManagementObject usb in usbs)
                {
                    var dependent = usb["Dependent"] as string;
                    var serial = dependent.Split('=')[1];
                    usbInfo.AppendLine(serial);
                }
                ErrorLog.Exception(new Exception(usbInfo.ToString()));
            }
           

            var pnps = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity");
            var devices = pnps.Get();
            StringBuilder info = new StringBuilder();
            foreach (ManagementObject device in devices)
            {
                if (device.Properties["DeviceID"] == null)
                {
                    continue;
                }
                string id = device.Properties["DeviceID"].Value.ToString();

                info.AppendLine(id);
                //USB\\VID_FFFF&PID_0037
                if (!id.Contains(WMD_DEVICE_ID))
                {
                    continue;
                }
                var master = new WirelessMasterDriver();
                master.Online = true;
                // Any non-empty status other than "OK" marks the device unknown while it stays
                // online. A missing status leaves IsUnknown false.
                string status = device.Properties["Status"].Value == null ? "" : device.Properties["Status"].Value.ToString();
                if (!string.IsNullOrEmpty(status) && status != "OK")
                {
                    master.IsUnknown = true;
                }
                master.Name = device.Properties["Name"].Value.ToString();
                master.Port = GetMasterPort(master.Name);
                return master;
            }
            return null;
        }

        /// <summary>
        /// Looks up the Win32_SerialPort entry whose Name equals name and returns the
        /// Win32_SerialPortConfiguration name at the same index. This relies on both queries
        /// listing ports in the same order. For example, a match at index 1 returns the second
        /// configuration name. Returns "" when nothing matches or when the two lists differ in
        /// length.
        /// </summary>
        private static string GetMasterPort(string name)
        {

            List<string> serialPorts = MulGetHardwareInfo(HardwareEnum.Win32_SerialPort, "Name");

            int index = -1;
            for (var i = 0; i < serialPorts.Count; i++)
            {
                string portName = serialPorts[i];
                if (portName.Equals(name))
                {
                    index = i;
                    break;
                }
            }
            if (index < 0) return "";

            List<string> serialPortsConfigs = MulGetHardwareInfo(HardwareEnum.Win32_SerialPortConfiguration, "Name");
            if (serialPortsConfigs.Count != serialPorts.Count) return "";
            return serialPortsConfigs[index];
        }

        /// <summary>
        /// The first hwids step looks for the hardware ID. If nothing matches, a rescan and a
        /// second hwids follow, and a still-missing device ends with a plug-in prompt. hwids output
        /// with neither known phrase ends with a file-not-found message. After that, driverfiles
        /// checks for an installed driver; without one, update is run with the INF file, and
        /// driverfiles is checked again before failure is reported.
        /// </summary>
        public static void InstallDriver(TextBox textBoxMessage)
        {
            string devconPath = "\"" + GetDevconPath() + "\"";
            string driverFilePath = "\"" + GetDriverFilePath() + "\"";
            // This ID carries a revision suffix, unlike WMD_DEVICE_ID, and is never read from
            // Version.ini.
            string hardwareID = "\"" + GetDeviceHardwareID() + "\"";

            textBoxMessage.Text = "";

            string action = "hwids";
            string cmd = devconPath + " " + action + " " + hardwareID;
            textBoxMessage.Text = Resources.InstallDriver_SearchingID + "\r\n";
            string result = ExecuteCommand(cmd);
            if (result.Contains("No matching devices found."))
            {
                action = "rescan";
                cmd = devconPath + " " + action + " " + hardwareID;
                textBoxMessage.Text += Resources.InstallDriver_NoDeviceFound + "\r\n" + Resources.InstallDriver_ScanHardware + "\r\n";
                result = ExecuteCommand(cmd);
                // When the rescan output lacks this phrase, or the second hwids finds the device,
                // flow continues to the driver file check.
                if (result.Contains("Scanning completed."))
                {
                    textBoxMessage.Text += Resources.InstallDriver_ScanComplete + "\r\n";

                    action = "hwids";
                    cmd = devconPath + " " + action + " " + hardwareID;
                    result = ExecuteCommand(cmd);
                    if (result.Contains("No matching devices found."))
                    {
                        textBoxMessage.Text += Resources.InstallDriver_PlugIntoComputer;
                        return;
                    }
                }
            }
            else if (result.Contains("matching device(s) found"))
            {
                textBoxMessage.Text += Resources.InstallDriver_OneDeviceFound + "\r\n";
            }
            else
            {
                textBoxMessage.Text += Resources.InstallDriver_FileNotFound + "\r\n";
                return;
            }


            action = "driverfiles";
            cmd = devconPath + " " + action + " " + hardwareID;
            textBoxMessage.Text += Resources.InstallDriver_SearchDriverFiles + "\r\n";

            result = ExecuteCommand(cmd);
            if (result.Contains("Driver installed from"))
            {
                textBoxMessage.Text += Resources.InstallDriver_InstalledAlready;
                return;
            }

            textBoxMessage.Text += Resources.InstallDriver_NoDeviceFound + "\r\n";
            action = "-r update";
            string cmd2 = devconPath + " " + action + " " + driverFilePath + " " + hardwareID;
            textBoxMessage.Text += Resources.InstallDriver_Installing + "\r\n";

            result = ExecuteCommand(cmd2);
            if (result.Contains("Drivers updated successfully."))
            {
                textBoxMessage.Text += Resources.InstallDriver_InstallSuccessfully + "\r\n";
                return;
            }

            // A driver can be bound even when update output lacks its success phrase, so the
            // driverfiles output decides the result here.
            action = "driverfiles";
            cmd = devconPath + " " + action + " " + hardwareID;
            result = ExecuteCommand(cmd);
            if (result.Contains("Driver installed from"))
            {
                textBoxMessage.Text += Resources.InstallDriver_InstallSuccessfully + "\r\n";
                return;
            }
            textBoxMessage.Text += Resources.InstallDriver_InstallFailed;
            OperatingSystem os = System.Environment.OSVersion;
            PlatformID platform = os.Platform;
            int major = os.Version.Major;
            int minor = os.Version.Minor;
            // Only Win32NT version 6.2 offers to open the bundled PDF instructions; on other
            // systems, failure ends with the message alone.
            if (platform == PlatformID.Win32NT && major == 6 && minor == 2)
            {
                if (MessageBox.Show(Resources.InstallDriver_DisableDriverSignature, Resources.Info, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                {
                    string path = "Instruction for installing WMD Driver.pdf";
                    Process.Start(string.Format("{0}\\WMDDriver\\{1}", Application.StartupPath, path));
                }
            }
        }

        private static string GetDriverFilePath()
        {
            return Application.StartupPath + "/WMDDriver/WMDDriver.inf";
        }

        /// <summary>
        /// Builds the path under StartupPath with forward slashes. For any width other than "32" or
        /// "64", including a null result, a message box is shown and an empty string is returned,
        /// so the quoted devcon path is just "".
        /// </summary>
        private static string GetDevconPath()
        {
            string path = string.Empty;
            switch (GetAddressWidth())
            {
                case "32":
                    path = Application.StartupPath + "/WMDDriver/i386/devcon32";
                    break;
                case "64":
                    path = Application.StartupPath + "/WMDDriver/x64/devconX64";
                    break;
                default:
                    MessageBox.Show(Resources.InstallDriver_FailGetAddress);
                    break;
            }
            return path;
        }

        /// <summary>
        /// When several processors are returned, the last one's AddressWidth is kept; with none,
        /// null is returned.
        /// </summary>
        private static string GetAddressWidth()
        {
            ConnectionOptions connOptions = new ConnectionOptions();
            ManagementScope scope = new ManagementScope(@"\\localhost", connOptions);
            ObjectQuery oq = new ObjectQuery("select AddressWidth from Win32_Processor");
            ManagementObjectSearcher search = new ManagementObjectSearcher(scope, oq);
            ManagementObjectCollection collection = search.Get();
            string addressWidth = null;
            foreach (ManagementObject mo in collection)
            {
                addressWidth = mo["AddressWidth"].ToString();
            }
            return addressWidth;
        }

        private static string GetDeviceHardwareID()
        {
            return "USB\\VID_FFFF&PID_0037&REV_0000";
        }

        /// <summary>
        /// The query uses the enum member's name as the WMI class name, so members must match class
        /// names exactly. Values are added in the order WMI returns objects, and GetMasterPort
        /// pairs the two lists by that order.
        /// </summary>
        private static List<string> MulGetHardwareInfo(HardwareEnum hardType, string propKey)
        {
            List<string> values = new List<string>();
            var searcher = new ManagementObjectSearcher("select * from " + hardType);
            var hardInfos = searcher.Get();
            foreach (var hardInfo in hardInfos)
            {
                if (hardInfo.Properties[propKey] != null)
                {
                    values.Add(hardInfo.Properties[propKey].Value.ToString());
                }
            }

            return values;
        }

        public enum HardwareEnum
        {
            Win32_SerialPort,
            Win32_SerialPortConfiguration,
            Win32_SerialPortSetting,
        }

        /// <summary>
        /// Returns only what cmd.exe writes to standard output; error output is not redirected.
        /// Callers look for phrases in it rather than compare the whole text.
        /// </summary>
        private static string ExecuteCommand(string command)
        {
            Process p = new Process();
            p.StartInfo.FileName = "cmd.exe";
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.Start();
            // "exit" must follow the command, or cmd.exe would keep waiting for input and
            // WaitForExit would not return. The output is read before waiting, so a long output
            // can't fill the pipe and block the child.
            p.StandardInput.WriteLine(command);
            p.StandardInput.WriteLine("exit");
            string result = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            p.Close();
            return result;
        }
    }
}
