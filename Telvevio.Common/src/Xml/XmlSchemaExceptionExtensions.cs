using System.Reflection;
using System.Xml;
using System.Xml.Schema;

namespace Telvevio.Common.Xml
{
    public static class XmlSchemaExceptionExtensions
    {
        /// <summary>
        /// The framework's resource name of the error, for example "Sch_InvalidElementContent"
        /// (under Mono the message template of that resource); empty when the runtime keeps
        /// neither.
        /// </summary>
        public static string GetErrorCode(this XmlSchemaException exception)
        {
            var field = typeof(XmlSchemaException).GetField("res", BindingFlags.NonPublic | BindingFlags.Instance)
                        ?? typeof(XmlException).GetField("res", BindingFlags.NonPublic | BindingFlags.Instance);
            return field == null ? string.Empty : (field.GetValue(exception) as string ?? string.Empty);
        }
    }
}
