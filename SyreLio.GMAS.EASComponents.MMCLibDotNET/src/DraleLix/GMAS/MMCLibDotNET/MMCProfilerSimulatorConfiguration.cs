using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;

namespace DraleLix.GMAS.MMCLibDotNET
{
    /// <summary>
    /// A simple class that implements simulator configuration.
    /// </summary>
    public class MMCProfilerSimulatorConfiguration
    {
        #region Constants

        /// <summary>
        /// Max axes in node.
        /// </summary>
        private const int NC_MAX_NUM_AXES_IN_NODE = 16;

        /// <summary>
        /// Max items to requestfrom recorder.
        /// </summary>
        private const int PROF_SIM_MAX_RECORD_DATA = 96;

        /// <summary>
        /// Max length of output directory path.
        /// </summary>
        private const int Output_Path_MAX = 512;

        #endregion

        #region Properties

        /// <summary>
        /// Type of node.
        /// </summary>
        public NC_NODE_TYPE_ENUM NodeType { get; set; }

        /// <summary>
        /// Coordination type.
        /// </summary>
        public MC_COORD_SYSTEM_ENUM CoordSystem { get; set; }

        /// <summary>
        /// Number of Function Block blocks.
        /// </summary>
        public uint NumOfFB { get; set; }

        /// <summary>
        /// Gap to have from the last FB that was run.
        /// </summary>
        public uint Gap { get; set; } = 1;

        /// <summary>
        /// Create SDVs.
        /// </summary>
        public bool CreateSDV { get; set; }

        /// <summary>
        /// Output path of files.
        /// </summary>
        public string OutputDirPath { get; set; }

        /// <summary>
        /// Cycle time.
        /// </summary>
        public uint CycleTime { get; set; } = 1000;

        /// <summary>
        /// Start position.
        /// </summary>
        public double[] StartPos { get; private set; }

        /// <summary>
        /// Max velocity.
        /// </summary>
        public double MaxVel { get; set; } = 100000000000000000.0;

        /// <summary>
        /// Max AC.
        /// </summary>
        public double MaxAC { get; set; } = 100000000000000.0;

        /// <summary>
        /// Max DC.
        /// </summary>
        public double MaxDC { get; set; } = 100000000000000.0;

        /// <summary>
        /// Max Jerk.
        /// </summary>
        public double MaxJerk { get; set; } = 100000000000000000.0;

        /// <summary>
        /// Factor.
        /// </summary>
        public double Factor { get; set; } = 1.4;

        /// <summary>
        /// Recorder variables requested.
        /// </summary>
        public PROF_SIM_RECORDER_VALS_ENUM[] RV { get; private set; }

        /// <summary>
        /// Type of profiler.
        /// </summary>
        private NC_PROFILER_TYPE_ENUM e_profilerType;

        /// <summary>
        /// Type of profiler.
        /// </summary>
        public NC_PROFILER_TYPE_ENUM ProfilerType
        {
            get
            {
                return e_profilerType;
            }
            set
            {
                e_profilerType = value;
            }
        }

        /// <summary>
        /// Number of axes.
        /// </summary>
        public uint NumAxesInGroup { get; set; }

        /// <summary>
        /// Coordination axes.
        /// </summary>
        public NC_MC_COORD_AXES CoordAxes { get; set; }

        /// <summary>
        /// Rotate axes.
        /// </summary>
        public NC_ROTATE_AXES RotateAxes { get; set; }

        /// <summary>
        /// Number of n axes.
        /// </summary>
        public uint NumOfNAxes { get; set; }

        #endregion

        #region C'tor

        /// <summary>
        /// C'tor.
        /// </summary>
        public MMCProfilerSimulatorConfiguration()
        {
            // Sized to the node's axis limit (16), so the native record always receives a full
            // array; callers fill entries in place, since the setter is private.
            StartPos = new double[NC_MAX_NUM_AXES_IN_NODE];
            // One slot per recordable value (96); unused slots keep the enum's default value.
            RV = new PROF_SIM_RECORDER_VALS_ENUM[PROF_SIM_MAX_RECORD_DATA];
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Returns the array needed to operate the profiler.
        /// </summary>
        public MMC_PROF_SIM_INIT_ST GetStruct()
        {
            // Builds a new record on every call from the current property values; OutputDirPath
            // and the spare bytes are freshly allocated each time.
            MMC_PROF_SIM_INIT_ST ProfSimInitArgs = new MMC_PROF_SIM_INIT_ST();

            ProfSimInitArgs.e_NodeType = this.NodeType;
            ProfSimInitArgs.e_CoordSystem = this.CoordSystem;
            ProfSimInitArgs.uiNumOfFB = this.NumOfFB;
            ProfSimInitArgs.uiGap = this.Gap;
            ProfSimInitArgs.bCreateSDV = this.CreateSDV;
            // Always a fixed 512-byte buffer, so a null or short path leaves the remaining bytes
            // zero and the native side sees a terminated string.
            ProfSimInitArgs.OutputDirPath = new byte[Output_Path_MAX];
            if (null != this.OutputDirPath)
            {
                char[] OutputPath = this.OutputDirPath.ToCharArray();
                // Stops at 512 characters; a path of exactly 512 or more fills the buffer with no
                // terminating zero byte, and anything past that is dropped.
                for (int i = 0; i < OutputPath.Length && i < Output_Path_MAX; ++i)
                {
                    // Convert.ToByte throws OverflowException for any character above 255, so
                    // paths must be Latin-1 to convert.
                    ProfSimInitArgs.OutputDirPath[i] = Convert.ToByte(OutputPath[i]);
                }
            }
            ProfSimInitArgs.CycleTime = this.CycleTime;
            // The array reference is assigned, not copied, so later edits to StartPos through this
            // object show up in the returned record.
            ProfSimInitArgs.StartPos = this.StartPos;
            ProfSimInitArgs.dMaxVel = this.MaxVel;
            ProfSimInitArgs.dMaxAC = this.MaxAC;
            ProfSimInitArgs.dMaxDC = this.MaxDC;
            ProfSimInitArgs.dMaxJerk = this.MaxJerk;
            ProfSimInitArgs.ds_Factor = this.Factor;
            // Shares the same RV array instance with the returned record, like StartPos.
            ProfSimInitArgs.RV = this.RV;
            ProfSimInitArgs.e_ProfilerType = this.ProfilerType;
            ProfSimInitArgs.uiNumAxesInGroup = this.NumAxesInGroup;
            ProfSimInitArgs.e_CoordAxes = this.CoordAxes;
            ProfSimInitArgs.e_RotateAxes = this.RotateAxes;
            ProfSimInitArgs.uiNumOfNAxes = this.NumOfNAxes;
            // Twenty zeroed longs are allocated here so the spare field is never null when the
            // record is passed on.
            ProfSimInitArgs.lSpareBytes = new long[20];
            return ProfSimInitArgs;
        }

        #endregion
    }
}
