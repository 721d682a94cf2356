/*
 * Handles configSections. Each section element declares a name and a handler type. A Section of
 * that type is built through a small container, given the configuration and the name, and
 * registered, unless a section of that name already exists.
 */
using System;
using DPI.Util;
using InversionOfControl;

namespace SOLRELIO.Configuration
{
	public class ConfigurationSection :Section
	{
		public ConfigurationSection(string name, IConfiguration configuration)
			: base(name, configuration)
		{

		}

		public override void Process(ConfigXmlReader reader)
		{
			Guard.ArgumentNotNull(reader,"configXmlReader");

			while(reader.Read())
			{
				if(reader.IsStartElement() && reader.Name == "section")
				{
					var name = reader.GetAttribute("name");
					var type = reader.GetAttribute("type");
					try
					{
						if (!_Configuration.HasSection(Name))
							_Configuration.AddSection(this);
										
						if (!_Configuration.HasSection(name))
						{	
							var container = new CompactContainer();
							container.AddComponent("sectionHandler", typeof(Section), TypeLoader.LoadType(type));
							container.AddComponentInstance("configuration", typeof(IConfiguration), _Configuration);
							container.AddComponentInstance("name", name);

							var section = container.Resolve<Section>();
							_Configuration.AddSection(section);
						}
					}
					catch(Exception ex)
					{
						// A failure for one declaration is logged with its file and line, and the
						// loop moves on to the next.
						Log.Error("Error while loading configuration section " + name + " on file " + reader.Filename + " on line " + reader.LineNumber,ex);
					}
				}
		    }
		}
	}
}
