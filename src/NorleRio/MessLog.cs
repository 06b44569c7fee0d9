/*
 * Buffers timestamped log lines in memory and appends them to a text file, either when the buffer
 * fills or when Flush is called. Each constructor sets the file options and then calls startMessL,
 * which resolves the path, picks the file to write and queues the start message. Add and iFlush
 * share the buffer and the OpenFile and LDayOfWeek state. In per-day mode the file name carries a
 * day number, so iFlush switches to a new file when the day changes. With OverWrite set, it
 * deletes that file's old contents first.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;


namespace NorleRio {
    public class MessLog :ArrayList {
        private const string DATEFORMAT = "HH:mm:ss.fff dd/MM/yy";
        private string fLogFileName;
        private string fLogPath;
        private string OpenFile;
        private bool OverWrite;
        private bool OnePerDay;
        private bool FullMonth;
        private bool noStartMsg;

        /// <summary>
        /// This is the number of buffered lines that makes Add write to the file; zero or less
        /// turns the automatic write off.
        /// </summary>
        public int maxItems=250;

        void startMessL() {
            if (fLogFileName.Length == 0) { fLogFileName = "Messages.log";  }

            // A name that neither starts with a backslash nor has a drive-letter colon is taken as
            // relative to the application folder, e.g. "Messages.log" becomes ApplicationPath() +
            // "Messages.log".
            if (!fLogFileName.StartsWith("\\") && !(fLogFileName.Substring(1, 1) == ":")) {     
                fLogFileName = ApplicationPath() + fLogFileName;      
            }
                
            fLogFileName = Path.GetFullPath(fLogFileName);
            fLogPath = Path.GetDirectoryName(fLogFileName);
            if (OnePerDay){
                // GetDtFileName also records the current day in LDayOfWeek, so the first iFlush
                // sees no day change and appends to today's existing file.
                OpenFile = GetDtFileName();
            }else{
                OpenFile = fLogFileName;
                // Without per-day files a single file is used, and OverWrite clears it once at
                // start.
                if (OverWrite && myFile.Exists(OpenFile)){
                    myFile.Delete(OpenFile);
                }    
            }
            
            try {
                if (!myDirectory.Exists(Path.GetDirectoryName(OpenFile))) {
                    myDirectory.Create(Path.GetDirectoryName(OpenFile));
                }
            }
            catch {
            }

            if (!noStartMsg) {
                this.Add("Start Log");
            }
            // The version header goes with the start message, so both are written only when
            // noStartMsg is false.
            AddVersion = !noStartMsg;
        }

        public MessLog(string FileName) {
            fLogFileName = FileName;
            OverWrite = true;
            OnePerDay = true;
            FullMonth = false;
            noStartMsg = false;
            startMessL();
        }
        public MessLog(string FileName , bool noLeadMsg) {
            fLogFileName = FileName;
            OverWrite = true;
            OnePerDay = true;
            FullMonth = false;
            noStartMsg = noLeadMsg;
            startMessL();
        }
        public MessLog(string FileName , bool OverWr , bool OnePD , bool KeepMonth) {
            fLogFileName = FileName;
            FullMonth = KeepMonth;
            OverWrite = OverWr;
            OnePerDay = OnePD;
            noStartMsg = false;
            startMessL();
        }
          public MessLog(string FileName , bool OverWr , bool OnePD , bool KeepMonth , bool noLeadMsg ) {
            fLogFileName = FileName;
            FullMonth = KeepMonth;
            OverWrite = OverWr;
            OnePerDay = OnePD;
            noStartMsg = noLeadMsg;
            startMessL();
        }

        ~MessLog() {
            if (!noStartMsg) {
                Flush("End Log");
            }else{iFlush("");}
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public int AddToLast(String mess) {
            // Text is appended to the last buffered line without a new timestamp. Here the return
            // value is the line count, whereas the empty case returns the index from Add.
            int Res = this.Count;
            if (Count > 0) {
                try {
                    this[Count - 1] = this[Count - 1] + mess;
                }
                catch {
                }
            } else {
                Res=  Add(mess);
            }
            return Res;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override int Add(Object mess) {
			int Res =0;
			try{
                Res= base.Add(DateTime.Now.ToString(DATEFORMAT) + " - " + mess);
			} catch {}


            // Reaching maxItems writes the whole buffer and empties it, so 0 is returned instead
            // of an index that no longer exists.
            if (maxItems > 0) {
                if (Count >= maxItems) {
                    iFlush("");
                    Res = 0;
                }
            }
            return Res;
        }
        public void Flush(string msg , params object[] args) {
            iFlush(string.Format(msg , args));
        }

        public void Flush(string msg) {
            iFlush(msg);
        }
        public void Flush() {
            iFlush("");
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void iFlush(string msg) {
            try {
               
                if (msg.Length > 0) {
                    try {
                        base.Add(DateTime.Now.ToString(DATEFORMAT) + " - " + msg);
                    } catch {
                    }
                }
                if (Count > 0) {
                    int DoW;
                    // The day key is the day of the month (1–31) with FullMonth, otherwise the
                    // weekday 1–7 with Sunday as 1. A change against LDayOfWeek means a new day
                    // has begun.
                    if (OnePerDay) {
                        if (FullMonth) {
                            DoW = DateTime.Now.Day;
                        } else {
                            DoW = (int)DateTime.Now.DayOfWeek + 1;
                        }
                        if (LDayOfWeek != DoW) {
                            OpenFile = GetDtFileName();
                            // With OverWrite set, the file for the new day still holds entries
                            // from the same weekday a week earlier, or from the same date in an
                            // earlier month. It is deleted, and the version header is queued
                            // again.
                            if (OverWrite) {
                                if (myFile.Exists(OpenFile)) {
                                    myFile.Delete(OpenFile);
                                }
                                AddVersion = !noStartMsg;
                            }
                        }
                    }
                    try {
                        using (FileStream f = new FileStream(OpenFile, FileMode.OpenOrCreate)) {
                            using (StreamWriter sw = new StreamWriter(f)) {
                                // OpenOrCreate positions at the start of the file, so seeking to
                                // the end turns every write into an append.
                                f.Seek(0, SeekOrigin.End);    // Seek to end of file
                                if (AddVersion) {
                                    try {
                                        sw.WriteLine(".....................  Version - " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
                                    } catch { }
                                    AddVersion = false;
                                }
                                for (int i = 0; i < Count; i++) {
                                    sw.WriteLine(this[i]);
                                }
                                // The buffer is cleared only after all lines are written. If the
                                // write throws, the lines stay buffered for the next flush.
                                this.Clear();
                                sw.Close();
                            }
                            f.Close();
                        }
                    } catch {
                    }
                }
            } catch {
            }
        }
        private int LDayOfWeek=-1;
        private bool AddVersion=true;
        public string GetDtFileName() {
            string fileExt = Path.GetExtension(fLogFileName);
            if (FullMonth) {
                this.LDayOfWeek = DateTime.Now.Day;
            } else {
                this.LDayOfWeek = (int)DateTime.Now.DayOfWeek + 1;
            }
            // For example, "C:\logs\Messages.log" on a Tuesday gives weekday key 3 and
            // "C:\logs\Messages3.log". With FullMonth set, on the 17th it gives "Messages17.log".
            return fLogPath + @"\" + Path.GetFileNameWithoutExtension(fLogFileName) + LDayOfWeek.ToString() + fileExt;
        }

        public static string ApplicationPath() {
            string urlLocation = Assembly.GetExecutingAssembly().GetName().CodeBase;
            // CodeBase is a file URI, so slashes become backslashes. The "file:" prefix and the
            // slashes before the drive letter are then cut, keeping the text from one character
            // before the first colon.
            int i = urlLocation.LastIndexOf("/"); if (i >= 0) { urlLocation = urlLocation.Replace('/' , '\\'); }
            if (urlLocation.ToLower().StartsWith("file:")) {
                urlLocation = urlLocation.Substring(5);
                i = urlLocation.IndexOf(":"); if (i >= 0) {   //Need the first colon if one exists
                    urlLocation = urlLocation.Substring(i - 1);
                }
            }
            // Remove the part of the string for the name of the executable
            i = urlLocation.LastIndexOf("\\");
            if (i == -1) {
                urlLocation = ("");
            } else {
                urlLocation = urlLocation.Remove(i + 1 , urlLocation.Length - i - 1);
            }
            // Trailing build folders are stripped in order. For example, "C:\app\bin\debug\" loses
            // "debug\" and then "bin\", giving "C:\app\".
            if (urlLocation.ToLower().EndsWith("\\debug\\")) { urlLocation = urlLocation.Substring(0 , urlLocation.Length - 6); }
            if (urlLocation.ToLower().EndsWith("\\release\\")) { urlLocation = urlLocation.Substring(0 , urlLocation.Length - 8); }
            if (urlLocation.ToLower().EndsWith("\\bin\\")) {
                urlLocation = urlLocation.Substring(0 , urlLocation.Length - 4);
            }
            return urlLocation;
        }


    }
}
