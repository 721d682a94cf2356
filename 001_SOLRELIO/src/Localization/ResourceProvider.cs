/*
 * Looks up display text by ID for the current language. Setting LanguageChange raises
 * LanguageChanged, and the handler subscribed in the constructor clears the cache and loads
 * Languages/<culture>/Application.lang from the package, falling back to en-US when that load
 * fails. Each Text element is cleaned of simple HTML paragraph and list markup before it is
 * cached. GetString returns the cached text or, when an ID is unknown, the ID itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

using SOLRELIO.Core;
using DPI.Util;
using SOLRELIO.Common;

namespace SOLRELIO.Localization
{
    /// <summary>
    /// class that provide all the strings in teh Application
    /// </summary>
    public class ResourceProvider : IResourceProvider, IResourceProviderCulture
    {
        /// <summary>
        /// Absolute path of the last file LoadResourceFile tried to load.
        /// </summary>
        protected string _ResourceFile;
        /// <summary>
        /// ID-to-text cache that Load fills and a language change empties. Dispose sets it to null,
        /// after which GetString returns IDs unchanged.
        /// </summary>
        private Dictionary<string, string> _StringMap;
        /// <summary>
        /// Markup tags and their plain-text replacements, applied by ToFormattedText after line
        /// cleanup. List items become a bullet and two spaces, and every other listed tag is
        /// removed.
        /// </summary>
        private Dictionary<string, string> _ReplaceMap;
        private const string SPACE = "  ";

        /// <summary>
        /// Package used to resolve language file paths; it must be set before a non-empty culture
        /// is loaded.
        /// </summary>
        private IDPIPackage _Package;
        public string LanguageChange
        {
            get
            {
                return _LanguageChange;
            }
            // Every assignment raises LanguageChanged, even with the same culture, so the cache is
            // cleared and reloaded each time.
            set
            {
                _LanguageChange = value;
                this.OnLanguageChanged(_LanguageChange);
            }

        }


        protected string _LanguageChange = string.Empty;

        protected string _CurrentCulture = string.Empty;
        public IDPIPackage Package { get { return _Package; } set { _Package = value; } }
        private LanguageChangedDelegate _LanguageChanged;
        /// <summary>
        /// The explicit add and remove route subscriptions into the private delegate that
        /// OnLanguageChanged invokes.
        /// </summary>
        public event LanguageChangedDelegate LanguageChanged { add { _LanguageChanged += value; } remove { _LanguageChanged -= value; }  }

        public void OnLanguageChanged(string culture)
        {
            if (_LanguageChanged != null)
            {
                _LanguageChanged(culture);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
       

        #region Constructors and Destructors
        /// <summary>
        /// Subscribes its own handler first, so it runs before any handler added later, and those
        /// handlers already see the new strings loaded.
        /// </summary>
        public ResourceProvider()
        {

             _StringMap = new Dictionary<string, string>();
            _ReplaceMap = new Dictionary<string, string>();

            // Event subscription
            LanguageChanged += ResourceProvider_LanguageChanged;


            _ReplaceMap["<P>"] = "";
            _ReplaceMap["<p>"] = "";
            _ReplaceMap["</P>"] = "";
            _ReplaceMap["</p>"] = "";
            _ReplaceMap["<ul>"] = "";
            _ReplaceMap["<UL>"] = "";
            _ReplaceMap["</ul>"] = "";
            _ReplaceMap["</UL>"] = "";
            _ReplaceMap["<ol>"] = "";
            _ReplaceMap["<OL>"] = "";
            _ReplaceMap["</ol>"] = "";
            _ReplaceMap["</OL>"] = "";
            _ReplaceMap["<li>"] = "•" + SPACE;
            _ReplaceMap["<LI>"] = "•" + SPACE;
            _ReplaceMap["</li>"] = "";
            _ReplaceMap["</LI>"] = "";
        }
        /// <summary>
        /// Clearing before loading matters: Load only adds IDs not already present, so without the
        /// clear the previous language's text would win.
        /// </summary>
        private void ResourceProvider_LanguageChanged(string culture)
        {
            // Clear the string cache
            _StringMap.Clear();
           
            //Set the current culture
            this.SetCurrentUICulture(culture);

        }



        #endregion

        /// <summary>
        /// Returns the localized strings for a given text.
        /// </summary>
        /// <param name="lookupString"></param>
        /// <returns></returns>
        public string GetString(string lookupString)
        {
            // Null, empty or whitespace IDs give an empty string rather than being echoed.
            if (String.IsNullOrWhiteSpace(lookupString))
                return string.Empty;

            if (_StringMap == null)
                return lookupString;

            if (_StringMap.ContainsKey(lookupString))
            {
                return _StringMap[lookupString];
            }
            else
            {
                // Missing IDs are logged only when they contain res_ or dnt_; any other text
                // passed in is echoed back without a log entry.
                if (lookupString.Contains("res_") || lookupString.Contains("dnt_"))
                    Log.Error("Localized string not found for label : " + lookupString);
            }
            return lookupString;
        }

        /// <summary>
        /// Sets the current resource file and loads the resource strings
        /// </summary>
        /// <param name="culture">Culture string. If empty string is entered then nothing is loaded</param>
        public void SetCurrentUICulture(string culture)
        {
            this.LoadResourceFile(culture);
        }

        /// <summary>
        /// Loads the resource file from path "Languages\culture\Application.lang"
        /// </summary>
        /// <param name="culture"></param>
        private void LoadResourceFile(string culture)
        {
           // An empty culture loads nothing and leaves the current culture and file as they were.
           if (!String.IsNullOrEmpty(culture))
           {
               _CurrentCulture = culture;
               _ResourceFile = _Package.GetFileAbsoultePath("Languages/" + culture + "/Application.lang");
               // Entries Load added before a failure stay in the cache, and the en-US load then
               // adds only the IDs still missing.
               if (!Load(_ResourceFile))
               {
                   // Try to load US English file
                   _CurrentCulture = "en-US";
                   _ResourceFile = _Package.GetFileAbsoultePath("Languages/" + _CurrentCulture + "/Application.lang");
                   Load(_ResourceFile);
               }
               
           }
        }


        #region Methods

        /// <summary>
        /// Unsubscribes its handler and drops both maps and the package reference; afterwards
        /// GetString echoes every ID it is given.
        /// </summary>
        protected virtual void Dispose(bool disposable)
        {
            if (disposable)
            {
                LanguageChanged -= ResourceProvider_LanguageChanged;

                if (_StringMap != null)
                {
                    _StringMap.Clear();
                    _StringMap = null;
                }

                if (_ReplaceMap != null)
                {
                    _ReplaceMap.Clear();
                    _ReplaceMap = null;
                }

                if (_Package != null)
                {
                    _Package = null;
                }
            }
        }

        /// <summary>
        /// Turns uppercase list tags to lowercase (ordered lists become &lt;ul&gt;), puts each list
        /// and item tag on its own line, drops blank lines and trims the rest, then turns
        /// line-break tags into CRLF. Breaks are converted after the blank-line pass, so
        /// consecutive breaks leave empty lines in the result.
        /// </summary>
        private string HtmlTidy(string text)
        {
            text = text.Replace("<UL>", "<ul>");
            text = text.Replace("</UL>", "</ul>");
            text = text.Replace("<OL>", "<ul>");
            text = text.Replace("</OL>", "</ul>");
            text = text.Replace("<LI>", "<li>");
            text = text.Replace("</LI>", "</li>");
            text = text.Replace("<ul>", "\r\n<ul>");
            text = text.Replace("</ul>", "</ul>\r\n");
            text = text.Replace("<li>", "\r\n<li>");
            text = text.Replace("</li>", "</li>\r\n");
            
            List<string> lines = new List<string>();
            if (!string.IsNullOrWhiteSpace(text))
            {
                using (StringReader stringReader = new StringReader(text))
                {
                    string line = null;

                    // Keep each non-empty line, trimmed
                    while ((line = stringReader.ReadLine()) != null)
                    {
                        line = line.Trim();
                        if (!string.IsNullOrWhiteSpace(line))
                        {
                            lines.Add(line);
                        }
                    }
                }
            }
            text = string.Join("\r\n", lines);

            // \r\n will be html formatted as individual line; better to use this format to start with!
            text = text.Replace("<br/>", "\r\n");
            text = text.Replace("<BR/>", "\r\n");
            text = text.Replace("<br />", "\r\n");
            text = text.Replace("<BR />", "\r\n");
            
            return text;
        }

        /// <summary>
        /// Trims and tidies the text, rejoins its trimmed lines with CRLF, then applies
        /// _ReplaceMap. For example
        /// "&lt;P&gt;Hi&lt;UL&gt;&lt;LI&gt;One&lt;/LI&gt;&lt;/UL&gt;&lt;/P&gt;" tidies to the lines
        /// &lt;P&gt;Hi, &lt;ul&gt;, &lt;li&gt;One&lt;/li&gt;, &lt;/ul&gt; and &lt;/P&gt;. The
        /// replacements and the final trim then leave "Hi", an empty line and "•  One".
        /// </summary>
        private string ToFormattedText(string text)
        {
            text = text.Trim();
            text = HtmlTidy(text);

            //Format the string
            using (StringReader stringReader = new StringReader(text))
            {
                string line = null;
                string formattedText = "";

                // Join the trimmed lines
                while ((line = stringReader.ReadLine()) != null)
                {
                    if (formattedText != "")
                    {
                        formattedText += "\r\n";
                    }
                    formattedText += line.Trim();
                }
                text = formattedText;
            }
           
            text = _ReplaceMap.Aggregate(text, (current, pair) => current.Replace(pair.Key, pair.Value));
            // Clean it up again...sometimes the first line is missing a \r\n
            text = text.Trim();
            return text;
        }
        /// <summary>
        /// Load the resource file to string map
        /// </summary>
        /// <param name="resourceFile"></param>
        public bool Load(string resourceFile)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file aren't
                // fetched.
                xmlDoc.XmlResolver = null; 
                xmlDoc.Load(resourceFile);
                XPathNavigator navigate = xmlDoc.CreateNavigator();
                // Each /configuration/textSection/Text element supplies one entry: its ID
                // attribute is the key, and its text content, after ToFormattedText, is the value.
                XPathExpression exp = navigate.Compile("/configuration/textSection/Text");
                XPathNodeIterator iterate = navigate.Select(exp);
                while (iterate.MoveNext())
                {
                    string key = iterate.Current.GetAttribute("ID", "");
                    // For a repeated ID the first occurrence is kept and later ones are only
                    // logged.
                    if (!_StringMap.ContainsKey(key))
                    {
                        _StringMap.Add(key, ToFormattedText(iterate.Current.Value));
                    }
                    else
                    {
                        Log.Error(key + " - Key already exists");
                    }
                }
                xmlDoc = null;
                navigate = null;

            }
            catch (FileNotFoundException)
            {
                Log.Error("Resource file {0} Not found. Check file path and try again" + resourceFile);
                // Returning false here is what makes LoadResourceFile try the en-US file.
                return false;
            }
            catch (Exception ex)
            {
                Log.Error("Failed to load the file : " + resourceFile + ex);
                return false;
            }
            return true;
        }


        #endregion
    }
}
