/*
 * Tests the platform's configuration life cycle: identity at creation, registration switching it
 * to a network connection, connection settings and the change names they raise, assignment values
 * and the configuration lock, connecting with incomplete assignments, copying assignment info
 * between platforms by mode, connect/disconnect states and events, and general settings. The
 * configuration lock is an AppDomain data slot shared by every test in the domain. Each test that
 * sets it clears it in a finally block so later tests are not left locked. Connection settings on
 * a connected platform throw only while an AutomationFlag(true) is active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects;
using Xunit;

namespace DS1401.Tests
{
    /// <summary>
    /// Start, registration, connection settings, assignment, connection.
    /// </summary>
    public class PlatformTests
    {
        /// <summary>
        /// AppDomain data key holding an object array of an allowed flag and a message; while the
        /// flag is false, the setters tested here throw InvalidOperationException carrying that
        /// message, and setting the key to null lifts the lock.
        /// </summary>
        private const string ConfigurationAllowed = "torneTec.PlatformManagement.Automation.ConfigurationAllowed";

        [Fact]
        public void Start_GivesTheIdentity()
        {
            DS1401Platform platform = Host.Platform();
            IPmMABXPlatform automation = platform;

            Assert.Equal("DS1401", automation.Name);
            // The unique name starts with "DS1401_" and differs between two platforms created in a
            // row, as the last assertion checks; the display name is the same string.
            Assert.StartsWith("DS1401_", automation.UniqueName);
            Assert.Equal(automation.UniqueName, automation.DisplayName);
            Assert.Equal(PlatformType.DS1401, automation.Type);
            Assert.Equal("DS1401", platform.TypeInternal);
            // Exact equality means the flags are these three and no others.
            Assert.Equal(Capabilities.OnlineCalibration | Capabilities.Measurement | Capabilities.Flash, automation.Capabilities);
            Assert.True(automation.IsAssignable);
            Assert.NotEqual(automation.UniqueName, ((IPmMABXPlatform)Host.Platform()).UniqueName);
        }

        [Fact]
        public void Register_ConnectsOverTheNetClient()
        {
            DS1401Platform platform = Host.Platform();
            MABXRegisterInfo registerInfo = new MABXRegisterInfo();
            ((IPmMABXRegisterInfo)registerInfo).NetClient = "10.1.2.3";

            // A fresh platform connects directly until it is registered.
            Assert.Equal(InterfaceConnectionType.ConnectDirect, ((IPmMABXPlatform)platform).ConnectionType);
            ((IPlatformRegister)platform).Register(registerInfo);

            Assert.Same(registerInfo, platform.RegisterInfo);
            Assert.Equal(PlatformType.MABX_1401, ((IPmMABXRegisterInfo)registerInfo).Type);
            Assert.Equal(InterfaceConnectionType.ConnectNetwork, ((IPmMABXPlatform)platform).ConnectionType);
            Assert.Equal("10.1.2.3", ((IPmMABXPlatform)platform).NetClient);
            platform.Connect();
            Assert.Equal("10.1.2.3", ((IPmMABXPlatform)platform).NetClient);
        }

        [Fact]
        public void ConnectionSettings_SetWhileDisconnected_ReadBackAndRefreshTheGrid()
        {
            DS1401Platform platform = Host.Platform();
            List<string> refreshed = new List<string>();
            platform.PropertyChanged += (sender, e) => refreshed.Add(e.PropertyName);
            // Reads BoardDetails once before the connection settings are changed.
            Assert.NotNull(platform.BoardDetails);

            platform.ConnectionType = InterfaceConnectionType.ConnectNetwork;
            platform.NetClient = "10.0.0.7";

            Assert.Equal(InterfaceConnectionType.ConnectNetwork, platform.ConnectionType);
            Assert.Equal("10.0.0.7", platform.NetClient);
            // Each of the two setters raises both ConnectionType and NetClient, so two assignments
            // give four names in this order.
            Assert.Equal(new[] { "ConnectionType", "NetClient", "ConnectionType", "NetClient" }, refreshed);
            // Back on a direct connection the grid shows "-" for the net client, while automation
            // still reads the stored address.
            platform.ConnectionType = InterfaceConnectionType.ConnectDirect;
            Assert.Equal("-", platform.NetClient);
            Assert.Equal("10.0.0.7", ((IPmMABXPlatform)platform).NetClient);
        }

        [Fact]
        public void ConnectionSettings_WhileConnected_AreRefused()
        {
            DS1401Platform platform = Host.Connected("NetworkClient=10.0.0.7");

            // Inside an AutomationFlag(true) scope, changing connection settings of a connected
            // platform throws a COMException. Outside it the same setters return without error but
            // leave the values unchanged, as the last two assertions show.
            using (new AutomationFlag(true))
            {
                Assert.Throws<COMException>(() => platform.NetClient = "10.0.0.9");
                Assert.Throws<COMException>(() => platform.ConnectionType = InterfaceConnectionType.ConnectNetwork);
            }
            platform.NetClient = "10.0.0.9";
            platform.ConnectionType = InterfaceConnectionType.ConnectNetwork;

            Assert.Equal(InterfaceConnectionType.ConnectDirect, platform.ConnectionType);
            Assert.Equal("10.0.0.7", ((IPmMABXPlatform)platform).NetClient);
        }

        [Fact]
        public void Assignment_StoresItsValues_AndRefreshesTheGrid()
        {
            DS1401Platform platform = Host.Platform();
            IPmMABXAssignment assignment = ((IPmMABXPlatform)platform).Assignment;
            List<string> refreshed = new List<string>();
            ((INotifyPropertyChanged)assignment).PropertyChanged += (sender, e) => refreshed.Add(e.PropertyName);

            assignment.Mode = AssignmentMode.BoardName;
            assignment.BoardName = "Bench 2";
            assignment.SerialNumber = 4711;
            assignment.NetClient = "10.0.0.5";
            assignment.ConnectionType = InterfaceConnectionType.ConnectNetwork;

            Assert.Equal(AssignmentMode.BoardName, assignment.Mode);
            Assert.Equal("Bench 2", assignment.BoardName);
            Assert.Equal(4711, assignment.SerialNumber);
            Assert.Equal("10.0.0.5", assignment.NetClient);
            Assert.Equal(InterfaceConnectionType.ConnectNetwork, assignment.ConnectionType);
            // Each assignment setter raises its own name with an "Internal" suffix exactly once,
            // in the order the setters ran.
            Assert.Equal(new[] { "ModeInternal", "BoardNameInternal", "SerialNumberInternal", "NetClientInternal", "ConnectionTypeInternal" }, refreshed);
            Assert.True(assignment.SupportsAssignmentMode(AssignmentMode.SerialNumber));
            Assert.False(assignment.SupportsAssignmentMode((AssignmentMode)7));
        }

        [Fact]
        public void Assignment_UnderTheConfigurationLock_IsRefused()
        {
            IPmMABXAssignment assignment = ((IPmMABXPlatform)Host.Platform()).Assignment;
            // The message in the array becomes the exception's Message, as the first assertion
            // checks.
            AppDomain.CurrentDomain.SetData(ConfigurationAllowed, new object[] { false, "locked" });
            try
            {
                Assert.Equal("locked", Assert.Throws<InvalidOperationException>(() => assignment.BoardName = "Bench 2").Message);
                Assert.Throws<InvalidOperationException>(() => assignment.Mode = AssignmentMode.SerialNumber);
            }
            finally
            {
                // Cleared in finally so a failing assertion does not leave later tests locked.
                AppDomain.CurrentDomain.SetData(ConfigurationAllowed, null);
            }
            // The refused setters left the defaults: an empty board name and Automatic mode.
            Assert.Equal("", assignment.BoardName);
            Assert.Equal(AssignmentMode.Automatic, assignment.Mode);
        }

        [Fact]
        public void Connect_WithAnIncompleteAssignment_IsRefusedWithAMessage()
        {
            // Failed connects write one line each to Console.Error; it is redirected to a
            // StringWriter to check the text and restored even if an assertion fails.
            StringWriter messages = new StringWriter();
            TextWriter standardError = Console.Error;
            Console.SetError(messages);
            try
            {
                // Mode 1 lacks a board name, mode 2 a serial number, and a network connection a
                // net client, matching the three messages checked below in the same order.
                Assert.Throws<COMException>(() => Host.Platform("AssignmentMode=1").Connect());
                Assert.Throws<COMException>(() => Host.Platform("AssignmentMode=2").Connect());
                Assert.Throws<COMException>(() => Host.Platform("AssignmentInterfaceConnection=ConnectNetwork").Connect());
            }
            finally
            {
                Console.SetError(standardError);
            }
            // Splitting on newlines and dropping empty entries leaves one line per refused
            // Connect, so exactly three are expected.
            string[] shown = messages.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(3, shown.Length);
            Assert.EndsWith("needs a board name.", shown[0]);
            Assert.EndsWith("needs a serial number.", shown[1]);
            Assert.EndsWith("needs a net client.", shown[2]);

            // The same mode 1 with a board name is complete and connects.
            DS1401Platform complete = Host.Platform("AssignmentMode=1", "AssignmentBoardName=Bench 2");
            complete.Connect();
            Assert.Equal(ConnectionState.Connected, complete.ConnectionState);
            DS1401Platform automated = Host.Platform("AssignmentMode=1");
            // Connecting through the automation interface is refused too, and the platform stays
            // Disconnected.
            Assert.Throws<COMException>(() => ((IPmMABXPlatform)automated).Connect());
            Assert.Equal(ConnectionState.Disconnected, automated.ConnectionState);
        }

        [Fact]
        public void AssignmentInfo_SetOnAnotherPlatform_AppliesItByMode()
        {
            DS1401Platform source = Host.Platform();
            IPmMABXAssignment assignment = source.Assignment;
            assignment.BoardName = "Bench 2";
            assignment.SerialNumber = 4711;
            assignment.NetClient = "10.0.0.8";
            assignment.ConnectionType = InterfaceConnectionType.ConnectNetwork;

            // PmMABXAssignmentMode values are cast to AssignmentMode, so the two enums are
            // expected to share these numeric values.
            foreach (PmMABXAssignmentMode mode in new[] { PmMABXAssignmentMode.AssignIP, PmMABXAssignmentMode.AssignPort, PmMABXAssignmentMode.AssignAll })
            {
                assignment.Mode = (AssignmentMode)mode;
                DS1401Platform target = Host.Platform();
                target.AssignmentInfo = source.AssignmentInfo;
                IPmMABXAssignment copied = target.Assignment;

                Assert.Equal((AssignmentMode)mode, copied.Mode);
                Assert.Equal("10.0.0.8", copied.NetClient);
                Assert.Equal(InterfaceConnectionType.ConnectNetwork, copied.ConnectionType);
                Assert.Equal(mode == PmMABXAssignmentMode.AssignPort ? "Bench 2" : "", copied.BoardName);
                Assert.Equal(mode == PmMABXAssignmentMode.AssignAll ? 4711 : 0, copied.SerialNumber);
                // Each copied assignment must be complete enough to connect without throwing.
                target.Connect();
            }
        }

        [Fact]
        public void ConnectAndDisconnect_MoveTheStates_AndRaiseTheEvents()
        {
            DS1401Platform platform = Host.Platform();
            List<string> events = new List<string>();
            platform.PlatformConnected += (sender, e) => events.Add("connected");
            platform.PlatformPlugged += (sender, e) => events.Add("plugged");
            platform.PlatformDisconnected += (sender, e) => events.Add("disconnected");
            platform.PlatformUnplugged += (sender, e) => events.Add("unplugged");
            IPmMABXPlatform automation = platform;

            Assert.Equal(ConnectionState.Disconnected, automation.ConnectionState);
            automation.Connect();
            Assert.Equal(ConnectionState.Connected, automation.ConnectionState);
            Assert.Equal(PlugState.Plugged, automation.PlugState);
            // The second Connect while connected raises no further events, so the list holds
            // exactly one connected and one plugged entry; connecting raises connected before
            // plugged, and disconnecting raises disconnected before unplugged.
            automation.Connect();
            automation.Disconnect();
            Assert.Equal(ConnectionState.Disconnected, automation.ConnectionState);
            Assert.Equal(PlugState.Unplugged, automation.PlugState);
            Assert.Equal(new[] { "connected", "plugged", "disconnected", "unplugged" }, events);
        }

        [Fact]
        public void GeneralSettings_StoreTheirValues_UnlessLocked()
        {
            DS1401Platform platform = Host.Platform();
            IPmMABXGeneralSettings settings = ((IPmMABXPlatform)platform).GeneralSettings;
            MABXGeneralSettings grid = (MABXGeneralSettings)settings;
            List<string> refreshed = new List<string>();
            grid.PropertyChanged += (sender, e) => refreshed.Add(e.PropertyName);

            // The four settings set through the automation interface raise no PropertyChanged on
            // the grid object. The two grid-only setters raise three notifications together, with
            // EnableObserveMeasurementsOnline appearing twice.
            settings.DisplayStatusInformation = true;
            settings.StartOnlineCalibrationBehavior = OnlineCalibrationBehavior.DownloadHostValues;
            settings.ResumeOnlineCalibrationBehavior = OnlineCalibrationBehavior.DownloadHostValues;
            settings.AutomaticReconnectBehavior = AutomaticReconnectBehavior.Reconnect;
            grid.EnableVariableObserver = true;
            grid.EnableObserveMeasurementsOnline = true;

            Assert.True(settings.DisplayStatusInformation);
            Assert.Equal(OnlineCalibrationBehavior.DownloadHostValues, settings.StartOnlineCalibrationBehavior);
            Assert.Equal(OnlineCalibrationBehavior.DownloadHostValues, settings.ResumeOnlineCalibrationBehavior);
            Assert.Equal(AutomaticReconnectBehavior.Reconnect, settings.AutomaticReconnectBehavior);
            Assert.Equal(new[] { "EnableVariableObserver", "EnableObserveMeasurementsOnline", "EnableObserveMeasurementsOnline" }, refreshed);
            Assert.True(settings.SupportsStartOnlineCalibrationBehavior(OnlineCalibrationBehavior.KeepDeviceValues));
            Assert.False(settings.SupportsResumeOnlineCalibrationBehavior((OnlineCalibrationBehavior)9));

            // Under the lock both setters throw InvalidOperationException, and the values set
            // earlier stay, as the last two assertions show.
            AppDomain.CurrentDomain.SetData(ConfigurationAllowed, new object[] { false, "locked" });
            try
            {
                Assert.Throws<InvalidOperationException>(() => settings.DisplayStatusInformation = false);
                Assert.Throws<InvalidOperationException>(() => settings.AutomaticReconnectBehavior = AutomaticReconnectBehavior.Off);
            }
            finally
            {
                AppDomain.CurrentDomain.SetData(ConfigurationAllowed, null);
            }
            Assert.True(settings.DisplayStatusInformation);
            Assert.Equal(AutomaticReconnectBehavior.Reconnect, settings.AutomaticReconnectBehavior);
        }
    }
}
