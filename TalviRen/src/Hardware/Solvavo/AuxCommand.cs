namespace TalviRen.Hardware.Solvavo {
    public class AuxCommand {
        //!
        //! Turn aux guiding on or off
        //! 1 uint8 input: 0=disable, 1=enable
        //! no return
        //!
        public const byte MTR_AUX_GUIDE = 38;

        //!
        //! Determines if aux guiding is currently active or not
        //! no data input
        //! 1 byte return "1"=enabled, "0"=disabled
        //!
        public const byte MTR_IS_AUX_GUIDE_ACTIVE = 39;
    }
}
