/*
 * Holds the one UDP port used for discovery requests, replies and listener bindings.
 */
namespace DeviceUdpLocator
{
    internal static class UdpLocatorConsts
    {
        internal const int SendPort = 5657;
    }
}
