/*
 * A Dictionary that XmlSerializer can read and write through IXmlSerializable. Each pair becomes
 * an item element that holds a key element and a value element, and their contents are written by
 * separate XmlSerializers for TKey and TValue. WriteXml emits only the items, because the
 * serializer writes the wrapping element itself; ReadXml consumes that wrapper as well, so a
 * written dictionary reads back with the same pairs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TaldeDex {
	[Serializable]
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable {
		public SerializableDictionary() { }

		protected SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public XmlSchema GetSchema() { return null; }

		public void ReadXml(XmlReader reader) {
			var keySer = new XmlSerializer(typeof(TKey));
			var valueSer = new XmlSerializer(typeof(TValue));
			// IsEmptyElement has to be read before Read moves past the start tag, because an empty
			// wrapper like <d/> has no end tag to consume and the method must return at once.
			bool empty = reader.IsEmptyElement;
			reader.Read();
			if (empty) return;
			while (reader.MoveToContent() != XmlNodeType.EndElement) {
				reader.ReadStartElement("item");
				reader.ReadStartElement("key");
				TKey key = (TKey)keySer.Deserialize(reader);
				reader.ReadEndElement();
				reader.ReadStartElement("value");
				TValue value = (TValue)valueSer.Deserialize(reader);
				reader.ReadEndElement();
				reader.ReadEndElement();
				// The indexer, unlike Add, lets a later duplicate key overwrite the earlier value
				// instead of throwing; entries already in the dictionary are kept, not cleared.
				this[key] = value;
			}
			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer) {
			var keySer = new XmlSerializer(typeof(TKey));
			var valueSer = new XmlSerializer(typeof(TValue));
			foreach (KeyValuePair<TKey, TValue> kv in this) {
				writer.WriteStartElement("item");
				writer.WriteStartElement("key");
				keySer.Serialize(writer, kv.Key);
				writer.WriteEndElement();
				writer.WriteStartElement("value");
				valueSer.Serialize(writer, kv.Value);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
	}
}
