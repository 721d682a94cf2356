/*
 * Contract for a localized string source that loads a resource file, looks up strings by key, and
 * raises LanguageChanged with the new culture.
 */
using System;
using SOLRELIO.Common;
using SOLRELIO.Core;
namespace SOLRELIO.Localization {
    /// <summary>
    /// Handlers receive only the culture string, not the sender.
    /// </summary>
    public delegate void LanguageChangedDelegate(string culture);

    /// <summary>
    /// The resource provider interface.
    /// </summary>
    public interface IResourceProvider : IDisposable {
        event LanguageChangedDelegate LanguageChanged;

        string GetString(string lookupString);

        string LanguageChange { get; set; }

        void Dispose();

        bool Load(string resourceFile);

        IDPIPackage Package { get; set; }
    }
}
