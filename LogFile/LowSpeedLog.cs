using System;
using System.Collections.Generic;
using System.IO;

namespace LogFile
{
    /// <summary>
    /// Holds one temperature reading; Purge writes its fields in the order time, sensor A, sensor
    /// B, setpoint, separated by tabs.
    /// </summary>
    public class LakeshoreInfo
    {
        public string logTime;
        public double mSensorA;
        public double mSensorB;
        public double mSetPoint;
        public LakeshoreInfo(string ltime,double sa, double sb, double sp){
            logTime = ltime;
            mSensorA = sa;
            mSensorB =  sb;
            mSetPoint = sp;
       }
    }

    public class LowSpeedHardwareLogs
    {
        private string mLogFileName;

        private int maxListLength;                              // the maximum length list, should not exceed 1024 = 1K

        private LinkedList<LakeshoreInfo> mList;                 // buffer to store temperature information
        private int listLength;

        private FileInfo mFileInfo;                             // filemode: Open for appending

        // create the file
        public LowSpeedHardwareLogs()
        {
            mLogFileName = "";
            mFileInfo = null;

            // Readings are written once this many have been buffered, so up to 127 can sit in
            // memory between writes.
            maxListLength = 128;
            mList = new LinkedList<LakeshoreInfo>();
            listLength = 0;

            // Finalizers are not run when the process exits, so the readings still buffered are
            // written then.
            AppDomain.CurrentDomain.ProcessExit += delegate { Purge(true); };
        }
        // destroy object will save the buffered file
        ~LowSpeedHardwareLogs()
        {
            // Without a file name nothing has been set up to write to, so buffered readings are
            // dropped.
            if (mFileInfo != null)
            {
                Purge(true);
            }
        }
        public void SetLogFileName(string logfilename)
        {
            if (logfilename != mLogFileName)
            {
                // set the filename and close the file info if the log info is not logged yet.
                if (mFileInfo != null)
                {
                    // Writes out the readings buffered for the old file before the name changes,
                    // so they never land in the new one.
                    Purge(true);
                }
                mLogFileName = logfilename;

                // and tries to open the file, if it is not existed, create the file
                mFileInfo = new FileInfo(mLogFileName);
                try
                {
                    // Opening for read only checks that the file exists; an existing file is left
                    // as is and later writes append to it.
                    FileStream fs = mFileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                    fs.Close();
                }
                catch (FileNotFoundException e)
                {
                    Reset();
                }
            }
        }

        public void Reset()
        {
            // FileMode.Create truncates an existing file to zero length, so calling this discards
            // its earlier contents.
            FileStream fs = mFileInfo.Open(FileMode.Create, FileAccess.Write, FileShare.Write);
            fs.Close();
        }

        public void Record(string ctime,double sensorA, double sensorB, double setpoint)
        {
            LakeshoreInfo o = new LakeshoreInfo(ctime,sensorA, sensorB, setpoint);

            mList.AddLast(o);
            listLength++;

            // Purge if filled
            Purge(false);
        }

        // Save the buffered data to the file.
        private void Purge(bool finished)
        {
            // Readings wait in the buffer until a file name is set, so the count may have passed
            // the limit by the time they can be written.
            if (mFileInfo != null && (listLength >= maxListLength || finished  ))
            {
                // Write the purged information to the file
                StreamWriter sw = mFileInfo.AppendText();

                // The count is taken from listLength, not mList, so the two must be kept in step
                // by Record and the reset below.
                for (int i = 0; i < listLength; i++)
                {
                    LakeshoreInfo element = mList.First.Value;
                    mList.RemoveFirst();
                    string line = String.Format("{0}\t{1}\t{2}\t{3}", element.logTime, element.mSensorA, element.mSensorB, element.mSetPoint);
                    sw.WriteLine(line);
                }
                sw.Close();
                listLength = 0;
            }
        }
    }
}
