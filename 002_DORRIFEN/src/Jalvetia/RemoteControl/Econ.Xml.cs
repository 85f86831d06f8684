namespace Jalvetia.RemoteControl
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    public class Xml
    {
        /// <summary>
        /// Reads and deserializes an XML file
        /// </summary>
        /// <param name="fileName">The absolute path to the file</param>
        /// <param name="type">The object type that will be used to deserialize</param>
        public static object Read(string fileName, Type type)
        {
            using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                try
                {
                    var serializer = new XmlSerializer(type);
                    // DTD processing is prohibited and no resolver is set, so entity declarations
                    // and external references are not loaded.
                    var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (var reader = XmlReader.Create(fileStream, settings))
                        return serializer.Deserialize(reader);
                }
                catch (Exception e)
                {
                    // Every read or parse failure is wrapped with the file name; the original
                    // error is kept as the inner exception.
                    throw new Exception("Couldn't read configuration '" + fileName + "'", e);
                }
            }
        }

        /// <summary>
        /// Serializes and writes an object to an XML file
        /// </summary>
        /// <param name="fileName">The absolute path to the file</param>
        /// <param name="obj">The object to serialize</param>
        public static void Write(string fileName, object obj)
        {
            var x = new XmlSerializer(obj.GetType());
            using (TextWriter tw = new StreamWriter(new FileStream(fileName, FileMode.Create)))
            {
                var ns = new XmlSerializerNamespaces();
                // The empty prefix mapping stops the serializer from writing xsi and xsd namespace
                // declarations on the root.
                ns.Add("", "");

                x.Serialize(tw, obj, ns);
            }
        }

        /// <summary>
        /// Serializes object to XML string
        /// </summary>
        /// <param name="obj">Object to be serialized</param>
        public static string WriteToString(object obj)
        {
            // Same output as Write, but to a string; a StringWriter makes the XML declaration say
            // UTF-16.
            var x = new XmlSerializer(obj.GetType());
            string textWriter;
            using (var sw = new StringWriter())
            {
                var ns = new XmlSerializerNamespaces();
                ns.Add("", "");

                x.Serialize(sw, obj, ns);

                textWriter = sw.ToString();
            }

            return textWriter;
        }
    }
}
