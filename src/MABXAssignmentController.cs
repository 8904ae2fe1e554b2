/*
 * Checks that a platform's assignment settings are complete for its assignment mode. The mode is
 * read from the platform's internal device interface. Mode 1 needs a board name, mode 2 needs a
 * nonzero serial number, and a network connection also needs a net client name. When a message
 * wrapper is present, at most one message is shown, for the first rule that fails.
 */
#region using

using System;

using torneTec.PlatformObjects.RDV;
using torneTec.PlatformBase;
using torneTec.PlatformBase.Messages;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.MessageHandler;
using torneTec.Common.MessageHandler.MessageWrapper;

using CmnDS = torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;

#endregion

namespace torneTec.PlatformObjects
{
    public class MABXAssignmentController : AssignmentControllerBase
    {
        #region Constructors

        public MABXAssignmentController(torneTec.PlatformObjects.DS1401Platform device)
            : base(device)
        {
        }

        #endregion // Constructors

        #region Public methods

        /// <summary>
        /// Checks if the device has a valid assignment.
        /// </summary>
        /// <returns>TRUE if the assignment is correct.</returns>
        public override bool CheckAssignmentParameter()
        {
            long assignmentMode = 0;
            bool validAssignment = true;
            CmnDS._Device devInt;
          
            // If the internal interfaces are not a _Device, no checks run and the method returns
            // true.
            devInt = m_platform.PoInternalInterfaces as CmnDS._Device;
            if (devInt != null)
            {
                CmnDS.IDeviceAssignment devAssignInt = devInt as CmnDS.IDeviceAssignment;
                // Without the assignment interface, the mode checks are skipped, but the net
                // client check below still runs.
                if (devAssignInt != null)
                {             
                
                    string boardName = this.BoardName;
                    int serialNumber = this.SerialNumber;
                    
                    assignmentMode = devAssignInt.AssignmentMode;

                    switch (assignmentMode)
                    {
                        // Modes other than 1 and 2, including 0, need no extra parameters.
                        case 0:
                            // Automatic assignment no parameters needed 
                            break;
                        case 1:
                            if (boardName.Equals(""))
                            {
                                if (MessageWrapper != null)
                                    using (IContext _ = this.MessageWrapper.CreateLazyContext(new IDS_INVALID_ASSIGNMENT_PARAMS_BOARD_NAME()))
                                        _.Show();
                                validAssignment = false;
                            }
                            break;
                        case 2:
                            // Zero means no serial number. For example, mode 2 with serial 0 shows
                            // the serial-number message and returns false.
                            if (serialNumber == 0)
                            {
                                if (MessageWrapper != null)
                                    using (IContext _ = this.MessageWrapper.CreateLazyContext(new IDS_INVALID_ASSIGNMENT_PARAMS_SERIAL_NUMBER()))
                                        _.Show();
                                validAssignment = false;
                            }
                            break;
                        default:
                            break;
                    }
                }

                if (ConnectionType == InterfaceConnectionType.NetConnection && this.NetClient.Equals(""))
                {
                    // The net client check only reports when the earlier checks passed, so one
                    // call never shows two messages. If an earlier check failed, the result is
                    // already false.
                    if (validAssignment)
                    {
                        if (MessageWrapper != null)
                            using (IContext _ = this.MessageWrapper.CreateLazyContext(new IDS_INVALID_ASSIGNMENT_PARAMS_NET_CLIENT()))
                                _.Show();
                        validAssignment = false;
                    }
                }
            }
            return validAssignment;
        }
        #endregion // Public methods
    }
}
