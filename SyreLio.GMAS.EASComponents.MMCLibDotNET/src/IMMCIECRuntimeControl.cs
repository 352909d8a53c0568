using System;
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
/// <summary>
/// Represents an IEC Runtime control interface
/// </summary>
public interface IMMCIECRuntimeControl
{
#region Properties
    /// <summary>
    /// Sets a connection handle to IEC runtime control interface.
    /// </summary>
    int ConnectionHandle { get; set; }
    /// <summary>
    /// Gets a value which is true if object holds a valid handle to IEC runtime control interface.
    /// </summary>
    /// <remarks>
    ///<para> - It doesn't ensure that IEC runtime exists.</para>
    ///  <para>- If Invalid, you must set a handle to controller. </para>
    /// </remarks>
    bool IsValid { get; }

    /// <summary>
    /// If true, error raised as Exception, otherwise error identifier and status will be returned.
    /// </summary>
    bool ThrowError { get; set; }


    /// <summary>
    /// Gets a value which is true if the current IEC runtime is started.
    /// </summary>
    bool IsRuntimeStarted { get; }

    /// <summary>
    /// Gets a value which is true, if the start of IEC runtimes at drive boot is allowed.
    /// </summary>
    bool IsStartRuntimeAtTargetStartupAllowed { get; }

    /// <summary>
    /// Gets a value which is true if the start of IEC runtimes at drive boot is allowed, according to the drive's persistent memory
    /// </summary>
    bool IsStartRuntimeAtTargetStartupAllowedEx { get; }

    /// <summary>
    /// Gets a value which is true if the current IEC runtime is stopped.
    /// </summary>
    bool IsRuntimeStopped { get; }
#endregion Properties

#region Methods
    /// <summary>
    /// Starts an IEC runtime.
    /// </summary>
    /// <param name="args">Editor arguments in JSON format</param>
    /// <returns></returns>
    /// <remarks>
    /// This function restarts an IEC app that stopped either due to an exception or due to an app stop.
    /// </remarks>
    bool StartRuntime(string args);

    /// <summary>
    /// Starts an IEC runtime.
    /// </summary>
    /// <returns></returns>
    /// <remarks>
    /// This function restarts an IEC app that stopped either due to an exception or due to an app stop.
    /// </remarks>
    bool StartRuntime();

    /// <summary>
    /// Stops an IEC runtime.
    /// </summary>
    /// <returns></returns>
    bool StopRuntime();

    /// <summary>
    /// Enables or disables at drive boot starting of IEC runtimes .
    /// </summary>
    /// <param name="allow">A flag which is true if allows the loading of IEC apps automatically at target startup. Otherwise false
    ///  </param>
    /// <returns></returns>
    bool StartRuntimeAtTargetStartup(bool allow);

    ///<summary>
    /// Enables or disables at drive boot starting of IEC runtimes, and takes the drive's persistent settings.
    ///</summary>
    ///<param name="allow">A flag which is true to allow the loading of IEC apps automatically at target startup, else false.</param>
    ///<returns></returns>
    bool StartRuntimeAtTargetStartupEx(bool allow);
#endregion Methods
} //end of interface
}
