/*
 * Reports a device's flash and RAM sizes in two forms: display strings for the property grid, and
 * byte counts for COM automation. The string properties read named values from the DS1401Platform
 * given to the constructor. They fall back to a default resource text when a value is missing, is
 * a placeholder, or cannot be read outside automation. The private int properties refuse to run
 * while the device is disconnected; they then parse those same strings with GetByteInterpretation,
 * and any parse failure becomes a COMException. The explicit IPmMABXMemoryInfo getters reach the
 * int properties through the STA invoker inside an AutomationFlag scope, and UpdateGUI tells grid
 * listeners to re-read the three strings.
 */
namespace torneTec.PlatformObjects
{
    using torneTec.PlatformManagement.Automation;
    using torneTec.PlatformObjects.Common.Resources;
    using torneTec.PlatformObjects.RDV.Resources;
    using torneTec.Visualization;
    using System;
    using System.ComponentModel;
    using System.Resources;
    using System.Runtime.InteropServices;

    [ComVisible(true), TypeConverter(typeof(ExpandableObjectConverter)), ComDefaultInterface(typeof(IPmMABXMemoryInfo))]
    public class MABXMemoryInfo : IPmMABXMemoryInfo
    {
        /// <summary>
        /// Keys passed to GetDevicePropertyValue; each display property looks up its value under
        /// one of these three names.
        /// </summary>
        private static string IDS_FLASH_EPROM_SIZE = "FlashEPROMSize";
        private static string IDS_GLOBAL_RAM_SIZE = "GlobalRAMSize";
        private static string IDS_LOCAL_RAM_SIZE = "LocalRAMSize";
        /// <summary>
        /// Backing delegate for PropertyChanged. It is changed only through the compare-and-swap
        /// loops below and is invoked by UpdateGUI.
        /// </summary>
        private PropertyChangedEventHandler m_PropertyChangedEventHandler;
        /// <summary>
        /// Device whose property store, connection state and automation state every getter queries;
        /// set once by the constructor.
        /// </summary>
        private DS1401Platform m_device;
        private torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();

        /// <summary>
        /// The custom add and remove accessors replace the backing field atomically without taking
        /// a lock.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler original = this.m_PropertyChangedEventHandler;
                PropertyChangedEventHandler comparand;
                // Retry loop: build the combined delegate from the snapshot, then store it only if
                // the field still equals that snapshot. If another thread changed the field in the
                // meantime, CompareExchange returns the newer value. The loop takes that as the
                // new snapshot and combines again, so no concurrent subscription is lost.
                do
                {
                    comparand = original;
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler) Delegate.Combine(comparand, value);
                    original = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.m_PropertyChangedEventHandler, updated, comparand);
                }
                while (original != comparand);
            }
            remove
            {
                PropertyChangedEventHandler original = this.m_PropertyChangedEventHandler;
                PropertyChangedEventHandler comparand;
                // Mirror of add, using Delegate.Remove. Removing a handler that is not subscribed
                // leaves the delegate unchanged, so the exchange succeeds and the loop exits after
                // one pass.
                do
                {
                    comparand = original;
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler) Delegate.Remove(comparand, value);
                    original = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.m_PropertyChangedEventHandler, updated, comparand);
                }
                while (original != comparand);
            }
        }

        /// <summary>
        /// Stores the device only; nothing is read from it until a getter runs.
        /// </summary>
        public MABXMemoryInfo(DS1401Platform device)
        {
            this.m_device = device;
        }

        /// <summary>
        /// Converts text of the form "&lt;integer&gt; &lt;unit&gt;" into bytes, where unit is
        /// GByte, MByte or KByte in any letter case. Example: "512 MByte" gives 512 * 0x100000 =
        /// 536870912. A non-numeric first part or any other unit throws, and text without a space
        /// fails when parts[1] is read. The callers catch every exception and report it as a
        /// COMException.
        /// </summary>
        private int GetByteInterpretation(string strRep)
        {
            // Only parts[0] and parts[1] are used, so any tokens after the unit are ignored. Two
            // spaces in a row leave parts[1] empty, which hits the unknown-unit throw.
            string[] parts = strRep.Split(new char[] { ' ' });
            int num = 0;
            if (!int.TryParse(parts[0], out num))
            {
                throw new Exception();
            }
            StringComparer ordinalIgnoreCase = StringComparer.OrdinalIgnoreCase;
            if (ordinalIgnoreCase.Compare(parts[1], "GByte") == 0)
            {
                // checked makes overflow throw instead of wrapping. "1 GByte" gives 1073741824,
                // but "2 GByte" would be 2147483648, above int.MaxValue, so it throws
                // OverflowException, which the callers turn into the memory-configuration
                // COMException.
                num = checked(num * 0x40000000);
            }
            else if (ordinalIgnoreCase.Compare(parts[1], "MByte") == 0)
            {
                num = checked(num * 0x100000);
            }
            else if (ordinalIgnoreCase.Compare(parts[1], "KByte") == 0)
            {
                num = checked(num * 0x400);
            }
            else
            {
                throw new Exception();
            }
            return num;
        }

        /// <summary>
        /// Raises PropertyChanged for the three display properties so a bound grid re-reads them.
        /// Exceptions from handlers are swallowed, and one thrown partway through skips the
        /// notifications still to come.
        /// </summary>
        public void UpdateGUI()
        {
            try
            {
                if (this.m_PropertyChangedEventHandler != null)
                {
                    this.m_PropertyChangedEventHandler(this, new PropertyChangedEventArgs("FlashEpromSizeInternal"));
                    this.m_PropertyChangedEventHandler(this, new PropertyChangedEventArgs("GlobalRamSizeInternal"));
                    this.m_PropertyChangedEventHandler(this, new PropertyChangedEventArgs("LocalRamSizeInternal"));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// NotifyParentProperty(true) makes a change here refresh the parent property in the grid,
        /// where this object is shown through ExpandableObjectConverter.
        /// </summary>
        [torneTec.Visualization.PropertyGrid.LocalizableDisplayName("IDS_DISPLAY_NAME_FLASH_EEPROM_SIZE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase"), torneTec.Visualization.PropertyGrid.SortOrder(18500), HelpID(50339853), NotifyParentProperty(true), torneTec.Visualization.PropertyGrid.LocalizableDescription("IDS_DESCRIPTION_FLASH_EEPROM_SIZE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        public string FlashEpromSizeInternal
        {
            get
            {
                object value;
                try
                {
                    // A false return, "-" and "" all map to the default resource text, so the grid
                    // never shows an empty or dash entry from the device. A true return with a
                    // null value is passed through as null, because neither comparison matches it.
                    if (this.m_device.GetDevicePropertyValue(IDS_FLASH_EPROM_SIZE, out value))
                    {
                        // The cast is inside the try, so a non-string value raises
                        // InvalidCastException and is handled by the catch below like any other
                        // read failure.
                        if (("-" == ((string) value)) || ("" == ((string) value)))
                        {
                            value = global::torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_DEFAULT_VALUE;
                        }
                    }
                    else
                    {
                        value = global::torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_DEFAULT_VALUE;
                    }
                }
                catch (Exception exception)
                {
                    // Outside automation, a failed read is hidden behind the default text; under
                    // automation the exception is rethrown so the caller sees it.
                    if (!this.m_device.IsAutomated)
                    {
                        value = global::torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_DEFAULT_VALUE;
                    }
                    else
                    {
                        throw exception;
                    }
                }
                return (string) value;
            }
        }

        /// <summary>
        /// Same lookup, placeholder and failure handling as FlashEpromSizeInternal, keyed by
        /// IDS_GLOBAL_RAM_SIZE.
        /// </summary>
        [torneTec.Visualization.PropertyGrid.SortOrder(18400), torneTec.Visualization.PropertyGrid.LocalizableDescription("IDS_DESCRIPTION_GLOBAL_RAM_SIZE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase"), HelpID(50339854), NotifyParentProperty(true), torneTec.Visualization.PropertyGrid.LocalizableDisplayName("IDS_DISPLAY_NAME_GLOBAL_RAM_SIZE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        public string GlobalRamSizeInternal
        {
            get
            {
                object value;
                try
                {
                    if (this.m_device.GetDevicePropertyValue(IDS_GLOBAL_RAM_SIZE, out value))
                    {
                        if (("-" == ((string) value)) || ("" == ((string) value)))
                        {
                            value = global::torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_DEFAULT_VALUE;
                        }
                    }
                    else
                    {
                        value = global::torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_DEFAULT_VALUE;
                    }
                }
                catch (Exception exception)
                {
                    if (!this.m_device.IsAutomated)
                    {
                        value = global::torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_DEFAULT_VALUE;
                    }
                    else
                    {
                        throw exception;
                    }
                }
                return (string) value;
            }
        }

        /// <summary>
        /// Same lookup, placeholder and failure handling again, keyed by IDS_LOCAL_RAM_SIZE.
        /// </summary>
        [torneTec.Visualization.PropertyGrid.SortOrder(18300), torneTec.Visualization.PropertyGrid.LocalizableDescription("IDS_DESCRIPTION_LOCAL_RAM_SIZE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase"), HelpID(50339855), torneTec.Visualization.PropertyGrid.LocalizableDisplayName("IDS_DISPLAY_NAME_LOCAL_RAM_SIZE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase"), NotifyParentProperty(true)]
        public string LocalRamSizeInternal
        {
            get
            {
                object value;
                try
                {
                    if (this.m_device.GetDevicePropertyValue(IDS_LOCAL_RAM_SIZE, out value))
                    {
                        if (("-" == ((string) value)) || ("" == ((string) value)))
                        {
                            value = global::torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_DEFAULT_VALUE;
                        }
                    }
                    else
                    {
                        value = global::torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_DEFAULT_VALUE;
                    }
                }
                catch (Exception exception)
                {
                    if (!this.m_device.IsAutomated)
                    {
                        value = global::torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_DEFAULT_VALUE;
                    }
                    else
                    {
                        throw exception;
                    }
                }
                return (string) value;
            }
        }

        /// <summary>
        /// Byte-count view that, within this class, only the IPmMABXMemoryInfo getter reads;
        /// Browsable(false) keeps it off the grid.
        /// </summary>
        [Browsable(false)]
        private int FlashEPROMSize
        {
            get
            {
                // Checked before any device read, so a disconnected device yields the not-readable
                // COMException instead of having the default display text parsed.
                if (ConnectionState.Disconnected == this.m_device.ConnectionState)
                {
                    throw new COMException(global::torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED);
                }
                // Goes through the display property, so the same placeholder and fallback rules
                // apply to the text that gets parsed.
                string sizeText = this.FlashEpromSizeInternal;
                int byteInterpretation = 0;
                try
                {
                    byteInterpretation = this.GetByteInterpretation(sizeText);
                }
                catch (Exception)
                {
                    // Every failure from GetByteInterpretation, including overflow and a missing
                    // unit, becomes this single COMException; the original exception is not
                    // attached to it.
                    throw new COMException(global::torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_EXCEPTION_UNABLE_TO_READ_MEMORY_CONFIGURATION);
                }
                return byteInterpretation;
            }
        }

        /// <summary>
        /// Same disconnect check and parsing as FlashEPROMSize, reading GlobalRamSizeInternal.
        /// </summary>
        [Browsable(false)]
        private int GlobalRAMSize
        {
            get
            {
                if (ConnectionState.Disconnected == this.m_device.ConnectionState)
                {
                    throw new COMException(global::torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED);
                }
                string sizeText = this.GlobalRamSizeInternal;
                int byteInterpretation = 0;
                try
                {
                    byteInterpretation = this.GetByteInterpretation(sizeText);
                }
                catch (Exception)
                {
                    throw new COMException(global::torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_EXCEPTION_UNABLE_TO_READ_MEMORY_CONFIGURATION);
                }
                return byteInterpretation;
            }
        }

        /// <summary>
        /// Same disconnect check and parsing as FlashEPROMSize, reading LocalRamSizeInternal.
        /// </summary>
        [Browsable(false)]
        private int LocalRAMSize
        {
            get
            {
                if (ConnectionState.Disconnected == this.m_device.ConnectionState)
                {
                    throw new COMException(global::torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED);
                }
                string sizeText = this.LocalRamSizeInternal;
                int byteInterpretation = 0;
                try
                {
                    byteInterpretation = this.GetByteInterpretation(sizeText);
                }
                catch (Exception)
                {
                    throw new COMException(global::torneTec.PlatformObjects.RDV.Resources.RDVResources.IDS_EXCEPTION_UNABLE_TO_READ_MEMORY_CONFIGURATION);
                }
                return byteInterpretation;
            }
        }

        /// <summary>
        /// COM entry point. It forwards through the invoker when required and otherwise reads the
        /// private FlashEPROMSize, so the disconnect and parse COMExceptions reach the automation
        /// client.
        /// </summary>
        int IPmMABXMemoryInfo.FlashEPROMSize
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<int> method = (torneTec.Common.Automation.STAInvoker.STACallWrapper<int>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmMABXMemoryInfo.get_FlashEPROMSize");
                    return this.m_STAInvoker.Call<int>(method);
                }
                // The flag lives only for the read and is disposed when the read returns or
                // throws.
                using (torneTec.Common.Automation.AutomationFlag flag = new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return this.FlashEPROMSize;
                }
            }
        }

        /// <summary>
        /// Same forwarding and flag scope, reading the private GlobalRAMSize.
        /// </summary>
        int IPmMABXMemoryInfo.GlobalRAMSize
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<int> method = (torneTec.Common.Automation.STAInvoker.STACallWrapper<int>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmMABXMemoryInfo.get_GlobalRAMSize");
                    return this.m_STAInvoker.Call<int>(method);
                }
                using (torneTec.Common.Automation.AutomationFlag flag = new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return this.GlobalRAMSize;
                }
            }
        }

        /// <summary>
        /// Same forwarding and flag scope, reading the private LocalRAMSize.
        /// </summary>
        int IPmMABXMemoryInfo.LocalRAMSize
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<int> method = (torneTec.Common.Automation.STAInvoker.STACallWrapper<int>) Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmMABXMemoryInfo.get_LocalRAMSize");
                    return this.m_STAInvoker.Call<int>(method);
                }
                using (torneTec.Common.Automation.AutomationFlag flag = new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return this.LocalRAMSize;
                }
            }
        }
    }
}
