/*
 * Tests the platform's host-facing surfaces: the wizard pages offered for device configuration,
 * menu entry state and handling through IMenuEntryCallback, the variable descriptions reported
 * after a realtime application is loaded, and automation calls made from a thread other than the
 * one that created the platform. Every test starts from a platform obtained through Host. The
 * grid-facing checks read properties through TypeDescriptor, which is how a property grid sees
 * them. The cross-thread test creates its objects inside OwnerThread.Run and then checks that the
 * change notifications raised by calls from the test thread came from the owner thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation;
using torneTec.PlatformObjects;
using Xunit;

namespace DS1401.Tests
{
    /// <summary>
    /// Wizard pages, menu entries, variable descriptions and automation from another thread.
    /// </summary>
    public class HostTests
    {
        [Fact]
        public void WizardPages_ShowTheAssignmentAndTheConfiguration_WithResourceTexts()
        {
            DS1401Platform platform = Host.Platform();

            // Device configuration with 0 as the second argument is expected to give exactly two
            // pages in a fixed order: the platform's own Assignment object first, then a
            // DS1401PlatformConfigure.
            object[] pages = platform.ProvideWizardPages(WizardPurpose.DeviceConfiguration, 0);

            Assert.Same(platform.Assignment, pages[0]);
            DS1401PlatformConfigure configure = Assert.IsType<DS1401PlatformConfigure>(pages[1]);
            // Filtering on BrowsableAttribute.Yes keeps only grid-visible properties, so the
            // display name, description and category checked below are the resource texts a user
            // sees, not the property names.
            PropertyDescriptorCollection grid = TypeDescriptor.GetProperties(configure, new Attribute[] { BrowsableAttribute.Yes });
            PropertyDescriptor type = grid["TypeInternal"];
            Assert.Equal("Platform Type", type.DisplayName);
            Assert.Equal("The platform's type.", type.Description);
            Assert.Equal("Common", type.Category);
            // TypeInternal reads back as the string "DS1401" rather than the PlatformType enum
            // value.
            Assert.Equal("DS1401", type.GetValue(configure));
            Assert.Equal("Name", grid["UniqueName"].DisplayName);
            Assert.Equal(platform.UniqueName, grid["UniqueName"].GetValue(configure));
            Assert.Equal("Net Client", TypeDescriptor.GetProperties(pages[0])["NetClientInternal"].DisplayName);
            // Any purpose other than device configuration, here the cast value 1, gives null
            // rather than an empty array.
            Assert.Null(platform.ProvideWizardPages((WizardPurpose)1, 0));
        }

        [Fact]
        public void MenuEntries_RunThePlatformsOperations_WhenEnabled()
        {
            DS1401Platform platform = Host.Platform();
            // The platform is both the callback and the object passed in, and UniqueName
            // identifies which entry owner is asked.
            IMenuEntryCallback menu = platform;
            object ran = null, unused = null;

            // GetMenuEntryState takes the entry by ref and writes back either the same entry,
            // meaning enabled, or Disabled; on a fresh disconnected platform Disconnect comes back
            // Disabled.
            int disconnect = (int)PlatformMenuEntry.Disconnect;
            menu.GetMenuEntryState(platform, platform.UniqueName, ref disconnect);
            Assert.Equal((int)PlatformMenuEntry.Disabled, disconnect);
            // HandleMenuEntry reports through its first ref argument whether the entry ran; a
            // disabled entry gives false. The other outputs are not checked, so one variable
            // serves for all three.
            menu.HandleMenuEntry(platform, platform.UniqueName, (int)PlatformMenuEntry.Disconnect, 0, ref ran, ref unused, ref unused, ref unused);
            Assert.Equal(false, ran);

            int connect = (int)PlatformMenuEntry.Connect;
            menu.GetMenuEntryState(platform, platform.UniqueName, ref connect);
            Assert.Equal((int)PlatformMenuEntry.Connect, connect);
            // Connect stays enabled while disconnected, and handling it sets ran to true and
            // actually connects the platform.
            menu.HandleMenuEntry(platform, platform.UniqueName, connect, 0, ref ran, ref unused, ref unused, ref unused);
            Assert.Equal(true, ran);
            Assert.Equal(ConnectionState.Connected, platform.ConnectionState);

            // StopRTP is still reported Disabled after connecting in this setup, where no
            // application has been loaded.
            int stop = (int)PlatformMenuEntry.StopRTP;
            menu.GetMenuEntryState(platform, platform.UniqueName, ref stop);
            Assert.Equal((int)PlatformMenuEntry.Disabled, stop);
        }

        [Fact]
        public void VariableDescriptions_AreTheLoadedApplicationsFile()
        {
            // The experiment name is set before connecting and is later expected back from the
            // configure object's ExperimentName.
            Experiment.Name = "Bench experiment";
            DS1401Platform platform = Host.Connected();
            IPmMABXPlatform automation = platform;
            DS1401PlatformConfigure configure = new DS1401PlatformConfigure(platform);
            // Before any load the descriptions are an empty array, the active one is null, and the
            // grid shows "-" as its placeholder.
            Assert.Empty((string[])automation.VariableDescriptions);
            Assert.Null(automation.ActiveVariableDescription);
            Assert.Equal("-", configure.ActiveVariableDescriptionInternal);

            string file = Host.ApplicationFile();
            automation.LoadRealtimeApplication(file);

            // After one load the full file path is the only description and the active one, while
            // the platform's grid property shows just the file name.
            Assert.Equal(new[] { file }, (string[])automation.VariableDescriptions);
            Assert.Equal(file, automation.ActiveVariableDescription);
            Assert.Equal(System.IO.Path.GetFileName(file), platform.ActiveVariableDescriptionInternal);
            Assert.Equal("Bench experiment", configure.ExperimentName);
        }

        [Fact]
        public void Automation_FromAnotherThread_RunsOnTheOwnersThread()
        {
            using (OwnerThread owner = new OwnerThread())
            {
                // The platform and the register info are created inside owner.Run so they belong
                // to the owner thread; every later call without Run comes from the test thread.
                DS1401Platform platform = owner.Run(() => Host.Platform("BoardTemperature"));
                IPmMABXPlatform automation = platform;
                List<int> writers = new List<int>();
                // Records the thread that raises each PropertyChanged; the final assertion needs
                // every entry to be the owner's thread, even though the setters below run on the
                // test thread.
                platform.PropertyChanged += (sender, e) => writers.Add(Thread.CurrentThread.ManagedThreadId);
                MABXRegisterInfo registerInfo = owner.Run(() => new MABXRegisterInfo());

                // Confirms that Run executes its delegate on the owner thread, which the last
                // assertion relies on.
                Assert.Equal(owner.ThreadId, owner.Run(() => Thread.CurrentThread.ManagedThreadId));
                Assert.NotNull(automation.BoardDetails);
                ((IPmMABXRegisterInfo)registerInfo).NetClient = "10.0.0.3";
                Assert.Equal("10.0.0.3", ((IPmMABXRegisterInfo)registerInfo).NetClient);
                // The register info reports MABX_1401 as its type, although the platform itself is
                // a DS1401.
                Assert.Equal(PlatformType.MABX_1401, ((IPmMABXRegisterInfo)registerInfo).Type);
                // Register is called on the owner thread, and the address set from the test thread
                // is then read back through the automation interface.
                owner.Run(() => { ((IPlatformRegister)platform).Register(registerInfo); return true; });
                Assert.Equal("10.0.0.3", automation.NetClient);

                IPmMABXAssignment assignment = automation.Assignment;
                assignment.BoardName = "Bench 3";
                assignment.Mode = AssignmentMode.BoardName;
                Assert.Equal("Bench 3", assignment.BoardName);
                Assert.True(assignment.SupportsAssignmentMode(AssignmentMode.BoardName));
                IPmMABXGeneralSettings settings = automation.GeneralSettings;
                settings.StartOnlineCalibrationBehavior = OnlineCalibrationBehavior.DownloadHostValues;
                Assert.Equal(OnlineCalibrationBehavior.DownloadHostValues, settings.StartOnlineCalibrationBehavior);
                Assert.True(settings.SupportsResumeOnlineCalibrationBehavior(OnlineCalibrationBehavior.KeepDeviceValues));
                automation.Connect();
                // After Connect the memory and board details give fixed values: 16 * 1024 * 1024 =
                // 16,777,216 bytes of flash and serial number 584211.
                Assert.Equal(16 * 1024 * 1024, automation.MemoryInfo.FlashEPROMSize);
                Assert.Equal(584211, automation.BoardDetails.SerialNumber);
                automation.LoadRealtimeApplication(Host.ApplicationFile());

                // With this platform's "BoardTemperature" argument, reading the temperature
                // through automation throws a COMException, while the grid's internal property
                // shows "-" instead of throwing.
                Assert.Throws<COMException>(() => automation.BoardDetails.BoardTemperature);
                Assert.Equal("-", ((MABXBoardDetails)automation.BoardDetails).BoardTemperatureInternal);
                // NotEmpty guards Assert.All, which would pass on an empty list without checking
                // anything.
                Assert.NotEmpty(writers);
                Assert.All(writers, writer => Assert.Equal(owner.ThreadId, writer));
            }
        }

        [Fact]
        public void NetClient_WithoutABoardValue_ThrowsToAutomation_AndGivesTheGridItsDefault()
        {
            DS1401Platform platform = Host.Platform("NetworkClient");
            platform.ConnectionType = InterfaceConnectionType.ConnectNetwork;

            Assert.Throws<COMException>(() => ((IPmMABXPlatform)platform).NetClient);
            Assert.Equal("127.0.0.1", platform.NetClient);
        }
    }
}
