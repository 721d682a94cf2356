/*
 * Models a device's network identity as a string-keyed property bag. Each typed property reads and
 * writes one fixed key, converting integers, booleans and Guids to and from text. Every new
 * instance is stamped with the local host name and a fresh Guid. Split builds an identity from a
 * semicolon-separated name=value string, and the static ToString writes the same format back, so
 * the two round-trip. Text composes a one-line label from address, tag, type code and model, and
 * DeviceIdentifierList is a plain list of these identities.
 */
using SOLRELIO.Util;
using System;
using System.Text;
using System.Net;
using System.Collections.Generic;
namespace SOLRELIO.Common
{


    /// <summary>
    /// This class represents a persistable, serializable version of a named property
    /// collection that represents network identity characteristics for a device.
    /// </summary>
    [Serializable]
    public class DeviceIdentity : NamedProperties
    {
        /// <summary>
        /// Creates an instance from a connection string of name and value pairs.
        /// </summary>
        /// <param name="connectionString">
        /// A string containing MRU data (ProtocolName=HART;Address=22;VendorId=55).
        /// </param>
        /// <returns>
        /// An instance containing the hosting device's MRU information,
        /// suitable to be used to create a list as part of a connection data
        /// entry model.
        /// </returns>
        public static DeviceIdentity Split( string connectionString)
        {
            Guard.StringNotNullOrEmpty( connectionString, "connectionString" );

            // Trailing or empty segments are harmless: "A=1;B=2;" splits into "A=1", "B=2" and "",
            // and the empty segment is skipped below because it has no '='.
            var keyvalues = connectionString.Split( new[] { ';' });
            // The constructor stamps HOST and UID first, so a connection string carrying either
            // key replaces those stamped values.
            var mruData = new DeviceIdentity();
            foreach ( var keyValue in keyvalues )
            {
                // Everything after the first '=' is stored. "Address=22" stores
                // Address as "22", a segment with no '=' is dropped, and "K=a=b" stores K as "a=b".
                var pair = keyValue.Split( new[] { '=' }, 2 );
                if ( pair != null && pair.Length > 1 )
                    mruData[ pair[ 0 ] ] = pair[ 1 ];
            }

            return ( mruData );
        }

        /// <summary>
        /// Initializes a new instance of the DeviceIdentity class.
        /// </summary>
        public DeviceIdentity()
        {
            this.Initialize();
        }

        /// <summary>
        /// Carry out any initialization that is common to all constructors.
        /// </summary>
        private void Initialize()
        {
            // Every new identity gets its own UID, so two identities built from identical data
            // still differ in UID.
            this.HostName = Dns.GetHostName();
            this.UID = Guid.NewGuid();
        }

        /// <summary>
        /// Initializes a new instance of the DeviceIdentity class using the
        /// specified dictionary.
        /// </summary>
        /// <param name="dictionary">
        /// A dictionary containing a set of name and value pairs representing the properties
        /// associated with a device.
        /// </param>
        public DeviceIdentity( IDictionary<string,string> dictionary )
            :base( dictionary )
        {
            // This runs after base(dictionary) has copied the pairs, so any HOST or UID in the
            // source dictionary is overwritten with this machine's name and a new Guid.
            this.Initialize();
        }

        /// <summary>
        /// Gets or sets the UID value.
        /// </summary>
        public Guid UID
        {
            // Text that is empty or cannot be parsed as a Guid yields Guid.Empty rather than an
            // exception, through GetValueAsGuid.
            get { return( GetValueAsGuid( "UID" ) ); }
            set { this[ "UID" ] = value.ToString(); }
        }
        /// <summary>
        /// Gets or sets the device id.
        /// </summary>
        public string DeviceID
        {
            get { return( GetFailSafeString( "DeviceID" )  ); }
            set { this[ "DeviceID" ] = value; }
        }

        /// <summary>
        /// Gets or sets the port value.
        /// </summary>
        public string Port
        {
            get { return( GetFailSafeString( "PORT" ) ); }
            set { this[ "PORT" ] = value; }
        }

        /// <summary>
        /// Gets or sets the host value.
        /// </summary>
        public string HostName
        {
            get { return( GetValueAsString( "HOST" ) ); }
            set { this[ "HOST" ] = value; }
        }


        /// <summary>
        /// Gets or sets the vendor code
        /// </summary>
        public int VendorCode
        {
            get { return( GetValueAsInteger( "VENDOR" ) ); }
            // Integer properties are stored as decimal text, so VendorCode = 55 writes "55", and
            // the getter converts it back with Convert.ToInt32.
            set { this[ "VENDOR" ] = Convert.ToString( value ); }
        }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        public string DisplayName
        {
            get { return( GetValueAsString( "DisplayName" ) ); }
            set { this[ "DisplayName" ] = value; }
        }

        /// <summary>
        /// Gets or sets the device name. this is the value returned in the get device configuration
        /// response.
        /// </summary>
        public string DeviceName
        {
            get { return( GetFailSafeString( "DEVICE_NAME" ) ); }
            set { this[ "DEVICE_NAME" ] = value; }
        }

        /// <summary>
        /// Gets or sets the vendor name. this is the value returned in the get device configuration
        /// response.
        /// </summary>
        public string VendorName
        {
            get { return( GetValueAsString( "VENDOR_NAME" ) ); }
            set { this[ "VENDOR_NAME" ] = value; }
        }

        /// <summary>
        /// Gets or sets the device type code. this is the value returned in the get device configuration
        /// response.
        /// </summary>
        public int DeviceTypeCode
        {
            get { return( GetValueAsInteger( "DEVICE_TYPE_CODE" ) ); }
            set { this[ "DEVICE_TYPE_CODE" ] = Convert.ToString( value ); }
        }

        /// <summary>
        /// Gets or sets the device tag. this is the value returned in the
        /// get device configuration response.
        /// </summary>
        public string DeviceTag
        {
            get { return( GetFailSafeString( "DEVICE_TAG" ) ); }
            set { this[ "DEVICE_TAG" ] = value; }
        }

        /// <summary>
        /// Gets or sets the software revision. this is the value returned in the
        /// get device configuration response.
        /// </summary>
        public int SoftwareRevision
        {
            get { return( GetValueAsInteger( "VERSION" ) ); }
            set { this[ "VERSION" ] = Convert.ToString( value ); }
        }

        /// <summary>
        /// Gets or sets the version text. this is the value returned in the
        /// get device configuration response.
        /// </summary>
        public string VersionText
        {
            get { return( GetFailSafeString( "VERSION_TEXT" ) ); }
            set { this[ "VERSION_TEXT" ] = value; }
        }
        /// <summary>
        /// Gets or sets the Board Type .
        /// </summary>
        public int BoardType
        {
            get { return( GetValueAsInteger( "BoardType" ) ); }
            set { this[ "BoardType" ] = Convert.ToString( value ); }
        }
        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        public int Address
        {
            get { return( GetValueAsInteger( "ADDRESS" ) ); }
            set { this[ "ADDRESS" ] = Convert.ToString( value ); }
        }

        /// <summary>
        /// Gets or sets the connection type.
        /// </summary>
        public string ConnectionType
        {
            get { return( GetFailSafeString( "CONNECTION_TYPE" ) ); }
            set { this[ "CONNECTION_TYPE" ] = Convert.ToString( value ); }
        }

        /// <summary>
        /// Gets or sets the device model.
        /// </summary>
        public string DeviceModel
        {
            get { return( GetFailSafeString( "DeviceModel" ) ); }
            set { this[ "DeviceModel" ] = value; }
        }

        /// <summary>
        /// Gets or sets the device type.
        /// </summary>
        public string DeviceType
        {
            get { return(  GetFailSafeString(  "DeviceType" ) ); }
            set { this[ "DeviceType" ] = value; }
        }

        /// <summary>
        /// Gets the concatenation of the address, the device tag, the device type code and the device model.
        /// </summary>
        public string Text
        {
            get {
                string text = "";
                // An Address of -1 means no address, so both the zero-padded number and its ": "
                // separator are left out. For example, Address 5, tag "TT101", type code 38 and
                // model "M1" give "005: TT101, 38 (M1)". With Address -1 and type code -1, the
                // same values give "TT101 (M1)".
                text += ( this.Address == -1 ) ? "" : this.Address.ToString( "000" );
                text += ( this.Address == -1 ) ? "" : ": ";
                // The tag is the only part of the label that is always present.
                text += this.DeviceTag.ToString();
                text += ( this.DeviceTypeCode == -1 ) ? "" : ", ";
                text += ( this.DeviceTypeCode == -1 ) ? "" : this.DeviceTypeCode.ToString();
                // The model is added only when it has non-whitespace text, wrapped in parentheses
                // after a leading space.
                text += ( !String.IsNullOrWhiteSpace( this.DeviceModel ) ) ? " (" + this.DeviceModel.ToString() + ")" : "";

                return ( text );
            }
        }

        public bool IsSupported
        {
            // The value is stored as "True" or "False" by Convert.ToString. A null value reads
            // back as false through Convert.ToBoolean, while any other text throws
            // FormatException.
            get { return ( GetValueAsBoolean( "ISSUPPORTED" ) ); }
            set { this[ "ISSUPPORTED" ] = Convert.ToString( value ); }
        }

        /// <summary>
        /// Returns a string representation of the DeviceIdentity.
        /// </summary>
        /// <param name="namedProperties">An initialized DeviceIdentity instance.</param>
        /// <returns>
        /// A System.String containing the text representation of a DeviceIdentity
        /// instance.
        /// </returns>
        public static string ToString( DeviceIdentity namedProperties )
        {
            // Each pair is written as key=value followed by ';', including after the last pair,
            // for example "ADDRESS=22;HOST=pc1;". Split accepts this string back, and pairs appear
            // in the collection's enumeration order.
            Guard.CollectionNotNullOrEmpty( namedProperties, "namedProperties" );

            var retVal = new StringBuilder();
            foreach ( var pair in namedProperties )
            {
                retVal.Append( pair.Key );
                retVal.Append( "=" );
                retVal.Append( pair.Value );
                retVal.Append( ";" );
            }

            return ( retVal.ToString() );
        }

        /// <summary>
        /// Used to obtain a value as an integer,based on key lookup.
        /// </summary>
        /// <param name="key">A unique key.</param>
        /// 
        /// <returns>
        /// An integer value extracted from the dictionary based on a search
        /// for the key specified.
        /// </returns>
        public int GetValueAsInteger( string key )
        {
            // Convert.ToInt32 maps a null string to 0 and throws FormatException for non-numeric
            // text, so a stored "abc" makes every integer property getter for that key throw.
            return( Convert.ToInt32( this[ key ] ) );
        }

        /// <summary>
        /// Used to obtain a value as a boolean,based on key lookup.
        /// </summary>
        /// <param name="key">A unique key.</param>
        /// 
        /// <returns>
        /// An boolean value extracted from the dictionary based on a search
        /// for the key specified.
        /// </returns>
        public bool GetValueAsBoolean( string key )
        {
            return ( Convert.ToBoolean( this[ key ] ) );
        }
        public string GetValueAsString( string key )
        {
            // Convert.ToString on a string returns the same string, so a null value stays null.
            return ( Convert.ToString( this[ key ] ) );
        }

        public Guid GetValueAsGuid( string key )
        {
            Guid val;
            // The TryParse result is ignored; when parsing fails, val keeps its default value,
            // Guid.Empty.
            Guid.TryParse( this[ key ],out val );
            return val;
        }
    }

    /// <summary>
    /// Used to encapsulate a list of DeviceIdentity
    /// instances.
    /// </summary>
    public class DeviceIdentifierList : List<DeviceIdentity>
    {
        /// <summary>
        /// Initializes a new instance of the
        /// DeviceIdentifierList class.
        /// </summary>
        public DeviceIdentifierList()
        {
        }
    }
}
