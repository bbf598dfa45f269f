using System;
using System.IO;
using System.Linq;

namespace Telvevio.Common.IO
{
    public static class DirectoryInfoExtensions
    {
        /// <summary>
        /// Führt die Aktion für alle enthaltenen Dateien und Verzeichnisse rekursiv aus
        /// </summary>
        /// <param name="dir">
        /// Das Verzeichnis
        /// </param>
        /// <param name="action">
        /// Die Aktion, die für jeden Eintrag ausgeführt wird
        /// </param>
        public static void ForEachFileSystemInfo(this DirectoryInfo dir, Action<FileSystemInfo> action)
        {
            // The action for a directory runs before the entries inside it are visited. Because
            // the listing goes through AsParallel, the order of entries within one directory is
            // not guaranteed. The action itself runs on the thread executing this loop.
            foreach (var fi in dir.EnumerateFileSystemInfos().AsParallel())
            {
                action(fi);

                if (fi is DirectoryInfo)
                    ForEachFileSystemInfo(fi as DirectoryInfo, action);
            }
        }

        /// <summary>
        /// Sammelt alle enthaltenen Dateien und Verzeichnisse und kann über IEnumerable abgefragt und gefiltert werden
        /// </summary>
        /// <param name="dir">
        /// Das Verzeichnis
        /// </param>
        /// <returns>
        /// Liste mit allen Files
        /// </returns>
        public static System.Collections.Generic.IEnumerable<FileSystemInfo> EnumerateFileSystemInfosRecursively(this DirectoryInfo dir)
        {
            // Entries from PLINQ may come back in any order within one directory.
            foreach (var fi in dir.EnumerateFileSystemInfos().AsParallel())
            {
                // The contents of a subdirectory are yielded before the subdirectory itself, so a
                // directory always follows everything below it.
                if (fi is DirectoryInfo)
                    foreach (var s in EnumerateFileSystemInfosRecursively(fi as DirectoryInfo))
                        yield return s;

                yield return fi;
            }
        }
    }
}
