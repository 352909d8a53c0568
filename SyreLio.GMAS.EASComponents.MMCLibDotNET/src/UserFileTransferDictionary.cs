/*
 * Tracks a set of user files to transfer, keyed by file name with a transfer status for each file.
 * A cursor, CurrentFile, walks the keys in the dictionary's enumeration order. Files are added by
 * name or by existing path, the first one added becomes current, and NextFile, CurrentFileIsLast
 * and the increment members move the cursor forward. CurrentFileVerifyAndIncrementIfNeed combines
 * these: starting at the cursor, it skips files that are already handled or unusable for the given
 * transfer direction, records why, and stops on the first file ready to transfer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.IO;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class UserFileTransferDictionary : Dictionary<string, UserFileTransferStatus>
    {
        /// <summary>
        /// Cursor into the keys. It may name a key that is not in the dictionary, and most members
        /// then treat the set as having no current file.
        /// </summary>
        string currentFile;
        public string CurrentFile
        {
            get { return currentFile; }
            set { currentFile = value; }
        }

        public UserFileTransferStatus CurrentFileTransferStatus
        {
            get
            {
                // Reads fall back to Undefined when there is no current entry, and the setter does
                // nothing in that case.
                if (CurrentFile != null && ContainsKey(CurrentFile))
                    return this[CurrentFile];
                else
                    return UserFileTransferStatus.Undefined;
            }
            set
            {
                if (CurrentFile != null && ContainsKey(CurrentFile))
                    this[CurrentFile] = value;
            }
        }

        public bool CurrentFileIsLast
        {
            get
            {
                // Last means the cursor is on a stored key and no key follows it. An unset or
                // unknown cursor is not last.
                if (CurrentFile == null || !ContainsKey(CurrentFile))
                    return false;
                else
                    return string.IsNullOrEmpty(NextFile);
            }
        }

        public string NextFile
        {
            get
            {
                if (CurrentFile == null || !ContainsKey(CurrentFile))
                    return string.Empty;
                else
                {
                    bool bIsNext = false;
                    // Snapshots the keys and returns the one after the match. With keys a, b, c
                    // and current b it returns c, and with current c it falls through to
                    // string.Empty.
                    foreach (string file in this.Keys.ToList())
                    {
                        if (bIsNext)
                            return file;
                        // The cursor position is found with a culture-invariant comparison.
                        if (string.Compare(file, CurrentFile, StringComparison.InvariantCulture) == 0)
                            bIsNext = true;
                    }
                    return string.Empty;
                }
            }
        }

        public string CurrentFileIncrement
        {
            // A getter with a side effect: it returns the file the cursor was on and moves the
            // cursor forward, staying put on the last key. With keys a, b, c and current b it
            // returns b and leaves c current. Called again, it returns c and stays on c.
            get
            {
                if (CurrentFile == null || !ContainsKey(CurrentFile))
                    return string.Empty;
                else
                {
                    string prevfile = CurrentFile;
                    string nextfile = NextFile;
                    if (!string.IsNullOrEmpty(nextfile))
                        CurrentFile = nextfile;
                    return prevfile;
                }
            }
        }

        public bool AddFileAsName(string name)
        {
            return AddFile(name, false, true);
        }

        public bool AddFileAsPath(string path)
        {
            return AddFile(path, true, true);
        }

        public bool AddFile(string file, bool fileIsPath, bool setFirstAsCurrent)
        {
            // Path mode requires the file to exist and stores only its name. dir/a.bin is kept as
            // a.bin, so two paths ending in the same name collide.
            if (fileIsPath)
            {
                if (!System.IO.File.Exists(file))
                    return false;
                file = Path.GetFileName(file);
            }
            if (string.IsNullOrEmpty(file))
                return false;
            // Duplicates are rejected, so adding the same name again never resets its status.
            if (ContainsKey(file))
                return false;
            Add(file, UserFileTransferStatus.TransferIsNotStarted);
            // Only the very first entry becomes current, and later adds leave the cursor where it
            // is.
            if (setFirstAsCurrent && this.Count == 1)
                CurrentFile = file;
            return true;
        }

        public bool CurrentFileIncrementIfItIsPossible()
        {
            // Returns false when the cursor is on the last key. Otherwise it moves the cursor to
            // NextFile and returns true.
            if (CurrentFileIsLast)
                return false;
            else
            {
                CurrentFile = NextFile;
                return true;
            }
        }

        public bool CurrentFileVerifyAndIncrementIfNeed(string folder, LoadType transferType)
        {
            if (CurrentFile == null || !ContainsKey(CurrentFile))
                return false;
            // Nothing is checked, and the cursor does not move, unless both the cursor and the
            // folder are valid.
            if (!Directory.Exists(folder))
                return false;
            // Each pass examines the cursor's file. continue and break both fall through to the
            // while condition, which advances the cursor or ends the loop on the last key.
            do
            {
                // Files that already have a status other than TransferIsNotStarted are skipped
                // without any file-system check.
                if (CurrentFileTransferStatus != UserFileTransferStatus.TransferIsNotStarted)
                    continue;
                string fullname = Path.Combine(folder, CurrentFile);
                switch (transferType)
                {
                    case LoadType.DownloadUserFiles:
                        // Download needs the file present in the folder. A missing file is marked
                        // FileNotFound and the loop moves on.
                        if (File.Exists(fullname))
                        {
                            return true;
                        }
                        else
                            CurrentFileTransferStatus = UserFileTransferStatus.FileNotFound;
                        break;
                    case LoadType.UploadUserFiles:
                        // Upload needs the target name free. An absent file is ready at once, and
                        // an existing one is deleted first. A failed delete marks the entry
                        // AccessDenied and the loop moves on.
                        if (!File.Exists(fullname))
                        {
                            return true;
                        }
                        else
                        {
                            try
                            {
                                File.Delete(fullname);
                                return true;
                            }
                            catch
                            {
                                CurrentFileTransferStatus = UserFileTransferStatus.AccessDenied;
                            }

                        }
                        break;
                    default:
                        // Any other transfer type advances without touching the status.
                        break;
                }
            }
            while (CurrentFileIncrementIfItIsPossible());
            // Reached when the last key has been examined without finding a ready file. The cursor
            // stays on that last key.
            return false;
        }
    }
}
