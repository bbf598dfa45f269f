using System.Collections.Generic;
using System.Text;

namespace ObtaLin
{
    /// <summary>
    /// What XCeedPack works on: the input folders, where packages, temporary files and logs go,
    /// and how the packages are cut, compressed and named.
    /// </summary>
    public class Inputdata
    {
        /// <param name="inputFolders">Folders whose contents are packed (or, for unzip, the folder holding the packages).</param>
        /// <param name="outputFolder">Folder the packages are written to (or unpacked to).</param>
        /// <param name="pName">Package name; logical packages are named PName-1.zip, PName-2.zip, …</param>
        /// <param name="tempFolder">Folder for temporary files while packing.</param>
        /// <param name="logFolder">Folder for the log and the receipt file.</param>
        /// <param name="pSize">Largest package (or split part) in MiB.</param>
        /// <param name="splitMethod">How the input is divided into packages.</param>
        /// <param name="compression">Compression level of the packages.</param>
        /// <param name="listSize">Largest summed length of the full paths in one package, in thousands of characters; 0 or less means no limit.</param>
        /// <param name="itemsCount">Most entries in one package, in thousands; 0 or less means no limit.</param>
        /// <param name="fileName">Path inside the package of the single file to unpack.</param>
        /// <param name="writeKvitLog">Write each packed entry to the receipt file as "package;path".</param>
        /// <param name="stopIfMd5Error">End the MD5 check at the first mismatch.</param>
        /// <param name="createFolders">Create missing log, output and temp folders.</param>
        /// <param name="splitFormat">How the parts of a split package are numbered.</param>
        public Inputdata(List<string> inputFolders, string outputFolder, string pName, string tempFolder, string logFolder,
            int pSize, SplitningsMethod splitMethod, CompressionLevel compression, int listSize, int itemsCount,
            string fileName, bool writeKvitLog, bool stopIfMd5Error, bool createFolders, SplitNameformat splitFormat)
        {
            InputFolders = inputFolders;
            OutputFolder = outputFolder;
            PName = pName;
            TempFolder = tempFolder;
            LogFolder = logFolder;
            PSize = pSize;
            SplitMethod = splitMethod;
            Compression = compression;
            ListSize = listSize;
            ItemsCount = itemsCount;
            FileName = fileName;
            WriteKvitLog = writeKvitLog;
            StopIfMd5Error = stopIfMd5Error;
            CreateFolders = createFolders;
            SplitFormat = splitFormat;
        }

        public List<string> InputFolders { get; private set; }
        public string OutputFolder { get; private set; }
        public string PName { get; private set; }
        public string TempFolder { get; private set; }
        public string LogFolder { get; private set; }
        public int PSize { get; private set; }
        public SplitningsMethod SplitMethod { get; private set; }
        public CompressionLevel Compression { get; private set; }
        public int ListSize { get; private set; }
        public int ItemsCount { get; private set; }
        public string FileName { get; private set; }
        public bool WriteKvitLog { get; private set; }
        public bool StopIfMd5Error { get; private set; }
        public bool CreateFolders { get; private set; }
        public SplitNameformat SplitFormat { get; private set; }

        /// <summary>
        /// The parameters one per line, as they head each run in the log.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Inputmapper: " + string.Join(";", InputFolders));
            sb.AppendLine("Outputmappe: " + OutputFolder);
            sb.AppendLine("Pakkenavn: " + PName);
            sb.AppendLine("Temp. mappe: " + TempFolder);
            sb.AppendLine("Logmappe: " + LogFolder);
            sb.AppendLine("Pakkestørrelse (MB): " + PSize);
            sb.AppendLine("Opsplitning: " + SplitMethod);
            sb.AppendLine("Komprimering: " + Compression);
            sb.AppendLine("Listelængde (tusinder): " + ListSize);
            sb.AppendLine("Antal elementer (tusinder): " + ItemsCount);
            sb.AppendLine("Filnavn: " + FileName);
            sb.AppendLine("Kvitteringslog: " + WriteKvitLog);
            sb.AppendLine("Stop ved MD5-fejl: " + StopIfMd5Error);
            sb.AppendLine("Opret mapper: " + CreateFolders);
            sb.Append("Navneformat for dele: " + SplitFormat);
            return sb.ToString();
        }
    }
}
