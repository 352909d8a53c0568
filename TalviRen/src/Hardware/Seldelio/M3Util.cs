namespace TalviRen.Hardware.Seldelio
{
    /// <summary>
    /// Operations for the new WELVARIA that use M3 motor.
    /// </summary>
    public class M3Util
    {
        public static void ClearM3MotorFault(AcrController acr)
        {
            // Request the alt axis to stop if it hasn't yet
            acr.SetBit(AcrBit.WELVARIA.M3MonitorRequestStop, true);

            // Wait until the alt axis has stopped
            for (int i = 0; i < 10; i++)
            {
                System.Threading.Thread.Sleep(10);
                if (!acr.GetBit(AcrBit.WELVARIA.M3MonitorRequestStop))
                {
                    break;
                }
            }

            // Ok now that it is stopped, stop requesting it
            if (acr.GetBit(AcrBit.WELVARIA.M3MotorStart))
            {
                acr.SetBit(AcrBit.WELVARIA.M3MotorStart, false);
                System.Threading.Thread.Sleep(10);
            }


            // The reset alarm bit is pulsed high for 50 ms and then cleared, with a 50 ms settle
            // time after.
            acr.SetBit(AcrBit.WELVARIA.M3MotorResetAlarm, true);
            var val2 = acr.GetBit(AcrBit.WELVARIA.M3MotorResetAlarm);
            System.Threading.Thread.Sleep(50);
            acr.SetBit(AcrBit.WELVARIA.M3MotorResetAlarm, false);
            var val3 = acr.GetBit(AcrBit.WELVARIA.M3MotorResetAlarm);
            System.Threading.Thread.Sleep(50);
        }
    }
}
