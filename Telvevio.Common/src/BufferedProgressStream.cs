using System.IO;

namespace Telvevio.Common
{
    /// <summary>
    /// A buffered read stream over one file that knows the file, so readers can say which file an
    /// event is about and how far they have come (Position of Length).
    /// </summary>
    public class BufferedProgressStream : FileStream
    {
        public BufferedProgressStream(FileInfo file)
            : base(file.FullName, FileMode.Open, FileAccess.Read, FileShare.Read, 65536)
        {
            FileInfo = file;
        }

        public FileInfo FileInfo { get; private set; }
    }
}
