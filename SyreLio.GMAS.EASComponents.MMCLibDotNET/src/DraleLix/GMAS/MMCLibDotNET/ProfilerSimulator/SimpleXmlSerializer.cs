/*
 * Converts objects to and from XML strings with XmlSerializer, using Encoding.Default in both
 * directions so the two methods match. Any exception is swallowed: serializing returns
 * string.Empty and deserializing returns null.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace DraleLix.GMAS.MMCLibDotNET.ProfilerSimulator
{
	public static class SimpleXmlSerializer<T> where T : class
	{
		public static string SerializeToString (T obj)
		{
			try
			{
				var xml = new MemoryStream ();
				XmlTextWriter xtw = new XmlTextWriter (xml, Encoding.Default);
				// The runtime type of obj is used, so a derived instance is written with its own
				// members; a null obj throws here and yields string.Empty.
				var serializer = new XmlSerializer (obj.GetType ());
				serializer.Serialize (xtw, obj);
				var serializedCmd = Encoding.Default.GetString (xml.ToArray ());
				xml.Close ();

				return serializedCmd;
			}
			catch
			{
				//do nothing, ignore it
			}
			return string.Empty;
		}

		public static T DeserializeFromString (string xmlBody)
		{
			try
			{
				var xml = new MemoryStream (Encoding.Default.GetBytes (xmlBody));
				// Reads into T only; an XML body written for another type fails and yields null.
				var serializer = new XmlSerializer (typeof (T));
				var retObj = (T)serializer.Deserialize (xml);
				xml.Close ();

				return retObj;
			}
			catch
			{
				//do nothing, ignore it
			}
			return null;
		}
	}
}
