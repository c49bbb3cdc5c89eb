/*
 * Sends text commands to a device over a serial port and collects its replies. The port is created
 * lazily with fixed settings (9600 baud, 8 data bits, no parity, one stop bit), but only
 * SetPortName opens it, so SendCommand returns an empty string until that call succeeds. Each
 * command is sent with a NUL appended, and the reply is polled in 200 ms steps until a break
 * marker appears or enough empty polls happen in a row. FindCOM, GetMasterVersion and UpdateMaster
 * wrap SendCommand with fixed command codes and test the reply text.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace ZigBeeDemo
{
    public class WMDSerial : IDisposable
    {
        private SerialPort _wmdSerialPort;

        private SerialPort WMDSerialPort
        {
            get
            {
                if (_wmdSerialPort == null)
                {
                    _wmdSerialPort = new SerialPort("COM1", 9600, Parity.None, 8, StopBits.One);
                }
                return _wmdSerialPort;
            }
        }

        private string CommandAppendix = "\0";
        private int ReadingTimeout = 200;

        /// <summary>
        /// The result joins every chunk read. count grows only on back-to-back empty polls and
        /// resets whenever data arrives, so with emptyOutCount 3 the call ends about 600 ms after
        /// the last data. An empty breakFlag ends the loop after the first poll, because every
        /// string contains "".
        /// </summary>
        public string SendCommand(string command, string breakFlag, int emptyOutCount)
        {
            string result = string.Empty;
            if (!WMDSerialPort.IsOpen) return string.Empty;
            // Clearing both buffers keeps leftover bytes from an earlier exchange out of this
            // reply.
            WMDSerialPort.DiscardInBuffer();
            WMDSerialPort.DiscardOutBuffer();
            WMDSerialPort.Write(string.Format("{0}{1}", command, CommandAppendix));
            int count = 0;
            while (true)
            {
                Thread.Sleep(ReadingTimeout);
                // Mono's ReadExisting waits for data when none is buffered; .NET returns "" at once.
                string partial = WMDSerialPort.BytesToRead > 0 ? WMDSerialPort.ReadExisting() : string.Empty;
                if (partial == string.Empty)
                {
                    if (++count >= emptyOutCount)
                    {
                        break;
                    }
                }
                else
                {
                    count = 0;
                    result += partial;
                }

                if (result.Contains(breakFlag))
                {
                    break;
                }
            }
            return result;
        }
        internal bool Online
        {
            get
            {
                return WMDSerialPort.IsOpen;
            }
        }

        /// <summary>
        /// The name is set before Open, and Online and SendCommand rely on this call having opened
        /// the port.
        /// </summary>
        public void SetPortName(string portName)
        {
            WMDSerialPort.PortName = portName;
            WMDSerialPort.Open();
        }

        #region IDisposable Members

        public void Dispose()
        {
            try
            {
                if (WMDSerialPort != null) WMDSerialPort.Dispose();
                if (WMDSerialPort.IsOpen) WMDSerialPort.Close();
            }
            catch
            {
            }
        }
        #endregion


        public bool FindCOM()
        {
            string command = "RFD:010";

            string result = SendCommand(command, "\0", 3);
            return result.Contains("NETWORK_STATE");
        }

        public string GetMasterVersion()
        {
            string command = "RFD:900";


            string result = SendCommand(command, "\0", 3);
            ErrorLog.Exception(new Exception("Reading Wireless Master Type and Version (RFD:900) : " + result));

            // Returns the first line of the reply that contains "WMD", or an empty string when no
            // line does.
            string[] lines = result.Split('\n');
            foreach (string line in lines)
            {
                if (line.Contains("WMD"))
                {
                    return line;
                }
            }
            return string.Empty;
        }

        public bool UpdateMaster()
        {
            string command = "RFD:999";

            string result = SendCommand(command, "\0", 3);
            ErrorLog.Exception(new Exception("Update Wireless Master (RFD:999) : " + result));
            return result.Contains("OK");
        }
    }
}
