/*
 * Builds a read-only collection of IO platforms for a DS1401 platform and exposes it to COM
 * clients through IPmIOPlatforms. The constructor reads three device properties from the platform
 * in a fixed order. Only if all three reads succeed does it add one MABXIOPlatform built from
 * them; any failed read aborts construction with a COMException. Nothing else in the class writes
 * to the list, so Count, the enumerator, Item and Contains all read the same single-entry list.
 * Item accepts either a string name or a boxed int position.
 */
namespace torneTec.PlatformObjects
{
    using System;
    using torneTec.Common.Types.Automation;
    using System.Collections;
    using torneTec.PlatformManagement.Automation;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using torneTec.PlatformObjects.RDV.Resources;
    using System.Collections.Generic;

    /// <summary>
    /// Class Implementation <see cref="IPmIOPlatforms"/>
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmIOPlatforms))]
    public class DS1401IOPlatforms : IPmIOPlatforms
    {
        #region Members

        // to keep track of all the IO platforms belonging to Platform DS1401
        private List<MABXIOPlatform> m_ioPlatforms;
        /// <summary>
        /// Property keys passed to GetDevicePropertyValue; the constructor needs all three values
        /// before it can build its entry.
        /// </summary>
        private static string IDS_IO_BOARD_TYPE = "IOBoardType";
        private static string IDS_IO_BOARD_SERIES = "IOBoardseries";
        private static string IDS_IO_BOARD_REVISION = "IOBoardrevision";
        #endregion 
                
        /// <summary>
        /// DS1401IOPlatforms
        /// </summary>
        /// <param name="platform"></param>
        public DS1401IOPlatforms(DS1401Platform platform)
        {
            m_ioPlatforms = new List<MABXIOPlatform>();
           
            //create a entry in the collection.
            if (m_ioPlatforms != null)
            {
                object typeValue;

                // Each read runs only if the previous one succeeded, so success ends up false at
                // the first failed read, or true when all three succeeded.
                bool success = platform.GetDevicePropertyValue(IDS_IO_BOARD_TYPE, out typeValue);

                object serialValue;


                if (success)
                {
                    success = platform.GetDevicePropertyValue(IDS_IO_BOARD_SERIES, out serialValue);

                    object revisionValue;
                    if (success)
                    {
                        success = platform.GetDevicePropertyValue(IDS_IO_BOARD_REVISION, out revisionValue);
                        if (success)
                        {
                            // The values arrive as object; a value that is not a string throws
                            // InvalidCastException here, and that exception is not turned into the
                            // COMException below.
                            string boardRevision = (string)revisionValue;
                            string boardtype = (string)typeValue;
                            string serial = (string)serialValue;

                            // The board type string fills both the second and the fifth
                            // constructor argument, and the entry is fixed to
                            // IOPlatformType.UseLocalModules.
                            MABXIOPlatform ioPlatform = new MABXIOPlatform(boardRevision, boardtype, serial, IOPlatformType.UseLocalModules, boardtype);
                            m_ioPlatforms.Add(ioPlatform);
                        }
                    }
                }

                // Reached with success false when any of the three reads failed; no entry has been
                // added in that case, because Add runs only after the third read succeeds.
                if (!success)
                {
                    throw new COMException(RDVResources.IDS_EXCEPTION_UNABLE_TO_CREATE_IOPLATFORM_COLLECTION);                    
                }
            }
            else
            {
                throw new COMException(RDVResources.IDS_EXCEPTION_UNABLE_TO_CREATE_IOPLATFORM_COLLECTION);
            }
        }

        #region IPmIOPlatforms Members

        /// <summary>
        /// <see cref="IPmIOPlatforms.Count"/>
        /// </summary>
        int IPmIOPlatforms.Count
        {
            get
            {
                // Once the constructor has returned this is 1, since every failed path throws
                // before the constructor returns.
                return m_ioPlatforms.Count;
            }
        }

        /// <summary>
        /// <see cref="IPmIOPlatforms.GetEnumerator"/>
        /// </summary>
        IEnumerator IPmIOPlatforms.GetEnumerator()
        {           
            return new GenericEnumeratorWrapper(m_ioPlatforms.GetEnumerator());
        }


        /// <summary>
        /// <see cref="IPmIOPlatforms.Item"/>
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        object IPmIOPlatforms.Item(object Index)
        {
            // A null Index throws NullReferenceException at the GetType check below, which lies
            // outside the try block.
            object item = null;
            // integer and string type of arguments can be passed.
            if (Index.GetType() == typeof(string))
            {
                // based on the string type of information all IO platforms are compared based on their name.
                string matchingIOPlatform = (string)Index;
                IPmIOPlatform currentIOPlatform = null;

                foreach (IPmIOPlatform ioPlatform in m_ioPlatforms)
                {
                    // The first platform whose Name matches exactly wins; if none matches, the
                    // caller gets an ArgumentException rather than a null result.
                    if (ioPlatform.Name.Equals(matchingIOPlatform))
                    {
                        currentIOPlatform = ioPlatform;
                        break;
                    }
                }
                if (currentIOPlatform != null)
                {
                    item = currentIOPlatform;
                }
                else
                {
                    throw new ArgumentException(RDVResources.IDS_INDEX_OUT_OF_RANGE);
                }
            }
            else
            {
                // integer type of argument is passed.
                try
                {
                    // The unboxing cast succeeds only for a boxed int, so a boxed long, short or
                    // double raises InvalidCastException. A position outside 0 to Count-1 (here
                    // only 0 is valid) raises ArgumentOutOfRangeException, and the catch turns
                    // both into ArgumentException.
                    int intIndex = (int)Index;
                    item = m_ioPlatforms[intIndex];
                }
                catch (Exception)
                {
                    throw new ArgumentException(RDVResources.IDS_INDEX_OUT_OF_RANGE);
                }
            }
            return item;
        }

        /// <summary>
        /// <see cref="IPmIOPlatforms.Contains"/>
        /// </summary>
        /// <param name="ioPlatformName"></param>
        /// <returns></returns>
        bool IPmIOPlatforms.Contains(string ioPlatformName)
        {
            bool isFound = false;
            // A null name yields false instead of an exception, unlike the string path of Item.
            if ((m_ioPlatforms != null) && (ioPlatformName != null))
            {
                foreach (IPmIOPlatform ioPlatform in m_ioPlatforms)
                {
                    // Calling Equals on the argument means a platform whose Name is null is simply
                    // not matched.
                    if (ioPlatformName.Equals(ioPlatform.Name))
                    {
                        isFound = true;
                        break;
                    }
                }
            }
            return isFound;
        }

        #endregion

    }
}
