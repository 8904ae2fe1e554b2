/*
 * Stand-in for the framework's assignment classes (torneTec.PlatformBase): the assignment values
 * (mode, board name, serial number, net client, port address, connection type) are the board's
 * Assignment* values, read and written through the controller; register infos carry them between
 * platforms.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using torneTec.Common.MessageHandler.MessageWrapper;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.PlatformManagement.Automation;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PlatformObjects.RDV
{
    /// <summary>
    /// Reads and writes the assignment values on the platform's board; the platform checks it before it connects.
    /// </summary>
    public abstract class AssignmentControllerBase
    {
        protected PhsPlatformBase m_platform;

        protected AssignmentControllerBase(PhsPlatformBase platform)
        {
            m_platform = platform;
            platform.AssignmentController = this;
        }

        public virtual bool CheckAssignmentParameter()
        {
            return true;
        }

        public AssignmentMode AssignmentMode
        {
            get { return m_platform.GetDeviceValue("AssignmentMode", AssignmentMode.Automatic); }
            set { m_platform.SetDevicePropertyValue("AssignmentMode", value); }
        }

        public string BoardName
        {
            get { return m_platform.GetDeviceValue("AssignmentBoardName", ""); }
            set { m_platform.SetDevicePropertyValue("AssignmentBoardName", value); }
        }

        public int SerialNumber
        {
            get { return m_platform.GetDeviceValue("AssignmentSerialNumber", 0); }
            set { m_platform.SetDevicePropertyValue("AssignmentSerialNumber", value); }
        }

        public string NetClient
        {
            get { return m_platform.GetDeviceValue("AssignmentNetClient", ""); }
            set { m_platform.SetDevicePropertyValue("AssignmentNetClient", value); }
        }

        public string PortAddress
        {
            get { return m_platform.GetDeviceValue("AssignmentPortAddress", "0"); }
        }

        public InterfaceConnectionType ConnectionType
        {
            get { return m_platform.GetDeviceValue("AssignmentInterfaceConnection", InterfaceConnectionType.ConnectDirect); }
            set { m_platform.SetDevicePropertyValue("AssignmentInterfaceConnection", value); }
        }

        /// <summary>
        /// Gets the host's message handler, or null under automation.
        /// </summary>
        protected IMessageWrapper MessageWrapper
        {
            get { return m_platform.IsAutomated ? null : new ConsoleMessageWrapper(m_platform.MessageSource); }
        }
    }

    /// <summary>
    /// The assignment as a grid shows it.
    /// </summary>
    public abstract class AssignmentBase : INotifyPropertyChanged
    {
        private readonly AssignmentControllerBase m_controller;

        protected AssignmentBase(AssignmentControllerBase controller)
        {
            m_controller = controller;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [LocalizableDisplayName("IDS_DISPLAY_NAME_ASSIGNMENT_MODE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        public virtual AssignmentMode ModeInternal
        {
            get { return Mode; }
            set { Mode = value; }
        }

        [LocalizableDisplayName("IDS_DISPLAY_NAME_BOARD_NAME", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        public virtual string BoardNameInternal
        {
            get { return BoardName; }
            set { BoardName = value; }
        }

        [LocalizableDisplayName("IDS_DISPLAY_NAME_CONNECTION_TYPE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_CONNECTION_SETTINGS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        public virtual InterfaceConnectionType ConnectionTypeInternal
        {
            get { return ConnectionType; }
            set { ConnectionType = value; }
        }

        [LocalizableDisplayName("IDS_DISPLAY_NAME_NETCLIENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_CONNECTION_SETTINGS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        public virtual string NetClientInternal
        {
            get { return NetClient; }
            set { NetClient = value; }
        }

        [LocalizableDisplayName("IDS_DISPLAY_NAME_SERIAL_NUMBER", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        public virtual string SerialNumberInternal
        {
            get { return SerialNumber.ToString(); }
            set { SerialNumber = int.Parse(value); }
        }

        /// <summary>
        /// Gets the key of the host setting that keeps the net clients used recently.
        /// </summary>
        public abstract string RecentNetworkClientsUCDIdentifier { get; }

        protected AssignmentMode Mode
        {
            get { return m_controller.AssignmentMode; }
            set { m_controller.AssignmentMode = value; }
        }

        protected string BoardName
        {
            get { return m_controller.BoardName; }
            set { m_controller.BoardName = value; }
        }

        protected int SerialNumber
        {
            get { return m_controller.SerialNumber; }
            set { m_controller.SerialNumber = value; }
        }

        protected string NetClient
        {
            get { return m_controller.NetClient; }
            set { m_controller.NetClient = value; }
        }

        protected InterfaceConnectionType ConnectionType
        {
            get { return m_controller.ConnectionType; }
            set { m_controller.ConnectionType = value; }
        }

        protected bool SupportsAssignmentMode(AssignmentMode mode)
        {
            return Enum.IsDefined(typeof(AssignmentMode), mode);
        }

        public void UpdateGridProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The assignment values of a controller, read as a register info.
    /// </summary>
    public class PlatformRegisterInfoFacade : IPlatformRegisterInfo
    {
        private readonly AssignmentControllerBase m_controller;

        public PlatformRegisterInfoFacade(AssignmentControllerBase controller)
        {
            m_controller = controller;
        }

        public string SerialNumber => m_controller.SerialNumber.ToString();

        public string BoardName => m_controller.BoardName;

        public int PortAddress => int.Parse(m_controller.PortAddress);

        public string IPAddress => m_controller.NetClient;

        public InterfaceConnectionType ConnectionType => m_controller.ConnectionType;

        public IDictionary<string, object> Configuration { get; } = new Dictionary<string, object>();
    }

    public static class PlatformRegisterInfo
    {
        /// <summary>
        /// Copies the register info that an assignment info carries.
        /// </summary>
        public static IPlatformRegisterInfo Create(IAssignmentInfo info)
        {
            IPlatformRegisterInfo source = info.RegisterInfo;
            return new torneTec.PlatformManagement.PlatformObjects.RegisterInfo.RegisterInfoBase
            {
                SerialNumber = source.SerialNumber,
                BoardName = source.BoardName,
                PortAddress = source.PortAddress,
                NetClient = source.IPAddress,
                ConnectionType = source.ConnectionType
            };
        }
    }
}

namespace torneTec.PlatformManagement.PlatformObjects
{
    public class AssignmentInfo : IAssignmentInfo
    {
        public AssignmentInfo(AssignmentMode mode, IPlatformRegisterInfo registerInfo)
        {
            Mode = mode;
            RegisterInfo = registerInfo;
        }

        public AssignmentMode Mode { get; }

        public IPlatformRegisterInfo RegisterInfo { get; }
    }
}

namespace torneTec.PlatformManagement.PlatformObjects.RegisterInfo
{
    /// <summary>
    /// The values a board is registered with; the net client is its IP address.
    /// </summary>
    public class RegisterInfoBase : IPlatformRegisterInfo
    {
        public string SerialNumber { get; set; } = "";

        public string BoardName { get; set; } = "";

        public int PortAddress { get; set; }

        public string NetClient { get; set; } = "";

        public string IPAddress => NetClient;

        public virtual InterfaceConnectionType ConnectionType { get; set; }

        public virtual PlatformType Type { get; set; }

        public IDictionary<string, object> Configuration { get; } = new Dictionary<string, object>();
    }
}
