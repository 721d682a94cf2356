/*
 * Checks ResourceProvider against the language files in the test output folder. It covers lookup
 * by ID, unknown keys coming back as themselves, a culture change and its event, English as the
 * fallback, and list and line-break markup turned into plain text.
 */
using System;
using System.Collections.Generic;
using SOLRELIO.Core;
using SOLRELIO.Localization;
using Xunit;

namespace ProcessViz.Tests.Solrelio
{
    public class LocalizationTests
    {
        /// <summary>
        /// A resource provider over the test output folder, which holds the shipped
        /// Languages/en-US/Application.lang and the hand-made de-DE one.
        /// </summary>
        internal static ResourceProvider Provider(string culture)
        {
            // The package is rooted at the output folder, so culture files resolve under its
            // Languages folder.
            var provider = new ResourceProvider { Package = new SOLRELIOPackage(AppContext.BaseDirectory) };
            provider.SetCurrentUICulture(culture);
            return provider;
        }

        [Fact]
        public void StringsComeFromTheCultureFileAndFollowALanguageChange()
        {
            using (var provider = Provider("en-US"))
            {
                Assert.Equal("Not Available", provider.GetString("NotAvailable"));
                // An ID with no text returns the ID itself rather than null.
                Assert.Equal("NoSuchKey", provider.GetString("NoSuchKey"));

                var raised = new List<string>();
                provider.LanguageChanged += culture => raised.Add(culture + ":" + provider.GetString("OK"));
                // Setting LanguageChange raises LanguageChanged after the new strings are in
                // place, so the handler already reads the de-DE text.
                provider.LanguageChange = "de-DE";

                // The first of two texts with one ID is kept; the en-US strings are gone.
                Assert.Equal(new[] { "de-DE:Gut" }, raised);
                Assert.Equal("NotAvailable", provider.GetString("NotAvailable"));
            }
        }

        [Fact]
        public void AnUnknownCultureFallsBackToEnglish()
        {
            using (var provider = Provider("xx-XX"))
            {
                Assert.Equal("Not Available", provider.GetString("NotAvailable"));
                // A blank key gives an empty string, not the key.
                Assert.Equal(string.Empty, provider.GetString(" "));
                Assert.False(provider.Load("missing.lang"));
            }
        }

        [Fact]
        public void ListAndLineBreakMarkupBecomesPlainText()
        {
            using (var provider = Provider("de-DE"))
            {
                Assert.Equal("•  eins\r\n•  zwei\r\n\r\nEnde\r\nZeile", provider.GetString("Steps"));
            }
        }
    }
}
