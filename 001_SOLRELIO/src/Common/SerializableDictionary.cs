/*
 * Lets a generic dictionary round-trip through XmlSerializer by implementing IXmlSerializable.
 * WriteXml emits one item element per entry, each wrapping a key element and a value element.
 * Their contents are produced by XmlSerializer instances built for TKey and TValue, and ReadXml
 * consumes that same layout back into the dictionary. The two methods must stay in step, because
 * ReadXml expects exactly the item, key and value nesting and names that WriteXml writes. The
 * enclosing element is written by the caller's serializer and is named dictionary when this type
 * is the root.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using SOLRELIO.Util;
namespace SOLRELIO.Common
{
    /// <summary>
    /// Provides serialization support for <see cref="Dictionary{TKey,TValue}"/>
    /// which does not support serialization directly.
    /// </summary>
    /// 
    /// <typeparam name="TKey">The dictionary key type</typeparam>
    /// <typeparam name="TValue">The associated value type</typeparam>
    /// 
    /// <remarks>
    /// For the serialization to work, the key and value types must also be serializable
    /// as well.
    /// <para>
    /// Each entry is written as an item element holding a key element and a value element
    /// rather than serializing the wrapped <see cref="Dictionary{TKey,TValue}"/> itself.
    /// </para> 
    /// </remarks>
    [XmlRoot( "dictionary" )]
    public class SerializableDictionary<TKey,TValue> 
        : Dictionary<TKey,TValue>, IXmlSerializable
    {
        /// <summary>
        /// Initailizes a new instance of the <see cref="SerializableDictionary{TKey,TValue}"/> class.
        /// </summary>
        public SerializableDictionary()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableDictionary{TKey,TValue}"/> class with
        /// the specified <see cref="IDictionary{TKey,TValue}"/> instance.
        /// </summary>
        public SerializableDictionary( IDictionary<TKey,TValue> dictionary )
            : base( dictionary )
        {
        }

        /// <summary>
        /// This method is reserved and should not be used. When implementing the
        /// IXmlSerializable interface, you should return a null reference (Nothing in
        /// Visual Basic) from this method, and instead, if specifying a custom schema
        /// is required, apply the <see cref="XmlSchemaProviderAttribute"/> to the class.
        /// </summary>
        /// <returns>
        /// Always null.
        /// </returns>
        public XmlSchema GetSchema()
        {
            // Returning null leaves XmlSerializer to depend on ReadXml and WriteXml alone; no
            // schema is published for the item, key and value layout.
            return( null );
        }

        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> stream from which the
        /// SerializableDictionary is deserialized.
        /// </param>
        public void ReadXml( XmlReader reader )
        {
            Guard.ArgumentNotNull( reader, "reader" );

            // Both serializers are built once per call and reused for every entry; each reads its
            // key or value as a nested element inside the key or value wrapper.
            var keySerializer = new XmlSerializer( typeof( TKey ) );
            var valueSerializer = new XmlSerializer( typeof( TValue ) );

            // This must be captured before Read, because an empty element has no separate end tag.
            // For such an element the loop and the final ReadEndElement are skipped; running them
            // would consume the parent's end tag.
            bool wasEmpty = reader.IsEmptyElement;
        
            reader.Read();

            // NOTE: Since it doesn't make sense to have a dictionary entry without
            // any KeyValuePairs we jump out here to avoid the caller having to
            // track empty element reads on their own.
            if ( wasEmpty )
                return;

            // Each pass consumes exactly one item element, and the loop stops when the reader
            // reaches the wrapper's end tag.
            while ( reader.NodeType != XmlNodeType.EndElement )
            {
                reader.ReadStartElement( "item" );
                reader.ReadStartElement( "key" );
                var key = ( TKey ) keySerializer.Deserialize( reader );
                reader.ReadEndElement();
                reader.ReadStartElement( "value" );
                var value = ( TValue ) valueSerializer.Deserialize( reader );
                reader.ReadEndElement();

                // A key seen twice keeps its last value instead of throwing as Add would; for
                // example, two items with key 1 and values A then B leave 1 mapped to B.
                if ( this.ContainsKey( key ) )
                    this[ key ] = value;
                else
                    this.Add( key, value );

                // This closes the item element. MoveToContent then skips whitespace so the loop
                // test sees either the next item start tag or the wrapper's end tag.
                reader.ReadEndElement();
                reader.MoveToContent();
            }

            try
            {
                // This consumes the wrapper's end tag; a failure here is logged and swallowed, so
                // the entries already read stay in the dictionary.
                reader.ReadEndElement();
            }
            catch ( Exception ex )
            {
                Log.Error( "Exception occurred ::  Reading XML :" , ex );
            }
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">
        /// The <see cref="XmlWriter"/> stream to which the
        /// SerializableDictionary is serialized.
        /// </param>
        public void WriteXml( XmlWriter writer )
        {
            Guard.ArgumentNotNull( writer, "writer" );

            // NOTE: Be sure that the key and value types are serializable.
            XmlSerializer keySerializer = new XmlSerializer( typeof( TKey ) );
            XmlSerializer valueSerializer = new XmlSerializer( typeof( TValue ) );

            // Entries are written in the dictionary's enumeration order, and ReadXml accepts them
            // back in any order.
            foreach ( TKey key in this.Keys )
            {
                writer.WriteStartElement( "item" );

                writer.WriteStartElement( "key" );
                keySerializer.Serialize( writer, key );
                writer.WriteEndElement();

                writer.WriteStartElement( "value" );
                TValue value = this[ key ];
                valueSerializer.Serialize( writer, value );
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }
}
