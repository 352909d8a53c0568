namespace FENREFEN.Services
{
    /// <summary>
    /// IDs stored in the user byte of a 1-wire temperature sensor's scratchpad (the byte that
    /// SetTempSensorId writes). The ROM-named members are the sensors fitted to the WelteRia OTA
    /// and base controllers; their values are the IDs of the matching roles in the older
    /// TalviRen.Hardware.Solvavo.TempSensorId (Primary 0, Ambient 1, Secondary 2, Backplate 3, M3 4,
    /// AmbientRunner 5, BaseContPcb 128, OtaContPcb 129, BackplatePcb 130).
    /// </summary>
    public enum TempSensorID : byte
    {
        // Mirror and ambient probes (DS18B20, family code 28)
        DS1820_28_050F07030000 = 0,
        DS1820_28_24FEA40A000000 = 1,
        DS1820_28_1389030000 = 2,
        DS1820_28_31E309030000 = 3,
        DS1820_28_5A55070000 = 4,
        DS1820_28_80BA09030000 = 5,

        // Controller board sensors
        LM60_79_7F840B97 = 128,
        DS1822_10_77FF3C010800 = 129,
        AD590_20_80 = 130,

        // DeltaT dew controller sensor addresses
        Mirror = 0,
        OutsideAmbient = 1,
        Backplate = 3,

        // SOLVAVO controller sensors, by their position on the bus
        FocuserBoardSensor = 1,
        GyroBoardSensor = 2,
        Notes_Sensor3 = 3,
        Notes_Sensor4 = 4,
        Notes_Sensor5 = 5,

        // Power box sensors (read by the older WelteRiaTempController)
        PowerBoxAmbient = 6,
        PowerBoxBackplate = 7,
        PowerBoxLMST = 8,
    }
}
