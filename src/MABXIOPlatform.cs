/*
 * Holds fixed, read-only details of one I/O platform module and exposes them to COM through
 * IPmIOPlatform. All values are set in the constructor. Only the serial number is converted when
 * read: it is parsed from text into a number.
 */
#region using

using System;
using System.Runtime.InteropServices;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.PlatformObjects;

#endregion

namespace torneTec.PlatformObjects
{
    #region IOPlatform wrapper

    /// <summary>
    /// Helper class holds the I/O platform moudules of a platform
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmIOPlatform))]
    public class MABXIOPlatform : IPmIOPlatform
    {
        private string m_boardRevision;
        private string m_name;
        private string m_serialNumber;
        private IOPlatformType m_type;
        private string m_description;

        public MABXIOPlatform(string boardRevision, string name, string serialNumber, IOPlatformType type, string description)
        {
            m_boardRevision = boardRevision;
            m_name = name;
            m_serialNumber = serialNumber;
            m_type = type;
            m_description = description;
        }

        #region IPmIOPlatform Member

        public string BoardRevision
        {
            get { return m_boardRevision; }
        }

        /// <summary>
        /// DisplayName and Name both return the same stored name.
        /// </summary>
        public string DisplayName
        {
            get { return m_name; }
        }

        public string Name
        {
            get { return m_name; }
        }

        public int SerialNumber
        {
            get
            {
                uint i;
                // The text is parsed as an unsigned value and then cast to int. Values above
                // int.MaxValue wrap to negative numbers, for example "4294967295" becomes -1.
                if (UInt32.TryParse(m_serialNumber, out i))
                {
                    return (int)i;
                }
                // Null, empty, negative or non-numeric text gives 0, the same value used when
                // there is no serial number.
                return 0;
            }
        }

        public IOPlatformType Type
        {
            get { return m_type; }
        }

        public string Description
        {
            get { return m_description; }
        }

        #endregion

    }

    #endregion
}
