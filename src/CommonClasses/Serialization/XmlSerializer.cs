using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Special.CommonClasses.Serialization.XmlSerialization;

namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Writes the collected object graph as the XML document that XmlDocumentGenerator makes.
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
			// The collected data goes through the XmlSerialization classes: ComponentInfos, then the
			// document that XmlDocumentDeserializer reads back.
			ComponentInfoCollection componentInfos = new ComponentInfoCollection();
			new ComponentInfoCollector().ConvertToComponentInfos(dataCollection, componentInfos);
			XmlDocument doc = new XmlDocumentGenerator().GenerateXml(new ObjectGraphInfo(componentInfos, null));
			doc.Save(serializationStream);
		}
	}
}
