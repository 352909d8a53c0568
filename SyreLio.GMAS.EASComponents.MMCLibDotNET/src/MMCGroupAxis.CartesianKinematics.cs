/*
 * Sends kinematic-transform, Cartesian-transform and tracking commands for a group axis to the
 * motion controller. Almost every public method makes the same round trip. It fills an
 * input-arguments object, passes it with an output object to SendMessage, and casts the reply to
 * the type it expects. A transport exception is recorded in LastLibraryError, LastError and
 * LastStatus and rethrown. A reply of the wrong type records a data error and raises an
 * MMCException. Otherwise CheckDeviceError inspects the reply. The dual-head calls first reshape
 * their input through PrepareKinRefDualHead, and the deprecated and shorter overloads only forward
 * to other methods here.
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET {
    /// <summary>
    /// Automatically generated partial class to MMCGroupAxis.
    /// Group Axis class. 
    /// </summary>
    public partial class MMCGroupAxis : MMCAxis, SyreLio.GMAS.EASComponents.MMCLibDotNET.IMMCGroupAxis {
        /// <summary>
        /// Automatically generated from MMC function SetDualHeadCartesianKinematics.
        /// </summary>
        /// <param name="stInputDualRef"></param>
        public void SetDualHeadCartesianKinematics(SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_DUAL_HEAD_SET stInputDualRef)
        {
            // The caller's dual-head description is rebuilt into the controller's reference layout
            // before packing, so each node gets its type code and its three derived coefficients
            // from PrepareKinRefDualHead rather than the raw values.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_KIN_REF_DUAL_HEAD kinRefDualHead = PrepareKinRefDualHead(stInputDualRef);
            
            // The same SetKinTransformExArgsIN type serves the delta and Cartesian calls below;
            // here only the dual-head reference is filled in.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetKinTransformExArgsIN inParams=new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetKinTransformExArgsIN();
            inParams.KinReferenceDualHead = kinRefDualHead;
            inParams.AxisName = AxisName;
            inParams.AxisReference = AxisReference;
            // Execute, AxisName and AxisReference are taken from this instance's current state,
            // not from parameters, so they must be set on the object before this call.
            inParams.Execute = Execute;
            
            // The output object goes to SendMessage by ref and may be replaced there, which is why
            // its type is checked again after the call instead of being trusted.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam outParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
            try
            {
                // Sends the packed request and fills outParams with the reply; a failure in
                // transport or decoding surfaces as an MMCException.
                this.SendMessage(inParams,ref outParams);
            }
            catch(MMCException mmcEx)
            {
                // The error fields are copied before rethrowing so that LastLibraryError,
                // LastError and LastStatus describe the same failure the caller catches.
                LastLibraryError=mmcEx.LibraryError;
                LastError=mmcEx.MMCError;
                LastStatus=mmcEx.Status;
                throw(mmcEx);
            }
            // The as cast gives null instead of throwing when the reply is of another type, so a
            // mismatched reply is turned into the library data error below.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs outSdoParams = outParams as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs;
            if (outSdoParams == null)
            {
                // A wrong reply type counts as a library-side data error. The device code stays
                // NC_OK and the status 0 because no device result was read.
                LastLibraryError=LibraryErrors.MMC_LIB_DATA_ERR;
                LastError=MMCErrors.NC_OK;
                LastStatus=0;
                // The exception carries the command ID, the destination address for this handle,
                // the axis name and reference, and the outgoing bytes from DataOut, so the failing
                // request can be matched to what was sent.
                MMCException.Throw(
                    base.hndl,
                    "SetDualHeadCartesianKinematics Exception",
                    inParams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    inParams.AxisName,
                    inParams.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,0,inParams.DataOut(),null); 
            }
            // This line is reached only with a reply of the expected type. Errors the device
            // reports in that reply are raised here under this method's name.
            CheckDeviceError("SetDualHeadCartesianKinematics", inParams, outSdoParams); 
        }
	
        /// <summary>
        /// Automatically generated from MMC function SetDualHeadCartesianKinematicsUU.
        /// </summary>
        /// <param name="stInputDualRef"></param>
        /// <param name="linearUU"></param>
        /// <param name="rotaryUU"></param>
        public void SetDualHeadCartesianKinematicsUU(SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_DUAL_HEAD_SET stInputDualRef, byte linearUU, byte rotaryUU)
        {
            // The conversion is the same as in the non-UU variant, so the node type codes and
            // coefficients come out identical for the same input.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_KIN_REF_DUAL_HEAD kinRefDualHead = PrepareKinRefDualHead(stInputDualRef);
            // This differs from SetDualHeadCartesianKinematics only in the args type and in the
            // two user-unit bytes, which are passed through unchanged.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetKinTransformUuArgsIN inParams=new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetKinTransformUuArgsIN(){KinReferenceDualHead=kinRefDualHead,LinearUserUnits=linearUU,RotaryUserUnits=rotaryUU,AxisReference=AxisReference,AxisName=AxisName,Execute=Execute};
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam outParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
            try
            {
                // The request and reply handling from here on matches the non-UU variant step for
                // step.
                this.SendMessage(inParams,ref outParams);
            }
            catch(MMCException mmcEx)
            {
                // The last-error fields are updated before rethrowing, as in every method of this
                // class.
                LastLibraryError=mmcEx.LibraryError;
                LastError=mmcEx.MMCError;
                LastStatus=mmcEx.Status;
                throw(mmcEx);
            }
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs outSdoParams = outParams as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs;
            if (outSdoParams == null)
            {
                LastLibraryError=LibraryErrors.MMC_LIB_DATA_ERR;
                LastError=MMCErrors.NC_OK;
                LastStatus=0;
                // Errors here are labelled with the same name as the non-UU call, both in this
                // exception and in the device check below.
                MMCException.Throw(
                    base.hndl,
                    "SetDualHeadCartesianKinematics Exception",
                    inParams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    inParams.AxisName,
                    inParams.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,0,inParams.DataOut(),null); 
            }
            // A device error in the UU reply is raised under the SetDualHeadCartesianKinematics
            // label.
            CheckDeviceError("SetDualHeadCartesianKinematics", inParams, outSdoParams); 
        }
	
        /// <summary>
        /// Builds the controller-side dual-head reference. It copies the header fields directly and
        /// derives three coefficients and a type code for each of the first iNumAxes nodes. For
        /// example, with iNumAxes 2, node 0 having dTrCoef 4 and dTrOffset 10 gives eType 22 and
        /// ulTrCoef {4, 0.25, 10}, and node 1 gets eType 23.
        /// </summary>
        private static SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_KIN_REF_DUAL_HEAD PrepareKinRefDualHead(SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_DUAL_HEAD_SET stInputDualRef)
        {
            // The auto-offset flag, angle units, axis count and the X2, Y2, Z2 and W offsets are
            // copied one to one, with no conversion.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_KIN_REF_DUAL_HEAD kinRefDualHead=new SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_KIN_REF_DUAL_HEAD(){cAutoOffset=stInputDualRef.cAutoOffset,eRotAngleUnits=stInputDualRef.eRotAngleUnits,iNumAxes=stInputDualRef.iNumAxes,dOffsetX2=stInputDualRef.dOffsetX2,dOffsetY2=stInputDualRef.dOffsetY2,dOffsetZ2=stInputDualRef.dOffsetZ2,dOffsetW=stInputDualRef.dOffsetW};
            // iNumAxes alone bounds the loop. A count of zero or less fills no node, and nodes
            // past the count keep whatever the new reference object already holds.
            for (int i = 0; i < stInputDualRef.iNumAxes; i++)
			{            
                // The type code depends only on the node's position: 22 plus the index, so the
                // third node (index 2) gets 24, whatever the caller put in its own node.
                kinRefDualHead.sNode[i].eType=(NC_AXIS_IN_GROUP_TYPE_ENUM_EX)(22+i);
                kinRefDualHead.sNode[i].hNode=stInputDualRef.sNode[i].hNode;
                kinRefDualHead.sNode[i].iMcsToAcsFuncID = stInputDualRef.sNode[i].iMcsToAcsFuncID;
                // The first slot keeps the caller's coefficient as given.
                kinRefDualHead.sNode[i].ulTrCoef[0]=stInputDualRef.sNode[i].dTrCoef;
                // The second slot holds the reciprocal, e.g. 0.5 becomes 2. Because this is double
                // division, a zero coefficient gives positive infinity rather than an exception.
                kinRefDualHead.sNode[i].ulTrCoef[1]=1d/stInputDualRef.sNode[i].dTrCoef;
                // The third slot carries the caller's offset unchanged.
                kinRefDualHead.sNode[i].ulTrCoef[2]=stInputDualRef.sNode[i].dTrOffset;
            }
            return kinRefDualHead;
        }
        
        /// <summary>
        /// Automatically generated from MMC function SetKinTransformDelta.
        /// </summary>
        /// <param name="kinRefDelta"></param>
        public void SetKinTransformDelta(SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_KIN_REF_DELTA kinRefDelta)
        {
            // Unlike the dual-head path, the delta reference is packed exactly as the caller built
            // it, with no reshaping.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetKinTransformExArgsIN inParams=new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetKinTransformExArgsIN();
            inParams.KinReferenceDelta = kinRefDelta;
            inParams.AxisName = AxisName;
            inParams.AxisReference = AxisReference;
            // As in the other kinematic calls, Execute comes from the instance, not from an
            // argument.
            inParams.Execute = Execute;
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam outParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
            try
            {
                // Sends the delta request; the reply handling below is the same shared pattern.
                this.SendMessage(inParams,ref outParams);
            }
            catch(MMCException mmcEx)
            {
                // The failure codes are recorded on the instance so callers can read them after
                // catching the exception.
                LastLibraryError=mmcEx.LibraryError;
                LastError=mmcEx.MMCError;
                LastStatus=mmcEx.Status;
                throw(mmcEx);
            }
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs outSdoParams = outParams as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs;
            if (outSdoParams == null)
            {
                LastLibraryError=LibraryErrors.MMC_LIB_DATA_ERR;
                LastError=MMCErrors.NC_OK;
                LastStatus=0;
                MMCException.Throw(
                    base.hndl,
                    "SetKinTransformDelta Exception",
                    inParams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    inParams.AxisName,
                    inParams.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,0,inParams.DataOut(),null); 
            }
            // A device-reported error in the delta reply is raised under the SetKinTransformDelta
            // label.
            CheckDeviceError("SetKinTransformDelta", inParams, outSdoParams); 
        }
	
        /// <summary>
        /// Automatically generated from MMC function SetKinTransformDeltaUU.
        /// </summary>
        /// <param name="kinRefDelta"></param>
        /// <param name="linearUU"></param>
        /// <param name="rotaryUU"></param>
        public void SetKinTransformDeltaUU(SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_KIN_REF_DELTA kinRefDelta, byte linearUU, byte rotaryUU)
        {
            // This is the delta variant that also carries the two user-unit bytes, packed into
            // SetKinTransformUuArgsIN alongside the unmodified delta reference.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetKinTransformUuArgsIN inParams=new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetKinTransformUuArgsIN(){KinReferenceDelta=kinRefDelta,LinearUserUnits=linearUU,RotaryUserUnits=rotaryUU,AxisReference=AxisReference,AxisName=AxisName,Execute=Execute};
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam outParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
            try
            {
                this.SendMessage(inParams,ref outParams);
            }
            catch(MMCException mmcEx)
            {
                LastLibraryError=mmcEx.LibraryError;
                LastError=mmcEx.MMCError;
                LastStatus=mmcEx.Status;
                // Rethrows after the last-error fields have been updated.
                throw(mmcEx);
            }
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs outSdoParams = outParams as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs;
            if (outSdoParams == null)
            {
                LastLibraryError=LibraryErrors.MMC_LIB_DATA_ERR;
                LastError=MMCErrors.NC_OK;
                LastStatus=0;
                MMCException.Throw(
                    base.hndl,
                    "SetKinTransformDelta Exception",
                    inParams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    inParams.AxisName,
                    inParams.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,0,inParams.DataOut(),null); 
            }
            // The UU delta call shares the SetKinTransformDelta label for its device errors.
            CheckDeviceError("SetKinTransformDelta", inParams, outSdoParams); 
        }
	
        /// <summary>
        /// deprecated function, use SetKinTransformDelta instead.
        /// </summary>
        /// <param name="kinRefDelta"></param>
        [System.Obsolete("SetKinTransformExDeltaRobot is deprecated, please use SetKinTransformDelta instead.",false)]
        public void SetKinTransformExDeltaRobot(SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_KIN_REF_DELTA kinRefDelta)
        {
            // Obsolete with false, so callers get a compiler warning, not an error. Behaviour is
            // identical because the call simply forwards.
            SetKinTransformDelta(kinRefDelta);
        }

        /// <summary>
        /// Automatically generated from MMC function SetKinTransformCartesian.
        /// </summary>
        /// <param name="kinRefCart"></param>
        public void SetKinTransformCartesian(SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_KIN_REF_CARTESIAN kinRefCart)
        {
            // The Cartesian reference is packed as given, in the same SetKinTransformExArgsIN type
            // used by the delta and dual-head calls.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetKinTransformExArgsIN inParams=new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetKinTransformExArgsIN();
            inParams.KinReferenceCartesian = kinRefCart;
            inParams.AxisName = AxisName;
            inParams.AxisReference = AxisReference;
            inParams.Execute = Execute;
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam outParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
            try
            {
                // Sends the Cartesian request using the instance's axis name, reference and
                // Execute value.
                this.SendMessage(inParams,ref outParams);
            }
            catch(MMCException mmcEx)
            {
                LastLibraryError=mmcEx.LibraryError;
                LastError=mmcEx.MMCError;
                LastStatus=mmcEx.Status;
                throw(mmcEx);
            }
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs outSdoParams = outParams as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs;
            if (outSdoParams == null)
            {
                LastLibraryError=LibraryErrors.MMC_LIB_DATA_ERR;
                LastError=MMCErrors.NC_OK;
                LastStatus=0;
                MMCException.Throw(
                    base.hndl,
                    "SetKinTransformCartesian Exception",
                    inParams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    inParams.AxisName,
                    inParams.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,0,inParams.DataOut(),null); 
            }
            // A device-reported error in the Cartesian reply is raised under the
            // SetKinTransformCartesian label.
            CheckDeviceError("SetKinTransformCartesian", inParams, outSdoParams); 
        }
	
        /// <summary>
        /// Automatically generated from MMC function SetKinTransformCartesianUU.
        /// </summary>
        /// <param name="kinRefCart"></param>
        /// <param name="linearUU"></param>
        /// <param name="rotaryUU"></param>
        public void SetKinTransformCartesianUU(SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_KIN_REF_CARTESIAN kinRefCart, byte linearUU, byte rotaryUU)
        {
            // This is the Cartesian variant with the linear and rotary user-unit bytes, passed
            // unchanged in SetKinTransformUuArgsIN.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetKinTransformUuArgsIN inParams=new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetKinTransformUuArgsIN(){KinReferenceCartesian=kinRefCart,LinearUserUnits=linearUU,RotaryUserUnits=rotaryUU,AxisReference=AxisReference,AxisName=AxisName,Execute=Execute};
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam outParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
            try
            {
                this.SendMessage(inParams,ref outParams);
            }
            catch(MMCException mmcEx)
            {
                LastLibraryError=mmcEx.LibraryError;
                LastError=mmcEx.MMCError;
                LastStatus=mmcEx.Status;
                throw(mmcEx);
            }
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs outSdoParams = outParams as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs;
            if (outSdoParams == null)
            {
                LastLibraryError=LibraryErrors.MMC_LIB_DATA_ERR;
                LastError=MMCErrors.NC_OK;
                LastStatus=0;
                MMCException.Throw(
                    base.hndl,
                    "SetKinTransformCartesian Exception",
                    inParams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    inParams.AxisName,
                    inParams.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,0,inParams.DataOut(),null); 
            }
            // The UU Cartesian call reports device errors under the same label as the non-UU one.
            CheckDeviceError("SetKinTransformCartesian", inParams, outSdoParams); 
        }
	
        /// <summary>
        /// deprecated function, use SetKinTransformCartesian instead.
        /// </summary>
        /// <param name="kinRefCart"></param>
        [System.Obsolete("SetKinTransformExCartesian is deprecated, please use SetKinTransformCartesian instead.",false)] 
        public void SetKinTransformExCartesian(SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_KIN_REF_CARTESIAN kinRefCart)
        {
            // Obsolete with false gives a warning only; the call forwards to
            // SetKinTransformCartesian with the same reference.
            SetKinTransformCartesian(kinRefCart);
        }

        /// <summary>
        /// Automatically generated from MMC function SetCartesianTransform.
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="rotAngle"></param>
        /// <param name="padding"></param>
        /// <param name="rotAngleUnits"></param>
        /// <param name="bufferMode"></param>
        /// <param name="executionMode"></param>
        public void SetCartesianTransform(double[] offset, double[] rotAngle, double[] padding, SyreLio.GMAS.EASComponents.MMCLibDotNET.PCS_ROTATION_ANGLE_UNITS_ENUM rotAngleUnits, SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_BUFFERED_MODE_ENUM bufferMode, SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_EXECUTION_MODE executionMode)
        {
            // Scalars are assigned directly, but each array is copied only when its length matches
            // the size the arguments object expects.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetCartesianTransformArgsIN inParams=new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetCartesianTransformArgsIN();
            inParams.AxisName = AxisName;
            inParams.AxisReference = AxisReference;
            inParams.Execute = Execute;
            inParams.RotAngleUnits = rotAngleUnits;
            inParams.BufferMode = bufferMode;
            inParams.ExecutionMode = executionMode;
            // Only a three-element offset is copied. Null or any other length is skipped silently,
            // leaving inParams.Offset with whatever its constructor set, and no error is raised.
            if (offset!=null && offset.Length==3)
            {
                offset.CopyTo(inParams.Offset,0);
            }
            // The rotation angles follow the same rule: exactly three elements are copied,
            // otherwise the field keeps its initial contents.
            if (rotAngle!=null && rotAngle.Length==3)
            {
                rotAngle.CopyTo(inParams.RotAngle,0);
            }
            // Padding must have exactly five elements. The shorter overload passes null here, so
            // the padding field is left as constructed.
            if (padding!=null && padding.Length==5)
            {
                padding.CopyTo(inParams.Padding,0);
            }
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam outParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
            try
            {
                // The transform request carries the chosen buffer and execution modes along with
                // the instance's axis name, reference and Execute value.
                this.SendMessage(inParams,ref outParams);
            }
            catch(MMCException mmcEx)
            {
                LastLibraryError=mmcEx.LibraryError;
                LastError=mmcEx.MMCError;
                LastStatus=mmcEx.Status;
                throw(mmcEx);
            }
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs outSdoParams = outParams as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs;
            if (outSdoParams == null)
            {
                LastLibraryError=LibraryErrors.MMC_LIB_DATA_ERR;
                LastError=MMCErrors.NC_OK;
                LastStatus=0;
                MMCException.Throw(
                    base.hndl,
                    "SetCartesianTransform Exception",
                    inParams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    inParams.AxisName,
                    inParams.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,0,inParams.DataOut(),null); 
            }
            // A device-reported error is raised under the SetCartesianTransform label.
            CheckDeviceError("SetCartesianTransform", inParams, outSdoParams); 
        }
	
        /// <summary>
        /// Automatically generated from MMC function SetCartesianTransform.
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="rotAngle"></param>
        /// <param name="rotAngleUnits"></param>
        /// <param name="bufferMode"></param>
        public void SetCartesianTransform(double[] offset, double[] rotAngle, SyreLio.GMAS.EASComponents.MMCLibDotNET.PCS_ROTATION_ANGLE_UNITS_ENUM rotAngleUnits, SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_BUFFERED_MODE_ENUM bufferMode)
        {
            // Convenience overload: it leaves padding unset and always uses immediate execution;
            // the buffer mode is still the caller's.
            SetCartesianTransform(offset, rotAngle, null, rotAngleUnits, bufferMode, MC_EXECUTION_MODE.MMC_EXECUTION_MODE_IMMEDIATE);
        }

        /// <summary>
        /// Automatically generated from MMC function ReadCartesianTransform.
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="rotAngle"></param>
        /// <param name="rotAngleUnits"></param>
        [System.Obsolete("ReadCartesianTransform under construction.",false)]
        public void ReadCartesianTransform(out double[] offset, out double[] rotAngle, out SyreLio.GMAS.EASComponents.MMCLibDotNET.PCS_ROTATION_ANGLE_UNITS_ENUM rotAngleUnits)
        {
            // The out parameters must be assigned before any normal return. These values are what
            // the caller keeps for any reply array that comes back null.
            offset = new double[3];
            rotAngle = new double[3];
            // PCS_DEGREE is only a placeholder; it is overwritten from the reply once the device
            // check passes.
            rotAngleUnits = PCS_ROTATION_ANGLE_UNITS_ENUM.PCS_DEGREE;
            // Only the axis name and reference are packed for the read; no Execute value is sent.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.ReadCartesianTransformArgsIN inParams=new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.ReadCartesianTransformArgsIN();
            inParams.AxisName = AxisName;
            inParams.AxisReference = AxisReference;
            // The reply object has the read-specific type, so its Offset, RotAngle and
            // RotAngleUnits fields can be taken after the call.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam outParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.ReadCartesianTransformArgsOUT();
            try
            {
                this.SendMessage(inParams,ref outParams);
            }
            catch(MMCException mmcEx)
            {
                LastLibraryError=mmcEx.LibraryError;
                LastError=mmcEx.MMCError;
                LastStatus=mmcEx.Status;
                throw(mmcEx);
            }
            // The reply is cast to the read type, not to DefaultOutputArgs, since the returned
            // transform values are needed.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.ReadCartesianTransformArgsOUT outSdoParams = outParams as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.ReadCartesianTransformArgsOUT;
            if (outSdoParams == null)
            {
                LastLibraryError=LibraryErrors.MMC_LIB_DATA_ERR;
                LastError=MMCErrors.NC_OK;
                LastStatus=0;
                MMCException.Throw(
                    base.hndl,
                    "ReadCartesianTransform Exception",
                    inParams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    inParams.AxisName,
                    inParams.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,0,inParams.DataOut(),null); 
            }
            else
            {
                // The device check runs before any copying, so on a device error the caller gets
                // an exception rather than partly filled results.
                CheckDeviceError("ReadCartesianTransform", inParams, outSdoParams);
                // Values are copied into the three-element arrays made above. A shorter reply
                // array leaves the trailing entries at zero, and one longer than three makes
                // CopyTo throw ArgumentException.
                if (outSdoParams.Offset != null) { outSdoParams.Offset.CopyTo(offset,0); }
                if (outSdoParams.RotAngle != null) { outSdoParams.RotAngle.CopyTo(rotAngle,0); }
                // The units are overwritten unconditionally, replacing the PCS_DEGREE default with
                // whatever the reply holds.
                rotAngleUnits = outSdoParams.RotAngleUnits;
            }
        }
	
        /// <summary>
        /// Automatically generated from MMC function TrackRotaryTable.
        /// </summary>
        /// <param name="RotaryTable"></param>
        /// <param name="RotaryTableOrigin"></param>
        /// <param name="PCSOrigin"></param>
        /// <param name="InitialObjectPosition"></param>
        /// <param name="MasterInitialPosition"></param>
        /// <param name="MasterSyncPosition"></param>
        /// <param name="MasterScaling"></param>
        /// <param name="RampTrajectoryParams"></param>
        /// <param name="BufferMode"></param>
        /// <param name="RotAngleUnits"></param>
        /// <param name="TrajectoryMode"></param>
        /// <param name="AutoSyncPosition"></param>
        /// <param name="Execute"></param>
        public void TrackRotaryTable(ushort RotaryTable, double[] RotaryTableOrigin, double[] PCSOrigin, double[] InitialObjectPosition, double MasterInitialPosition, double MasterSyncPosition, double MasterScaling, double[] RampTrajectoryParams, SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_BUFFERED_MODE_ENUM BufferMode, SyreLio.GMAS.EASComponents.MMCLibDotNET.PCS_ROTATION_ANGLE_UNITS_ENUM RotAngleUnits, SyreLio.GMAS.EASComponents.MMCLibDotNET.TRAJECTORY_MODE_ENUM TrajectoryMode, byte AutoSyncPosition, byte Execute)
        {
            // The constructor receives the axis reference. AxisName is not assigned here, and
            // Execute is set below from the method's own parameter.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.TrackRotaryTableExArgsIN inParams=new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.TrackRotaryTableExArgsIN(this.AxisReference);
            inParams.RotaryTable = RotaryTable;
            // The rotary-table origin is copied only when it has exactly six elements. Otherwise
            // that field keeps its initial contents, with no error.
            if (RotaryTableOrigin!=null && RotaryTableOrigin.Length==6)
            {
                RotaryTableOrigin.CopyTo(inParams.RotaryTableOrigin,0);
            }
            // The PCS origin follows the same six-element rule.
            if (PCSOrigin != null && PCSOrigin.Length == 6)
            {
                PCSOrigin.CopyTo(inParams.PCSOrigin,0);
            }
            // The initial object position is copied only at exactly six elements.
            if (InitialObjectPosition!=null && InitialObjectPosition.Length == 6)
            {
                InitialObjectPosition.CopyTo(inParams.InitialObjectPosition,0);
            }
            inParams.MasterInitialPosition = MasterInitialPosition;
            inParams.MasterSyncPosition = MasterSyncPosition;
            inParams.MasterScaling = MasterScaling;
            // The ramp trajectory parameters need exactly twelve elements; any other length or
            // null leaves the field as constructed.
            if (RampTrajectoryParams != null && RampTrajectoryParams.Length == 12)
            {
                RampTrajectoryParams.CopyTo(inParams.RampTrajectoryParams,0);
            }
            inParams.BufferMode = BufferMode;
            inParams.RotAngleUnits = RotAngleUnits;
            inParams.TrajectoryMode = TrajectoryMode;
            inParams.AutoSyncPosition = AutoSyncPosition;
            // The method's Execute parameter hides the class member of the same name, so the
            // request uses the caller's byte, not the instance state.
            inParams.Execute = Execute;
            // The reply object is a TrackRotaryTableExArgsOUT, but the check below only needs it
            // to be a DefaultOutputArgs.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam outParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.TrackRotaryTableExArgsOUT();
            try
            {
                this.SendMessage(inParams,ref outParams);
            }
            catch(MMCException mmcEx)
            {
                LastLibraryError=mmcEx.LibraryError;
                LastError=mmcEx.MMCError;
                LastStatus=mmcEx.Status;
                throw(mmcEx);
            }
            // The as cast succeeds for any DefaultOutputArgs, so no tracking-specific field of the
            // reply is read here.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs outSdoParams = outParams as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs;
            if (outSdoParams == null)
            {
                LastLibraryError=LibraryErrors.MMC_LIB_DATA_ERR;
                LastError=MMCErrors.NC_OK;
                LastStatus=0;
                MMCException.Throw(
                    base.hndl,
                    "TrackRotaryTable Exception",
                    inParams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    inParams.AxisName,
                    inParams.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,0,inParams.DataOut(),null); 
            }
            // A device-reported error is raised under the TrackRotaryTable label; otherwise the
            // method returns with nothing to hand back.
            CheckDeviceError("TrackRotaryTable", inParams, outSdoParams); 
        }
	
        /// <summary>
        /// Automatically generated from MMC function TrackConveyorBelt.
        /// </summary>
        /// <param name="ConveyorBelt"></param>
        /// <param name="ConveyorBeltOrigin"></param>
        /// <param name="PCSOrigin"></param>
        /// <param name="InitialObjectPosition"></param>
        /// <param name="MasterInitialPosition"></param>
        /// <param name="MasterSyncPosition"></param>
        /// <param name="MasterScaling"></param>
        /// <param name="RampTrajectoryParams"></param>
        /// <param name="BufferMode"></param>
        /// <param name="RotAngleUnits"></param>
        /// <param name="TrajectoryMode"></param>
        /// <param name="AutoSyncPosition"></param>
        /// <param name="Execute"></param>
        public void TrackConveyorBelt(ushort ConveyorBelt, double[] ConveyorBeltOrigin, double[] PCSOrigin, double[] InitialObjectPosition, double MasterInitialPosition, double MasterSyncPosition, double MasterScaling, double[] RampTrajectoryParams, SyreLio.GMAS.EASComponents.MMCLibDotNET.MC_BUFFERED_MODE_ENUM BufferMode, SyreLio.GMAS.EASComponents.MMCLibDotNET.PCS_ROTATION_ANGLE_UNITS_ENUM RotAngleUnits, SyreLio.GMAS.EASComponents.MMCLibDotNET.TRAJECTORY_MODE_ENUM TrajectoryMode, byte AutoSyncPosition, byte Execute)
        {
            // The conveyor-belt request is built exactly like the rotary-table one: the
            // constructor takes the axis reference and everything else comes from parameters.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.TrackConveyorBeltExArgsIN inParams=new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.TrackConveyorBeltExArgsIN(this.AxisReference);
            inParams.ConveyorBelt = ConveyorBelt;
            // The belt origin is copied only at exactly six elements; otherwise its field keeps
            // the initial contents.
            if (ConveyorBeltOrigin != null && ConveyorBeltOrigin.Length == 6)
            {
                ConveyorBeltOrigin.CopyTo(inParams.ConveyorBeltOrigin,0);
            }
            // The PCS origin uses the same six-element rule.
            if (PCSOrigin != null && PCSOrigin.Length == 6)
            {
                PCSOrigin.CopyTo(inParams.PCSOrigin,0);
            }
            // The initial object position is likewise accepted only with six elements.
            if (InitialObjectPosition != null && InitialObjectPosition.Length == 6)
            {
                InitialObjectPosition.CopyTo(inParams.InitialObjectPosition,0);
            }
            inParams.MasterInitialPosition = MasterInitialPosition;
            inParams.MasterSyncPosition = MasterSyncPosition;
            inParams.MasterScaling = MasterScaling;
            // The ramp parameters are again copied only at exactly twelve elements.
            if (RampTrajectoryParams != null && RampTrajectoryParams.Length == 12)
            {
                RampTrajectoryParams.CopyTo(inParams.RampTrajectoryParams,0);
            }
            inParams.BufferMode = BufferMode;
            inParams.RotAngleUnits = RotAngleUnits;
            inParams.TrajectoryMode = TrajectoryMode;
            inParams.AutoSyncPosition = AutoSyncPosition;
            // This is the caller's Execute byte, because the parameter hides the instance member.
            inParams.Execute = Execute;
            // The conveyor reply type is checked below only as a DefaultOutputArgs.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam outParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.TrackConveyorBeltExArgsOUT();
            try
            {
                this.SendMessage(inParams,ref outParams);
            }
            catch(MMCException mmcEx)
            {
                LastLibraryError=mmcEx.LibraryError;
                LastError=mmcEx.MMCError;
                LastStatus=mmcEx.Status;
                throw(mmcEx);
            }
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs outSdoParams = outParams as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs;
            if (outSdoParams == null)
            {
                LastLibraryError=LibraryErrors.MMC_LIB_DATA_ERR;
                LastError=MMCErrors.NC_OK;
                LastStatus=0;
                MMCException.Throw(
                    base.hndl,
                    "TrackConveyorBelt Exception",
                    inParams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    inParams.AxisName,
                    inParams.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,0,inParams.DataOut(),null); 
            }
            // A device-reported error is raised under the TrackConveyorBelt label.
            CheckDeviceError("TrackConveyorBelt", inParams, outSdoParams); 
        }
	
        /// <summary>
        /// Automatically generated from MMC function TrackSyncOut.
        /// </summary>
        /// <param name="MasterOrigin"></param>
        /// <param name="TargetPosition"></param>
        /// <param name="RampTrajectoryParams"></param>
        /// <param name="MasterScaling"></param>
        /// <param name="Time"></param>
        /// <param name="StopDeceleration"></param>
        /// <param name="TrajectoryMode"></param>
        /// <param name="Master"></param>
        /// <param name="Instantly"></param>
        /// <param name="Execute"></param>
        public void TrackSyncOut(double[] MasterOrigin, double[] TargetPosition, double[] RampTrajectoryParams, double MasterScaling, double Time, double StopDeceleration, SyreLio.GMAS.EASComponents.MMCLibDotNET.TRAJECTORY_MODE_ENUM TrajectoryMode, ushort Master, byte Instantly, byte Execute)
        {
            // The sync-out request also gets only the axis reference from the instance; the
            // master, timing and trigger values all come from the parameters.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.TrackSyncOutArgsIN inParams=new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.TrackSyncOutArgsIN(this.AxisReference);
            // The master origin is copied only when it has exactly six elements; null or another
            // length is skipped without error.
            if (MasterOrigin != null && MasterOrigin.Length == 6)
            {
                MasterOrigin.CopyTo(inParams.MasterOrigin,0);
            }
            // The target position follows the same six-element rule.
            if (TargetPosition != null && TargetPosition.Length == 6)
            {
                TargetPosition.CopyTo(inParams.TargetPosition,0);
            }
            // The ramp parameters need exactly twelve elements, as in the tracking calls above.
            if (RampTrajectoryParams != null && RampTrajectoryParams.Length == 12)
            {
                RampTrajectoryParams.CopyTo(inParams.RampTrajectoryParams,0);
            }
            inParams.MasterScaling = MasterScaling;
            inParams.Time = Time;
            inParams.StopDeceleration = StopDeceleration;
            inParams.TrajectoryMode = TrajectoryMode;
            // The Master value is passed as given, with no check against existing axes.
            inParams.Master = Master;
            inParams.Instantly = Instantly;
            // This is the caller's Execute byte, since the parameter hides the instance member, as
            // in the tracking calls.
            inParams.Execute = Execute;
            // The reply object is a TrackSyncOutArgsOUT; the check below only needs it to be a
            // DefaultOutputArgs.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam outParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.TrackSyncOutArgsOUT();
            try
            {
                this.SendMessage(inParams,ref outParams);
            }
            catch(MMCException mmcEx)
            {
                LastLibraryError=mmcEx.LibraryError;
                LastError=mmcEx.MMCError;
                LastStatus=mmcEx.Status;
                throw(mmcEx);
            }
            SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs outSdoParams = outParams as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs;
            if (outSdoParams == null)
            {
                LastLibraryError=LibraryErrors.MMC_LIB_DATA_ERR;
                LastError=MMCErrors.NC_OK;
                LastStatus=0;
                MMCException.Throw(
                    base.hndl,
                    "TrackSyncOut Exception",
                    inParams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    inParams.AxisName,
                    inParams.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,0,inParams.DataOut(),null); 
            }
            // A device-reported error is raised under the TrackSyncOut label; nothing else is read
            // from the reply.
            CheckDeviceError("TrackSyncOut", inParams, outSdoParams); 
        }
    }
}
