/*
 * Reads a list of drive parameters from one axis over an Elmo session and writes them to a
 * timestamped .gprm backup file. Main first records the header fields, then reads one parameter
 * per step and yields after each. It saves a partial copy when more than ten seconds have passed
 * since the last save. A completed run ends with a final save that deletes the partial copy; a run
 * stopped by too many read failures makes no final save.
 */
using NLog;
using TalviRen;
using TalviRen.Hardware.Elmo;
using TalviRen.Scripting;
using TalviRen.Astro;
using System;
using System.IO;

namespace FENREFEN.MotionControllers
{
	class ElmoParameterBackupScript : YieldScript
	{
		private readonly Logger _log = LogManager.GetLogger("ElmoParamBackupScript");
		/// <summary>
		/// Each entry is sent to the session as-is as a read command and is also the key it is
		/// stored under in the file.
		/// </summary>
		public string[] ParametersToSave = ElmoParameterList.Twitter_01_01_15_Params;

		private string _filePath;
		private int _axisNumber;
		private GprmFile _gprmFile;
		private ElmoCommSession _elmo;

		public static string DefaultFilePath(int axisNumber)
		{
			string folder = Path.Combine(TalviRen.Paths.Fenrefen.MainDir, "DriveParameterBackups");
			string stamp = Timestamp.Now.YearToSecond_FilenameSafe();
			string filename = String.Format("Axis{0} {1}.gprm", axisNumber, stamp);
			return Path.Combine(folder, filename);
		}

		public ElmoParameterBackupScript(ElmoCommSession elmo, int axisNumber)
		{
			_elmo = elmo;
			_axisNumber = axisNumber;
			_gprmFile = new GprmFile();
			// The timestamp is taken once here, so every save by this instance uses the same file
			// name.
			_filePath = DefaultFilePath(axisNumber);
		}
		protected override System.Collections.IEnumerator Main()
		{
			var runningTime = System.Diagnostics.Stopwatch.StartNew();
			_log.Info(string.Format("Backing up Axis {0} drive parameters to {1}", _axisNumber, _filePath));
			_gprmFile.SetUploadTimeToNow();
			_gprmFile.DriveFirmwareVersion = _elmo.GetString("VR");
			_gprmFile.SerialNumber = _elmo.GetString("SN[4]");
			_gprmFile.PalVersion = _elmo.GetString("AA[29]");
			try
			{
				_gprmFile.CRC = _elmo.GetString("OV[52]");
			}
			catch (ElmoException ex)
			{
				// Only error code 142 is handled here, and the backup then goes on with an empty
				// CRC.
				if (ex.ElmoErrorCode == 142)
				{
					_gprmFile.CRC = "";
					_log.Warn(string.Format("Axis{0} backup: Elmo CRC data is not yet valid. You may not have saved to flash yet.", _axisNumber));
				}
			}
			yield return 0;

			// This is decremented on each failed read, and the script stops when it reaches zero,
			// which is at the 100th failure.
			int maxReadErrors = 100;
			var timeSinceLastSave = System.Diagnostics.Stopwatch.StartNew();
			foreach (var param in ParametersToSave)
			{
				bool originalLogElmoErrorcodeSetting = _elmo.LogElmoErrorCodes;
				try
				{
					// Session-level error logging is turned off for the read and restored in
					// finally, so a failure is logged only by the warning below.
					_elmo.LogElmoErrorCodes = false;

					string value = _elmo.GetString(param);
					_gprmFile.SetString(param, value);
				}
				catch (Exception ex)
				{
					_log.Warn(string.Format("Axis{0} backup: Unable to read parameter {1}: {2}. Will give up after {3} more errors", _axisNumber, param, ex.Message, maxReadErrors));
					--maxReadErrors;
				}
				finally
				{
					_elmo.LogElmoErrorCodes = originalLogElmoErrorcodeSetting;
				}
				if (maxReadErrors <= 0)
				{
					_log.Warn(string.Format("Axis{0} backup: Too many errors. Exiting parameter backup script", _axisNumber));
					yield break;
				}
				if (timeSinceLastSave.ElapsedMilliseconds > 10000)
				{
					var success = TrySaveFile(isPartial: true);
					if (success)
						timeSinceLastSave.Restart();
					else
					{
						// After a failed partial save, the watch stays stopped at zero, so no more
						// partial saves are tried in this run.
						timeSinceLastSave.Stop();
						timeSinceLastSave.Reset();
					}
				}
				yield return 0;
			}

			TrySaveFile(isPartial: false);
			_log.Info(string.Format("Axis{0} backup: Finished after running for {1:0.0} seconds", _axisNumber, runningTime.Elapsed.TotalSeconds));
		}

		private bool TrySaveFile(bool isPartial)
		{
			var partialPath = _filePath + "_partial";
			var finalPath = _filePath;
			var filepath = isPartial ? partialPath : finalPath;
			try
			{
				PathUtil.EnsureDirectoryExistsForFile(filepath);
				_gprmFile.Save(filepath);
				if (!isPartial)
				{
					// The partial copy is deleted only after the full file has been written, so a
					// failed final save leaves the partial copy on disk.
					if(File.Exists(partialPath))
						File.Delete(partialPath);
				}
				return true;
			}
			catch (Exception ex)
			{
				_log.Error(string.Format("Axis{0} backup: Unable to save GPRM file {1}: ", _axisNumber, filepath) + ex.Message);
				return false;
			}
		}
	}
}
