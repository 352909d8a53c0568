/*
 * Declares the contract for a group of axes that move together, building on the single-axis
 * IMMCAxis contract. Its properties hold the same quantities that the fullest motion overloads
 * take as arguments: dynamics, transition settings, coordinate system, superimposed, execute and
 * execute delay. The shorter overloads leave those arguments out. The rest covers group
 * administration and status reads, parameter access keyed by enum or raw number, kinematic and
 * Cartesian transform setup, and linear, circular, path, table and conditional motion commands.
 * The linear families and MoveCircularAbsolute come in a float form and a double Ex form, with
 * matching overload ladders.
 */
using System.Collections.Generic;
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
/// <summary>
/// MMC Group axis interface
/// </summary>
public interface IMMCGroupAxis: IMMCAxis
{
#region Properties
/// <summary>
/// Sets the coordinates of the (intermediate) point the group moves to before moving to the target position (defined with the property group with the property EndPoint) in an arc movement.
/// </summary>
double[] AuxPoint {get; set;}

/// <summary>
/// Sets final position of the motion command <see cref="IMMCGroupAxis.MoveLinearAbsolute(float,MC_BUFFERED_MODE_ENUM)"/>
/// <seealso cref="IMMCGroupAxis.MoveLinearAbsolute(MC_BUFFERED_MODE_ENUM)"/>
/// <seealso cref="IMMCGroupAxis.MoveLinearAbsoluteEx(double,double,double,double, double[], MC_BUFFERED_MODE_ENUM, MC_COORD_SYSTEM_ENUM, NC_TRANSITION_MODE_ENUM, double[], byte, byte)"/>
/// <seealso cref="IMMCGroupAxis.MoveLinearAbsoluteEx(double, double[], MC_BUFFERED_MODE_ENUM)"/>
/// <seealso cref="IMMCGroupAxis.MoveLinearAbsoluteEx(double, double[], MC_BUFFERED_MODE_ENUM, byte)"/>
/// <seealso cref="IMMCGroupAxis.MoveLinearAbsoluteEx(double, MC_BUFFERED_MODE_ENUM)"/>
/// <seealso cref="IMMCGroupAxis.MoveLinearAbsoluteEx(MC_BUFFERED_MODE_ENUM)"/>
/// Set this property for non motion command parameter change (<see cref="IMMCGroupAxis.MoveLinearAbsoluteEx(MC_BUFFERED_MODE_ENUM)"/>)
/// </summary>
double[] EndPoint {get; set;}

  /// <summary>
  /// These are double, like the dynamics arguments of the Ex overloads; the non-Ex overloads take
  /// the same quantities as float.
  /// </summary>
  double Velocity {get;set;}
  double Acceleration {get;set;}
  double Deceleration {get;set;}
  /// <summary>
  /// The only method argument with this name in the interface is the stopDeceleration parameter of
  /// TrackSyncOut.
  /// </summary>
  double StopDeceleration {get;set;}
  double Jerk {get;set;}
  /// <summary>
  /// Double array, matching dTransitionParams of the Ex overloads; the non-Ex overloads and
  /// MoveTable take the transition parameters as float[] instead.
  /// </summary>
  double[] TransitionParameter {get;set;}
  /// <summary>
  /// These mirror the coordSystem and transitionMode arguments of the full MoveLinear and
  /// MoveCircularAbsolute overloads.
  /// </summary>
  MC_COORD_SYSTEM_ENUM CoordSystem {get;set;}
  NC_TRANSITION_MODE_ENUM TransitionMode {get;set;}
  /// <summary>
  /// Even the shortest MoveLinear and MoveCircular overloads still take an MC_BUFFERED_MODE_ENUM
  /// argument of their own.
  /// </summary>
  MC_BUFFERED_MODE_ENUM GroupBufferedMode {get;set;}
  /// <summary>
  /// Byte flags, matching the byte superimposed and execute arguments; PathGetLengths is the one
  /// command here that takes execute as a bool.
  /// </summary>
  byte Superimposed {get;set;}
  /// <summary>
  /// Corresponds to nExecuteDelayMs, which only the four full repetitive overloads accept.
  /// </summary>
  uint ExecuteDelayMs {get;set;}
  byte Execute {get;set;}
#endregion Properties

#region Group Admin methods
/// <summary>
/// Adding a member needs a node handle and a slot identifier, but removal takes only the slot
/// identifier, so a member is removed by its slot and not by its handle.
/// </summary>
void AddAxisToGroup(uint hNode, NC_IDENT_IN_GROUP_ENUM eIdentInGroup);
void RemoveAxisFromGroup(NC_IDENT_IN_GROUP_ENUM eIdentInGroup);
GroupMembersInfo GetGroupMembersInfo();

/// <summary>
/// Enable, disable and reset take no arguments and return nothing, so any failure cannot come back
/// through a return value.
/// </summary>
void GroupEnable();
void GroupDisable();
void GroupReset();
/// <summary>
/// GroupHalt and GroupStop share the same signature: float deceleration, float jerk and buffered
/// mode.
/// </summary>
void GroupHalt(float fDeceleration, float fJerk, MC_BUFFERED_MODE_ENUM eBufferMode);
/// <summary>
/// The caller chooses the coordinate system and passes the position array by ref; an int comes back
/// alongside it. GroupReadTargetPosition has the same shape.
/// </summary>
int  GroupReadActualPosition(MC_COORD_SYSTEM_ENUM eCoordSystem, ref double[] dbPosition);
int  GroupReadTargetPosition(MC_COORD_SYSTEM_ENUM eCoordSystem, ref double[] dbPosition);
double GroupReadActualVelocity(MC_COORD_SYSTEM_ENUM eCoordSystem);
/// <summary>
/// Same as the overload above, but it also fills a ref array in addition to returning a single
/// double.
/// </summary>
double GroupReadActualVelocity(MC_COORD_SYSTEM_ENUM eCoordSystem, ref double[] dVelocity);
/// <summary>
/// Returns a ushort, the same width as the error ID that the GroupReadStatus(ref ushort) overload
/// below hands back together with the status word.
/// </summary>
ushort GroupReadError();
uint GroupReadStatus();
uint GroupReadStatus(ref ushort usGroupErrorID);
/// <summary>
/// Velocity, acceleration and jerk factors are float; the fourth argument is a ushort index tied to
/// the velocity factor update.
/// </summary>
int  GroupSetOverride(float fVelFactor, float fAccFactor, float fJerkFactor, ushort usUpdateVelFactorIdx);
/// <summary>
/// Note the argument is spelled eCordSystem; ucMode is an untyped byte, while the buffered mode is
/// an enum.
/// </summary>
int  GroupSetPosition(double[] dbPosition, MC_COORD_SYSTEM_ENUM eCordSystem, byte ucMode, MC_BUFFERED_MODE_ENUM eBufferMode);
void GroupStop(float fDeceleration, float fJerk, MC_BUFFERED_MODE_ENUM eBufferMode);
void EnableEndMotionEvent();
/// <summary>
/// Unlike EnableEndMotionEvent, this variant returns a bool to the caller.
/// </summary>
bool EnableEndMotionEventEx();
void DisableEndMotionEvent();
#endregion Group Admin methods


#region Group Parameter methods
/// <summary>
/// The argument-free form and SetDefaultParams, which takes an MMC_MOTIONPARAMS_GROUP struct, are
/// separate entry points.
/// </summary>
void SetDefaultParameters();
void SetDefaultParams(MMC_MOTIONPARAMS_GROUP stGroupAxisParams);
/// <summary>
/// Each scalar parameter can be addressed either by MMC_PARAMETER_LIST_ENUM or by a raw uint
/// number, plus an index.
/// </summary>
void SetParameter (double dbValue, MMC_PARAMETER_LIST_ENUM eNumber, int iIndex);
void SetParameter (double dbValue, uint parameterNumber, int iIndex);
double GetParameter (MMC_PARAMETER_LIST_ENUM eNumber, int iIndex);
double GetParameter (uint parameterNumber, int iIndex);
/// <summary>
/// Array access takes only a raw uint number, a first index and a count. GetParametersArray and
/// GetDoubleParametersArray have identical signatures, as do the two setters.
/// </summary>
double[] GetParametersArray (uint parameterNumber, int firstIndex, int paramsCount);
void SetParametersArray(uint parameterNumber, int firstIndex, int paramsCount, double[] arr);
double[] GetDoubleParametersArray(uint parameterNumber, int firstIndex, int paramsCount);
void SetDoubleParametersArray(uint parameterNumber, int firstIndex, int paramsCount, double[] arr);
/// <summary>
/// The value argument is an int despite its dbValue name. The bool and int accessors below are
/// keyed by the same MMC_BOOLEAN_PARAMETER_LIST_ENUM.
/// </summary>
void SetBoolParameter (int dbValue, MMC_BOOLEAN_PARAMETER_LIST_ENUM eNumber, int iIndex);
void SetBoolParameter( int dbValue, uint eNumber, int iIndex);
void SetBoolParametersArray(uint parameterNumber, int firstIndex, int paramsCount, int[] arr);
/// <summary>
/// Boolean values are read back as uint, while they are written as int; the array forms likewise
/// take int[] and return uint[].
/// </summary>
uint GetBoolParameter (MMC_BOOLEAN_PARAMETER_LIST_ENUM eNumber, int iIndex);
uint GetBoolParameter(uint eNumber, int iIndex);
uint[] GetBoolParametersArray(uint parameterNumber, int firstIndex, int paramsCount);
int GetIntParameter(MMC_BOOLEAN_PARAMETER_LIST_ENUM eNumber, int iIndex);
int GetIntParameter(uint eNumber, int iIndex);
int[] GetIntParametersArray(uint parameterNumber, int firstIndex, int paramsCount);
void SetIntParameter(int value, MMC_BOOLEAN_PARAMETER_LIST_ENUM parameter, int index);
void SetIntParameter(int value, uint parameter, int index);
void SetIntParametersArray(uint parameter, int firstIndex, int parameterCount, int[] parameterValues);
/// <summary>
/// The entry count numOfParams is a byte, so one call names at most 255 entries; the values and a
/// byte problematicEntry come back by ref.
/// </summary>
void ReadGroupParameters(SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.ReadGroupParametersArgs[] argsArray, byte numOfParams, ref double[] values, ref byte problematicEntry);
/// <summary>
/// This is the only write form that takes an MC_EXECUTION_MODE; the Immediate and Queued variants
/// take the same array and byte count without one.
/// </summary>
void WriteGroupParameters(SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.GroupParametersArgs[] paramArray, MC_EXECUTION_MODE execMode, byte parametrNumber);
void WriteGroupParametersImmediate(SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.GroupParametersArgs[] paramArray,byte parametrNumber);
void WriteGroupParametersQueued(SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.GroupParametersArgs[] paramArray, byte parametrNumber);
/// <summary>
/// The Ex family repeats the three write forms using GroupParametersExArgs entries instead of
/// GroupParametersArgs.
/// </summary>
void WriteGroupParametersEx ( SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.GroupParametersExArgs[] paramArray, MC_EXECUTION_MODE execMode, byte parametrNumber);
void WriteGroupParametersExImmediate ( SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.GroupParametersExArgs[] paramArray, byte parametrNumber);
void WriteGroupParametersExQueued(SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.GroupParametersExArgs[] paramArray, byte parametrNumber);
#endregion Group Parameter methods

#region General Motion Commands
/// <summary>
/// Takes the transform struct by ref rather than by value, unlike the typed setters below.
/// </summary>
void SetKinTransform(ref MmcSetkintransformParam stInParam);
/// <summary>
/// Returns a non-generic IEnumerable, so elements are untyped. ReadKinTransformEx instead returns
/// an NC_KIN_TYPE and an MC_KIN_REF through an out argument.
/// </summary>
System.Collections.IEnumerable ReadKinTransform();
NC_KIN_TYPE ReadKinTransformEx(out MC_KIN_REF kinRef);
/// <summary>
/// There is one setter per kinematic structure: hexapod, SCARA, three-link, dual-head Cartesian,
/// delta and Cartesian.
/// </summary>
void SetKinTransformHexapod(MC_KIN_REF_HXPD kinRefHexapod);
void SetKinTransformScara(MC_KIN_REF_SCARA kinRefScara);
void SetKinTransformThreeLink(MC_KIN_REF_THREE_LINK kinRefThreeLink);
void SetDualHeadCartesianKinematics(MC_DUAL_HEAD_SET stInputDualRef);
void SetKinTransformDelta(MC_KIN_REF_DELTA kinRefDelta);
void SetKinTransformCartesian(MC_KIN_REF_CARTESIAN kinRefCart);
/// <summary>
/// Each of the six kinematic setters is repeated here with two extra bytes, linearUU and rotaryUU.
/// </summary>
void SetKinTransformHexapodUU(MC_KIN_REF_HXPD kinRefHexapod, byte linearUU, byte rotaryUU);
void SetKinTransformScaraUU(MC_KIN_REF_SCARA kinRefScara, byte linearUU, byte rotaryUU);
void SetKinTransformThreeLinkUU(MC_KIN_REF_THREE_LINK kinRefThreeLink, byte linearUU, byte rotaryUU);
void SetDualHeadCartesianKinematicsUU(MC_DUAL_HEAD_SET stInputDualRef, byte linearUU, byte rotaryUU );
void SetKinTransformDeltaUU(MC_KIN_REF_DELTA kinRefDelta, byte linearUU, byte rotaryUU);
void SetKinTransformCartesianUU(MC_KIN_REF_CARTESIAN kinRefCart, byte linearUU, byte rotaryUU);
/// <summary>
/// The fuller overload adds a padding array and an MC_EXECUTION_MODE; the next one omits both.
/// Rotation angle units come from PCS_ROTATION_ANGLE_UNITS_ENUM.
/// </summary>
void SetCartesianTransform(double[] offset, double[] rotAngle, double[] padding, PCS_ROTATION_ANGLE_UNITS_ENUM rotAngleUnits, MC_BUFFERED_MODE_ENUM bufferMode,MC_EXECUTION_MODE executionMode);
void SetCartesianTransform(double[] offset, double[] rotAngle, PCS_ROTATION_ANGLE_UNITS_ENUM rotAngleUnits, MC_BUFFERED_MODE_ENUM bufferMode);
/// <summary>
/// TrackRotaryTable and TrackConveyorBelt take the same parameter list in the same order, differing
/// only in the names of the first two arguments.
/// </summary>
void TrackRotaryTable(ushort rotaryTable, double[] rotaryTableOrigin, double[] pcsOrigin, double[] initialObjectPosition, double masterInitialPosition, double masterSyncPosition, double masterScaling, double[] rampTrajectoryParams, MC_BUFFERED_MODE_ENUM bufferMode, PCS_ROTATION_ANGLE_UNITS_ENUM rotAngleUnits, TRAJECTORY_MODE_ENUM trajectoryMode, byte autoSyncPosition, byte execute);
void TrackConveyorBelt(ushort conveyorBelt, double[] conveyorBeltOrigin, double[] pcsOrigin, double[] initialObjectPosition, double masterInitialPosition, double masterSyncPosition, double masterScaling, double[] rampTrajectoryParams, MC_BUFFERED_MODE_ENUM bufferMode, PCS_ROTATION_ANGLE_UNITS_ENUM rotAngleUnits, TRAJECTORY_MODE_ENUM trajectoryMode, byte autoSyncPosition, byte execute);
/// <summary>
/// Unlike the other tracking commands, this takes a single master origin and target, a time, a stop
/// deceleration and an instantly byte.
/// </summary>
void TrackSyncOut(double[] masterOrigin,double[] targetPosition,double[] rampTrajectoryParams,double masterScaling,double time,double stopDeceleration,TRAJECTORY_MODE_ENUM trajectoryMode,ushort master,byte instantly,byte execute);
void ClearKinTransform();
/// <summary>
/// Full float form. It takes arc short/long, path choice and circle mode, both aux and end points,
/// dynamics, transition settings, superimposed and execute.
/// </summary>
int MoveCircularAbsolute(float fVelocity, float fAcceleration, float fDeceleration, float fJerk, NC_ARC_SHORT_LONG_ENUM eArcShortLong,NC_PATH_CHOICE_ENUM ePathChoice, NC_CIRC_MODE_ENUM eCircleMode, double[] dAuxPoint, double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode,MC_COORD_SYSTEM_ENUM eCoordSystem, NC_TRANSITION_MODE_ENUM eTransitionMode, float[] fTransitionParams, byte superimposed, byte execute);
/// <summary>
/// The ladder below drops arguments step by step. First go the dynamics, coordinate system,
/// transition and superimposed; then execute, then the end point, then the aux point. The dropped
/// points correspond to the AuxPoint and EndPoint properties.
/// </summary>
int MoveCircularAbsolute(NC_ARC_SHORT_LONG_ENUM eArcShortLong,NC_PATH_CHOICE_ENUM ePathChoice, NC_CIRC_MODE_ENUM eCircleMode, double[] dAuxPoint, double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
int MoveCircularAbsolute(NC_ARC_SHORT_LONG_ENUM eArcShortLong,NC_PATH_CHOICE_ENUM ePathChoice, NC_CIRC_MODE_ENUM eCircleMode,double[] dAuxPoint, double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode);
int MoveCircularAbsolute(NC_ARC_SHORT_LONG_ENUM eArcShortLong, NC_PATH_CHOICE_ENUM ePathChoice,NC_CIRC_MODE_ENUM eCircleMode, double[] dAuxPoint, MC_BUFFERED_MODE_ENUM eBufferMode);
int MoveCircularAbsolute(NC_ARC_SHORT_LONG_ENUM eArcShortLong, NC_PATH_CHOICE_ENUM ePathChoice,NC_CIRC_MODE_ENUM eCircleMode, MC_BUFFERED_MODE_ENUM eBufferMode);
/// <summary>
/// Double counterpart of the float ladder above, with the same five steps.
/// </summary>
int MoveCircularAbsoluteEx(double dVelocity,double dAcceleration,double dDeceleration, double dJerk, NC_ARC_SHORT_LONG_ENUM eArcShortLong, NC_PATH_CHOICE_ENUM ePathChoice,NC_CIRC_MODE_ENUM eCircleMode, double[] dAuxPoint, double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM eCoordSystem, NC_TRANSITION_MODE_ENUM eTransitionMode, double[] dTransitionParams, byte superimposed, byte execute);
int MoveCircularAbsoluteEx(NC_ARC_SHORT_LONG_ENUM eArcShortLong,NC_PATH_CHOICE_ENUM ePathChoice, NC_CIRC_MODE_ENUM eCircleMode, double[] dAuxPoint, double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
int MoveCircularAbsoluteEx(NC_ARC_SHORT_LONG_ENUM eArcShortLong,NC_PATH_CHOICE_ENUM ePathChoice, NC_CIRC_MODE_ENUM eCircleMode,double[] dAuxPoint, double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode);
int MoveCircularAbsoluteEx(NC_ARC_SHORT_LONG_ENUM eArcShortLong, NC_PATH_CHOICE_ENUM ePathChoice,NC_CIRC_MODE_ENUM eCircleMode, double[] dAuxPoint, MC_BUFFERED_MODE_ENUM eBufferMode);
int MoveCircularAbsoluteEx(NC_ARC_SHORT_LONG_ENUM eArcShortLong, NC_PATH_CHOICE_ENUM ePathChoice,NC_CIRC_MODE_ENUM eCircleMode, MC_BUFFERED_MODE_ENUM eBufferMode);
/// <summary>
/// Angle form: an angle plus a center point. The shortest overload passes only the angle.
/// </summary>
int MoveCircularAbsoluteAngle(double dAngle, double[] dCenterPoint, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
int MoveCircularAbsoluteAngle(double dAngle, double[] dCenterPoint, MC_BUFFERED_MODE_ENUM eBufferMode);
int MoveCircularAbsoluteAngle(double dAngle, MC_BUFFERED_MODE_ENUM eBufferMode);
/// <summary>
/// Border form: a border point and an end point; the shortest overload drops the end point.
/// </summary>
int MoveCircularAbsoluteBorder(double[] dBorderPoint,double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
int MoveCircularAbsoluteBorder(double[] dBorderPoint,double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode);
int MoveCircularAbsoluteBorder(double[] dBorderPoint, MC_BUFFERED_MODE_ENUM eBufferMode);
/// <summary>
/// Center form: arc short/long plus center and end points. The overloads drop execute, then the end
/// point, then the center point.
/// </summary>
int MoveCircularAbsoluteCenter(NC_ARC_SHORT_LONG_ENUM eArcShortLong,double[] dCenterPoint, double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
int MoveCircularAbsoluteCenter(NC_ARC_SHORT_LONG_ENUM eArcShortLong,double[] dCenterPoint, double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode);
int MoveCircularAbsoluteCenter(NC_ARC_SHORT_LONG_ENUM eArcShortLong,double[] dCenterPoint, MC_BUFFERED_MODE_ENUM eBufferMode);
int MoveCircularAbsoluteCenter(NC_ARC_SHORT_LONG_ENUM eArcShortLong, MC_BUFFERED_MODE_ENUM eBufferMode);
/// <summary>
/// Radius form: path choice, arc short/long, a spear-head point and an end point. No overload drops
/// only one point; the shortest drops both.
/// </summary>
int MoveCircularAbsoluteRadius(NC_PATH_CHOICE_ENUM ePathChoice, NC_ARC_SHORT_LONG_ENUM eArcShortLong,double[] dSpearHeadPoint, double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
int MoveCircularAbsoluteRadius(NC_PATH_CHOICE_ENUM ePathChoice, NC_ARC_SHORT_LONG_ENUM eArcShortLong,double[] dSpearHeadPoint, double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode);
int MoveCircularAbsoluteRadius(NC_PATH_CHOICE_ENUM ePathChoice, NC_ARC_SHORT_LONG_ENUM eArcShortLong, MC_BUFFERED_MODE_ENUM eBufferMode);
/// <summary>
/// The repetitive ladder goes buffered mode only, then velocity, then position, then execute, then
/// the full form. None of the repetitive forms take transition mode or transition parameters.
/// </summary>
uint MoveLinearAbsoluteRepetitive(MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearAbsoluteRepetitive(float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearAbsoluteRepetitive(float fVelocity, double[] dbPosition, MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearAbsoluteRepetitive(float fVelocity, double[] dbPosition, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
/// <summary>
/// Only the full repetitive forms take coordinate system, execute delay and superimposed.
/// </summary>
uint MoveLinearAbsoluteRepetitive(float fVelocity, float fAcceleration, float fDeceleration, float fJerk, double[] dPosition, MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM eCoordSystem, uint nExecuteDelayMs, byte superimposed, byte execute);
uint MoveLinearAbsoluteRepetitiveEx(MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearAbsoluteRepetitiveEx(double dVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearAbsoluteRepetitiveEx(double dVelocity, double[] dbPosition, MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearAbsoluteRepetitiveEx(double dVelocity, double[] dbPosition, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
uint MoveLinearAbsoluteRepetitiveEx(double dVelocity,double dAcceleration,double dDeceleration,double dJerk,double[] dPosition,MC_BUFFERED_MODE_ENUM eBufferMode,MC_COORD_SYSTEM_ENUM eCoordSystem,uint nExecuteDelayMs,byte superimposed, byte execute);
/// <summary>
/// The linear absolute commands return uint, whereas the circular commands return int.
/// </summary>
uint MoveLinearAbsolute(float fVelocity, float fAcceleration, float fDeceleration, float fJerk, double[] dPosition, MC_BUFFERED_MODE_ENUM eBufferMode,MC_COORD_SYSTEM_ENUM coordSystem, NC_TRANSITION_MODE_ENUM transitionMode, float[] fTransitionParams, byte superimposed, byte execute);
uint MoveLinearAbsolute(float fVelocity, double[] dbPosition, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
uint MoveLinearAbsolute(float fVelocity, double[] dbPosition, MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearAbsolute(float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
/// <summary>
/// The shortest form passes neither velocity nor position.
/// </summary>
uint MoveLinearAbsolute(MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearAbsoluteEx(double dVelocity, double dAcceleration, double dDeceleration, double dJerk, double[] dPosition, MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM coordSystem, NC_TRANSITION_MODE_ENUM transitionMode, double[] dTransitionParams, byte superimposed, byte execute);
uint MoveLinearAbsoluteEx(double dVelocity, double[] dbPosition, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
uint MoveLinearAbsoluteEx(double dVelocity, double[] dbPosition, MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearAbsoluteEx(double dVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearAbsoluteEx(MC_BUFFERED_MODE_ENUM eBufferMode);
/// <summary>
/// Additive moves offer only a full form and velocity-plus-distance forms; there is no overload
/// without a distance.
/// </summary>
uint MoveLinearAdditive(float fVelocity, float fAcceleration, float fDeceleration, float fJerk, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM coordSystem,NC_TRANSITION_MODE_ENUM transitionMode, float[] fTransitionParams, byte superimposed, byte execute);
uint MoveLinearAdditive(float fVelocity, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
uint MoveLinearAdditive(float fVelocity, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearAdditiveEx(double dVelocity, double dAcceleration, double dDeceleration, double dJerk, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM coordSystem, NC_TRANSITION_MODE_ENUM transitionMode, double[] dTransitionParams, byte superimposed, byte execute);
uint MoveLinearAdditiveEx(double dVelocity, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
uint MoveLinearAdditiveEx(double dVelocity, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode);
/// <summary>
/// Relative repetitive mirrors the absolute repetitive ladder, with a distance array in place of a
/// position array.
/// </summary>
uint MoveLinearRelativeRepetitive(MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearRelativeRepetitive(float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearRelativeRepetitive(float fVelocity, double[] dbDistance, MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearRelativeRepetitive(float fVelocity, double[] dbDistance, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
uint MoveLinearRelativeRepetitive(float fVelocity, float fAcceleration, float fDeceleration, float fJerk, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM eCoordSystem, uint nExecuteDelayMs, byte superimposed, byte execute);
uint MoveLinearRelativeRepetitiveEx(MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearRelativeRepetitiveEx(double dVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearRelativeRepetitiveEx(double dVelocity, double[] dbDistance, MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearRelativeRepetitiveEx(double dVelocity, double[] dbDistance, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
uint MoveLinearRelativeRepetitiveEx(double dVelocity, double dAcceleration, double dDeceleration, double dJerk, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM eCoordSystem, uint nExecuteDelayMs, byte superimposed, byte execute);
/// <summary>
/// Mirrors the MoveLinearAbsolute ladder, taking dDistance instead of dPosition.
/// </summary>
uint MoveLinearRelative(float fVelocity, float fAcceleration, float fDeceleration, float fJerk, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM coordSystem, NC_TRANSITION_MODE_ENUM transitionMode, float[] fTransitionParams, byte superimposed, byte execute);
uint MoveLinearRelative(float fVelocity, double[] dbDistance, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
uint MoveLinearRelative(float fVelocity, double[] dbDistance, MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearRelative(float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearRelative(MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearRelativeEx(double dVelocity, double dAcceleration, double dDeceleration, double dJerk, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM coordSystem, NC_TRANSITION_MODE_ENUM transitionMode, double[] dTransitionParams, byte superimposed, byte execute);
uint MoveLinearRelativeEx(double dVelocity, double[] dbDistance, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
uint MoveLinearRelativeEx(double dVelocity, double[] dbDistance, MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearRelativeEx(double dVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
uint MoveLinearRelativeEx(MC_BUFFERED_MODE_ENUM eBufferMode);
/// <summary>
/// Takes the path as a string and an exec byte, optionally with a coordinate system, and returns a
/// uint.
/// </summary>
uint SelectPath(MC_COORD_SYSTEM_ENUM eCoordSystem, string path, byte exec);
uint SelectPath(string path, byte exec);
/// <summary>
/// MovePath takes a uint memory handle. The short overload drops the transition parameters,
/// coordinate system, transition mode and superimposed flag.
/// </summary>
uint MovePath(double[] transitionParams, MC_COORD_SYSTEM_ENUM eCoordSystem, NC_TRANSITION_MODE_ENUM eTransitionMode, MC_BUFFERED_MODE_ENUM eBufferMode, uint hMemHandle, byte superImposed, byte exec);
uint MovePath(MC_BUFFERED_MODE_ENUM eBufferMode, uint hMemHandle, byte exec);
/// <summary>
/// Takes the same kind of memory handle as MovePath but returns nothing.
/// </summary>
void UnSelectPath(uint hMemHandle, byte exec);
/// <summary>
/// Selects a segment range by start segment and segment count, and returns the lengths through an
/// out array.
/// </summary>
uint PathGetLengths (uint memHandle,  uint startSegment,  uint segmentsNumber,  bool execute, out double[] lengths);
/// <summary>
/// The second overload is identical except that it has no execute byte.
/// </summary>
uint MoveTable(float[] transitionParams, MC_COORD_SYSTEM_ENUM eCoordSystem, NC_TRANSITION_MODE_ENUM eTransitionMode, MC_BUFFERED_MODE_ENUM eBufferMode, uint hMemHandle, byte superImposed, byte execute);
uint MoveTable(float[] transitionParams, MC_COORD_SYSTEM_ENUM eCoordSystem, NC_TRANSITION_MODE_ENUM eTransitionMode, MC_BUFFERED_MODE_ENUM eBufferMode, uint hMemHandle, byte superImposed);
/// <summary>
/// Returns void, unlike the uint- and int-returning motion commands, and takes no transition
/// settings.
/// </summary>
void MovePolynomAbsolute(double[] auxPoint,double[] endPoint,double velocity, double acceleration,double deceleration, double jerk,MC_COORD_SYSTEM_ENUM coordSystem, MC_BUFFERED_MODE_ENUM bufferedMode, byte superImposed, byte execute);
/// <summary>
/// Takes a center point, an angle, a helix position and a plane (the argument named plain), and
/// also returns void.
/// </summary>
void MoveAngle(double[] centerPoint,double angle, double helixPos, double velocity, double acceleration,double deceleration, double jerk,double[] transitionParameter, NC_MC_COORD_AXES plain,MC_COORD_SYSTEM_ENUM coordSystem, NC_TRANSITION_MODE_ENUM transitionMode,MC_BUFFERED_MODE_ENUM bufferMode, byte superimposed, byte execute);
uint DWell(uint dwellTimes); ///<summary> MC_Dwell command. </summary>
/// <summary>
/// Takes a reference value, a parameter ID and index, an MC_CONDITIONFB_OPERATION_TYPE and a source
/// axis reference. The Ex form adds a PIVarDirection.
/// </summary>
uint WaitUntilConditionFB(double refernceValue,int paramID , int paramIndex, MC_CONDITIONFB_OPERATION_TYPE condition, ushort sourceAxRef, byte execute);
uint WaitUntilConditionFBEx(double refernceValue,int paramID , int paramIndex, MC_CONDITIONFB_OPERATION_TYPE condition, ushort sourceAxRef,  PIVarDirection direction, byte execute);
#endregion General Motion Commands

#region Miscellaneous
void KillRepetitive();
/// <summary>
/// This is the only use of the generic List here, and it is why System.Collections.Generic is
/// imported.
/// </summary>
List<MotionInfoData> GetMotionInfo();
void SetNormalcyMode(NormalcyType normalcyType, NormalcyPlane normalcyPlane);
void SetNormalcyOff();
/// <summary>
/// Returns both the type and the plane through out arguments; SetNormalcyOff takes no arguments.
/// </summary>
void GetNormalcyMode(out NormalcyType normalcyType, out NormalcyPlane normalcyPlane);
#endregion Miscellaneous

}//end of IMMCGroupAxis interface
}
