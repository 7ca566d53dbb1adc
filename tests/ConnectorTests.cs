/*
 * Exercises the connector end to end against a PanelServer on the local machine. xUnit builds a
 * new class instance per test, so each test gets its own freshly started PanelServer and the
 * constructor/Dispose pair brackets it. Tests drive the connector, then read the server's Tables,
 * DoorOpenUntil and events to check what arrived. Event tests rely on the connector's polling
 * timer, which only fires while Pump runs the Windows Forms message loop on the test thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using C3Panel;
using DeviceConnections;
using Xunit;
using Connector = ZKC3Connector.ZKC3Connector;

namespace ZKC3Connector.Tests
{
    /// <summary>
    /// Each test talks to a panel stand-in of its own on 127.0.0.1:4370, through the plcommpro stand-in.
    /// </summary>
    public class ConnectorTests : IDisposable
    {
        /// <summary>
        /// One server per test instance; Start in the constructor and Stop in Dispose keep the
        /// fixed port free for the next test.
        /// </summary>
        private readonly PanelServer _panel = new PanelServer();
        /// <summary>
        /// Holds only the connector made by Create, so Dispose can disconnect it; connectors built
        /// directly in a test are not tracked.
        /// </summary>
        private Connector _connector;

        public ConnectorTests()
        {
            _panel.Start();
        }

        public void Dispose()
        {
            // Disconnect runs before Stop, so the connector closes its link while the server is
            // still listening.
            if (_connector != null)
                _connector.Disconnect();
            _panel.Stop();
        }

        // Created on the test's own thread, whose message loop Pump runs for the polling timer.
        private Connector Create(string ip = "127.0.0.1")
        {
            _connector = new Connector("7", "panel", "lobby", 0, ip, 4370, true, 1, true, true, false, false, false, false, 0);
            return _connector;
        }

        /// <summary>
        /// Waits on done every 20 ms while running pending window messages, giving up after the
        /// given seconds without failing. The assertions that follow report a timeout.
        /// </summary>
        private static void Pump(Func<bool> done, int seconds)
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < deadline)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void ConnectsChecksTheLinkAndDisconnects()
        {
            Connector connector = Create();
            Assert.True(connector.ConnectEthernet());
            Assert.True(connector.CheckConnection());
            Assert.True(connector.CheckConnect());
            Assert.True(connector.Disconnect());
            Assert.False(connector.CheckConnection());
            Assert.False(connector.CheckConnect());

            // No panel listens on this address, so connecting fails and both link checks stay
            // false without any earlier connect.
            var nowhere = new Connector("8", "none", "lobby", 0, "127.0.0.2", 4370, true, 1, true, true, false, false, false, false, 0);
            Assert.False(nowhere.ConnectEthernet());
            Assert.False(nowhere.CheckConnection());
            Assert.False(nowhere.CheckConnect());
        }

        [Fact]
        public void ShownCardRaisesUserVerifyAndUnknownCardNone()
        {
            Connector connector = Create();
            var events = new List<DeviceConnVerifyEventArgs>();
            connector.UserVerify += (sender, e) => events.Add(e);
            Assert.True(connector.SetUserInfo(1001, "Ana", "", 0, true, "555", "", ""));

            // Across the queued line and both card reads, the assertions below require exactly one
            // UserVerify, so card 999, which has no user, must raise none.
            _panel.LiveEvents.Enqueue("2026-12-14 10:00:00,1001,555,1\r");
            _panel.ShowCard("999", 2);
            _panel.ShowCard("555", 1);
            // Events come from the connector's polling, so the loop must be pumped; 8 seconds
            // bounds the wait.
            Pump(() => events.Count > 0, 8);

            DeviceConnVerifyEventArgs verify = Assert.Single(events);
            Assert.Equal(1001, verify.UserId);
            Assert.Equal(0, verify.EventCode);
            Assert.Equal(4, verify.VerifyMode);
        }

        [Fact]
        public void PollingReconnectsAfterRestart()
        {
            Connector connector = Create();
            var events = new List<DeviceConnVerifyEventArgs>();
            connector.UserVerify += (sender, e) => events.Add(e);
            Assert.True(connector.SetUserInfo(1001, "Ana", "", 0, true, "555", "", ""));

            // After Restart the polling must re-establish the link by itself before the read of
            // card 555 can be reported; the wait is longer, 12 seconds, to allow for that.
            Assert.True(connector.Restart());
            _panel.ShowCard("555", 1);
            Pump(() => events.Count > 0, 12);

            Assert.Equal(1001, Assert.Single(events).UserId);
        }

        [Fact]
        public void UnlockDoorOpensThatDoorForTheSeconds()
        {
            Assert.True(Create().UnlockDoor(5, 2));

            // Five seconds are asked for on door 2; the 3 to 5 range allows for time spent between
            // the call and this check.
            Assert.InRange((_panel.DoorOpenUntil[2] - DateTime.Now).TotalSeconds, 3, 5);
            Assert.False(_panel.DoorOpenUntil.ContainsKey(1));
        }

        [Fact]
        public void UsersReadBackWithTheirCardsAndGroupKeepsTheCard()
        {
            Connector connector = Create();
            Assert.True(connector.SetUserInfo(1001, "Ana", "4321", 0, true, "555", "", ""));
            Assert.True(connector.SetUserInfo(1002, "Rui", "", 0, true, "556", true, "1", "", ""));
            Assert.True(connector.SetUserGroup(1001, "3", 0));

            DataRow one = Assert.Single(connector.GetUserInfo(1001).Rows.Cast<DataRow>());
            Assert.Equal("1001", one["dwEnrollNumber"]);
            Assert.Equal("555", one["RFIDCardnumber"]);
            Assert.Equal("4321", one["password"]);
            // The group is checked on the server's stored user row, the first one added being
            // 1001.
            Assert.Equal("3", _panel.Tables["user"][0]["Group"]);
            // Both overloads must return the same users, in enrolment order, each with its card.
            foreach (DataTable all in new[] { connector.GetAllUserInfo(), connector.GetAllUserInfo(false, false, false) })
                Assert.Equal(new[] { "1001:555", "1002:556" }, all.Rows.Cast<DataRow>().Select(row => row["dwEnrollNumber"] + ":" + row["RFIDCardnumber"]));
        }

        [Fact]
        public void DeviceTimeMovesTheTimeOfTheNextLogRecord()
        {
            Connector connector = Create();
            int localHours = TimeZoneInfo.Local.BaseUtcOffset.Hours;
            // The shift keeps the requested hour offset between -7 and 12: for UTC+1 the offset
            // sent is 6, and log times should then read five hours ahead of local time.
            int shift = localHours <= 7 ? 5 : -5;
            Assert.True(connector.SetUserInfo(1001, "Ana", "", 0, true, "555", "", ""));
            Assert.True(connector.SetDeviceTime(localHours + shift));

            _panel.ShowCard("555", 1);
            // The read of card 999 must not add a second record to the log read below.
            _panel.ShowCard("999", 1);

            // With the first argument false the date range is not applied, so the record is found
            // even though its time is shifted.
            DataRow record = Assert.Single(connector.GetGeneralLogData(false, DateTime.Now, DateTime.Now).Rows.Cast<DataRow>());
            Assert.Equal("1001", record["dwEnrollNumber"]);
            Assert.Equal(555, record["cardNumber"]);
            Assert.InRange(((DateTime)record["time"] - DateTime.Now.AddHours(shift)).TotalSeconds, -60, 60);
            // With the range applied, a window ending yesterday holds no records.
            Assert.Empty(connector.GetGeneralLogData(true, DateTime.Now.AddDays(-2), DateTime.Now.AddDays(-1)).Rows);
            Assert.Equal(record.ItemArray, Assert.Single(connector.GetNewRecords().Rows.Cast<DataRow>()).ItemArray);
        }

        [Fact]
        public void ClearLogEmptiesTheLogAndClearAllDataEveryTable()
        {
            Connector connector = Create();
            Assert.True(connector.SetUserInfo(1001, "Ana", "", 0, true, "555", "", ""));
            Assert.True(connector.SetUserTZ(1001, new ArrayList { 1 }));
            _panel.Tables["holiday"].Add(new Dictionary<string, string> { { "Holiday", "20261225" } });
            _panel.ShowCard("555", 1);

            // A range with no records returns false and leaves the log as it was.
            Assert.False(connector.ClearLog(true, DateTime.Now.AddDays(-2), DateTime.Now.AddDays(-1)));
            Assert.NotEmpty(_panel.Tables["transaction"]);
            Assert.True(connector.ClearLog(false, DateTime.Now, DateTime.Now));
            Assert.Empty(_panel.Tables["transaction"]);
            Assert.NotEmpty(_panel.Tables["user"]);

            // A fresh record makes sure ClearAllData has a non-empty transaction table to clear.
            _panel.ShowCard("555", 1);
            Assert.True(connector.ClearAllData());
            foreach (string table in new[] { "user", "userauthorize", "holiday", "transaction" })
                Assert.Empty(_panel.Tables[table]);
        }

        [Fact]
        public void TimeZoneAndUserAuthorizationsReachThePanel()
        {
            Connector connector = Create();
            // Only Monday is scheduled, 08:00 to 17:30.
            var week = new Hashtable { { DayOfWeek.Monday, new DayScheduleBlock { StartTime = DateTime.Today.AddHours(8), EndTime = DateTime.Today.AddHours(17.5) } } };

            Assert.True(connector.SetTZInfo(2, week));
            Assert.True(connector.SetUserTZ(1001, new ArrayList { 1, 2 }));

            Dictionary<string, string> timeZone = Assert.Single(_panel.Tables["timezone"]);
            Assert.Equal("2", timeZone["TimezoneId"]);
            Assert.Equal("52430530", timeZone["MonTime1"]);
            // One authorization row is written per zone, in the list's order.
            Assert.Equal(new[] { "1001/1", "1001/2" }, _panel.Tables["userauthorize"].Select(row => row["Pin"] + "/" + row["AuthorizeTimezoneId"]));

            var nowhere = new Connector("8", "none", "lobby", 0, "127.0.0.2", 4370, true, 1, true, true, false, false, false, false, 0);
            // Without a connection the write fails rather than being queued.
            Assert.False(nowhere.SetUserTZ(1001, new ArrayList { 1 }));
        }
    }
}
