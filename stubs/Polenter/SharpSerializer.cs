// Stand-in for Polenter's Polenter.Serialization.SharpSerializer (library not available here).
// Writes an object graph as XML that keeps each value's type name, and reads it back.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Polenter.Serialization
{
    public class SharpSerializer
    {
        public SharpSerializer()
        {
        }

        // The binary form is never used by the project; both forms write XML.
        public SharpSerializer(bool binarySerialization)
        {
        }

        public void Serialize(object data, Stream stream)
        {
            var settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            settings.OmitXmlDeclaration = true;
            settings.NewLineHandling = NewLineHandling.Entitize;
            settings.CloseOutput = false;
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                Write(writer, null, data);
            }
        }

        public object Deserialize(Stream stream)
        {
            var document = new XmlDocument();
            document.PreserveWhitespace = true;
            document.Load(stream);
            return Read(document.DocumentElement);
        }

        private static bool IsSimple(Type type)
        {
            // DateTime, TimeSpan and Guid count as objects here, unlike in the library, which
            // writes them as simple values. They have no public property that is both read and
            // written, so they come back as their default value.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal);
        }

        private static void Write(XmlWriter writer, string name, object value)
        {
            Type type = value == null ? null : value.GetType();
            string kind = type == null ? "null" : IsSimple(type) ? "value" : type.IsArray ? "array"
                : value is IDictionary ? "dictionary" : value is IList ? "list" : "object";
            // Elements are named null, value, array, dictionary, list or object, which are not the
            // element names of the library's own XML. So XML written by one is not read by the
            // other.
            writer.WriteStartElement(kind);
            if (name != null)
            {
                writer.WriteAttributeString("name", name);
            }
            if (type != null)
            {
                writer.WriteAttributeString("type", TypeName(type));
            }
            if (kind == "value")
            {
                writer.WriteString(type.IsEnum ? value.ToString() : Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (kind == "dictionary")
            {
                // Keys and values alternate.
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    Write(writer, null, entry.Key);
                    Write(writer, null, entry.Value);
                }
            }
            else if (kind == "object")
            {
                foreach (PropertyInfo property in Properties(type))
                {
                    Write(writer, property.Name, property.GetValue(value, null));
                }
            }
            else if (kind != "null")
            {
                foreach (object item in (IList)value)
                {
                    Write(writer, null, item);
                }
            }
            writer.WriteEndElement();
        }

        private static object Read(XmlElement element)
        {
            if (element.Name == "null")
            {
                return null;
            }
            Type type = FindType(element.GetAttribute("type"));
            XmlElement[] children = element.ChildNodes.OfType<XmlElement>().ToArray();
            switch (element.Name)
            {
                case "value":
                    if (type.IsEnum)
                    {
                        return Enum.Parse(type, element.InnerText);
                    }
                    return Convert.ChangeType(element.InnerText, type, CultureInfo.InvariantCulture);
                case "array":
                    Array array = Array.CreateInstance(type.GetElementType(), children.Length);
                    for (int i = 0; i < children.Length; i++)
                    {
                        array.SetValue(Read(children[i]), i);
                    }
                    return array;
                case "dictionary":
                    var dictionary = (IDictionary)Activator.CreateInstance(type);
                    for (int i = 0; i + 1 < children.Length; i += 2)
                    {
                        dictionary[Read(children[i])] = Read(children[i + 1]);
                    }
                    return dictionary;
                case "list":
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (XmlElement child in children)
                    {
                        list.Add(Read(child));
                    }
                    return list;
                default:
                    object result = Activator.CreateInstance(type);
                    foreach (XmlElement child in children)
                    {
                        PropertyInfo property = type.GetProperty(child.GetAttribute("name"));
                        if (property != null && property.GetSetMethod() != null)
                        {
                            property.SetValue(result, Read(child), null);
                        }
                    }
                    return result;
            }
        }

        // Public properties that can be both read and written, without index parameters.
        private static PropertyInfo[] Properties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
                .ToArray();
        }

        // Assembly-qualified name without version, e.g. "System.Int32, System.Private.CoreLib".
        private static string TypeName(Type type)
        {
            string name = type.FullName;
            if (type.IsGenericType)
            {
                name = type.GetGenericTypeDefinition().FullName + "["
                    + string.Join(",", type.GetGenericArguments().Select(a => "[" + TypeName(a) + "]")) + "]";
            }
            return name + ", " + type.Assembly.GetName().Name;
        }

        // Resolves an assembly-qualified name against the assemblies already loaded, then by loading.
        private static Type FindType(string name)
        {
            return Type.GetType(name, assemblyName => AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(a => a.GetName().Name == assemblyName.Name) ?? Assembly.Load(assemblyName), null, true);
        }
    }
}
