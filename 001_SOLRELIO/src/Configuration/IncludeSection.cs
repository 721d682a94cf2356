/*
 * For each include start element, loads the file named in its path attribute into the shared
 * configuration before reading on, so included files load in document order.
 */
using DPI.Util;

namespace SOLRELIO.Configuration
{
    public class IncludeSection : Section
    {
        public IncludeSection(string name, IConfiguration configuration)
            : base(name, configuration)
        {
        }

        public override void Process(ConfigXmlReader reader)
        {
            Guard.ArgumentNotNull(reader, "configXmlReader");

            while (reader.Read())
            {
                if (reader.IsStartElement() && reader.Name == "include")
                {
                    string path = reader.GetAttribute("path");
                    this._Configuration.Load(path);
                }
            }
        }
    }
}
