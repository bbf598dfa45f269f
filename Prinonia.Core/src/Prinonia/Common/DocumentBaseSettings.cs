using Telvevio.Common.Reflection;

namespace Prinonia.Common
{
    /// <summary>
    /// Settings shared by the document and the context documentation test groups. Active is the
    /// group's master switch and is on by default.
    /// </summary>
    public class DocumentBaseSettings
    {
        public DocumentBaseSettings()
        {
            Active = true;
        }

        [UILabels("Aktiv testgruppe", "", "Master Switch")]
        public bool Active { get; set; }

        [UILabels("Kompression")]
        public bool Compression { get; set; }

        [UILabels("Blanke dokumenter")]
        public bool Blank_All_Documents { get; set; }
    }
}
