/*
 * Supplies board details of a DS1401 platform, built on BoardDetailsBase, in two forms.
 * String-valued ...Internal properties are marked Browsable for a property grid, and typed values
 * are exposed through the explicit IPmMABXBoardDetails implementation for COM clients. Most string
 * overrides return the base value unchanged, while RuntimeCounterInternal turns a minute count
 * into hours-and-minutes text. Each interface getter first checks the per-instance STAInvoker;
 * when a marshalled call is needed, it re-enters itself through the invoker. Otherwise it reads
 * the matching class member while an AutomationFlag set to true is held for the duration of the
 * read.
 */
namespace torneTec.PlatformObjects
{
    using torneTec.PlatformObjects.RDV.Resources;
    using torneTec.PlatformManagement.Automation;
    using System;
    using System.Runtime.InteropServices;
    using torneTec.Common.Automation;
    using System.ComponentModel;


    /// <summary>
    /// Class Implementation <see cref="IPmMABXBoardDetails"/>
    /// </summary>
    [ComDefaultInterface(typeof(IPmMABXBoardDetails))]
    [ComVisible(true)]
    public class MABXBoardDetails : RDV.BoardDetailsBase, IPmMABXBoardDetails
    {

        #region members

        /// <summary>
        /// STA Invoker
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        #endregion


        #region methods

        /// <summary>
        /// MABXBoardDetails
        /// </summary>
        /// <param name="device"></param>
        public MABXBoardDetails(DS1401Platform device)
            : base(device)
        {
            
        }

        #endregion

        #region public properties

        /// <summary>
        /// <see cref="BoardDetailsBase.PortAddress"/>
        /// </summary>
        public override int PortAddress 
        { 
            get
            {
                // Only forwards to the base value; the explicit IPmMABXBoardDetails.PortAddress
                // further down reads this property.
                return base.PortAddress;
            }
        }
		
		#endregion
		#region internal properties
        /// <summary>
        /// <see cref="RDV.BoardDetailsBase.BoardVersionInternal"/>
        /// </summary>
        [Browsable(true)]
        public override string BoardVersionInternal
        {
            get
            {
                // Like the other ...Internal overrides, this returns the base value unchanged; the
                // override is where Browsable(true) is attached.
                return base.BoardVersionInternal;
            }
        }
        /// <summary>
        /// <see cref="RDV.BoardDetailsBase.BusFrequencyInternal"/>
        /// </summary>
        [Browsable(true)]
        public override string BusFrequencyInternal
        {
            get
            {
                return base.BusFrequencyInternal;
            }
        }
        /// <summary>
        /// <see cref="RDV.BoardDetailsBase.PortAddressInternal"/>
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        public override string PortAddressInternal
        {
            get
            {
                // ReadOnly(true) makes a property grid show this value as not editable; it is the
                // only override here that carries that attribute.
                return base.PortAddressInternal;
            }
        }
        /// <summary>
        /// <see cref="RDV.BoardDetailsBase.ProcessorFrequencyInternal"/>
        /// </summary>
        [Browsable(true)]
        public override string ProcessorFrequencyInternal
        {
            get
            {
                return base.ProcessorFrequencyInternal;
            }
        }
        /// <summary>
        /// <see cref="RDV.BoardDetailsBase.ProcessorTypeInternal"/>
        /// </summary>
        [Browsable(true)]
        public override string ProcessorTypeInternal
        {
            get
            {
                return base.ProcessorTypeInternal;
            }
        }
        /// <summary>
        /// <see cref="RDV.BoardDetailsBase.SerialNumberInternal"/>
        /// </summary>
        [Browsable(true)]
        public override string SerialNumberInternal
        {
            get
            {
                return base.SerialNumberInternal;
            }
        }
        /// <summary>
        /// <see cref="RDV.BoardDetailsBase.ProcessorStateInternal"/>
        /// </summary>

        [Browsable(true)]
        public override ProcessorState ProcessorStateInternal
        {
            get
            {
                // Unlike its neighbours, this one passes through a ProcessorState value rather
                // than text.
                return base.ProcessorStateInternal;
            }
        }
        /// <summary>
        /// <see cref="RDV.BoardDetailsBase.ProcessorTemperatureInternal"/>
        /// </summary> 
        [Browsable(true)]
        public override string ProcessorTemperatureInternal
        {
            get
            {
                return base.ProcessorTemperatureInternal;
            }
        }
        /// <summary>
        /// <see cref="RDV.BoardDetailsBase.BatteryVoltageInternal"/>
        /// </summary>
        [Browsable(true)]
        public override string BatteryVoltageInternal
        {
            get
            {
                return base.BatteryVoltageInternal;
            }
        }
        /// <summary>
        /// <see cref="RDV.BoardDetailsBase.BoardTemperatureInternal"/>
        /// </summary>
        [Browsable(true)]
        public override string BoardTemperatureInternal
        {
            get
            {
                return base.BoardTemperatureInternal;
            }
        }
        /// <summary>
        /// <see cref="RDV.BoardDetailsBase.RuntimeCounterInternal"/>
        /// </summary>
        [Browsable(true)]
        public override string RuntimeCounterInternal
        {
            get
            {
                // The result stays as the resource default when the counter is missing, unparsable
                // or not positive.
                string result = RDVResources.IDS_DEFAULT_VALUE;
                int minutes = 0;
                // TryParse leaves minutes at 0 on failure, so null or non-numeric text falls into
                // the default branch below.
                Int32.TryParse(base.RuntimeCounterInternal, out minutes);
                //without zero access time will not be given.
                if (minutes > 0)
                {
                    //time is given in minutes
                    TimeSpan runTime = new TimeSpan(0, minutes, 0);
                    //format is in hrs:mins:secs 
                    result = runTime.ToString();
                    // TimeSpan.ToString gives [d.]hh:mm:ss, and the seconds are always 00 here, so
                    // cutting at the last colon drops just the seconds. For example, 150 minutes
                    // gives 02:30:00 and then 02:30, while 1500 minutes gives 1.01:00:00 and then
                    // 1.01:00, keeping the day count in front.
                    int indexOfSecs = result.LastIndexOf(":");
                    result = result.Substring(0, indexOfSecs);

                }
                return result;
            }
        }
        #endregion

        #region IPmMABXBoardDetails Members

        /// <summary>
        /// <see cref="IPmMABXBoardDetails.BoardTemperature"/>
        /// </summary>
        double IPmMABXBoardDetails.BoardTemperature
        {
            get
            {
                // When the current thread needs marshalling, the same interface getter is called
                // again through the invoker and its result is returned. The cast to
                // IPmMABXBoardDetails is needed because an explicit implementation is reachable
                // only through an interface reference.
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<double>(() => ((IPmMABXBoardDetails)this).BoardTemperature);
                }
                // The flag object is disposed when the using block ends, including when the read
                // throws.
                using (new AutomationFlag(true))
                {
                    // A simple name cannot bind to an explicit interface implementation, so this
                    // reads the class member rather than recursing into this getter.
                    return BoardTemperature;
                }
            }
        }

        /// <summary>
        /// <see cref="IPmMABXBoardDetails.BatteryVoltage"/>
        /// </summary>
        double IPmMABXBoardDetails.BatteryVoltage
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<double>(() => ((IPmMABXBoardDetails)this).BatteryVoltage);
                }
                using (new AutomationFlag(true))
                {
                    return BatteryVoltage;
                }
            }
        }

        /// <summary>
        /// <see cref="IPmMABXBoardDetails.ProcessorTemperature"/>
        /// </summary>
        double IPmMABXBoardDetails.ProcessorTemperature
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<double>(() => ((IPmMABXBoardDetails)this).ProcessorTemperature);
                }
                using (new AutomationFlag(true))
                {
                    return ProcessorTemperature;
                }
            }
        }

        /// <summary>
        /// <see cref="IPmMABXBoardDetails.PortAddress"/>
        /// </summary>
        int IPmMABXBoardDetails.PortAddress
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<int>(() => ((IPmMABXBoardDetails)this).PortAddress);
                }
                using (new AutomationFlag(true))
                {
                    // Resolves to the PortAddress override above, which returns the base value.
                    return PortAddress;
                }
            }
        }

        /// <summary>
        /// <see cref="IPmMABXBoardDetails.ProcessorType"/>
        /// </summary>
        string IPmMABXBoardDetails.ProcessorType
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<string>(() => ((IPmMABXBoardDetails)this).ProcessorType);
                }
                using (new AutomationFlag(true))
                {
                    // Returns the typed value, whereas the grid shows ProcessorTypeInternal as
                    // text.
                    return ProcessorType;
                }
            }
        }

        /// <summary>
        /// <see cref="IPmMABXBoardDetails.ProcessorState"/>
        /// </summary>
        ProcessorState IPmMABXBoardDetails.ProcessorState
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<ProcessorState>(() => ((IPmMABXBoardDetails)this).ProcessorState);
                }
                using (new AutomationFlag(true))
                {
                    return ProcessorState;
                }
            }
        }

        /// <summary>
        /// <see cref="IPmMABXBoardDetails.ProcessorFrequency"/>
        /// </summary>
        double IPmMABXBoardDetails.ProcessorFrequency
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<double>(() => ((IPmMABXBoardDetails)this).ProcessorFrequency);
                }
                using (new AutomationFlag(true))
                {
                    return ProcessorFrequency;
                }
            }
        }

        /// <summary>
        /// <see cref="IPmMABXBoardDetails.SerialNumber"/>
        /// </summary>
        int IPmMABXBoardDetails.SerialNumber
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<int>(() => ((IPmMABXBoardDetails)this).SerialNumber);
                }
                using (new AutomationFlag(true))
                {
                    // The interface type is int here, while the grid-facing SerialNumberInternal
                    // is a string.
                    return SerialNumber;
                }
            }
        }

        /// <summary>
        /// <see cref="IPmMABXBoardDetails.BoardVersion"/>
        /// </summary>
        string IPmMABXBoardDetails.BoardVersion
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<string>(() => ((IPmMABXBoardDetails)this).BoardVersion);
                }
                using (new AutomationFlag(true))
                {
                    // Every getter in this region repeats the same two-branch pattern; only the
                    // type argument of Call and the member read differ, and the type argument must
                    // match the type the interface declares.
                    return BoardVersion;
                }
            }
        }

        /// <summary>
        /// <see cref="IPmMABXBoardDetails.BusFrequency"/>
        /// </summary>
        double IPmMABXBoardDetails.BusFrequency
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Call<double> matches the double that the interface declares for
                    // BusFrequency.
                    return m_STAInvoker.Call<double>(() => ((IPmMABXBoardDetails)this).BusFrequency);
                }
                using (new AutomationFlag(true))
                {
                    return BusFrequency;
                }
            }
        }

        #endregion

    }
}
