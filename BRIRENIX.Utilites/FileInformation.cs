using System;
using System.IO;


namespace BRIRENIX.Utilites
{
    public class FileInformation
    {
        /// <summary>
        /// Private variable
        /// </summary>
        private string mFileName;
        /// <summary>
        /// The lastest obtained updated time of a file
        /// </summary>
        private DateTime mFileLastModified;
        /// <summary>
        /// Storage of last checked file information
        /// </summary>
        private FileInfo mFileInfo;

        /// <summary>
        /// Constructor
        /// </summary>
        public FileInformation(){
            // Until SetFileName succeeds there is no FileInfo, so IsFileModified returns false and
            // Exit and Print cannot be used.
            mFileInfo = null;
            mFileName = "c:\\dumb.dat";
            mFileLastModified = DateTime.Now;
        }

        /// <summary>
        /// Get method for private variable: Last-modified time of the current file.
        /// </summary>
        public DateTime LastModifedTime
        {
            get
            {
                return mFileLastModified;
            }
        }

        /// <summary>
        /// Get method for private variable: current file name
        /// </summary>
        public string CurrentFile
        {
            get
            {
                return mFileName;
            }
        }

        /// <summary>
        /// Check whether a file exsites
        /// </summary>
        public bool Exit{
            get
            {
               return mFileInfo.Exists;
            }
        }

        /// <summary>
        /// Set up the file name for a file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool SetFileName(string filename)
        {
            bool canset;
            try{
                // FileInfo throws ArgumentException for an empty or malformed name, which becomes
                // a false result; other exceptions such as null or too-long paths are not caught.
                mFileInfo = new FileInfo(filename);
                canset = true;
                mFileName = filename;
                // A missing file keeps the previous timestamp, so a later IsFileModified reports a
                // change once the file appears with a newer write time.
                if (mFileInfo.Exists){
                    mFileLastModified = mFileInfo.LastWriteTime;
                }
            }
            catch(ArgumentException){
                canset = false;
            }
            return canset;
        }

        /// <summary>
        /// Check whether a file is modified or not
        /// </summary>
        /// <returns>true if file is modified; otherwise it is false</returns>
        public bool IsFileModified()
        {
            bool modified = false;

            // Refresh is needed because FileInfo caches its properties from the first read.
            if (mFileInfo != null){
                // Refresh file
                mFileInfo.Refresh();

                // Get time1 from the updated file
                DateTime lastmodifedtime = mFileInfo.LastWriteTime;
                TimeSpan dt = lastmodifedtime.Subtract(mFileLastModified);
                // Only a strictly later write time counts, so a file replaced by an older copy is
                // not reported as modified.
                if (dt.TotalSeconds > 0){
                    // change on file
                    modified = true;
                    // Storing the new time means each change is reported once; the next call
                    // returns false until another write.
                    mFileLastModified = lastmodifedtime;
                }
            }

            return modified;
        }

        /// <summary>
        /// Check whether a file is modified (including switched to a new file
        /// </summary>
        /// <param name="filename">Name of a new file to set/switch to</param>
        /// <returns>True if any change.  This includes set up a different file</returns>
        public bool IsFileModified(string filename)
        {
            bool modified = false;
            // The name comparison is exact and case-sensitive, so a different spelling of the same
            // path is reported as a change and resets tracking.
            if(mFileName != filename){
                modified = true;
                // Switching always reports true, even when SetFileName rejects the name.
                this.SetFileName(filename);
            }
            else{
                modified = this.IsFileModified();
            }
            return modified;
        }

        /// <summary>
        /// Print out file information
        /// </summary>
        /// <param name="currenttime"></param>
        /// <param name="filelastmodifiedtime"></param>
        public void Print(out string currenttime, out string filelastmodifiedtime)
        {
            currenttime = String.Format("{0}",DateTime.Now);
            filelastmodifiedtime = String.Format("{0}",mFileInfo.LastWriteTime);
        }

    }
}
