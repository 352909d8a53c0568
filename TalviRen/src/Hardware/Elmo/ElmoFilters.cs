using System;

using NLog;

namespace TalviRen.Hardware.Elmo
{
  /// <summary>
  /// Index of filters used with KV Elmo command, see Elmo manual section 4.11 "Faults", p168.
  /// </summary>
  public class ElmoFilterIndex
  {
    // Velocity Filters - Loop gain depends on the gain schedule factor.
    public const int VelocityFilter1 = 0;
    /// <summary>
    /// Values are zero-based slot numbers. Each slot owns five consecutive KV indexes starting at 5
    /// * value + 1, so VelocityFilter2 (1) starts at KV index 6.
    /// </summary>
    public const int VelocityFilter2 = 1;
    public const int VelocityFilter3 = 2;
    public const int VelocityFilter4 = 3;

    /// <summary>
    /// Additional Velocity PI filter adjusted by gain factor, can be used instead of integral gain.
    /// </summary>
    public const int VelocityGainScheduleFilter1 = 4;

    /// <summary>
    /// Additional Velocity PI filter adjusted by gain factor, can be used instead of integral gain.
    /// </summary>
    public const int VelocityGainScheduleFilter2 = 5;

    /// <summary>
    /// P controller filter. 
    /// If AU, or LU are not zero then the filter applies acceleration update.
    /// </summary>
    public const int PositionFilter1 = 6;

    /// <summary>
    /// P controller filter. 
    /// If AU, or LU are not zero then the filter applies acceleration update.
    /// </summary>
    public const int PositionFilter2 = 7;

    /// <summary>
    /// Additional P controller filter adjusted by same gain factor as Velocity 
    /// Gain Schedule Filter 1 & 2
    /// </summary>
    public const int PositionGainScheduleFilter1 = 8;

    /// <summary>
    /// Reserved
    /// </summary>
    public const int Reserved1 = 9;

    /// <summary>
    /// Feedback filter used for both position and velocity loops.
    /// </summary>
    public const int VelocityFeedbackFilter1 = 10;

    /// <summary>
    /// Feedback filter used for both position and velocity loops.
    /// </summary>
    public const int VelocityFeedbackFilter2 = 11;

    /// <summary>
    /// Used when the speed reference is from Jog Mode (VJ), Tracking Mode (VR) or FW (VF).
    /// </summary>
    public const int VelocityExternalReferenceFilter1 = 12;

    /// <summary>
    /// Filter used when the acceleration reference is used from Tracking Mode (VS).
    /// </summary>
    public const int AccelerationExternalReferenceFilter1 = 13;

    /// <summary>
    /// Used when processing analog inputs. 
    /// </summary>
    public const int AnalogInputFilter1 = 14;

    /// <summary>
    /// Reserved
    /// </summary>
    public const int Reserved2 = 15;

    /// <summary>
    /// Gantry filter 1 used when in gantry mode (SB) 
    /// </summary>
    public const int GantryFilter1 = 16;

    /// <summary>
    /// Gantry filter 2 used when in gantry mode (SB)
    /// </summary>
    public const int GantryFilter2 = 17;

    /// <summary>
    /// PV filter instead of the VC filter 1 in point-to-point mode.
    /// </summary>
    public const int VelocityPresentationFilter1 = 18;

    /// <summary>
    ///  Look up table with names for each of the filter indexes.
    /// </summary>
    public static readonly string[] FilterIndexNames = new string[]
      { "Velocity Filter 1"
      , "Velocity Filter 2"
      , "Velocity Filter 3"
      , "Velocity Filter 4"
      , "Velocity Gain Schedule Filter 1"
      , "Velocity Gain Schedule Filter 2"
      , "Position Filter 1"
      , "Position Filter 2"
      , "Position Gain Schedule Filter 1"
      , "Reserved 1"
      , "Velocity Feedback Filter 1"
      , "Velocity Feedback Filter 2"
      , "Velocity External Reference Filter 1"
      , "Acceleration External Reference Filter 1"
      , "Analog Input Filter 1"
      , "Reserved 2"
      , "Gantry Filter 1"
      , "Gantry Filter 2"
      , "Velocity Presentation Filter 1"
      };

    /// <summary>
    /// Velocity filters
    /// </summary>
    public static readonly int[] VelocityFilter = { 0, 1, 2, 3 };

    /// <summary>
    /// Position filters
    /// </summary>
    public static readonly int[] PositionFilter = { 6, 7 };

    /// <summary>
    /// Velocity feedback filters
    /// </summary>
    public static readonly int[] VelocityFeedbackFilter = { 10, 11 };
  }


  //
  // *ALL* Based upon Section 6.3.2.3 in SyreLio Manual
  //

  #region ElmoFilterInfo

  public class ElmoFilterInfo
  {
    /// <summary>
    /// Returns the name of the filter slot that uses the given KV Index.
    /// KV Indexes start at 1 and each filter uses 5 of them (e.g. 1, 6, 11, etc. start a Filter)
    /// </summary>
    /// <param name="kvIndex"></param>
    /// <returns></returns>
    public static string KVIndexToFilterSlotName(int kvIndex)
    {
      // KV indexes are one-based, so subtract 1 before dividing by the five indexes per slot. For
      // example, KV 1..5 give slot 0 and KV 6 gives slot 1. KV 0 gives (0 - 1) / 5 = 0 because
      // integer division truncates toward zero, so it maps to slot 0 rather than failing the check
      // below.
      int slot = (kvIndex - 1) / 5;

      // An out-of-range slot returns a marker string instead of throwing, so callers building
      // display text never fail here.
      if (slot < 0 || slot >= FilterSlotNames.Length)
        return "INVALID FILTER";

      return FilterSlotNames[slot];
    }

    /// <summary>
    /// Returns the information for a parameter of the given filter type, or null if the
    /// filter type has no such parameter.
    /// </summary>
    public static ElmoFilterParamInfo GetFilterParamInfo(ElmoFilterType type, int paramIndexZeroBased)
    {
      // Only the upper bound is checked. A negative parameter index, or a type outside the table,
      // still throws IndexOutOfRangeException.
      if (paramIndexZeroBased >= FilterParams[(int)type].Length)
        return null;

      return FilterParams[(int)type][paramIndexZeroBased];
    }

    /// <summary>
    /// Rows are indexed by the integer value of ElmoFilterType, so row order must match that enum.
    /// Each entry holds name, min, max, default and whether the value is logarithmic. There are at
    /// most four parameters per type, matching the four-element Param array in
    /// ElmoFilterParameters. The fifth KV index of a slot holds the filter type.
    /// </summary>
    static ElmoFilterParamInfo[][] FilterParams = new ElmoFilterParamInfo[][]
    {
      // None
      new ElmoFilterParamInfo[] { },
      // Low Pass
      new ElmoFilterParamInfo[]
      { new ElmoFilterParamInfo("Freq (hz)",    1.0,    3000.0, 3000.0, true),
        new ElmoFilterParamInfo("Damping",      0.3,    0.95,   0.6,    false)
      },
      // Lead-Lag
      new ElmoFilterParamInfo[]
      { new ElmoFilterParamInfo("Freq (hz)",    0.2,    1000.0, 10.0,  true),
        new ElmoFilterParamInfo("Phase (degs)", -60.0,  +60.0,  0.0,   false)
      },
      // Double Lead-Lag
      new ElmoFilterParamInfo[]
      { new ElmoFilterParamInfo("Freq (hz)",    1.0,    1500.0, 10.0,  true),
        new ElmoFilterParamInfo("Phase (degs)", -90.0,  +90.0,  0.0,   false)
      },
      // Notch
      new ElmoFilterParamInfo[]
      { new ElmoFilterParamInfo("Freq (hz)",    1.0,    3000.0, 3000.0,       true),
        new ElmoFilterParamInfo("Q Factor",     0.1,    10.0,   1.0,          false),
        new ElmoFilterParamInfo("Magnitude (dB)", 0.0,  40,     0.0,          false)
      },
      // Anti-Notch
      new ElmoFilterParamInfo[]
      { new ElmoFilterParamInfo("Freq (hz)",    1.0,    3000.0, 3000.0,       true),
        new ElmoFilterParamInfo("Q Factor",     0.1,    10.0,   1.0,          false),
        new ElmoFilterParamInfo("Magnitude (dB)", 0.0,  40.0,   0.0,          false)
      },
      // General Biquad
      new ElmoFilterParamInfo[]
      { new ElmoFilterParamInfo("Num Freq (hz)",    1.0,  3000.0, 3000.0,       true),
        new ElmoFilterParamInfo("Num Damping",      0.005,  5.0,  1.0,          false),
        new ElmoFilterParamInfo("Den Freq (hz)",    1.0,  3000.0, 3000.0,       true),
        new ElmoFilterParamInfo("Den Damping",      0.005,  5.0,  1.0,          false)
      }
    };

    /// <summary>
    /// Names corresponding to the filter type values.
    /// </summary>
    private static string[] FilterTypeNames = new string[]
      { "Disabled"
      , "Low-Pass"
      , "Lead-Lag"
      , "Double Lead-Lag"
      , "Notch"
      , "Anti-Notch"
      , "General Biquad"
      };

    /// <summary>
    /// Returns the name of the Filter type from the integer value.
    /// </summary>
    /// <param name="filterType"></param>
    /// <returns></returns>
    public static string FilterTypeName(int filterType)
    {
      // No bounds check is made. A filterType outside 0..6 throws IndexOutOfRangeException. This
      // array must stay in the same order as FilterParams and ElmoFilterType.
      return FilterTypeNames[filterType];
    }

    /// <summary>
    /// Returns the name of the Filter type
    /// </summary>
    /// <returns></returns>
    public static string FilterTypeName(ElmoFilterType type)
    {
      return FilterTypeName((int)type);
    }

    /// <summary>
    /// Number of Parameters used by filter type.
    /// </summary>
    /// <param name="filterType"></param>
    /// <returns></returns>
    public static int NumParams(int filterType)
    {
      // Valid filterType values are 0..6. Any other value throws rather than returning 0.
      return FilterParams[filterType].Length;
    }

    /// <summary>
    /// Returns which parameter number based on the KV Index of the actual value.
    /// i.e. 1, 2, 3, 4, or 5
    /// </summary>
    /// <param name="kvIndex"></param>
    /// <returns></returns>
    public static int KVIndexToParamNumber(int kvIndex)
    {
      // This maps KV index to its position within a slot, from 1 to 5. For example, KV 13 gives
      // (12 % 5) + 1 = 3. Position 5 is the filter-type index. For kvIndex <= 0 the C# remainder
      // can be zero or negative, giving a result outside 1..5.
      return (kvIndex - 1) % 5 + 1;
    }

    /// <summary>
    /// The name of the particular parameter for the current filter.
    /// </summary>
    /// <param name="filterType"></param>
    /// <param name="paramNumber"></param>
    /// <returns></returns>
    public static string ParamName(int filterType, int paramNumberOneIndexed)
    {
      // Numbers above the parameter count return null. This includes position 5, the filter-type
      // index, since every type has at most 4 parameters. A value of 0 or below is not caught and
      // throws on the indexer.
      if (paramNumberOneIndexed > NumParams(filterType)) return null;

      return FilterParams[filterType][paramNumberOneIndexed - 1].Name;
    }

    /// <summary>
    /// The name of the particular parameter for the current filter.
    /// </summary>
    public static string ParamName(ElmoFilterType filterType, int paramNumberOneIndexed)
    {
      return ParamName((int)filterType, paramNumberOneIndexed);
    }

    /// <summary>
    /// Given the KV Index calculate the Parameter Name based on the filter type.
    /// </summary>
    /// <param name="kvIndex"></param>
    /// <returns></returns>
    public static string KVIndexToParamName(int filterType, int kvIndex)
    {
      // Only the position within the slot is used. The slot itself comes from the caller's
      // filterType, so that type must belong to the slot that contains kvIndex.
      int paramNumber = ElmoFilterInfo.KVIndexToParamNumber(kvIndex);

      return ElmoFilterInfo.ParamName(filterType, paramNumber);
    }

    /// <summary>
    /// Given a filter and the index of its parameter (ZERO-BASED!)
    /// this returns the KV index for the parameter
    /// </summary>
    public static int FilterParamToKVIndex(int filterNumberZeroIndexed, int paramNumberZeroIndexed)
    {
      // Returns as ONE-BASED index
      return 5 * filterNumberZeroIndexed + paramNumberZeroIndexed + 1;
    }

    /// <summary>
    /// Returns the KV Index for the Filter Type given the Filter.
    /// </summary>
    /// <param name="filter"></param>
    /// <returns></returns>
    public static int FilterTypeKVIndex(int filterNumberZeroIndexed)
    {
      // Filter Type is 5th parameter for every filter
      return FilterParamToKVIndex(filterNumberZeroIndexed, 4);
    }

    /// <summary>
    /// This must stay in the same order and length as ElmoFilterSlot.AllFilterSlots and
    /// ElmoFilterIndex. KVIndexToFilterSlotName bounds-checks against this length.
    /// </summary>
    private static readonly string[] FilterSlotNames = new string[]
        { "Velocity Filter 1"
      , "Velocity Filter 2"
      , "Velocity Filter 3"
      , "Velocity Filter 4"
      , "Velocity Gain Schedule Filter 1"
      , "Velocity Gain Schedule Filter 2"
      , "Position Filter 1"
      , "Position Filter 2"
      , "Position Gain Schedule Filter 1"
      , "Reserved 1"
      , "Velocity Feedback Filter 1"
      , "Velocity Feedback Filter 2"
      , "Velocity External Reference Filter 1"
      , "Acceleration External Reference Filter 1"
      , "Analog Input Filter 1"
      , "Reserved 2"
      , "Gantry Filter 1"
      , "Gantry Filter 2"
      , "Velocity Presentation Filter 1"
      };

  }

  /// <summary>
  /// This is an immutable descriptor of one filter slot's five-index KV range. The static instances
  /// below are the complete set.
  /// </summary>
  public class ElmoFilterSlot
  {
    /// <summary>
    /// Filters are allocated in blocks of 5 kv indexes, e.g. filter slot 0 uses kv indexes
    /// 1 to 5, filter slot 1 uses kv indexes 6 to 10, etc.
    /// </summary>
    public const int NumKVIndexesPerFilterSlot = 5;

    public static ElmoFilterSlot FromKVIndex(int kvIndex)
    {
      // With one-based KV indexes, KV 0 also yields slot 0 through truncating division. That case
      // is rejected further down by UsesKVIndex, not by the negative check here.
      int slotIndex = (kvIndex - 1) / NumKVIndexesPerFilterSlot;

      if (slotIndex < 0)
        throw new System.ArgumentOutOfRangeException(String.Format("KV Index {0} too small", kvIndex));

      if (slotIndex >= ElmoFilterSlot.AllFilterSlots.Length)
        throw new System.ArgumentOutOfRangeException(String.Format("KV Index {0} too large", kvIndex));

      ElmoFilterSlot slot = ElmoFilterSlot.AllFilterSlots[slotIndex];

      // Because slots are evenly spaced, this only fails for inputs the division maps wrongly,
      // such as KV 0 or a slot whose FirstKVIndex breaks the 5 * slot + 1 layout. It guards
      // against table edits that shift the spacing.
      if (!slot.UsesKVIndex(kvIndex))
        throw new System.InvalidOperationException(String.Format("KV index {0} not used by filter slot {1} {2}",
          kvIndex, slotIndex, slot.Name));

      return slot;
    }

    public ElmoFilterSlot(string name, int firstKVIndexOneBased)
    {
      Name = name;
      FirstKVIndex = firstKVIndexOneBased;
    }

    public string Name { get; private set; }
    public int FirstKVIndex { get; private set; }

    public int FilterTypeKVIndex
    {
      get
      {
        // The filter type is the last of the five indexes. For example, slot FirstKVIndex 6 keeps
        // its type at KV 10.
        return FirstKVIndex + 4;
      }
    }

    public int FilterParamKVIndex(int paramNumberZeroBased)
    {
      // The range is not checked. A paramNumberZeroBased of 4 returns the type index, and larger
      // values return indexes in the next slot.
      return FirstKVIndex + paramNumberZeroBased;
    }

    public bool UsesKVIndex(int kvIndex)
    {
      return kvIndex >= FirstKVIndex && kvIndex < FirstKVIndex + ElmoFilterSlot.NumKVIndexesPerFilterSlot;
    }

    // NOTE: Why not an enum? Sadly, Elmo does not make this easy for us!
    //   Because unused filter slots still take up valid KV Indexes, there is 
    //   not a simple mapping from enum to KV index.

    public static readonly ElmoFilterSlot VelocityFilter1 = new ElmoFilterSlot("Velocity Filter 1", 1);
    /// <summary>
    /// Each FirstKVIndex must equal 5 * (position in AllFilterSlots) + 1. Otherwise FromKVIndex
    /// throws InvalidOperationException for that slot's indexes.
    /// </summary>
    public static readonly ElmoFilterSlot VelocityFilter2 = new ElmoFilterSlot("Velocity Filter 2", 6);
    public static readonly ElmoFilterSlot VelocityFilter3 = new ElmoFilterSlot("Velocity Filter 3", 11);
    public static readonly ElmoFilterSlot VelocityFilter4 = new ElmoFilterSlot("Velocity Filter 4", 16);
    public static readonly ElmoFilterSlot[] VelocityFilter = { VelocityFilter1, VelocityFilter2, VelocityFilter3, VelocityFilter4 };

    public static readonly ElmoFilterSlot VelocityGainScheduleFilter1 = new ElmoFilterSlot("Velocity Gain Schedule Filter 1", 21);
    public static readonly ElmoFilterSlot VelocityGainScheduleFilter2 = new ElmoFilterSlot("Velocity Gain Schedule Filter 2", 26);

    public static readonly ElmoFilterSlot PositionFilter1 = new ElmoFilterSlot("Position Filter 1", 31);
    public static readonly ElmoFilterSlot PositionFilter2 = new ElmoFilterSlot("Position Filter 2", 36);
    public static readonly ElmoFilterSlot[] PositionFilter = { PositionFilter1, PositionFilter2 };

    public static readonly ElmoFilterSlot PositionGainScheduleFilter = new ElmoFilterSlot("Position Gain Schedule Filter", 41);
    /// <summary>
    /// Reserved slots are kept so the later slots keep their KV offsets. For example,
    /// VelocityFeedbackFilter1 stays at 51.
    /// </summary>
    public static readonly ElmoFilterSlot Reserved1 = new ElmoFilterSlot("Reserved filter slot 1", 46);

    public static readonly ElmoFilterSlot VelocityFeedbackFilter1 = new ElmoFilterSlot("Velocity Feedback Filter 1", 51);
    public static readonly ElmoFilterSlot VelocityFeedbackFilter2 = new ElmoFilterSlot("Velocity Feedback Filter 2", 56);
    public static readonly ElmoFilterSlot[] VelocityFeedbackFilter = { VelocityFeedbackFilter1, VelocityFeedbackFilter2 };

    public static readonly ElmoFilterSlot VelocityExternalReferenceFilter1 = new ElmoFilterSlot("Velocity External Reference Filter", 61);
    public static readonly ElmoFilterSlot AccelerationExternalReferenceFilter1 = new ElmoFilterSlot("Acceleration External Reference Filter", 66);
    public static readonly ElmoFilterSlot AnalogInputFilter1 = new ElmoFilterSlot("Analog Input Filter", 71);
    public static readonly ElmoFilterSlot Reserved2 = new ElmoFilterSlot("Reserved filter slot 2", 76);

    public static readonly ElmoFilterSlot GantryFilter1 = new ElmoFilterSlot("Gantry Filter 1", 81);
    public static readonly ElmoFilterSlot GantryFilter2 = new ElmoFilterSlot("Gantry Filter 2", 86);
    public static readonly ElmoFilterSlot VelocityPresentationFilter1 = new ElmoFilterSlot("Velocity Presentation Filter", 91);

    /// <summary>
    /// The array position is the slot number FromKVIndex divides to. Reordering or removing an
    /// entry breaks that lookup.
    /// </summary>
    public static readonly ElmoFilterSlot[] AllFilterSlots = new ElmoFilterSlot[] 
    { VelocityFilter1, 
      VelocityFilter2, 
      VelocityFilter3, 
      VelocityFilter4,
      VelocityGainScheduleFilter1, 
      VelocityGainScheduleFilter2, 
      PositionFilter1, 
      PositionFilter2, 
      PositionGainScheduleFilter,
      Reserved1, 
      VelocityFeedbackFilter1, 
      VelocityFeedbackFilter2, 
      VelocityExternalReferenceFilter1, 
      AccelerationExternalReferenceFilter1, 
      AnalogInputFilter1,
      Reserved2, 
      GantryFilter1, 
      GantryFilter2, 
      VelocityPresentationFilter1
    };

  }

  public class ElmoFilterParamInfo
  {
    /// <summary>
    /// Nothing checks that min &lt;= default &lt;= max. The table entries supply that.
    /// </summary>
    public ElmoFilterParamInfo(string name, double minValue, double maxValue, double defaultValue, bool isLogarithmic)
    {
      Name = name;
      MinValue = minValue;
      MaxValue = maxValue;
      DefaultValue = defaultValue;
      IsLogarithmic = isLogarithmic;

    }
    public string Name { get; }
    public double MinValue { get; }
    public double MaxValue { get; }
    public double DefaultValue { get; }
    public bool IsLogarithmic { get; }
  }

  /// <summary>
  /// Default structure for holding filter information.
  /// </summary>
  public class ElmoFilterParameters
  {

    public ElmoFilterParameters()
    {
      FilterType = ElmoFilterType.None;
    }
    public ElmoFilterType FilterType;
    /// <summary>
    /// Four elements cover the largest parameter set, General Biquad. Types with fewer parameters
    /// leave the extra entries unused at 0.
    /// </summary>
    public double[] Param = new double[4];
  }
  #endregion
}
