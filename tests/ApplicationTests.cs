/*
 * Exercises the DS1401 platform's real-time application lifecycle, online calibration, measurement
 * and flash handling through its automation interfaces, building each platform with the Host
 * helpers. RecordEvents subscribes to the platform's application, calibration and measurement
 * events and appends a short text for each to a shared list, so a test can assert the exact order
 * of events that a sequence of calls raises. Tests check the state after each call and that calls
 * made out of order, such as stopping twice or measuring before calibrating, throw COMException.
 * BoardValue reads raw board values to confirm which flash areas a clear call emptied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects;
using torneTec.PlatformObjects.PlatformInterfaces;
using torneTec.PlatformObjects.RDV;
using Xunit;

namespace DS1401.Tests
{
    /// <summary>
    /// Real-time application, online calibration, measurement and flash.
    /// </summary>
    public class ApplicationTests
    {
        /// <summary>
        /// Handlers are attached before the calls under test, so the list holds only events raised
        /// afterwards. The loaded entry gets " in flash" appended when the event arguments mark a
        /// flash load, which is how the flash test tells a flash load apart from a normal one.
        /// </summary>
        private static List<string> RecordEvents(DS1401Platform platform)
        {
            List<string> events = new List<string>();
            platform.RealTimeApplicationLoaded += (sender, e) => events.Add("loaded " + e.Name + (e.InFlash ? " in flash" : ""));
            platform.RealTimeApplicationStarted += (sender, e) => events.Add("started " + e.Name);
            platform.RealTimeApplicationStopped += (sender, e) => events.Add("stopped " + e.Name);
            platform.PlatformOnlineCalibrationStarting += (sender, e) => events.Add("calibration starting");
            platform.PlatformOnlineCalibrationStartingFailed += (sender, e) => events.Add("calibration failed");
            platform.PlatformOnlineCalibrationStarted += (sender, e) => events.Add("calibration started");
            platform.PlatformOnlineCalibrationStopped += (sender, e) => events.Add("calibration stopped");
            platform.PlatformMeasurementStarting += (sender, e) => events.Add("measurement starting");
            platform.PlatformMeasurementStartingFailed += (sender, e) => events.Add("measurement failed");
            platform.PlatformMeasurementStarted += (sender, e) => events.Add("measurement started");
            platform.PlatformMeasurementStopped += (sender, e) => events.Add("measurement stopped");
            platform.PlatformMeasurementDataLost += (sender, e) => events.Add("measurement data lost");
            return events;
        }

        [Fact]
        public void RealTimeApplication_LoadsAndStops()
        {
            DS1401Platform platform = Host.Connected();
            List<string> events = RecordEvents(platform);
            IPmMABXPlatform automation = platform;
            string file = Host.ApplicationFile();
            string name = Path.GetFileNameWithoutExtension(file);
            // Before any load the automation property is null, yet the grid object
            // RealTimeApplicationInternal already exists, so subscribing to its PropertyChanged
            // here catches the refreshes that the load raises.
            Assert.Null(automation.RealTimeApplication);
            RealTimeApplication grid = (RealTimeApplication)platform.RealTimeApplicationInternal;
            List<string> refreshed = new List<string>();
            grid.PropertyChanged += (sender, e) => refreshed.Add(e.PropertyName);

            automation.LoadRealtimeApplication(file);
            IPmRealTimeApplication application = automation.RealTimeApplication;
            Assert.Equal(name, application.Name);
            Assert.Equal(file, application.FullPath);
            // The build time is expected to equal the application file's last write time.
            Assert.Equal(File.GetLastWriteTime(file), application.BuildDateTime);
            // Loading refreshes exactly these three grid properties, in this order.
            Assert.Equal(new[] { "FullPath", "Name", "BuildDateTimeInternal" }, refreshed);

            // Loading also starts the application, so the events read loaded then started. After
            // StopRTP the processor reports RTP_Stopped, but the application object stays the same
            // instance.
            automation.StopRTP();
            Assert.Equal(ProcessorState.RTP_Stopped, automation.BoardDetails.ProcessorState);
            Assert.Same(application, automation.RealTimeApplication);
            Assert.Equal(new[] { "loaded " + name, "started " + name, "stopped " + name }, events);
            // A second StopRTP on an already stopped processor is refused.
            Assert.Throws<COMException>(() => automation.StopRTP());
            automation.Disconnect();
            // After disconnecting, reading RealTimeApplication throws instead of returning null as
            // it did before the first load.
            Assert.Throws<COMException>(() => automation.RealTimeApplication);
        }

        [Fact]
        public void RealTimeApplication_NotConnectedOrMissingFile_IsRefused()
        {
            IPmMABXPlatform disconnected = Host.Platform();
            // Loading needs a connection.
            Assert.Throws<COMException>(() => disconnected.LoadRealtimeApplication(Host.ApplicationFile()));

            IPmMABXPlatform connected = Host.Connected();
            string missing = Path.Combine(Path.GetTempPath(), "missing.rtp");
            // The error for a missing file names its path, and neither the normal nor the flash
            // load leaves an application behind.
            Assert.Contains(missing, Assert.Throws<COMException>(() => connected.LoadRealtimeApplication(missing)).Message);
            Assert.Throws<COMException>(() => connected.LoadRealTimeApplicationToFlash(missing));
            Assert.Null(connected.RealTimeApplication);
        }

        [Fact]
        public void OnlineCalibration_StartsAndStops_WithAnApplicationRunning()
        {
            DS1401Platform platform = Host.Connected();
            List<string> events = RecordEvents(platform);
            IPmMABXPlatform automation = platform;

            // Without a loaded application calibration cannot start, while the proposed state
            // still reads Online. After a stop the proposed state reads Offline.
            Assert.False(automation.CanStartOnlineCalibration());
            Assert.Throws<COMException>(() => automation.StartOnlineCalibration());
            Assert.Equal(PlatformCalibrationState.Offline, automation.CalibrationState);
            Assert.Equal(PlatformProposedCalibrationState.Online, automation.ProposedCalibrationState);

            automation.LoadRealtimeApplication(Host.ApplicationFile());
            // Events raised by the load are dropped, so the list holds only calibration events.
            events.Clear();
            Assert.True(automation.CanStartOnlineCalibration());
            automation.StartOnlineCalibration();
            Assert.Equal(PlatformCalibrationState.Online, automation.CalibrationState);
            Assert.False(automation.CanStartOnlineCalibration());
            Assert.True(automation.CanStopOnlineCalibration());
            automation.StopOnlineCalibration();
            Assert.Equal(PlatformCalibrationState.Offline, automation.CalibrationState);
            Assert.Equal(PlatformProposedCalibrationState.Offline, automation.ProposedCalibrationState);
            // Stopping calibration a second time throws.
            Assert.Throws<COMException>(() => automation.StopOnlineCalibration());
            Assert.Equal(new[] { "calibration starting", "calibration started", "calibration stopped" }, events);
        }

        [Fact]
        public void OnlineCalibration_GoesOfflineWhenTheProcessorStops()
        {
            DS1401Platform platform = Host.Running(out string application);
            Assert.NotNull(platform.BoardDetails);
            platform.StartOnlineCalibration();

            ((IDeviceProperties)platform.PoInternalInterfaces).SetProperty("ProcessorStatus", "RTP_Stopped");

            // Writing RTP_Stopped to the board's ProcessorStatus value, as the board would report
            // a stopped processor, is enough to drop calibration to Offline without any automation
            // call.
            Assert.Equal(PlatformCalibrationState.Offline, platform.CalibrationState);
        }

        [Fact]
        public void Measurement_NeedsOnlineCalibration()
        {
            DS1401Platform platform = Host.Running(out string application);
            List<string> events = RecordEvents(platform);
            IPmMABXPlatform automation = platform;

            // With the application running but calibration offline, measurement cannot start. The
            // refused attempt still raises measurement starting, followed by measurement failed.
            Assert.False(automation.CanStartMeasurement());
            Assert.Throws<COMException>(() => automation.StartMeasurement());
            automation.StartOnlineCalibration();
            automation.StartMeasurement();
            Assert.Equal(MeasurementState.Running, automation.MeasurementState);
            Assert.True(automation.CanStopMeasurement());
            automation.StopMeasurement();
            Assert.Equal(MeasurementState.Stopped, automation.MeasurementState);
            Assert.Throws<COMException>(() => automation.StopMeasurement());
            // Measurement is started again and left running, so Disconnect has to end it. The
            // expected events show disconnect raising data lost, then measurement stopped, then
            // calibration stopped, and the state ends as Stopped.
            automation.StartMeasurement();
            automation.Disconnect();
            Assert.Equal(MeasurementState.Stopped, automation.MeasurementState);
            // The list falls into four groups: the refused start, the calibration start, one
            // complete measurement run, and the run ended by disconnect.
            Assert.Equal(new[]
            {
                "measurement starting", "measurement failed", "calibration starting", "calibration started",
                "measurement starting", "measurement started", "measurement stopped",
                "measurement starting", "measurement started", "measurement data lost", "measurement stopped", "calibration stopped"
            }, events);
        }

        [Fact]
        public void Flash_LoadsClearsAndUploads()
        {
            DS1401Platform platform = Host.Connected();
            List<string> events = RecordEvents(platform);
            IPmMABXPlatform automation = platform;
            IFlashSupportingPlatform flash = platform;
            string file = Host.ApplicationFile();
            string name = Path.GetFileNameWithoutExtension(file);

            // Before any flash load RTApplication is an empty string, not null.
            Assert.Equal("", flash.RTApplication);
            // A flash load raises only the loaded event with the in-flash marker. Unlike a normal
            // load, no started event follows.
            automation.LoadRealTimeApplicationToFlash(file);
            Assert.Equal(name, flash.RTApplication);
            Assert.Equal(new[] { "loaded " + name + " in flash" }, events);

            // The upload writes the flight recorder data to a file named from the platform's
            // UniqueName. The name is a relative path, so it resolves against the current
            // directory, and the test deletes the file after reading it.
            automation.UploadFlightRecorderData();
            string upload = platform.UniqueName + "_FlightRecorder.txt";
            Assert.Equal("t=0.00 s; engine_speed=0 rpm; t=0.01 s; engine_speed=812 rpm", File.ReadAllText(upload));
            File.Delete(upload);

            // Clearing only the flight recorder returns true and keeps both the application and
            // the nonvolatile data.
            Assert.True(flash.ClearFlash(FlashOption.ClearFlightRecorderData));
            Assert.Equal(name, flash.RTApplication);
            Assert.Equal("", BoardValue(platform, "FlightRecorderData"));
            Assert.Equal("calibration_page=2", BoardValue(platform, "NonvolatileData"));
            // ClearAll empties the application and the nonvolatile data as well; its return value
            // is not checked.
            flash.ClearFlash(FlashOption.ClearAll);
            Assert.Equal("", flash.RTApplication);
            Assert.Equal("", BoardValue(platform, "NonvolatileData"));
            // Options is expected to equal all four flags combined, ClearAll included.
            Assert.Equal(FlashOption.ClearApplicationMemory | FlashOption.ClearFlightRecorderData | FlashOption.ClearNonvolatileMemory | FlashOption.ClearAll, flash.Options);
        }

        [Fact]
        public void Flash_FromAutomation_ClearsEachArea_WhenConnected()
        {
            DS1401Platform platform = Host.Platform();
            IPmMABXPlatform automation = platform;
            // Clearing and uploading both need a connection.
            Assert.Throws<COMException>(() => automation.ClearNonvolatileData());
            Assert.Throws<COMException>(() => automation.UploadFlightRecorderData());
            automation.Connect();

            // Each automation clear touches only its own area: clearing nonvolatile data leaves
            // the flight recorder data in place.
            automation.ClearNonvolatileData();
            Assert.Equal("", BoardValue(platform, "NonvolatileData"));
            Assert.NotEqual("", BoardValue(platform, "FlightRecorderData"));
            automation.ClearFlightRecorderMemory();
            Assert.Equal("", BoardValue(platform, "FlightRecorderData"));
            automation.LoadRealTimeApplicationToFlash(Host.ApplicationFile());
            automation.ClearFlashApplicationMemory();
            // After clearing application memory, the board value holds this text rather than an
            // empty string. After ClearCompleteFlash, RTApplication reads empty.
            Assert.Equal("No Application loaded.", BoardValue(platform, "ApplicationInFlash"));
            automation.LoadRealTimeApplicationToFlash(Host.ApplicationFile());
            automation.ClearCompleteFlash();
            Assert.Equal("", platform.RTApplication);
        }

        /// <summary>
        /// The bool returned by GetDevicePropertyValue is ignored; callers compare only the out
        /// value.
        /// </summary>
        private static object BoardValue(DS1401Platform platform, string name)
        {
            platform.GetDevicePropertyValue(name, out object value);
            return value;
        }
    }
}
