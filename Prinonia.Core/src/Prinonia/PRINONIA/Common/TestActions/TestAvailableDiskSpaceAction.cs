/*
 * Checks whether the drive holding the configured database-creation folder has room for all XML
 * files recorded in the job's test database. It sums their sizes in bytes and compares that total
 * with the drive's free space. When space is short, it logs error "0.3" with the drive name and
 * the needed size in megabytes.
 */
using Prinonia.Common;
using Prinonia.Entities.Archive;
using Telvevio.Common.Repository.NHibernate;
using System;
using System.Data;
using System.IO;

namespace Prinonia.PRINONIA.Common.TestActions
{
    public class TestAvailableDiskSpaceAction : IPrinoniaAction
    {
        public void Run(Prinonia.Common.Job job)
        {
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(Prinonia.Properties.Settings.Default.DBCreationFolder));
            long freeDriveSpace = drive.AvailableFreeSpace;
            long totalXmlFilesSize;
            using (var uow = (UnitOfWork)PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(job.Mapping.AVID))
            {
                IDbCommand cmd = uow.Session.Connection.CreateCommand();
                cmd.CommandText = "SELECT SUM(size) as tableSize FROM FilesOnDisk WHERE extension='.xml' COLLATE NOCASE";
                object scalar = cmd.ExecuteScalar();
                // SUM yields NULL when no XML rows exist, so that case counts as zero bytes and
                // never triggers the error.
                totalXmlFilesSize = (scalar == null || scalar == DBNull.Value) ? 0 : Convert.ToInt64(scalar); //In bytes
                
            }
            if (freeDriveSpace < totalXmlFilesSize)
            {
                // Divides bytes by 1,000,000 and rounds to three decimals, e.g. 2,500,000 bytes
                // gives 2.5.
                double tableSize = Math.Round((double)(totalXmlFilesSize / 1000000f), 3);
                var eventLog = new LogEvent { EventTypeId = "0.3" };
                eventLog.AddTag("DriveName", drive.Name);
                eventLog.AddTag("SpaceNeeded", tableSize.ToString());
                job.Log.LogError(eventLog);
            }
        }
    }
}
