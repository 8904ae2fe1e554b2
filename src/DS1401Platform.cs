/*
 * Exposes one DS1401 platform both to COM automation clients, through the explicit IPmMABXPlatform
 * members, and to a property grid, through the public attributed properties. Every explicit member
 * marshals onto the STA invoker's thread when needed and then calls its public counterpart inside
 * an AutomationFlag(true) scope. The public members read and write named device properties through
 * GetDevicePropertyValue and SetDevicePropertyValue, and they lazily cache helper objects for
 * general settings, memory, board, I/O module, assignment and real-time application.
 * OnSingleDevicePropertyChanged routes device property changes to whichever of those objects
 * already exist. Register, SetConnectionProperties and AssignFromRegisterInfo copy register data
 * into device properties, and the On* callbacks forward device events to the base class's event
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation;
using torneTec.PlatformObjects.RDV;
using torneTec.PlatformObjects.RDV.Resources;
using torneTec.Visualization;
using torneTec.Common.Automation;
using torneTec.Visualization.PropertyGrid;
using ConnectionState = torneTec.PlatformManagement.Automation.ConnectionState;
using System.ComponentModel;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// The COM attributes make the class visible to COM with a late-bound dispatch class interface,
    /// and IPmMABXPlatform is the default interface that COM clients receive.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComDefaultInterface(typeof(IPmMABXPlatform))]
    public class DS1401Platform : PhsPlatformBase, IPmMABXPlatform, IPlatformCalibration, IPlatformMeasurement, IRTPEvents, IConnectionEvents, ICalibrationEvents, IMeasurementEvents, IRTPDeviceEvents, IConnectionDeviceEvents, ICalibrationDeviceEvents, IMeasurementDeviceEvents, IPlatformRegister, PlatformInterfaces.IFlashSupportingPlatform, INotifyPropertyChanged, IPlatformInformation, torneTec.InterfaceDefinitions.PlatformManagement.Internal.IMenuEntryCallback
    {
        /// <summary>
        /// This is the well-known COM E_FAIL HRESULT (0x80004005) stored as a signed 32-bit value.
        /// </summary>
        private const int E_FAIL = -2147467259;

        /// <summary>
        /// GeneralSettings creates this on first read for a non-assignable platform and then keeps
        /// it. OnSingleDevicePropertyChanged refreshes its grid rows only once it is non-null, so
        /// property changes that arrive before the first read are not forwarded.
        /// </summary>
        private MABXGeneralSettings m_generalSettings = null;

        /// <summary>
        /// MemoryInfo creates this on first read and keeps it. Its UpdateGUI runs only for the
        /// three memory-size device properties listed in OnSingleDevicePropertyChanged.
        /// </summary>
        private MABXMemoryInfo m_memoryInfo = null;

        /// <summary>
        /// BoardDetails creates this on first read. While it is null, OnSingleDevicePropertyChanged
        /// skips its whole first switch, including the processor-state and connection cases that
        /// update the platform itself.
        /// </summary>
        private MABXBoardDetails m_boardDetails = null;

        /// <summary>
        /// RealTimeApplication and RealTimeApplicationInternal share this instance, so whichever of
        /// them runs first creates the object both return.
        /// </summary>
        private RealTimeApplication m_RealTimeApplication = null;

        /// <summary>
        /// Assignment creates this only while m_assignmentController is non-null and the platform
        /// is not assignable. After that, OnSingleDevicePropertyChanged refreshes its grid rows.
        /// </summary>
        private MABXAssignment m_MABXAssignment = null;

        /// <summary>
        /// Each platform instance has its own invoker. Every explicit IPmMABXPlatform member first
        /// asks it whether the current thread must hand the call over.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        string IPmMABXPlatform.NetClient
        {
            get
            {
                // Each explicit IPmMABXPlatform member follows this pattern. When InvokeRequired
                // is true, the same explicit member is wrapped in a delegate and run through
                // m_STAInvoker.Call, and the value Call returns goes back to the COM caller. On
                // the invoker's thread the member runs again and, if InvokeRequired is false
                // there, reaches the direct path below.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> callDelegate = delegate
                     {
                         return (this as IPmMABXPlatform).NetClient;
                     };
                    return m_STAInvoker.Call(callDelegate);
                }

                // The direct path calls the public NetClient while an AutomationFlag(true) object
                // is alive. The using block disposes that object when the call returns or throws,
                // so the flag spans exactly this one call.
                using (new AutomationFlag(true))
                {
                    return NetClient;
                }
            }
        }

        InterfaceConnectionType IPmMABXPlatform.ConnectionType
        {
            get
            {
                // Same marshaling as NetClient. The public ConnectionType maps the
                // DeviceConnection device property to either network or direct.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<InterfaceConnectionType> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).ConnectionType;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return ConnectionType;
                }
            }
        }

        IPmMABXGeneralSettings IPmMABXPlatform.GeneralSettings
        {
            get
            {
                // The public GeneralSettings returns null, or throws when IsAutomated is true, for
                // an assignable platform, so a COM caller can receive either outcome here.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmMABXGeneralSettings> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).GeneralSettings;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return GeneralSettings;
                }
            }
        }

        IPmMABXMemoryInfo IPmMABXPlatform.MemoryInfo
        {
            get
            {
                // Marshals to MemoryInfo, which returns the same cached object on every call after
                // the first.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmMABXMemoryInfo> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).MemoryInfo;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return MemoryInfo;
                }
            }
        }

        IPmMABXBoardDetails IPmMABXPlatform.BoardDetails
        {
            get
            {
                // Marshals to BoardDetails. Creating it here also enables the board-related branch
                // of OnSingleDevicePropertyChanged.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmMABXBoardDetails> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).BoardDetails;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return BoardDetails;
                }
            }
        }

        IPmMABXAssignment IPmMABXPlatform.Assignment
        {
            get
            {
                // Marshals to Assignment, which behaves like GeneralSettings for assignable
                // platforms and also depends on the controller built in the constructor.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmMABXAssignment> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).Assignment;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return Assignment;
                }
            }
        }

        string IPmMABXPlatform.Name
        {
            get
            {
                // Same pattern for the inherited Name, which this class reads but does not
                // declare.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).Name;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return Name;
                }
            }
        }

        string IPmMABXPlatform.DisplayName
        {
            get
            {
                // Marshals to DisplayName, which this class overrides only to hide it from the
                // grid; the value comes from the base class.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).DisplayName;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return DisplayName;
                }
            }
        }

        string IPmMABXPlatform.UniqueName
        {
            get
            {
                // Same pattern for the inherited UniqueName.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).UniqueName;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return UniqueName;
                }
            }
        }

        bool IPmMABXPlatform.IsAssignable
        {
            get
            {
                // Same pattern for the inherited IsAssignable.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<bool> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).IsAssignable;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return IsAssignable;
                }
            }
        }

        ConnectionState IPmMABXPlatform.ConnectionState
        {
            get
            {
                // Marshals to ConnectionState. The RealTimeApplication getter also checks this
                // value and throws when it reports disconnected.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<ConnectionState> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).ConnectionState;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return ConnectionState;
                }
            }
        }

        Capabilities IPmMABXPlatform.Capabilities
        {
            get
            {
                // Same pattern for the inherited Capabilities.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<Capabilities> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).Capabilities;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return Capabilities;
                }
            }
        }

        PlatformType IPmMABXPlatform.Type
        {
            get
            {
                // Marshals to the inherited Type property, which is separate from the
                // ProvidedPlatformType override below.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<PlatformType> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).Type;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return Type;
                }
            }
        }

        PlatformCalibrationState IPmMABXPlatform.CalibrationState
        {
            get
            {
                // Same pattern for the inherited CalibrationState.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<PlatformCalibrationState> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).CalibrationState;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return CalibrationState;
                }
            }
        }

        PlatformProposedCalibrationState IPmMABXPlatform.ProposedCalibrationState
        {
            get
            {
                // Same pattern for the inherited ProposedCalibrationState.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<PlatformProposedCalibrationState> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).ProposedCalibrationState;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return ProposedCalibrationState;
                }
            }
        }

        PlugState IPmMABXPlatform.PlugState
        {
            get
            {
                // Marshals to PlugState. The RealTimeApplication getter throws when this value
                // reports unplugged.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<PlugState> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).PlugState;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return PlugState;
                }
            }
        }

        IPmInventoryInformation IPmMABXPlatform.InventoryInformation
        {
            get
            {
                // Marshals to InventoryInformation, which builds a new object on every read, so
                // COM callers never share one instance.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmInventoryInformation> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).InventoryInformation;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return InventoryInformation;
                }
            }
        }

        IPmIOPlatforms IPmMABXPlatform.IOPlatforms
        {
            get
            {
                // Marshals to IOPlatforms, which also returns a new DS1401IOPlatforms wrapper on
                // every read.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmIOPlatforms> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).IOPlatforms;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return IOPlatforms;
                }
            }
        }

        MeasurementState IPmMABXPlatform.MeasurementState
        {
            get
            {
                // Same pattern for the inherited MeasurementState.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<MeasurementState> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).MeasurementState;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return MeasurementState;
                }
            }
        }

        IPmRealTimeApplication IPmMABXPlatform.RealTimeApplication
        {
            get
            {
                // Marshals to RealTimeApplication. The COM caller may get a COMException, the
                // shared object or null, depending on connection, plug and processor state.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmRealTimeApplication> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).RealTimeApplication;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return RealTimeApplication;
                }
            }
        }

        object IPmMABXPlatform.VariableDescriptions
        {
            get
            {
                // Same pattern for the inherited VariableDescriptions, returned as a plain object
                // for late binding.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<object> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).VariableDescriptions;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return VariableDescriptions;
                }
            }
        }

        object IPmMABXPlatform.ActiveVariableDescription
        {
            get
            {
                // Same pattern for the inherited ActiveVariableDescription.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<object> callDelegate = delegate
                    {
                        return (this as IPmMABXPlatform).ActiveVariableDescription;
                    };
                    return m_STAInvoker.Call(callDelegate);
                }

                using (new AutomationFlag(true))
                {
                    return ActiveVariableDescription;
                }
            }
        }

        bool IPmMABXPlatform.CanStartOnlineCalibration()
        {
            // Methods use the same two-path scheme as the properties. A boolean result travels
            // back from the invoker's thread through the generic Call overload.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool> callDelegate = delegate
                {
                    return (this as IPmMABXPlatform).CanStartOnlineCalibration();
                };
                return m_STAInvoker.Call(callDelegate);
            }

            using (new AutomationFlag(true))
            {
                return CanStartOnlineCalibration();
            }
        }

        bool IPmMABXPlatform.CanStopOnlineCalibration()
        {
            // Marshals the query about stopping online calibration in the same way as
            // CanStartOnlineCalibration.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool> callDelegate = delegate
                {
                    return (this as IPmMABXPlatform).CanStopOnlineCalibration();
                };
                return m_STAInvoker.Call(callDelegate);
            }

            using (new AutomationFlag(true))
            {
                return CanStopOnlineCalibration();
            }
        }

        void IPmMABXPlatform.StartOnlineCalibration()
        {
            // Void members use STACallWrapperVoid and an else branch, because there is no result
            // to return from the marshaled call.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid callDelegate = delegate
                {
                    (this as IPmMABXPlatform).StartOnlineCalibration();
                };
                m_STAInvoker.Call(callDelegate);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    StartOnlineCalibration();
                }
            }
        }

        void IPmMABXPlatform.StopOnlineCalibration()
        {
            // Stopping online calibration follows the same void marshaling pattern as starting it.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid callDelegate = delegate
                {
                    (this as IPmMABXPlatform).StopOnlineCalibration();
                };
                m_STAInvoker.Call(callDelegate);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    StopOnlineCalibration();
                }
            }
        }

        void IPmMABXPlatform.LoadRealtimeApplication(string ApplicationFullPath)
        {
            // The path is handed to Call as a separate argument. The delegate receives it as
            // paramApplicationFullPath instead of capturing ApplicationFullPath.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid<string> callDelegate = delegate(string paramApplicationFullPath)
                {
                    (this as IPmMABXPlatform).LoadRealtimeApplication(paramApplicationFullPath);
                };
                m_STAInvoker.Call(callDelegate, ApplicationFullPath);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    LoadRealtimeApplication(ApplicationFullPath);
                }
            }
        }

        void IPmMABXPlatform.StopRTP()
        {
            // StopRTP is marshaled with the same void pattern.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid callDelegate = delegate
                {
                    (this as IPmMABXPlatform).StopRTP();
                };
                m_STAInvoker.Call(callDelegate);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    StopRTP();
                }
            }
        }

        bool IPmMABXPlatform.CanStartMeasurement()
        {
            // The measurement queries mirror the calibration queries: a bool comes back through
            // Call.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool> callDelegate = delegate
                {
                    return (this as IPmMABXPlatform).CanStartMeasurement();
                };
                return m_STAInvoker.Call(callDelegate);
            }

            using (new AutomationFlag(true))
            {
                return CanStartMeasurement();
            }
        }

        bool IPmMABXPlatform.CanStopMeasurement()
        {
            // Same scheme for CanStopMeasurement.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool> callDelegate = delegate
                {
                    return (this as IPmMABXPlatform).CanStopMeasurement();
                };
                return m_STAInvoker.Call(callDelegate);
            }

            using (new AutomationFlag(true))
            {
                return CanStopMeasurement();
            }
        }

        void IPmMABXPlatform.StartMeasurement()
        {
            // Starting a measurement uses the void pattern.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid callDelegate = delegate
                {
                    (this as IPmMABXPlatform).StartMeasurement();
                };
                m_STAInvoker.Call(callDelegate);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    StartMeasurement();
                }
            }
        }

        void IPmMABXPlatform.StopMeasurement()
        {
            // Stopping a measurement uses the void pattern.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid callDelegate = delegate
                {
                    (this as IPmMABXPlatform).StopMeasurement();
                };
                m_STAInvoker.Call(callDelegate);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    StopMeasurement();
                }
            }
        }

        void IPmMABXPlatform.Connect()
        {
            // Connect is marshaled like every other void member. The connection property setters
            // above require a disconnected device before they write.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid callDelegate = delegate
                {
                    (this as IPmMABXPlatform).Connect();
                };
                m_STAInvoker.Call(callDelegate);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    Connect();
                }
            }
        }

        void IPmMABXPlatform.Disconnect()
        {
            // Disconnect is marshaled in the same way.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid callDelegate = delegate
                {
                    (this as IPmMABXPlatform).Disconnect();
                };
                m_STAInvoker.Call(callDelegate);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    Disconnect();
                }
            }
        }

        void IPmMABXPlatform.ClearCompleteFlash()
        {
            // The direct path calls ClearCompleteFlash with no arguments. ClearFlash, by contrast,
            // passes three callbacks.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid callDelegate = delegate
                {
                    (this as IPmMABXPlatform).ClearCompleteFlash();
                };
                m_STAInvoker.Call(callDelegate);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    ClearCompleteFlash();
                }
            }
        }

        void IPmMABXPlatform.LoadRealTimeApplicationToFlash(string ApplicationFullPath)
        {
            // The flash path reaches the invoker through the same one-argument overload as
            // LoadRealtimeApplication.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid<string> callDelegate = delegate(string paramApplicationFullPath)
                {
                    (this as IPmMABXPlatform).LoadRealTimeApplicationToFlash(paramApplicationFullPath);
                };
                m_STAInvoker.Call(callDelegate, ApplicationFullPath);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    LoadRealTimeApplicationToFlash(ApplicationFullPath);
                }
            }
        }

        void IPmMABXPlatform.ClearFlashApplicationMemory()
        {
            // Clearing the flash application area on its own; ClearFlash reaches the same
            // operation through its callback form.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid callDelegate = delegate
                {
                    (this as IPmMABXPlatform).ClearFlashApplicationMemory();
                };
                m_STAInvoker.Call(callDelegate);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    ClearFlashApplicationMemory();
                }
            }
        }

        void IPmMABXPlatform.ClearFlightRecorderMemory()
        {
            // Clearing flight recorder memory follows the void pattern.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid callDelegate = delegate
                {
                    (this as IPmMABXPlatform).ClearFlightRecorderMemory();
                };
                m_STAInvoker.Call(callDelegate);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    ClearFlightRecorderMemory();
                }
            }
        }

        void IPmMABXPlatform.ClearNonvolatileData()
        {
            // Clearing nonvolatile data follows the void pattern.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid callDelegate = delegate
                {
                    (this as IPmMABXPlatform).ClearNonvolatileData();
                };
                m_STAInvoker.Call(callDelegate);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    ClearNonvolatileData();
                }
            }
        }

        void IPmMABXPlatform.UploadFlightRecorderData()
        {
            // Uploading flight recorder data follows the void pattern.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid callDelegate = delegate
                {
                    (this as IPmMABXPlatform).UploadFlightRecorderData();
                };
                m_STAInvoker.Call(callDelegate);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    UploadFlightRecorderData();
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the platform.
        /// </summary>
        public DS1401Platform()
        {
            // The controller must exist before Assignment or AssignmentInfo is read. Assignment
            // checks it for null, while AssignmentInfo dereferences it directly.
            m_assignmentController = new MABXAssignmentController(this);
        }

        /// <inheritdoc />
        protected override Guid GetDeviceGuid()
        {
            // A new Guid is parsed from the parenthesized string form on every call and handed
            // back to the base class.
            return new Guid("(1C042650-D828-40FC-BE13-252B87BEC2B3)");
        }

        /// <summary>
        /// This field is static, so all DS1401Platform instances report the same submodule number.
        /// </summary>
        private static int m_siSubModuleNumber = 400;

        /// <inheritdoc />
        protected override int GetSubModuleNumber()
        {
            return m_siSubModuleNumber;
        }

        /// <inheritdoc />
        [Browsable(false)]
        public override PlatformType ProvidedPlatformType
        {
            get
            {
                // The platform type is fixed and does not depend on device state or connection.
                return PlatformType.DS1401;
            }
        }

        /// <inheritdoc />
        [Browsable(false)]
        public override string DisplayName
        {
            get
            {
                // The override exists only to attach Browsable(false). The value is the base
                // class's.
                return base.DisplayName;
            }
        }

        /// <inheritdoc />
        [Browsable(true)]
        public override string TypeInternal
        {
            get
            {
                // The override exposes the base value with Browsable(true) so it appears in the
                // grid.
                return base.TypeInternal;
            }
        }

        /// <summary>
        /// Gets or sets the connection type of the platform.
        /// </summary>
        [HelpID(50339866)]
        [ReadOnly(true)]
        [LocalizableCategory("IDS_CATEGORY_CONNECTION_SETTINGS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 17000)]
        [LocalizableDescription("IDS_DESCRIPTION_CONNECTION_TYPE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_CONNECTION_TYPE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [SortOrder(17500)]
        public InterfaceConnectionType ConnectionType
        {
            get
            {
                try
                {
                    object connection;
                    // Network is reported only when the read succeeds and the value equals
                    // dctNetworkClient. A failed read and any other value both fall through to
                    // ConnectDirect. For example, a read that returns dctDeviceClient yields
                    // ConnectDirect.
                    if (GetDevicePropertyValue("DeviceConnection", out connection) && DeviceConnectionType.dctNetworkClient.Equals(connection))
                        return InterfaceConnectionType.ConnectNetwork;

                    return InterfaceConnectionType.ConnectDirect;
                }
                catch (Exception ex)
                {
                    // Outside automation, the grid gets ConnectDirect from the fallback return
                    // below instead of an exception. Automated callers receive the caught
                    // exception.
                    if (IsAutomated)
                        throw ex;
                }

                return InterfaceConnectionType.ConnectDirect;
            }

            set
            {
                try
                {
                    // This check runs before the write. Any exception it raises is handled by the
                    // catch below like any other failure.
                    CheckDeviceStateDisconnected();

                    // Values other than the two handled cases write nothing and raise no error.
                    // This setter also ignores the success result of SetDevicePropertyValue,
                    // unlike the NetClient setter.
                    switch (value)
                    {
                        case InterfaceConnectionType.ConnectDirect:
                            SetDevicePropertyValue("DeviceConnection", DeviceConnectionType.dctDeviceClient);
                            break;
                        case InterfaceConnectionType.ConnectNetwork:
                            SetDevicePropertyValue("DeviceConnection", DeviceConnectionType.dctNetworkClient);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    if (IsAutomated)
                        throw ex;
                }
            }
        }

        /// <summary>
        /// Gets or sets the NetClient property.
        /// </summary>
        [ReadOnly(true)]
        [LocalizableCategory("IDS_CATEGORY_CONNECTION_SETTINGS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 17000)]
        [LocalizableDescription("IDS_DESCRIPTION_NETCLIENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_NETCLIENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [SortOrder(17400)]
        [HelpID(50339867)]
        public string NetClient
        {
            get
            {
                // This value is returned when the device read fails or throws outside automation.
                string netClient = "127.0.0.1";

                // For a direct connection outside automation, the grid shows the localized default
                // text instead of an address. Automated callers always read the device, even for a
                // direct connection. The ConnectionType read here itself queries the
                // DeviceConnection device property.
                if (ConnectionType == InterfaceConnectionType.ConnectDirect && !IsAutomated)
                {
                    netClient = RDVResources.IDS_DEFAULT_VALUE;
                }
                else
                {
                    try
                    {
                        object result;

                        // A failed read is turned into a COMException. A non-string result makes
                        // the cast throw an InvalidCastException. Both end in the catch below.
                        bool success = GetDevicePropertyValue("NetworkClient", out result);
                        if (success)
                            netClient = (string)result;
                        else
                            throw new COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE);
                    }
                    catch (Exception ex)
                    {
                        if (IsAutomated)
                            throw ex;
                    }
                }


                return netClient;
            }
            set
            {
                try
                {
                    // As with ConnectionType, the state check comes first so that nothing is
                    // written to a device that is not disconnected.
                    CheckDeviceStateDisconnected();

                    bool success = SetDevicePropertyValue("NetworkClient", value);

                    // A false return from the write becomes a COMException. Outside automation it
                    // is swallowed like every other failure.
                    if (!success)
                        throw new COMException("Failed to set property NetClient");
                }
                catch (Exception ex)
                {
                    if (IsAutomated)
                        throw ex;
                }
            }
        }

        /// <summary>
        /// Gets the predefines general settings of the platform.
        /// </summary>
        [HelpID(50339850)]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", -10000)]
        [LocalizableDescription("IDS_DESCRIPTION_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        public IPmMABXGeneralSettings GeneralSettings
        {
            get
            {
                // General settings exist only for non-assignable platforms. For an assignable one,
                // the cached field is neither created nor returned.
                if (!IsAssignablePlatform)
                {
                    if (m_generalSettings == null)
                    {
                        m_generalSettings = new MABXGeneralSettings(this);
                    }
                }
                else
                {
                    // Automated callers get a COMException; the grid gets null, which hides the
                    // entry.
                    if (IsAutomated)
                    {
                        throw new COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE);
                    }
                    return null;
                }
                
                return m_generalSettings;
            }
        }

        /// <summary>
        /// Gets the memory information of the platform.
        /// </summary>
        [HelpID(50339851)]
        [LocalizableCategory("IDS_CATEGORY_MEMORY", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 18000)]
        [LocalizableDescription("IDS_DESCRIPTION_MEMORY_INFO", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_MEMORY_INFO", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        public IPmMABXMemoryInfo MemoryInfo
        {
            get
            {
                // Lazily created and cached. Unlike GeneralSettings, it is available whether or
                // not the platform is assignable.
                if (m_memoryInfo == null)
                {
                    m_memoryInfo = new MABXMemoryInfo(this);
                }

                return m_memoryInfo;
            }
        }

        /// <summary>
        /// Gets the consolidated board information
        /// </summary>
        [LocalizableCategory("IDS_CATEGORY_MABX_IOBOARD", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 16000)]
        public MABXIOModuleInfo IOModuleInfo
        {
            get
            {
                // This property has no HelpID or description attributes. Its object is refreshed
                // through UpdateGUI when IOBoardType, IOBoardrevision or IOBoardseries changes.
                if (m_iomoduleInfo == null)
                {
                    m_iomoduleInfo = new MABXIOModuleInfo(this);
                }

                return m_iomoduleInfo;
            }
        }

        /// <summary>
        /// Gets the board details of the platform.
        /// </summary>
        [HelpID(50339852)]
        [LocalizableCategory("IDS_CATEGORY_BOARD_DETAILS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 19000)]
        [LocalizableDescription("IDS_DESCRIPTION_BOARD_DETAILS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_BOARD_DETAILS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        public IPmMABXBoardDetails BoardDetails
        {
            get
            {
                // Lazily created. From then on, temperature, battery, runtime-counter, connection
                // and processor-state changes are routed through OnSingleDevicePropertyChanged.
                if (m_boardDetails == null)
                {
                    m_boardDetails = new MABXBoardDetails(this);
                }

                return m_boardDetails;
            }
        }

        /// <summary>
        /// Gets the version of the platform device.
        /// </summary>
        [LocalizableCategory("IDS_CATEGORY_VERSION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        public IPmInventoryInformation InventoryInformation
        {
            get
            {
                // A new object is built on every read. The as-cast passes null when Device does
                // not implement IDeviceVersionStream.
                InventoryInformation inventoryInformation = new InventoryInformation(Device as IDeviceVersionStream);
                return inventoryInformation;
            }
        }

        /// <summary>
        /// Gets the assignment object.
        /// </summary>
        [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 20000)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [HelpID(50339865)]
        public IPmMABXAssignment Assignment
        {
            get
            {
                // The assignment wrapper exists only for non-assignable platforms and only after
                // the controller has been built. If the controller is null, the field stays null
                // and null is returned.
                if (!IsAssignablePlatform)
                {
                    if (m_MABXAssignment == null && m_assignmentController != null)
                    {
                        m_MABXAssignment = new MABXAssignment(m_assignmentController);
                    }
                }
                else
                {
                    // Automated callers get a COMException; the grid gets null, as with
                    // GeneralSettings.
                    if (IsAutomated)
                    {
                        throw new COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE);
                    }
                    return null;
                }

                return m_MABXAssignment;
            }
        }

        /// <inheritdoc />
        public override object[] ProvideWizardPages(WizardPurpose purpose, int commandID)
        {
            if (purpose == WizardPurpose.DeviceConfiguration)
            {
                // Assignment is evaluated here. For an assignable platform this array therefore
                // holds null as its first page, or the call throws under automation. The second
                // page is a new configuration page on each call.
                object[] pages = new object[] { Assignment, new DS1401PlatformConfigure(this) };
                return pages;
            }

            // Any other wizard purpose provides no pages.
            return null;
        }

        /// <inheritdoc />
        [Browsable(false)]
        public IPmIOPlatforms IOPlatforms
        {
            // A new wrapper around this platform is created on every read.
            get { return new DS1401IOPlatforms(this); }
        }

        /// <summary>
        /// Built once in the constructor. It is shared by the MABXAssignment wrapper and by the
        /// facade that AssignmentInfo builds.
        /// </summary>
        private MABXAssignmentController m_assignmentController;

        /// <summary>
        /// Created by IOModuleInfo. OnSingleDevicePropertyChanged refreshes it only once it is
        /// non-null.
        /// </summary>
        private MABXIOModuleInfo m_iomoduleInfo;

        /// <summary>
        /// Gets or sets the real-time application.
        /// </summary>
        [Browsable(true)]
        [LocalizableCategory("IDS_CATEGORY_REALTIME_APPLICATION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 16000)]
        [LocalizableDescription("IDS_DESCRIPTION_REALTIME_APPLICATION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_REALTIME_APPLICATION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [HelpID(50339864)]
        public IPmRealTimeApplication RealTimeApplicationInternal
        {
            get
            {
                // The grid-facing variant creates the shared object without checking connection,
                // plug or processor state.
                if (m_RealTimeApplication == null)
                {
                    m_RealTimeApplication = new RealTimeApplication(this);
                }
                return m_RealTimeApplication;
            }
        }

        /// <summary>
        /// Gets or sets the real-time application.
        /// </summary>
        [Browsable(false)]
        public IPmRealTimeApplication RealTimeApplication
        {
            get
            {
                // The automation-facing variant refuses disconnected or unplugged platforms with a
                // COMException before it checks the processor.
                if (ConnectionState == ConnectionState.ConnectionStateDisconnected || PlugState == PlugState.Unplugged)
                {
                    throw new COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE);
                }

                // The shared object is returned only when GetProcessorState reports RTP_Loaded or
                // RTP_Stopped. The state is queried a second time when the first query is not
                // RTP_Loaded.
                if (GetProcessorState() == ProcessorState.RTP_Loaded || GetProcessorState() == ProcessorState.RTP_Stopped)
                {
                    if (m_RealTimeApplication == null)
                    {
                        m_RealTimeApplication = new RealTimeApplication(this);
                    }
                    return m_RealTimeApplication;
                }

                // Any other processor state yields null, even if the shared object already exists.
                return null;

            }
        }

        /// <summary>
        /// Gets or sets the variable description object for internal use
        /// </summary>
        [Browsable(true)]
        public override string ActiveVariableDescriptionInternal
        {
            get
            {
                // The override only makes the base value browsable.
                return base.ActiveVariableDescriptionInternal;
            }
        }

        /// <inheritdoc />
        public override int OnSingleDevicePropertyChanged(string propertyName)
        {
            // Each block maps a device property name to the grid property of a helper object, and
            // only helper objects already created receive updates. All names are compared exactly,
            // including case.
            if (m_boardDetails != null)
            {
                switch (propertyName)
                {
                    // The board details refresh their internal grid rows from the device property
                    // names.
                    case "ProcessorTemperature":
                        m_boardDetails.UpdateGridProperty("ProcessorTemperatureInternal");
                        break;
                    case "BoardTemperature":
                        m_boardDetails.UpdateGridProperty("BoardTemperatureInternal");
                        break;
                    case "BatteryVoltage":
                        m_boardDetails.UpdateGridProperty("BatteryVoltageInternal");
                        break;
                    case "ProcessorStatus":
                        // The processor-state and connection cases sit inside the board-details
                        // block. They therefore update the platform only while m_boardDetails
                        // exists.
                        OnProcessorStateChanged();
                        break;
                    case "DeviceConnection":
                        // A change of either connection device property refreshes both grid rows,
                        // because NetClient's displayed value depends on ConnectionType.
                        UpdateGridProperty("ConnectionType");
                        UpdateGridProperty("NetClient");
                        break;
                    case "NetworkClient":
                        UpdateGridProperty("ConnectionType");
                        UpdateGridProperty("NetClient");
                        break;
                    case "RuntimeCounter":
                        m_boardDetails.UpdateGridProperty("RuntimeCounterInternal");
                        break;
                    default:
                        break;
                }
            }
            if (m_generalSettings != null)
            {
                switch (propertyName)
                {
                    // Toggling the variable observer also refreshes the online-observation row
                    // that depends on it.
                    case "EnableVariableObserver":
                        m_generalSettings.UpdateGridProperty("EnableVariableObserver");
                        m_generalSettings.UpdateGridProperty("EnableObserveMeasurementsOnline");
                        break;
                    case "ObserveMeasurementsOnline":
                        m_generalSettings.UpdateGridProperty("EnableObserveMeasurementsOnline");
                        break;
                    default:
                        break;
                }
            }
            if (m_MABXAssignment != null)
            {
                switch (propertyName)
                {
                    // Assignment device properties map to the wrapper's Internal-suffixed grid
                    // properties.
                    case "AssignmentMode":
                        m_MABXAssignment.UpdateGridProperty("ModeInternal");
                        break;
                    case "AssignmentSerialNumber":
                        m_MABXAssignment.UpdateGridProperty("SerialNumberInternal");
                        break;
                    case "AssignmentBoardName":
                        m_MABXAssignment.UpdateGridProperty("BoardNameInternal");
                        break;
                    case "AssignmentNetClient":
                        m_MABXAssignment.UpdateGridProperty("NetClientInternal");
                        break;
                    case "AssignmentInterfaceConnection":
                         m_MABXAssignment.UpdateGridProperty("ConnectionTypeInternal");
                        break;
                    default:
                        break;
                }
            }
            if (m_RealTimeApplication != null)
            {
                switch (propertyName)
                {
                    // A newly loaded application changes both the path and the name shown in the
                    // grid.
                    case "LoadedApplication":
                        m_RealTimeApplication.UpdateGridProperty("FullPath");
                        m_RealTimeApplication.UpdateGridProperty("Name");
                        break;
                    case "LoadedApplicationDate":
                        m_RealTimeApplication.UpdateGridProperty("BuildDateTimeInternal");
                        break;
                    default:
                        break;
                }
            }

            // The I/O module and memory objects refresh their whole display through UpdateGUI
            // instead of one named row.
            if (m_iomoduleInfo != null && (propertyName == "IOBoardType" || propertyName == "IOBoardrevision" || propertyName == "IOBoardseries"))
                m_iomoduleInfo.UpdateGUI();
            if (m_memoryInfo != null && (propertyName == "FlashEPROMSize" || propertyName == "GlobalRAMSize" || propertyName == "LocalRAMSize"))
                m_memoryInfo.UpdateGUI();

            // Zero is returned for every property name, whether or not it was handled.
            return 0; //E_OK
        }

        /// <summary>
        /// Occurs when realtime application is loaded.
        /// </summary>
        public event EventHandler<RTPEventArgs> RealTimeApplicationLoaded;

        /// <summary>
        /// Occurs when RTP is started.
        /// </summary>
        public event EventHandler<RTPEventArgs> RealTimeApplicationStarted;

        /// <summary>
        /// Occurs when RTP is stopped.
        /// </summary>
        public event EventHandler<RTPEventArgs> RealTimeApplicationStopped;

        /// <summary>
        /// Occurs when RTP is unloaded.
        /// </summary>
        public event EventHandler<RTPEventArgs> RealTimeApplicationUnloaded;

        /// <summary>
        /// Occurs when platform is connected.
        /// </summary>
        public event EventHandler<EventArgs> PlatformConnected;

        /// <summary>
        /// Occurs when platform is disconnected.
        /// </summary>
        public event EventHandler<EventArgs> PlatformDisconnected;

        /// <summary>
        /// Occurs when platform is plugged.
        /// </summary>
        public event EventHandler<EventArgs> PlatformPlugged;

        /// <summary>
        /// Occurs when platform is unplugged.
        /// </summary>
        public event EventHandler<EventArgs> PlatformUnplugged;

        /// <summary>
        /// Occurs when calibration is started.
        /// </summary>
        public event EventHandler<EventArgs> PlatformOnlineCalibrationStarted;

        /// <summary>
        /// Occurs when calibration is starting.
        /// </summary>
        public event EventHandler<EventArgs> PlatformOnlineCalibrationStarting;

        /// <summary>
        /// Occurs when calibration failed to start.
        /// </summary>
        public event EventHandler<EventArgs> PlatformOnlineCalibrationStartingFailed;

        /// <summary>
        /// Occurs when calibration is stopped.
        /// </summary>
        public event EventHandler<EventArgs> PlatformOnlineCalibrationStopped;

        /// <summary>
        /// Occurs when the measurement data are lost.
        /// </summary>
        public event EventHandler<EventArgs> PlatformMeasurementDataLost;

        /// <summary>
        /// Occurs when measurement is started.
        /// </summary>
        public event EventHandler<EventArgs> PlatformMeasurementStarted;

        /// <summary>
        /// Occurs when measurement is starting.
        /// </summary>
        public event EventHandler<EventArgs> PlatformMeasurementStarting;

        /// <summary>
        /// Occurs when measurement fails to start.
        /// </summary>
        public event EventHandler<EventArgs> PlatformMeasurementStartingFailed;

        /// <summary>
        /// Occurs when measurement is stopped.
        /// </summary>
        public event EventHandler<EventArgs> PlatformMeasurementStopped;

        /// <summary>
        /// OnRealTimeApplicationLoaded
        /// </summary>
        public int OnRealTimeApplicationLoaded(string realTimeApplicationName, string realTimeApplicationPath, object realTimeApplicationDate, bool realTimeApplicationInFlash)
        {
            // Forwards the application name, path, date and flash flag to the base helper together
            // with the matching event, and returns the helper's integer result to the device-side
            // caller.
            return base.FireRealTimeEvent(RealTimeApplicationLoaded, realTimeApplicationName, realTimeApplicationPath, realTimeApplicationDate, realTimeApplicationInFlash);
        }

        /// <summary>
        /// OnRealTimeApplicationStarted
        /// </summary>
        public int OnRealTimeApplicationStarted(string realTimeApplicationName, string realTimeApplicationPath, object realTimeApplicationDate, bool realTimeApplicationInFlash)
        {
            // Same forwarding for the started event.
            return base.FireRealTimeEvent(RealTimeApplicationStarted, realTimeApplicationName, realTimeApplicationPath, realTimeApplicationDate, realTimeApplicationInFlash);
        }

        /// <summary>
        /// OnRealTimeApplicationStopped
        /// </summary>
        public int OnRealTimeApplicationStopped(string realTimeApplicationName, string realTimeApplicationPath, object realTimeApplicationDate, bool realTimeApplicationInFlash)
        {
            // Same forwarding for the stopped event.
            return base.FireRealTimeEvent(RealTimeApplicationStopped, realTimeApplicationName, realTimeApplicationPath, realTimeApplicationDate, realTimeApplicationInFlash);
        }

        /// <summary>
        /// OnRealTimeApplicationUnloaded
        /// </summary>
        public int OnRealTimeApplicationUnloaded(string realTimeApplicationName, string realTimeApplicationPath, object realTimeApplicationDate, bool realTimeApplicationInFlash)
        {
            // Same forwarding for the unloaded event.
            return base.FireRealTimeEvent(RealTimeApplicationUnloaded, realTimeApplicationName, realTimeApplicationPath, realTimeApplicationDate, realTimeApplicationInFlash);
        }

        /// <summary>
        /// OnPlatformConnected
        /// </summary>
        public int OnPlatformConnected()
        {
            // The parameterless device callbacks forward to FireEvent in the same way, passing the
            // event field.
            return base.FireEvent(PlatformConnected);
        }

        /// <summary>
        /// OnPlatformDisconnected
        /// </summary>
        public int OnPlatformDisconnected()
        {
            // Same forwarding for PlatformDisconnected.
            return base.FireEvent(PlatformDisconnected);
        }

        /// <summary>
        /// OnPlatformPlugged
        /// </summary>
        public int OnPlatformPlugged()
        {
            // Same forwarding for PlatformPlugged.
            return base.FireEvent(PlatformPlugged);
        }

        /// <summary>
        /// OnPlatformUnplugged
        /// </summary>
        public int OnPlatformUnplugged()
        {
            // Same forwarding for PlatformUnplugged.
            return base.FireEvent(PlatformUnplugged);
        }

        /// <summary>
        /// OnPlatformOnlineCalibrationStarted
        /// </summary>
        public int OnPlatformOnlineCalibrationStarted()
        {
            // Same forwarding for the online-calibration-started event.
            return base.FireEvent(PlatformOnlineCalibrationStarted);
        }

        /// <summary>
        /// OnPlatformOnlineCalibrationStarting
        /// </summary>
        public int OnPlatformOnlineCalibrationStarting()
        {
            // Same forwarding for the starting event.
            return base.FireEvent(PlatformOnlineCalibrationStarting);
        }

        /// <summary>
        /// OnPlatformOnlineCalibrationStartingFailed
        /// </summary>
        public int OnPlatformOnlineCalibrationStartingFailed()
        {
            // Same forwarding for the failed-start event.
            return base.FireEvent(PlatformOnlineCalibrationStartingFailed);
        }

        /// <summary>
        /// OnPlatformOnlineCalibrationStopped
        /// </summary>
        public int OnPlatformOnlineCalibrationStopped()
        {
            // Same forwarding for the stopped event.
            return base.FireEvent(PlatformOnlineCalibrationStopped);
        }

        /// <summary>
        /// OnPlatformMeasurementDataLost
        /// </summary>
        public int OnPlatformMeasurementDataLost()
        {
            // Same forwarding for the measurement-data-lost event.
            return base.FireEvent(PlatformMeasurementDataLost);
        }

        /// <summary>
        /// OnPlatformMeasurementStarted
        /// </summary>
        public int OnPlatformMeasurementStarted()
        {
            // Same forwarding for the measurement-started event.
            return base.FireEvent(PlatformMeasurementStarted);
        }

        /// <summary>
        /// OnPlatformMeasurementStarting
        /// </summary>
        public int OnPlatformMeasurementStarting()
        {
            // Same forwarding for the measurement-starting event.
            return base.FireEvent(PlatformMeasurementStarting);
        }

        /// <summary>
        /// OnPlatformMeasurementStartingFailed
        /// </summary>
        public int OnPlatformMeasurementStartingFailed()
        {
            // Same forwarding for the measurement-start-failed event.
            return base.FireEvent(PlatformMeasurementStartingFailed);
        }

        /// <summary>
        /// OnPlatformMeasurementStopped
        /// </summary>
        public int OnPlatformMeasurementStopped()
        {
            // Same forwarding for the measurement-stopped event.
            return base.FireEvent(PlatformMeasurementStopped);
        }

        /// <inheritdoc />
        [Browsable(false)]
        public override torneTec.InterfaceDefinitions.PlatformManagement.Assignment.IAssignmentInfo AssignmentInfo
        {
            get
            {
                // A new snapshot is built on every read from the controller's current mode and a
                // facade over the same controller.
                return new torneTec.PlatformManagement.PlatformObjects.AssignmentInfo(m_assignmentController.AssignmentMode, new PlatformRegisterInfoFacade(m_assignmentController));
            }
            set
            {
                // Assigning null is ignored. Any other value is converted to register info and
                // applied with its own mode.
                if (value != null)
                {
                    IPlatformRegisterInfo regInfo = PlatformRegisterInfo.Create(value);
                    this.AssignFromRegisterInfo(value.Mode, regInfo);
                }
            }
        }

        /// <inheritdoc />
        void IPlatformRegister.Register(IPlatformRegisterInfo registerInfo)
        {
            // For a non-null info, TryParse leaves 0 in result when SerialNumber is not a valid
            // integer: "1234" writes 1234 and "abc" writes 0. A null info writes -1 instead.
            int result;
            if (registerInfo != null)
                Int32.TryParse(registerInfo.SerialNumber, out result);
            else
                result = -1;
            SetDevicePropertyValue("RegisterSerialNumber", result);

            // With a null info, board name and IP are written as empty strings, and port and
            // connection type as 0.
            string bn = (registerInfo != null) ? registerInfo.BoardName : "";
            SetDevicePropertyValue("RegisterBoardName", bn);
            int pa = (registerInfo != null) ? registerInfo.PortAddress : 0;
            SetDevicePropertyValue("RegisterPortAddress", pa);
            string ip = (registerInfo != null) ? registerInfo.IPAddress : "";
            SetDevicePropertyValue("RegisterIPAddress", ip);
            int ct = (registerInfo != null) ? (int) registerInfo.ConnectionType : 0;
            SetDevicePropertyValue("RegisterConnectionType", ct);
            // The processor is set only when the configuration carries a ProcessorName entry.
            // Otherwise the current processor setting is left as it is.
            if (registerInfo != null && registerInfo.Configuration.ContainsKey("ProcessorName"))
                SetProperty(PlatformPropertyIdentifiers.Processor, registerInfo.Configuration["ProcessorName"]);
            // The info is stored after all device writes, so RegisterInfo and
            // AssignFromRegisterInfo see it afterwards.
            this.m_RegisterInfo = registerInfo;
        }

        /// <inheritdoc />
        [Browsable(false)]
        public IPlatformRegisterInfo RegisterInfo
        {
            // Returns whatever Register last stored, which may be null.
            get { return this.m_RegisterInfo; }      
        }

        /// <inheritdoc />
        protected override void SetConnectionProperties(IPlatformRegisterInfo registerInfo)
        {
            // Writes the same five device properties as Register but never touches the processor
            // or the stored register info.
            if (registerInfo != null)
            {
                int result;
                if (registerInfo != null)
                    Int32.TryParse(registerInfo.SerialNumber, out result);
                else
                    result = 0;
                SetDevicePropertyValue("RegisterSerialNumber", result);

                string bn = (registerInfo != null) ? registerInfo.BoardName : "";
                SetDevicePropertyValue("RegisterBoardName", bn);
                int pa = (registerInfo != null) ? registerInfo.PortAddress : 0;
                SetDevicePropertyValue("RegisterPortAddress", pa);
                string ip = (registerInfo != null) ? registerInfo.IPAddress : "";
                SetDevicePropertyValue("RegisterIPAddress", ip);
                int ct = (registerInfo != null) ? (int) registerInfo.ConnectionType : 0;
                SetDevicePropertyValue("RegisterConnectionType", ct);
            }
            else
            {
                // A null info resets the serial number to 0 here, whereas Register writes -1 for
                // null.
                SetDevicePropertyValue("RegisterSerialNumber", 0);
                SetDevicePropertyValue("RegisterBoardName", string.Empty);
                SetDevicePropertyValue("RegisterPortAddress", 0);
                SetDevicePropertyValue("RegisterIPAddress", string.Empty);
                SetDevicePropertyValue("RegisterConnectionType", 0);
            }
        }

        /// <inheritdoc />
        public override void AssignFromRegisterInfo(torneTec.PlatformManagement.Automation.AssignmentMode mode, IPlatformRegisterInfo registerInfo)
        {
            // A null argument falls back to the info last stored by Register. If both are null,
            // nothing is written, not even the mode.
            IPlatformRegisterInfo inf = (registerInfo != null) ? registerInfo : this.m_RegisterInfo;
            if (inf != null)
            {
                // The mode is written first, and the switch below then fills the five assignment
                // properties to match it.
                SetProperty(PlatformPropertyIdentifiers.AssignmentMode, mode);
                switch ((PmMABXAssignmentMode)mode)
                {
                    // IP mode keeps only the connection type and IP address; port, board name and
                    // serial number are cleared.
                    case PmMABXAssignmentMode.AssignIP:
                        SetProperty((PlatformProperty)DS1401PlatformPropertyIdentifiers.AssignmentInterfaceConnection, (int)inf.ConnectionType);
                        SetProperty((PlatformProperty)DS1401PlatformPropertyIdentifiers.AssignmentNetClient, inf.IPAddress);
                        SetProperty((PlatformProperty)DS1401PlatformPropertyIdentifiers.AssignmentPortAddress, 0);
                        SetProperty((PlatformProperty)DS1401PlatformPropertyIdentifiers.AssignmentBoardName, "");
                        SetProperty((PlatformProperty)DS1401PlatformPropertyIdentifiers.AssignmentSerialNumber, 0);
                        break;
                    // Port mode adds the port address and board name to the IP data, and the
                    // serial number is cleared.
                    case PmMABXAssignmentMode.AssignPort:
                        SetProperty((PlatformProperty)DS1401PlatformPropertyIdentifiers.AssignmentInterfaceConnection, (int)inf.ConnectionType);
                        SetProperty((PlatformProperty)DS1401PlatformPropertyIdentifiers.AssignmentNetClient, inf.IPAddress);
                        SetProperty((PlatformProperty)DS1401PlatformPropertyIdentifiers.AssignmentPortAddress, inf.PortAddress);
                        SetProperty((PlatformProperty)DS1401PlatformPropertyIdentifiers.AssignmentBoardName, inf.BoardName);
                        SetProperty((PlatformProperty)DS1401PlatformPropertyIdentifiers.AssignmentSerialNumber, 0);
                        break;
                    // All-mode writes the port and the parsed serial number (0 when unparsable,
                    // e.g. "abc") and clears the board name.
                    case PmMABXAssignmentMode.AssignAll:
                        SetProperty((PlatformProperty)DS1401PlatformPropertyIdentifiers.AssignmentInterfaceConnection, (int)inf.ConnectionType);
                        SetProperty((PlatformProperty)DS1401PlatformPropertyIdentifiers.AssignmentNetClient, inf.IPAddress);
                        SetProperty((PlatformProperty)DS1401PlatformPropertyIdentifiers.AssignmentPortAddress, inf.PortAddress);
                        int serNo;
                        Int32.TryParse(inf.SerialNumber, out serNo);
                        SetProperty((PlatformProperty)DS1401PlatformPropertyIdentifiers.AssignmentSerialNumber, serNo);
                        SetProperty((PlatformProperty)DS1401PlatformPropertyIdentifiers.AssignmentBoardName, "");
                        break;
                    // Any other mode writes only the mode set above.
                    default:
                        break;
                }
            }
        }

        /// <inheritdoc />
        public void UpdateGridProperty(string propertyName)
        {
            // Raises PropertyChanged with the given name when any handler is attached; with no
            // handlers this call does nothing.
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <inheritdoc />
        public bool ClearFlash(PlatformInterfaces.FlashOption options)
        {
            // The complete clear runs when options is exactly the three separate flags combined,
            // or when the ClearAll bits are all set. For example,
            // ClearApplicationMemory|ClearFlightRecorderData matches neither test and goes to the
            // else branch.
            if (options == (PlatformInterfaces.FlashOption.ClearApplicationMemory | PlatformInterfaces.FlashOption.ClearFlightRecorderData | PlatformInterfaces.FlashOption.ClearNonvolatileMemory) || ((options & PlatformInterfaces.FlashOption.ClearAll) == PlatformInterfaces.FlashOption.ClearAll))
            {
                // The first callback returns true for any affected list. The other two ignore
                // their arguments, so nothing is reported back to the caller.
                ClearCompleteFlash(
                    (IEnumerable<string> affected, object tag) =>
                    {
                        return true;
                    },
                    (IEnumerable<string> affected, object tag) =>
                    {
                    },
                    (IEnumerable<string> affected, object tag) =>
                    {
                    }
                    );
            }
            else
            {
                // Each flag is tested on its own. Several partial clears can therefore run in one
                // call, in the order application, flight recorder, nonvolatile.
                if ((options & PlatformInterfaces.FlashOption.ClearApplicationMemory) == PlatformInterfaces.FlashOption.ClearApplicationMemory)
                {
                    ClearFlashApplicationMemory(
                        (IEnumerable<string> affected, object tag) =>
                        {                           
                            return true;
                        },
                        (IEnumerable<string> affected, object tag) =>
                        {
                        },
                        (IEnumerable<string> affected, object tag) =>
                        {
                        }
                    );
                }
                // Flight recorder data is cleared with the same three callbacks.
                if ((options & PlatformInterfaces.FlashOption.ClearFlightRecorderData) == PlatformInterfaces.FlashOption.ClearFlightRecorderData)
                {
                    ClearFlightRecorderMemory(
                        (IEnumerable<string> affected, object tag) =>
                        {                           
                            return true;
                        },
                        (IEnumerable<string> affected, object tag) =>
                        {
                        },
                        (IEnumerable<string> affected, object tag) =>
                        {
                        }
                    );
                }
                // Nonvolatile data is cleared last, with the same callbacks.
                if ((options & PlatformInterfaces.FlashOption.ClearNonvolatileMemory) == PlatformInterfaces.FlashOption.ClearNonvolatileMemory)
                {
                    ClearNonvolatileData(
                        (IEnumerable<string> affected, object tag) =>
                        {                           
                            return true;
                        },
                        (IEnumerable<string> affected, object tag) =>
                        {
                        },
                        (IEnumerable<string> affected, object tag) =>
                        {
                        }
                    );
                }
            }

            // True is returned for every input, including options with no flag set, in which case
            // nothing is cleared.
            return true;
        }

        /// <inheritdoc />
        [Browsable(false)]
        public PlatformInterfaces.FlashOption Options
        {
            get
            {
                // All three partial flags and ClearAll are reported, so ClearFlash accepts every
                // combination that Options reports.
                return PlatformInterfaces.FlashOption.ClearApplicationMemory | PlatformInterfaces.FlashOption.ClearFlightRecorderData | PlatformInterfaces.FlashOption.ClearNonvolatileMemory | PlatformInterfaces.FlashOption.ClearAll;
            }
        }

        /// <inheritdoc />
        [Browsable(false)]
        public string RTApplication
        {
            get
            {
                string appInFlash = "";
                // Without the IDeviceProperties interface, the empty string is returned.
                IDeviceProperties props = PoInternalInterfaces as IDeviceProperties;
                if (props != null)
                {
                    object value;
                    props.GetProperty("ApplicationInFlash", out value);
                    // A non-string value, or the text "No Application loaded." in any letter case,
                    // leaves the result empty. Any other string is returned as is.
                    if (value is string && string.Compare((string)value, "No Application loaded.", true) != 0)
                    {
                        appInFlash = (string)value;
                    }
                }
                return appInFlash;
            }
        }

        /// <summary>
        /// Occurs when the value of a property has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the IP address of the platform.
        /// </summary>
        [Browsable(false)]
        public string MABXIPAddress
        {
            get
            {
                // Stays empty when the interface is missing or the property value is not a string.
                string ipAddress = "";
                IDeviceProperties props = PoInternalInterfaces as IDeviceProperties;

                if (props != null)
                {
                    object value;
                    props.GetProperty("MABXII_IPAddress", out value);
                    if (value is string)
                    {
                        ipAddress = value as string;
                    }
                }
                return ipAddress;
            }
        }

        /// <inheritdoc />
        public override object GetPlatformInformation(PlatformInformation poInformation)
        {
            object result = null;

            // Only the IP address is answered here, from MABXIPAddress. Every other identifier is
            // passed to the base implementation.
            switch (poInformation)
            {
                case DS1401PlatformInformationIdentifiers.IPAddress:
                    result = this.MABXIPAddress;
                    break;
                default:
                    result = base.GetPlatformInformation(poInformation);
                    break;
            }

            return result;
        }
        
        /// <inheritdoc />
        public void GetMenuEntryState(object platform, string selectedNode, ref int menuId)
        {
            // The menu state query is delegated to the internal helper, which can change menuId
            // through the ref parameter.
            GetMenuEntryStateInternal(platform, selectedNode, ref menuId);
        }

        /// <inheritdoc />
        public void HandleMenuEntry(object platform, string selectedNode, int menuId, int menuCmd, ref object param1, ref object param2, ref object param3, ref object param4)
        {
            // The menu command is delegated unchanged. The four ref parameters let the internal
            // helper return values to the caller.
            HandleMenuEntryInternal(platform, selectedNode, menuId, menuCmd, ref param1, ref param2, ref param3, ref param4);
        }
    }
}
