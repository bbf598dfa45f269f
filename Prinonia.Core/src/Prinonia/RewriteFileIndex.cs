/*
 * Replaces an archive's XML file index with one rebuilt from a job's entries. entrancePoint moves
 * the current index aside to a ".original" backup, and WriteNewFileIndex then writes a fresh
 * document at the original path. swopOldFileIndexWithNewFileIndex validates that document against
 * the schema and deletes the backup. Entry values pass through the fiN, foN and md5 fields:
 * WriteNewFileIndex sets them and WriteSingleElementSet writes and clears them, so that order must
 * hold for each entry.
 */
using System.Xml;
using System.Text;
using Prinonia.Test.Structure;
using System.Threading;
using Prinonia.Entities.Archive;

namespace Prinonia
{
    class RewriteFileIndex
    {
        private RewriteFileIndexOldJob fitj;
        private string fileIndexPath = string.Empty;
        private string fiN, foN, md5;
        private System.IO.FileStream xmlFileStream; //DON'T CREATE FILE HERE!!!! PLEASE..
        private XmlTextWriter xw;

        /// <summary>
        /// The file is moved only if it exists, so when there is no index, nothing is renamed and a
        /// new one is simply created.
        /// </summary>
        private void RenameFile(string oldFilename, string newFilename)
        {
            System.IO.FileInfo fi = new System.IO.FileInfo(oldFilename);
           
            if (fi.Exists)
                fi.MoveTo(newFilename);
        }
        public void entrancePoint(RewriteFileIndexOldJob oldJob)
        {
            fitj = oldJob;
            fileIndexPath = oldJob.XmlPath;

            // A leftover backup is removed first because FileInfo.MoveTo throws when the
            // destination already exists.
            if (System.IO.File.Exists(fileIndexPath + ".original"))
                System.IO.File.Delete(fileIndexPath + ".original");

            // Polls every 100 ms with no limit, so this blocks until the file system reports the
            // backup gone.
            while (System.IO.File.Exists((fileIndexPath + ".original")))
            {
                Thread.Sleep(100); //minimum wait time to make sure time has passed.
            }

            RenameFile(fileIndexPath,fileIndexPath + ".original");

            // Waits the same way until the index path is free before a new file is created there.
            while (System.IO.File.Exists(fileIndexPath))
            {
                Thread.Sleep(100);
            }
            
            WriteNewFileIndex(oldJob);
            swopOldFileIndexWithNewFileIndex(oldJob);
        }

        private void WriteNewFileIndex(Prinonia.RewriteFileIndexOldJob oldJob)
        {
            //Create or update the file index
            using (xmlFileStream = new System.IO.FileStream(fileIndexPath, System.IO.FileMode.Create))
            {
                using (XmlTextWriter writer = new XmlTextWriter(xmlFileStream, new UTF8Encoding()))
                {
                    // With zero entries the loop never runs, so the result is an empty fileIndex
                    // element and no division by zero happens.
                    int numberOfEntries = oldJob.Count;
                    
                    writeStartElement(writer);
                    
                    for (int i = 0; i < numberOfEntries; ++i)
                    {
                        object[] fil = oldJob.GetFile(i);

                        // Each entry is an object array: slots 2 and 3 form fiN, the archive's
                        // full ID plus "." plus slots 0 and 1 form foN, and slot 4 is the
                        // checksum.
                        fiN = fil[2] + fil[3].ToString();
                        foN = oldJob.Mapping.AVID.FullID + "." + fil[0].ToString() + fil[1].ToString();
                        md5 = fil[4].ToString();

                        WriteSingleElementSet(writer);

                        // Progress is taken before the entry counts as done, so with 4 entries it
                        // reports 0, 25, 50 and 75, and this loop never reports 100.
                        oldJob.ReportProgress(i * 100 / numberOfEntries, "");
                    }

                    writeEndElement(writer);
                }
            }
        }

        private void writeStartElement(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.Formatting = Formatting.Indented;
            xmlTextWriter.WriteStartDocument();
            xmlTextWriter.WriteStartElement("fileIndex");
            xmlTextWriter.WriteAttributeString("xsi:schemaLocation", "http://www.sa.dk/xmlns/diark/1.0 ../Schemas/standard/fileIndex.xsd");
            xmlTextWriter.WriteAttributeString("xmlns", "http://www.sa.dk/xmlns/diark/1.0");
            xmlTextWriter.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
        }

        private void WriteSingleElementSet(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("f");
            xmlTextWriter.WriteElementString("foN", foN);
            xmlTextWriter.WriteElementString("fiN", fiN);
            xmlTextWriter.WriteElementString("md5", md5);
            xmlTextWriter.WriteEndElement();
            // Flushing after each entry pushes its bytes to the stream; the fields are then
            // cleared for the next entry.
            xmlTextWriter.Flush();

            fiN = string.Empty;
            foN = string.Empty;
            md5 = string.Empty;
        }

        private void writeEndElement(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndDocument();
            xmlTextWriter.Flush();
        }

        private void swopOldFileIndexWithNewFileIndex(RewriteFileIndexOldJob fitj)
        {
            //Schema validation of the new file index
            var x = new Prinonia_Test_Structure_xmlValidator();
            // startPath is joined directly to the full ID, so GetLocalPath(1) must end in a
            // separator for the schema path to resolve.
            string startPath = fitj.Mapping.GetLocalPath(1);
            string filId = fitj.Mapping.AVID.FullID;
            x.isValid(System.IO.Path.Combine(startPath + filId + ".1", "Schemas", "Standard", "fileIndex.xsd"), fileIndexPath, fitj);

            try
            {
                // The backup is deleted once validation returns; a failed delete is logged as an
                // error event and the backup stays on disk.
                System.IO.File.Delete(fileIndexPath + ".original");
            }
            catch (System.IO.IOException)
            {
                #region Log errors
                fitj.newLog.LogError(new Prinonia.Entities.Archive.LogEvent { EventTypeId = "0.4" });
                #endregion
            }
        }
    }
}
