/*
 * Rebuilds the file index. execute loads the Files table (media number, relative path, name,
 * extension, MD5) into the context's data proxy. It then hands a RewriteFileIndexOldJob to
 * RewriteFileIndex.entrancePoint. The load must come before the job is used, because the job's row
 * and count accessors read "Files" from that same proxy.
 */
using System.Xml.Serialization;
using System.Threading;
using Prinonia.Common.Log;
using Prinonia.Common;

namespace Prinonia
{
    public class RewriteFileIndexCommand : PrinoniaTestCommand
    {
        public RewriteFileIndexCommand(JALMENIA.Remoting.Messenger context, RewriteFileIndexCommand template)
            : base(context, template)
        {
            // Unlike the key-test queries, this one has no testCode = 3 clause and leaves out
            // errorCode 6 under testCode 4.
            canRunQuery = "SELECT (SELECT COUNT(*) FROM TestLog WHERE (testCode = 2 AND (errorCode = 0 OR errorCode = 5 OR errorCode = 7 OR errorCode = 8 OR errorCode = 9  or errorCode = 15 or errorCode=17 or errorCode=18 or errorCode=19)) OR (testCode = 4 AND (errorCode = 7 OR errorCode = 3 OR errorCode = 9 OR errorCode =10))) + (select COUNT(*) FROM logEVENTS WHERE eventtypeid = '0.3' OR eventtypeid = '4.C_1' OR eventtypeid = '4.B.1_2' OR eventtypeid = '4.B.1_1' OR eventtypeid = '4.B.1_3' OR eventtypeid = '4.B.2_2' OR eventtypeid = '4.B.2_1' OR eventtypeid = '4.B.2_4' OR eventtypeid = '4.C.1_1' OR eventtypeid = '4.C.1_2' OR eventtypeid = '4.C.5_3' OR eventtypeid = '4.C.1_7' OR eventtypeid = '4.C.1_8' OR eventtypeid = '4.F_1' OR eventtypeid = '4.F_5' OR eventtypeid = '4.F_6' OR eventtypeid = '4.F_8' OR eventtypeid = '6.C_2'  OR  eventtypeid = '6.C_3' OR eventtypeid = '6.C_19' OR eventtypeid = '6.C_20' OR eventtypeid = '6.C_22' )";
        }

        public RewriteFileIndexCommand(AViD target, JobSettings settings)
            : base(target, settings) { }

        protected override void execute(CommandContext context)
        {
            // The fixed pauses before and after the load add 350 ms to every run.
            Thread.Sleep(250);
            context.DataProxy.LoadTable("Files", "SELECT mediaNumber, relativePath, [fileName], extension, md5 FROM Files", false, false);
            Thread.Sleep(100);
            OldJob = new RewriteFileIndexOldJob(Settings, context);
            var rewriteFileIndex = new RewriteFileIndex();
            // The as cast cannot yield null here, because OldJob was just assigned a
            // RewriteFileIndexOldJob.
            rewriteFileIndex.entrancePoint(OldJob as RewriteFileIndexOldJob);
        }

        protected override bool shouldRun()
        {
            // Runs under any context and any settings, unlike the key-test commands.
            return true;
        }

    }
}
