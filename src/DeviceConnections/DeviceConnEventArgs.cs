/*
 * Declares the handler delegates for a connector's error and verify events and the argument
 * classes those events carry. Each argument object is filled once through its constructor and is
 * read-only to handlers because its setters are private.
 */
using System;

namespace DeviceConnections
{
    public delegate void DeviceConnErrorEventHandler(object sender, DeviceConnErrorEventArgs e);

    public delegate void DeviceConnVerifyEventHandler(object sender, DeviceConnVerifyEventArgs e);

    /// <summary>
    /// An operation of a device failed.
    /// </summary>
    public class DeviceConnErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Every value is stored as given, with no null or range check, so a handler can receive
        /// null strings.
        /// </summary>
        public DeviceConnErrorEventArgs(string idDevice, string name, string ip, DateTime time, string message)
        {
            IdDevice = idDevice;
            Name = name;
            Ip = ip;
            Time = time;
            Message = message;
        }

        public string IdDevice { get; private set; }
        public string Name { get; private set; }
        public string Ip { get; private set; }
        /// <summary>
        /// Time is whatever the connector passes, not the moment the handler runs.
        /// </summary>
        public DateTime Time { get; private set; }
        public string Message { get; private set; }
    }

    /// <summary>
    /// A user was verified at the device. The C3 connector passes -1 for the extra values.
    /// </summary>
    public class DeviceConnVerifyEventArgs : EventArgs
    {
        /// <summary>
        /// The four extra values are stored like the rest; the console host prints only UserId,
        /// EventCode, VerifyMode and Time.
        /// </summary>
        public DeviceConnVerifyEventArgs(string idDevice, string name, string ip, int userId, int verifyMode, DateTime time, int eventCode, string extraText1, string extraText2, int extraNumber1, int extraNumber2)
        {
            IdDevice = idDevice;
            Name = name;
            Ip = ip;
            UserId = userId;
            VerifyMode = verifyMode;
            Time = time;
            EventCode = eventCode;
            ExtraText1 = extraText1;
            ExtraText2 = extraText2;
            ExtraNumber1 = extraNumber1;
            ExtraNumber2 = extraNumber2;
        }

        public string IdDevice { get; private set; }
        public string Name { get; private set; }
        public string Ip { get; private set; }
        public int UserId { get; private set; }
        public int VerifyMode { get; private set; }
        public DateTime Time { get; private set; }
        public int EventCode { get; private set; }
        public string ExtraText1 { get; private set; }
        public string ExtraText2 { get; private set; }
        public int ExtraNumber1 { get; private set; }
        public int ExtraNumber2 { get; private set; }
    }
}
