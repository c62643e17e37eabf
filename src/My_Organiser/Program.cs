/*
 * Starts the organiser as a single instance, using a named mutex to tell whether another copy
 * already holds it. If one does, a "1" is written into show.txt in the startup folder for every
 * other process named "My Organiser", and this copy ends without a window. Otherwise Data/lang.txt
 * picks Polish or English for the thread cultures before the main form runs. mMutex stays in a
 * static field for the life of the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.IO;

namespace My_Organiser
{
    static class Program
    {
        public static Mutex mMutex;


        [STAThread]
        static void Main()
        {
            bool createdNew;
            // With initiallyOwned true, createdNew comes back false when another process already
            // created a mutex of this name.
            mMutex = new Mutex(true, "My Organiser", out createdNew);
            if( !createdNew )
            {
                // Processes are found by name, so a renamed executable would not be matched here.
                List<Process> p = Process.GetProcessesByName("My Organiser").ToList();

                if (p.Count != 0)
                {
                // Only a different process is signalled. The write is retried every 100 ms for up to
                // five seconds because the running copy may have show.txt open.
                for (int i = 0; i < p.Count; i++)
                    if (p[i].Id != Process.GetCurrentProcess().Id)
                        for (int tries = 0; tries < 50; tries++)
                            try
                            {
                                using (FileStream file = new FileStream(Application.StartupPath + "\\show.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite))
                                {
                                StreamWriter write = new StreamWriter(file);
                                // The file is truncated first, so it holds only "1" afterwards and
                                // not leftovers of older content.
                                file.SetLength(0);
                                write.WriteLine("1");
                                write.Close();
                                file.Close();
                                }
                                // A successful write stops the retries; any exception leads to a
                                // 100 ms sleep and another try.
                                break;
                            }
                            catch
                            {
                                Thread.Sleep(100);
                                continue;
                            }
                }
            }
            else
            {
                // These relative paths resolve against the working directory, while show.txt uses
                // Application.StartupPath.
                if(!File.Exists("Data/lang.txt"))
                    if(!Directory.Exists("Data"))
                        Directory.CreateDirectory("Data");
                                          

                // OpenOrCreate makes an empty file when none exists, which then reads as an empty
                // string.
                FileStream file = new FileStream("Data/lang.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite);
                StreamReader read = new StreamReader(file);
                string lang = read.ReadToEnd();
                // Line breaks are stripped so a file holding "pl" followed by a newline still
                // matches.
                lang = lang.Replace("\n", "");
                lang = lang.Replace("\r", "");
                read.Close();
                if (lang == "pl")
                {
                    Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("pl");
                    Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("pl");
                }
                else if(lang == "en")
                {
                    Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en");
                    Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en");
                }
                else if(lang == ""){
                    Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("pl");
                    Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("pl");
                }

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new My_Organiser());
            }
        }
    }
}
