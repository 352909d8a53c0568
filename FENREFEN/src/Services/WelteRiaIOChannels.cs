using System;

namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// Which role each heater/fan I/O channel of a WelteRia controller serves, per telescope
    /// model. The channel index is the one WelteRiaHeaterFanClient switches.
    /// </summary>
    public class WelteRiaIOChannels
    {
        private readonly WelteRiaIOChannelRole[] _roles;

        public WelteRiaIOChannels(params WelteRiaIOChannelRole[] roles)
        {
            _roles = roles;
        }

        public int NumChannels => _roles.Length;

        public WelteRiaIOChannelRole GetRole(int channelIndex)
        {
            return _roles[channelIndex];
        }

        /// <summary>
        /// The channel that serves the role, or -1 if no channel does.
        /// </summary>
        public int GetChannel(WelteRiaIOChannelRole role)
        {
            return Array.IndexOf(_roles, role);
        }

        // Five outputs, as many as WelteRiaHeaterFanClient.GetOnOffStatus reports (one status byte,
        // its low five bits); ReadFansHeaters reads one status per channel, so no layout may list
        // more. Which output serves which role on the larger tubes is not in the code: they share
        // this layout.
        public static readonly WelteRiaIOChannels DR350 = new WelteRiaIOChannels(
            WelteRiaIOChannelRole.Fan1, WelteRiaIOChannelRole.Fan2, WelteRiaIOChannelRole.Fan3,
            WelteRiaIOChannelRole.HeaterInduction1, WelteRiaIOChannelRole.HeaterInduction2);

        public static readonly WelteRiaIOChannels RC700 = DR350, RC1000 = DR350, CDK1000 = DR350;
    }
}
