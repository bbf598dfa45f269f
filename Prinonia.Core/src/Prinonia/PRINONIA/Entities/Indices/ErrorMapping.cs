/*
 * Links an error text to an event type id for one action; XML serialization skips Id and the
 * Action back-reference, so only Error and EventTypeID are written.
 */
using Prinonia.PRINONIA.Common;
using System.Xml.Serialization;

namespace Prinonia.PRINONIA.Entities.Indices
{
    public class ErrorMapping
    {
        [XmlIgnore]
        public virtual int Id { get; set; }
        [XmlIgnore]
        public virtual PRINONIA.Common.BaseAction Action { get; set; }
        public virtual string Error { get; set; }
        public virtual string EventTypeID { get; set; }
    }
}
