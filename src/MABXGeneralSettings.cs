/*
 * Exposes the controller's general settings to COM automation clients through the explicit
 * IPmMABXGeneralSettings members. The public overrides only pass values to GeneralSettingsBase and
 * choose which ones a property grid shows. Every explicit member first asks m_STAInvoker whether
 * the caller is on the wrong thread. If so, it wraps itself in a delegate and lets the invoker run
 * it again; the real work happens only on a call where InvokeRequired is false. That work runs
 * inside an AutomationFlag scope, and each setter first reads a lock entry from the application
 * domain's data and throws when configuration is refused.
 */
#region Using directives
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using torneTec.Common.Automation;
#endregion

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// Class representing the additional general settings, which are available for the MicroAutoBox.
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings))]
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class MABXGeneralSettings : GeneralSettingsBase, torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings
    {
        #region Members

        /// <summary>
        /// One invoker per settings object; every explicit interface member asks it whether the
        /// current call must move to another thread and, if so, hands itself to Call.
        /// </summary>
        STAInvoker m_STAInvoker = new STAInvoker();

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of the class MABXGeneralSettings.
        /// </summary>
        /// <param name="device">The belonging device platform.</param>
        public MABXGeneralSettings(DS1401Platform device)
            : base(device)
        {
        }
        #endregion

        #region Properties

        #region GeneralSettingsBase overrides
        /// <summary>
        /// Gets or sets the behavior that shall be applied when resuming online calibration.
        /// The corresponding value is saved in the platform configuration.
        /// </summary>
        [Browsable(true)]
        public override torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior ResumeOnlineCalibrationBehavior
        {
            // Pure pass-through: the override exists so that the Browsable attribute above can
            // show this value in a property grid, while reading and storing stay in
            // GeneralSettingsBase.
            get
            {
                return base.ResumeOnlineCalibrationBehavior;
            }
            set
            {
                base.ResumeOnlineCalibrationBehavior = value;
            }
        }

        /// <summary>
        /// Gets or sets if additional status messages shall be shown to the end user.
        /// </summary>
        [Browsable(true)]
        public override bool DisplayStatusInformation
        {
            // Same pass-through, overridden for the Browsable attribute; the explicit interface
            // member of the same name reads and writes through this property.
            get
            {
                return base.DisplayStatusInformation;
            }
            set
            {
                base.DisplayStatusInformation = value;
            }
        }

        /// <summary>
        /// Gets or sets the behavior that is applied when starting online calibration.
        /// </summary>
        [Browsable(true)]
        public override torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior StartOnlineCalibrationBehavior
        {
            // Pass-through to the base class, made visible in the grid; the explicit
            // StartOnlineCalibrationBehavior member ends up here.
            get
            {
                return base.StartOnlineCalibrationBehavior;
            }
            set
            {
                base.StartOnlineCalibrationBehavior = value;
            }
        }

        /// <summary>
        /// Gets or sets if results of SimLink observers are transfered to the client automatically.
        /// For MicroAutoBox, this property is not used and shall always be false.
        /// </summary>
        [Browsable(false)]
        public override bool EnableVariableObserver
        {
            // Hidden from the grid by Browsable(false); the value still goes to and from the base
            // class unchanged.
            get
            {
                return base.EnableVariableObserver;
            }
            set
            {
                base.EnableVariableObserver = value;
            }
        }

        /// <summary>
        /// Gets or sets if measurement values are observed automatically during online calibration.
        /// For MicroAutoBox, this property is not used and shall always be false.
        /// </summary>
        [Browsable(false)]
        public override bool EnableObserveMeasurementsOnline
        {
            // Hidden from the grid like EnableVariableObserver; get and set only forward to the
            // base class.
            get
            {
                return base.EnableObserveMeasurementsOnline;
            }
            set
            {
                base.EnableObserveMeasurementsOnline = value;
            }
        }

        /// <summary>
        /// Gets or sets the device manager that shall be used by torneTec ControlDesk to access measurement data of the device.
        /// </summary>
        [Browsable(false)]
        public override DsDaqAccessService MeasurementService
        {
            // Hidden from the grid; get and set hand the service object straight to and from the
            // base class.
            get
            {
                return base.MeasurementService;
            }
            set
            {
                base.MeasurementService = value;
            }
        }

        #endregion

        #region IPmMABXGeneralSettings members

        /// <summary>
        /// Gets or sets if additional status information is shown during e.g. automatic reconnect.
        /// If DisplayStatusInformation is set to true, message box are shown and user interaction is needed.
        /// This behavior is independent of whether PlatformManagement.Foundation.Application.GUIAllowed is true or false.
        /// </summary>
        bool torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings.DisplayStatusInformation
        {
            // If the caller is on the wrong thread, the getter runs itself again through the
            // invoker and returns that call's result; otherwise it reads the value directly.
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The delegate is bound by the accessor's full method name on this instance,
                    // because C# cannot name an explicit interface accessor as a method group. If
                    // the interface or the property is renamed, this string must change too, or
                    // CreateDelegate throws at run time.
                    STAInvoker.STACallWrapper<bool> RealCall = (STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings.get_DisplayStatusInformation");
                    // Call returns the value produced by the re-entered getter. The re-entry
                    // reaches the else branch only if InvokeRequired is false on the invoker's
                    // thread.
                    return m_STAInvoker.Call<bool>(RealCall);
                }
                else
                {
                    // The using block disposes the AutomationFlag on every exit, including a
                    // return or an exception, so its scope covers exactly this one property
                    // access.
                    using (AutomationFlag f = new AutomationFlag(true))
                    {
                        // Here this refers to the class's public DisplayStatusInformation
                        // override, not to this explicit member, so the call does not recurse; it
                        // ends in GeneralSettingsBase.
                        return this.DisplayStatusInformation;
                    }
                }
            }
            // Marshals like the getter, then checks the configuration lock before storing
            // anything.
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same by-name binding, here to the setter, with a delegate type that takes
                    // the new value and returns nothing.
                    STAInvoker.STACallWrapperVoid<bool> RealCall = (STAInvoker.STACallWrapperVoid<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<bool>), this, "torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings.set_DisplayStatusInformation");
                    m_STAInvoker.Call<bool>(RealCall, value);
                }
                else
                {
                    using (AutomationFlag f = new AutomationFlag(true))
                    {
                        // are configuration commands allowed for current observer
                        object[] err = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        // The lock entry is expected as a two-element array holding a bool flag
                        // and a message string; any other shape, or no entry at all, lets the
                        // write proceed. For example, {false, "locked"} throws
                        // InvalidOperationException("locked"), while {false, null}, {true,
                        // "locked"} or a missing entry all reach the assignment below.
                        if (err != null && err.Length == 2)
                        {
                            if (err[0] is bool)
                            {
                                if (((bool)err[0]) != true)
                                {
                                    string msg = err[1] as string;
                                    if (msg != null)
                                    {
                                        throw new System.InvalidOperationException(msg);
                                    }
                                }
                            }
                        }
                        // Reached only when the lock allowed the write; assigns through the public
                        // override, which stores the value in GeneralSettingsBase.
                        this.DisplayStatusInformation = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the behavior that shall be applied when resuming online calibration.
        /// The corresponding value is saved in the platform configuration.
        /// The value can not only be set in the full designtime client, but also in the configuration client, k-Role, and Automation.
        /// </summary>
        torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings.ResumeOnlineCalibrationBehavior
        {
            // Same marshalling pattern as DisplayStatusInformation: run again through the invoker
            // when on the wrong thread, otherwise read the public override inside an
            // AutomationFlag scope.
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior> RealCall = (STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>), this, "torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings.get_ResumeOnlineCalibrationBehavior");
                    return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>(RealCall);
                }
                else
                {
                    using (AutomationFlag f = new AutomationFlag(true))
                    {
                        return this.ResumeOnlineCalibrationBehavior;
                    }
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The name string must match this setter's full accessor name, and the
                    // delegate's type argument must match the property's enum type, or the binding
                    // fails at run time.
                    STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior> RealCall = (STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>), this, "torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings.set_ResumeOnlineCalibrationBehavior");
                    m_STAInvoker.Call<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>(RealCall, value);
                }
                else
                {
                    using (AutomationFlag f = new AutomationFlag(true))
                    {
                        // are configuration commands allowed for current observer
                        object[] err = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        // Same lock check as the other setters. A refusal throws before anything
                        // is stored, so a rejected write leaves the previous behavior in place.
                        if (err != null && err.Length == 2)
                        {
                            if (err[0] is bool)
                            {
                                if (((bool)err[0]) != true)
                                {
                                    string msg = err[1] as string;
                                    if (msg != null)
                                    {
                                        throw new System.InvalidOperationException(msg);
                                    }
                                }
                            }
                        }
                        // Goes to the public override, whose setter hands the value to
                        // GeneralSettingsBase.
                        this.ResumeOnlineCalibrationBehavior = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the behavior that is applied when trying to automatically reconnect to the device.
        /// </summary>
        torneTec.PlatformManagement.Automation.AutomaticReconnectBehavior torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings.AutomaticReconnectBehavior
        {
            // This class has no override for AutomaticReconnectBehavior, so the reads and writes
            // below use the member inherited from GeneralSettingsBase.
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.AutomaticReconnectBehavior> RealCall = (STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.AutomaticReconnectBehavior>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.AutomaticReconnectBehavior>), this, "torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings.get_AutomaticReconnectBehavior");
                    return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.AutomaticReconnectBehavior>(RealCall);
                }
                else
                {
                    using (AutomationFlag f = new AutomationFlag(true))
                    {
                        return this.AutomaticReconnectBehavior;
                    }
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Bound by name like the other setters; the enum type in the delegate must
                    // match the property type.
                    STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.AutomaticReconnectBehavior> RealCall = (STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.AutomaticReconnectBehavior>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.AutomaticReconnectBehavior>), this, "torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings.set_AutomaticReconnectBehavior");
                    m_STAInvoker.Call<torneTec.PlatformManagement.Automation.AutomaticReconnectBehavior>(RealCall, value);
                }
                else
                {
                    using (AutomationFlag f = new AutomationFlag(true))
                    {
                        // are configuration commands allowed for current observer
                        object[] err = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        // Identical lock check; a refused configuration throws here, before the
                        // inherited setter is reached.
                        if (err != null && err.Length == 2)
                        {
                            if (err[0] is bool)
                            {
                                if (((bool)err[0]) != true)
                                {
                                    string msg = err[1] as string;
                                    if (msg != null)
                                    {
                                        throw new System.InvalidOperationException(msg);
                                    }
                                }
                            }
                        }
                        // Inherited member; the value is stored only after the lock check has
                        // passed.
                        this.AutomaticReconnectBehavior = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the behavior that shall be applied when starting online calibration.
        /// The corresponding value is saved in the platform configuration.
        /// The value can not only be set in the full designtime client, but also in the configuration client, k-Role, and Automation.
        /// </summary>
        torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings.StartOnlineCalibrationBehavior
        {
            // Same thread hop and AutomationFlag scope, reading the public
            // StartOnlineCalibrationBehavior override.
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior> RealCall = (STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>), this, "torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings.get_StartOnlineCalibrationBehavior");
                    return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>(RealCall);
                }
                else
                {
                    using (AutomationFlag f = new AutomationFlag(true))
                    {
                        return this.StartOnlineCalibrationBehavior;
                    }
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior> RealCall = (STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>), this, "torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings.set_StartOnlineCalibrationBehavior");
                    m_STAInvoker.Call<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>(RealCall, value);
                }
                else
                {
                    using (AutomationFlag f = new AutomationFlag(true))
                    {
                        // are configuration commands allowed for current observer
                        object[] err = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        // Identical lock check; only a false flag paired with a non-null message
                        // blocks the write.
                        if (err != null && err.Length == 2)
                        {
                            if (err[0] is bool)
                            {
                                if (((bool)err[0]) != true)
                                {
                                    string msg = err[1] as string;
                                    if (msg != null)
                                    {
                                        throw new System.InvalidOperationException(msg);
                                    }
                                }
                            }
                        }
                        // Stores the value through the public override into GeneralSettingsBase.
                        this.StartOnlineCalibrationBehavior = value;
                    }
                }
            }
        }

        /// <summary>
        /// Specifies whether the defined OnlineCalibrationBehavior value is valid for the selected device or not.
        /// </summary>
        bool torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings.SupportsResumeOnlineCalibrationBehavior(torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior behavior)
        {
            // A method, unlike a property accessor, can be bound as a method group, so the
            // delegate is built from this cast to the interface rather than from a name string.
            // The cast selects this explicit implementation, which the invoker runs again with the
            // same argument.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool, torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior> RealCall = new STAInvoker.STACallWrapper<bool, torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>(((torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings)this).SupportsResumeOnlineCalibrationBehavior);
                return m_STAInvoker.Call<bool, torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>(RealCall, behavior);
            }
            else
            {
                using (AutomationFlag f = new AutomationFlag(true))
                {
                    // GeneralSettingsBase decides whether the behavior is valid; this member only
                    // adds the thread hop and the AutomationFlag scope.
                    return base.SupportsResumeOnlineCalibrationBehavior(behavior);
                }
            }
        }

        /// <summary>
        /// Specifies whether the defined OnlineCalibrationBehavior value is valid for the selected device or not.
        /// </summary>
        bool torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings.SupportsStartOnlineCalibrationBehavior(torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior behavior)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // Same method-group binding as SupportsResumeOnlineCalibrationBehavior, with the
                // behavior passed through unchanged.
                STAInvoker.STACallWrapper<bool, torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior> RealCall = new STAInvoker.STACallWrapper<bool, torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>(((torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings)this).SupportsStartOnlineCalibrationBehavior);
                return m_STAInvoker.Call<bool, torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>(RealCall, behavior);
            }
            else
            {
                using (AutomationFlag f = new AutomationFlag(true))
                {
                    // Validity comes from the base class; nothing is stored, so no lock check is
                    // needed here.
                    return base.SupportsStartOnlineCalibrationBehavior(behavior);
                }
            }
        }

        #endregion

        #endregion
    }
}
