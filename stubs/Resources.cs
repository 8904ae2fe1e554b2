/*
 * Stand-in for the framework's resources (torneTec.PlatformBase): the texts of RDVResources.restext and
 * CommonResources.restext, and the grid attributes that resolve their keys in them.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace torneTec.PlatformObjects.RDV.Resources
{
    public static class RDVResources
    {
        public static readonly ResourceManager ResourceManager = new ResourceManager(typeof(RDVResources).FullName, typeof(RDVResources).Assembly);

        public static string IDS_DEFAULT_VALUE => ResourceManager.GetString(nameof(IDS_DEFAULT_VALUE));

        public static string IDS_PROPERTY_NOT_AVAILABLE => ResourceManager.GetString(nameof(IDS_PROPERTY_NOT_AVAILABLE));

        public static string IDS_INDEX_OUT_OF_RANGE => ResourceManager.GetString(nameof(IDS_INDEX_OUT_OF_RANGE));

        public static string IDS_EXCEPTION_UNABLE_TO_CREATE_IOPLATFORM_COLLECTION => ResourceManager.GetString(nameof(IDS_EXCEPTION_UNABLE_TO_CREATE_IOPLATFORM_COLLECTION));

        public static string IDS_EXCEPTION_UNABLE_TO_READ_MEMORY_CONFIGURATION => ResourceManager.GetString(nameof(IDS_EXCEPTION_UNABLE_TO_READ_MEMORY_CONFIGURATION));

        public static string IDS_EXCEPTION_NOT_CONNECTED => ResourceManager.GetString(nameof(IDS_EXCEPTION_NOT_CONNECTED));

        public static string IDS_EXCEPTION_NOT_ALLOWED_WHILE_CONNECTED => ResourceManager.GetString(nameof(IDS_EXCEPTION_NOT_ALLOWED_WHILE_CONNECTED));

        public static string IDS_EXCEPTION_INVALID_ASSIGNMENT => ResourceManager.GetString(nameof(IDS_EXCEPTION_INVALID_ASSIGNMENT));

        public static string IDS_EXCEPTION_OPERATION_NOT_POSSIBLE => ResourceManager.GetString(nameof(IDS_EXCEPTION_OPERATION_NOT_POSSIBLE));

        public static string IDS_EXCEPTION_FILE_NOT_FOUND => ResourceManager.GetString(nameof(IDS_EXCEPTION_FILE_NOT_FOUND));
    }
}

namespace torneTec.PlatformObjects.Common.Resources
{
    public static class CommonResources
    {
        public static readonly ResourceManager ResourceManager = new ResourceManager(typeof(CommonResources).FullName, typeof(CommonResources).Assembly);

        public static string IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED => ResourceManager.GetString(nameof(IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
    }
}

namespace torneTec.Visualization
{
    [AttributeUsage(AttributeTargets.All)]
    public class HelpIDAttribute : Attribute
    {
        public HelpIDAttribute(int helpId)
        {
            HelpId = helpId;
        }

        public int HelpId { get; }
    }
}

namespace torneTec.Visualization.PropertyGrid
{
    /// <summary>
    /// Finds a text by its key in a resource class of an assembly.
    /// </summary>
    internal static class ResourceText
    {
        public static string Get(string resourceKey, string resourceBaseName, string assemblyName)
        {
            return new ResourceManager(resourceBaseName, Assembly.Load(assemblyName)).GetString(resourceKey) ?? resourceKey;
        }
    }

    public class LocalizableDisplayNameAttribute : DisplayNameAttribute
    {
        public LocalizableDisplayNameAttribute(string resourceKey, string resourceBaseName, string assemblyName)
            : base(ResourceText.Get(resourceKey, resourceBaseName, assemblyName))
        {
        }
    }

    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        public LocalizableDescriptionAttribute(string resourceKey, string resourceBaseName, string assemblyName)
            : base(ResourceText.Get(resourceKey, resourceBaseName, assemblyName))
        {
        }
    }

    public class LocalizableCategoryAttribute : CategoryAttribute
    {
        public LocalizableCategoryAttribute(string resourceKey, string resourceBaseName, string assemblyName, int sortOrder = 0)
            : base(ResourceText.Get(resourceKey, resourceBaseName, assemblyName))
        {
            SortOrder = sortOrder;
        }

        public int SortOrder { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class SortOrderAttribute : Attribute
    {
        public SortOrderAttribute(int sortOrder)
        {
            SortOrder = sortOrder;
        }

        public int SortOrder { get; }
    }
}
