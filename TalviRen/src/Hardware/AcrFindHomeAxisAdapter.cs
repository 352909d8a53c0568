/*
 * Adapts one focuser axis on an ACR controller to the abstract home-finding axis interface. It
 * forwards each request to the controller, addressed by the axis's EplNode. Status queries support
 * only the two software-limit flags.
 */
using TalviRen.Hardware.Seldelio;
using System;

namespace TalviRen.Hardware
{
    public class AcrFindHomeAxisAdapter : FindHomeAxisAdapter
    {
        /// <summary>
        /// Controller shared with the caller; every call below goes through it using
        /// AcrAxisID.EplNode rather than the axis value itself.
        /// </summary>
        private AcrController _acr;
        public AcrAxis AcrAxisID;

        private int homeBit;
        private double ppu;

        public AcrFindHomeAxisAdapter(AcrController acr, AcrAxis acrAxisId)
        {
            _acr = acr;
            AcrAxisID = acrAxisId;

            // Only the two focuser axes are accepted; any other axis throws before the controller
            // is queried for the scaling factor at the end.
            if (AcrAxisID == AcrAxis.Focuser1)
            {
                homeBit = AcrBit.WELVARIA.Port1FocuserHome;
            }
            else if (AcrAxisID == AcrAxis.Focuser2)
            {
                homeBit = AcrBit.WELVARIA.Port2FocuserHome;
            }
            else
            {
                throw new Exception("Unsupported axis: " + AcrAxisID);
            }

            ppu = _acr.GetEncoderScalingFactor(AcrAxisID.EplNode);
        }

        public override FindHomeAxisAdapterStatus GetStatus(params FindHomeAxisAdapterValueID[] values)
        {
            // Only the fields named in values are filled; the rest keep their defaults (false,
            // 0.0, null), so an empty call returns an all-default status.
            var s = new FindHomeAxisAdapterStatus();

            foreach (var v in values)
            {
                if (v == FindHomeAxisAdapterValueID.IsNegativeSoftwareLimitEnabled)
                {
                    s.IsNegativeSoftwareLimitEnabled = _acr.IsNegativeSoftwareLimitEnabled(AcrAxisID.EplNode);
                }
                else if (v == FindHomeAxisAdapterValueID.IsPositiveSoftwareLimitEnabled)
                {
                    s.IsPositiveSoftwareLimitEnabled = _acr.IsPositiveSoftwareLimitEnabled(AcrAxisID.EplNode);
                }
                else
                {
                    // Every other ID throws, including ones that have a status field, for example
                    // HomeSensor or Position.
                    throw new ArgumentException("Unsupported status value: " + v.ToString());
                }
            }

            return s;
        }

        public override void Goto(double target, double vel)
        {
            // The velocity is written before the absolute jog is issued; neither target nor vel is
            // range-checked here.
            _acr.SetJogVelocityAbs(AcrAxisID.EplNode, vel);
            _acr.JogAbs(AcrAxisID.EplNode, target);
        }

        public override void SetEncoder(double position)
        {
            _acr.SetEncoderScaled(AcrAxisID.EplNode, position);
            // Runs after the encoder write, so the jog coordinates are synced against the new
            // position.
            _acr.SyncJogCoordinatesForStoppedAxis(AcrAxisID.EplNode);
        }

        public override void SetNegativeSoftwareLimitEnabled(bool isEnabled)
        {
            _acr.SetNegativeSoftwareLimitEnabled(AcrAxisID.EplNode, isEnabled);
        }

        public override void SetNegativeSoftwareLimitPosition(double value)
        {
            _acr.SetNegativeSoftwareLimitPosition(AcrAxisID.EplNode, value);
        }

        public override void SetPositiveSoftwareLimitEnabled(bool isEnabled)
        {
            _acr.SetPositiveSoftwareLimitEnabled(AcrAxisID.EplNode, isEnabled);
        }

        public override void SetPositiveSoftwareLimitPosition(double value)
        {
            _acr.SetPositiveSoftwareLimitPosition(AcrAxisID.EplNode, value);
        }

        public override void Stop()
        {
            _acr.JogOff(AcrAxisID.EplNode);
        }
    }
}
