using System;
using System.Diagnostics;
using System.Threading;
using System.IO;
using DefaultSettings;

namespace Heartbeats
{
    public class Heartbeat
    {
        private readonly Thread heartbeatThread;                                                        // thread that creates a heartbeat with resource usage entries
        private readonly string outputPath;                                                             // the global ouput path

        private bool running = true;                                                                    // Flag to control the execution of the loop

        public Heartbeat(string path)
        {
            outputPath = Path.Combine(path, "heartbeatlog.csv");                                   // Full path of output file

            FileInfo heartbeat = new FileInfo(outputPath);

            // add headers if file is newly created
            if (!heartbeat.Exists || (heartbeat.Exists && heartbeat.Length == 0))
            {
                AppendToFile("Date-Time; ActiveThreads; CPU [%]; MemUsed [MB]; MemUsed [%]; MemLeft [MB]; DiskRead [MB]; DiskWrite [MB];");
            }

            // create an Thread with PRINONIAHeartbeat method
            heartbeatThread = new Thread(() => PRINONIAHeartbeat())
            {
                IsBackground = true,
                Name = "HeartbeatThread"
            };
        }

        public void StartPRINONIAHeartbeat()
        {
            heartbeatThread.Start();
        }

        public void StopPRINONIAHeartbeat()
        {
            // The loop checks this flag only before each sample, so the thread can stay asleep for
            // up to one full interval; being a background thread, it does not keep the process
            // alive.
            running = false;
            AppendToFile(DateTime.Now + "; PRINONIA has stopped;");
        }

        public void PRINONIAHeartbeat()
        {
            // Rate counters return 0 on their first NextValue call, so the first row logs 0 for
            // CPU and disk activity.
            PerformanceCounter cpuCounter = new PerformanceCounter("Processor Information", "% Processor Time", "_Total");
            PerformanceCounter memCounter = new PerformanceCounter("Memory", "Available MBytes");
            PerformanceCounter readCounter = new PerformanceCounter("PhysicalDisk", "Disk Read Bytes/sec", "_Total");
            PerformanceCounter writeCounter = new PerformanceCounter("PhysicalDisk", "Disk Write Bytes/sec", "_Total");

            // get memory available on this pc at start
            int totalMemory = (int)memCounter.RawValue;
            // default to update every 10 min = 60,000ms * 10min = 600,000
            int sleepTime = 600000;

            // update the sleepTime if the heartbeat frequency was changed by the user
            int heartbeatFrequency;
            if (int.TryParse(Settings.Default.ProgressUpdateFrequency, out heartbeatFrequency))
            {
                // Setting is in minutes, e.g. 5 gives 5 * 60,000 = 300,000 ms; 0 means no pause
                // between rows.
                sleepTime = heartbeatFrequency * 1000 * 60; // convert minutes to ms
            }

            while (running == true)
            {
                // get CPU and Memeory from windows perfomance tracker
                int CPU = (int)cpuCounter.NextValue();
                int unallocatedMemory = (int)memCounter.NextValue();
                // Bytes/sec to MB/sec, e.g. 3,145,728 becomes 3.
                double diskRead = Math.Round(readCounter.NextValue() / (1024.0 * 1024), 2);
                double diskWrite = Math.Round(writeCounter.NextValue() / (1024.0 * 1024), 2);

                // get private memory usage and the number of thread PRINONIA is using
                Process currentProcess = Process.GetCurrentProcess();
                double allocatedMemory = (double)currentProcess.PrivateMemorySize64;
                allocatedMemory = Math.Round(allocatedMemory / (1024.0 * 1024), 2);

                double activeThreads = (double)currentProcess.Threads.Count;

                // compute percentage of total PRINONIA is using out of total available memory
                double allocatedMemoryPercent = Math.Round((allocatedMemory / (double)totalMemory) * 100, 2);

                // save message to file
                string message = DateTime.Now + "; " + activeThreads + "; " + CPU +  "%; " + allocatedMemory + "; " + allocatedMemoryPercent + "%; " + unallocatedMemory + "; " + diskRead + "; " + diskWrite + ";";
                AppendToFile(message);

                // sleep thread for the given amount of time
                Thread.Sleep(sleepTime);
            }
        }

        /// <summary>
        /// append the message as a new line to the output file
        /// </summary>
        /// <param name="message"></param>
        private void AppendToFile(string message)
        {
            string context = message + Environment.NewLine;
            try
            {
                // A locked or unreachable file only drops this row; exceptions other than
                // IOException still propagate.
                File.AppendAllText(outputPath, context);
            }
            catch (IOException)
            {
                // do nothing                       
            }
        }
    }
}
