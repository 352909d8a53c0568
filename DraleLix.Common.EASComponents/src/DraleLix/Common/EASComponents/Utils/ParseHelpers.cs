/*
 * Deserializes XML text or files into a given type with XmlSerializer, and reads text files,
 * turning any read failure into an empty string.
 */
namespace DraleLix.Common.EASComponents.Utils;

using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public static class ParseHelpers
{
    public static T ParseXmlString<T>(string xmlString) where T : class
    {
        using (var stringReader = new StringReader(xmlString))
        {
            // Document conformance requires a single root element; malformed XML or a root that
            // does not match T makes Deserialize throw InvalidOperationException.
            XmlReader reader = XmlReader.Create(stringReader, new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Document });
            return new XmlSerializer(typeof(T)).Deserialize(reader) as T;
        }
    }

    public static T ParseXmlFile<T>(string filePath) where T : class
    {
        // FileMode.Open throws if the file does not exist, and the stream is closed once
        // deserialization returns.
        using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
        {
            return ParseXml<T>(fileStream);
        }
    }

    private static T ParseXml<T>(Stream fsSource) where T : class
    {
        XmlReader reader = XmlReader.Create(fsSource, new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Document });

        var serializer = new XmlSerializer(typeof(T));

        return serializer.Deserialize(reader) as T;
    }

    public static string ReadAllText(string path)
    {
        try
        {
            MMCDebugLogger.Debug("Read text file " + path);
            return File.ReadAllText(path);
        }
        catch (Exception e)
        {
            MMCDebugLogger.Debug("Cannot read text file " + path + " - " + e.Message);
            // Every exception is caught and logged, so an unreadable file and an empty file both
            // come back as an empty string.
            return string.Empty;
        }
    }
}
