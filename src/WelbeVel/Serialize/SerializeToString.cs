using System;
using System.IO;
using System.Xml.Serialization;

namespace WelbeVel.Serialize
{
    /// <summary>
    /// XML text of saved objects, for storing them in PlayerPrefs strings.
    /// </summary>
    public static class SerializeToString
    {
        public static string XmlSerializeToString<T>(T obj)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
                return writer.ToString();
            }
        }

        /// <summary>
        /// default(T) for an empty or unreadable string, so callers can make fresh data instead.
        /// </summary>
        public static T XmlDeserializeFromString<T>(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return default(T);
            }
            try
            {
                using (StringReader reader = new StringReader(s))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                }
            }
            catch (InvalidOperationException)
            {
                return default(T);
            }
        }
    }
}
