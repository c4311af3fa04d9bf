using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Only the root entry of the collection is inspected here.
	/// </summary>
	public class XmlSerializer : SerializerBase
	{
		public XmlSerializer()
		{
		}
		public override void Serialize(Stream serializationStream, SerializationDataCollection dataCollection)
		{
			if(serializationStream == null)
			{
				throw new ArgumentNullException("serializationStream");
			}
			if(dataCollection == null)
			{
				throw new ArgumentNullException("dataCollection");
			}
			XmlDocument doc = new XmlDocument();
			// The first entry is taken as the root, so an empty collection throws.
			ComponentSerializationData rootData = dataCollection[0];

			XmlAttributes xmlAttrs = new XmlAttributes(rootData.Component.GetType());
			XmlElementAttribute elementAttrs;
			// The first XmlElement attribute on the root's type gives the element name. Without
			// one, "root" is used.
			if(xmlAttrs.XmlElements.Count > 0)
			{
				elementAttrs = xmlAttrs.XmlElements[0];
			}
			else
			{
				elementAttrs = new XmlElementAttribute("root", rootData.Component.GetType());
			}

			XmlElement rootNode = doc.CreateElement(elementAttrs.ElementName);

			foreach(SerializationEntry entry in rootData.SerializationInfo)
			{
				if(!entry.ObjectType.IsValueType && entry.ObjectType != typeof(string))
				{
					Convertion.CanConvert(entry.Value, typeof(string));
				}
			}
		}
	}
}
