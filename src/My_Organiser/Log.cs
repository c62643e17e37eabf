using System;
using System.IO;

namespace My_Organiser
{
    public class Log
    {
        private static Log mInstance = new Log();
        private Object mLock = new Object();

        public static Log getInstance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Appends the current time and the text as one line of Data/log.txt. Called from the
        /// RssReader worker threads, so one write at a time.
        /// </summary>
        public void addLog(String text)
        {
            lock (mLock)
            {
                FileStream file = new FileStream("Data/log.txt", FileMode.Append, FileAccess.Write);
                StreamWriter write = new StreamWriter(file);
                write.WriteLine(DateTime.Now.ToString() + " " + text);
                write.Close();
                file.Close();
            }
        }
    }
}
