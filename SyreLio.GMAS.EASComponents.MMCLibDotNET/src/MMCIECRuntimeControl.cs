/*
 * Controls the IEC runtime on one connection handle: starting and stopping it, querying its state,
 * and setting whether it starts with the target. The queries and the start and stop calls return
 * false at once when the handle is zero. Otherwise they send an MMCConnection.IECControl command
 * with a 50-byte argument buffer, or read or write a global bool parameter. ThrowError decides
 * what happens to an MMCException: it is rethrown, or it turns into a false result, so false can
 * also mean the call failed.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
  public class MMCIECRuntimeControl : IMMCIECRuntimeControl
  {
    public const int RuntimeCheckCycles = 100;
    public const int RuntimeCheckTimeout = 250;

    private int handle;
    public int ConnectionHandle
    {
      get { return this.handle; }
      set { this.handle = value; }
    }

    /// <summary>
    /// A zero handle marks a missing connection.
    /// </summary>
    public bool IsValid { get { return (this.ConnectionHandle != 0); } }

    /// <summary>
    /// The one-argument constructor leaves this false, so device errors come back as false results
    /// instead of exceptions.
    /// </summary>
    public bool ThrowError
    {
      get { return this.throwError; }
      set { throwError = value; }
    }
    private bool throwError;

    // Current IEC runtime status
    public bool IsRuntimeStarted
    {
      get
      {
        MMC_IECISRUNNING_ENUM retValue;
        byte[] arg = new byte[50];
        try
        {
          if (!IsValid)
            return false;

          // IsRuntimeStarted and IsRuntimeStopped send the same status query. A reply equal to
          // neither value, an invalid handle or a swallowed error makes both return false.
          retValue = MMCConnection.IECControl(ConnectionHandle, MMC_IECCTRL_ENUM.eMMC_IECCTRL_OPTION_RUNTIME_STATUS, arg);

          if (retValue == MMC_IECISRUNNING_ENUM.eMMC_IEC_RUNNING)
            return true;

          return false;
        }
        catch (MMCException mex)
        {
          if (ThrowError)
            throw mex;
          else
            return false;
        }
      }
    }
    public bool IsRuntimeStopped
    {
      get
      {
        MMC_IECISRUNNING_ENUM retValue;
        byte[] arg = new byte[50];
        try
        {
          if (!IsValid)
            return false;

          retValue = MMCConnection.IECControl(ConnectionHandle, MMC_IECCTRL_ENUM.eMMC_IECCTRL_OPTION_RUNTIME_STATUS, arg);

          if (retValue == MMC_IECISRUNNING_ENUM.eMMC_IEC_NOT_RUNNING)
            return true;

          return false;
        }
        catch (MMCException mex)
        {
          if (ThrowError)
            throw mex;
          else
            return false;
        }
      }
    }

    public bool IsStartRuntimeAtTargetStartupAllowed
    {
      get
      {
        MMC_IECISRUNNING_ENUM retValue;
        byte[] arg = new byte[50];
        try
        {
          if (!IsValid)
            return false;

          // The startup setting is read with the RUN_ON_STARTUP_STATUS option, and an
          // eMMC_IEC_RUNNING reply counts as allowed.
          retValue = MMCConnection.IECControl(ConnectionHandle, MMC_IECCTRL_ENUM.eMMC_IECCTRL_OPTION_RUN_ON_STARTUP_STATUS, arg);

          if (retValue == MMC_IECISRUNNING_ENUM.eMMC_IEC_RUNNING)
            return true;

          return false;
        }
        catch (MMCException mex)
        {
          if (ThrowError)
            throw mex;
          else
            return false;
        }
      }
    }

    public bool IsStartRuntimeAtTargetStartupAllowedEx
    {
      get
      {
        try
        {
          if (!IsValid)
            return false;

          // This variant reads the setting from a global bool parameter and counts it as allowed
          // only when the value is exactly 1.
          return ((UInt32)1 == MMCConnection.ReadGlobalBoolParameter(this.ConnectionHandle, MMC_BOOLEAN_PARAMETER_LIST_ENUM.MMC_IEC_RUN_ON_STARTUP_PARAM, 0, (byte)1));
        }
        catch (MMCException mex)
        {
          if (ThrowError)
            throw mex;
          else
            return false;
        }
      }
    }


    public MMCIECRuntimeControl(int connectionHandle) : this(connectionHandle, false)
    {
    }
    public MMCIECRuntimeControl(int connectionHandle, bool needMMCException)
    {
      ConnectionHandle = connectionHandle;
      ThrowError = needMMCException;
    }

    public bool StartRuntime(string args)
    {
      byte[] arg = new byte[50];
      try
      {
        if (!IsValid)
          return false;

        // Only the first 50 characters are kept, and each contributes its low byte. For example,
        // "abc" becomes 0x61 0x62 0x63 followed by 47 zero bytes; a null or empty string sends all
        // zeros.
        if (!String.IsNullOrEmpty(args))
        {
          for (int i = 0; (i < args.Length) && (i < 50); i++)
            arg[i] = (byte)args[i];
        }


        MMCConnection.IECControl(ConnectionHandle, MMC_IECCTRL_ENUM.eMMC_IECCTRL_OPTION_RUN, arg);
        // true means IECControl returned without an exception; the runtime state is not read back.
        return true;
      }
      catch (MMCException mex)
      {
        if (ThrowError)
          throw mex;
        else
          return false;
      }
    }

    public bool StartRuntime()
    {
      return StartRuntime(String.Empty);
    }

    public bool StopRuntime()
    {
      byte[] arg = new byte[50];
      try
      {
        if (!IsValid)
          return false;

        MMCConnection.IECControl(ConnectionHandle, MMC_IECCTRL_ENUM.eMMC_IECCTRL_OPTION_STOP, arg);
        return true;
      }
      catch (MMCException mex)
      {
        if (ThrowError)
          throw mex;
        else
          return false;
      }
    }

    public bool StartRuntimeAtTargetStartup(bool allow)
    {
      byte[] arg = new byte[50];
      try
      {
        // allow chooses between the enable and disable startup options; the buffer carries no data
        // for either.
        MMCConnection.IECControl(ConnectionHandle, allow ? MMC_IECCTRL_ENUM.eMMC_IECCTRL_OPTION_RUN_STARTUP : MMC_IECCTRL_ENUM.eMMC_IECCTRL_OPTION_DISABLE_STARTUP, arg);
        return true;
      }
      catch (MMCException)
      {
        if (ThrowError)
          throw;
        else
          return false;
      }
    }

    public bool StartRuntimeAtTargetStartupEx(bool allow)
    {
      try
      {
        // The value is written first and then SaveParams is called; if the write throws, the save
        // is skipped.
        MMCConnection.WriteGlobalBoolParameter(this.ConnectionHandle, allow ? (uint)1 : (uint)0, MMC_BOOLEAN_PARAMETER_LIST_ENUM.MMC_IEC_RUN_ON_STARTUP_PARAM, 0, (byte)1);
        MMCConnection.SaveParams(this.ConnectionHandle);
        return true;
      }
      catch (MMCException)
      {
        if (ThrowError)
          throw;
        else
          return false;
      }
    }

  }
}
