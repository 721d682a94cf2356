using System;

namespace SOLRELIO.Configuration {
    /// <summary>
    /// A general configuration presentation. The configuration reader will create a Configuration object and populate it with the configuration read from the configuration file.
    /// </summary>
    public interface IConfiguration : IDisposable {
        /// <summary>
        /// Adds the section.
        /// </summary>
        /// <param name="section">The section.</param>
        void AddSection(Section section);

        /// <summary>
        /// Gets the section.
        /// </summary>
        /// <param name="sectionName">Name of the section.</param>
        Section GetSection(string sectionName);

        /// <summary>
        /// Determines whether the specified section name has section.
        /// </summary>
        /// <param name="sectionName">Name of the section.</param>
        /// <returns>
        /// 	<c>true</c> if the specified section name has section; otherwise, <c>false</c>.
        /// </returns>
        bool HasSection(string sectionName);

        /// <summary>
        /// Removes the section.
        /// </summary>
        /// <param name="section">The section.</param>
        void RemoveSection(Section section);

        /// <summary>
        /// Removes the section.
        /// </summary>
        /// <param name="sectionName">Name of the section.</param>
        void RemoveSection(string sectionName);
        /// <summary>
        /// Loads the specified path.
        /// </summary>
        /// <param name="path">The path.</param>
        bool Load(string path);
    }

    /// <summary>
    /// Represent a configuration node.
    /// </summary>
    public interface IConfigurationElement : IDisposable {

        /// <summary>
        /// Name
        /// </summary>
        string Name { get; } 

        ReadOnlyObservableConfigurationElementCollection Children { get; }

        IConfigurationElement Parent { get; set; }

        int Depth { get; set; }

        string IncludeIf { get; set; }

        string TypeOf { get; set; }

        string InsertBefore { get; set; }
        string InsertAfter { get; set; }
        bool InsertAtBeginning { get; set; }
        bool InsertAtEnd { get; set; }
        int ElementIndex { get; set; }
        /// <summary>
        /// Gets the element.
        /// </summary>
        /// <param name="elementName">Name of the element.</param>
        IConfigurationElement GetElement(string elementName);

        /// <summary>
        /// Determines whether the specified element name contains element.
        /// </summary>
        /// <param name="elementName">Name of the element.</param>
        /// <returns>
        /// 	<c>true</c> if the specified element name contains element; otherwise, <c>false</c>.
        /// </returns>
        bool ContainsElement(string elementName);

        /// <summary>
        /// Removes the element.
        /// </summary>
        /// <param name="elementName">Name of the element.</param>
        void RemoveElement(string elementName);

        /// <summary>
        /// Removes the element.
        /// </summary>
        /// <param name="configElement">The config element element.</param>
        void RemoveElement(IConfigurationElement configElement);

        /// <summary>
        /// Adds the element.
        /// </summary>
        /// <param name="configElement">The configuration element.</param>
        void AddElement(IConfigurationElement configElement);

        /// <summary>
        /// Inserts the element.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="configElement">The configuration element.</param>

        void InsertElement(int index, IConfigurationElement configElement);
        /// <summary>
        /// Removes the element.
        /// </summary>
        /// <param name="position">The position.</param>
        void RemoveElement(int position);
        /// <summary>
        /// Gets the element count.
        /// </summary>
        int GetElementCount();
    }

    public interface ISection {

        string Name { get; }

    }
}
