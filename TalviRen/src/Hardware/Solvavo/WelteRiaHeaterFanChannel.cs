namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    ///     Defines the channels that have heaters and/or fans.
    /// </summary>
    public enum WelteRiaHeaterFanChannel
    {
        /// <summary>
        ///     Back panel heater channel.
        /// </summary>
        HFIO_BKPHTR = 0,

        /// <summary>
        ///     Back panel fan channel.
        /// </summary>
        HFIO_BKPFAN,

        /// <summary>
        ///     Back panel fan (alt) for PdD and Card style EFCs
        /// </summary>
        HFIO_BKPHFAN,

        /// <summary>
        ///     Circulation fan channel for PdD and Card style EFCs.
        /// </summary>
        HFIO_CIRFAN,

        /// <summary>
        ///     Muscle 2 Heater Channel - For SOLVAVO 82
        /// </summary>
        HFIO_M2HTR
    }
}
