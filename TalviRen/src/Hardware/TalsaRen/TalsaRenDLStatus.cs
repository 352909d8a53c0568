/*
 * Wraps a raw status integer as a flags enum and renders the flags that are set, one per line,
 * through EnumUtil.
 */
using System;

namespace TalviRen.Hardware.TalsaRen
{
    public class TalsaRenDLStatus
    {
        TalsaRenDLStatusFlags _rawValue;
        public TalsaRenDLStatus(int rawValue)
        {
            _rawValue = (TalsaRenDLStatusFlags)rawValue;
        }

        public override string ToString()
        {
            return EnumUtil.ToFlagString(_rawValue, Environment.NewLine);
        }
    }
}
