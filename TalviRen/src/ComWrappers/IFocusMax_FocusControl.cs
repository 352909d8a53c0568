/*
 * Declares the COM interface of a focusing and star-acquisition application. Properties configure
 * exposures, focuser backlash, convergence and acquisition limits. Actions such as Focus,
 * FindStar, AcquireStar and SingleExpose run either blocking or as Async variants. Each Async
 * method has a matching short *AsyncStatus property for polling, and IsBusy reports activity.
 */
using TalviRen.SafeComWrapper;

namespace TalviRen.ComWrappers
{
	#region Com Interfaces

	[ComProgId("FocusMax.FocusControl")]
	public interface IFocusMax_FocusControl
	{
		bool AcquireStarAllowSyncEnable { get; set; }

		/// <summary>
		/// Pairs with AcquireStarAsync. The other Async calls each have their own status property,
		/// making five pairs in all.
		/// </summary>
		short AcquireStarAsyncStatus { get; }

		short AcquireStarCenterMethod { get; set; }

		bool AcquireStarEnable { get; set; }

		bool AcquireStarFinalPointingUpdate { get; set; }

		/// <summary>
		/// Magnitude limits come as float pairs: a minimum and maximum for catalog stars and
		/// another pair for the target star.
		/// </summary>
		float AcquireStarMaxCatStarMag { get; set; }

		float AcquireStarMaxMagTgtStar { get; set; }

		bool AcquireStarMeridianCrossEnable { get; set; }

		double AcquireStarMinAltitude { get; set; }

		float AcquireStarMinCatStarMag { get; set; }

		float AcquireStarMinMagTgtStar { get; set; }

		float AcquireStarMinSlew { get; set; }

		short AcquireStarNumberStars { get; set; }

		bool AcquireStarReturnSlewEnable { get; set; }

		double AcquireStarReturnSlewError { get; set; }

		short AcquireStarSettleTime { get; set; }

		bool AcquireStarSolveEnable { get; set; }

		double AcquireStarSolveExposure { get; set; }

		bool AcquireStarSpiralSearchEnable { get; set; }

		bool AcquireStarZenithEnable { get; set; }

		bool AutoConnectTelescope { get; set; }

		/// <summary>
		/// Auto-focus exposure limits are floats while the flux limits are ints. The declared types
		/// must be kept so that the COM calls match.
		/// </summary>
		float AutoFocusExpMax { get; set; }

		float AutoFocusExpMin { get; set; }

		int AutoFocusFluxMax { get; set; }

		int AutoFocusFluxMin { get; set; }

		bool CCDCentralRegionEnable { get; set; }

		short CCDCentralRegionWidthPercent { get; set; }

		double Exposure { get; set; }

		short FailAttempts { get; set; }

		short FailTimer { get; set; }

		short FindStarAsyncStatus { get; }

		short FocusAsyncStatus { get; }

		short FocusAtStarCenterAsyncStatus { get; }

		bool FocusConvergenceEnable { get; set; }

		int FocusConvergenceSamples { get; set; }

		double FocusConvergenceSkew { get; set; }

		int FocusConvergenceSteps { get; set; }

		/// <summary>
		/// Backlash direction is a string rather than an enum, so the server defines which values
		/// it accepts.
		/// </summary>
		string FocuserBacklashDirection { get; set; }

		bool FocuserBacklashEnabled { get; set; }

		int FocuserBacklashSteps { get; set; }

		int FocuserGuardBandSteps { get; set; }

		bool FocuserTempComp { get; set; }

		short FocusRoutineFailAttempts { get; set; }

		float FocusRoutineFailTimer { get; set; }

		float FocusRoutineMaxHFD { get; set; }

		bool FocusRoutineReturnToStartPositionEnable { get; set; }

		float HalfFluxDiameter { get; }

		bool IsBusy { get; }

		int Position { get; }

		string SavedImagePath { get; set; }

		string SavedLogPath { get; set; }

		bool ShowFocusHistogram { get; set; }

		bool ShowFocusPlot { get; set; }

		short SingleExposeAsyncStatus { get; }

		short SingleExposeFrameWidth { get; set; }

		float StarXCenter { get; set; }

		float StarYCenter { get; set; }

		string SystemFileName { get; set; }

		float Temperature { get; }

		int TotalFlux { get; }

		string Version { get; }

		/// <summary>
		/// The blocking form returns a bool. The Async form returns at once with its own bool, and
		/// progress is read from AcquireStarAsyncStatus.
		/// </summary>
		bool AcquireStar();

		bool AcquireStarAsync();

		void Delay(double vNewValue);

		bool FindStar();

		bool FindStarAsync();

		bool Focus();

		bool FocusAsync();

		bool FocusAtStarCenter();

		bool FocusAtStarCenterAsync();

		void Halt();

		/// <summary>
		/// Takes an int target of the same type that Position reports.
		/// </summary>
		void Move(int vNewValue);

		bool RunVcurve();

		void SendToLog(string vNewValue);

		void SerialPort();

		void ShowLog();

		bool SingleExpose();

		bool SingleExposeAsync();
	}
#endregion Com Interfaces
}
