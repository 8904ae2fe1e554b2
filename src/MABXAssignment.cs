/*
 * Exposes a board assignment to COM automation and to the property grid on top of AssignmentBase,
 * and passes its controller straight through to the base. The Browsable overrides only forward to
 * the base members so the grid can list them, while the explicit IPmMABXAssignment members are the
 * automation path. Each automation accessor first checks the shared m_STAInvoker. If it reports
 * InvokeRequired, the accessor re-issues itself through the invoker; otherwise it runs the class
 * member inside an AutomationFlag scope. Every automation setter also reads an AppDomain-wide
 * ConfigurationAllowed entry, which can refuse the write with an InvalidOperationException before
 * the class property is touched.
 */
namespace torneTec.PlatformObjects
{
    using torneTec.Common.Automation;
    using torneTec.InterfaceDefinitions.PlatformManagement;
    using torneTec.PlatformManagement.Automation;
    using torneTec.PlatformObjects.RDV;
    using torneTec.Visualization;
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComDefaultInterface makes IPmMABXAssignment the interface COM clients get by default, and
    /// ExpandableObjectConverter lets the property grid show an instance as an expandable node.
    /// </summary>
    [ComDefaultInterface(typeof(IPmMABXAssignment)), TypeConverter(typeof(ExpandableObjectConverter)), ComVisible(true)]
    public class MABXAssignment : AssignmentBase, IPmMABXAssignment
    {
        /// <summary>
        /// One invoker per instance, shared by all the explicit interface accessors below; its
        /// InvokeRequired answer decides whether a call is forwarded through Call or run directly.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// The controller goes unchanged to AssignmentBase; apart from the invoker, this class
        /// keeps no state of its own.
        /// </summary>
        public MABXAssignment(MABXAssignmentController assignmentController) : base(assignmentController)
        {
        }

        /// <summary>
        /// Overridden only to attach Browsable(true) so the property grid lists it; both accessors
        /// forward to the base, so the stored value and any checks on it stay in AssignmentBase.
        /// </summary>
        [Browsable(true)]
        public override string BoardNameInternal
        {
            get
            {
                return base.BoardNameInternal;
            }
            set
            {
                base.BoardNameInternal = value;
            }
        }

        /// <summary>
        /// Same forward-only override as BoardNameInternal, here making the connection type visible
        /// in the grid.
        /// </summary>
        [Browsable(true)]
        public override InterfaceConnectionType ConnectionTypeInternal
        {
            get
            {
                return base.ConnectionTypeInternal;
            }
            set
            {
                base.ConnectionTypeInternal = value;
            }
        }

        /// <summary>
        /// Same forward-only override, exposing the network client to the grid.
        /// </summary>
        [Browsable(true)]
        public override string NetClientInternal
        {
            get
            {
                return base.NetClientInternal;
            }
            set
            {
                base.NetClientInternal = value;
            }
        }

        /// <summary>
        /// Returns the fixed PlatformManagementSettings.SettingRecentMABXIINetClients value
        /// whatever the instance state; Browsable(false) keeps it out of the grid.
        /// </summary>
        [Browsable(false)]
        public override string RecentNetworkClientsUCDIdentifier
        {
            get
            {
                return PlatformManagementSettings.SettingRecentMABXIINetClients;
            }
        }

        /// <summary>
        /// Same forward-only override; this grid view is a string, while the automation
        /// SerialNumber further down is typed int.
        /// </summary>
        [Browsable(true)]
        public override string SerialNumberInternal
        {
            get
            {
                return base.SerialNumberInternal;
            }
            set
            {
                base.SerialNumberInternal = value;
            }
        }

        /// <summary>
        /// Automation view of the board name. The getter forwards through the invoker when it
        /// reports InvokeRequired, and otherwise reads BoardName under an AutomationFlag; the
        /// setter adds the configuration gate before writing.
        /// </summary>
        string IPmMABXAssignment.BoardName
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    // CreateDelegate binds to this instance's explicit implementation by its
                    // metadata name. The string must match the compiler-generated name of this
                    // accessor exactly; a mismatch makes CreateDelegate throw ArgumentException
                    // when the call runs, not at compile time.
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<string> method = (torneTec.Common.Automation.STAInvoker.STACallWrapper<string>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmMABXAssignment.get_BoardName");
                    // The bound delegate is this same getter, and whatever the invoker's call
                    // yields is returned as is.
                    return this.m_STAInvoker.Call<string>(method);
                }
                // The using block ties the AutomationFlag's lifetime to the read, so it is
                // disposed even if BoardName throws.
                using (new AutomationFlag(true))
                {
                    return this.BoardName;
                }
            }
            set
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<string> method = (torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<string>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<string>), this, "torneTec.PlatformManagement.Automation.IPmMABXAssignment.set_BoardName");
                    this.m_STAInvoker.Call<string>(method, value);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        // The gate is an AppDomain slot, so any code in the domain can block
                        // automation writes without holding a reference to this object. The slot
                        // is read again on every set, so a change to it takes effect on the next
                        // write.
                        object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        // The write is refused only when the slot holds a two-element object[]
                        // whose first element is the bool false and whose second is a non-null
                        // string. A missing slot, a different shape, true, or a null message all
                        // let the write through. Example: { false, "locked" } throws
                        // InvalidOperationException("locked"), while { false, null } assigns the
                        // value.
                        if (((data != null) && (data.Length == 2)) && ((data[0] is bool) && !((bool) data[0])))
                        {
                            string message = data[1] as string;
                            if (message != null)
                            {
                                throw new InvalidOperationException(message);
                            }
                        }
                        // Reached only after the gate passes, and still inside the AutomationFlag
                        // scope opened above.
                        this.BoardName = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same forwarding and gating pattern as BoardName, applied to ConnectionType.
        /// </summary>
        InterfaceConnectionType IPmMABXAssignment.ConnectionType
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<InterfaceConnectionType> method = (torneTec.Common.Automation.STAInvoker.STACallWrapper<InterfaceConnectionType>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<InterfaceConnectionType>), this, "torneTec.PlatformManagement.Automation.IPmMABXAssignment.get_ConnectionType");
                    return this.m_STAInvoker.Call<InterfaceConnectionType>(method);
                }
                using (new AutomationFlag(true))
                {
                    return this.ConnectionType;
                }
            }
            set
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<InterfaceConnectionType> method = (torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<InterfaceConnectionType>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<InterfaceConnectionType>), this, "torneTec.PlatformManagement.Automation.IPmMABXAssignment.set_ConnectionType");
                    this.m_STAInvoker.Call<InterfaceConnectionType>(method, value);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (((data != null) && (data.Length == 2)) && ((data[0] is bool) && !((bool) data[0])))
                        {
                            string message = data[1] as string;
                            if (message != null)
                            {
                                throw new InvalidOperationException(message);
                            }
                        }
                        this.ConnectionType = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for NetClient; the setter gate is the same as the one on BoardName.
        /// </summary>
        string IPmMABXAssignment.NetClient
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<string> method = (torneTec.Common.Automation.STAInvoker.STACallWrapper<string>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmMABXAssignment.get_NetClient");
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
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<string> method = (torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<string>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<string>), this, "torneTec.PlatformManagement.Automation.IPmMABXAssignment.set_NetClient");
                    this.m_STAInvoker.Call<string>(method, value);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (((data != null) && (data.Length == 2)) && ((data[0] is bool) && !((bool) data[0])))
                        {
                            string message = data[1] as string;
                            if (message != null)
                            {
                                throw new InvalidOperationException(message);
                            }
                        }
                        this.NetClient = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for Mode. This accessor does not call SupportsAssignmentMode itself, so
        /// callers that need to know whether a mode is accepted can query that separately first.
        /// </summary>
        AssignmentMode IPmMABXAssignment.Mode
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<AssignmentMode> method = (torneTec.Common.Automation.STAInvoker.STACallWrapper<AssignmentMode>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<AssignmentMode>), this, "torneTec.PlatformManagement.Automation.IPmMABXAssignment.get_Mode");
                    return this.m_STAInvoker.Call<AssignmentMode>(method);
                }
                using (new AutomationFlag(true))
                {
                    return this.Mode;
                }
            }
            set
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<AssignmentMode> method = (torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<AssignmentMode>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<AssignmentMode>), this, "torneTec.PlatformManagement.Automation.IPmMABXAssignment.set_Mode");
                    this.m_STAInvoker.Call<AssignmentMode>(method, value);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (((data != null) && (data.Length == 2)) && ((data[0] is bool) && !((bool) data[0])))
                        {
                            string message = data[1] as string;
                            if (message != null)
                            {
                                throw new InvalidOperationException(message);
                            }
                        }
                        this.Mode = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern, with the automation value typed int.
        /// </summary>
        int IPmMABXAssignment.SerialNumber
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<int> method = (torneTec.Common.Automation.STAInvoker.STACallWrapper<int>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmMABXAssignment.get_SerialNumber");
                    return this.m_STAInvoker.Call<int>(method);
                }
                using (new AutomationFlag(true))
                {
                    return this.SerialNumber;
                }
            }
            set
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<int> method = (torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<int>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<int>), this, "torneTec.PlatformManagement.Automation.IPmMABXAssignment.set_SerialNumber");
                    this.m_STAInvoker.Call<int>(method, value);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (((data != null) && (data.Length == 2)) && ((data[0] is bool) && !((bool) data[0])))
                        {
                            string message = data[1] as string;
                            if (message != null)
                            {
                                throw new InvalidOperationException(message);
                            }
                        }
                        this.SerialNumber = value;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the query along with its argument, using the two-parameter STACallWrapper that
        /// carries Mode and returns the bool. This member has no configuration gate because nothing
        /// is written.
        /// </summary>
        bool IPmMABXAssignment.SupportsAssignmentMode(AssignmentMode Mode)
        {
            if (this.m_STAInvoker.InvokeRequired)
            {
                // The delegate is bound without the argument; Mode is handed to Call separately,
                // so the invoker supplies it when it runs the bound method.
                torneTec.Common.Automation.STAInvoker.STACallWrapper<bool, AssignmentMode> method = (torneTec.Common.Automation.STAInvoker.STACallWrapper<bool, AssignmentMode>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<bool, AssignmentMode>), this, "torneTec.PlatformManagement.Automation.IPmMABXAssignment.SupportsAssignmentMode");
                return this.m_STAInvoker.Call<bool, AssignmentMode>(method, Mode);
            }
            using (new AutomationFlag(true))
            {
                return this.SupportsAssignmentMode(Mode);
            }
        }
    }
}
