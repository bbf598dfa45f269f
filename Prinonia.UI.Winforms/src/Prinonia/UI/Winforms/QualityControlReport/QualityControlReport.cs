using System.Collections.Generic;

namespace Prinonia.UI.Winforms.QualityControlReport
{
    /// <summary>
    /// The quality-control report QualityControlPresentation shows: general facts of the AV and
    /// its automatic test, and the findings (errors and hints), each keyed by where it was found.
    /// </summary>
    public class QualityControlReport
    {
        public GenerelInfo GenerelInfo { get; set; } = new GenerelInfo();

        public Findings Findings { get; set; } = new Findings();
    }

    public class GenerelInfo
    {
        public Count ContentsDocuments { get; set; } = new Count();
        public Count Documents { get; set; } = new Count();
        public Count Tables { get; set; } = new Count();
        public string AvidSize { get; set; }
        public string Purpose { get; set; }
        public string Name { get; set; }
        public string AutoTestStart { get; set; }
        public string AutoTestEnd { get; set; }
        public string AutoTestDuration { get; set; }

        /// <summary>
        /// Number of the executive order the AV is delivered under (128 or 1007); 0 when unknown.
        /// </summary>
        public int Format { get; set; }

        public string GetFormatAsText()
        {
            return Format == 0 ? string.Empty : "Bekendtgørelse nr. " + Format;
        }
    }

    /// <summary>
    /// Counts of one kind of content, as text: numbers of items and, for tables, of columns.
    /// </summary>
    public class Count
    {
        public string numbers { get; set; }
        public string columns { get; set; }
    }

    public class Findings
    {
        public IDictionary<string, string> Errors { get; set; } = new Dictionary<string, string>();
        public IDictionary<string, string> Warnings { get; set; } = new Dictionary<string, string>();
    }
}
