/*
 * Drives an access-control panel over TCP through the native plcommpro.dll and fits it to the
 * DeviceConnection contract. The panel is reached through one shared handle, h. A Windows Forms
 * timer reads the panel's real-time log every three seconds and raises UserVerify for each parsed
 * record. Most data operations first close and reopen the connection. They then send or read panel
 * tables as text: requests are tab-separated "Key= value" strings, and replies are
 * carriage-return-separated lines of comma-separated fields. Failures set _lastError and
 * _lastErrorString and raise ErrorConnectingDevice, and many overrides return fixed values without
 * contacting the panel.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.Data;
using System.Threading;
using DeviceConnections;

namespace ZKC3Connector
{
    public class ZKC3Connector : DeviceConnections.DeviceConnection
    {
        // Diretório onde plcommpro.dll foi instalado: C:\\WINDOWS\\system32
        [DllImport(@"C:\WINDOWS\system32\plcommpro.dll", EntryPoint = "Connect")]
        public static extern IntPtr Connect(string Parameters);

        [DllImport("plcommpro.dll", EntryPoint = "PullLastError")]
        public static extern int PullLastError();

        [DllImport("plcommpro.dll", EntryPoint = "GetRTLog")]
        public static extern int GetRTLog(System.IntPtr h, ref byte buffer, int buffersize);

        [DllImport("plcommpro.dll", EntryPoint = "Disconnect")]
        public static extern void Disconnect(System.IntPtr h);

        [DllImport("plcommpro.dll", EntryPoint = "ControlDevice")]
        public static extern int ControlDevice(System.IntPtr h, int operationid, int param1, int param2, int param3, int param4, string options);


        [DllImport("plcommpro.dll", EntryPoint = "DeleteDeviceData")]
        public static extern int DeleteDeviceData(System.IntPtr h, string tablename, string data, string options);

        [DllImport("plcommpro.dll", EntryPoint = "SetDeviceParam")]
        public static extern int SetDeviceParam(System.IntPtr h, string itemvalues);

        [DllImport("plcommpro.dll", EntryPoint = "GetDeviceData")]
        public static extern int GetDeviceData(System.IntPtr h, ref byte buffer, int buffersize, string tablename, string filename, string filter, string options);

        [DllImport("plcommpro.dll", EntryPoint = "SetDeviceData")]
        public static extern int SetDeviceData(System.IntPtr h, string tablename, string data, string options);

        /// <summary>
        /// The one connection handle shared by every method. IntPtr.Zero means there is no open
        /// connection. ConnectEthernet opens a new connection only while h is zero, so code that
        /// needs a fresh connection must zero it first through Disconnect().
        /// </summary>
        private IntPtr h = System.IntPtr.Zero;  // Inicializando o handle de conexão

        /// <summary>
        /// This is a Windows Forms timer, so its Tick runs on the thread that owns the message
        /// loop. Tick only fires while that loop is pumping messages.
        /// </summary>
        private System.Windows.Forms.Timer realTime = new System.Windows.Forms.Timer();  // Timer realTime

        /// <summary>
        /// Passes most arguments straight to the base. Two base parameters get the fixed values
        /// false and "". The port argument is forwarded to the base but not used by
        /// ConnectEthernet, which writes its own port into the connect string.
        /// </summary>
        public ZKC3Connector(string idDevice, string name, string location, int password, string ip, int port, bool enable, int machineNumber, Boolean timeDevice, Boolean accessDevice, Boolean deleteMovimentsAfterImport, Boolean isIntegrated, Boolean needCardConversion, Boolean needSentTwoCards, int numberToAddTwoCards)
            : base(idDevice, name, location, password, ip, port, enable, machineNumber, timeDevice, accessDevice, false, "", deleteMovimentsAfterImport, isIntegrated, needCardConversion, needSentTwoCards, numberToAddTwoCards)
        {
            // Polling starts when the object is built, before any connection exists. Until
            // ConnectEthernet sets h, each tick only restarts the timer.
            realTime.Interval = 3000;
            realTime.Tick += new System.EventHandler(realTime_Tick);
            realTime.Start();

            _deviceType = DevicesType.C3;
            _timeTrackDeviceType = TimeTrackDevicesType.C3;
        }

        public void CtrlBioComm_OnAlarm(object sender, System.EventArgs e)
        {
        }
        public void CtrlBioComm_OnAttTransaction(object sender, System.EventArgs e)
        {
        }
        public void CtrlBioComm_OnConnected(object sender, System.EventArgs e)
        {
        }
        public void CtrlBioComm_OnDeleteTemplate(object sender, System.EventArgs e)
        {
        }
        public void CtrlBioComm_OnDisConnected(object sender, System.EventArgs e)
        {
        }
        public void CtrlBioComm_OnDoor(object sender, System.EventArgs e)
        {
        }
        public void CtrlBioComm_OnEMData(object sender, System.EventArgs e)
        {
        }
        public void CtrlBioComm_OnEmptyCard(object sender, System.EventArgs e)
        {
        }
        public void CtrlBioComm_OnEnrollFinger(object sender, System.EventArgs e)
        {
        }
        public void CtrlBioComm_OnFinger(object sender, System.EventArgs e)
        {
        }
        public void CtrlBioComm_OnFingerFeature(object sender, System.EventArgs e)
        {
        }
        public void CtrlBioComm_OnHIDNum(object sender, System.EventArgs e)
        {
        }
        public void CtrlBioComm_OnKeyPress(object sender, System.EventArgs e)
        {
        }
        public void CtrlBioComm_OnNewUser(object sender, System.EventArgs e)
        {
        }
        public void CtrlBioComm_OnVerify(object sender, System.EventArgs e)
        {
        }
        public void CtrlBioComm_OnWriteCard(object sender, System.EventArgs e)
        {
        }

        public override bool ConnectEthernet()
        {
            try
            {
                // Only the IP address comes from the object. The port (4370), the timeout (5000)
                // and the empty password are fixed in the string.
                string connectStr = "protocol=TCP,ipaddress= " + this.Ip + ",port=4370,timeout=5000,passwd=";

                // An open handle is reused as it is. Calling this while connected therefore makes
                // no new native call and only refreshes _connected.
                if (IntPtr.Zero == this.h)
                {
                    this.h = Connect(connectStr);
                }

                // _connected mirrors the handle: true exactly when Connect returned a non-zero
                // handle, or a handle was already held.
                if (this.h == IntPtr.Zero)
                    this._connected = false;
                else
                    this._connected = true;
                return this._connected;
            }
            catch (Exception ex)
            {
                // The error-reporting pattern used by every catch block in the class: set the
                // LastError code, turn it into text with GetStringFromLastError, and raise
                // ErrorConnectingDevice carrying the device id, name, IP, current time and that
                // text.
                _lastError = LastError.ERR_CONN_ETHERNET;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        private void realTime_Tick(object sender, EventArgs e)
        {
            // The timer is stopped for the whole pass and started again at the end. The next 3000
            // ms interval therefore counts from the end of this read, including any reconnect, and
            // not from when it began.
            realTime.Stop();
            int ret = 0;
            int BufferSize = 256;
            string ResultS = "";
            string[] records = null;
            string[] fields = null;
            byte[] Buffer256 = new byte[BufferSize];

            DateTime vtime = new DateTime();


            int vemployee = 0;
            int vevent = 0;
            int vverify = 0;

            if (System.IntPtr.Zero != this.h)  //Checa se o device foi conectado.
            {

                // Reads pending real-time records into the 256-byte buffer. A negative return is
                // treated as a broken connection and handled in the else branch below.
                ret = GetRTLog(this.h, ref Buffer256[0], BufferSize);

                if (ret >= 0)
                {
                    // The whole buffer is decoded, unused bytes included, so the last piece
                    // produced by the split carries the zero padding. That piece has too few
                    // commas to pass the length check.
                    ResultS = System.Text.Encoding.Default.GetString(Buffer256);
                    records = ResultS.Split('\r');

                    foreach (String str1 in records)
                    {
                        fields = str1.Split(',');
                        // More than 6 means at least seven comma-separated fields, because index 6
                        // is read. Shorter pieces, such as blank or padding pieces, are skipped.
                        if (fields.Length > 6)
                        {
                            // Only the exact text "0" is filtered out. A record whose second field
                            // is "0" raises no event.
                            if (fields[1] != "0")
                            {
                                //parametros para alocar as variaveis do banco de dados
                                vtime = Convert.ToDateTime(fields[0]);
                                // Mapping used: field 0 is parsed as a date and time, field 1 is
                                // the employee number, field 5 is the event and field 6 is the
                                // verify value. Fields 2 to 4 are not read. For example,
                                // fields[1]="15", fields[5]="27" and fields[6]="1" give employee
                                // 15, event 27 and verify 1.
                                vemployee = Convert.ToInt32(fields[1]);
                                vevent = Convert.ToInt32(fields[5]);
                                vverify = Convert.ToInt32(fields[6]);

                                // One UserVerify event is raised per qualifying record, in the
                                // order the panel returned them. The last four arguments are fixed
                                // placeholders ("-1", "-1", -1, -1).
                                UserVerify(this, new DeviceConnections.DeviceConnVerifyEventArgs(_idDevice, _name, _ip, vemployee, vverify, vtime, vevent, "-1", "-1", -1, -1));
                            }
                        }
                    }
                }
                else
                {
                    // A failed read drops the handle and reconnects. Disconnect zeroes h (and
                    // sleeps 500 ms in StopRealTimeReads), so ConnectEthernet opens a new
                    // connection. If that connect fails, h stays zero and later ticks wait without
                    // retrying.
                    Disconnect();
                    ConnectEthernet();
                }
            }
            else
            {
                // With no handle there is nothing to read. The timer is restarted, but this
                // handler never opens a connection by itself.
                realTime.Start();
                return; 
            }
            realTime.Start();
        }

        public override bool CheckConnection()
        {
            bool result = false;
            int BufferSize = 256;
            byte[] Buffer256 = new byte[BufferSize];
            try
            {
                // Uses a real-time log read as a connectivity probe. Only the return code matters.
                // Whatever is written into the buffer is dropped, and exceptions are swallowed so
                // the method just returns false.
                if (GetRTLog(this.h, ref Buffer256[0], BufferSize) >= 0)
                    result = true;
            }
            catch (Exception ex)
            {

            }
            return result;
        }

        public bool CheckConnect()
        {
            bool result = false;
            int BufferSize = 256;
            byte[] Buffer256 = new byte[BufferSize];

            // Same probe as CheckConnection but without a try block, so an exception from the
            // native call reaches the caller instead of turning into false.
            if (GetRTLog(this.h, ref Buffer256[0], BufferSize) >= 0)
                result = true;

            return result;
        }

        public override bool ConnectCOM()
        {
            try
            {
                // Serial connection is not offered. The try always throws, so every call goes
                // through the catch block, reports ERR_CONN_COM and returns false.
                throw new Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool Disconnect()
        {
            try
            {
                // Returns false without any native call when no connection is open. Calling
                // Disconnect twice is therefore harmless, and the second call reports false.
                if (IntPtr.Zero != this.h)  //If the device connection was had been established...
                {
                    // Overload resolution picks the extern static Disconnect(IntPtr) here, because
                    // of the argument. The parameterless call elsewhere is this instance method.
                    Disconnect(this.h);     //We closed the connection
                    // Zeroing h is what lets the next ConnectEthernet open a new connection
                    // instead of reusing the closed handle.
                    this.h = System.IntPtr.Zero;

                    // Adds a 500 ms pause (see StopRealTimeReads) to every disconnect, including
                    // the disconnect half of each reconnect.
                    StopRealTimeReads();

                    this._connected = false;
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                _lastError = LastError.ERR_DISCONNECT;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Ativar ou desativar o dispositivo
        /// </summary>
        /// <param name="enable"></param>
        public override bool EnableDevice(bool enable)
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ERR_ENABLEDIV;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool Restart()
        {
            int ret = 0;

            try
            {
                // Sends operation id 3 with zero parameters over the current handle, without the
                // reconnect the other operations do first. The result maps to true when it is zero
                // or more.
                ret = ControlDevice(h, 3, 0, 0, 0, 0, "");

                if (ret >= 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                _lastError = LastError.ERR_RESTARTDIV;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool ClearAdministrators()
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ERR_CLEARADM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool UnlockDoor(int delay, int doorNumber)
        {
            int ret = 0;

            try
            {
                // Forces a new connection before the command. Disconnect zeroes h, and
                // ConnectEthernet connects only while h is zero, so this pair always ends with a
                // newly opened handle. ConnectEthernet alone would keep the old one. The result of
                // ConnectEthernet is not checked, so ControlDevice gets whatever h holds
                // afterwards.
                this.Disconnect();
                ConnectEthernet();

                // Operation id 1 takes the door number as its first parameter and the delay as its
                // third. The second parameter is fixed at 1 and the fourth at 0.
                ret = ControlDevice(h, 1, doorNumber, 1, delay, 0, "");

                if (ret >= 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                _lastError = LastError.ERR_UNLOCK;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool ClearLog(Boolean byPeriod, DateTime startDate, DateTime endDate)
        {
            Boolean deleted = true;

            // StopRealTimeReads only pauses 500 ms here. It is paired with StartRealTimeReads on
            // both the success and the failure paths.
            StopRealTimeReads();

            this.Disconnect();
            ConnectEthernet();

            try
            {
                // Only the whole log can be deleted here: a period is refused and reported.
                if (byPeriod)
                    throw new Exception();

                // Deletes from the "transaction" table with "*" as the data argument. The method
                // returns true only when the native call returns zero or more.
                if (DeleteDeviceData(h, "transaction", "*", "") >= 0)
                {
                    deleted = true;
                }
                else
                {
                    deleted = false;
                }
            }
            catch
            {
                StartRealTimeReads();
                _lastError = LastError.ERR_CLEARLOGDATA;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));


                return false;
            }
            StartRealTimeReads();
            return deleted;
        }

        public override bool ClearAllData()
        {
            int ret;
            try
            {
                // Stop, reconnect, delete, restart: the same order the other bulk operations use,
                // so the delete calls run on a freshly opened handle.
                StopRealTimeReads();

                this.Disconnect();
                ConnectEthernet();

                ret = 0;

                // Success is judged on the sum of the four return codes, not on each one
                // separately. For example, three calls returning 0 and one returning -2 sum to -2,
                // so the method returns false.
                ret += DeleteDeviceData(h, "user", "", "");
                ret += DeleteDeviceData(h, "userauthorize", "", "");
                ret += DeleteDeviceData(h, "holiday", "", "");
                ret += DeleteDeviceData(h, "transaction", "", "");

                StartRealTimeReads();
                if (ret >= 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                _lastError = LastError.ERR_CLEARALL;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool DeleteEnrollData(int dwEnrollnumber, int dwBackupNumber)
        {
            try
            {
                return true;
            }
            catch
            {
                _lastError = LastError.ERR_DELETEUSERINFO;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool SetDeviceTime(int timeZoneGMT)
        {
            DateTime dt;
            try
            {
                StopRealTimeReads();

                this.Disconnect();
                ConnectEthernet();

                //Tempo do host
                dt = DateTime.Now;

                // Offsets are accepted from -12 to 12 hours. Anything outside that range sends the
                // host's local time unadjusted.
                if (timeZoneGMT > 12 || timeZoneGMT < -12)
                    dt = DateTime.Now;
                else
                {
                    TimeZoneInfo localZone = TimeZoneInfo.Local;
                    // BaseUtcOffset is the zone's standard offset, so daylight saving is not taken
                    // into account. Only its Hours component is used, so a +5:30 zone counts as
                    // +5.
                    TimeSpan timeSpan = localZone.BaseUtcOffset;

                    DateTime dr = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                    // Shifts local time to the requested zone by the difference in whole hours.
                    // For example, a host at -3 asked for -5 adds -5 - (-3) = -2 hours.
                    dr = dr.AddHours(timeZoneGMT - timeSpan.Hours);

                    dt = dr;
                }

                // Packs the time into the panel's seconds count. Every year counts as 12 × 31 =
                // 372 days and every month as 31 days, counted from 2000. The first day of a
                // year's second month at 01:02:03 thus gives 31 × 86400 + 3723 = 2,682,123 seconds
                // past that year's start. The int result stays in range for any Year-2000 up to
                // 65. GetGeneralLogData reverses this formula.
                int t = ((dt.Year - 2000) * 12 * 31 + (dt.Month - 1) * 31 + (dt.Day - 1)) * (24 * 60 * 60) + dt.Hour * 60 * 60 + dt.Minute * 60 + dt.Second;

                // The parameter is sent as the text "DateTime=" followed by the packed number.
                int ret = SetDeviceParam(h, "DateTime=" + t);

                StartRealTimeReads();
                if (ret >= 0)
                    return true;
                else
                    return false;

            }
            catch
            {
                _lastError = LastError.ERR_SETTIME;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool CancelOperation()
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ERR_CANCELOPERATION;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool StartIdentifyMode()
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ERR_STARTIDENTIFY;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool StartEnroll(int userId, int fingerID)
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ERR_STARTENROLL;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, String dwEnrollData, int dwPassword)
        {
            return PerformSetEnrollData(dwEnrollNumber, dwBackupNumber, dwMachinePrivilege, dwEnrollData, dwPassword, new Byte[0]);
        }

        public override bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword, Byte[] templateBytes)
        {
            return PerformSetEnrollData(dwEnrollNumber, dwBackupNumber, dwMachinePrivilege, dwEnrollData, dwPassword, templateBytes);
        }

        public override bool SetFace(int machineNumber, int dwEnrollNumber, int faceIndex, string strFaceData, int length)
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool SetUserInfo(int dwEnrollNumber, string name, string password, int privilege, bool enabled, string RFIDCardnumber, string startTime, string endTime)
        {
            // Both SetUserInfo overloads go through PerformSetUserInfo. This one has no hasAccess
            // argument and passes true. The start and end times, and the other overload's group,
            // are not forwarded.
            return PerformSetUserInfo(dwEnrollNumber, name, password, privilege, enabled, RFIDCardnumber, true);
        }

        public override bool SetUserInfo(int dwEnrollNumber, string name, string password, int privilege, bool enabled, string RFIDCardnumber, bool hasAccess, string group, string startTime, string endTime)
        {
            return PerformSetUserInfo(dwEnrollNumber, name, password, privilege, enabled, RFIDCardnumber, hasAccess);
        }

        public override DataTable GetUserInfo(int dwEnrollNumber)
        {
            try
            {
                // Pauses, then reconnects, so the table read runs on a newly opened handle.
                StopRealTimeReads();

                this.Disconnect();
                ConnectEthernet();

                DataTable retDataTable = GenerateUserInformationTable();

                string dwName = string.Empty;          //obtains the user's name
                string dwPassword = string.Empty;      //obtains the password
                int dwGroupID = -1;                    //obtains the user's privilege
                bool dwEnabled = false;                //obtains whether the user is enabled
                string RFIDCardnumber = string.Empty;

                // The reply has to fit in this 1 MiB buffer, and the whole buffer is decoded
                // below, padding included.
                int BufferSize = 1048576;
                byte[] buffer = new byte[BufferSize];
                string tableName = "user";		//the name of parameter or the name of the data table
                string filename = "*";	//the name of parameter or the name of the data table
                // The filter keeps the space after "Pin=". With dwEnrollNumber 15 it reads "Pin=
                // 15".
                string filter = "Pin= " + dwEnrollNumber;   //filter included to retrive only information about specified user
                string options = "";			//if the table is*, in the options can be included "size=num" to return how many record do you want.

                // A negative result skips parsing entirely, and the method returns the table with
                // no rows.
                int ret = GetDeviceData(h, ref buffer[0], BufferSize, tableName, filename, filter, options);
                if (ret >= 0)
                {
                    DataTable fingerTmpsTable = GenerateFingerTable();
                    string Result = System.Text.Encoding.Default.GetString(buffer);
                    String[] lines = Result.Split('\r');

                    foreach (String str1 in lines)
                    {
                        String[] fields = str1.Split(',');
                        // A line needs at least six comma fields. A line whose first field
                        // contains "CardNo" is skipped.
                        if (fields.Length >= 6
                          && !fields[0].Contains("CardNo")
                        )
                        {
                            // Field 0 is taken as the card number, field 1 as the pin and field 2
                            // as the password. Each matching line overwrites the previous one, so
                            // only the last line's values reach the row.
                            dwEnrollNumber = Convert.ToInt32(fields[1]);
                            dwPassword = fields[2];
                            dwEnabled = true;
                            RFIDCardnumber = fields[0];
                        }
                    }

                    // Exactly one row is added whenever the read succeeds. If no line matched, it
                    // carries the requested pin with an empty password and card and enabled false.
                    // The name is always empty and the group always -1.
                    retDataTable.Rows.Add(dwEnrollNumber.ToString(), dwName, dwPassword, dwGroupID, dwEnabled, RFIDCardnumber, fingerTmpsTable, true, 0, new DataTable(), new DataTable());
                }

                StartRealTimeReads();
                return retDataTable;

            }
            catch
            {
                _lastError = LastError.ERR_GETUSERINFO;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return null;
            }
        }

        public override DataTable GetAllUserInfo()
        {
            // The parameterless overload asks for fingerprints.
            return BuildAllUserInfoTable(true);
        }

        public override DataTable GetAllUserInfo(bool getFingerPrints, bool getFaces, bool getPalm)
        {
            // Only getFingerPrints is forwarded. getFaces and getPalm do not reach
            // BuildAllUserInfoTable.
            return BuildAllUserInfoTable(getFingerPrints);
        }

        private DataTable BuildAllUserInfoTable(bool getFingerPrints)
        {
            try
            {
                StopRealTimeReads();

                this.Disconnect();
                ConnectEthernet();

                DataTable retDataTable = GenerateUserInformationTable();

                int BufferSize = 1048576;
                byte[] buffer = new byte[BufferSize];
                string tableName = "user";   //the name of parameter or the name of the data table
                string filename = "*";	//the name of parameter or the name of the data table
                string filter = "";  //filter included to retrive only information about specified user
                string options = "";                         //if the table is*, in the options can be included "size=num" to return how many record do you want.

                // Reads the whole user table, because the filter is empty, into the same 1 MiB
                // buffer size GetUserInfo uses.
                int ret = GetDeviceData(h, ref buffer[0], BufferSize, tableName, filename, filter, options);
                if (ret >= 0)
                {
                    int enrollNumber = -1;
                    string dwName = string.Empty;	//obtains the user's name
                    string dwPassword = string.Empty;	//obtains the password
                    int dwGroupID = -1;	//obtains the user's privilege
                    bool dwEnabled = false;		//obtains whether the user is enabled
                    string RFIDCardnumber = string.Empty;

                    string Result = System.Text.Encoding.Default.GetString(buffer);
                    String[] tmpUserInfoList = Result.Split('\r');

                    foreach (String userInfoLine in tmpUserInfoList)
                    {
                        String[] userInfoProperties = userInfoLine.Split(',');
                        // Same line test as GetUserInfo: at least six fields, and no "CardNo" in
                        // the first field. Here every passing line becomes its own row.
                        if (userInfoProperties.Length >= 6
                            && !userInfoProperties[0].Contains("CardNo")
                        )
                        {
                            enrollNumber = Convert.ToInt32(userInfoProperties[1]);
                            dwPassword = userInfoProperties[2];
                            dwEnabled = true;
                            RFIDCardnumber = userInfoProperties[0];
                            // A new table comes from GenerateFingerTable for each row, so rows
                            // never share one instance.
                            DataTable fingerTable = GenerateFingerTable();
                            retDataTable.Rows.Add(enrollNumber.ToString(), dwName, dwPassword, dwGroupID, dwEnabled, RFIDCardnumber, fingerTable, true, 0, new DataTable(), new DataTable());
                        }
                    }
                }

                // Reached both when the read fails and when it succeeds. A failed read returns the
                // empty table, while an exception takes the catch path and returns null.
                this.StartRealTimeReads();
                return retDataTable;
            }
            catch
            {
                StartRealTimeReads();
                _lastError = LastError.ERR_GETALLUSERINFO;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return null;
            }
        }

        public override int GetDeviceInfo(int dwInfo)
        {
            try
            {
                return -1;
            }
            catch
            {
                _lastError = LastError.ERR_GETDEVICEINFO;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return -1;
            }
        }

        public override string FirmwareVersion()
        {
            try
            {
                return string.Empty;
            }
            catch
            {
                _lastError = LastError.ERR_GETFIRMWAREVERSION;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return string.Empty;
            }
        }

        public override string ProductCode()
        {
            try
            {
                return string.Empty;
            }
            catch
            {
                _lastError = LastError.ERR_GETPRODUCTCODE;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return string.Empty;
            }
        }

        public override bool Beep(int delayMS)
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ERR_BEEP;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool PlaySound(int index)
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ERR_PLAYSOUND;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool ClearLCD()
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ERR_CLEARLCD;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool WriteToLCD(int row, int col, string text)
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ERR_WRITELCD;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override int GetDeviceStatus(int dwInfo)
        {
            int ret = -1;
            try
            {
                return ret;
            }
            catch
            {
                _lastError = LastError.ERR_GETDEVSTATUS;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return ret;
            }
        }

        public override DataTable GetGeneralLogData(Boolean byPeriod, DateTime startDate, DateTime endDate)
        {
            try
            {
                StopRealTimeReads();

                this.Disconnect();
                ConnectEthernet();

                DataTable retDataTable = GenerateGeneralLogTable();

                int BufferSize = 1048576;
                byte[] buffer = new byte[BufferSize];
                // Reads the full "transaction" table. Any period filtering happens below, in code,
                // after parsing.
                string tableName = "transaction";		//the name of parameter or the name of the data table
                string filename = "*";	//the name of parameter or the name of the data table
                string filter = "";		//filter included to retrive only information about specified user
                string options = "";			//if the table is*, in the options can be included "size=num" to return how many record do you want.

                int ret = GetDeviceData(h, ref buffer[0], BufferSize, tableName, filename, filter, options);
                if (ret >= 0)
                {
                    string Result = System.Text.Encoding.Default.GetString(buffer);
                    String[] tmpValuesArr = Result.Split('\r');

                    foreach (String tmpStr in tmpValuesArr)
                    {
                        String[] strValues = tmpStr.Split(',');

                        // The conditions short-circuit left to right. The length and "Cardno"
                        // checks run before field 1 is converted, and lines whose field 1 converts
                        // to 0 are skipped.
                        if (strValues.Length > 6 && !strValues[0].Contains("Cardno") && Convert.ToInt32(strValues[1]) != 0)
                        {
                            //parametros para alocar as variaveis do banco de dados
                            int dwEnrollNumber = Convert.ToInt32(strValues[1]);
                            // Field 2 is converted to int as the card number and field 5 as the
                            // event. Field 6 holds the packed time decoded below.
                            int card_number = Convert.ToInt32(strValues[2]);
                            int eventoC = Convert.ToInt32(strValues[5]);

                            int year = -1;
                            int month = -1;
                            int day = -1;
                            int hour = -1;
                            int minute = -1;
                            int second = -1;

                            //fazendo a fórmula inversa para obter o tempo do equipamento e pardonizar com o que ele mostra originalmente

                            int tempo = Convert.ToInt32(strValues[6]);

                            // Reverses the packing in SetDeviceTime. For example, 2,682,123 gives
                            // second 3, then minute 2, hour 1, day 31 % 31 + 1 = 1, month 1 % 12 +
                            // 1 = 2 and year offset 0.
                            second = tempo % 60;
                            tempo /= 60;

                            minute = tempo % 60;
                            tempo /= 60;

                            hour = tempo % 24;
                            tempo /= 24;

                            // Days run 1 to 31 in every month, because the packing reserves 31
                            // days per month.
                            day = tempo % 31 + 1;
                            tempo /= 31;

                            month = (tempo % 12) + 1;
                            tempo /= 12;

                            // The remaining quotient is the year offset from 2000.
                            year = tempo + 2000;

                            int vworkcode = -1;

                            // Monta o campo Time a apartir dos campos anteriores.
                            System.DateTime atime = System.DateTime.MinValue;
                            // The decoded parts can form a date that does not exist, such as day
                            // 31 of a 30-day month. The constructor then throws, the exception is
                            // swallowed, and atime stays DateTime.MinValue. Such a row is still
                            // added when byPeriod is false, and is excluded by period whenever
                            // startDate is after MinValue.
                            try
                            {
                                atime = new System.DateTime(year, month, day, hour, minute, second);
                            }
                            catch (Exception ex)
                            {

                            }
                            // By period, only records from startDate to endDate are returned.
                            if (!byPeriod || (atime >= startDate && atime <= endDate))
                                retDataTable.Rows.Add(dwEnrollNumber.ToString(), card_number, eventoC, vworkcode, atime, "-1", -1);
                        }
                    }
                }

                // Reached whether or not the read succeeded. A negative read returns the empty
                // table, while an exception goes to the catch block and returns null.
                StartRealTimeReads();
                return retDataTable;

            }
            catch
            {
                StartRealTimeReads();
                _lastError = LastError.ERR_GETGENERALLOGDATA;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return null;
            }

        }

        public override DataTable GetEnrollDataStr(int dwEnrollNumber, int dwEMachineNumber, int dwBackupNumber)
        {
            try
            {
                DataTable retDataTable = GenerateFingerStrTable();

                return retDataTable;
            }
            catch
            {
                _lastError = LastError.ERR_GETENROLDATA;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return null;
            }
        }

        public override void SetCardNumber(int index, UInt32 cardNumber)
        {
        }

        public override bool RefreshData()
        {
            try
            {
                return false;
            }
            catch
            {
                return false;
            }
        }

        public override bool ReleaseMovimentsOnBuffer()
        {
            try
            {
                return false;
            }
            catch (System.Exception)
            {
                _lastError = LastError.ERR_REFRESHDATA;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool StartRealTimeReads()
        {
            // Starts nothing and returns true. Real-time polling is driven only by the realTime
            // timer, which its own Tick handler stops and restarts.
            return true;
        }

        public override bool StopRealTimeReads()
        {
            // Only blocks the calling thread for 500 ms and returns true. The realTime timer is
            // left running.
            System.Threading.Thread.Sleep(500);
            return true;
        }

        public override bool RemoveIDFromHashTable(string key)
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        public override bool SetUserTZ(int enrollNumber, ArrayList timeZoneIds) //this overrite use only for c2 o c3.
        {
            StopRealTimeReads();

            this.Disconnect();
            ConnectEthernet();

            var strUserParams = new StringBuilder();
            // Builds one line per time-zone id, each ending in "\r\n". For example, enrollNumber 7
            // with ids 1 and 2 gives "Pin=7\tAuthorizeTimezoneId=1\tAuthorizeDoorId=3\r\n"
            // followed by the same line with id 2. An empty list sends an empty string.
            for (int i = 0; i < timeZoneIds.Count; i++)
            {
                strUserParams.Append("Pin=");
                strUserParams.Append(enrollNumber);
                strUserParams.Append("\tAuthorizeTimezoneId=");
                strUserParams.Append(timeZoneIds[i]);
                // The door id is written as the fixed value 3 on every line.
                strUserParams.Append("\tAuthorizeDoorId=3");
                strUserParams.Append("\r\n");
            }

            int ret;
            try
            {
                // All lines go to the "userauthorize" table in one call. The method returns true
                // when that call returns zero or more.
                ret = SetDeviceData(h, "userauthorize", strUserParams.ToString(), "");

                StartRealTimeReads();
            }
            catch
            {
                StartRealTimeReads();
                _lastError = LastError.ERR_SETUSERTZ;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }

            return ret >= 0;
        }

        public override bool EnableUser(int enrollNumber, bool enable)
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ERR_SETUSERTZ;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool SetUserGroup(int enrollNumber, string idGroup, int userGroup) //use in c2 and c3.
        {
            try
            {
                StopRealTimeReads();

                this.Disconnect();
                ConnectEthernet();

                // Keeps the space after each '='. For example, pin 7 and group "2" give "Pin=
                // 7\tGroup= 2". The userGroup argument is not sent.
                string strParam = "Pin= " + enrollNumber + "\tGroup= " + idGroup;

                if (SetDeviceData(h, "user", strParam, "") >= 0)
                {
                    StartRealTimeReads();
                    return true;
                }
                else
                {
                    StartRealTimeReads();
                    return false;
                }
            }
            catch
            {
                _lastError = LastError.ERR_SETUSERTZ;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool SetGroupTZ(int groupId, ArrayList timeZoneIds) //this overrite use only for c2 o c3.
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ERR_SETUSERTZ;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool SetTZInfo(int timeZoneNumber, Hashtable weekTimeZone)
        {
            StopRealTimeReads();

            this.Disconnect();
            ConnectEthernet();

            string tzString = "";
            DayScheduleBlock dsb = new DayScheduleBlock();
            // This call and the disconnect and reconnect before it are outside the try, so their
            // exceptions reach the caller without the ERR_SETUSERTZ report.
            tzString = dsb.GetTZStringZKInBio(weekTimeZone);

            var strUserParams = new StringBuilder();
            // The record starts with the time-zone number and a tab. The schedule text from
            // GetTZStringZKInBio follows as it is.
            strUserParams.Append("TimezoneId= " + timeZoneNumber + "\t");

            strUserParams.Append(tzString);

            try
            {
                // Written to the "timezone" table. StartRealTimeReads runs on both outcomes before
                // returning.
                if (SetDeviceData(h, "timezone", strUserParams.ToString(), "") >= 0)
                {
                    StartRealTimeReads();
                    return true;
                }
                else
                {
                    StartRealTimeReads();
                    return false;
                }
            }
            catch
            {
                _lastError = LastError.ERR_SETUSERTZ;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        private bool PerformSetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, String dwEnrollData, int dwPassword, byte[] templateBytes)
        {
            try
            {
                return true;
            }
            catch
            {
                _lastError = LastError.ERR_PUTENROLDATA;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        private bool PerformSetUserInfo(int dwEnrollNumber, string name, string password, int privilege, bool enabled, string RFIDCardnumber, bool hasAccess)
        {
            try
            {
                StopRealTimeReads();
                this.Disconnect();
                ConnectEthernet();

                // The pin, the card number and the password reach the device. Name, privilege,
                // enabled and hasAccess are not sent: the panel's user table, as GetUserInfo reads
                // it, has no field for them.
                string strParam = "Pin= " + dwEnrollNumber + "\tCardNo= " + RFIDCardnumber + "\tPassword= " + password;

                // For example, pin 15, card "4711" and password "9" send "Pin= 15\tCardNo=
                // 4711\tPassword= 9" to the "user" table.
                if (SetDeviceData(h, "user", strParam, "") >= 0)
                {
                    StartRealTimeReads();
                    return true;
                }
                else
                {
                    StartRealTimeReads();
                    return false;
                }
            }
            catch
            {
                _lastError = LastError.ERR_PUTUSERINFO;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        private bool ConnectEthernetWithoutRelease()
        {
            try
            {
                return false;
            }
            catch (Exception ex)
            {
                _lastError = LastError.ERR_CONN_ETHERNET;
                _lastErrorString = GetStringFromLastError();
                return false;
            }
        }

        public override string ReadFingerPrint()
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_ETHERNET;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return string.Empty;
            }
        }

        public override DataTable ReadFingerPrintZKUSBv10()
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_ETHERNET;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return new DataTable();
            }
        }

        public override bool SwitchRelay(string idDevices, int doorNumber, bool activate)
        {
            try
            {
                return true;
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool InitSDK()
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool SetAccessPeriodOfTime(DateTime startTime1, DateTime stopTime1, DateTime startTime2, DateTime stopTime2, DateTime startTime3, DateTime stopTime3)
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_GETANDSETREGISTRY;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return true;
            }
        }

        public override bool SetCompleteUserInfo(int enrollNumber, string name, int password, bool enabled, int privilege, uint RFIDCardnumber, int numberOfFingers, Byte[] templates, int rfidCustomID, Byte[] faceTemplates)
        {
            try
            {
                return true;
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return true;
            }
        }

        public override bool SetCompleteUserInfo(int enrollNumber, string name, int password, bool enabled, int privilege, uint RFIDCardnumber, int numberOfFingers, Byte[] templates, int rfidCustomID, int scheduleGroup, Byte[] faceTemplates)
        {
            try
            {
                return true;
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return true;
            }
        }

        public override DataTable GetNewRecords()
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return GetGeneralLogData(false, DateTime.Now, DateTime.Now);
            }
        }

        public override bool Restart(string idDevice)
        {
            try
            {
                throw new System.Exception();
            }
            catch (System.Exception)
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return true;
            }
        }

        public override bool UnlockDoor(string idDevice, int delay, int doorNumber, Boolean manualClosing)
        {
            try
            {
                throw new System.Exception();
            }
            catch (System.Exception)
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return true;
            }
        }

        public override bool ReadCard()
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool SetTimeZone(string idTimeZone, int Sun1, int Sun2, int Sun3, int Mon1, int Mon2, int Mon3,
                                                                                            int Tue1, int Tue2, int Tue3,
                                                                                            int Wed1, int Wed2, int Wed3,
                                                                                            int Thu1, int Thu2, int Thu3,
                                                                                            int Fri1, int Fri2, int Fri3,
                                                                                            int Sat1, int Sat2, int Sat3,
                                                                                            int Hol1Time1, int Hol1Time2, int Hol1Time3,
                                                                                            int Hol2Time1, int Hol2Time2, int Hol2Time3,
                                                                                            int Hol3Time1, int Hol3Time2, int Hol3Time3)
        {
            try
            {
                throw new System.Exception();
            }
            catch (System.Exception)
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return true;
            }
        }

        public override bool SetUserAuthorize(string idEmployee, string idTimeZone, int AuthorizeDoorId)
        {
            try
            {
                throw new System.Exception();
            }
            catch (System.Exception)
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return true;
            }
        }

        public override bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, String dwEnrollData, int dwPassword, Byte[] templateBytes, int versionFingerPrint)
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_ETHERNET;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override string ReadTag()
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return "";
            }
        }


        public override bool WriteTag(string tagNumber)
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override Byte[] StartEnrollWithReturn(int userId, int fingerID)
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return null;
            }
        }

        public override string ReadCardWithReturn()
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return "";
            }
        }

        public override string ReadSystemInfo()
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return "";
            }
        }

        public override string ReadConfig()
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return "";
            }
        }

        public override bool SetConfigurations(bool dhcp, bool useServer, bool syncTime, string ipAddress, string gateway, string subnetMask, string serverIP, string port)
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return true;
            }
        }

        public override bool setInbioMultiCard(string index, string doorId, string group1, string group2, string group3, string group4, string group5)
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return true;
            }
        }

        public override bool deleteInbioMultiCard(string index, string group)
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return true;
            }
        }

        public override bool SetPalm(int machineNumber, int dwEnrollNumber, int index, string template)
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        public override bool InbioData(int type, string tableName, string data, string filter, string options, out string strResult)
        {
            // The out parameter is set before the try because C# requires an out parameter to be
            // assigned on every return path, including the return from the catch block.
            strResult = "";
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ERR_CONN_COM;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

    }
}
