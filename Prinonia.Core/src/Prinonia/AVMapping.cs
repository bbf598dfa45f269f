using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Prinonia
{
    /// <summary>
    /// Where an AV's media lie on this machine: the media folders "&lt;FullID&gt;.&lt;n&gt;" found
    /// directly under the chosen roots (drives or folders).
    /// </summary>
    [Serializable]
    public class AVMapping
    {
        private readonly Dictionary<int, string> _media = new Dictionary<int, string>();

        private AVMapping(AViD avid)
        {
            AVID = avid;
        }

        public AViD AVID { get; private set; }

        /// <summary>
        /// The media folders of the AV, in media number order.
        /// </summary>
        public IEnumerable<string> ActiveDrives
        {
            get { return _media.OrderBy(m => m.Key).Select(m => m.Value); }
        }

        /// <summary>
        /// Null when no media folder of the AV lies under any of the roots.
        /// </summary>
        public static AVMapping CreateMapping(AViD avid, List<string> drives)
        {
            var mapping = new AVMapping(avid);
            foreach (string root in drives)
            {
                if (!Directory.Exists(root))
                    continue;
                foreach (string folder in Directory.GetDirectories(root, avid.FullID + ".*"))
                {
                    int media;
                    if (int.TryParse(AViD.ExtractMediaNumber(folder), out media) && !mapping._media.ContainsKey(media))
                        mapping._media.Add(media, folder);
                }
            }
            return mapping._media.Count == 0 ? null : mapping;
        }

        /// <summary>
        /// The root that holds media folder number media, ending with a separator, so that
        /// GetLocalPath(1) + FullID + ".1" is the media folder.
        /// </summary>
        public string GetLocalPath(int media)
        {
            string root = Path.GetDirectoryName(_media[media]);
            return root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
        }
    
        /// <summary>
        /// The folder of a file inside its media folder, in the delivery's own form with "\"
        /// before each folder: "\Tables\table1" for ".../AVID.SA.18005.1/Tables/table1/table1.xml",
        /// and "" for a file in the media folder itself.
        /// </summary>
        public static string GetRelativePath(string fullName)
        {
            var folders = Path.GetDirectoryName(fullName).Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            int media = Array.FindLastIndex(folders, f => Regex.IsMatch(f, @"^AVID\.[^.]+\.\d+\.\d+$", RegexOptions.IgnoreCase));
            return string.Concat(folders.Skip(media + 1).Select(f => "\\" + f));
        }
    }
}
