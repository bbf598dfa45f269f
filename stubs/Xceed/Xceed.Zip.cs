// Stand-in for Xceed.Zip (part of the licensed Xceed Zip for .NET, not served): the archive and
// its entries as ObtaLin's XCeedPack calls them, written from its callers. Entries only name
// their paths inside the archive; reading or writing the archive checks the licence, and the
// Licenser accepts no key, so that call throws a System.ComponentModel.LicenseException.
using Xceed.FileSystem;

namespace Xceed.Zip
{
    /// <summary>
    /// Holds the licence key set for the zip component. No key is valid for this stand-in.
    /// </summary>
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }

    public enum ExtraHeaders
    {
        None
    }

    /// <summary>
    /// How the parts of a split archive are named.
    /// </summary>
    public enum SplitNameFormat
    {
        None,
        WinZip,
        XceedZipActiveX,
        PkZip
    }

    /// <summary>
    /// A zip file seen as a folder: its root is "\".
    /// </summary>
    public class ZipArchive : ZippedFolder
    {
        public ZipArchive(AbstractFile zipFile) : base(null, @"\")
        {
        }

        public AbstractFolder TempFolder { get; set; }
        public long SplitSize { get; set; }
        public ExtraHeaders ExtraHeaders { get; set; }
        public Xceed.Compression.CompressionLevel DefaultCompressionLevel { get; set; }
        public bool AllowSpanning { get; set; }
        public SplitNameFormat SplitNameFormat { get; set; }

        /// <summary>
        /// The entry of that path in the archive.
        /// </summary>
        public AbstractFile GetFile(FileSystemEvents events, object userData, string name)
        {
            return GetFile(name);
        }
    }

    public class ZippedFolder : AbstractFolder
    {
        private readonly ZipArchive archive;
        private readonly string path;

        internal ZippedFolder(ZipArchive archive, string path)
        {
            this.archive = archive ?? (ZipArchive)this;
            this.path = ZippedPath.Normalize(path, true);
        }

        public override string FullName
        {
            get { return path; }
        }

        public override AbstractFolder ParentFolder
        {
            get { return path == @"\" ? null : new ZippedFolder(archive, ZippedPath.Parent(path)); }
        }

        public override AbstractFile GetFile(string name)
        {
            return new ZippedFile(archive, path + name);
        }

        public override AbstractFolder GetFolder(string name)
        {
            return new ZippedFolder(archive, path + name);
        }

        protected override void VerifyLicense()
        {
            Xceed.FileSystem.Licenser.Verify(GetType(), "Xceed.Zip", Licenser.LicenseKey);
        }
    }

    public class ZippedFile : AbstractFile
    {
        private readonly ZipArchive archive;
        private readonly string path;

        internal ZippedFile(ZipArchive archive, string path)
        {
            this.archive = archive;
            this.path = ZippedPath.Normalize(path, false);
        }

        public override string FullName
        {
            get { return path; }
        }

        public override AbstractFolder ParentFolder
        {
            get { return new ZippedFolder(archive, ZippedPath.Parent(path)); }
        }

        protected override void VerifyLicense()
        {
            Xceed.FileSystem.Licenser.Verify(GetType(), "Xceed.Zip", Licenser.LicenseKey);
        }
    }

    /// <summary>
    /// Paths inside an archive: "\" separators, a leading "\", folders ending in "\".
    /// </summary>
    internal static class ZippedPath
    {
        internal static string Normalize(string path, bool folder)
        {
            path = "\\" + (path ?? "").Replace('/', '\\').Trim('\\');
            return folder && path != "\\" ? path + "\\" : path;
        }

        internal static string Parent(string path)
        {
            string trimmed = path.TrimEnd('\\');
            return trimmed.Substring(0, trimmed.LastIndexOf('\\') + 1);
        }
    }
}
