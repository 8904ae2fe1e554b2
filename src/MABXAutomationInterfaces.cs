namespace torneTec.PlatformManagement.Automation
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Automation interface of the DS1401 platform.
    /// </summary>
    [ComVisible(true)]
    public interface IPmMABXPlatform
    {
        string NetClient { get; }

        InterfaceConnectionType ConnectionType { get; }

        IPmMABXGeneralSettings GeneralSettings { get; }

        IPmMABXMemoryInfo MemoryInfo { get; }

        IPmMABXBoardDetails BoardDetails { get; }

        IPmMABXAssignment Assignment { get; }

        string Name { get; }

        string DisplayName { get; }

        string UniqueName { get; }

        bool IsAssignable { get; }

        ConnectionState ConnectionState { get; }

        Capabilities Capabilities { get; }

        PlatformType Type { get; }

        PlatformCalibrationState CalibrationState { get; }

        PlatformProposedCalibrationState ProposedCalibrationState { get; }

        PlugState PlugState { get; }

        IPmInventoryInformation InventoryInformation { get; }

        IPmIOPlatforms IOPlatforms { get; }

        MeasurementState MeasurementState { get; }

        IPmRealTimeApplication RealTimeApplication { get; }

        object VariableDescriptions { get; }

        object ActiveVariableDescription { get; }

        bool CanStartOnlineCalibration();

        bool CanStopOnlineCalibration();

        void StartOnlineCalibration();

        void StopOnlineCalibration();

        void LoadRealtimeApplication(string ApplicationFullPath);

        void StopRTP();

        bool CanStartMeasurement();

        bool CanStopMeasurement();

        void StartMeasurement();

        void StopMeasurement();

        void Connect();

        void Disconnect();

        void ClearCompleteFlash();

        void LoadRealTimeApplicationToFlash(string ApplicationFullPath);

        void ClearFlashApplicationMemory();

        void ClearFlightRecorderMemory();

        void ClearNonvolatileData();

        void UploadFlightRecorderData();
    }

    /// <summary>
    /// Automation interface of the DS1401 general settings.
    /// </summary>
    [ComVisible(true)]
    public interface IPmMABXGeneralSettings
    {
        bool DisplayStatusInformation { get; set; }

        OnlineCalibrationBehavior ResumeOnlineCalibrationBehavior { get; set; }

        AutomaticReconnectBehavior AutomaticReconnectBehavior { get; set; }

        OnlineCalibrationBehavior StartOnlineCalibrationBehavior { get; set; }

        bool SupportsResumeOnlineCalibrationBehavior(OnlineCalibrationBehavior behavior);

        bool SupportsStartOnlineCalibrationBehavior(OnlineCalibrationBehavior behavior);
    }

    /// <summary>
    /// Automation interface of the DS1401 assignment.
    /// </summary>
    [ComVisible(true)]
    public interface IPmMABXAssignment
    {
        string BoardName { get; set; }

        InterfaceConnectionType ConnectionType { get; set; }

        string NetClient { get; set; }

        AssignmentMode Mode { get; set; }

        int SerialNumber { get; set; }

        bool SupportsAssignmentMode(AssignmentMode Mode);
    }

    /// <summary>
    /// Automation interface of the DS1401 board details.
    /// </summary>
    [ComVisible(true)]
    public interface IPmMABXBoardDetails
    {
        double BoardTemperature { get; }

        double BatteryVoltage { get; }

        double ProcessorTemperature { get; }

        int PortAddress { get; }

        string ProcessorType { get; }

        ProcessorState ProcessorState { get; }

        double ProcessorFrequency { get; }

        int SerialNumber { get; }

        string BoardVersion { get; }

        double BusFrequency { get; }
    }

    /// <summary>
    /// Automation interface of the DS1401 memory information, in bytes.
    /// </summary>
    [ComVisible(true)]
    public interface IPmMABXMemoryInfo
    {
        int FlashEPROMSize { get; }

        int GlobalRAMSize { get; }

        int LocalRAMSize { get; }
    }

    /// <summary>
    /// Automation interface of the DS1401 register information.
    /// </summary>
    [ComVisible(true)]
    public interface IPmMABXRegisterInfo
    {
        string NetClient { get; set; }

        PlatformType Type { get; }
    }

    /// <summary>
    /// How a DS1401 is assigned to its board; the values are the board's assignment modes.
    /// </summary>
    public enum PmMABXAssignmentMode
    {
        /// <summary>By IP address: no further parameter.</summary>
        AssignIP = 0,

        /// <summary>By port: needs the board name.</summary>
        AssignPort = 1,

        /// <summary>By all values: needs the serial number.</summary>
        AssignAll = 2
    }
}

namespace torneTec.PlatformObjects
{
    using torneTec.InterfaceDefinitions.PlatformManagement;

    /// <summary>
    /// The platform values that the DS1401 writes.
    /// </summary>
    public static class DS1401PlatformPropertyIdentifiers
    {
        public const PlatformProperty AssignmentInterfaceConnection = PlatformProperty.AssignmentInterfaceConnection;

        public const PlatformProperty AssignmentNetClient = PlatformProperty.AssignmentNetClient;

        public const PlatformProperty AssignmentPortAddress = PlatformProperty.AssignmentPortAddress;

        public const PlatformProperty AssignmentBoardName = PlatformProperty.AssignmentBoardName;

        public const PlatformProperty AssignmentSerialNumber = PlatformProperty.AssignmentSerialNumber;
    }

    /// <summary>
    /// The information that the DS1401 gives beside the framework's.
    /// </summary>
    public static class DS1401PlatformInformationIdentifiers
    {
        public const PlatformInformation IPAddress = (PlatformInformation)0x1401;
    }
}
