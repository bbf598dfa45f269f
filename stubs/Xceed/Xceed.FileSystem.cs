// Stand-in for Xceed.FileSystem (part of the licensed Xceed Zip for .NET, not served): the
// file-system items, events and batch update that ObtaLin's XCeedPack calls, written from its
// callers. Items only name their paths; every call that would read, write or copy through the
// component checks the licence first, and the Licenser accepts no key, so that call throws a
// System.ComponentModel.LicenseException.
using System;
using System.ComponentModel;
using System.IO;
using Xceed.Zip;

namespace Xceed.FileSystem
{
    /// <summary>
    /// Holds the licence key set for the file-system component. No key is valid for this stand-in.
    /// </summary>
    public static class Licenser
    {
        public static string LicenseKey { get; set; }

        /// <summary>
        /// Refuses the licensed work of <paramref name="type"/>: the key set (if any) is not a valid
        /// licence, since this stand-in accepts none.
        /// </summary>
        internal static void Verify(Type type, string component, string key)
        {
            throw new LicenseException(type, null,
                (string.IsNullOrEmpty(key) ? "No licence key is set" : "The licence key '" + key + "' is not valid") +
                " for " + component + ": this stand-in accepts no key.");
        }
    }

    /// <summary>
    /// A file or folder, on disk or in an archive.
    /// </summary>
    public abstract class FileSystemItem
    {
        /// <summary>
        /// Full path of the item (inside an archive it starts with "\").
        /// </summary>
        public abstract string FullName { get; }

        public virtual string Name
        {
            get { return Path.GetFileName(FullName.TrimEnd('\\', Path.DirectorySeparatorChar)); }
        }

        public abstract AbstractFolder ParentFolder { get; }

        public FileAttributes Attributes
        {
            set { VerifyLicense(); }
        }

        /// <summary>
        /// Copies the item into <paramref name="destinationFolder"/>.
        /// </summary>
        public void CopyTo(FileSystemEvents events, object userData, AbstractFolder destinationFolder, bool replaceExistingFiles)
        {
            VerifyLicense();
        }

        /// <summary>
        /// Throws the licence refusal of the component this item belongs to.
        /// </summary>
        protected virtual void VerifyLicense()
        {
            Licenser.Verify(GetType(), "Xceed.FileSystem", Licenser.LicenseKey);
        }
    }

    public abstract class AbstractFile : FileSystemItem
    {
        public Stream OpenRead()
        {
            VerifyLicense();
            return null;
        }
    }

    public abstract class AbstractFolder : FileSystemItem
    {
        /// <summary>
        /// The file of that name in this folder (it need not exist yet).
        /// </summary>
        public abstract AbstractFile GetFile(string name);

        /// <summary>
        /// The folder of that relative path in this folder (it need not exist yet).
        /// </summary>
        public abstract AbstractFolder GetFolder(string name);

        public AbstractFolder[] GetFolders(bool recursive)
        {
            VerifyLicense();
            return null;
        }

        public AbstractFile[] GetFiles(bool recursive)
        {
            VerifyLicense();
            return null;
        }

        public FileSystemItem[] GetItems(bool recursive)
        {
            VerifyLicense();
            return null;
        }
    }

    public class DiskFile : AbstractFile
    {
        private readonly string path;

        public DiskFile(string path)
        {
            this.path = Path.GetFullPath(path);
        }

        public override string FullName
        {
            get { return path; }
        }

        public override AbstractFolder ParentFolder
        {
            get { return new DiskFolder(Path.GetDirectoryName(path)); }
        }
    }

    public class DiskFolder : AbstractFolder
    {
        private readonly string path;

        public DiskFolder(string path)
        {
            this.path = Path.GetFullPath(path);
        }

        public override string FullName
        {
            get { return path; }
        }

        public override AbstractFolder ParentFolder
        {
            get { return Path.GetDirectoryName(path) == null ? null : new DiskFolder(Path.GetDirectoryName(path)); }
        }

        public override AbstractFile GetFile(string name)
        {
            return new DiskFile(Path.Combine(path, name));
        }

        public override AbstractFolder GetFolder(string name)
        {
            return new DiskFolder(Path.Combine(path, name));
        }
    }

    /// <summary>
    /// Handlers a copy reports its progress and its item errors to.
    /// </summary>
    public class FileSystemEvents
    {
        public event EventHandler<ItemProgressionEventArgs> ItemProgression;
        public event EventHandler<ItemExceptionEventArgs> ItemException;
    }

    public class ItemProgressionEventArgs : EventArgs
    {
        /// <summary>
        /// Progress over all items of the operation.
        /// </summary>
        public ProgressionInfo AllItems { get; private set; }
    }

    public class ProgressionInfo
    {
        public int Percent { get; private set; }
    }

    /// <summary>
    /// What the operation does after an item error; a handler may change it.
    /// </summary>
    public enum ItemExceptionAction
    {
        Abort,
        Retry
    }

    public class ItemExceptionEventArgs : EventArgs
    {
        public Exception Exception { get; private set; }
        public FileSystemItem TargetItem { get; private set; }
        public ItemExceptionAction Action { get; set; }
    }

    /// <summary>
    /// The target item of a copy is read-only.
    /// </summary>
    public class ItemIsReadOnlyException : IOException
    {
    }

    /// <summary>
    /// Gathers the changes to an archive made while it lives and writes them when disposed. As no
    /// change can be made without a licence, there is never anything to write.
    /// </summary>
    public class AutoBatchUpdate : IDisposable
    {
        public AutoBatchUpdate(ZipArchive archive)
        {
        }

        public void Dispose()
        {
        }
    }
}
