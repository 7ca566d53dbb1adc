// Stand-in for the C3 access-control panel, written from the calls that ZKC3Connector makes
// through the plcommpro stand-in (stubs/plcommpro/plcommpro.c, whose header gives the wire
// format). It listens on 127.0.0.1:4370, keeps its tables in memory and its clock as an offset
// from the host's, and prints one line for each call. Its console takes `card <number> <door>`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace C3Panel
{
    public class PanelServer
    {
        public const int Port = 4370;
        private const int UnregisteredCardEvent = 27;
        private const int CardVerifyMode = 4;

        private static readonly string[] UserColumns = { "CardNo", "Pin", "Password", "Group", "StartTime", "EndTime" };
        // The card stands at field 0, under the header, and again at field 2, where the connector reads it.
        private static readonly string[] TransactionColumns = { "Cardno", "Pin", "Cardno", "DoorID", "VerifyType", "EventType", "Time_second" };

        public readonly Dictionary<string, List<Dictionary<string, string>>> Tables = new Dictionary<string, List<Dictionary<string, string>>>();
        public readonly Dictionary<int, DateTime> DoorOpenUntil = new Dictionary<int, DateTime>();

        private readonly object _lock = new object();
        public readonly Queue<string> LiveEvents = new Queue<string>();
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private TimeSpan _clockOffset = TimeSpan.Zero;
        private TcpListener _listener;

        public PanelServer()
        {
            foreach (string table in new[] { "user", "userauthorize", "timezone", "holiday", "transaction" })
                Tables[table] = new List<Dictionary<string, string>>();
        }

        private DateTime Now
        {
            get { return DateTime.Now + _clockOffset; }
        }

        public void Start()
        {
            _listener = new TcpListener(IPAddress.Loopback, Port);
            _listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
            CloseConnections();
        }

        /// <summary>
        /// A card shown at a door's reader: one live event and one transaction record.
        /// </summary>
        public void ShowCard(string card, int door)
        {
            lock (_lock)
            {
                Dictionary<string, string> user = Tables["user"].Find(record => Value(record, "CardNo") == card);
                string pin = user == null ? "0" : Value(user, "Pin");
                int eventCode = user == null ? UnregisteredCardEvent : 0;
                DateTime now = Now;
                LiveEvents.Enqueue(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss},{1},{2},{3},0,{4},{5}\r", now, pin, card, door, eventCode, CardVerifyMode));
                Tables["transaction"].Add(new Dictionary<string, string>
                {
                    { "Cardno", card }, { "Pin", pin }, { "DoorID", door.ToString() }, { "VerifyType", CardVerifyMode.ToString() },
                    { "EventType", eventCode.ToString() }, { "Time_second", Encode(now).ToString() }
                });
                Log("card " + card + " at door " + door + ": pin " + pin + ", event " + eventCode);
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    lock (_clients)
                        _clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        private void CloseConnections()
        {
            lock (_clients)
            {
                foreach (TcpClient client in _clients)
                    client.Close();
                _clients.Clear();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                var reader = new BinaryReader(client.GetStream());
                var writer = new BinaryWriter(client.GetStream());
                while (true)
                {
                    string request = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                    string[] args = request.Substring(0, request.Length - 1).Split('\0');
                    string answer = "";
                    int code;
                    lock (_lock)
                    {
                        try
                        {
                            code = Handle(args, out answer);
                        }
                        catch (Exception ex)
                        {
                            Log(args[0] + " failed: " + ex.Message);
                            code = -1;
                        }
                    }
                    byte[] text = Encoding.UTF8.GetBytes(answer);
                    writer.Write(code);
                    writer.Write(text.Length);
                    writer.Write(text);
                    writer.Flush();
                    if (args[0] == "ControlDevice" && args[1] == "3")
                        CloseConnections();
                }
            }
            catch (Exception)
            {
                // The link was closed by either side.
            }
            client.Close();
        }

        private int Handle(string[] args, out string answer)
        {
            answer = "";
            switch (args[0])
            {
                case "GetRTLog":
                    return ReadLiveEvents(int.Parse(args[1]), out answer);
                case "ControlDevice":
                    // This stub reads only args[1], args[2] and args[4], so it ignores the address
                    // type in args[3] and opens the door lock for every operation 1. In the
                    // PullSDK ControlDevice, that argument chooses between the door output and the
                    // auxiliary output.
                    return Control(int.Parse(args[1]), int.Parse(args[2]), int.Parse(args[4]));
                case "DeleteDeviceData":
                    // This stub ignores the condition argument and empties the whole table.
                    // PullSDK's DeleteDeviceData removes only the records that match its data
                    // condition, such as Pin=2, and removes all records only when that condition
                    // is empty.
                    Tables[args[1]].Clear();
                    Log("DeleteDeviceData: table " + args[1] + " emptied");
                    return 0;
                case "SetDeviceParam":
                    // Item values are name=value pairs; the clock is the item DateTime.
                    if (args[1].StartsWith("DateTime="))
                        return SetClock(int.Parse(args[1].Substring("DateTime=".Length)));
                    Log("SetDeviceParam: no DateTime item in " + args[1]);
                    return -1;
                case "GetDeviceData":
                    return Query(args[1], args[3], out answer);
                case "SetDeviceData":
                    return Write(args[1], args[2]);
            }
            Log(args[0] + ": unknown call");
            return -1;
        }

        private int ReadLiveEvents(int size, out string answer)
        {
            var text = new StringBuilder();
            int count = 0;
            // Whole records only, leaving room for the library's terminating zero.
            while (LiveEvents.Count > 0 && text.Length + LiveEvents.Peek().Length < size)
            {
                text.Append(LiveEvents.Dequeue());
                count++;
            }
            answer = text.ToString();
            Log("GetRTLog: " + count + " live events");
            return count;
        }

        private int Control(int operation, int door, int seconds)
        {
            if (operation == 1)
            {
                DoorOpenUntil[door] = DateTime.Now.AddSeconds(seconds);
                Log("ControlDevice: door " + door + " lock open for " + seconds + " s");
                return 0;
            }
            if (operation == 3)
            {
                Log("ControlDevice: restarting, links closed");
                return 0;
            }
            Log("ControlDevice: operation " + operation + " not supported");
            return -1;
        }

        private int SetClock(int t)
        {
            // The connector's encoding: seconds in a calendar of 31-day months and 12-month years from 2000.
            int second = t % 60;
            t /= 60;
            int minute = t % 60;
            t /= 60;
            int hour = t % 24;
            t /= 24;
            int day = t % 31 + 1;
            t /= 31;
            int month = t % 12 + 1;
            int year = t / 12 + 2000;
            _clockOffset = new DateTime(year, month, day, hour, minute, second) - DateTime.Now;
            Log("SetDeviceParam: clock set to " + Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            return 0;
        }

        private static int Encode(DateTime time)
        {
            return ((time.Year - 2000) * 12 * 31 + (time.Month - 1) * 31 + (time.Day - 1)) * 86400 + time.Hour * 3600 + time.Minute * 60 + time.Second;
        }

        private int Query(string table, string filter, out string answer)
        {
            answer = "";
            string[] columns = table == "user" ? UserColumns : table == "transaction" ? TransactionColumns : null;
            if (columns == null)
            {
                Log("GetDeviceData: table " + table + " not readable");
                return -1;
            }
            string[] condition = filter.Split('=');
            var text = new StringBuilder(string.Join(",", columns) + "\r");
            int count = 0;
            foreach (Dictionary<string, string> record in Tables[table])
            {
                if (filter.Trim().Length > 0 && Value(record, condition[0].Trim()) != condition[1].Trim())
                    continue;
                text.Append(string.Join(",", columns.Select(column => Value(record, column))) + "\r");
                count++;
            }
            answer = text.ToString();
            Log("GetDeviceData: " + count + " records of " + table + (filter.Length > 0 ? " where " + filter : ""));
            return count;
        }

        private int Write(string table, string data)
        {
            string key = table == "user" ? "Pin" : table == "timezone" ? "TimezoneId" : null;
            int count = 0;
            foreach (string line in data.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var record = new Dictionary<string, string>();
                foreach (string field in line.Split('\t'))
                {
                    int equals = field.IndexOf('=');
                    if (equals > 0)
                        record[field.Substring(0, equals).Trim()] = field.Substring(equals + 1).Trim();
                }
                Dictionary<string, string> known = key == null ? null : Tables[table].Find(row => Value(row, key) == Value(record, key));
                if (known == null)
                    Tables[table].Add(record);
                else
                    foreach (KeyValuePair<string, string> pair in record)
                        known[pair.Key] = pair.Value;
                count++;
            }
            Log("SetDeviceData: " + count + " records written to " + table);
            return 0;
        }

        private static string Value(Dictionary<string, string> record, string name)
        {
            string value;
            return record.TryGetValue(name, out value) ? value : "";
        }

        private static void Log(string message)
        {
            Console.WriteLine("panel: " + message);
        }
    }

    public static class Program
    {
        public static void Main()
        {
            var panel = new PanelServer();
            panel.Start();
            Console.WriteLine("C3 panel stand-in on 127.0.0.1:" + PanelServer.Port + "; type: card <number> <door>");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int door;
                if (words.Length == 3 && words[0] == "card" && int.TryParse(words[2], out door))
                    panel.ShowCard(words[1], door);
                else
                    Console.WriteLine("usage: card <number> <door>");
            }
            panel.Stop();
        }
    }
}
