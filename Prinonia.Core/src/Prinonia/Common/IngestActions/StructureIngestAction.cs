/*
 * Indexes the file system of every active drive of a job into a structure repository. Each file
 * and folder found recursively is added under the drive's media number. One media record per drive
 * then notes whether a folder named Tables or Documents exists anywhere beneath it. All additions
 * are committed once, after the last drive.
 */
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using IPrinoniaAction = Prinonia.Common.IPrinoniaAction;

namespace Prinonia.Common.IngestActions
{
    public class StructureIngestAction : IPrinoniaAction 
    {
        public void Run(Job job)
        {
            using (var repo = new PRINONIA.Repos.PrinoniaStructureRepo(job.Mapping.AVID, 1000))
            {
                var hasDocs = false;
                var hasTables = false;

                foreach(var media in job.Mapping.ActiveDrives)
                {
                    hasDocs = false;
                    hasTables = false;
                    var directoryInfo = new DirectoryInfo(media);
                    var medianumber = AViD.ExtractMediaNumber(directoryInfo.Name);

                    // AsParallel without AsOrdered does not keep enumeration order, so files and
                    // folders reach the repository in no fixed order; the loop body itself runs on
                    // this thread.
                    foreach (var fse in directoryInfo.EnumerateFileSystemInfos("*", SearchOption.AllDirectories).AsParallel())
                    {
                        if (fse is FileInfo)
                        {
                            repo.AddFile(medianumber, fse as FileInfo);
                        }

                        if (fse is DirectoryInfo)
                        {
                            // Name matching is exact and case-sensitive, at any depth.
                            if (fse.Name == "Tables")
                            {
                                hasTables = true;
                            }

                            if (fse.Name == "Documents")
                            {
                                hasDocs = true;
                            }

                            repo.AddFolder(medianumber, fse as DirectoryInfo);
                        }
                    }

                    // hasDocs and hasTables are reset at the start of each medium, so they reflect
                    // only this medium.
                    repo.AddMedia(medianumber, directoryInfo, job.Mapping, hasDocs, hasTables);
                }
                repo.Commit();
            }
           
        }
    }
}
