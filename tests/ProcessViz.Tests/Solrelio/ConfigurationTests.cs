/*
 * Checks how a device configuration is loaded from XML files in the test output and how a
 * section's parser builds its element tree. Load is run against config.xml to cover sections,
 * element types, include files and template copies. The Parse helper loads that same file first
 * and then feeds a wrapped XML fragment to a new section, so each parsing test starts from the
 * same element types. Trees are compared by the ordered names of their children, which is how
 * insertion, replacement, skipping and ordering are observed; one test reads preferences through
 * XmlSerializer instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using SOLRELIO.Data;
using Xunit;

namespace ProcessViz.Tests.Solrelio
{
    public class ConfigurationTests
    {
        internal static string DataPath(string name)
        {
            // Resolves against the test output folder rather than the working directory, so the
            // data files are found wherever the runner starts.
            return Path.Combine(AppContext.BaseDirectory, "Data", "Solrelio", name);
        }

        private static string[] Names(IConfigurationElement element)
        {
            // Keeps the children's order, since most assertions here are about where an element
            // ends up.
            return element.Children.Select(child => child.Name).ToArray();
        }

        /// <summary>
        /// Loads config.xml, then parses the given variableSection body into a new section of that configuration.
        /// </summary>
        private static Section Parse(string body)
        {
            // The configuration is loaded before parsing because the section looks up element
            // types such as variable and group in it.
            var configuration = new FDADeviceConfiguration();
            Assert.True(configuration.Load(DataPath("config.xml")));
            var section = new SmartParserSection("testSection", configuration);
            // The fragment is wrapped in a root tag named like the section, so several sibling
            // tags can be parsed as one document.
            section.Process(new ConfigXmlReader("<testSection>" + body + "</testSection>", "inline", 0));
            return section;
        }

        [Fact]
        public void LoadReadsSectionsTemplatesAndIncludes()
        {
            using (var configuration = new FDADeviceConfiguration())
            {
                Assert.True(configuration.Load(DataPath("config.xml")));

                // typeSection follows the element type section without whitespace and names an
                // assembly that the type is not built into, as does its section type.
                Assert.IsType<SmartParserSection>(configuration.GetSection("typeSection"));
                // The command tag maps to CommandDefinition even though its type is named in
                // another section, so element types from typeSection are registered.
                Assert.Equal(typeof(CommandDefinition), configuration.GetConfigElementType("command"));

                var variables = configuration.GetSection("variableSection");
                var g1 = (ElementDefinition)variables.GetElement("g1");
                Assert.Equal("Refined", g1.Label);
                // v1 and v0 come before v3 and tpl here, the order the loaded file leaves after
                // its refinements.
                Assert.Equal(new[] { "v0", "v1", "v3", "tpl" }, Names(g1));
                var v1 = (ElementDefinition)g1.GetElement("v1");
                // Comparing one tuple reports every mismatched property in a single failure
                // instead of stopping at the first.
                Assert.Equal(("float", 2, true, "variable"), (v1.DataType, v1.ColumnSpan, v1.IsDefault, v1.TypeOf));

                // The include file adds c1 to the same section, with its own copy of the template.
                var c1 = Assert.IsType<CommandDefinition>(variables.GetElement("c1"));
                Assert.Equal(50, c1.WriteDelay);

                var template = configuration.GetSection("templateSection").GetElement("tpl");
                var copy1 = g1.GetElement("tpl");
                var copy2 = c1.GetElement("tpl");
                // Each parent that uses the template gets its own instance, distinct from the one
                // in templateSection and from each other.
                Assert.NotSame(template, copy1);
                Assert.NotSame(copy1, copy2);
                Assert.Same(g1, copy1.Parent);
                var a = (ElementDefinition)copy1.GetElement("a");
                // The copy is deep: its children are new objects whose Parent points at the copy,
                // not at the template.
                Assert.NotSame(template.GetElement("a"), a);
                Assert.Same(copy1, a.Parent);
                Assert.Equal("float", a.DataType);

                // Changing one copy leaves the template and the other copy as they were.
                a.DataType = "int";
                // Only copy1 is changed; the following lines check that the template and copy2
                // still have the float type and both children a and b.
                copy1.RemoveElement("b");
                Assert.Equal("float", ((ElementDefinition)template.GetElement("a")).DataType);
                Assert.Equal(new[] { "a", "b" }, Names(template));
                Assert.Equal(new[] { "a", "b" }, Names(copy2));
            }
        }

        [Theory]
        [InlineData("insertAfter=\"B\"", "A B N C")]
        [InlineData("insertAtBeginning=\"true\"", "N A B C")]
        [InlineData("insertBefore=\"B\"", "A N B C")]
        [InlineData("insertBefore=\"Z\"", "A B C N")]
        public void AddPlacesTheElementByItsInsertAttribute(string attribute, string order)
        {
            // The add tag comes last so its insert attribute has three existing elements to place
            // N against; an insertBefore naming the unknown Z falls back to appending, giving A B
            // C N.
            var section = Parse("<variable name='A'/><variable name='B'/><variable name='C'/><add typeof='variable' name='N' " + attribute + "/>");
            Assert.Equal(order, string.Join(" ", Names(section)));
        }

        [Fact]
        public void FaultyTagsAreSkippedAndParsingGoesOn()
        {
            // add without typeof, a tag with no element type, and a remove of an unknown name are
            // skipped; a refine of an unknown name creates the element.
            var section = Parse("<add name='x'/><unknown name='y'/><remove typeof='variable' name='none'/>"
                + "<refine typeof='variable' name='r' label='new'/><variable name='z'/>");
            // Of the five tags only the refine and the plain variable leave elements, r first
            // because it was created before z.
            Assert.Equal(new[] { "r", "z" }, Names(section));
            Assert.Equal("new", ((ElementDefinition)section.GetElement("r")).Label);
        }

        [Fact]
        public void TheChildrenOfASkippedTagAreSkippedWithIt()
        {
            // The variable c sits inside the unknown tag, so it is dropped with it rather than
            // being attached to the section or to a.
            var section = Parse("<variable name='a'/><unknown name='u'><variable name='c'/></unknown><variable name='d'/>");
            Assert.Equal(new[] { "a", "d" }, Names(section));
            // a stays childless, showing c was not attached to the preceding element either.
            Assert.Empty(Names(section.GetElement("a")));
        }

        [Fact]
        public void AnElementAddedAgainReplacesTheOldOneAndKeepsItsChildren()
        {
            var section = Parse("<group name='g' label='first'><variable name='k'/></group><variable name='m'/><group name='g' label='second'/>");
            // The second g goes to the end, after m, so a re-added element is placed as a new one
            // rather than kept in its old slot.
            Assert.Equal(new[] { "m", "g" }, Names(section));
            var g = (ElementDefinition)section.GetElement("g");
            Assert.Equal("second", g.Label);
            // The child k comes from the first g, because the second tag has no children and the
            // replacement takes over the old element's children.
            Assert.Equal(new[] { "k" }, Names(g));
        }

        [Fact]
        public void ChildrenAreOrderedByElementIndexWhenAsked()
        {
            var section = Parse("<group name='o' orderByIndex='true'><variable name='p' elementIndex='2'/><variable name='q' elementIndex='1'/></group>");
            // With orderByIndex set, q (index 1) comes before p (index 2) even though p appears
            // first in the XML.
            Assert.Equal(new[] { "q", "p" }, Names(section.GetElement("o")));
        }

        [Fact]
        public void PreferencesReadTheDataBitsOfAModbusSetting()
        {
            // The serializer is built for Preference, whose XML root is Preferences, so the root
            // tag name differs from the type name.
            var serializer = new XmlSerializer(typeof(Preference));
            var preference = (Preference)serializer.Deserialize(new StringReader(
                "<Preferences><CommunicationSetting><ModbusSettings><ModbusSetting id='m1' dataBits='7'/></ModbusSettings></CommunicationSetting></Preferences>"));
            // DataBits is read as the string "7", not as a number.
            Assert.Equal("7", preference.CommunicationSetting.ModbusSettings.Single().DataBits);
        }

        [Fact]
        public void LoadRefusesAMissingOrAlreadyLoadedFile()
        {
            var configuration = new FDADeviceConfiguration();
            // A missing file makes Load return false instead of throwing.
            Assert.False(configuration.Load(DataPath("missing.xml")));
            Assert.True(configuration.Load(DataPath("config.xml")));
            // Loading config.xml a second time into the same configuration returns false, so a
            // configuration is filled only once.
            Assert.False(configuration.Load(DataPath("config.xml")));
        }
    }
}
