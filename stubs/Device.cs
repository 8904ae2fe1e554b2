/*
 * Stand-in for the DS1401 board and the device interfaces (CmnDS) through which a platform reaches it.
 * The board is a plain store of named values: it starts from a name=value board file (board.txt beside
 * the program, or the file that the environment variable DS1401_BOARD_FILE names) and reports each
 * write to the platform that created it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums
{
    public enum DeviceConnectionType
    {
        dctDeviceClient,
        dctNetworkClient
    }
}

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib
{
    public interface _Device
    {
    }

    public interface IDeviceAssignment
    {
        long AssignmentMode { get; }
    }

    public interface IDeviceProperties
    {
        void GetProperty(string name, out object value);

        void SetProperty(string name, object value);
    }

    public interface IDeviceVersionStream
    {
        string ModuleVersion { get; }

        string VersionStream { get; }
    }

    public interface IRTPDeviceEvents
    {
        int OnRealTimeApplicationLoaded(string realTimeApplicationName, string realTimeApplicationPath, object realTimeApplicationDate, bool realTimeApplicationInFlash);

        int OnRealTimeApplicationStarted(string realTimeApplicationName, string realTimeApplicationPath, object realTimeApplicationDate, bool realTimeApplicationInFlash);

        int OnRealTimeApplicationStopped(string realTimeApplicationName, string realTimeApplicationPath, object realTimeApplicationDate, bool realTimeApplicationInFlash);
    }

    public interface IConnectionDeviceEvents
    {
        int OnPlatformConnected();

        int OnPlatformDisconnected();

        int OnPlatformPlugged();

        int OnPlatformUnplugged();
    }

    public interface ICalibrationDeviceEvents
    {
        int OnPlatformOnlineCalibrationStarted();

        int OnPlatformOnlineCalibrationStarting();

        int OnPlatformOnlineCalibrationStartingFailed();

        int OnPlatformOnlineCalibrationStopped();
    }

    public interface IMeasurementDeviceEvents
    {
        int OnPlatformMeasurementDataLost();

        int OnPlatformMeasurementStarted();

        int OnPlatformMeasurementStarting();

        int OnPlatformMeasurementStartingFailed();

        int OnPlatformMeasurementStopped();
    }

    /// <summary>
    /// The board: named values, read and written.
    /// </summary>
    [Guid("1C042650-D828-40FC-BE13-252B87BEC2B3")]
    internal class Board : _Device, IDeviceProperties, IDeviceAssignment, IDeviceVersionStream
    {
        /// <summary>
        /// The environment variable that names another board file.
        /// </summary>
        public const string BoardFileVariable = "DS1401_BOARD_FILE";

        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        /// <summary>
        /// Called with the name of each value written.
        /// </summary>
        internal Action<string> Changed;

        public Board()
        {
            string file = Environment.GetEnvironmentVariable(BoardFileVariable) ?? Path.Combine(AppContext.BaseDirectory, "board.txt");
            foreach (string line in File.ReadAllLines(file))
            {
                int separator = line.IndexOf('=');
                if (separator > 0 && !line.StartsWith("#"))
                    m_values[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
        }

        public bool TryGetProperty(string name, out object value)
        {
            return m_values.TryGetValue(name, out value);
        }

        public void GetProperty(string name, out object value)
        {
            TryGetProperty(name, out value);
        }

        /// <summary>
        /// Stores the value; a board registered with an IP address is reached over the network at that address.
        /// </summary>
        public void SetProperty(string name, object value)
        {
            m_values[name] = value;
            if (Changed != null)
                Changed(name);
            if (name == "RegisterIPAddress" && value is string address && address.Length > 0)
            {
                SetProperty("DeviceConnection", DeviceConnectionType.dctNetworkClient);
                SetProperty("NetworkClient", address);
            }
        }

        public long AssignmentMode
        {
            get { return TryGetProperty("AssignmentMode", out object mode) ? Convert.ToInt64(mode, CultureInfo.InvariantCulture) : 0; }
        }

        public string ModuleVersion
        {
            get { return TryGetProperty("ModuleVersion", out object version) ? Convert.ToString(version, CultureInfo.InvariantCulture) : null; }
        }

        /// <summary>
        /// Gets the board's version values as an XML inventory, or null when it has none.
        /// </summary>
        public string VersionStream
        {
            get
            {
                XElement[] versions = m_values.Where(entry => entry.Key.EndsWith("Version")).Select(entry => new XElement("Version", new XAttribute("Name", entry.Key), entry.Value)).ToArray();
                return versions.Length == 0 ? null : new XElement("Inventory", versions).ToString();
            }
        }
    }

    /// <summary>
    /// Reads a board value as the type that its reader needs: values from the board file are texts.
    /// </summary>
    internal static class DeviceValue
    {
        public static T As<T>(object value)
        {
            if (value is T typed)
                return typed;
            if (typeof(T).IsEnum)
                return (T)(value is string text ? Enum.Parse(typeof(T), text) : Enum.ToObject(typeof(T), value));
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
