namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
/// <summary>
/// Represents an Soft PLC for modbus related function calls.
/// </summary>
public interface IMMCHostComm
{
    /// <summary>
    /// Start Modbus server communication.
    /// </summary>
    /// <param name="sID">Service Identifier</param>
    void GMASStartModbusServer(ushort sID);

    /// <summary>
    /// Stops a communication with Modbus client.
    /// </summary>
    void GMASStopModbusServer();

    /// <summary>
    /// Checks the Modbus server activation status.
    /// </summary>
    bool GMASModbusServerIsRunning();

    /// <summary>
    /// Read coils table.
    /// </summary>
    /// <param name="startRef">Reference number of the first coil table element to read (0-based). By example:
    /// 0 - refers to the first Modbus coil
    /// 1 - refers to the second Modbus coil
    /// 2 - refers to the third Modbus coil, and so on.
    /// </param>
    /// <param name="refCnt">Number of references to read.</param>
    /// <param name="resArr">Output array with the read data (eight Modbus coils are encoded in each byte).</param>
    /// <param name="errid">When Status is set to MMC_BUSY_ISSUING_COMMAND, this parameter is set to 0. When Status is set to MMC_ERROR,
    /// this parameter is set to the error ID.</param>
    /// <param name="status">When Status is set to MMC_BUSY_ISSUING_COMMAND, this parameter is set to 1. When Status is set to
    /// MMC_ERROR, this parameter is set to 65535.</param>
    void GMASReadCoilsTable(int startRef, int refCnt, ref byte[] resArr, ref short errid, ref ushort status);


    /// <summary>
    /// Read input status.
    /// </summary>
    /// <param name="startRef">Reference number of the first input status table element to read (0-based). By example:
    ///  0 refers to the first Modbus input,
    ///  1 - the second Modbus input
    ///  2 - the third Modbus input, and so forth
    ///  </param>
    /// <param name="refCnt">Number of references to read.</param>
    /// <param name="resArr">Output array with the read data (eight Modbus inputs are encoded in each byte).</param>
    /// <param name="errid">When Status is set to MMC_BUSY_ISSUING_COMMAND, this parameter is set to 0. When Status is set to MMC_ERROR,
    /// this parameter is set to the error ID.</param>
    /// <param name="status">When Status is set to MMC_BUSY_ISSUING_COMMAND, this parameter is set to 1. When Status is set to
    /// MMC_ERROR, this parameter is set to 65535.</param>
    void GMASReadInputsTable(int startRef, int refCnt, ref byte[] resArr, ref short errid, ref ushort status);

    /// <summary>
    /// Read holding registers.
    /// </summary>
    /// <param name="startRef">First register to read.  (0-based). By example:
    /// 0 refers to the first Modbus register,
    /// 1 - the second Modbus register
    /// 2 - the third Modbus register, and so forth
    /// </param>
    /// <param name="refCnt">Number of references to read.</param>
    /// <param name="resArr">Output array with the result values that were read.</param>
    /// <param name="errid">When Status is set to MMC_BUSY_ISSUING_COMMAND, this parameter is set to 0. When Status is set to MMC_ERROR,
    /// this parameter is set to the error ID.</param>
    /// <param name="status">When Status is set to MMC_BUSY_ISSUING_COMMAND, this parameter is set to 1. When Status is set to
    /// MMC_ERROR, this parameter is set to 65535. </param>
    void GMASReadHoldingRegisterTable(int startRef, int refCnt,ref short[] resArr, ref short errid, ref ushort status);

    /// <summary>
    /// Write coils.
    /// </summary>
    /// <param name="startRef">Reference number of the first coil to write (0-based). By example:
    ///  0 refers to the first Modbus output,
    ///  1 the second Modbus output
    ///  2 the third Modbus output, and so forth.</param>
    /// <param name="count">Number of references to write.</param>
    /// <param name="dataArr">Data to write (Output coils are packed as one per bit of the data field. Status is indicated as 1= ON and 0= OFF.)</param>
    void GMASWriteCoilsTable(int startRef, int count, byte[] dataArr);

    /// <summary>
    /// Write hold registers.
    /// </summary>
    /// <param name="startRef">Reference number of the first register to write (0-based). By example:
    /// 0 refers to the first Modbus register,
    /// 1 the second Modbus register
    /// 2 the third Modbus register, and so forth.
    /// Valid range: 0-65535.
    /// </param>
    /// <param name="count">Number of registers to write.</param>
    /// <param name="dataArr">Values to be written. Because each register is 16 bits it is up to the application to handle address/data pairs when writing or reading
    /// registers.
    /// </param>
    void GMASWriteHoldingRegisterTable(int startRef, int count, short[] dataArr);

}
}
