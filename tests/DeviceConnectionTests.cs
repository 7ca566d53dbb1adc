/*
 * Checks connector behaviour that needs no panel link: how a weekly schedule becomes a time-zone
 * string, and how ConnectCOM reports that serial links are unsupported. The assembly attribute
 * stops test classes from running at the same time, since every ConnectorTests instance starts a
 * server on the same port.
 */
using System;
using System.Collections;
using DeviceConnections;
using Xunit;
using Connector = ZKC3Connector.ZKC3Connector;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZKC3Connector.Tests
{
    public class DeviceConnectionTests
    {
        [Fact]
        public void TimeZoneStringHoldsEachDaySundayFirstAndZeroForMissingDays()
        {
            var week = new Hashtable
            {
                { DayOfWeek.Monday, new DayScheduleBlock { StartTime = DateTime.Today.AddHours(8), EndTime = DateTime.Today.AddHours(17.5) } },
                { DayOfWeek.Saturday, new DayScheduleBlock { StartTime = DateTime.Today.AddHours(9.25), EndTime = DateTime.Today.AddHours(12) } }
            };

            // Days are written Sunday first, and days absent from the table are written as 0.
            Assert.Equal("SunTime1=0\tMonTime1=52430530\tTueTime1=0\tWedTime1=0\tThuTime1=0\tFriTime1=0\tSatTime1=59966640",
                new DayScheduleBlock().GetTZStringZKInBio(week));
        }

        [Fact]
        public void ConnectComReportsThatThePanelHasNoSerialLink()
        {
            // Raising the error with nobody subscribed does nothing.
            Assert.False(new Connector("7", "panel", "lobby", 0, "127.0.0.1", 4370, true, 1, true, true, false, false, false, false, 0).ConnectCOM());

            // The device id carried by the error is the first constructor argument, "7".
            var connector = new Connector("7", "panel", "lobby", 0, "127.0.0.1", 4370, true, 1, true, true, false, false, false, false, 0);
            DeviceConnErrorEventArgs error = null;
            connector.ErrorConnectingDevice += (sender, e) => error = e;

            Assert.False(connector.ConnectCOM());
            Assert.Equal("7", error.IdDevice);
            Assert.False(string.IsNullOrEmpty(error.Message));
        }
    }
}
