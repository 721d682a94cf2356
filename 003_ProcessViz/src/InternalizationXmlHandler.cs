/*
 * Loads the language settings file from the Repositories folder beside the executing assembly and
 * exposes an iterator over its /SupportedLanguages/Language elements. The single instance is
 * created on first access to Singleton, which loads the document straight away. A missing file or
 * a load error leaves the navigator null, and GetRootIterator then logs and returns null.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;
using NLog;

namespace ProcessViz
{
    public class InternalizationXmlHandler
    {
        #region Instance Variables

        private readonly XmlDocument _XmlDocument = new XmlDocument();
        private XPathNavigator _Navigator;
        private XPathExpression _Expression;

        readonly Logger log = LogManager.GetCurrentClassLogger();
        private static InternalizationXmlHandler _InternalizationXmlHandler;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="InternalizationXmlHandler"/> class.
        /// </summary>
        private InternalizationXmlHandler()
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton.</value>
        public static InternalizationXmlHandler Singleton
        {
            get
            {
                if (_InternalizationXmlHandler == null)
                {
                    _InternalizationXmlHandler = new InternalizationXmlHandler();
                    // Loading happens here, so later Singleton accesses reuse the parsed document.
                    _InternalizationXmlHandler.Initialize();
                }
                return _InternalizationXmlHandler;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            string filepath = ProcessVizApplicationPath();
            try
            {
                // A missing file is not logged; the navigator and the expression simply stay null.
                if (File.Exists(filepath))
                {
                    _XmlDocument.Load(filepath);
                    _Navigator = _XmlDocument.CreateNavigator();
                    // Compiled once and reused by every GetRootIterator call, each of which starts
                    // a fresh iterator.
                    _Expression = _Navigator.Compile("/SupportedLanguages/Language");
                }
            }
            catch (Exception e)
            {
                log.Error("InternalizationXmlHandler : Initialize : Exception Occured" + e);
            }
        }

        public string ProcessVizApplicationPath()
        {
            string appPath = string.Empty;
            appPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            // Strips the "file:\" prefix from the directory and appends the file name, so
            // "file:\C:\Tools" ends as "C:\Tools\Repositories\LanguageSetting.xml". An empty
            // directory returns an empty string, which File.Exists rejects.
            if (!string.IsNullOrEmpty(appPath))
            {
                if (appPath.Contains(@"file:\"))
                {
                    appPath = appPath.Replace(@"file:\", "");
                }

                appPath = appPath + @"\Repositories\LanguageSetting.xml";
            }

            return appPath;

        }

        /// <summary>
        /// Gets the root iterator.
        /// </summary>
        /// <returns>XPathNodeIterator</returns>
        public XPathNodeIterator GetRootIterator()
        {
            if (_Navigator == null)
            {
                log.Error("InternalizationXmlHandler : GetRootIterator() : InternalizationXmlHandler class has not initialized");
            }
            // Callers get null before initialization and have to check for it before calling
            // MoveNext.
            return _Navigator?.Select(_Expression);
        }

        #endregion
    }
}
