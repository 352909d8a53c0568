/*
 * Partial group-axis code that reads the normalcy mode and commands an angle move. GetNormalcyMode
 * turns two integer device parameters into NormalcyType and NormalcyPlane values and checks each
 * against its enum. MoveAngle packs its arguments into one request, checks the two arrays, sends
 * the request and checks the typed reply. On each failure path shown here, LastLibraryError,
 * LastError and LastStatus are set before MMCException is raised, so after catching, callers can
 * read those fields for the error.
 */
using System;
using System.Collections.Generic;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
using System.ServiceModel.Channels;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
  public partial class MMCGroupAxis : MMCAxis, IMMCGroupAxis
  {
    /// <summary>
    /// Get the NormalcyType and NormalcyPlane parameters
    /// </summary>
    /// <param name="normalcyType">out NormalcyType</param>
    /// <param name="normalcyPlane">out NormalcyPlane</param>
    public void GetNormalcyMode(out NormalcyType normalcyType, out NormalcyPlane normalcyPlane)
    {
      // Index 0 of the op-mode parameter is read as an int and cast only after the enum check, so
      // an out-of-range device value is reported as a data error instead of becoming an undefined
      // NormalcyType.
      int nt = GetIntParameter(MMC_BOOLEAN_PARAMETER_LIST_ENUM.MMC_NORMALCY_OP_MODE, 0);
      if (!SimpleEnumHelper.IsValidValue(typeof(NormalcyType), nt))
      {
        LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
        LastError = MMCErrors.NC_OK;
        LastStatus = 0;
        MMCException.Throw(this.hndl, "GetNormalcyMode - invalid NormalcyType", 0, MMCConnection.GetDestinationAddress(this.hndl), AxisName, AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0);
      }

      normalcyType = (NormalcyType)nt;

      int np = GetIntParameter(MMC_BOOLEAN_PARAMETER_LIST_ENUM.MMC_NORMALCY_COORDS, 0);
      if (!SimpleEnumHelper.IsValidValue(typeof(NormalcyPlane), np))
      {
        // An invalid plane is tolerated only when normalcy is off: no plane is in use then, so
        // XYPlane is returned and no error is raised.
        if (normalcyType == NormalcyType.NormalcyNone)
        {
          // No normalcy - use default coordiantes and continue
          normalcyPlane = NormalcyPlane.XYPlane;
          return;
        }

        LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
        LastError = MMCErrors.NC_OK;
        LastStatus = 0;
        MMCException.Throw(this.hndl, "GetNormalcyMode - invalid NormalcyPlane", 0, MMCConnection.GetDestinationAddress(this.hndl), AxisName, AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0);
      }
      normalcyPlane = (NormalcyPlane)np;
    }

    public void MoveAngle(double[] centerPoint, double angle, double helixPos, double velocity, double acceleration, double deceleration, double jerk, double[] transitionParameter, NC_MC_COORD_AXES plain, MC_COORD_SYSTEM_ENUM coordSystem, NC_TRANSITION_MODE_ENUM transitionMode, MC_BUFFERED_MODE_ENUM bufferMode, byte superimposed, byte execute)
    {
      // The axis name and reference are carried in the request so that the errors raised below can
      // name the axis.
      MoveAngleArgsIN ia = new MoveAngleArgsIN
      {
        Angle = angle,
        HelixPos = helixPos,
        Velocity = velocity,
        Acceleration = acceleration,
        Deceleration = deceleration,
        Jerk = jerk,
        Plain = plain,
        CoordSystem = coordSystem,
        TransitionMode = transitionMode,
        BufferMode = bufferMode,
        Superimposed = superimposed,
        Execute = execute,
        AxisName = AxisName,
        AxisReference = AxisReference
      };
      // centerPoint must be non-null and hold at most 3 values; a shorter array fills the start of
      // ia.CenterPoint. For example, two values go into elements 0 and 1, and element 2 keeps
      // whatever the request object already held.
      if ((null == centerPoint) || (centerPoint.Length > 3))
      {
        LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
        LastError = MMCErrors.NC_OK;
        LastStatus = 0;
        MMCException.Throw(this.hndl, String.Format("MoveAngle: CenterPoint parameter is invalid. The array is limited to {0} elements", 3), ia.CommandID, MMCConnection.GetDestinationAddress(this.hndl), ia.AxisName, ia.AxisReference, LibraryErrors.MMC_USER_ARGUMENT_ERR, MMCErrors.NC_OK, 0);
      }
      centerPoint?.CopyTo(ia.CenterPoint, 0);

      // Same rule for transitionParameter, with a limit of 16 values copied from index 0.
      if ((null == transitionParameter) || (transitionParameter.Length > 16))
      {
        LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
        LastError = MMCErrors.NC_OK;
        LastStatus = 0;
        MMCException.Throw(this.hndl, String.Format("MoveAngle: Transition parameter is invalid. The array is limited to {0} elements", 16), ia.CommandID, MMCConnection.GetDestinationAddress(this.hndl), ia.AxisName, ia.AxisReference, LibraryErrors.MMC_USER_ARGUMENT_ERR, MMCErrors.NC_OK, 0);
      }
      transitionParameter?.CopyTo(ia.TransitionParameter, 0);

      IOutParam oa = new DefaultOutputFBArgs();
      DefaultOutputFBArgs oArgs;
      try
      {
        SendMessage(ia, ref oa);
      }
      catch (MMCException eRes)
      {
        // Errors from SendMessage are mirrored into the Last* fields before being rethrown, so
        // those fields match the data-error paths above.
        LastLibraryError = eRes.LibraryError;
        LastError = eRes.MMCError;
        LastStatus = eRes.Status;
        throw eRes;
      }

      // The reply must be a DefaultOutputFBArgs; any other reply type is reported as a data error
      // with the request data from ia.DataOut() attached.
      oArgs = oa as DefaultOutputFBArgs;

      if (null == oArgs)
      {
        LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
        LastError = MMCErrors.NC_OK;
        LastStatus = 0;
        MMCException.Throw(this.hndl, "MoveAngle Exception", ia.CommandID, MMCConnection.GetDestinationAddress(this.hndl), ia.AxisName, ia.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, ia.DataOut());
      }
      CheckDeviceError("MoveAngle", ia, oArgs);
    }
  }
}
