/*
 * Packs input folder trees into Zip archives with the Xceed components, unpacks them again, and
 * checks archives against their sources by listing, counting and MD5 comparison. Each public
 * operation first makes sure the log folder exists, writes a log header, then runs Validate for
 * its function before any other work, and returns a StateObject holding a success flag and a
 * Danish status text. Zip picks a packing strategy by split method: a single archive, archives
 * filled directly up to size, count and path-length limits, or archives built from a copy in a
 * temporary work folder. In the two limit-based strategies, files bigger than the package size go
 * afterwards into archives of their own that are split into parts. Progress runs through the
 * shared _done and _lastpct counters into LastPct and the OnProgress event, and every message is
 * appended to the log file named in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text;
using System.Threading;

using Xceed.Compression;
using Xceed.FileSystem;
using Xceed.Zip;

using Directory = System.IO.Directory;
using File = System.IO.File;
using FileInfo = System.IO.FileInfo;
using FileAttributes = System.IO.FileAttributes;
using FileMode = System.IO.FileMode;
using FileStream = System.IO.FileStream;
using DirectoryInfo = System.IO.DirectoryInfo;
using FileSystemInfo = System.IO.FileSystemInfo;

namespace ObtaLin
{
    /// <summary>
    /// An instance is bound to one Inputdata for its whole life. The public operations reuse the
    /// same progress counters and completion flag, resetting them at their start, so calls on one
    /// instance run one after another.
    /// </summary>
    public class XCeedPack
    {
        #region fields
        /// <summary>
        /// Completion flag. OnItemProgression sets it once the library reports 100 percent for all
        /// items, and each copy resets it beforehand. UnzipSingleFile polls it to wait for the copy
        /// to end.
        /// </summary>
        private bool _finish;
        /// <summary>
        /// Settings for every operation: folders, package name, size limits, split and compression
        /// options, and flags such as CreateFolders and StopIfMd5Error.
        /// </summary>
        private readonly Inputdata _inputdata;
        /// <summary>
        /// File names only, without a folder. Every write combines them with _inputdata.LogFolder,
        /// so both files end up in the log folder.
        /// </summary>
        private string _logfil;                                                                                     
        private string _kvitfil;
        /// <summary>
        /// Number of items handled so far in the running operation. LastPct turns it into a
        /// percentage of the total it is given.
        /// </summary>
        private long _done;
        /// <summary>
        /// Last whole percentage reported through Progress. Each operation resets it to -1, so the
        /// first LastPct call always raises an event, even at 0 percent.
        /// </summary>
        private int _lastpct; 
        #endregion

        public ObtaLinFunction Function { get; set; }

        #region constructor
        /// <summary>
        /// Runs once, before the type is first used. It registers the licence key with the
        /// file-system, compression and zip parts of the library, so that it is in place before any
        /// DiskFolder or ZipArchive is created.
        /// </summary>
        static XCeedPack()
        {
            Xceed.FileSystem.Licenser.LicenseKey = "YOUR-LICENSE-KEY";
            Xceed.Compression.Licenser.LicenseKey = "YOUR-LICENSE-KEY";
            Xceed.Zip.Licenser.LicenseKey = "YOUR-LICENSE-KEY";
            
        }
        #endregion

        #region event

        /// <summary>
        /// Raised from Progress, and only when the total passed in is greater than zero.
        /// </summary>
        public event ProgressEventHandler OnProgress;

        /// <summary>
        /// One object is reused for every event. Its fields are overwritten before each raise, so a
        /// handler that keeps the reference sees later values.
        /// </summary>
        private ProgressInfoEvent _progressInfo = new ProgressInfoEvent(0, 0, 0, "");

        #endregion

        #region constructors
        /// <summary>
        /// Log and receipt file names are fixed here, so every operation run on this instance
        /// writes to the same two files.
        /// </summary>
        public XCeedPack(Inputdata iz)
        {
            _inputdata = iz;
            SetLogName();
        }
        #endregion
        #region privates
        /// <summary>
        /// Builds the names from the package name without its extension, for example PName
        /// arkiv.zip gives Log_arkiv.txt and Kvit_arkiv.txt. Without a package name, a
        /// second-resolution timestamp is used instead.
        /// </summary>
        private void SetLogName()
        {
            var name = FindPname();
            if (name != "")
            {
                _logfil = "Log_" + name + ".txt";
                _kvitfil = "Kvit_" + name + ".txt";
            }
            else
            {
                _logfil = "Log_Xceed" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".txt";
                _kvitfil = "Kvit_Xceed" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".txt";
            }
        }
        /// <summary>
        /// Returns the file-name part of PName with its extension removed, for example
        /// C:\pk\arkiv.zip gives arkiv. A name without an extension is returned as is, and an empty
        /// PName gives an empty string.
        /// </summary>
        private string FindPname()
        {
            if (_inputdata.PName!="")
            {
                var fil = new System.IO.FileInfo(_inputdata.PName);
                if (fil.Extension != "")
                    return fil.Name.Replace(fil.Extension, "");
                return fil.Name;
            }
            return "";

        }
        /// <summary>
        /// Entry point for packing. The log folder is checked before anything else, because every
        /// later message, including the validation failure, is written into it.
        /// </summary>
        public StateObject Zip()
        {
            var res = ValidateLogFolder(_inputdata.LogFolder);
            // The log folder itself is unusable here, so this failure can only be reported through
            // the return value and not logged.
            if (!res.State) return new StateObject(false,"Fejl i inputparametre, pakning kan ikke foretages. " + res.StateText);

            WriteLogStart();
            if (!Validate(ObtaLinFunction.Zip).State)
            {
                WriteLog(_inputdata.LogFolder +  "\\" + _logfil,"Fejl i inputparametre, pakning kan ikke foretages.",false);
                return new StateObject(false, "Fejl i inputparametre, pakning kan ikke foretages.");
            }
            // Ingen and KunKomponent share Pack. They differ only through SetDefaultProperties,
            // which reads SplitMethod to decide whether the single archive is split into parts.
            switch (_inputdata.SplitMethod)
            {
                case SplitningsMethod.Ingen:
                    res = Pack();
                    break;
                case SplitningsMethod.KunKomponent:
                    res = Pack();
                    break;
                case SplitningsMethod.LogiskOgKomponent:
                    res = PackLogic();
                    break;
                case SplitningsMethod.LogiskMappeOgKomponent:
                    res = PackFolderLogic();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // The packing methods write their own failure details to the log. The returned text
            // only tells whether errors occurred.
            if (!res.State) return new StateObject(false, "Pakkeopsplitning afsluttet med fejl");
            return new StateObject(true, "Pakkeopsplitning afsluttet uden fejl");

        }
        /// <summary>
        /// Writes a blank separator line and the ToString of the input settings, both without a
        /// timestamp, so each run starts its log section with the parameters it used.
        /// </summary>
        private void WriteLogStart()
        {
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, " ", false);
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, _inputdata.ToString(), false);
        }
        /// <summary>
        /// Extracts one entry, named by FileName, from the archive PName found in the first input
        /// folder, and writes it into the output folder, overwriting an existing file.
        /// </summary>
        public StateObject UnzipSingleFile()
        {
            var res = ValidateLogFolder(_inputdata.LogFolder);
            if (!res.State) return new StateObject(false, "Fejl i inputparametre, udpakning kan ikke foretages. " + res.StateText);
            WriteLogStart();
            if (!Validate(ObtaLinFunction.UnzipSingleFile).State)
            {
                WriteLog(_inputdata.LogFolder + "\\" + _logfil,"Fejl i inputparametre, udpakning kan ikke foretages.",false );
                return new StateObject(false, "Fejl i inputparametre, udpakning kan ikke foretages.");
            }
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Udpakning af en fil", true);
            var fileSystemEvents = SetFileSystemEvents();
            var outfolder = _inputdata.OutputFolder;
            // Only InputFolders[0] is used as the location of the archive; any further input
            // folders are ignored by this operation.
            var inputfile = new DiskFolder(_inputdata.InputFolders[0]).GetFile(_inputdata.PName);
            var archive = new ZipArchive(inputfile);
            var diskfolder = new DiskFolder(outfolder);
            var zipfile = archive.GetFile(fileSystemEvents,null, _inputdata.FileName);
            _finish = false;
            try
            {
                _finish = false;
                // The copy reports through fileSystemEvents. The loop below ends only once
                // OnItemProgression has set _finish, so this call returns only after the library
                // has reported all items complete.
                zipfile.CopyTo(fileSystemEvents, null, diskfolder, true);
                while (!_finish)
                {
                    Thread.Sleep(1000);
                }
            }
            catch (Exception e)
            {
                WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Udpakning af en fil afsluttet med fejl: " + e.Message, true);
                return new StateObject(false, "Udpakning af filen afsluttet med fejl");
            }
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Udpakning af en fil afsluttet", true);
            return new StateObject(true, "Udpakning af filen afsluttet uden fejl");
        }
        /// <summary>
        /// Walks every file under each input folder and records in the log those whose path cannot
        /// be turned into a FileInfo. This lets problem paths, such as names the platform rejects,
        /// be found before packing starts.
        /// </summary>
        public StateObject TestInput()
        {
            var res = ValidateLogFolder(_inputdata.LogFolder);
            if (!res.State) return new StateObject(false, "Fejl i inputparametre, test af inputdata kan ikke foretages. " + res.StateText);
            WriteLogStart();
            if (!Validate(ObtaLinFunction.TestInput).State)
            {
                WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Fejl i inputparametre, test af inputdata kan ikke foretages.", false);
                return new StateObject(false, "Fejl i inputparametre, test af inputdata kan ikke foretages.");
            }
            var allok = true;
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Test af inputdata", true);
            foreach (var folder in _inputdata.InputFolders)
            {
                // The enumeration is lazy. ToList below walks it once for the loop, and Count
                // walks the folder tree again on each iteration to give LastPct its total.
                var filer = Directory.EnumerateFiles(folder, "*.*", System.IO.SearchOption.AllDirectories);
                // The counters restart for each input folder, so progress runs from 0 to 100
                // percent once per folder.
                _lastpct = -1;
                _done = 0;
                foreach (var file in filer.ToList())
                {
                    _done++;
                    LastPct(filer.Count(), folder);
                    try
                    {
                        // Creating the FileInfo is the whole test. Any exception it throws for the
                        // path is logged with the file name, and the walk continues with the next
                        // file.
                        var info = new FileInfo(file);
                    }
                    catch (Exception e)
                    {
                        WriteLog(_inputdata.LogFolder + "\\" + _logfil, file + " " + e.Message,true);
                        allok = false;
                    }
                }
            }
            var endtxt = "Test af inputdata afsluttet. Ingen fejl";
            if (!allok) endtxt = "Test af inputdata afsluttet. Fejl fundet";              
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, endtxt, true);
            return new StateObject(allok,endtxt);
        }
        /// <summary>
        /// Reports progress only when the whole percentage changes. For example, with a total of
        /// 200, items 2 and 3 both give 1 percent (1.0 and 1.5 truncated), so only the first of
        /// them raises an event.
        /// </summary>
        private void LastPct(long total,string element)
        {
            var pct = (int)DonePercent(_done, total);
            if (!((pct % 1 != 0) || pct == _lastpct))
            {
                Progress(new ProgressInfoEvent(0, _done,  total, element));
                _lastpct = pct;
            }
        }
        /// <summary>
        /// Returns the share done as a percentage, for example step 3 of total 200 gives 1.5.
        /// </summary>
        private double DonePercent(double step, double total)
        {
            return (step / total) * 100d;
        }

        /// <summary>
        /// Packs every file and every empty folder under the input folders straight into
        /// uncompressed archives named PName-1.zip, PName-2.zip and so on. A new archive is started
        /// whenever adding the next item would exceed the byte size, item count or path-length
        /// budget. Files larger than the package size are collected and packed afterwards, one
        /// split archive each.
        /// </summary>
        private StateObject PackLogic()
        {
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Pakning med logisk opsplitning",true);
            var bigFiles = new List<FileInfo>();
            var fileSystemEvents = SetFileSystemEvents();
            // A limit of zero or less means no limit, so the budget stays at double.MaxValue.
            // ListSize and ItemsCount are given in thousands, for example ItemsCount 5 allows 5000
            // files and empty folders per archive.
            var maxListSize = double.MaxValue;
            if (_inputdata.ListSize > 0) maxListSize = (1000 * _inputdata.ListSize);
            var maxItemsCount = double.MaxValue;
            if (_inputdata.ItemsCount > 0) maxItemsCount = (1000 * _inputdata.ItemsCount);
            // The combined list is lazy. Count walks all input trees once here, and the foreach
            // below walks them again.
            var allfolders = AddDirectoryInfos(_inputdata.InputFolders);
            var nitems = allfolders.Count();
            _done = 0;
            _lastpct = -1;
            // Numbering starts at 1 because the first archive is opened before the loop; each
            // rollover and each big file then takes the next number.
            var i = 1;
            var archive = SetArchive(BuildZipName(_inputdata.PName, i));
            var zipfilesize = 0d;
            var itemsListLength = 0d;
            var itemsCount = 0d;
            using (new AutoBatchUpdate(archive))
            {
                foreach (var item in allfolders)
                {
                    // Gives the item's parent folder relative to its drive root, which becomes its
                    // folder inside the archive. For example, C:\data\in\a.txt gives data\in.
                    var outPut = Path.GetDirectoryName(item.FullName);
                    if (outPut != null)
                        outPut= outPut.Substring(Path.GetPathRoot(item.FullName).Length);
                    if (item is DirectoryInfo)
                    {
                        var folder = (DirectoryInfo)item;
                        // Only folders with nothing beneath them are stored as entries. A folder
                        // that holds files or subfolders shows up in the archive through the paths
                        // of its contents, so it needs no entry of its own.
                        if (FolderIsEmpty(folder))
                        {
                            // An empty folder adds no bytes, so only the item count and
                            // path-length budgets can force a rollover here. The finished
                            // archive's totals are logged before the counters are reset for the
                            // new one.
                            if ((itemsCount + 1 > maxItemsCount) || (itemsListLength + folder.FullName.Length > maxListSize))
                            {
                                WriteLog(_inputdata.LogFolder + "\\" + _logfil, BuildZipName(_inputdata.PName, i) + " Antal filer og tomme mapper: " +
                                         itemsCount.ToString(CultureInfo.InvariantCulture) + " Listelængde: " +
                                         itemsListLength.ToString(CultureInfo.InvariantCulture),true);
                                i++;
                                archive = SetArchive(BuildZipName(_inputdata.PName, i));
                                itemsListLength = 0;
                                itemsCount = 0;
                            }
                            var targetFolder = archive.GetFolder(outPut);
                            var diskFolder = new DiskFolder(folder.FullName);
                            _finish = false;
                            try
                            {
                                _finish = false;
                                diskFolder.CopyTo(fileSystemEvents, null, targetFolder, true);
                            }
                            catch (Exception ex)
                            {
                                WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Pakning afbrudt med fejl: " + ex.Message, true);
                                return new StateObject(false, "Pakning afsluttet med fejl");
                            }
                            itemsCount += 1d;
                            itemsListLength += folder.FullName.Length;

                        }
                    }
                    else
                    {
                        var file = (FileInfo)item;
                        // The package size PSize is in MiB, so the byte limit is PSize times
                        // 1048576; for example, PSize 100 gives 104857600 bytes.
                        var siz = (double)file.Length;
                        if (siz > (1048576 * _inputdata.PSize))
                        {
                            // A file that could never fit into one package by itself is deferred
                            // and gets its own split archive after all regular archives.
                            bigFiles.Add(file);
                        }
                        else
                        {
                            // Rolls over when any one budget would be exceeded. For example, with
                            // a 100 MiB limit, 90 MiB already packed and a 20 MiB file next, 110
                            // MiB exceeds the limit, so the file opens the next archive.
                            if ((zipfilesize + siz > (1048576 * _inputdata.PSize)) || (itemsCount + 1 > maxItemsCount) || (itemsListLength + file.FullName.Length > maxListSize))
                            {
                                WriteLog(_inputdata.LogFolder + "\\" + _logfil, BuildZipName(_inputdata.PName, i) + " Antal filer og tomme mapper: " +
                                         itemsCount.ToString(CultureInfo.InvariantCulture) + " Listelængde: " +
                                         itemsListLength.ToString(CultureInfo.InvariantCulture), true);
                                i++;
                                archive = SetArchive(BuildZipName(_inputdata.PName, i));
                                zipfilesize = 0;
                                itemsListLength = 0;
                                itemsCount = 0;
                            }
                            var targetFolder = archive.GetFolder(outPut);
                            AbstractFile diskFile = new DiskFile(file.FullName);

                            _finish = false;
                            try
                            {
                                _finish = false;
                                diskFile.CopyTo(fileSystemEvents, null, targetFolder, true);
                            }
                            catch (Exception ex)
                            {
                                WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Pakning afbrudt med fejl: " + ex.Message, true);                                
                                return new StateObject(false, "Pakning afsluttet med fejl");
                            }


                            // The counters grow only after a successful copy. A failed copy
                            // returns at once, so the counters never include an item that was not
                            // packed.
                            zipfilesize += siz;
                            itemsCount += 1d;
                            itemsListLength += file.FullName.Length;
                        }
                    }
                    // Every enumerated item counts toward progress, including non-empty folders
                    // and deferred big files, so the count ends at nitems.
                    _done++;
                    LastPct(nitems, item.FullName);

                }
            }
            // Logs the totals of the last regular archive, which the loop never logs because no
            // rollover follows it.
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, BuildZipName(_inputdata.PName, i) + " Antal filer og tomme mapper: " +
                                         itemsCount.ToString(CultureInfo.InvariantCulture) + " Listelængde: " +
                                         itemsListLength.ToString(CultureInfo.InvariantCulture), true);
            // Big files continue the numbering after the regular archives. For example, two
            // regular archives followed by one big file give PName-1.zip, PName-2.zip and
            // PName-3.zip.
            foreach (var file in bigFiles)
            {
                i++;
                var someres = PackBig(file, BuildZipName(_inputdata.PName, i));
                if (!someres.State)
                    return new StateObject(false, "Pakning afsluttet med fejl");
            }
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Pakning afsluttet uden fejl",true);
            return new StateObject(true, "Pakning afsluttet uden fejl");
        }

        /// <summary>
        /// Uses the same rollover budgets as PackLogic, but first copies each batch into
        /// TempFolder\work, with the same drive-relative paths, and then packs the whole work
        /// folder into one archive through PackFolder. That archive uses the compression and split
        /// settings of the input. Big files are again deferred to split archives of their own.
        /// </summary>
        private StateObject PackFolderLogic()
        {
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Pakning med logisk opsplitning baseret på temp. mapper", true);
            
            var bigFiles = new List<FileInfo>();
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Pakning startet",true);
            StateObject res;
            var maxListSize = double.MaxValue;
            if (_inputdata.ListSize > 0) maxListSize = (1000 * _inputdata.ListSize);
            var maxItemsCount = double.MaxValue;
            if (_inputdata.ItemsCount > 0) maxItemsCount = (1000 * _inputdata.ItemsCount);
            var allfolders = AddDirectoryInfos(_inputdata.InputFolders);
            var nitems = allfolders.Count();
            _done = 0;
            _lastpct = -1;
            // Starts at 0, because the number is raised just before each archive is written,
            // unlike PackLogic, which opens archive 1 ahead of the loop.
            var i = 0;

            var workFolder = _inputdata.TempFolder + "\\work";
            // Anything left in the work folder from an earlier run is removed, so the first
            // archive contains only this run's items.
            if (Directory.Exists(workFolder)) DeleteWorkFolder(workFolder);
            Directory.CreateDirectory(workFolder);
            
            var zipfilesize = 0d;
            var itemsListLength = 0d;
            var itemsCount = 0d;
            
            foreach (var item1 in allfolders)
            {
                if (item1 is DirectoryInfo)
                {
                    var folder = (DirectoryInfo)item1;
                    if (FolderIsEmpty(folder))
                    {
                        // PackFolder writes the current batch and deletes the work folder. It
                        // therefore has to be created again before the current item is copied into
                        // it.
                        if ((itemsCount + 1 > maxItemsCount) || (itemsListLength + folder.FullName.Length > maxListSize))
                        {
                            i++;
                            res = PackFolder(BuildZipName(_inputdata.PName, i), workFolder);
                            if (res.State) WriteLog(_inputdata.LogFolder + "\\" + _logfil, BuildZipName(_inputdata.PName, i) + " Antal filer og tomme mapper: " +
                                         itemsCount.ToString(CultureInfo.InvariantCulture) + " Listelængde: " +
                                         itemsListLength.ToString(CultureInfo.InvariantCulture), true);
                            else return new StateObject(false, "Pakning afbrudt med fejl: " + res.StateText);

                            itemsListLength = 0;
                            itemsCount = 0;
                            Directory.CreateDirectory(workFolder);
                        }
                        var root = Path.GetPathRoot(folder.FullName);
                        // The path keeps its leading backslash, for example C:\data\empty gives
                        // \data\empty. This mirrors the folder's drive-relative position inside
                        // the work folder.
                        var folderzip = folder.FullName.Substring(root.Length - 1);

                        try
                        {
                            // An empty folder needs no copy; recreating its path in the work
                            // folder is enough for PackFolder to pack it as a folder.
                            Directory.CreateDirectory(workFolder + "\\" + folderzip);
                        }
                        catch (Exception ex)
                        {
                            WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Pakning afbrudt med fejl: " + ex.Message, true);
                            return new StateObject(false, "Pakning afbrudt med fejl");
                        }
                        itemsCount += 1d;
                        itemsListLength += folder.FullName.Length;

                    }
                }
                else
                {
                    var file = (FileInfo)item1;
                    var siz = (double)file.Length;
                    // The same MiB limit as in PackLogic. Files above it are kept out of the work
                    // folder entirely.
                    if (siz > (1048576 * _inputdata.PSize))
                    {
                        bigFiles.Add(file);
                    }
                    else
                    {
                        // The same three budgets as in PackLogic decide when the work folder is
                        // packed and emptied before this file is added.
                        if ((zipfilesize + siz > (1048576 * _inputdata.PSize)) || (itemsCount + 1 > maxItemsCount) || (itemsListLength + file.FullName.Length > maxListSize))
                        {
                            i++;
                            res = PackFolder(BuildZipName(_inputdata.PName, i), workFolder);
                            if (res.State) WriteLog(_inputdata.LogFolder + "\\" + _logfil, BuildZipName(_inputdata.PName, i) + " Antal filer og tomme mapper: " +
                                         itemsCount.ToString(CultureInfo.InvariantCulture) + " Listelængde: " +
                                         itemsListLength.ToString(CultureInfo.InvariantCulture), true);
                            else return new StateObject(false, "Pakning afbrudt med fejl: " + res.StateText);

                            zipfilesize = 0;
                            itemsListLength = 0;
                            itemsCount = 0;
                            Directory.CreateDirectory(workFolder);
                        }
                        var folderzip = file.DirectoryName;
                        // ReSharper disable once AssignNullToNotNullAttribute
                        folderzip = folderzip.Substring(Path.GetPathRoot(file.FullName).Length );
                        if (!Directory.Exists(workFolder + "\\" + folderzip))
                        {
                            try
                            {
                                Directory.CreateDirectory(workFolder + "\\" + folderzip);
                            }
                            catch (Exception ex)
                            {
                                WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Pakning afbrudt med fejl: " + ex.Message, true);
                                return new StateObject(false, "Pakning afbrudt med fejl");
                            }
                        }

                        // The copy does not overwrite. If two input folders on different drives
                        // hold the same drive-relative path, the second copy throws and the run
                        // ends with an error.
                        try
                        {
                            // ReSharper disable once AssignNullToNotNullAttribute
                            File.Copy(file.FullName, workFolder + "\\" + folderzip + "\\" + file.Name);
                        }
                        catch (Exception ex)
                        {
                            WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Pakning afbrudt med fejl: " + ex.Message, true);
                            return new StateObject(false, "Pakning afbrudt med fejl");
                        }
                        zipfilesize += siz;
                        itemsCount += 1d;
                        itemsListLength += file.FullName.Length;
                    }
                }
                _done++;
                LastPct(nitems,item1.FullName);

            }
            // The last batch is packed only if the work folder holds anything, so no empty archive
            // is produced when every item was a big file.
            if (!FolderIsEmpty(new DirectoryInfo(workFolder)))
            {
                i++;
                res = PackFolder(BuildZipName(_inputdata.PName, i), workFolder);
                if (res.State) WriteLog(_inputdata.LogFolder + "\\" + _logfil, BuildZipName(_inputdata.PName, i) + " Antal filer og tomme mapper: " +
                         itemsCount.ToString(CultureInfo.InvariantCulture) + " Listelængde: " +
                         itemsListLength.ToString(CultureInfo.InvariantCulture), true);
                else return new StateObject(false, "Pakning afsluttet med fejl: " + res.StateText);
            }
            // Big files take the numbers after the last work-folder archive, as in PackLogic.
            foreach (var file in bigFiles)
            {
                i++;
                res = PackBig(file, BuildZipName(_inputdata.PName, i));
                if (!res.State)
                    return new StateObject(false, "Pakning afsluttet med fejl");
            }
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Pakning afsluttet uden fejl",true);
            return new StateObject(true, "Pakning afsluttet uden fejl");
        }

        /// <summary>
        /// Packs each top-level folder and file of the work folder into the archive root. Archive paths
        /// therefore equal the source paths relative to the drive root. The work folder is deleted
        /// afterwards.
        /// </summary>
        private StateObject PackFolder(string buildZipName, string WorkFolder)
        {
            var fileSystemEvents = SetFileSystemEvents();
            var folder = new DiskFolder(_inputdata.OutputFolder);
            var archive = new ZipArchive(folder.GetFile(buildZipName));
            // The archive gets its compression level and split settings from the input through
            // SetDefaultProperties, with the split method passed in here.
            SetDefaultProperties(archive, SplitningsMethod.Ingen);
            // Files and folders in the work folder root are copied separately, both into the
            // archive root, so each subtree keeps its drive-relative path.
            using (new AutoBatchUpdate(archive))
            {
                foreach (var fil in new DirectoryInfo(WorkFolder).EnumerateFiles("*.*", SearchOption.TopDirectoryOnly))
                {
                    AbstractFile sourceDiskFile = new DiskFile(fil.FullName);
                    _finish = false;
                    try
                    {
                        sourceDiskFile.CopyTo(fileSystemEvents, null, archive.GetFolder(@"\"), true);
                    }
                    catch (Exception ex)
                    {
                        WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Pakning afbrudt " + ex.Message, true);
                        return new StateObject(false, ex.Message);
                    }
                }
                foreach (var dir in new DirectoryInfo(WorkFolder).EnumerateDirectories("*.*", SearchOption.TopDirectoryOnly))
                {
                    var diskDestinationFolder = archive.GetFolder(@"\");
                    var sourceDiskFolder = new DiskFolder(dir.FullName);
                    _finish = false;
                    try
                    {
                        sourceDiskFolder.CopyTo(fileSystemEvents, null, diskDestinationFolder, true);
                    }
                    catch (Exception ex)
                    {
                        WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Pakning afbrudt " + ex.Message, true);
                        return new StateObject(false, ex.Message);
                    }

                }
            }
            // The work folder is removed only after the batch-update scope has closed around the
            // archive writes.
            DeleteWorkFolder(WorkFolder);
            return new StateObject(true, "Pakning afsluttet uden fejl");
        }

        /// <summary>
        /// Clears the attributes of the folder and of every file below it, so read-only files do
        /// not block the recursive delete. It then waits, checking once a second, until the folder
        /// no longer exists.
        /// </summary>
        private void DeleteWorkFolder(string WorkFolder)
        {
            var directoryInfo = new DirectoryInfo(WorkFolder);
            directoryInfo.Attributes = FileAttributes.Normal;
            foreach (var file in directoryInfo.EnumerateFiles("*.*", SearchOption.AllDirectories))
            {
                if (file.Attributes != FileAttributes.Normal)
                    file.Attributes = FileAttributes.Normal;
            }
            Directory.Delete(WorkFolder, true);
            var loop = true;
            // The callers create the same folder again right after this returns. Waiting until it
            // is gone keeps that creation from overlapping with the delete.
            while (loop)
            {
                Thread.Sleep(1000);
                if (!Directory.Exists(WorkFolder)) loop = false;
            }

        }

        /// <summary>
        /// Chains the recursive listings of all input folders into one lazy sequence. Files and
        /// folders come in the order the file system reports them, one input folder after another.
        /// </summary>
        private IEnumerable<FileSystemInfo> AddDirectoryInfos(IEnumerable<string> inputFolders)
        {
            IEnumerable<FileSystemInfo> items = new List<FileSystemInfo>();
            foreach (var folder in inputFolders)
            {
                var directory = new DirectoryInfo(folder);
                var tmp = directory.EnumerateFileSystemInfos("*.*", SearchOption.AllDirectories);
                items = items.Concat(tmp);
            }
            return items;
        }

        /// <summary>
        /// Writes one big file into its own archive. SetDefaultProperties is given KunKomponent, so
        /// the archive is split into parts of PSize MiB in the configured naming format.
        /// </summary>
        private StateObject PackBig(FileInfo file,string zipname)
        {
            var fileSystemEvents = SetFileSystemEvents();
            var folder = new DiskFolder(_inputdata.OutputFolder);
            var archive = new ZipArchive(folder.GetFile(zipname));
            SetDefaultProperties(archive, SplitningsMethod.KunKomponent);
            var root = Path.GetPathRoot(file.FullName);
            // Keeps the leading backslash of the drive-relative folder, for example
            // C:\data\big\f.iso is placed under \data\big in the archive.
            var diskDestinationFolder = archive.GetFolder(file.DirectoryName.Substring(root.Length -1 ));
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, zipname + " Splitning af filen " + file.FullName,true);
            var sourceDiskFolder = new DiskFile(file.FullName);
            _finish = false;
            try
            {
                using (new AutoBatchUpdate(archive))
                {
                    sourceDiskFolder.CopyTo(fileSystemEvents, null, diskDestinationFolder, true);
                }
            }
            catch (Exception ex)
            {
                WriteLog(_inputdata.LogFolder + "\\" + _logfil, ex.Message, true);
                return new StateObject(false, ex.Message);
            }

            return new StateObject(true, "Pakning af bigfile afsluttet uden fejl");
        }

        /// <summary>
        /// Used only by PackLogic. Its archives are stored without compression and are never split,
        /// whatever compression level the input names.
        /// </summary>
        private ZipArchive SetArchive(string pname)
        {
            var folder = new DiskFolder(_inputdata.OutputFolder);
            var archive = new ZipArchive(folder.GetFile(pname));
            archive.TempFolder = new DiskFolder(_inputdata.TempFolder);
            archive.SplitSize = 0;
            archive.ExtraHeaders = ExtraHeaders.None;
            archive.DefaultCompressionLevel = Xceed.Compression.CompressionLevel.None;
            archive.AllowSpanning = false;
            return archive;
        }
        /// <summary>
        /// Appends a running number and the .zip extension to the name exactly as given, for
        /// example arkiv with 2 gives arkiv-2.zip.
        /// </summary>
        private string BuildZipName(string name, int count)
        {
            return name + "-" + count.ToString(CultureInfo.InvariantCulture) + ".zip";
        }

        /// <summary>
        /// Packs each input folder as a whole into the single archive named PName. Whether that
        /// archive is split into parts depends on SplitMethod through SetDefaultProperties.
        /// </summary>
        private StateObject Pack()
        {
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Pakning",true);
            var fileSystemEvents = SetFileSystemEvents();
            var folder = new DiskFolder(_inputdata.OutputFolder);
            var archive = new ZipArchive(folder.GetFile(_inputdata.PName));
            SetDefaultProperties(archive, _inputdata.SplitMethod);
            using (new AutoBatchUpdate(archive))
            {
                foreach (var input in _inputdata.InputFolders)
                {
                    WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Pakning startet",true);
                    var inputFolder = new DirectoryInfo(input);
                    var root = Path.GetPathRoot(inputFolder.FullName);
                    string item;
                    // Each folder is placed under its parent's drive-relative path. For example,
                    // C:\data\in has root C:\ and parent C:\data, giving \data, so its contents
                    // land under \data\in. A drive root has no parent and goes to the archive
                    // root.
                    if (inputFolder.Parent != null)
                    {
                        item = inputFolder.Parent.FullName.Substring(root.Length - 1);
                    }
                    else
                    {
                        item = @"\";
                    }
                    var diskDestinationFolder = archive.GetFolder(item);
                    var sourceDiskFolder = new DiskFolder(input);
                    _finish = false;
                    try
                    {
                        sourceDiskFolder.CopyTo(fileSystemEvents, null, diskDestinationFolder, true);
                    }
                    catch (Exception ex)
                    {
                        WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Pakning afbrudt " + ex.Message, true);
                        return new StateObject(false, ex.Message);
                    }
                }
            }
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Pakning afsluttet uden fejl",true);
            return new StateObject(true, "Pakning afsluttet uden fejl");
        }
        /// <summary>
        /// Extracts every .zip file in the first input folder whose name contains PName, ignoring
        /// case, into the output folder. It stops at the first archive that fails.
        /// </summary>
        public StateObject UnZip()
        {
            var res = ValidateLogFolder(_inputdata.LogFolder);
            if (!res.State) return new StateObject(false, "Fejl i inputparametre, udpakning kan ikke foretages. " + res.StateText);
            WriteLogStart();
            if (!Validate(ObtaLinFunction.Unzip).State)
            {
                WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Fejl i inputparametre, udpakning kan ikke foretages.", false);
                return new StateObject(false, "Fejl i inputparametre, udpakning kan ikke foretages.");
            }
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Udpakning",true);
            var zipfiles = Directory.EnumerateFiles(_inputdata.InputFolders[0], "*.zip", System.IO.SearchOption.TopDirectoryOnly);
            _done = 0;
            _lastpct = -1;
            foreach (var zippfil in zipfiles.ToList())
            {
                var fi = new FileInfo(zippfil);
                _done++;
                LastPct(zipfiles.Count(),fi.FullName);
                // This is a substring match, so a package name such as pk also selects pk-1.zip,
                // pk-12.zip and any other name containing pk.
                if (fi.Name.ToLower().Contains(_inputdata.PName.ToLower()))
                {
                    res = UnPackZip(fi.Name);
                    if (!res.State) return new StateObject(false, res.StateText);
                }
                else _done++;
            }
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Udpakning afsluttet",true);
            return new StateObject(true, "Udpakning afsluttet");
        }
        /// <summary>
        /// Walks every folder of the archive recursively. Each folder's files are copied into the
        /// matching path under the output folder, and an empty folder is created there as a folder
        /// of its own.
        /// </summary>
        private StateObject UnPackZip(string zipfile)
        {
            var fileSystemEvents = SetFileSystemEvents();
            var outfolder =  _inputdata.OutputFolder;
            var inputfile = new DiskFolder(_inputdata.InputFolders[0]).GetFile(zipfile);
            var archive = new ZipArchive(inputfile);
            var folders = archive.GetFolders(true);
            foreach (var folder in folders)
            {
                try
                {
                    var files = folder.GetFiles(false);
                    foreach (var file in files)
                    {
                        // Folder names inside the archive end with a backslash, so
                        // GetDirectoryName drops only that. For example, \data\sub\ becomes
                        // \data\sub, and the target is the output folder plus \data\sub.
                        var targetPath = outfolder + "\\" + Path.GetDirectoryName(folder.FullName);
                        // Any entry whose path would resolve outside the output folder aborts this
                        // archive through the catch below, so extraction never writes beyond that
                        // folder.
                        if (!IsInsideFolder(outfolder, targetPath))
                            throw new IOException("Sti uden for outputmappe: " + folder.FullName);
                        var diskfolder = new DiskFolder(targetPath);
                        file.CopyTo(fileSystemEvents, null, diskfolder, true);
                    }
                    // A folder with no items at all would leave no trace through its files. It is
                    // therefore copied as a whole into its parent's target path, creating the
                    // empty folder.
                    if (!folder.GetItems(false).Any())
                    {
                        var targetPath = outfolder + "\\" + Path.GetDirectoryName(folder.ParentFolder.FullName);
                        if (!IsInsideFolder(outfolder, targetPath + "\\" + folder.Name))
                            throw new IOException("Sti uden for outputmappe: " + folder.FullName);
                        var diskfolder = new DiskFolder(targetPath);
                        folder.CopyTo(fileSystemEvents, null, diskfolder, true);
                    }
                }
                catch (Exception ex)
                {
                    WriteLog(_inputdata.LogFolder + "\\" + _logfil, inputfile + " " + ex.Message, true);
                    return new StateObject(false, inputfile + " " + ex.Message);
                }
                
            }
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, " " + zipfile + " udpakket ", true);
            return new StateObject(true, zipfile + " udpakket");
        }

        /// <summary>
        /// Compares both paths fully resolved, ignoring case, and each ending in exactly one
        /// backslash. The ending keeps a sibling from matching: base C:\out gives C:\out\, which
        /// C:\output\x\ does not start with, while C:\out\a\..\..\x resolves to C:\x\ and fails as
        /// well.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            var basePath = Path.GetFullPath(baseFolder).TrimEnd('\\') + "\\";
            var fullPath = Path.GetFullPath(path).TrimEnd('\\') + "\\";
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Each copy gets a new events object, but all of them feed the same handlers and therefore
        /// the same _finish flag.
        /// </summary>
        private FileSystemEvents SetFileSystemEvents()
        {
            var fileSystemEvents = new FileSystemEvents();
            fileSystemEvents.ItemProgression += OnItemProgression;
            fileSystemEvents.ItemException += OnItemExeption;
            return fileSystemEvents;
        }

        /// <summary>
        /// Clears the read-only attribute and retries only when the target is read-only. For any
        /// other exception, the action chosen by the library is left unchanged.
        /// </summary>
        private void OnItemExeption(object sender, ItemExceptionEventArgs e)
        {
            if(e.Exception is ItemIsReadOnlyException)
            {
                // Clear the read-only attribute on the target item
                e.TargetItem.Attributes = FileAttributes.Normal;
                // We fixed the attributes, retry the file copy
                e.Action = ItemExceptionAction.Retry;
            }
        }

        /// <summary>
        /// AllItems refers to the whole copy operation, so _finish is set once, at the end, and not
        /// after each single item.
        /// </summary>
        private void OnItemProgression(object sender, ItemProgressionEventArgs e)
        {
            if (e.AllItems.Percent == 100) _finish = true;
        }

        /// <summary>
        /// Copies the values into the shared _progressInfo and derives the percentage. For example,
        /// NumberDone 3 and Total 200 give 300 / 200 = 1.5, stored as 1.
        /// </summary>
        private void Progress(ProgressInfoEvent e)
        {
            
            _progressInfo.NumberDone = e.NumberDone;
            _progressInfo.Percent = 0;
            _progressInfo.Total = e.Total;
            _progressInfo.Element = e.Element;
            if (e.Total > 0)
            {
                _progressInfo.Percent = (int)((_progressInfo.NumberDone * 100) / e.Total);
                if (OnProgress != null)
                    OnProgress(_progressInfo);
            }
        }
        #endregion

        #region public program code

        /// <summary>
        /// Counts the files and distinct folders in the package archives of the output folder. The
        /// sum of both counts is returned as the third value of the StateObject.
        /// </summary>
        public StateObject NumberOfItems()
        {
            var res = ValidateLogFolder(_inputdata.LogFolder);
            if (!res.State) return new StateObject(false, "Fejl i inputparametre, optælling kan ikke foretages. " + res.StateText);
            WriteLogStart();
            if (!Validate(ObtaLinFunction.NumberofItems).State)
            {
                WriteLog(_inputdata.LogFolder + "\\" + _logfil,"Fejl i inputparametre, optælling kan ikke foretages.",false);
                return new StateObject(false, "Fejl i inputparametre, optælling kan ikke foretages.");
            }
            double rescount = 0;
            WriteLog(_inputdata.LogFolder + "\\" + _logfil,"Optælling af enheder i pakker",true);
            // Shared by all Countnumbers calls, so a folder that appears in several archives of
            // one package is counted once, while files are counted in every archive they appear
            // in.
            var folders = new List<string>();
            _lastpct = -1;
            _done = 0;
            if (_inputdata.PName != "")
            {
                // A PName that names an existing file counts only that archive. Otherwise PName is
                // used as a filter on the archive names.
                if (File.Exists(_inputdata.OutputFolder + "\\" + _inputdata.PName))
                {
                   try
                    {
                        var fi = new FileInfo(_inputdata.OutputFolder + "\\" + _inputdata.PName);
                        var count = Countnumbers(fi, _inputdata.OutputFolder,folders);
                        WriteLog(_inputdata.LogFolder + "\\" + _logfil, fi.FullName + ": Filer: " + count[0] + " Mapper: " + count[1],true);
                        rescount += count[0];
                        rescount += count[1];

                    }
                    catch (Exception e)
                    {
                        WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Fil " + _inputdata.PName + " " + e.Message, true);
                        return new StateObject(false, "Fejl");
                    }
                   
                }
                else
                {
                    var zipfiles = Directory.EnumerateFiles(_inputdata.OutputFolder, "*.zip", System.IO.SearchOption.TopDirectoryOnly);
                    foreach (var zipfil in zipfiles.ToList())
                    {
                        _done++;
                        LastPct(zipfiles.Count(), new FileInfo(zipfil).FullName);
                        var fi = new FileInfo(zipfil);
                        // Unlike the other operations, this match is case-sensitive, so arkiv does
                        // not select ARKIV-1.zip here.
                        if (fi.Name.Contains(_inputdata.PName))
                        {
                            var count = Countnumbers(fi, _inputdata.OutputFolder, folders);
                            WriteLog(_inputdata.LogFolder + "\\" + _logfil, fi.FullName + ": Filer: " + count[0] + " Mapper: " + count[1], true);
                            rescount += count[0];
                            rescount += count[1];
                        }
                        
                    }
                }
            }
            else
            {
                // Without a package name, every .zip file in the output folder is counted.
                var zipfiles = Directory.EnumerateFiles(_inputdata.OutputFolder, "*.zip", System.IO.SearchOption.TopDirectoryOnly);
                foreach (var zipfil in zipfiles.ToList())
                {
                    var fi = new FileInfo(zipfil);
                    _done++;
                    LastPct(zipfiles.Count(), fi.FullName);
                    var count = Countnumbers(fi, _inputdata.OutputFolder, folders);
                    WriteLog(_inputdata.LogFolder + "\\" + _logfil, fi.FullName + ": Filer: " + count[0] + " Mapper: " + count[1], true);
                    rescount += count[0];
                    rescount += count[1];
                }

            }
            WriteLog(_inputdata.LogFolder + "\\" + _logfil,"Optælling af enheder i pakker afsluttet",true);
            return  new StateObject(true, "Afsluttet",rescount);
        }

        /// <summary>
        /// Returns the counts as a two-element array: index 0 holds the files, index 1 holds the
        /// folders not already in the shared list. Each folder counted here is added to that list.
        /// </summary>
        private double[] Countnumbers(FileInfo fi,string folder,List<string> folders)
        {
            var res = new double[2];
            double filecount = 0;
            double foldercount = 0;
            var archfile = new DiskFolder(folder).GetFile(fi.Name);
            var archive = new ZipArchive(archfile);
            var items = archive.GetItems(true);
            foreach (var item in items)
            {
                // The type is compared exactly, so items of any other type, including subclasses,
                // fall into neither count.
                if (item.GetType() == typeof(ZippedFile)) filecount++;
                else if (item.GetType() == typeof(ZippedFolder))
                {
                    if (!folders.Contains(item.FullName))
                    {
                        foldercount++;
                        folders.Add(item.FullName);
                    }
                    
                }
            }
            res[0] = filecount;
            res[1] = foldercount;
            return res;
        }
        /// <summary>
        /// Checks that each file and each empty folder under the input folders appears as an entry
        /// in one of the package archives. Missing items are logged, and the result is false if any
        /// are missing.
        /// </summary>
        public StateObject CompareContents()
        {
            var res =  ValidateLogFolder(_inputdata.LogFolder);
            if (!res.State) return new StateObject(false,"Fejl i inputparametre, sammenligning kan ikke foretages. " + res.StateText);
            WriteLogStart();
            if (!Validate(ObtaLinFunction.CompareContents).State)
            {
                WriteLog(_inputdata.LogFolder + "\\" + _logfil,"Fejl i inputparametre, sammenligning kan ikke foretages.",false);
                return new StateObject(false, "Fejl i inputparametre, sammenligning kan ikke foretages.");
            }

            var total = "";
            var allok = true;
            WriteLog(_inputdata.LogFolder + "\\" + _logfil,"Kontrol af indhold",true);
            // Gathers the full entry names of every archive whose name contains PName, ignoring
            // case. Without any entries there is nothing to compare against, so the check fails at
            // once.
            var list = List();
            if (list.Count() == 0)
            {
                WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Ingen pakkede elementer fundet, sammenligning kan ikke foretages.",false);
                return new StateObject(false, "Ingen pakkede elementer fundet, sammenligning kan ikke foretages.");
            }
            // The total covers all files and all folders of all input folders, matching the single
            // _done counter that both verify methods advance.
            long nelements = 0;
            _done = 0;
            _lastpct = -1;
            foreach (var folder in _inputdata.InputFolders)
            {   
                nelements += Directory.GetFiles(folder, "*.*", System.IO.SearchOption.AllDirectories).Length;
                nelements += Directory.GetDirectories(folder, "*.*", System.IO.SearchOption.AllDirectories).Length;
            }

                foreach (var folder in _inputdata.InputFolders)
            {
                var inputdirectory = new DirectoryInfo(folder);
                var root = Path.GetPathRoot(inputdirectory.FullName);
                total += "Kontrol af mapper\n";
                WriteLog(_inputdata.LogFolder + "\\" + _logfil,"Kontrol af mapper " + folder,true);
                // The folder check returns its result, while the file check returns the message
                // text and passes the result back through ref. The two calls pass allok back in
                // opposite ways.
                allok = VerifyFoldersIsOK(nelements,folder,root,list,allok,ref total);
                total += "Kontrol af filer\n";
                WriteLog(_inputdata.LogFolder + "\\" + _logfil,"Kontrol af filer " + folder,true);
                total = VerifyFiles(nelements,folder,root,list,total,ref allok);
            }
            WriteLog(_inputdata.LogFolder + "\\" + _logfil,"Kontrol af indhold afsluttet",true);
            var endtext = allok ? "Kontrol af indhold afsluttet. Ingen fejl fundet" : "Kontrol af indhold afsluttet. Fejl fundet";
            return new StateObject( allok, endtext);
        }

        /// <summary>
        /// Each file path has its drive root replaced by a backslash and must then appear exactly,
        /// case included, in the archive entry list. Each missing file is appended to res, logged,
        /// and sets ok to false.
        /// </summary>
        private string VerifyFiles(long total,string inputfolder, string drive, List<string> zipList, string res, ref bool ok)
        {
            var files = Directory.EnumerateFiles(inputfolder, "*.*", System.IO.SearchOption.AllDirectories);
            
            foreach (var file in files)
            {
                _done++;
                LastPct(total,new FileInfo(file).FullName);
                // For example, with drive C:\, the file C:\data\in\a.txt becomes \data\in\a.txt.
                var filename = file.Replace(drive, "\\");
                if (!zipList.Contains(filename))
                {
                    res += "Filfejl: " + filename + "\n";
                    ok = false;
                    WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Filfejl: " + filename,true);
                }
            }
            return res;
        }

        /// <summary>
        /// Only empty folders are checked, as they are the only folders the split packers store as
        /// entries of their own. Folders with contents are covered by their files.
        /// </summary>
        private bool VerifyFoldersIsOK(long total,string inputfolder, string drive, List<string> zipList, bool ok, ref string res)
        {
            
            var folders = Directory.EnumerateDirectories(inputfolder, "*.*", System.IO.SearchOption.AllDirectories);
            
            foreach (var folder in folders)
            {
                _done++;
                LastPct(total, new DirectoryInfo(folder).FullName);
                if (FolderIsEmpty(new DirectoryInfo(folder)))
                {
                    // The drive root is replaced as for files, and archive folder entries end with
                    // a backslash. For example, C:\data\empty is looked up as \data\empty\.
                    var foldername = folder.Replace(drive, "\\");
                    // ReSharper disable once StringLiteralTypo
                    if (!zipList.Contains(foldername + "\\"))
                    {
                        ok = false;
                        res += "Mappefejl: " + foldername + "\n";
                        WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Mappefejl: " + foldername,true);
                    }
                }
            }
            return ok;
        }

        /// <summary>
        /// Stops at the first file or folder found, so even a large tree costs only one entry read.
        /// A folder containing only empty subfolders counts as not empty.
        /// </summary>
        static bool FolderIsEmpty(DirectoryInfo directoryInfo)
        {
            foreach (var unused in directoryInfo.EnumerateFileSystemInfos("*.*", SearchOption.AllDirectories))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Opens every .zip in the output folder whose name contains PName, ignoring case, and
        /// collects the full names of all their entries into one list. Duplicates across archives
        /// are kept.
        /// </summary>
        private List<string> List()
        {
            var lst = new List<string>();
            var zipfiles = Directory.EnumerateFiles(_inputdata.OutputFolder, "*.zip", System.IO.SearchOption.TopDirectoryOnly);
            foreach (var zippfil in zipfiles.ToList())
            {
                var fi = new FileInfo(zippfil);
                if (fi.Name.ToLower().Contains(_inputdata.PName.ToLower()))
                {
                    var zipfile = new DiskFolder(_inputdata.OutputFolder).GetFile(fi.Name);
                    var archive = new ZipArchive(zipfile);
                    AddItemsToArchive(archive, lst, zipfile);
                }
            }
            return lst;
        }

        /// <summary>
        /// When WriteKvitLog is set, each entry is also written to the receipt file as an archive
        /// name and entry name separated by a semicolon.
        /// </summary>
        private void AddItemsToArchive(ZipArchive archive, List<string> indhold, AbstractFile zipFile)
        {
            var items = archive.GetItems(true);
            foreach (var item in items)
            {
                indhold.Add(item.FullName);
                if (_inputdata.WriteKvitLog) WriteLog(_inputdata.LogFolder + "\\" + _kvitfil, zipFile.Name + ";" + item.FullName,true);
            }
        }
        /// <summary>
        /// Hashes each file entry of the matching archives and compares it with the MD5 of the
        /// source file on disk. Mismatches and read errors are counted; with StopIfMd5Error the
        /// check ends at the first one.
        /// </summary>
        public StateObject Md5Check()
        {
            var res =  ValidateLogFolder(_inputdata.LogFolder);
            if (!res.State) return new StateObject(false,"Fejl i inputparametre, MD5 check kan ikke foretages. " + res.StateText);
            WriteLogStart();
            if (!Validate(ObtaLinFunction.Md5Check).State)
            {
                WriteLog(_inputdata.LogFolder + "\\" + _logfil,"Fejl i inputparametre, MD5 check kan ikke foretages.",false);
                return new StateObject(false, "Fejl i inputparametre, MD5 check kan ikke foretages.");
            }
            WriteLog(_inputdata.LogFolder + "\\" + _logfil,"Kontrol af MD5-koder",true);
            var errors = 0;
            var anyZipFile = false;
            // Collects the distinct drive roots of the input folders. CompareMd5 rebuilds each
            // source path from this list and accepts exactly one drive.
            var drives = new List<string>();
            foreach (var inputfdr in _inputdata.InputFolders)
            {
                var inputfolder = new DirectoryInfo(inputfdr);
                var drive = Path.GetPathRoot(inputfolder.FullName);
                if (!drives.Contains(drive)) drives.Add(drive);
            }
            var zipfiles = Directory.EnumerateFiles(_inputdata.OutputFolder, "*.zip", System.IO.SearchOption.TopDirectoryOnly);
            _done = 0;
            _lastpct = -1;
            foreach (var zippfil in zipfiles.ToList())
            {
                var fi = new FileInfo(zippfil);
                // The same case-insensitive substring match on PName as in UnZip and List.
                if (fi.Name.ToLower().Contains(_inputdata.PName.ToLower()))
                {
                    anyZipFile = true;
                    _done++;
                    LastPct(zipfiles.Count(), fi.FullName);
                    var zipfile = new DiskFolder(_inputdata.OutputFolder).GetFile(fi.Name);
                    var archive = new ZipArchive(zipfile);
                    var items = archive.GetItems(true);
                    foreach (var item in items)
                    {
                        // Folders have no content to hash, so only exact ZippedFile items are
                        // checked.
                        if (item.GetType() != typeof(ZippedFile)) continue;
                        try
                        {
                            var zippedfile = (ZippedFile)item;
                            using (Stream stream = zippedfile.OpenRead())
                            {
                                // The entry is read and hashed from inside the archive, so the
                                // comparison covers the packed data and not just the entry's
                                // metadata.
                                if (!CompareMd5(drives, item, GetMD5(stream)))
                                {
                                    errors++;
                                    // Without StopIfMd5Error, the mismatch is only counted and the
                                    // check moves on to the next entry.
                                    if (!_inputdata.StopIfMd5Error) continue;
                                    WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Kontrol af MD5-koder afbrudt.",true);
                                    return new StateObject(false, "Kontrol af MD5-koder afbrudt");
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            WriteLog(_inputdata.LogFolder + "\\" + _logfil,item.FullName + ":" + e.Message,true);
                            errors++;
                            if (!_inputdata.StopIfMd5Error) continue;
                            WriteLog(_inputdata.LogFolder + "\\" + _logfil, " Kontrol af MD5-koder afbrudt.",true);
                            return new StateObject(false, "Kontrol af MD5-koder afbrudt");
                        }
                    }
                }
                else _done++;
            }
            // No archive matched PName, so nothing was checked, and the result is a failure and
            // not a pass.
            if (!anyZipFile)
            {
                WriteLog(_inputdata.LogFolder + "\\" + _logfil, "Kontrol af MD5-koder afsluttet. Ingen zip pakker fundet",true);
                return new StateObject(false, "Kontrol af MD5-koder afsluttet. Ingen zip pakker fundet.");
            }
            WriteLog(_inputdata.LogFolder + "\\" + _logfil, string.Format("Kontrol af MD5-koder afsluttet. {0} fejl fundet", errors.ToString(CultureInfo.InvariantCulture)),true);
            return errors == 0
                       ? new StateObject(true, "Kontrol af MD5-koder afsluttet. Ingen fejl fundet.")
                       : new StateObject(false, "Kontrol af MD5-koder afsluttet. Fejl fundet.");
        }
        /// <summary>
        /// Feeds the stream through MD5 in 4096-byte blocks, so large files are hashed without
        /// loading them whole. The result is returned as uppercase hex.
        /// </summary>
        private string GetMD5(Stream stream)
        {
            using (HashAlgorithm md5 = MD5.Create())
            {
                var buffer = new byte[4096];
                int count;

                do
                {
                    count = stream.Read(buffer, 0, buffer.Length);
                    if (count != 0)
                        md5.TransformBlock(buffer, 0, count, buffer, 0);
                } while (count != 0);

                // The loop ends only when a read returns 0, so the final block is always empty
                // here; it just completes the hash.
                md5.TransformFinalBlock(buffer, 0, count);

                // BitConverter gives pairs such as AB-CD; removing the dashes leaves 32 hex
                // characters for the 16-byte hash.
                return BitConverter.ToString(md5.Hash).Replace("-", "");
            }
        }
        private void WaitTilFinish(bool finish)
        {
            while (!finish)
            {
                Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// Rebuilds the source path by joining the drive root, without its trailing backslash, with
        /// the entry's full name. The check fails when there is not exactly one drive, when the
        /// source file is missing, or when the hashes differ, and each failure is logged.
        /// </summary>
        private bool CompareMd5(List<string> drives, FileSystemItem item, string md5Zipped)
        {
            var fil = new List<string>();
            foreach (var drive in drives)
            {
                // For example, drive C:\ and entry \data\in\a.txt give C:\data\in\a.txt.
                var source = drive.Substring(0, drive.Length - 1) + item.FullName;
                if (!fil.Contains(source)) fil.Add(source);
            }
            // With input folders on several drives, an entry cannot be tied to one source, so
            // every file fails the check and is logged.
            if (drives.Count != 1)
            {
                 WriteLog(_inputdata.LogFolder + "\\" + _logfil,item.FullName + " ikke fundet/fundet i flere inputmapper",true);
                return false;
            }
            var sourcefile = fil[0];
            if (!File.Exists(sourcefile))
            {
                WriteLog(_inputdata.LogFolder + "\\" +_logfil,sourcefile + " ikke fundet",true);
                return false;
            }
            // The source is opened read-only, with read sharing allowed, so other readers can
            // still open the file during the check.
            using (var sourceStream = File.Open(sourcefile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var md5Source = GetMD5(sourceStream);
                if (md5Source != md5Zipped)
                {
                    WriteLog(_inputdata.LogFolder + "\\" +_logfil, sourcefile + " " + md5Source + " " + md5Zipped,true);
                    return false;
                }
            }
            return true;
        }

        #endregion
        /// <summary>
        /// Starts from an unsplit archive using the configured temp folder. For a split method
        /// whose value is not zero, it turns spanning off and splits into parts of PSize MiB, named
        /// in the configured format. The compression level always comes from the input.
        /// </summary>
        private void SetDefaultProperties(ZipArchive archive, SplitningsMethod split)
        {
            archive.TempFolder = new DiskFolder(_inputdata.TempFolder);
            archive.SplitSize = 0;
            archive.ExtraHeaders = ExtraHeaders.None;
            archive.SplitNameFormat = SplitNameFormat.None;
            if (split != 0)
            {
                archive.AllowSpanning = false;
                // For example, PSize 50 gives parts of 52428800 bytes.
                archive.SplitSize = (1048576 * _inputdata.PSize);
                archive.SplitNameFormat = ConvertSplitNameFormatToXCeed(_inputdata.SplitFormat);
            }
            archive.DefaultCompressionLevel = ConvertCompressionToXCeed(_inputdata.Compression);
        }
        /// <summary>
        /// Maps each compression level of the input one-to-one to the library's level. Any other
        /// value throws.
        /// </summary>
        private static Xceed.Compression.CompressionLevel ConvertCompressionToXCeed(ObtaLin.CompressionLevel compression)
        {
            switch (compression)
            {
                case ObtaLin.CompressionLevel.None:
                    return Xceed.Compression.CompressionLevel.None;
                case ObtaLin.CompressionLevel.Normal:
                    return Xceed.Compression.CompressionLevel.Normal;
                case ObtaLin.CompressionLevel.Lowest:
                    return Xceed.Compression.CompressionLevel.Lowest;
                case ObtaLin.CompressionLevel.Highest:
                    return Xceed.Compression.CompressionLevel.Highest;
                default:
                    throw new ArgumentOutOfRangeException("compression");
            }
        }

        /// <summary>
        /// Maps each split naming format one-to-one to the library's format. Any other value
        /// throws.
        /// </summary>
        private static SplitNameFormat ConvertSplitNameFormatToXCeed(SplitNameformat format)
        {
            switch (format)
            {
                case SplitNameformat.WinZip:
                    return SplitNameFormat.WinZip;
                case SplitNameformat.XceedZipActiveX:
                    return SplitNameFormat.XceedZipActiveX;
                case SplitNameformat.PkZip:
                    return SplitNameFormat.PkZip;
                case SplitNameformat.None:
                    return SplitNameFormat.None;
                default:
                    throw new ArgumentOutOfRangeException("splitnameformat");    
            }
        }
        /// <summary>
        /// Opens, appends and closes the file on every call, in UTF-16 (Encoding.Unicode). The file
        /// is created on first use. With time set, each line starts with a yyyy-MM-dd HH:mm:ss
        /// timestamp and a semicolon.
        /// </summary>
        static void WriteLog(string logfile, string text, bool time)
        {
            var sw = new StreamWriter(logfile, true, System.Text.Encoding.Unicode);
            if (time)
                sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ";" + text);
            else sw.WriteLine(text);
            sw.Close();
        }
        #region statedom

        /// <summary>
        /// A missing log folder is created only when CreateFolders is set. A creation failure
        /// returns the exception message in the state text.
        /// </summary>
        private StateObject ValidateLogFolder(string folder)
        {
            if (!Directory.Exists(_inputdata.LogFolder))
                {
                    if (!_inputdata.CreateFolders) return new StateObject(false, "Logmappe findes ikke");
                    var res = CreateFolder(_inputdata.LogFolder);
                    if (!res.State) return new StateObject(false, res.StateText);
                }
                return new StateObject(true, "");
        }


        /// <summary>
        /// Checks the settings one function needs and returns at the first failure. When
        /// CreateFolders is set, it also creates a missing output folder for Zip and a missing temp
        /// folder for Zip and both unzip functions.
        /// </summary>
        private StateObject Validate(ObtaLinFunction function)
        {
            // Counting reads only the archives in the output folder, so neither input folders nor
            // a package name are needed.
            if (function == ObtaLinFunction.NumberofItems)
            {
                if (!Directory.Exists(_inputdata.OutputFolder))
                    return new StateObject(false, "Mappe med zippakker findes ikke");
            }

            else
            {
                if (_inputdata.InputFolders.Count == 0)
                    return new StateObject(false, "Inputmapper er ikke defineret");
                foreach (var folder in _inputdata.InputFolders)
                {
                    if (!Directory.Exists(folder))
                        return new StateObject(false, "Inputmappe " + folder + " findes ikke");
                }
                // Testing input only reads the input folders, so the remaining output, temp and
                // name checks do not apply.
                if (function == ObtaLinFunction.TestInput) return new StateObject(true, "");
                // Only Zip may create a missing output folder; for other functions, the missing
                // folder is reported later, when the operation itself opens it.
                if (!Directory.Exists(_inputdata.OutputFolder))
                {
                    if (function == ObtaLinFunction.Zip)
                    {
                        if (!_inputdata.CreateFolders) return new StateObject(false, "Outputmappe findes ikke");
                        var res = CreateFolder(_inputdata.OutputFolder);
                        if (!res.State) return new StateObject(false, res.StateText);
                    }
                }
                if (function == ObtaLinFunction.UnzipSingleFile || function == ObtaLinFunction.Unzip ||
                    function == ObtaLinFunction.Zip)
                {
                    if (!Directory.Exists(_inputdata.TempFolder))
                        {
                            if (!_inputdata.CreateFolders) return new StateObject(false, "Temp. mappe findes ikke");
                            var res = CreateFolder(_inputdata.TempFolder);
                            if (!res.State) return new StateObject(false, res.StateText);
                        }
                }

                // The paths are compared as plain strings, and both must differ from the output
                // folder.
                if (_inputdata.OutputFolder == _inputdata.TempFolder ||
                    _inputdata.OutputFolder == _inputdata.LogFolder)
                    return
                        new StateObject(false, "Outputmappe må ikke bruges som temp. mappe eller logmappe");
                // Every function except TestInput and NumberofItems selects or names archives by
                // PName, so it must be set.
                if (function == ObtaLinFunction.Zip || function == ObtaLinFunction.Unzip ||
                    function == ObtaLinFunction.UnzipSingleFile || function == ObtaLinFunction.CompareContents ||
                    function == ObtaLinFunction.Md5Check)
                {
                    if (_inputdata.PName == "")
                        return new StateObject(false, "Pakkenavn er ikke angivet.");
                }

                if (function == ObtaLinFunction.Zip)
                {
                    // Splitting and the limit-based strategies both size packages by PSize, so a
                    // value of zero is rejected for them.
                    if ((_inputdata.SplitMethod != SplitningsMethod.Ingen) && _inputdata.PSize == 0)
                        return new StateObject(false, "Pakkestørrelse er ikke angivet.");
                }
                if (function == ObtaLinFunction.Unzip || function == ObtaLinFunction.UnzipSingleFile)
                {
                    if (!Directory.Exists(_inputdata.InputFolders[0]))
                        return new StateObject(false, "Inputmappe findes ikke");
                    if (function == ObtaLinFunction.UnzipSingleFile)
                    {
                        // UnzipSingleFile looks up its entry by FileName, so the name must be
                        // given.
                        if (_inputdata.FileName == "")
                            return new StateObject(false, "Navn på filen, der skal udpakkes, er ikke angivet.");
                    }
                }
            }
            return new StateObject(true, "");
        }

        /// <summary>
        /// Turns any exception from creating the folder into a failed StateObject that holds the
        /// path and the message.
        /// </summary>
        private StateObject CreateFolder(string folder)
        {
            try
            {
                Directory.CreateDirectory(folder);
            }
            catch (Exception ex)
            {
                return new StateObject(false,"Mappe " + folder + " kunne ikke oprettes: " + ex.Message);
            }
            return new StateObject(true,"");
        }
        #endregion

    }
}
