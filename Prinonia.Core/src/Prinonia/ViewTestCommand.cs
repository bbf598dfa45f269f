/*
 * Defines the view test command, which runs a single ViewTestAction in a job that logs to a fresh
 * test log. The command runs only under the Dispatcher and only while the table test is active.
 */
using System;
using System.Collections.Generic;
using Prinonia.Common.Log;
using Prinonia.Common;

namespace Prinonia
{
    public class ViewTestCommand : PrinoniaTestCommand
    {
        public ViewTestCommand(JALMENIA.Remoting.Messenger context, ViewTestCommand template)
            : base(context, template)
        {
            // The same preconditions as the primary-key test: the count of matching TestLog rows
            // plus the count of matching logEVENTS rows.
            canRunQuery = "SELECT (SELECT COUNT(*) FROM TestLog WHERE (testCode = 2 AND (errorCode = 0 OR errorCode = 5 OR errorCode = 7 OR errorCode = 8 OR errorCode = 9 or errorCode = 15 or errorCode=17 or errorCode=18 or errorCode=19)) OR (testCode = 4 AND (errorCode = 6 OR errorCode = 7 OR errorCode = 3 OR errorCode = 9 OR errorCode =10)) OR (testCode = 3 AND errorCode = 9)) + (select COUNT(*) FROM logEVENTS WHERE eventtypeid = '0.3' OR eventtypeid = '6.C_2'  OR eventtypeid = '4.B.1_2' OR eventtypeid = '4.B.1_1' OR eventtypeid = '4.B.1_3' OR eventtypeid = '4.B.2_2' OR eventtypeid = '4.B.2_1' OR eventtypeid = '4.B.2_4' OR eventtypeid = '4.C.1_1' OR eventtypeid = '4.C.1_2' OR eventtypeid = '4.C.5_3' OR eventtypeid = '4.C.1_7' OR eventtypeid = '4.F_1' OR eventtypeid = '4.F_5' OR eventtypeid = '4.F_6' OR eventtypeid = '4.C_1' OR eventtypeid = '4.F_8' OR eventtypeid = '6.C_22' OR  eventtypeid = '6.C_3' OR  eventtypeid = '4.C.1_8'  OR eventtypeid = '6.C_19' OR eventtypeid = '6.C_20' ) ";
        }

        /// <summary>
        /// Builds a command for a target without setting canRunQuery.
        /// </summary>
        public ViewTestCommand(AViD target, JobSettings settings)
            : base(target, settings) { }

        protected override void execute(CommandContext context)
        {
            // The log is asked for by the local AVID and this command's type.
            IPrinoniaTestLog testLog = PrinoniaLogFactory.Instance.GetTestLog(context.LocalMapping.AVID, Guid.Empty, this.GetType(), 1);
            // The job gets one action only, the view test, together with the command's Settings.
            var job = new Job(Settings, context, testLog, new List<IPrinoniaAction> { new PRINONIA.Common.TestActions.ViewTestAction() });
            job.Execute();
        }

        protected override bool shouldRun()
        {
            // The view test has no switch of its own here; it follows TableTest.Active and runs
            // nowhere but under a Dispatcher context.
            return (_context is Core.Dispatcher && Settings.TestSettings.TableTest.Active);
        }
    }
}
