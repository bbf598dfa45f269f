/*
 * Computes an MD5 checksum for every file listed in FilesOnDisk and writes the results as rows of
 * FilesOnDiskTemp. execute loads three tables and wraps the context in a StructureTestMd5OldJob
 * that walks FilesOnDisk row by row. For each row it rebuilds the file's local path, hashes the
 * file if it exists and logs a FileNotFound error otherwise.
 */
using System;
using System.IO;
using static Prinonia.Common.Error;
using System.Reflection;
using Prinonia.Common.Log;
using Prinonia.Core;
using Prinonia.Test.Structure;
using log4net;

namespace Prinonia.Common
{
    public class StructureTestMD5Command : PrinoniaTestCommand
    {
        private ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public StructureTestMD5Command(global::JALMENIA.Remoting.Messenger context, StructureTestMD5Command template) : base(context, template)
        {
            // The query counts logEVENTS rows whose eventtypeid is any of the eight listed ids.
            this.canRunQuery = "SELECT COUNT(*) FROM logEVENTS WHERE eventtypeid = '4.B.1_2' OR " +
                   "eventtypeid = '4.B.1_1' OR " +
                   "eventtypeid = '4.C_1' OR " +
                   "eventtypeid = '4.B.1_3' OR " +
                   "eventtypeid = '4.B.2_2'  OR " +
                   "eventtypeid = '4.B.2_1' OR " +
                   "eventtypeid = '4.B.2_4' OR " +
                   "eventtypeid = '4.F_1' ";
        }

        public StructureTestMD5Command(AViD target, JobSettings settings) : base(target, settings)
        {
        }


        protected override void execute(CommandContext context)
        {
            context.DataProxy.LoadTable("FilesOnDisk",
                    "SELECT  mediaNumber, relativePath, [fileName], extension, md5 , size, [timeStamp], sessionKey, fileKey FROM FilesOnDisk",
                    true, true);

            context.DataProxy.LoadTable("FilesOnDiskTemp",
                    "SELECT mediaNumber, relativePath, [fileName], extension, md5 , size, [timeStamp], sessionKey FROM FilesOnDiskTemp",
                    true, true);

            //Tilføjet da vi skal finde foldre der indhold
            context.DataProxy.LoadTable("Media",
                    "SELECT  mediaNumber, hasDocuments, hasTables, sessionKey FROM Media",
                    true, true);

            // The job must be built after the loads, since its constructor reads the FilesOnDisk
            // row count.
            OldJob = new StructureTestMd5OldJob(Settings, context);

            StructureTestMd5OldJob job = OldJob as StructureTestMd5OldJob;

        CreateMd5 CreateMD5Test = new CreateMd5();

            while (!job.Done)
            {
                object[] row = job.GetNextRow();
                // Path is the local root of the media number, the AVID full id, a dot, the media
                // number, then relative path, backslash, file name and extension. Backslashes
                // become the platform separator, e.g. row 3, \Docs\1, 1, .tif gives root + FullID
                // + .3/Docs/1/1.tif on Unix. Convert.ToInt16 throws if the media number is not a
                // short.
                string filename = context.LocalMapping.GetLocalPath(Convert.ToInt16(row[0].ToString())) +
                                  context.LocalMapping.AVID.FullID + "."
                                  + row[0] + (row[1] + "\\" + row[2] + row[3]).Replace('\\', Path.DirectorySeparatorChar);
                if (File.Exists(filename))
                {
                    string md5 = CreateMD5Test.md5(filename);
                    job.UpdateMD5(row, md5);
                }
                else
                {
                    job.Log(SystemError.FileNotFound, filename, "Kan ikke finde " + filename, 0);
                }
            }
        }

        protected override bool shouldRun()
        {
            // Runs only when the context is a Dispatcher and the MD5 test is switched on in the
            // file index settings.
            if (_context is Dispatcher && Settings.TestSettings.FileIndex.MD5Test)
                return true;
            return false;
        }



    }
}
