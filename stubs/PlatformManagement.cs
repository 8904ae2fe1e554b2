/*
 * Stand-in for the framework's platform management definitions (torneTec.PlatformBase): the enums,
 * interfaces and identifiers that a platform object and its host share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformManagement.Automation
{
    public enum InterfaceConnectionType
    {
        ConnectDirect = 0,
        ConnectNetwork = 1,
        NetConnection = ConnectNetwork,
        TCP = ConnectNetwork
    }

    public enum PlatformType
    {
        DS1401,
        MABX_1401
    }

    public enum ConnectionState
    {
        Disconnected = 0,
        ConnectionStateDisconnected = Disconnected,
        Connected = 1
    }

    public enum PlugState
    {
        Unplugged,
        Plugged
    }

    public enum ProcessorState
    {
        NoApplication,
        RTP_Loaded,
        RTP_Stopped
    }

    public enum AssignmentMode
    {
        Automatic,
        BoardName,
        SerialNumber
    }

    public enum OnlineCalibrationBehavior
    {
        KeepDeviceValues,
        DownloadHostValues
    }

    public enum AutomaticReconnectBehavior
    {
        Off,
        Reconnect
    }

    public enum IOPlatformType
    {
        UseLocalModules
    }

    [Flags]
    public enum Capabilities
    {
        None = 0,
        OnlineCalibration = 1,
        Measurement = 2,
        Flash = 4
    }

    public enum PlatformCalibrationState
    {
        Offline,
        Online
    }

    public enum PlatformProposedCalibrationState
    {
        Offline,
        Online
    }

    public enum MeasurementState
    {
        Stopped,
        Running
    }

    public interface IPmRealTimeApplication
    {
        string Name { get; }

        string FullPath { get; }

        DateTime BuildDateTime { get; }
    }

    public interface IPmInventoryInformation
    {
        string ModuleVersion { get; }

        string XMLInventoryInformation { get; }
    }

    public interface IPmIOPlatform
    {
        string Name { get; }
    }

    public interface IPmIOPlatforms
    {
        int Count { get; }

        IEnumerator GetEnumerator();

        object Item(object Index);

        bool Contains(string ioPlatformName);
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement
{
    public interface IPlatformRegisterInfo
    {
        string SerialNumber { get; }

        string BoardName { get; }

        int PortAddress { get; }

        string IPAddress { get; }

        InterfaceConnectionType ConnectionType { get; }

        IDictionary<string, object> Configuration { get; }
    }

    public interface IPlatformRegister
    {
        void Register(IPlatformRegisterInfo registerInfo);
    }

    public interface IPlatformCalibration
    {
    }

    public interface IPlatformMeasurement
    {
    }

    public interface IPlatformInformation
    {
        object GetPlatformInformation(PlatformInformation poInformation);
    }

    public interface IRTPEvents
    {
    }

    public interface IConnectionEvents
    {
    }

    public interface ICalibrationEvents
    {
    }

    public interface IMeasurementEvents
    {
    }

    /// <summary>
    /// Tells which real-time application an event is about.
    /// </summary>
    public class RTPEventArgs : EventArgs
    {
        public RTPEventArgs(string name, string path, object date, bool inFlash)
        {
            Name = name;
            Path = path;
            Date = date;
            InFlash = inFlash;
        }

        public string Name { get; }

        public string Path { get; }

        public object Date { get; }

        public bool InFlash { get; }
    }

    /// <summary>
    /// Identifiers of the information a platform gives; platforms add their own above these.
    /// </summary>
    public enum PlatformInformation
    {
        UniqueName,
        DisplayName
    }

    /// <summary>
    /// Identifiers of the platform values; <c>SetProperty</c> writes the device value of the same name.
    /// </summary>
    public enum PlatformProperty
    {
        Processor,
        AssignmentMode,
        AssignmentInterfaceConnection,
        AssignmentNetClient,
        AssignmentPortAddress,
        AssignmentBoardName,
        AssignmentSerialNumber
    }

    public static class PlatformPropertyIdentifiers
    {
        public const PlatformProperty Processor = PlatformProperty.Processor;

        public const PlatformProperty AssignmentMode = PlatformProperty.AssignmentMode;
    }

    public static class PlatformManagementSettings
    {
        public const string SettingRecentMABXIINetClients = "RecentMABXIINetClients";
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.Assignment
{
    public interface IAssignmentInfo
    {
        AssignmentMode Mode { get; }

        IPlatformRegisterInfo RegisterInfo { get; }
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.Internal
{
    /// <summary>
    /// The host asks a platform for the state of its menu entries and has it run them.
    /// </summary>
    public interface IMenuEntryCallback
    {
        void GetMenuEntryState(object platform, string selectedNode, ref int menuId);

        void HandleMenuEntry(object platform, string selectedNode, int menuId, int menuCmd, ref object param1, ref object param2, ref object param3, ref object param4);
    }
}

namespace torneTec.PlatformManagement.Foundation
{
    public enum WizardPurpose
    {
        DeviceConfiguration
    }
}

namespace torneTec.PlatformObjects.PlatformInterfaces
{
    [Flags]
    public enum FlashOption
    {
        ClearApplicationMemory = 1,
        ClearFlightRecorderData = 2,
        ClearNonvolatileMemory = 4,
        ClearAll = 8
    }

    public interface IFlashSupportingPlatform
    {
        bool ClearFlash(FlashOption options);

        FlashOption Options { get; }

        string RTApplication { get; }
    }
}
