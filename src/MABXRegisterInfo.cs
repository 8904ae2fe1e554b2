/*
 * Describes a MABX platform registration for COM automation on top of RegisterInfoBase, fixing the
 * connection type to TCP and the platform type to MABX_1401. The network client is the only value
 * here that can be set. The IPmMABXRegisterInfo members reach it and the type through the STA
 * invoker, and run directly under an AutomationFlag when no forwarding is required.
 */
namespace torneTec.PlatformObjects
{
    using torneTec.Common.Automation;
    using torneTec.InterfaceDefinitions.PlatformManagement;
    using torneTec.PlatformManagement.Automation;
    using torneTec.PlatformManagement.PlatformObjects.RegisterInfo;
    using torneTec.Visualization;
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDispatch), ComDefaultInterface(typeof(IPmMABXRegisterInfo))]
    public class MABXRegisterInfo : RegisterInfoBase, IPmMABXRegisterInfo
    {
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// Constant override, so this registration reports TCP whatever state the base holds.
        /// </summary>
        public override InterfaceConnectionType ConnectionType
        {
            get
            {
                return InterfaceConnectionType.TCP;
            }
        }

        /// <summary>
        /// Forwarded through the invoker like the other automation members. The setter writes
        /// NetClient directly under AutomationFlag, with no AppDomain configuration slot consulted.
        /// </summary>
        string IPmMABXRegisterInfo.NetClient
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<string> method = (torneTec.Common.Automation.STAInvoker.STACallWrapper<string>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmMABXRegisterInfo.get_NetClient");
                    return this.m_STAInvoker.Call<string>(method);
                }
                using (new AutomationFlag(true))
                {
                    return this.NetClient;
                }
            }
            set
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<string> method = (torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<string>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<string>), this, "torneTec.PlatformManagement.Automation.IPmMABXRegisterInfo.set_NetClient");
                    this.m_STAInvoker.Call<string>(method, value);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        this.NetClient = value;
                    }
                }
            }
        }

        /// <summary>
        /// The direct branch reads the overridden Type below, so automation clients get MABX_1401.
        /// </summary>
        PlatformType IPmMABXRegisterInfo.Type
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<PlatformType> method = (torneTec.Common.Automation.STAInvoker.STACallWrapper<PlatformType>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<PlatformType>), this, "torneTec.PlatformManagement.Automation.IPmMABXRegisterInfo.get_Type");
                    return this.m_STAInvoker.Call<PlatformType>(method);
                }
                using (new AutomationFlag(true))
                {
                    return this.Type;
                }
            }
        }

        /// <summary>
        /// Fixed platform type for this registration, returned regardless of instance state.
        /// </summary>
        public override PlatformType Type
        {
            get
            {
                return PlatformType.MABX_1401;
            }
        }
    }
}
