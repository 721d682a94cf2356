namespace SOLRELIO.Client
{
    using System.Xml.Serialization;
    using System.IO;
    using System.Xml;
    using System;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DownloadDataItem : SOLRELIO.Core.SOLRELIOBase {
        
        private string nameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name { 
            get { return this.nameField; }
            set{
                if ( this.nameField == null || !this.nameField.Equals( value ) )
                {
                    this.nameField = value;
                    this.OnPropertyChanged( "name" );
                }
            }
        }

        private static XmlSerializer serializer;

        private static XmlSerializer Serializer
        {
            get
            {
                if ( serializer == null )
                    serializer = new XmlSerializer( typeof( DownloadDataItem ) );
                return serializer;
            }
        }

        public virtual string Serialize()
        {
			StreamReader sr = null;
			MemoryStream ms = null;
            try
            {
				ms = new MemoryStream();
                // Serialize this to a MemoryStream and return as a string.
                Serializer.Serialize( ms, this );
                ms.Seek( 0, 0 );
                sr = new StreamReader( ms );
                return sr.ReadToEnd();
            }
            catch ( Exception )
            {
                // Any exceptions?  Then return an empty string.
                return "";
            }
            finally
            {
				sr?.Dispose();
				ms?.Dispose();
            }
        }

        public static bool Deserialize( string xml, out DownloadDataItem obj, out Exception exception )
        {
            exception = null;
            obj = null;
            try
            {
                obj = DownloadDataItem.Deserialize( xml );
                return true;
            }
            catch (Exception e)
            {
                exception = e;
                return false;
            }
        }

        public static bool Deserialize( string xml, out DownloadDataItem obj )
        {
            Exception exception = null;
            return Deserialize( xml, out obj, out exception );
        }

        public static DownloadDataItem Deserialize( string xml )
        {
			StringReader stringReader = null;
            try
            {
				stringReader = new StringReader( xml );
                return ( DownloadDataItem )( Serializer.Deserialize( XmlReader.Create( stringReader ) ) );
            }
            finally
            {
				stringReader?.Dispose();
            }
        }

        public static DownloadDataItem Deserialize( Stream s )
        {
            return ( DownloadDataItem )( Serializer.Deserialize( XmlReader.Create( s ) ) );
        }

        public virtual bool SaveToFile( string fileName, out Exception exception )
        {
            exception = null;
            try
            {
                SaveToFile( fileName );
                return true;
            }
            catch (Exception e)
            {
                exception = e;
                return false;
            }
        }

        public virtual void SaveToFile( string fileName )
        {
			StreamWriter streamWriter = null;
            try
            {
                string xmlString = Serialize();
                if ( string.IsNullOrEmpty( xmlString ) )
                    throw new InvalidOperationException( "Serialization produced no data." );
                FileInfo xmlFile = new FileInfo( fileName );
                streamWriter = xmlFile.CreateText();
                streamWriter.WriteLine( xmlString );
                streamWriter.Close();
            }
            finally
            {
				streamWriter?.Dispose();
            }
        }

        public static bool LoadFromFile( string fileName, out DownloadDataItem obj, out Exception exception )
        {
            exception = null;
            obj = null;
            try
            {
                obj = LoadFromFile( fileName );
                return true;
            }
            catch (Exception e)
            {
                exception = e;
                return false;
            }
        }

        public static bool LoadFromFile( string fileName, out DownloadDataItem obj )
        {
            Exception exception = null;
            return LoadFromFile( fileName, out obj, out exception );
        }

        public static DownloadDataItem LoadFromFile( string fileName )
        {
			FileStream file = null;
			StreamReader sr = null;
            try
            {
				file = new FileStream( fileName, FileMode.Open, FileAccess.Read );
                sr = new StreamReader( file );
                string xmlString = sr.ReadToEnd();
                sr.Close();
                file.Close();
                return DownloadDataItem.Deserialize( xmlString );
            }
            finally
            {
				file?.Dispose();
				sr?.Dispose();
            }
        }
    }
}
