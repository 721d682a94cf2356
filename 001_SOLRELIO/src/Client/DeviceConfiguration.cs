/*
 * Looks up named widget, alert, DTM alert and menu group definitions in sections of the inherited
 * configuration. Each getter fetches its section by a fixed key, asks that section for the element
 * by name and casts the result. A missing section, a missing element or an element of another type
 * therefore all yield null. The widget and menu lookups also catch and log exceptions from
 * GetElement and return null.
 */
using SOLRELIO.Common;
using SOLRELIO.Configuration;

namespace SOLRELIO.Client
{
	public class DeviceConfiguration : SOLRELIO.Configuration.Configuration
	{
		private readonly string _WidgetSection = "widgetSection";

		/// <summary>
		/// Navigation Node.
		/// </summary>
		private readonly string _NavigationSection = "navigationSection";

		private readonly string ALERT_SECTION = "alertSection";

		public SOLRELIO.Common.WidgetDefinition GetWidgetDefinition(string name)
		{
			Section widgetConfigurationSection = GetSection(_WidgetSection);
			WidgetDefinition widgetDefinition = null;
			try
			{
				if (widgetConfigurationSection != null)
				{
					widgetDefinition = widgetConfigurationSection.GetElement(name) as WidgetDefinition;
				}
			}
			catch (System.Exception exception)
			{
				Log.Error("Error while loading the widget " + name, exception);
			}

			return widgetDefinition;
		}

		public AlertGroupDefinition GetAlertGroup(string name)
		{
			Section alertConfiguration = GetSection(ALERT_SECTION);
			if (alertConfiguration != null)
			{
				// Unlike the widget and menu lookups, exceptions from GetElement propagate to the
				// caller here.
				return alertConfiguration.GetElement(name) as AlertGroupDefinition;
			}
			return null;
		}

		public DTMAlertGroupDefinition GetDTMAlertGroup(string name)
		{
			Section dtmAlertConfiguration = GetSection("dtmAlertSection");
			if (dtmAlertConfiguration != null)
			{
				return dtmAlertConfiguration.GetElement(name) as DTMAlertGroupDefinition;
			}
			return null;
		}

		/// <summary>
		/// Called without an argument, it returns the main menu group.
		/// </summary>
		public MenuGroupDefinition GetMenuGroupDefinition(string name = "MainMenuGroup")
		{
			Section navigationSettings = GetSection(_NavigationSection);
			MenuGroupDefinition menuDefinition = null;
			try
			{
				if (navigationSettings != null)
				{
					menuDefinition = navigationSettings.GetElement(name) as MenuGroupDefinition;
				}
			}
			catch (System.Exception exception)
			{
				Log.Error("Error while loading the Navigation Section " + name, exception);
			}
			return menuDefinition;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
