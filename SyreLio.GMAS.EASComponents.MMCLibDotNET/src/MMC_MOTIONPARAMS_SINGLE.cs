namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Basic motion parameters group
    /// </summary>
    /// <remarks>
    /// Implements MMC_MOTION_PARAMS structure from Microsoft unmanaged C++
    /// </remarks>
    public struct MMC_MOTIONPARAMS_SINGLE
    {
        ///<summary><para> A LREAL, the value per which should be executed</para></summary>
        public double dbPosition;
        ///<summary><para> LREAL, the distance on which executed</para></summary>
        public double dbDistance;
        ///<summary><para> A float, the final (end) velocity</para></summary>
        public float fEndVelocity;
        ///<summary><para> A float, the current velocity</para></summary>
        public float fVelocity;
        ///<summary><para> A float, the current acceleration</para></summary>
        public float fAcceleration;
        ///<summary><para> A float, the current deceleration</para></summary>
        public float fDeceleration;
        ///<summary><para> A float, the current jerk</para></summary>
        public float fJerk;
        ///<summary><para> Can take on the following values:  0 = positive,  1 = negative, 2 = shortest way, 3 = current direction</para></summary>
        public MC_DIRECTION_ENUM eDirection;
        ///<summary><para> for multiple buffered motion commands - MMCMCIBM_BUFFERMODE == MMCMCIBM_BUFFERMODES_STANDARD only!</para></summary>
        public MC_BUFFERED_MODE_ENUM eBufferMode;
        ///<summary><para> for MC_Home command only. Delay after ToSW interrupt and deceleration to zero before starting seek to RFS.</para></summary>
        public uint uiExecuteDelayMs;
        ///<summary><para> start move(logical operation)</para></summary>
        public byte ucExecute;

        /// <summary>
        /// copy all variables inside MMC_MOTIONPARAMS_SINGLE, and return new
        /// variable
        /// </summary>
        public static MMC_MOTIONPARAMS_SINGLE CopyInstance(
            MMC_MOTIONPARAMS_SINGLE inst)
        {
            // Because this is a struct, plain assignment already copies every field. This method
            // copies them one by one, so a field added to the struct must also be added here, or
            // the copy keeps that field's default value.
            MMC_MOTIONPARAMS_SINGLE _MPinst = new MMC_MOTIONPARAMS_SINGLE();
            _MPinst.dbPosition = inst.dbPosition;
            _MPinst.dbDistance = inst.dbDistance;
            _MPinst.fEndVelocity = inst.fEndVelocity;
            _MPinst.fVelocity = inst.fVelocity;
            _MPinst.fAcceleration = inst.fAcceleration;
            _MPinst.fDeceleration = inst.fDeceleration;
            _MPinst.fJerk = inst.fJerk;
            _MPinst.eDirection = inst.eDirection;
            _MPinst.eBufferMode = inst.eBufferMode;
            _MPinst.uiExecuteDelayMs = inst.uiExecuteDelayMs;
            // ucExecute is copied as it is, so a copy taken from an instance whose execute flag is
            // set starts with the flag still set.
            _MPinst.ucExecute = inst.ucExecute;

            return _MPinst;
        }
    };
}
