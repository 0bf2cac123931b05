/*
 * Saves objects into PlayerPrefs as text written by SharpSerializer and reads them back by the
 * same key, casting the deserialized object to the requested type.
 */
using Polenter.Serialization;
using System.IO;
using System.Text;
using UnityEngine;

namespace Zaltavex.Util
{
    public static class PuppyPlayerPrefs
    {
        public static void Serialize(string name, object obj)
        {
            MemoryStream memoryStream = new MemoryStream();
            SharpSerializer formatter = new SharpSerializer();
            formatter.Serialize(obj, memoryStream);
            // Rewinds the stream after writing; otherwise the reader would start at the end and
            // store an empty string.
            memoryStream.Position = 0;
            StreamReader reader = new StreamReader(memoryStream);
            string serialized = reader.ReadToEnd();
            PlayerPrefs.SetString(name, serialized);
        }

        public static T Deserialize<T>(string name)
        {
            // The stored text is turned back into bytes as UTF-8 before deserializing.
            MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(PlayerPrefs.GetString(name)));

            SharpSerializer deformatter = new SharpSerializer();

            return (T)deformatter.Deserialize(memoryStream);
        }
    }
}
