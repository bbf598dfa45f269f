using System;
using System.IO;

namespace Prinonia
{
    /// <summary>
    /// Identity of an archive version, for example "AVID.SA.18005". Its media lie in folders named
    /// FullID plus a media number, for example "AVID.SA.18005.1".
    /// </summary>
    [Serializable]
    public class AViD
    {
        public AViD(string id)
        {
            FullID = id;
        }

        public string FullID { get; private set; }

        /// <summary>
        /// The media number of a media folder name: the text after its last dot, so
        /// "AVID.SA.18005.2" gives "2".
        /// </summary>
        public static string ExtractMediaNumber(string folder)
        {
            string name = Path.GetFileName(folder.TrimEnd('\\', '/'));
            return name.Substring(name.LastIndexOf('.') + 1);
        }
    }
}
