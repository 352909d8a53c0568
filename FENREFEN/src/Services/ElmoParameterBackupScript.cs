/*
 * Backs up one axis's drive parameters into a GPRM file. It first reads the firmware, serial, PAL
 * and CRC identity fields. It then reads each name in ParametersToSave over the shared comm
 * session and yields after each one so the script runner can interleave other work. Every ten
 * seconds it writes a "_partial" copy so progress survives an interruption, and a successful final
 * save deletes that copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using NLog;
using TalviRen;
using TalviRen.Hardware.Elmo;
using static TalviRen.Paths;
using TalviRen.Scripting;
using Stopwatch = System.Diagnostics.Stopwatch;


namespace FENREFEN.Services
{
    class ElmoParameterBackupScript : YieldScript
    {
        Logger _log = LogManager.GetLogger("ElmoParamBackupScript");

        /// <summary>
        /// Public so a caller can swap in a different name list before the script runs; each entry
        /// is sent as-is as the drive query.
        /// </summary>
        public string[] ParametersToSave = ElmoParameterList.Twitter_01_01_15_Params;
        private string _filePath;
        int _axisNumber;
        GprmFile _gprmFile;
        ElmoCommSession _elmo;
        public ElmoParameterBackupScript(ElmoCommSession elmo, int axisNumber)
        {
            _elmo = elmo;
            _axisNumber = axisNumber;
            _gprmFile = new GprmFile();
            _filePath = DefaultFilePath(axisNumber);
        }


        public static string DefaultFilePath(int axisNumber)
        {
            string folder = Path.Combine(Fenrefen.MainDir, "DriveParameterBackups");
            // The timestamp is taken once in the constructor, so every save by one instance,
            // partial or final, targets the same path.
            string filename = string.Format("Axis{0} {1}.gprm", axisNumber, Timestamp.Now.YearToSecond_FilenameSafe());
            return Path.Combine(folder, filename);
        }

        protected override IEnumerator Main()
        {
            var runningTime = Stopwatch.StartNew();
            _log.Info(string.Format("Backing up Axis {0} drive parameters to {1}", _axisNumber, _filePath));
            _gprmFile.SetUploadTimeToNow();
            _gprmFile.DriveFirmwareVersion = _elmo.GetString("VR");
            _gprmFile.SerialNumber = _elmo.GetString("SN[4]");
            _gprmFile.PalVersion = _elmo.GetString("AA[29]");
            // Only the CrcNotValid code blanks the CRC and logs a warning; any other ElmoException
            // is also caught here and leaves CRC unchanged.
            try {
                _gprmFile.CRC = _elmo.GetString("OV[52]");
            } catch(ElmoException ex) {
                // CRC is not valid if we have never saved the parameters to flash
                if(ex.ElmoErrorCode == ElmoErrorCodes.CrcNotValid) {
                    _gprmFile.CRC = "";
                    _log.Warn(string.Format(
                        "Axis{0} backup: Elmo CRC data is not yet valid. You may not have saved to flash yet.", _axisNumber));
                }
            }

            yield return 0;
            // This is one budget shared by all parameters, not a per-parameter count. When it
            // reaches zero the script ends through yield break and skips the final save, so only
            // an earlier partial file, if any, remains.
            int triesRemainingOverall = 100; // More for comm lag and random flakiness
            var sinceLastSave = Stopwatch.StartNew();
            foreach (var param in ParametersToSave)
            {
                // Drive error-code logging is turned off for each read because failures are
                // counted and logged below; the finally block restores the caller's setting even
                // when the read throws.
                bool originalLogElmoErrorcodeSetting = _elmo.LogElmoErrorCodes;
                try {
                    _elmo.LogElmoErrorCodes = false;
                    string value = _elmo.GetString(param);
                    _gprmFile.SetString(param, value);
                }
                catch(Exception ex) {
                    _log.Warn(string.Format(
                            "Axis{0} backup: Unable to read parameter {1}: {2}. Will give up after {3} more errors",
                                _axisNumber, param, ex.Message, triesRemainingOverall));
                    triesRemainingOverall--;
                }
                finally {
                    _elmo.LogElmoErrorCodes = originalLogElmoErrorcodeSetting;
                }

                if(triesRemainingOverall <= 0) {
                    _log.Warn(string.Format("Axis{0} backup: Too many errors. Exiting parameter backup script", _axisNumber));
                    yield break;
                }
                
                // Save periodically in case we stop or reboot and don't finish 
                if (sinceLastSave.ElapsedMilliseconds > 10 * 1000) {
                    bool success = TrySaveFile(isPartial: true);
                    if (success) {
                        sinceLastSave.Restart();
                    } else {
                        sinceLastSave.Stop();
                        sinceLastSave.Reset();
                    }
                }
                yield return 0;
            }

            // The result is ignored; the finish message is logged whether or not the file was
            // written.
            TrySaveFile(isPartial: false);
            _log.Info(string.Format("Axis{0} backup: Finished after running for {1:0.0} seconds",
                                    _axisNumber, runningTime.Elapsed.TotalSeconds));
        }


        /// <summary>
        /// Writes either to _filePath or to _filePath plus "_partial", creating the folder if
        /// needed. Any exception is logged and turned into false.
        /// </summary>
        private bool TrySaveFile(bool isPartial)
        {
            string partialFilePath = _filePath + "_partial";
            string desiredFilePath = _filePath;
            string actualFilePath = isPartial ? partialFilePath : desiredFilePath;
            try
            {
                PathUtil.EnsureDirectoryExistsForFile(actualFilePath);
                _gprmFile.Save(actualFilePath);
                if(!isPartial && File.Exists(partialFilePath)) {
                    File.Delete(partialFilePath); // Remove the partial backup
                }
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(string.Format("Axis{0} backup: Unable to save GPRM file {1}: ",
                                         _axisNumber, actualFilePath) + ex.Message);
                return false;
            }
        }
    }
}
