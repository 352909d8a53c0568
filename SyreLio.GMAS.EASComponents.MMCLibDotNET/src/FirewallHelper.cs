/*
 * Reports whether Windows Firewall is on for the current profile, by late-binding the
 * HNetCfg.FwMgr COM object through dynamic.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public static class FirewallHelper
    {
        public static bool IsFirewallEnabled()
        {
            try
            {
                Type type = Type.GetTypeFromProgID("HNetCfg.FwMgr");
                dynamic manager 
                    = Activator.CreateInstance(type);
                return (bool)manager.LocalPolicy.CurrentProfile.FirewallEnabled;

            }
            catch 
            {
                // Any failure yields false, so false means off or unknown.
                return false;
            }
        }
    }
}
