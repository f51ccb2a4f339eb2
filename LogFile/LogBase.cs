using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Runtime.CompilerServices;

namespace LogFile
{
    // This Log File base class save waits for user call to Put string to some buffered link list, 
    //and has a thread function to save the log information buffered to the file.
    public class LogBase
    {
        private string mLogFileName;

        private int maxListLength;                              // the maximum length list, should not exceed 1024 = 1K

        private LinkedList<string> mList;                       // buffer to store information of parsed binary communication

        private FileInfo mFileInfo;                             // filemode: Open for appending

        bool mAutoWriteFileFlag;

        bool mStopAutoFileWrite;

        private int mWriteIntervalInSecond;                         
        
        private bool mModeAppendFile;


        Mutex mLockOnList;

        // create the file
        public LogBase(string logfilename, int writeintervalinsecond)
        {
            // Initialize
            mLogFileName = logfilename;
            mFileInfo = null;


            // With the list capped at 1024, Record purges on the 1025th message when no timed
            // writer is running.
            maxListLength = 1024;
            mList = new LinkedList<string>();
            mWriteIntervalInSecond = writeintervalinsecond;
            if (maxListLength <= 0) throw new Exception("Invalid Input of Max. Length");
            if (mWriteIntervalInSecond <= 0) throw new Exception("Invalid Input of Writing Interval");

            mAutoWriteFileFlag = false;
            mModeAppendFile = true;

            // The mutex guards mList between callers of Record and the background writer thread.
            mLockOnList = new Mutex();

            mStopAutoFileWrite = false;

            // and tries to open the file, if it is not existed, create the file
            SetLogFileName();

            // Finalizers are not run when the process exits, so the messages still buffered are
            // written then.
            AppDomain.CurrentDomain.ProcessExit += delegate { Purge(); };
        }

        /// <summary>
        /// Runs on the finalizer thread, so a failed write here throws from the finalizer.
        /// </summary>
        ~LogBase()
        {
            // Write to log file before clossing the system.
            Purge();
        }

        public void Start(bool constanttimesave)
        {
            if (constanttimesave)
            {
                mStopAutoFileWrite = false;
                mAutoWriteFileFlag = true;

                // Create the thread
                Thread MyAutoWriteFile = new Thread(new ThreadStart(WritingFileConstantTimeInterval));
                // Each call with true starts another writer thread; Stop waits only on the shared
                // flag.
                MyAutoWriteFile.Start();
            }
            else
            {
                mStopAutoFileWrite = true;
                mAutoWriteFileFlag = false;
            }
        }

        public void Stop()
        {
            mStopAutoFileWrite = true;
            // Polls every 10 ms until the writer thread clears the flag after its last Purge;
            // returns at once if no thread is running.
            while (mAutoWriteFileFlag)
            {
                Thread.Sleep(10);
            }
        }

        public void Record(string message)
        {
            //we only care about the absolute time.
            DateTime t1 = System.DateTime.Now;
            // DateTime's default format drops the fraction of a second, so milliseconds are added
            // separately, e.g. "01/02/2020 10:15:30 (250):  text".
            string message_with_timestamp = string.Format("{0} ({1}):  {2}", t1, t1.Millisecond, message);

            // Waits up to 5 s for the list; a timeout throws rather than losing the message
            // silently.
            if (mLockOnList.WaitOne(5000))
            {
                DateTime t0 = System.DateTime.Now;
                mList.AddLast(message_with_timestamp);
                mLockOnList.ReleaseMutex();
                DateTime t2 = System.DateTime.Now;
                TimeSpan dt = t2.Subtract(t0);
                if (dt.TotalSeconds > 5)
                {
                    string e = String.Format("{0}: Record Log More Than 5 seconds ({1} seconds)  Stop For Debug Purpose\n{2}", mFileInfo.Name, dt.TotalSeconds, mList.ToString());
                    throw new Exception(e);
                }
            }
            else
            {
                string e = String.Format("{0}: Resource Occupation Error! LinkedList Locked For More Than 5 seconds", mFileInfo.Name);
                throw new Exception(e);
            }

            if (!mAutoWriteFileFlag)
            {

                // Purge only when the buffered information length becomes too large (usually it will not happen).
                if (mList.Count > maxListLength)
                    Purge();
            }
        }

        public void SetFilePurgeModeToOverwrite(bool mode)
        {
            mModeAppendFile = !mode;
        }

        private void SetLogFileName()
        {
            // still has the reference?
            if (mFileInfo != null)
            {
                // Guards against opening a second FileInfo for the same instance; only the
                // constructor calls this.
                throw new Exception("mFileInfo is not Null");
            }

            mFileInfo = new FileInfo(mLogFileName);
            try
            {
                FileStream fs = mFileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                fs.Close();
            }
            catch (FileNotFoundException e)
            {
                CreateLogFile();
            }
        }

        public void CreateLogFile()
        {
            FileStream fs = mFileInfo.Open(FileMode.Create, FileAccess.Write, FileShare.Write);
            fs.Close();
        }

        // Save the buffered data to the file. One Purge runs at a time, so concurrent callers neither
        // drain the list twice nor write the file over each other.
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void Purge()
        {
            // The count is read before taking the lock, so messages added in between stay buffered
            // for the next Purge.
            int ListLen = mList.Count;

            if (ListLen > 0)
            {
                DateTime t0 = System.DateTime.Now;
               //we only care about the absolute time
                string message_buffer = String.Format("{0}:\n",t0);

                if (mLockOnList.WaitOne(5000))
                {
                    DateTime t1 = System.DateTime.Now;
                    // Entries are moved into one string so the lock is held only while copying,
                    // not during file I/O.
                    for (int i = 0; i < ListLen; i++)
                    {
                        string element = mList.First.Value;
                        mList.RemoveFirst();
                        message_buffer += String.Format("{0}\n", element);
                    }
                    mLockOnList.ReleaseMutex();
                    DateTime t2 = System.DateTime.Now;
                    TimeSpan dt = t2.Subtract(t1);
                    if (dt.TotalSeconds > 5)
                    {
                        string e = String.Format("{0}: Record Log More Than 5 seconds ({1} seconds)  Stop For Debug Purpose\n{2}", mFileInfo.Name, dt.TotalSeconds, message_buffer);

                        throw new Exception(e);
                    }

                    int num_trial = 0;
                    bool successflag = false;
                    // Allows up to six attempts: the first plus five retries after IOException.
                    while (!successflag && num_trial <= 5)
                    {
                        try
                        {
                            // In overwrite mode the file is truncated before every attempt, so the
                            // file ends up holding only the latest batch.
                            if (!mModeAppendFile) CreateLogFile();

                            using StreamWriter sw = mFileInfo.AppendText();
                            sw.Write(message_buffer);
                            sw.Close();
                            successflag = true;
                        }
                        catch (IOException e)
                        {
                            num_trial++;
                            // Each failed attempt appends a "Write Trial n" line, so a later
                            // successful write records how many retries were needed.
                            message_buffer += String.Format("Write Trial {0}\n", num_trial);
                        }
                    }

                    if (!successflag)
                    {
                        // The drained messages are no longer in mList, so after all attempts fail
                        // they exist only in this exception's message.
                        throw new Exception(String.Format("Writing Buffer\n{0}\nNever Succeeded", message_buffer));
                    }
                }
            }
        }

        private void WritingFileConstantTimeInterval()
        {
            while (!mStopAutoFileWrite)
            {
                // The interval is slept in 250 ms steps, four per second, so Stop is noticed
                // within about a quarter second.
                for (int i = 0; i < mWriteIntervalInSecond * 4; i++)
                {
                    // 250 Ms / Unit.
                    Thread.Sleep(250);
                    if (mStopAutoFileWrite)
                    {
                        break;
                    }
                }
                // Also runs once after a stop is requested, flushing what was buffered before the
                // thread exits.
                Purge();
            }

            mAutoWriteFileFlag = false;
        }

    }
}
