/*
 * Host-side control of a Modbus server and access to its tables over one connection handle. Each
 * method builds a typed request, sends it through MMCConnection.SendMessage and casts the reply to
 * the expected output type. It raises an MMCException when the cast fails or the reply carries an
 * error. The start, stop and write calls pass their reply to CheckDeviceError, where positive
 * error codes count as warnings. The status and read calls raise on any non-zero ErrorID and copy
 * their results back to the caller.
 */
using System;
using System.Collections.Generic;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
using System.ServiceModel.Channels;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
  public class MMCHostComm : IMMCHostComm
  {
    /// <summary>
    /// Handle given at construction. Every request is sent on it, and error reports include its
    /// destination address.
    /// </summary>
    private int hndl;
    public readonly int MODBUS_IPC_READ_VALUES = 250;
    public readonly int MODBUS_IPC_WRITE_VALUES = 250;

    public MMCHostComm(int handle)
    {
      hndl = handle;
    }

    public void GMASStartModbusServer(ushort sID)
    {
      ModbusStartServerArgsIN iArgs = new ModbusStartServerArgsIN();
      iArgs.ServID = sID;
      IOutParam ioArgsO = new DefaultOutputArgs();

      MMCConnection.SendMessage(this.hndl, iArgs, ref ioArgsO);

      DefaultOutputArgs oArgs = ioArgsO as DefaultOutputArgs;
      if (null == oArgs)
      {
        MMCException.Throw(this.hndl, "GMASStartModbusServer Exception", iArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl), iArgs.AxisName, iArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, iArgs.DataOut());
      }
      CheckDeviceError("GMASStartModbusServer", iArgs, oArgs);

    }
    public void GMASStopModbusServer()
    {
      ModbusStopServerArgsIN iArgs = new ModbusStopServerArgsIN();
      IOutParam ioArgsO = new DefaultOutputArgs();

      MMCConnection.SendMessage(this.hndl, iArgs, ref ioArgsO);

      DefaultOutputArgs oArgs = ioArgsO as DefaultOutputArgs;
      if (null == oArgs)
      {
        MMCException.Throw(this.hndl, "GMASStopModbusServer Exception", iArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl), iArgs.AxisName, iArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, iArgs.DataOut());
      }
      CheckDeviceError("GMASStopModbusServer", iArgs, oArgs);
    }
    public bool GMASModbusServerIsRunning()
    {
      ModbusIsServerRunningArgsIN iArgs = new ModbusIsServerRunningArgsIN();
      IOutParam ioArgsO = new ModbusIsServerRunningArgsOUT();

      MMCConnection.SendMessage(this.hndl, iArgs, ref ioArgsO);

      ModbusIsServerRunningArgsOUT oArgs = ioArgsO as ModbusIsServerRunningArgsOUT;

      if (null == oArgs)
      {
        MMCException.Throw(this.hndl, "GMASModbusServerIsRunning Exception", iArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl), iArgs.AxisName, iArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, iArgs.DataOut());
      }
      if (oArgs.ErrorID != 0)
      {
        MMCException.Throw(this.hndl, "GMASModbusServerIsRunning Exception", iArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl), iArgs.AxisName, iArgs.AxisReference, LibraryErrors.NoError, (SyreLio.GMAS.EASComponents.MMCLibDotNET.MMCErrors)oArgs.ErrorID, oArgs.Status, iArgs.DataOut());
      }
      // Any IsRunning value above zero counts as running; zero or less means not running.
      if (oArgs.IsRunning > 0)
        return true;
      else
        return false;
    }
    public void GMASReadCoilsTable(int startRef, int refCnt, ref byte[] resArr, ref Int16 errid, ref UInt16 status)
    {
      ModbusReadCoilsArgsIN iArgs = new ModbusReadCoilsArgsIN();
      iArgs.StartRef = startRef;
      iArgs.RefCount = refCnt;
      IOutParam ioArgsO = new ModbusReadCoilsArgsOUT();

      MMCConnection.SendMessage(this.hndl, iArgs, ref ioArgsO);

      ModbusReadCoilsArgsOUT oArgs = ioArgsO as ModbusReadCoilsArgsOUT;

      if (null == oArgs)
      {
        MMCException.Throw(this.hndl, "GMASReadCoilsTable Exception", iArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl), iArgs.AxisName, iArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, iArgs.DataOut());
      }
      // Unlike CheckDeviceError, this raises on any non-zero ErrorID, positive warning codes
      // included, whatever the warnings setting is.
      if (oArgs.ErrorID != 0)
      {
        MMCException.Throw(this.hndl, "GMASReadCoilsTable Exception", iArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl), iArgs.AxisName, iArgs.AxisReference, LibraryErrors.NoError, (SyreLio.GMAS.EASComponents.MMCLibDotNET.MMCErrors)oArgs.ErrorID, oArgs.Status, iArgs.DataOut());
      }
      // resArr must be allocated by the caller with at least refCnt elements, and the reply's
      // CoilsArr must be as long, because the loop below indexes both from 0 to refCnt - 1. For
      // example, refCnt 8 needs resArr.Length >= 8, or an IndexOutOfRangeException is thrown.
      errid = oArgs.ErrorID;
      status = oArgs.Status;

      // Copy the results arrays to the out parameter
      for (int e = 0; e < refCnt; e++)
        resArr[e] = oArgs.CoilsArr[e];
    }
    public void GMASReadInputsTable(int startRef, int refCnt, ref byte[] resArr, ref Int16 errid, ref UInt16 status)
    {
      // Construct the call parameters
      ModbusReadInputsArgsIN iArgs = new ModbusReadInputsArgsIN();
      iArgs.StartRef = startRef;
      iArgs.RefCount = refCnt;
      IOutParam ioArgsO = new ModbusReadInputsArgsOUT();

      MMCConnection.SendMessage(this.hndl, iArgs, ref ioArgsO);

      ModbusReadInputsArgsOUT oArgs = ioArgsO as ModbusReadInputsArgsOUT;

      if (null == oArgs)
      {
        MMCException.Throw(this.hndl, "GMASReadInputsTable Exception", iArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl), iArgs.AxisName, iArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, iArgs.DataOut());
      }
      if (oArgs.ErrorID != 0)
      {
        MMCException.Throw(this.hndl, "GMASReadInputsTable", iArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl), iArgs.AxisName, iArgs.AxisReference, LibraryErrors.NoError, (SyreLio.GMAS.EASComponents.MMCLibDotNET.MMCErrors)oArgs.ErrorID, oArgs.Status, iArgs.DataOut());
      }
      // The input values are taken from the reply's CoilsArr field, with the same sizing rule for
      // resArr and refCnt as the coils read.
      errid = oArgs.ErrorID;
      status = oArgs.Status;

      // Copy the results arrays to the out parameter
      for (int e = 0; e < refCnt; e++)
        resArr[e] = oArgs.CoilsArr[e];
    }
    public void GMASReadHoldingRegisterTable(int startRef, int refCnt, ref Int16[] resArr, ref Int16 errid, ref UInt16 status)
    {
      // Construct the call parameters
      ModbusReadHoldingRegsArgsIN iArgs = new ModbusReadHoldingRegsArgsIN();
      iArgs.StartRef = startRef;
      iArgs.RefCount = refCnt;
      IOutParam ioArgsO = new ModbusReadHoldingRegsArgsOUT();

      MMCConnection.SendMessage(this.hndl, iArgs, ref ioArgsO);

      ModbusReadHoldingRegsArgsOUT oArgs = ioArgsO as ModbusReadHoldingRegsArgsOUT;

      if (null == oArgs)
      {
        MMCException.Throw(this.hndl, "GMASReadHoldingRegisterTable Exception", iArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl), iArgs.AxisName, iArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, iArgs.DataOut());
      }
      if (oArgs.ErrorID != 0)
      {
        MMCException.Throw(this.hndl, "GMASReadHoldingRegisterTable Exeption", iArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl), iArgs.AxisName, iArgs.AxisReference, LibraryErrors.NoError, (SyreLio.GMAS.EASComponents.MMCLibDotNET.MMCErrors)oArgs.ErrorID, oArgs.Status, iArgs.DataOut());
      }
      // The Int16 resArr also needs at least refCnt elements, matched against the reply's
      // RegisterArray.
      errid = oArgs.ErrorID;
      status = oArgs.Status;

      // Copy the results arrays to the out parameter
      for (int x = 0; x < refCnt; x++)
        resArr[x] = oArgs.RegisterArray[x];

    }
    public void GMASWriteCoilsTable(int startRef, int count, byte[] dataArr)
    {
      // Construct the call parameters
      ModbusWriteCoilsArgsIN iArgs = new ModbusWriteCoilsArgsIN();
      // count is sent as given and is not compared with dataArr.Length. dataArr must be non-null
      // and fit into iArgs.CoilsArr from index 0; otherwise the copy throws before anything is
      // sent.
      iArgs.StartRef = startRef;
      iArgs.RefCount = count;
      dataArr.CopyTo(iArgs.CoilsArr, 0);

      IOutParam ioArgsO = new DefaultOutputArgs();

      MMCConnection.SendMessage(this.hndl, iArgs, ref ioArgsO);

      DefaultOutputArgs oArgs = ioArgsO as DefaultOutputArgs;
      if (null == oArgs)
      {
        MMCException.Throw(this.hndl, "GMASWriteCoilsTable Exception", iArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl), iArgs.AxisName, iArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, iArgs.DataOut());
      }
      CheckDeviceError("GMASWriteCoilsTable", iArgs, oArgs);
    }
    public void GMASWriteHoldingRegisterTable(int startRef, int count, Int16[] dataArr)
    {
      // Construct the call parameters
      ModbusWriteHodingRegsArgsIN iArgs = new ModbusWriteHodingRegsArgsIN();
      // Same rules as the coils write: count is independent of dataArr, and dataArr must fit into
      // iArgs.RegArr.
      iArgs.RefCount = count;
      iArgs.StartRef = startRef;
      dataArr.CopyTo(iArgs.RegArr, 0);

      IOutParam ioArgsO = new DefaultOutputArgs();

      MMCConnection.SendMessage(this.hndl, iArgs, ref ioArgsO);

      DefaultOutputArgs oArgs = ioArgsO as DefaultOutputArgs;
      if (null == oArgs)
      {
        MMCException.Throw(this.hndl, "GMASWriteHoldingRegisterTable Exception", iArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl), iArgs.AxisName, iArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, iArgs.DataOut());
      }
      CheckDeviceError("GMASWriteHoldingRegisterTable", iArgs, oArgs);
    }

    protected void CheckDeviceError(string fName, IInParam inArgs, DefaultOutputArgs outArgs)
    {
      // Raises when ErrorID is negative, or when it is positive and warnings are enabled; zero
      // never raises. For example, ErrorID -3 always raises, while ErrorID 5 raises only if
      // GetWarningsState returns true.
      if ((outArgs.ErrorID != 0) && ((outArgs.ErrorID <= 0) || GetWarningsState()))
      {
        MMCException.Throw(this.hndl, fName + " Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl), inArgs.AxisName, inArgs.AxisReference, LibraryErrors.NoError, (SyreLio.GMAS.EASComponents.MMCLibDotNET.MMCErrors)outArgs.ErrorID, outArgs.Status, inArgs.DataOut());
      }
    }

    protected bool GetWarningsState()
    {
      bool state = true;
      // If the warnings query returns false, warnings are treated as enabled, so positive error
      // codes still raise.
      if (!MMCConnection.IsWarningsEnabled(this.hndl, out state)) // Get state
        return true;
      return state;
    }
  }
}
