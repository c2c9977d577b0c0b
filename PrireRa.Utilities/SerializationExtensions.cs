/*
 * String conversion helpers: XML in both directions through XmlSerializer, JSON out through
 * Newtonsoft.Json, and hex byte text back to bytes. Null values serialize to an empty string,
 * while empty XML input is rejected with an exception.
 */
using System;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace PrireRa.Utilities
{
    public static class SerializationExtensions
    {
        public static string SerializeToXml<T>(this T value)
        {
            // Serialize unless null
            if(value == null)
                return string.Empty;

            try
            {
                var xsSubmit = new XmlSerializer(typeof(T));
                var sww = new StringWriter();
                using XmlWriter writer = XmlWriter.Create(sww);
                xsSubmit.Serialize(writer, value);                
                return sww.ToString();
            }
            catch (Exception e)
            {
                // Any serializer failure is rethrown as a plain Exception with the original kept
                // as InnerException.
                throw new Exception("An error occurred", e);
            }
        }

        /// <summary>
        /// Null gives an empty string rather than the JSON text "null".
        /// </summary>
        public static string SerializeToJson<T>(this T value)
        {
            // Serialize unless null
            return value == null ? string.Empty : JsonConvert.SerializeObject(value);
        }

        public static T DeserializeFromXml<T>(string xml)
        {
            if(string.IsNullOrEmpty(xml))
                throw new NotSupportedException("ERROR: input string cannot be null.");

            try
            {
                var xmldoc = new XmlSerializer(typeof(T));
                using XmlReader reader = XmlReader.Create(new StringReader(xml));
                return (T)xmldoc.Deserialize(reader);
            }
            catch (Exception e)
            {
                throw new Exception("An error occurred", e);
            }
        }

        public static byte[] BitConverterToStringReverseToBytes(this string input, char separator = '-')
        {
            if (string.IsNullOrEmpty(input))
            {
                // Null or empty input gives null, not an empty array.
                return null;
            }
            // Reverses BitConverter.ToString output: "0A-FF-10" gives bytes 10, 255, 16; the
            // unchecked byte cast truncates larger parts, so "1FF" becomes 255, and non-hex parts
            // throw FormatException.
            return input.Split(separator).Select(t => (byte) int.Parse(t, NumberStyles.HexNumber)).ToArray();
        }
        
    }
}
