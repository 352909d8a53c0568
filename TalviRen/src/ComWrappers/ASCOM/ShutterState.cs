/*
 * Shutter states carrying a COM GUID; implicit values run from shutterOpen 0 through shutterError
 * 4.
 */
using System;
using System.Runtime.InteropServices;

namespace TalviRen.ComWrappers.ASCOM
{
  // ASCOM Shutter states
  [Guid("8915DF3D-B055-4195-8D23-AAD7F58FDF3B")]
  public enum ShutterState
  {
    shutterOpen,
    shutterClosed,
    shutterOpening,
    shutterClosing,
    shutterError
  }
}
