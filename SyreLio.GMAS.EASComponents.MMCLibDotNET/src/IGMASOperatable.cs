/*
 * A startable operation that raises start, progress and finish events and can report whether it
 * has started.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public interface IGMASOperatable
    {
        event GMASStartOperationCallback onStart;
        event GMASFinishOperationCallback onFinish;
        event GMASProgressOperationCallback onProgress;
        bool Start();
        bool IsStarted();
    }
}
