/*
 * Runs a console front end for one C3 panel connector. A background thread reads command lines and
 * passes each one, with a blocking Send, to the Windows Forms synchronization context created on
 * the main thread, so connector calls run there one at a time in the order typed. Execute turns a
 * line into one connector call and prints its bool or DataTable result. The connector's verify and
 * error events each print one line. Application.Run keeps the main thread pumping messages until
 * the reader thread, on end of input or quit, asks it to exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DeviceConnections;
using Connector = ZKC3Connector.ZKC3Connector;

namespace C3Console
{
    /// <summary>
    /// Example host: creates a ZKC3Connector for a panel, prints its events, and runs each typed
    /// command on the Windows Forms thread that created it, where its polling timer ticks.
    /// </summary>
    public static class Program
    {
        private const string Usage = "commands: connect, disconnect, check, restart, unlock <door> <seconds>, time <gmt offset>, "
            + "setuser <pin> <card>, user <pin>, users, group <pin> <group>, usertz <pin> <timezone id>..., "
            + "tz <id> <Day>=<HH:mm>-<HH:mm>..., log, new, clearlog, clearall, com, quit";

        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: C3Console.exe <panel address>");
                return;
            }
            var connector = new Connector("1", "C3", "example", 0, args[0], 4370, true, 1, true, true, false, false, false, false, 0);
            connector.UserVerify += (sender, e) => Console.WriteLine("verify: pin " + e.UserId + ", event " + e.EventCode + ", verify mode " + e.VerifyMode + ", time " + e.Time.ToString("yyyy-MM-dd HH:mm:ss"));
            connector.ErrorConnectingDevice += (sender, e) => Console.WriteLine("error: " + e.Message);

            // This context is created on the main thread before Application.Run, so delegates sent
            // through it run on that thread's message loop. Send waits for each delegate to finish
            // before the reader thread reads the next line.
            var mainThread = new WindowsFormsSynchronizationContext();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                    mainThread.Send(state => Execute(connector, line), null);
                mainThread.Send(state => Application.Exit(), null);
            }) { IsBackground = true }.Start();

            Console.WriteLine(Usage);
            Application.Run();
        }

        private static void Execute(Connector connector, string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                // An empty or all-space line has no words and becomes "", which matches no case
                // and falls through to the usage text.
                switch (words.Length == 0 ? "" : words[0])
                {
                    case "connect": Print(connector.ConnectEthernet()); return;
                    case "disconnect": Print(connector.Disconnect()); return;
                    case "check": Print(connector.CheckConnection()); return;
                    case "restart": Print(connector.Restart()); return;
                    // The user types door then seconds, but UnlockDoor takes the delay first, so
                    // "unlock 1 5" calls UnlockDoor(5, 1).
                    case "unlock": Print(connector.UnlockDoor(int.Parse(words[2]), int.Parse(words[1]))); return;
                    case "time": Print(connector.SetDeviceTime(int.Parse(words[1]))); return;
                    case "setuser": Print(connector.SetUserInfo(int.Parse(words[1]), "", "", 0, true, words[2], "", "")); return;
                    case "user": Print(connector.GetUserInfo(int.Parse(words[1]))); return;
                    case "users": Print(connector.GetAllUserInfo()); return;
                    case "group": Print(connector.SetUserGroup(int.Parse(words[1]), words[2], 0)); return;
                    // Every word after the pin must parse as an int, so "usertz 7 1 2" sends pin 7
                    // with the list {1, 2}. A bad id throws FormatException and shows the usage.
                    case "usertz": Print(connector.SetUserTZ(int.Parse(words[1]), new ArrayList(words.Skip(2).Select(int.Parse).ToArray()))); return;
                    case "tz": Print(connector.SetTZInfo(int.Parse(words[1]), Week(words.Skip(2)))); return;
                    case "log": Print(connector.GetGeneralLogData(false, DateTime.Now, DateTime.Now)); return;
                    case "new": Print(connector.GetNewRecords()); return;
                    case "clearlog": Print(connector.ClearLog(false, DateTime.Now, DateTime.Now)); return;
                    case "clearall": Print(connector.ClearAllData()); return;
                    case "com": Print(connector.ConnectCOM()); return;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException || ex is IndexOutOfRangeException)
            {
            }
            // Reached for an unknown command and after a caught parse error. Too few words give
            // IndexOutOfRangeException, a bad number gives FormatException or OverflowException,
            // and an unknown day name gives ArgumentException. Any other exception is not caught
            // here.
            Console.WriteLine(Usage);
        }

        // Days such as Monday=08:00-17:30.
        private static Hashtable Week(IEnumerable<string> days)
        {
            var week = new Hashtable();
            foreach (string day in days)
            {
                string[] parts = day.Split('=', '-');
                // "Monday=08:00-17:30" splits into Monday, 08:00 and 17:30, and extra parts are
                // ignored. Enum.Parse is case sensitive, so "monday" throws. A day given twice
                // keeps its last block. The keys are boxed DayOfWeek values, the same ones
                // GetTZStringZKInBio looks up, and the parsed times carry today's date, which that
                // method ignores.
                week[(DayOfWeek)Enum.Parse(typeof(DayOfWeek), parts[0])] = new DayScheduleBlock
                {
                    StartTime = DateTime.ParseExact(parts[1], "HH:mm", CultureInfo.InvariantCulture),
                    EndTime = DateTime.ParseExact(parts[2], "HH:mm", CultureInfo.InvariantCulture)
                };
            }
            return week;
        }

        private static void Print(bool result)
        {
            Console.WriteLine(result ? "true" : "false");
        }

        private static void Print(DataTable table)
        {
            if (table == null)
            {
                Console.WriteLine("no result");
                return;
            }
            foreach (DataRow row in table.Rows)
                Console.WriteLine(string.Join(", ", table.Columns.Cast<DataColumn>().Where(column => column.DataType != typeof(DataTable)).Select(column => column.ColumnName + "=" + row[column])));
        }
    }
}
