/*
 * Walks the FilesOnDisk table loaded in the context one row at a time, reports progress, and
 * copies rows with a fresh MD5 into FilesOnDiskTemp.
 */
using System;
using static Prinonia.Common.Error;
using System.Reflection;
using Prinonia.Common.Log;
using log4net;

namespace Prinonia.Common
{
    public class StructureTestMd5OldJob : OldJob
    {
        private ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        int recordCount;

        public StructureTestMd5OldJob(JobSettings jobSettings, CommandContext context)
            : base(jobSettings, context)
        {
            // The count is read once, so FilesOnDisk must already be loaded; Done compares the
            // cursor against this fixed total.
            recordCount = this.context.DataProxy.GetRecordCount("FilesOnDisk");
        }

        public bool Done
        {
            get
            {
                return (_currentIndex == recordCount);
            }
        }

        public string GetNext()
        {

            object[] row = context.DataProxy.GetRow("FilesOnDisk", _currentIndex);

            string filename;

            filename = context.LocalMapping.GetLocalPath(Convert.ToInt16(row[0].ToString())) +
                                  context.LocalMapping.AVID.FullID + "."
                                  + row[0] + row[1] + "\\" + row[2] + row[3];
            ReportProgress((_currentIndex * 100)/recordCount, "");
            _currentIndex++;
            return filename;
        }

        public object[] GetNextRow()
        {
            object[] row = context.DataProxy.GetRow("FilesOnDisk", _currentIndex);
            // Progress uses integer division before the cursor advances, e.g. row 5 of 200 reports
            // 2 percent, and the last row reports less than 100.
            ReportProgress((_currentIndex * 100) / recordCount, "");
            _currentIndex++;
            return row;
        }

        public void UpdateMD5(object[] row, string md5)
        {
            // Keeps columns 0 to 3 and 5 to 7 of the FilesOnDisk row and puts the new hash in
            // place of column 4. fileKey is dropped, matching FilesOnDiskTemp's eight columns.
            context.DataProxy.AddRow("FilesOnDiskTemp",
                new object[] { row[0],
                               row[1],
                               row[2],
                               row[3],
                               md5,
                               row[5],
                               row[6],
                               row[7] }
                        );
        }
    }
}
