/*
 * Stand-in for the framework's platform base class (torneTec.PlatformBase). It creates the board from
 * the platform's device GUID, keeps the platform's states, runs the platform's operations on the board
 * and reports them through the device event members that the platform implements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using torneTec.Common.Automation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation;
using torneTec.PlatformObjects.PlatformInterfaces;
using torneTec.PlatformObjects.RDV.Resources;

namespace torneTec.PlatformObjects.RDV
{
    public abstract class PhsPlatformBase
    {
        #region Members

        private static int s_platformCount;

        private readonly Board m_device;

        private readonly string m_uniqueName;

        private ConnectionState m_connectionState = ConnectionState.Disconnected;

        private PlugState m_plugState = PlugState.Unplugged;

        private PlatformCalibrationState m_calibrationState = PlatformCalibrationState.Offline;

        private PlatformProposedCalibrationState m_proposedCalibrationState = PlatformProposedCalibrationState.Offline;

        private MeasurementState m_measurementState = MeasurementState.Stopped;

        protected IPlatformRegisterInfo m_RegisterInfo;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the board whose class carries the platform's device GUID.
        /// </summary>
        protected PhsPlatformBase()
        {
            Guid deviceGuid = GetDeviceGuid();
            m_device = (Board)Activator.CreateInstance(typeof(Board).Assembly.GetTypes().First(type => type.GUID == deviceGuid));
            m_device.Changed = name => OnSingleDevicePropertyChanged(name);
            m_uniqueName = Name + "_" + Interlocked.Increment(ref s_platformCount);
        }

        #endregion

        #region Platform definition

        public abstract PlatformType ProvidedPlatformType { get; }

        public abstract IAssignmentInfo AssignmentInfo { get; set; }

        public abstract object[] ProvideWizardPages(WizardPurpose purpose, int commandID);

        public abstract int OnSingleDevicePropertyChanged(string propertyName);

        public abstract void AssignFromRegisterInfo(AssignmentMode mode, IPlatformRegisterInfo registerInfo);

        protected abstract Guid GetDeviceGuid();

        protected abstract int GetSubModuleNumber();

        protected abstract void SetConnectionProperties(IPlatformRegisterInfo registerInfo);

        /// <summary>
        /// Gets the assignment controller that registered with this platform.
        /// </summary>
        internal AssignmentControllerBase AssignmentController { get; set; }

        /// <summary>
        /// Gets the name under which the platform's messages are shown: its unique name and sub-module number.
        /// </summary>
        internal string MessageSource
        {
            get { return UniqueName + " (" + GetSubModuleNumber() + ")"; }
        }

        #endregion

        #region Identity

        public string Name
        {
            get { return ProvidedPlatformType.ToString(); }
        }

        public string UniqueName
        {
            get { return m_uniqueName; }
        }

        public virtual string DisplayName
        {
            get { return UniqueName; }
        }

        public PlatformType Type
        {
            get { return ProvidedPlatformType; }
        }

        public virtual string TypeInternal
        {
            get { return ProvidedPlatformType.ToString(); }
        }

        /// <summary>
        /// Gets what the platform supports, from the interfaces it implements.
        /// </summary>
        public Capabilities Capabilities
        {
            get
            {
                return (this is IPlatformCalibration ? Capabilities.OnlineCalibration : Capabilities.None)
                    | (this is IPlatformMeasurement ? Capabilities.Measurement : Capabilities.None)
                    | (this is IFlashSupportingPlatform ? Capabilities.Flash : Capabilities.None);
            }
        }

        public bool IsAssignable
        {
            get { return AssignmentController != null; }
        }

        /// <summary>
        /// Gets whether the platform stands for a board still to be chosen; this one drives its own board.
        /// </summary>
        protected bool IsAssignablePlatform
        {
            get { return false; }
        }

        public bool IsAutomated
        {
            get { return AutomationFlag.IsAutomated; }
        }

        public virtual object GetPlatformInformation(PlatformInformation poInformation)
        {
            switch (poInformation)
            {
                case PlatformInformation.UniqueName:
                    return UniqueName;
                case PlatformInformation.DisplayName:
                    return DisplayName;
                default:
                    return null;
            }
        }

        #endregion

        #region Experiment

        public string ExperimentName
        {
            get { return Experiment.Name; }
        }

        /// <summary>
        /// Gets the variable descriptions: the loaded application's file.
        /// </summary>
        public object VariableDescriptions
        {
            get { return ActiveVariableDescription == null ? new string[0] : new[] { (string)ActiveVariableDescription }; }
        }

        public object ActiveVariableDescription
        {
            get { return GetDeviceValue<string>("LoadedApplication", null); }
        }

        public virtual string ActiveVariableDescriptionInternal
        {
            get { return ActiveVariableDescription == null ? RDVResources.IDS_DEFAULT_VALUE : Path.GetFileName((string)ActiveVariableDescription); }
        }

        #endregion

        #region Device

        public object PoInternalInterfaces
        {
            get { return m_device; }
        }

        protected object Device
        {
            get { return m_device; }
        }

        public bool GetDevicePropertyValue(string name, out object value)
        {
            return m_device.TryGetProperty(name, out value);
        }

        protected internal bool SetDevicePropertyValue(string name, object value)
        {
            m_device.SetProperty(name, value);
            return true;
        }

        /// <summary>
        /// Writes the device value named like the property.
        /// </summary>
        protected void SetProperty(PlatformProperty property, object value)
        {
            SetDevicePropertyValue(property.ToString(), value);
        }

        /// <summary>
        /// Reads a device value as the given type, or the fallback when the device has none.
        /// </summary>
        internal T GetDeviceValue<T>(string name, T fallback)
        {
            object value;
            return GetDevicePropertyValue(name, out value) ? DeviceValue.As<T>(value) : fallback;
        }

        #endregion

        #region States

        public ConnectionState ConnectionState
        {
            get { return m_connectionState; }
        }

        public PlugState PlugState
        {
            get { return m_plugState; }
        }

        public PlatformCalibrationState CalibrationState
        {
            get { return m_calibrationState; }
        }

        /// <summary>
        /// Gets the calibration state last asked for, which a failed start leaves online.
        /// </summary>
        public PlatformProposedCalibrationState ProposedCalibrationState
        {
            get { return m_proposedCalibrationState; }
        }

        public MeasurementState MeasurementState
        {
            get { return m_measurementState; }
        }

        protected internal ProcessorState GetProcessorState()
        {
            ProcessorState state;
            object value;
            return GetDevicePropertyValue("ProcessorStatus", out value) && Enum.TryParse(Convert.ToString(value), out state) ? state : ProcessorState.NoApplication;
        }

        /// <summary>
        /// Takes calibration offline when the board no longer runs an application.
        /// </summary>
        protected void OnProcessorStateChanged()
        {
            if (GetProcessorState() != ProcessorState.RTP_Loaded && CanStopOnlineCalibration())
                StopOnlineCalibration();
        }

        protected void CheckDeviceStateDisconnected()
        {
            if (m_connectionState != ConnectionState.Disconnected)
                throw new COMException(RDVResources.IDS_EXCEPTION_NOT_ALLOWED_WHILE_CONNECTED);
        }

        private static void Require(bool condition, string message)
        {
            if (!condition)
                throw new COMException(message);
        }

        private void RequireConnected()
        {
            Require(m_connectionState == ConnectionState.Connected, RDVResources.IDS_EXCEPTION_NOT_CONNECTED);
        }

        #endregion

        #region Connection

        /// <summary>
        /// Connects to the board; refused when the assignment is incomplete.
        /// </summary>
        public void Connect()
        {
            if (m_connectionState == ConnectionState.Connected)
                return;
            Require(AssignmentController == null || AssignmentController.CheckAssignmentParameter(), RDVResources.IDS_EXCEPTION_INVALID_ASSIGNMENT);
            SetConnectionProperties(m_RegisterInfo);
            m_connectionState = ConnectionState.Connected;
            m_plugState = PlugState.Plugged;
            (this as IConnectionDeviceEvents)?.OnPlatformConnected();
            (this as IConnectionDeviceEvents)?.OnPlatformPlugged();
        }

        /// <summary>
        /// Disconnects; a running measurement loses its data.
        /// </summary>
        public void Disconnect()
        {
            if (m_connectionState == ConnectionState.Disconnected)
                return;
            if (CanStopMeasurement())
                (this as IMeasurementDeviceEvents)?.OnPlatformMeasurementDataLost();
            if (CanStopOnlineCalibration())
                StopOnlineCalibration();
            m_connectionState = ConnectionState.Disconnected;
            m_plugState = PlugState.Unplugged;
            (this as IConnectionDeviceEvents)?.OnPlatformDisconnected();
            (this as IConnectionDeviceEvents)?.OnPlatformUnplugged();
        }

        #endregion

        #region Real-time application

        /// <summary>
        /// Gets the application file; refused while disconnected or when the file does not exist.
        /// </summary>
        private FileInfo ApplicationFile(string applicationFullPath)
        {
            RequireConnected();
            FileInfo file = new FileInfo(applicationFullPath);
            Require(file.Exists, string.Format(RDVResources.IDS_EXCEPTION_FILE_NOT_FOUND, applicationFullPath));
            return file;
        }

        public void LoadRealtimeApplication(string applicationFullPath)
        {
            FileInfo file = ApplicationFile(applicationFullPath);
            SetDevicePropertyValue("LoadedApplication", file.FullName);
            SetDevicePropertyValue("LoadedApplicationDate", file.LastWriteTime);
            SetDevicePropertyValue("ProcessorStatus", ProcessorState.RTP_Loaded);
            string name = Path.GetFileNameWithoutExtension(file.Name);
            (this as IRTPDeviceEvents)?.OnRealTimeApplicationLoaded(name, file.FullName, file.LastWriteTime, false);
            (this as IRTPDeviceEvents)?.OnRealTimeApplicationStarted(name, file.FullName, file.LastWriteTime, false);
        }

        /// <summary>
        /// Stops the running application; calibration goes offline first.
        /// </summary>
        public void StopRTP()
        {
            RequireConnected();
            Require(GetProcessorState() == ProcessorState.RTP_Loaded, RDVResources.IDS_EXCEPTION_OPERATION_NOT_POSSIBLE);
            if (CanStopOnlineCalibration())
                StopOnlineCalibration();
            SetDevicePropertyValue("ProcessorStatus", ProcessorState.RTP_Stopped);
            string path = GetDeviceValue<string>("LoadedApplication", "");
            (this as IRTPDeviceEvents)?.OnRealTimeApplicationStopped(Path.GetFileNameWithoutExtension(path), path, GetDeviceValue<object>("LoadedApplicationDate", null), false);
        }

        #endregion

        #region Online calibration and measurement

        public bool CanStartOnlineCalibration()
        {
            return m_connectionState == ConnectionState.Connected && GetProcessorState() == ProcessorState.RTP_Loaded && m_calibrationState == PlatformCalibrationState.Offline;
        }

        public bool CanStopOnlineCalibration()
        {
            return m_calibrationState == PlatformCalibrationState.Online;
        }

        public void StartOnlineCalibration()
        {
            m_proposedCalibrationState = PlatformProposedCalibrationState.Online;
            ICalibrationDeviceEvents events = this as ICalibrationDeviceEvents;
            events?.OnPlatformOnlineCalibrationStarting();
            if (!CanStartOnlineCalibration())
            {
                events?.OnPlatformOnlineCalibrationStartingFailed();
                throw new COMException(RDVResources.IDS_EXCEPTION_OPERATION_NOT_POSSIBLE);
            }
            m_calibrationState = PlatformCalibrationState.Online;
            events?.OnPlatformOnlineCalibrationStarted();
        }

        /// <summary>
        /// Takes calibration offline; a running measurement stops first.
        /// </summary>
        public void StopOnlineCalibration()
        {
            Require(CanStopOnlineCalibration(), RDVResources.IDS_EXCEPTION_OPERATION_NOT_POSSIBLE);
            if (CanStopMeasurement())
                StopMeasurement();
            m_proposedCalibrationState = PlatformProposedCalibrationState.Offline;
            m_calibrationState = PlatformCalibrationState.Offline;
            (this as ICalibrationDeviceEvents)?.OnPlatformOnlineCalibrationStopped();
        }

        public bool CanStartMeasurement()
        {
            return m_calibrationState == PlatformCalibrationState.Online && m_measurementState == MeasurementState.Stopped;
        }

        public bool CanStopMeasurement()
        {
            return m_measurementState == MeasurementState.Running;
        }

        public void StartMeasurement()
        {
            IMeasurementDeviceEvents events = this as IMeasurementDeviceEvents;
            events?.OnPlatformMeasurementStarting();
            if (!CanStartMeasurement())
            {
                events?.OnPlatformMeasurementStartingFailed();
                throw new COMException(RDVResources.IDS_EXCEPTION_OPERATION_NOT_POSSIBLE);
            }
            m_measurementState = MeasurementState.Running;
            events?.OnPlatformMeasurementStarted();
        }

        public void StopMeasurement()
        {
            Require(CanStopMeasurement(), RDVResources.IDS_EXCEPTION_OPERATION_NOT_POSSIBLE);
            m_measurementState = MeasurementState.Stopped;
            (this as IMeasurementDeviceEvents)?.OnPlatformMeasurementStopped();
        }

        #endregion

        #region Flash

        public void LoadRealTimeApplicationToFlash(string applicationFullPath)
        {
            FileInfo file = ApplicationFile(applicationFullPath);
            string name = Path.GetFileNameWithoutExtension(file.Name);
            SetDevicePropertyValue("ApplicationInFlash", name);
            (this as IRTPDeviceEvents)?.OnRealTimeApplicationLoaded(name, file.FullName, file.LastWriteTime, true);
        }

        public void ClearCompleteFlash(Func<IEnumerable<string>, object, bool> confirm = null, Action<IEnumerable<string>, object> before = null, Action<IEnumerable<string>, object> after = null)
        {
            ClearFlashAreas(confirm, before, after, "ApplicationInFlash", "FlightRecorderData", "NonvolatileData");
        }

        public void ClearFlashApplicationMemory(Func<IEnumerable<string>, object, bool> confirm = null, Action<IEnumerable<string>, object> before = null, Action<IEnumerable<string>, object> after = null)
        {
            ClearFlashAreas(confirm, before, after, "ApplicationInFlash");
        }

        public void ClearFlightRecorderMemory(Func<IEnumerable<string>, object, bool> confirm = null, Action<IEnumerable<string>, object> before = null, Action<IEnumerable<string>, object> after = null)
        {
            ClearFlashAreas(confirm, before, after, "FlightRecorderData");
        }

        public void ClearNonvolatileData(Func<IEnumerable<string>, object, bool> confirm = null, Action<IEnumerable<string>, object> before = null, Action<IEnumerable<string>, object> after = null)
        {
            ClearFlashAreas(confirm, before, after, "NonvolatileData");
        }

        /// <summary>
        /// Clears the named flash areas, unless the confirmation answers false.
        /// </summary>
        private void ClearFlashAreas(Func<IEnumerable<string>, object, bool> confirm, Action<IEnumerable<string>, object> before, Action<IEnumerable<string>, object> after, params string[] areas)
        {
            RequireConnected();
            if (confirm != null && !confirm(areas, this))
                return;
            before?.Invoke(areas, this);
            foreach (string area in areas)
                SetDevicePropertyValue(area, area == "ApplicationInFlash" ? "No Application loaded." : "");
            after?.Invoke(areas, this);
        }

        /// <summary>
        /// Writes the flight recorder's content to UniqueName_FlightRecorder.txt in the working folder.
        /// </summary>
        public void UploadFlightRecorderData()
        {
            RequireConnected();
            File.WriteAllText(UniqueName + "_FlightRecorder.txt", GetDeviceValue("FlightRecorderData", ""));
        }

        #endregion

        #region Events

        protected int FireRealTimeEvent(EventHandler<RTPEventArgs> handler, string name, string path, object date, bool inFlash)
        {
            handler?.Invoke(this, new RTPEventArgs(name, path, date, inFlash));
            return 0;
        }

        protected int FireEvent(EventHandler<EventArgs> handler)
        {
            handler?.Invoke(this, EventArgs.Empty);
            return 0;
        }

        #endregion

        #region Menu entries

        /// <summary>
        /// Gets whether a menu entry can run now, and the operation it runs.
        /// </summary>
        private Tuple<bool, Action> MenuEntry(int menuId)
        {
            switch ((PlatformMenuEntry)menuId)
            {
                case PlatformMenuEntry.Connect:
                    return Tuple.Create<bool, Action>(m_connectionState == ConnectionState.Disconnected, Connect);
                case PlatformMenuEntry.Disconnect:
                    return Tuple.Create<bool, Action>(m_connectionState == ConnectionState.Connected, Disconnect);
                case PlatformMenuEntry.StopRTP:
                    return Tuple.Create<bool, Action>(m_connectionState == ConnectionState.Connected && GetProcessorState() == ProcessorState.RTP_Loaded, StopRTP);
                case PlatformMenuEntry.StartOnlineCalibration:
                    return Tuple.Create<bool, Action>(CanStartOnlineCalibration(), StartOnlineCalibration);
                case PlatformMenuEntry.StopOnlineCalibration:
                    return Tuple.Create<bool, Action>(CanStopOnlineCalibration(), StopOnlineCalibration);
                case PlatformMenuEntry.StartMeasurement:
                    return Tuple.Create<bool, Action>(CanStartMeasurement(), StartMeasurement);
                case PlatformMenuEntry.StopMeasurement:
                    return Tuple.Create<bool, Action>(CanStopMeasurement(), StopMeasurement);
                default:
                    return Tuple.Create<bool, Action>(false, null);
            }
        }

        /// <summary>
        /// Leaves the menu id as it is when the entry can run, else sets it to <see cref="PlatformMenuEntry.Disabled"/>.
        /// </summary>
        protected void GetMenuEntryStateInternal(object platform, string selectedNode, ref int menuId)
        {
            if (!MenuEntry(menuId).Item1)
                menuId = (int)PlatformMenuEntry.Disabled;
        }

        /// <summary>
        /// Runs the menu entry when it can run; param1 tells whether it ran.
        /// </summary>
        protected void HandleMenuEntryInternal(object platform, string selectedNode, int menuId, int menuCmd, ref object param1, ref object param2, ref object param3, ref object param4)
        {
            Tuple<bool, Action> entry = MenuEntry(menuId);
            if (entry.Item1)
                entry.Item2();
            param1 = entry.Item1;
        }

        #endregion
    }
}
