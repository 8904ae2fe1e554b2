/*
 * Stand-in for the framework's property objects (torneTec.PlatformBase): general settings, board
 * details and the real-time application, each reading and writing the platform's board values, and
 * the host's measurement service.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.RDV;
using torneTec.PlatformObjects.RDV.Resources;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// The host's service for measurement data.
    /// </summary>
    public class DsDaqAccessService
    {
    }

    public abstract class GeneralSettingsBase : INotifyPropertyChanged
    {
        private readonly PhsPlatformBase m_device;

        protected GeneralSettingsBase(PhsPlatformBase device)
        {
            m_device = device;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual OnlineCalibrationBehavior ResumeOnlineCalibrationBehavior
        {
            get { return m_device.GetDeviceValue("ResumeOnlineCalibrationBehavior", OnlineCalibrationBehavior.KeepDeviceValues); }
            set { m_device.SetDevicePropertyValue("ResumeOnlineCalibrationBehavior", value); }
        }

        public virtual bool DisplayStatusInformation
        {
            get { return m_device.GetDeviceValue("DisplayStatusInformation", false); }
            set { m_device.SetDevicePropertyValue("DisplayStatusInformation", value); }
        }

        public virtual OnlineCalibrationBehavior StartOnlineCalibrationBehavior
        {
            get { return m_device.GetDeviceValue("StartOnlineCalibrationBehavior", OnlineCalibrationBehavior.KeepDeviceValues); }
            set { m_device.SetDevicePropertyValue("StartOnlineCalibrationBehavior", value); }
        }

        public virtual bool EnableVariableObserver
        {
            get { return m_device.GetDeviceValue("EnableVariableObserver", false); }
            set { m_device.SetDevicePropertyValue("EnableVariableObserver", value); }
        }

        public virtual bool EnableObserveMeasurementsOnline
        {
            get { return m_device.GetDeviceValue("ObserveMeasurementsOnline", false); }
            set { m_device.SetDevicePropertyValue("ObserveMeasurementsOnline", value); }
        }

        public virtual DsDaqAccessService MeasurementService { get; set; }

        public AutomaticReconnectBehavior AutomaticReconnectBehavior
        {
            get { return m_device.GetDeviceValue("AutomaticReconnectBehavior", AutomaticReconnectBehavior.Off); }
            set { m_device.SetDevicePropertyValue("AutomaticReconnectBehavior", value); }
        }

        protected bool SupportsResumeOnlineCalibrationBehavior(OnlineCalibrationBehavior behavior)
        {
            return Enum.IsDefined(typeof(OnlineCalibrationBehavior), behavior);
        }

        protected bool SupportsStartOnlineCalibrationBehavior(OnlineCalibrationBehavior behavior)
        {
            return Enum.IsDefined(typeof(OnlineCalibrationBehavior), behavior);
        }

        public void UpdateGridProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace torneTec.PlatformObjects.RDV
{
    /// <summary>
    /// The board's details: typed values for automation, texts for the grid.
    /// </summary>
    public abstract class BoardDetailsBase : INotifyPropertyChanged
    {
        private readonly PhsPlatformBase m_device;

        protected BoardDetailsBase(PhsPlatformBase device)
        {
            m_device = device;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets a board value as its text, or the default text when the board has none.
        /// </summary>
        private string Text(string name)
        {
            string text = m_device.GetDeviceValue(name, "");
            return text == "" || text == "-" ? RDVResources.IDS_DEFAULT_VALUE : text;
        }

        /// <summary>
        /// Gets a board value as the given type; refused when the board has none.
        /// </summary>
        private T Value<T>(string name)
        {
            object value;
            if (!m_device.GetDevicePropertyValue(name, out value))
                throw new COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE);
            return torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.DeviceValue.As<T>(value);
        }

        public virtual int PortAddress => Value<int>("PortAddress");

        public virtual string BoardVersionInternal => Text("BoardVersion");

        public virtual string BusFrequencyInternal => Text("BusFrequency");

        public virtual string PortAddressInternal => Text("PortAddress");

        public virtual string ProcessorFrequencyInternal => Text("ProcessorFrequency");

        public virtual string ProcessorTypeInternal => Text("ProcessorType");

        public virtual string SerialNumberInternal => Text("SerialNumber");

        public virtual ProcessorState ProcessorStateInternal => ProcessorState;

        public virtual string ProcessorTemperatureInternal => Text("ProcessorTemperature");

        public virtual string BatteryVoltageInternal => Text("BatteryVoltage");

        public virtual string BoardTemperatureInternal => Text("BoardTemperature");

        /// <summary>
        /// Gets the board's runtime counter in minutes.
        /// </summary>
        public virtual string RuntimeCounterInternal => Text("RuntimeCounter");

        protected double BoardTemperature => Value<double>("BoardTemperature");

        protected double BatteryVoltage => Value<double>("BatteryVoltage");

        protected double ProcessorTemperature => Value<double>("ProcessorTemperature");

        protected string ProcessorType => Value<string>("ProcessorType");

        protected ProcessorState ProcessorState => m_device.GetProcessorState();

        protected double ProcessorFrequency => Value<double>("ProcessorFrequency");

        protected int SerialNumber => Value<int>("SerialNumber");

        protected string BoardVersion => Value<string>("BoardVersion");

        protected double BusFrequency => Value<double>("BusFrequency");

        public void UpdateGridProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The application loaded on the board.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class RealTimeApplication : IPmRealTimeApplication, INotifyPropertyChanged
    {
        private readonly PhsPlatformBase m_platform;

        public RealTimeApplication(PhsPlatformBase platform)
        {
            m_platform = platform;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string FullPath => m_platform.GetDeviceValue("LoadedApplication", "");

        public string Name => Path.GetFileNameWithoutExtension(FullPath);

        [Browsable(false)]
        public DateTime BuildDateTime => m_platform.GetDeviceValue("LoadedApplicationDate", DateTime.MinValue);

        public string BuildDateTimeInternal => BuildDateTime == DateTime.MinValue ? RDVResources.IDS_DEFAULT_VALUE : BuildDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        public void UpdateGridProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
