/*
 * Wraps an in-memory XML string in an XmlTextReader that remembers its file name and reports line
 * numbers relative to that file. A reader over a fragment cut from a larger document can therefore
 * still point at the right line. GetInnerXmlConfigReader cuts such fragments, and Clone builds a
 * fresh reader over the same text.
 */
using System;
using System.IO;
using System.Xml;

namespace SOLRELIO.Configuration
{
	public class ConfigXmlReader : XmlTextReader
	{
		private readonly string _Filename;
		private readonly bool _LineNumberIsConstant;
		private readonly int _LineOffset;
		private string _RawXml;

		public string Filename
		{ get { return _Filename; }}
	
		public int LineNumber
		{
			get
			{
				if (_LineNumberIsConstant)
					return _LineOffset;
				if (_LineOffset > 0)
					return base.LineNumber + (_LineOffset - 1);
				return base.LineNumber;
			}
		}

		internal string RawXml
		{
			get { return _RawXml; }
		}

		public ConfigXmlReader(string rawXml, string filename, int lineOffset):this(rawXml,filename,lineOffset,false)
		{
		}

		public ConfigXmlReader(string rawXml, string filename, int lineOffset, bool lineNumberIsConstant)
			: base(new StringReader(rawXml))
		{
			_RawXml = rawXml;
			_Filename = filename;
			_LineOffset = lineOffset;
			_LineNumberIsConstant = lineNumberIsConstant;
		}

		internal ConfigXmlReader Clone()
		{
			return new ConfigXmlReader(_RawXml, _Filename, _LineOffset, _LineNumberIsConstant);
		}

		/// <summary>
		/// Creates a XmlReader for the inner XML of the current element. 
		/// Will handle line numbers properly.
		/// </summary>
		public ConfigXmlReader GetInnerXmlConfigReader()
		{
			// Taken before ReadOuterXml, which moves the reader past the element.
			var lineOffset = LineNumber;
			var outerXml = ReadOuterXml();
			var outerConfigReader = new ConfigXmlReader(outerXml, _Filename, lineOffset);
			return outerConfigReader;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				_RawXml = string.Empty;
				Close();
			}
			base.Dispose(disposing);
		}
	}
}
