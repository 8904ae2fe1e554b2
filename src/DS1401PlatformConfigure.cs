/*
 * Presents a DS1401 platform to a property grid as a read-only view. Each property getter forwards
 * to the platform object stored at construction, and the attributes attach localized names,
 * descriptions, categories, sort orders and help identifiers taken from resource classes. No value
 * is cached, so every read reflects the platform's state at that moment. The class defines no
 * setters, so nothing can be changed through it.
 */
namespace torneTec.PlatformObjects
{
    using System;
    using torneTec.Visualization;
    using torneTec.Visualization.PropertyGrid;
    using torneTec.PlatformObjects.Common.Resources;
    using torneTec.PlatformObjects.RDV.Resources;
    using torneTec.PlatformManagement.Automation;


    /// <summary>
    /// Property view of the DS1401 platform configuration
    /// </summary>
 
    public class DS1401PlatformConfigure
    {
        #region members

        /// <summary>
        /// basic platform
        /// </summary>
        private DS1401Platform platform;

        #endregion

        #region methods

        /// <summary>
        /// DS1401PlatformConfigure
        /// </summary>
        /// <param name="platform"></param>
 
        public DS1401PlatformConfigure(torneTec.PlatformObjects.DS1401Platform platform)
        {
            // The reference is stored as given, without a null check; a null platform only shows
            // up later, as a NullReferenceException in whichever getter is read first.
            this.platform = platform;
        }

        #endregion

        #region public properties

        /// <summary>
        /// Assignment
        /// </summary>
        [LocalizableDescription("IDS_DESCRIPTION_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 20000)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [HelpIDAttribute(50397189)]

        public  IPmMABXAssignment Assignment
        {
            get
            {
                // This property and GeneralSettings pass on interface-typed objects, whereas the
                // properties further down return strings.
                return this.platform.Assignment;
            }
        }

        /// <summary>
        /// general settings
        /// </summary>
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", -10000)]
        public IPmMABXGeneralSettings GeneralSettings
        {
            get
            {
                // GeneralSettings carries only a category attribute, so no localized display name,
                // description, sort order or help id is attached to it.
                return platform.GeneralSettings;
            }
        }

        /// <summary>
        /// Unique name
        /// </summary>
        [LocalizableDescription("IDS_DESCRIPTION_DISPLAY_NAME", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_DISPLAY_NAME", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [SortOrder(99900)]
        [HelpIDAttribute(50344027)]
        [LocalizableCategory("IDS_CATEGORY_COMMON", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", 99000)]

        public virtual string UniqueName
        {
            get
            {
                // The four properties in the common category share category value 99000. Their
                // SortOrder values are 99900, 99800, 99800 and 99700, which give UniqueName the
                // highest value and leave TypeInternal and ExperimentName tied.
                return this.platform.UniqueName;
            }
        }

        /// <summary>
        /// platform type
        /// </summary>
        [SortOrder(99800)]
        [HelpIDAttribute(50344028)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_PLATFORM_TYPE", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_PLATFORM_TYPE", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_COMMON", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", 99000)]
        public virtual string TypeInternal
        {
            get
            {
                // Virtual, like UniqueName and ExperimentName, so a derived view can replace this
                // forwarding with its own getter.
                return this.platform.TypeInternal;
            }
        }

        /// <summary>
        /// Currently loaded experiment
        /// </summary>
        [LocalizableCategory("IDS_CATEGORY_COMMON", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", 99000)]
        [SortOrder(99800)]
        [LocalizableDescription("IDS_DESCRIPTION_EXPERIMENT_NAME", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [HelpIDAttribute(50344059)]
        [LocalizableDisplayName("IDS_EXPERIMENT_PLATFORM_DISPLAYNAME", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        public virtual string ExperimentName
        {
            get
            {
                return this.platform.ExperimentName;
            }
        }

        /// <summary>
        /// Currently loaded experiment description
        /// </summary>
        [LocalizableDescription("IDS_DESCRIPTION_ACTIVE_VARIABLE_DESCRIPTION", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [SortOrder(99700)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ACTIVE_VARIABLE_DESCRIPTION", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_COMMON", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", 99000)]
        [HelpIDAttribute(50344029)]
        public string ActiveVariableDescriptionInternal
        {
            get
            {
                // Unlike the three properties above, this one is not virtual and cannot be
                // overridden by a derived view.
                return this.platform.ActiveVariableDescriptionInternal;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// String depiction of object
        /// </summary>
        /// <returns>All Properties</returns>
        public override string ToString()
        {
            // Returns fixed text that does not depend on any platform value, so wherever this
            // object is turned into a string it shows the same label.
            return "All Properties";
        }
        #endregion        
    }
}
