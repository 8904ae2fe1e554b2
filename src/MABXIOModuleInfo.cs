/*
 * Presents the controller's I/O board type, revision and serial text as read-only, expandable
 * properties for a property grid. Each getter asks the device for one value by key and shows a
 * default resource text when the device has none or returns "-" or an empty string. On an
 * exception, a getter rethrows when the device is automated and otherwise shows the default.
 * UpdateGUI tells listeners that all three values may have changed, so a grid reads them again.
 */
#region Using directives
using System;
using System.ComponentModel;
using torneTec.PlatformObjects.RDV.Resources;
using torneTec.Visualization.PropertyGrid;
#endregion

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// The expandable converter lets a grid show this object as a node whose three properties open
    /// beneath the parent property.
    /// </summary>
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class MABXIOModuleInfo
    {
        #region Members
        /// <summary>
        /// Source of all three values; it is set once by the constructor, and the getters need it
        /// to be non-null.
        /// </summary>
        private DS1401Platform m_device = null;
        /// <summary>
        /// Lookup keys passed to GetDevicePropertyValue, one per displayed property.
        /// </summary>
        private static string IDS_IOBOARD_TYPE = "IOBoardType";
        private static string IDS_IOBOARD_REVISION = "IOBoardrevision";
        private static string IDS_IOBOARD_SERIAL = "IOBoardseries";


        #endregion

        #region Events

        /// <summary>
        /// Raised only by UpdateGUI, never by the getters themselves.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Didn't use the par constructor because if used, design time editors for accessing the properties will not appear.
        /// This class is not used directly in the class that holds the property,
        /// instead the class DS1401Platform is used for holding the property "MABXIOModuleInfo".
        /// </summary>
        /// <param name="device"></param>
        public MABXIOModuleInfo(DS1401Platform device)
        {
            m_device = device;
        }

        #endregion



        /// <summary>
        /// Raises one notification per property, with names that must match the property names
        /// exactly, and does nothing when no one is subscribed. An exception from a handler stops
        /// the remaining notifications and is not passed to the caller.
        /// </summary>
        public void UpdateGUI()
        {
            try
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IOBoardTypeInternal"));
                    PropertyChanged(this, new PropertyChangedEventArgs("IOBoardrevisionInternal"));
                    PropertyChanged(this, new PropertyChangedEventArgs("IOBoardseriesInternal"));
                }
            }
            catch (Exception)
            {
            }
        }

        #region Properties
        /// <summary>
        /// NotifyParentProperty makes a grid refresh the parent property when this value is
        /// reported as changed.
        /// </summary>
        [LocalizableDisplayName("IDS_DISPLAY_NAME_MABX_IOBOARD_TYPE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_MABX_IOBOARD_TYPE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [SortOrderAttribute(16600)]
        [torneTec.Visualization.HelpIDAttribute(50339868)]
        [NotifyParentProperty(true)]
        public string IOBoardTypeInternal
        {
            get
            {
                object result;
                try
                {
                    // A false return means the device has no value for the key, and the default
                    // text is used. A true return still falls back to the default when the value
                    // is "-" or empty.
                    if (m_device.GetDevicePropertyValue(IDS_IOBOARD_TYPE, out result))
                    {
                        // A result that is not a string makes the cast throw, which the catch
                        // below handles like any other failure.
                        if ("-" == (string)result || "" == (string)result)
                        {
                            result = RDVResources.IDS_DEFAULT_VALUE;
                        }
                    }
                    else
                    {
                        result = RDVResources.IDS_DEFAULT_VALUE;
                    }
                }
                catch (Exception ex)
                {
                    // Automated callers receive the error, while interactive display shows the
                    // default text instead of raising it.
                    if (m_device.IsAutomated)
                    {
                        throw ex;
                    }

                    result = RDVResources.IDS_DEFAULT_VALUE;
                }

                return (string)result;
            }
        }

        [LocalizableDisplayName("IDS_DISPLAY_NAME_MABX_IOBOARD_REVISION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_MABX_IOBOARD_REVISION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [SortOrderAttribute(16400)]
        [torneTec.Visualization.HelpIDAttribute(50339869)]
        [NotifyParentProperty(true)]
        public string IOBoardrevisionInternal
        {
            get
            {
                object result;
                try
                {
                    // Same lookup and fallbacks as IOBoardTypeInternal, using the revision key.
                    if (m_device.GetDevicePropertyValue(IDS_IOBOARD_REVISION, out result))
                    {
                        if ("-" == (string)result || "" == (string)result)
                        {
                            result = RDVResources.IDS_DEFAULT_VALUE;
                        }
                    }
                    else
                    {
                        result = RDVResources.IDS_DEFAULT_VALUE;
                    }
                }
                catch (Exception ex)
                {
                    if (m_device.IsAutomated)
                    {
                        throw ex;
                    }

                    result = RDVResources.IDS_DEFAULT_VALUE;
                }

                return (string)result;
            }
        }

        [LocalizableDisplayName("IDS_DISPLAY_NAME_MABX_IOBOARD_SERIAL", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_MABX_IOBOARD_SERIAL", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [SortOrderAttribute(16500)]
        [torneTec.Visualization.HelpIDAttribute(50339870)]
        [NotifyParentProperty(true)]
        public string IOBoardseriesInternal
        {
            get
            {
                object result;
                try
                {
                    // Same lookup and fallbacks, using the serial key; note that the property name
                    // differs from the key text.
                    if (m_device.GetDevicePropertyValue(IDS_IOBOARD_SERIAL, out result))
                    {
                        if ("-" == (string)result || "" == (string)result)
                        {
                            result = RDVResources.IDS_DEFAULT_VALUE;
                        }
                    }
                    else
                    {
                        result = RDVResources.IDS_DEFAULT_VALUE;
                    }
                }
                catch (Exception ex)
                {
                    if (m_device.IsAutomated)
                    {
                        throw ex;
                    }

                    result = RDVResources.IDS_DEFAULT_VALUE;
                }

                return (string)result;
            }
        }

        #endregion
    }
}
