/*
 * Sets four flags from counts and first-row values of data tables read through the context's
 * DataProxy, then formats the "funcList" rows into one text summary and logs it. All of this runs
 * in the constructor, so the flags keep the values fixed at construction.
 */
using System;
using Prinonia.Common;

namespace Prinonia
{
	public class FunctionalDescriptionTestOldJob : OldJob
	{
		public FunctionalDescriptionTestOldJob(Prinonia.Common.JobSettings jobSettings, Prinonia.Common.CommandContext context)
			: base(jobSettings, context)
		{
			if(context.DataProxy.GetRecordCount("documents") != 0)
			{
				// Reads row 0 and goes through Int16 to bool, so any nonzero value gives true;
				// with an empty table the flag stays false.
				IndexHasDocuments = Convert.ToBoolean(Convert.ToInt16(context.DataProxy.GetValue("documents", "containsDigitalDocuments", 0)));
            } 
            if (context.DataProxy.GetRecordCount("systemFileConcept") != 0)
            {
				IndexHasSystemFileConcept = Convert.ToBoolean(Convert.ToInt16(context.DataProxy.GetValue("systemFileConcept", "systemFileConcept", 0)));
            }
            if (context.DataProxy.GetRecordCount("docID") != 0)
            {
                // Only the presence of a record counts here, not its contents.
                DataHasDocuments = true;
            }
            if (context.DataProxy.GetRecordCount("sysID") != 0)
            {
                dataHasSystemFileConcept = true;
            }

            //funcList - bedre output af FD forekomst tal
            string funcString = " Forekomst af feltfunktioner: \n";
            for (int i = 0; i < context.DataProxy.GetRecordCount("funcList"); i++)
            {
                string funcDesc = context.DataProxy.GetValue("funcList", "functionalDescriptionType", i).ToString();
                string funcCount = context.DataProxy.GetValue("funcList", "typeCount", i).ToString();

                // Each row adds a tab-indented "type: count" line, e.g. "\t\tX: 3\n".
                funcString = funcString + "\t\t" + funcDesc + ": " + funcCount + "\n";
            }

			// With an empty funcList, only the header line is logged.
			Log(Error.Tables.DocumentTableInfo, "", funcString, 0);
		}


		public bool IndexHasDocuments
		{ get; private set; }

		public bool IndexHasSystemFileConcept
		{ get; private set; }

        public bool DataHasDocuments
        { get; private set; }

        public bool dataHasSystemFileConcept
        { get; private set; }
	}
}
