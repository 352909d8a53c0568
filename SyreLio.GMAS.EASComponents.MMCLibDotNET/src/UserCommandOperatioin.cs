/*
 * Names the operations a user command can request, such as start, stop, existence checks and
 * removal.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public enum UserCommandOperatioin
    {
        Start,
        Stop,
        IsRunning,
        IsExist,
        Remove,
        IsAnyGexeRunning
    }
}
