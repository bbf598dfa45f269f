/*
 * Static helpers that build an XmlSerializer for the given type and deserialize from a file path
 * or an open XmlReader. They return object, for the caller to cast.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Telvevio.Common.Serialization
{
    public static class Serializer
    {
        public static object XMLDeserialize(string path, Type type)
        {
            // The using block closes the file when the call returns, even when deserialization
            // throws.
            using (var stream = File.OpenRead(path))
                return new XmlSerializer(type).Deserialize(stream);
        }

        public static object XMLDeserialize(XmlReader reader, Type type)
        {
            return new XmlSerializer(type).Deserialize(reader);
        }
    }
}
