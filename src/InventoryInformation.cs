/*
 * Wraps a device version stream so its module version and XML version data can be read as
 * inventory information. When there is no stream, or the stream returns null for a value, the text
 * "---" is shown instead.
 */
#region using

using System.Dynamic;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Timers;
using System.Xml.Serialization;

using torneTec.Common.MessageHandler;
using torneTec.Common.MessageHandler.MessageWrapper;
using torneTec.PlatformBase;
using torneTec.PlatformBase.Messages;
using torneTec.PlatformManagement.Automation;
using torneTec.Visualization.PropertyGrid;
using CmnDS = torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;

#endregion

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// The converter lets a property grid expand this object and list its properties under the
    /// parent property.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class InventoryInformation : IPmInventoryInformation
    {
        private CmnDS.IDeviceVersionStream m_versionStream;

        public InventoryInformation(CmnDS.IDeviceVersionStream versionStream)
        {
            m_versionStream = versionStream;
        }

        [LocalizableDisplayName("IDS_DISPLAY_NAME_MODULE_VERSION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_MODULE_VERSION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        string IPmInventoryInformation.ModuleVersion
        {
            // If either the stream or its ModuleVersion is null, the result is "---", so callers
            // never get null.
            get { return m_versionStream?.ModuleVersion ?? "---"; }
        }

        /// <summary>
        /// Explicit interface members are reached only through an IPmInventoryInformation
        /// reference, not through the class type.
        /// </summary>
        string IPmInventoryInformation.XMLInventoryInformation
        {
            get { return m_versionStream?.VersionStream ?? "---"; }
        }
    }
}
