namespace TalviRenMaestro
{
    /// <summary>
    /// EtherCAT network state of the Maestro, as MMCConnection.GetOperationMode reads it.
    /// </summary>
    public enum OperationMode : byte
    {
        Init = 1,
        PreOperationalMode = 2,
        SafeOperationalMode = 4,
        OperationalMode = 8,
    }

    /// <summary>
    /// Feedback types of the Elmo drives behind the Maestro (drive parameter CA[41]).
    /// </summary>
    public enum AbsoluteEncoderType
    {
        None = 0,
        Incremental = 1,
        SoftwareSwitchAbsolute = 5,
        /// <summary>
        /// The BiSS absolute encoder fitted to the mount axes.
        /// </summary>
        VelriNor = 24,
    }
}
