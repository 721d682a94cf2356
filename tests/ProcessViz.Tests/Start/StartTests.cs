using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using DVT;
using Microsoft.Practices.Unity;
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using SOLRELIO.Core;
using SOLRELIO.Localization;
using Xunit;

namespace ProcessViz.Tests.Start
{
    /// <summary>
    /// The parts of the program's start that need no WPF, with the data files that ship with it.
    /// </summary>
    public class StartTests
    {
        private static string Repository(string name)
        {
            return Path.Combine(AppContext.BaseDirectory, "Repositories", name);
        }

        [Fact]
        public void TheShippedLanguageFileHasATextForEveryKeyTheCodeLooksUp()
        {
            // As Bootstrapper.CreateShell: a package on the program's folder, the default language.
            var package = new SOLRELIOPackage(AppContext.BaseDirectory);
            var provider = new ResourceProvider { Package = package };
            provider.SetCurrentUICulture("en-US");
            Assert.Equal("Not Available", provider.GetString("NotAvailable"));

            // Every literal key passed to GetString and every res_* key of the parts' sources.
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "ProcessViz.sln")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            var keyPattern = new Regex(@"GetString\(\s*""([^""]+)""\s*\)|""(res_\w+)""");
            List<string> keys = Directory.GetDirectories(root, "00?_*")
                .SelectMany(part => Directory.EnumerateFiles(Path.Combine(part, "src"), "*.cs", SearchOption.AllDirectories))
                .SelectMany(file => keyPattern.Matches(File.ReadAllText(file)))
                .Select(match => match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value)
                .ToList();
            Assert.True(keys.Distinct().Count() > 150, "the key scan found too few keys");

            // The column names that the shipped mappings give are looked up as chart labels ("...Avg"
            // columns as their variable's text followed by the "Avg" text).
            keys.AddRange(new[] { "ProLinkVariableMapping.xml", "5700LabelMapping.xml" }
                .SelectMany(file => new Mapping(Repository(file)).MappingDictonary.Values)
                .Concat(new Mapping(Repository("VariableUnitMapping.xml")).MappingDictonary.Keys)
                .Where(column => !column.EndsWith("Avg")));

            // A key without a text would show as the key itself; some texts are their key ("OK").
            var texts = new XmlDocument();
            texts.Load(package.GetFileAbsoultePath("Languages/en-US/Application.lang"));
            var ids = new HashSet<string>(texts.SelectNodes("/configuration/textSection/Text/@ID").Cast<XmlNode>().Select(id => id.Value));
            Assert.Empty(keys.Distinct().Where(key => !ids.Contains(key)));

            // Each language that the Language dialog offers has its own file.
            var languages = new XmlDocument();
            languages.Load(Repository("LanguageSetting.xml"));
            foreach (XmlNode code in languages.SelectNodes("/SupportedLanguages/Language/@code"))
            {
                Assert.True(new ResourceProvider().Load(package.GetFileAbsoultePath("Languages/" + code.Value + "/Application.lang")), code.Value);
            }
        }

        [Fact]
        public void TheShippedRepositoriesLoadAndTheUnitReadersGetTheUnitConfiguration()
        {
            // Loaded and registered as ShellVM.LoadCommonVariables does: the data item configuration
            // under its name, the mappings by name, the unit configuration as the one unnamed
            // IConfiguration.
            var container = new UnityContainer();
            var dataItems = new FDADeviceConfiguration();
            dataItems.Load(Repository("DataVizDataItemMapping.xml"));
            container.RegisterInstance<IConfiguration>("DataVizDataItemMapping", dataItems, new ContainerControlledLifetimeManager());
            foreach (var mapping in new[] { "ProLinkVariableMapping", "UnitCodeMapping", "UnitStringMapping", "Gen5VariableMapping:5700LabelMapping", "Gen5AlaramLogMapping:5700AlaramMapping", "variableUnitMapping:VariableUnitMapping" })
            {
                string[] nameAndFile = mapping.Split(':');
                container.RegisterInstance(nameAndFile[0], new Mapping(Repository(nameAndFile.Last() + ".xml")), new ContainerControlledLifetimeManager());
            }
            var units = new FDADeviceConfiguration();
            units.Load(Repository("UnitVariableMapping.xml"));
            container.RegisterInstance<IConfiguration>(units, new ContainerControlledLifetimeManager());

            Assert.IsType<DataVizVariableDefinition>(container.Resolve<IConfiguration>("DataVizDataItemMapping").GetSection("variableSection").GetElement("MassFlowRate"));

            // UnitBasedValueConversion goes from a unit code of the audit trail to its label, its unit
            // text and that text's element in the variableSection of the unnamed configuration, whose
            // table converts the value: every unit code must get through.
            Section unitSection = container.Resolve<IConfiguration>().GetSection("variableSection");
            Dictionary<string, string> codes = container.Resolve<Mapping>("UnitCodeMapping").MappingDictonary;
            Dictionary<string, string> texts = container.Resolve<Mapping>("UnitStringMapping").MappingDictonary;
            var dvtUnits = new DVTUnits();
            Assert.NotEmpty(codes);
            foreach (string code in codes.Values)
            {
                string label = codes.FirstOrDefault(item => item.Value == code).Key;
                string text = texts.FirstOrDefault(item => item.Value == label).Key;
                var unit = text == null ? null : unitSection.GetElement(text) as DataVizUnitVariableDefinition;
                Assert.True(unit?.ConversionTable != null, "unit code " + code);
                dvtUnits.ConvertToCommon(UnitConversionType.User, int.Parse(code), 1, unit.ConversionTable);
            }
        }
    }
}
