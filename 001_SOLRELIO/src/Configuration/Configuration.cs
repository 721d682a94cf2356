/*
 * Holds the configuration as a set of named sections and fills them from XML files. Load resolves
 * a file against the include directories and reads it whole. It then hands each element whose name
 * matches a registered section to that section's Process method. A configSections section is
 * registered first, so its declarations can register further sections that later elements of the
 * same file, or later files, are routed to. Each resolved file name is recorded, and a second Load
 * of it is refused.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using DPI.Util;
using System.Linq;


namespace SOLRELIO.Configuration
{
	public class Configuration : ConfigurationElement, IConfiguration
	{
		/// <summary>
		/// Directories tried when resolving a relative path, the most recently added first.
		/// </summary>
		protected StringCollection _IncludeDirectoryCollection;
		protected StringCollection _LoadedConfigFilesCollection;

		public Configuration()
		{
			_IncludeDirectoryCollection = new StringCollection();
			_LoadedConfigFilesCollection = new StringCollection();
		}

		public bool HasSection(string sectionName)
		{
			return ContainsElement(sectionName);
		}

		public Section GetSection(string sectionName)
		{
			return GetElement(sectionName) as Section;
		}

		public void AddSection(Section section)
		{
			Guard.ArgumentNotNull(section, "section");
			AddElement(section);
		}

        public void RemoveSection(Section section)
        {
            Guard.ArgumentNotNull(section,"section");
            RemoveElement(section);
        }

        public void RemoveSection(string sectionName)
        {
            Guard.StringNotNullOrEmpty(sectionName, "sectionName");
            RemoveElement(sectionName);
        }

		public virtual bool Load(string path)
		{
		    Log.Debug(" Configuration Load : " + path);

			Guard.StringNotNullOrEmpty(path, "configurationFilePath"); 
			
			var fileInfo = new FileInfo(path);
			var uriList = new StringCollection();

			// The directory of each loaded path goes to the front, so later loads look there
			// before older directories.
			if (!_IncludeDirectoryCollection.Contains(fileInfo.DirectoryName))
				_IncludeDirectoryCollection.Insert(0, fileInfo.DirectoryName);

			// A path with a separator is tried as given before any include directory.
			if(path.Contains("\\") || path.Contains("/"))
				uriList.Add(path);

			foreach(string dir in _IncludeDirectoryCollection)
				uriList.Add(Path.Combine(dir, path));
		
            var uriCast = uriList.Cast<string>();

		    ConfigXmlReader configXmlReader = null;

		    var fileName = string.Empty;
            // The first candidate that exists wins, so a name present in two include directories
            // resolves to the one inserted last.
            fileName = uriCast.FirstOrDefault(File.Exists);

		    if(string.IsNullOrEmpty(fileName))
			{
				Log.Error("Could not find configuration file " + path);
				return false;
            }

		    try
			{
				using (var streamReader = new StreamReader(fileName))
				{
					// Offset 0 keeps reported line numbers equal to the file's own.
					configXmlReader = new ConfigXmlReader(streamReader.ReadToEnd(), fileName, 0);
					streamReader.Close();
                    Log.Debug(" Configuration Load : Loaded the file : " + fileName);
				}
			}
			catch (FileNotFoundException ex)
			{
				Log.Error("Could not find configuration file " + fileName, ex);
			}
			catch(Exception ex)
			{
				Log.Error("Error while loading configuration file " + fileName, ex);
			}

			if (configXmlReader == null)
			{
				Log.Error("Could not find configuration file " + path);
				return false;
			}


			if(!HasSection("configSections"))
			{
                var section = new ConfigurationSection("configSections", this);
				AddSection(section);
			}

			// Returns false without processing anything when this resolved name was already
			// loaded.
			if (_LoadedConfigFilesCollection.Contains(configXmlReader.Filename))
			{
				Log.Debug("The configuration file " + configXmlReader.Filename + " is already loaded ");
				configXmlReader.Dispose();
				return false;
			}

		    try
		    {
		        // After a section is read whole the reader already stands on the next node, so it is not read past.
		        var sectionRead = false;
		        while (sectionRead || configXmlReader.Read())
		        {
		            sectionRead = false;
		            // Elements with no registered section are stepped through node by node, so
		            // matching elements nested inside them are also found.
		            if (configXmlReader.IsStartElement() && HasSection(configXmlReader.Name))
		            {
		                sectionRead = true;
		                var targetSection = GetSection(configXmlReader.Name);
		                // The fragment reader gets the whole element, including its own start tag,
		                // and numbers lines from where the element began.
		                using (var innerXmlConfigReader = configXmlReader.GetInnerXmlConfigReader())
		                {
		                    if (innerXmlConfigReader != null)
		                    {
		                        targetSection.Process(innerXmlConfigReader);
		                        innerXmlConfigReader.Close();
		                    }
		                }
		            }
		        }
		    }
		    catch (Exception ex)
		    {
                Log.Error("Failed to load device application configuration file" + configXmlReader.Filename,ex);
		    }
			// Reached even after a processing error, so a file that failed part-way is still
			// marked as loaded and Load returns true.
			_LoadedConfigFilesCollection.Add(configXmlReader.Filename);
		    configXmlReader.Dispose();
		    configXmlReader = null;
            Log.Debug(" Exiting Configuration Load for " + path);
			return true;
		}


		public Type GetConfigElementType(string elementName)
		{
			Guard.StringNotNullOrEmpty(elementName, "elementName");
			Type returnType = null;

			// Returns null when there is no typeSection or it has no entry with this name.
			var typeSection = GetSection("typeSection");
			if(typeSection!= null && typeSection.ContainsElement(elementName))
			{
				var element = typeSection.GetElement(elementName)  as TypeDefinition;
				returnType = element.ObjectType;
			}
			return returnType;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                if (_IncludeDirectoryCollection != null)
                {
                    _IncludeDirectoryCollection.Clear();
                    _IncludeDirectoryCollection = null;
                }
                if (_LoadedConfigFilesCollection != null)
                {
                    _LoadedConfigFilesCollection.Clear();
                    _LoadedConfigFilesCollection = null;
                }
			}
			base.Dispose(disposing);
		}
	}
}
