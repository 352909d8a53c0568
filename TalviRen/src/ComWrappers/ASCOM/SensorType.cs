/*
 * ASCOM sensor type codes carrying a COM GUID; values run from 0 to 5 in declaration order.
 */
using System;
using System.Runtime.InteropServices;

namespace TalviRen.ComWrappers.ASCOM
{
  // ASCOM Sensor types
  [Guid("B1F24499-879F-4fa1-8FE1-C491741EBBF4")]
  public enum SensorType
  {
    Monochrome,
    Color,
    RGGB,
    CMYG,
    CMYG2,
    LRGB
  }
}
