/*
 * Turns an XML string into an object of type T with XmlSerializer; errors are not caught and reach
 * the caller.
 */
using System.IO;
using System.Xml.Serialization;

namespace App_EncryptUtility.PreDecryption.Tools
{
    public static class XmlHelper
    {
        public static T Deserialize<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
