/*
 * Checks how the DS1401 platform turns board values into typed automation values and grid texts:
 * memory sizes, board details, IO module and IO platform data, inventory strings and the IP
 * address. Each test builds a board through Host with some values replaced or left out. It then
 * reads through the automation interfaces, where a missing or unreadable value throws
 * COMException, and through the grid classes, where such a value shows as "-". WriteBoardValue
 * changes a value on a connected board, so tests can check which PropertyChanged notifications the
 * grid objects raise in response.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects;
using Xunit;

namespace DS1401.Tests
{
    /// <summary>
    /// Memory, board details, IO module, IO platforms, inventory and IP address.
    /// </summary>
    public class BoardInformationTests
    {
        /// <summary>
        /// Writes through PoInternalInterfaces as IDeviceProperties rather than through automation,
        /// so the change arrives from the board side.
        /// </summary>
        private static void WriteBoardValue(DS1401Platform platform, string name, object value)
        {
            ((IDeviceProperties)platform.PoInternalInterfaces).SetProperty(name, value);
        }

        [Fact]
        public void MemoryInfo_GivesBytes_AndItsGridTexts()
        {
            // Sizes are given as a number and a unit. 1 GByte is expected as 1024*1024*1024 =
            // 1073741824 bytes and 512 KByte as 524288, while the grid shows the board's text
            // unchanged.
            DS1401Platform platform = Host.Connected("GlobalRAMSize=1 GByte", "LocalRAMSize=512 KByte", "FlashEPROMSize=-");
            IPmMABXMemoryInfo memory = ((IPmMABXPlatform)platform).MemoryInfo;
            MABXMemoryInfo grid = (MABXMemoryInfo)memory;

            Assert.Equal(1024 * 1024 * 1024, memory.GlobalRAMSize);
            Assert.Equal(512 * 1024, memory.LocalRAMSize);
            Assert.Equal("-", grid.FlashEpromSizeInternal);
            Assert.Equal("512 KByte", grid.LocalRamSizeInternal);

            List<string> refreshed = new List<string>();
            grid.PropertyChanged += (sender, e) => refreshed.Add(e.PropertyName);
            // One board write refreshes all three memory grid texts, in this fixed order, not only
            // the changed one. The new 4 MByte reads as 4194304 bytes.
            WriteBoardValue(platform, "FlashEPROMSize", "4 MByte");
            Assert.Equal(4 * 1024 * 1024, memory.FlashEPROMSize);
            Assert.Equal(new[] { "FlashEpromSizeInternal", "GlobalRamSizeInternal", "LocalRamSizeInternal" }, refreshed);
        }

        [Fact]
        public void MemoryInfo_DisconnectedOrUnreadable_Throws()
        {
            IPmMABXMemoryInfo disconnected = ((IPmMABXPlatform)Host.Platform()).MemoryInfo;
            // A disconnected platform refuses the read with its own message.
            Assert.Equal("The property cannot be read while the platform is disconnected.", Assert.Throws<COMException>(() => disconnected.FlashEPROMSize).Message);

            // An unknown unit, a non-numeric size and a left-out value each throw, while the grid
            // shows "-" for the left-out one.
            IPmMABXMemoryInfo memory = ((IPmMABXPlatform)Host.Connected("FlashEPROMSize=16 Bogus", "GlobalRAMSize=many MByte", "LocalRAMSize")).MemoryInfo;
            Assert.Equal("Unable to read the memory configuration.", Assert.Throws<COMException>(() => memory.FlashEPROMSize).Message);
            Assert.Throws<COMException>(() => memory.GlobalRAMSize);
            Assert.Throws<COMException>(() => memory.LocalRAMSize);
            Assert.Equal("-", ((MABXMemoryInfo)memory).LocalRamSizeInternal);

            // Both sizes exceed int.MaxValue (2147483647): 2 GByte is 2147483648 bytes and 3000
            // MByte is 3145728000. The test expects both reads to throw.
            IPmMABXMemoryInfo tooLarge = ((IPmMABXPlatform)Host.Connected("GlobalRAMSize=2 GByte", "FlashEPROMSize=3000 MByte")).MemoryInfo;
            Assert.Throws<COMException>(() => tooLarge.GlobalRAMSize);
            Assert.Throws<COMException>(() => tooLarge.FlashEPROMSize);
        }

        [Fact]
        public void BoardDetails_GiveTypedValues_GridTexts_AndRefreshes()
        {
            DS1401Platform platform = Host.Connected("BoardVersion=-");
            IPmMABXBoardDetails details = ((IPmMABXPlatform)platform).BoardDetails;
            MABXBoardDetails grid = (MABXBoardDetails)details;

            // The expected numbers are the values board.txt supplies, with only BoardVersion
            // replaced.
            Assert.Equal(36.25, details.BoardTemperature);
            Assert.Equal(3.02, details.BatteryVoltage);
            Assert.Equal(41.5, details.ProcessorTemperature);
            Assert.Equal(0, details.PortAddress);
            Assert.Equal("PPC750GL", details.ProcessorType);
            Assert.Equal(ProcessorState.NoApplication, details.ProcessorState);
            Assert.Equal(900, details.ProcessorFrequency);
            Assert.Equal(584211, details.SerialNumber);
            Assert.Equal(100, details.BusFrequency);
            // A board value of "-" reaches the grid as "-", and the runtime counter shows the
            // board's text exactly as given.
            Assert.Equal("-", grid.BoardVersionInternal);
            Assert.Equal("36.25", grid.BoardTemperatureInternal);
            Assert.Equal("12:34", grid.RuntimeCounterInternal);

            List<string> refreshed = new List<string>();
            grid.PropertyChanged += (sender, e) => refreshed.Add(e.PropertyName);
            // Each write refreshes only the matching grid text, unlike memory info, which
            // refreshes all of its texts at once.
            foreach (string name in new[] { "ProcessorTemperature", "BoardTemperature", "BatteryVoltage", "RuntimeCounter" })
                WriteBoardValue(platform, name, "0");
            Assert.Equal(new[] { "ProcessorTemperatureInternal", "BoardTemperatureInternal", "BatteryVoltageInternal", "RuntimeCounterInternal" }, refreshed);
            // After the runtime counter is written as "0", the grid shows "-".
            Assert.Equal("-", grid.RuntimeCounterInternal);
        }

        [Fact]
        public void BoardDetails_WithoutAValue_ThrowToAutomation()
        {
            IPmMABXBoardDetails details = ((IPmMABXPlatform)Host.Connected("BoardTemperature", "SerialNumber")).BoardDetails;

            // With these values left out, automation reads throw, while the grid still answers
            // "-".
            Assert.Throws<COMException>(() => details.BoardTemperature);
            Assert.Throws<COMException>(() => details.SerialNumber);
            Assert.Equal("-", ((MABXBoardDetails)details).BoardTemperatureInternal);
        }

        [Fact]
        public void IOModuleInfo_GivesItsTexts_AndRefreshesOnBoardChanges()
        {
            // IOBoardrevision is set to "-" and IOBoardseries is left out; both show as "-".
            DS1401Platform platform = Host.Connected("IOBoardrevision=-", "IOBoardseries");
            MABXIOModuleInfo module = platform.IOModuleInfo;

            Assert.Equal("DS1511", module.IOBoardTypeInternal);
            Assert.Equal("-", module.IOBoardrevisionInternal);
            Assert.Equal("-", module.IOBoardseriesInternal);

            List<string> refreshed = new List<string>();
            module.PropertyChanged += (sender, e) => refreshed.Add(e.PropertyName);
            // Changing one IO value refreshes all three IO texts.
            WriteBoardValue(platform, "IOBoardseries", "9001");
            Assert.Equal(new[] { "IOBoardTypeInternal", "IOBoardrevisionInternal", "IOBoardseriesInternal" }, refreshed);
            Assert.Equal("9001", module.IOBoardseriesInternal);

            // An integer instead of a text shows as "-" in the grid. Inside an
            // AutomationFlag(true) scope, however, the same read throws InvalidCastException.
            WriteBoardValue(platform, "IOBoardType", 1511);
            Assert.Equal("-", module.IOBoardTypeInternal);
            using (new AutomationFlag(true))
            {
                Assert.Throws<InvalidCastException>(() => module.IOBoardTypeInternal);
            }
        }

        [Fact]
        public void IOPlatforms_FindTheBoardsIOPlatform()
        {
            IPmIOPlatforms platforms = ((IPmMABXPlatform)Host.Connected()).IOPlatforms;

            // The board has one IO platform. Looking it up by its board type as the name and by
            // index 0 gives the same object, and enumeration yields only that one.
            Assert.Equal(1, platforms.Count);
            MABXIOPlatform byName = (MABXIOPlatform)platforms.Item("DS1511");
            Assert.Same(byName, platforms.Item(0));
            Assert.Equal("2", byName.BoardRevision);
            Assert.Equal(7721, byName.SerialNumber);
            Assert.Equal(IOPlatformType.UseLocalModules, byName.Type);
            Assert.True(platforms.Contains("DS1511"));
            Assert.False(platforms.Contains("DS1512"));
            List<object> enumerated = new List<object>();
            foreach (object platform in platforms)
                enumerated.Add(platform);
            Assert.Equal(new object[] { byName }, enumerated);
        }

        [Fact]
        public void IOPlatforms_UnknownItemsOrMissingBoardValues_Throw()
        {
            IPmIOPlatforms platforms = ((IPmMABXPlatform)Host.Connected()).IOPlatforms;

            // An unknown name, an index past the end and a non-integer index all throw
            // ArgumentException; the name case carries an index-out-of-range message.
            Assert.Equal("The index is out of range.", Assert.Throws<ArgumentException>(() => platforms.Item("DS1512")).Message);
            Assert.Throws<ArgumentException>(() => platforms.Item(1));
            Assert.Throws<ArgumentException>(() => platforms.Item(1.5));
            // With IOBoardrevision left out, reading IOPlatforms itself throws.
            Assert.Throws<COMException>(() => ((IPmMABXPlatform)Host.Connected("IOBoardrevision")).IOPlatforms);
        }

        [Fact]
        public void InventoryInformation_AnswersFromTheVersionStream()
        {
            // Inventory answers without a connection.
            IPmInventoryInformation inventory = ((IPmMABXPlatform)Host.Platform()).InventoryInformation;

            Assert.Equal("3.4.1", inventory.ModuleVersion);
            Assert.Contains("<Version Name=\"BoardVersion\">DS1401-03</Version>", inventory.XMLInventoryInformation);

            // With ModuleVersion and BoardVersion left out, both answers fall back to "---", not
            // the "-" the grid texts use.
            IPmInventoryInformation none = ((IPmMABXPlatform)Host.Platform("ModuleVersion", "BoardVersion")).InventoryInformation;
            Assert.Equal("---", none.ModuleVersion);
            Assert.Equal("---", none.XMLInventoryInformation);
        }

        [Fact]
        public void PlatformInformation_GivesTheIPAddress_AndLeavesTheRestToTheBase()
        {
            // The IP address comes from the MABXII_IPAddress board value without a connection.
            // Other identifiers such as UniqueName still give their usual value, and a left-out
            // address gives an empty string.
            DS1401Platform platform = Host.Platform("MABXII_IPAddress=10.20.30.40");

            Assert.Equal("10.20.30.40", platform.GetPlatformInformation(DS1401PlatformInformationIdentifiers.IPAddress));
            Assert.Equal(platform.UniqueName, platform.GetPlatformInformation(PlatformInformation.UniqueName));
            Assert.Equal("", Host.Platform("MABXII_IPAddress").MABXIPAddress);
        }
    }
}
