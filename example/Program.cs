/*
 * The host's part: loads the DS1401 platform, registers its board, assigns and connects it, reads its
 * board information, runs its application, calibration, measurement and flash operations, shows its
 * configuration wizard as a property grid and runs a menu command.
 * Usage: Example <net-client> <application-file> [assignment-mode] [board-name] [serial-number]
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation;
using torneTec.PlatformObjects;
using torneTec.PlatformObjects.PlatformInterfaces;

// Both the net client and the application file are required; the process exits with 2 for a usage
// error, 1 when connecting or loading is refused, and 0 after the full run.
if (args.Length < 2)
{
    Console.Error.WriteLine("usage: Example <net-client> <application-file> [assignment-mode] [board-name] [serial-number]");
    return 2;
}

// Start: the host creates the platform and registers its board.
Experiment.Name = "ExampleExperiment";
// The same object is used through several interfaces below. The implicit conversions compile only
// because the class implements those interfaces, while the cast to IPlatformRegister is checked at
// run time.
DS1401Platform platform = new DS1401Platform();
IPmMABXPlatform automation = platform;
// Handlers are attached before registering and connecting, so events raised by any later step are
// printed.
platform.PlatformConnected += (s, e) => Console.WriteLine("event: connected");
platform.PlatformDisconnected += (s, e) => Console.WriteLine("event: disconnected");
platform.RealTimeApplicationLoaded += (s, e) => Console.WriteLine($"event: application loaded {e.Name} (in flash: {e.InFlash})");
platform.RealTimeApplicationStarted += (s, e) => Console.WriteLine($"event: application started {e.Name}");
platform.RealTimeApplicationStopped += (s, e) => Console.WriteLine($"event: application stopped {e.Name}");
platform.PlatformOnlineCalibrationStarted += (s, e) => Console.WriteLine("event: online calibration started");
platform.PlatformOnlineCalibrationStopped += (s, e) => Console.WriteLine("event: online calibration stopped");
platform.PlatformMeasurementStarted += (s, e) => Console.WriteLine("event: measurement started");
platform.PlatformMeasurementStopped += (s, e) => Console.WriteLine("event: measurement stopped");

// The register info takes the net client from args[0] before Register is called.
MABXRegisterInfo registerInfo = new MABXRegisterInfo();
((IPmMABXRegisterInfo)registerInfo).NetClient = args[0];
((IPlatformRegister)platform).Register(registerInfo);
Console.WriteLine($"Name: {automation.Name}, DisplayName: {automation.DisplayName}, UniqueName: {automation.UniqueName}");
Console.WriteLine($"Type: {automation.Type}, TypeInternal: {platform.TypeInternal}, Capabilities: {automation.Capabilities}, IsAssignable: {automation.IsAssignable}");
Console.WriteLine($"ConnectionType: {automation.ConnectionType}, NetClient: {automation.NetClient}");

// Assignment and general settings, as the host's configuration sets them.
IPmMABXAssignment assignment = automation.Assignment;
assignment.ConnectionType = InterfaceConnectionType.ConnectNetwork;
assignment.NetClient = args[0];
// Optional arguments are parsed by position, and missing ones fall back to 0 or an empty name. For
// example, "Example host app.x 1 myboard" gives Mode 1, BoardName "myboard" and SerialNumber 0. A
// non-numeric mode or serial number makes int.Parse throw a FormatException that nothing catches.
assignment.Mode = (AssignmentMode)(args.Length > 2 ? int.Parse(args[2]) : 0);
assignment.BoardName = args.Length > 3 ? args[3] : "";
assignment.SerialNumber = args.Length > 4 ? int.Parse(args[4]) : 0;
Console.WriteLine($"Assignment: Mode {assignment.Mode}, BoardName '{assignment.BoardName}', SerialNumber {assignment.SerialNumber}, NetClient {assignment.NetClient}, ConnectionType {assignment.ConnectionType}");
IPmMABXGeneralSettings settings = automation.GeneralSettings;
settings.AutomaticReconnectBehavior = AutomaticReconnectBehavior.Reconnect;
Console.WriteLine($"GeneralSettings: DisplayStatusInformation {settings.DisplayStatusInformation}, StartOnlineCalibrationBehavior {settings.StartOnlineCalibrationBehavior}, ResumeOnlineCalibrationBehavior {settings.ResumeOnlineCalibrationBehavior}, AutomaticReconnectBehavior {settings.AutomaticReconnectBehavior}");

// Connect through the host's menu: an incomplete assignment is shown as a message and refused.
IMenuEntryCallback menu = platform;
// ran receives the command's result. One variable, unused, is passed for all three remaining ref
// parameters, and its value is never read.
object ran = null, unused = null;
try
{
    // The Connect entry is addressed by the platform's unique name. A COMException from the
    // command ends the program with exit code 1.
    menu.HandleMenuEntry(platform, automation.UniqueName, (int)PlatformMenuEntry.Connect, 0, ref ran, ref unused, ref unused, ref unused);
}
catch (COMException ex)
{
    Console.WriteLine($"Connection refused: {ex.Message}");
    return 1;
}
Console.WriteLine($"ConnectionState: {automation.ConnectionState}, PlugState: {automation.PlugState}");

// Board information.
IPmMABXMemoryInfo memory = automation.MemoryInfo;
// If reading the sizes throws a COMException, the values are read from the concrete grid class
// instead. The cast there throws an InvalidCastException if the object is of another type.
try
{
    Console.WriteLine($"Memory: flash {memory.FlashEPROMSize} bytes, global RAM {memory.GlobalRAMSize} bytes, local RAM {memory.LocalRAMSize} bytes");
}
catch (COMException ex)
{
    MABXMemoryInfo grid = (MABXMemoryInfo)memory;
    Console.WriteLine($"Memory: {ex.Message} The grid shows flash {grid.FlashEpromSizeInternal}, global RAM {grid.GlobalRamSizeInternal}, local RAM {grid.LocalRamSizeInternal}");
}
IPmMABXBoardDetails details = automation.BoardDetails;
Console.WriteLine($"Board: version {details.BoardVersion}, serial {details.SerialNumber}, processor {details.ProcessorType} at {details.ProcessorFrequency} MHz, bus {details.BusFrequency} MHz, port {details.PortAddress}");
// The runtime counter is read only through the concrete MABXBoardDetails class, which is why the
// interface is cast here.
Console.WriteLine($"Board: processor {details.ProcessorTemperature} C, board {details.BoardTemperature} C, battery {details.BatteryVoltage} V, runtime {((MABXBoardDetails)details).RuntimeCounterInternal} h");
MABXIOModuleInfo ioModule = platform.IOModuleInfo;
// The handler is attached before UpdateGUI so that the change notifications it raises are printed.
ioModule.PropertyChanged += (s, e) => Console.WriteLine($"grid refresh: {e.PropertyName}");
ioModule.UpdateGUI();
Console.WriteLine($"IO module: type {ioModule.IOBoardTypeInternal}, revision {ioModule.IOBoardrevisionInternal}, serial {ioModule.IOBoardseriesInternal}");
IPmIOPlatforms ioPlatforms = automation.IOPlatforms;
// The explicit element type casts each item to MABXIOPlatform, and each line repeats the
// collection's Count.
foreach (MABXIOPlatform ioPlatform in ioPlatforms)
    Console.WriteLine($"IO platforms ({ioPlatforms.Count}): {ioPlatform.Name}, revision {ioPlatform.BoardRevision}, serial {ioPlatform.SerialNumber}");
Console.WriteLine($"Inventory: module version {automation.InventoryInformation.ModuleVersion}");
// DS1401PlatformInformationIdentifiers.IPAddress is a DS1401-specific identifier, passed through
// the framework's PlatformInformation type.
Console.WriteLine($"IP address: {platform.GetPlatformInformation(DS1401PlatformInformationIdentifiers.IPAddress)}");

// Real-time application, calibration, measurement and flash.
try
{
    // The application path is args[1]. A COMException ends the program with exit code 1, before
    // any calibration or measurement starts.
    automation.LoadRealtimeApplication(args[1]);
}
catch (COMException ex)
{
    Console.WriteLine($"Loading refused: {ex.Message}");
    return 1;
}
IPmRealTimeApplication application = automation.RealTimeApplication;
Console.WriteLine($"RealTimeApplication: {application.Name}, {application.FullPath}, built {application.BuildDateTime:yyyy-MM-dd HH:mm}");
// VariableDescriptions is typed as object and cast to string[]. Any other runtime type throws an
// InvalidCastException.
Console.WriteLine($"Experiment: {platform.ExperimentName}, variable descriptions: {string.Join(", ", (string[])automation.VariableDescriptions)}");
// Calibration is started before measurement and stopped after it, in reverse order. None of the
// Can... checks are called first, and exceptions here are not caught.
automation.StartOnlineCalibration();
automation.StartMeasurement();
Console.WriteLine($"CalibrationState: {automation.CalibrationState}, MeasurementState: {automation.MeasurementState}");
automation.StopMeasurement();
automation.StopOnlineCalibration();
// The same application file is written to flash, and RTApplication is printed before and after the
// application memory is cleared so the effect of ClearFlash can be compared.
automation.LoadRealTimeApplicationToFlash(args[1]);
IFlashSupportingPlatform flash = platform;
Console.WriteLine($"RTApplication: '{flash.RTApplication}'");
flash.ClearFlash(FlashOption.ClearApplicationMemory);
Console.WriteLine($"RTApplication after clearing: '{flash.RTApplication}'");
automation.UploadFlightRecorderData();
// The file name is built from the unique name, so a name "X" gives "X_FlightRecorder.txt",
// resolved against the current directory. A missing file throws an exception that nothing catches.
Console.WriteLine($"Flight recorder: {File.ReadAllText(automation.UniqueName + "_FlightRecorder.txt")}");
automation.StopRTP();

// Configuration wizard, as a property grid shows it.
foreach (object page in platform.ProvideWizardPages(WizardPurpose.DeviceConfiguration, 0))
{
    Console.WriteLine($"Wizard page {page.GetType().Name}:");
    // Filtering with BrowsableAttribute.Yes leaves out properties marked [Browsable(false)], as a
    // property grid does. Category falls back to "Misc" and DisplayName to the property name when
    // no attribute sets them.
    foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(page, new Attribute[] { BrowsableAttribute.Yes }))
        Console.WriteLine($"  [{property.Category}] {property.DisplayName} = {property.GetValue(page)}");
}

// A menu command, run when its entry is enabled.
int menuId = (int)PlatformMenuEntry.Disconnect;
// menuId is passed by reference, so HandleMenuEntry gets whatever value GetMenuEntryState leaves
// in it, not necessarily the Disconnect id.
menu.GetMenuEntryState(platform, automation.UniqueName, ref menuId);
menu.HandleMenuEntry(platform, automation.UniqueName, menuId, 0, ref ran, ref unused, ref unused, ref unused);
// ran still holds the Connect command's value if this call stores nothing in it.
Console.WriteLine($"Menu Disconnect ran: {ran}, ConnectionState: {automation.ConnectionState}");
return 0;
