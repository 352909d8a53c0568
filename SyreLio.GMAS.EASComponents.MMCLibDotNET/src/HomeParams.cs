/*
 * Holds an axis's homing parameters as a plain value struct. CopyInstance builds a field-by-field
 * copy, which for these value-type fields gives the same result as ordinary struct assignment.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    using System;
    public struct HomeParams
    {
        public double dbPosition;
        public float  fAcceleration;
        public float  fVelocity;
        public float  fDistanceLimit;
        public float  fTorqueLimit;
        public MMC_HOME_MODE_ENUM      eHomingMode;      /*Set the Home Mode*/
        public MC_BUFFERED_MODE_ENUM   eBufferMode;      /*Set the buffer Mode*/
        public MC_HOME_DIRECTION_ENUM  eDirection;       /*Set the direction*/
        public MC_SWITCH_MODE_ENUM     eSwitchMode;      /*Set the Switch Mode*/
        public UInt32   uiTimeLimit;
        public Byte     ucExecute;

        /// <summary>
        /// Copies each of the eleven fields. A field added to the struct later must also be added
        /// here, or the copy will leave it at its default.
        /// </summary>
        public static HomeParams CopyInstance(HomeParams inst)
        {
            return new HomeParams
            {
                dbPosition = inst.dbPosition,
                fAcceleration = inst.fAcceleration,
                fVelocity = inst.fVelocity,
                fDistanceLimit = inst.fDistanceLimit,
                fTorqueLimit = inst.fTorqueLimit,
                eHomingMode = inst.eHomingMode,
                eBufferMode = inst.eBufferMode,
                eDirection = inst.eDirection,
                eSwitchMode = inst.eSwitchMode,
                uiTimeLimit = inst.uiTimeLimit,
                ucExecute = inst.ucExecute
            };
        }
    }
}
