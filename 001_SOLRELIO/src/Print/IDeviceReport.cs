/*
 * Declares a disposable report that takes a template path and turns a print group into a string.
 */
using System;
using SOLRELIO.Common;

namespace SOLRELIO.Print
{
    public interface IDeviceReport : IDisposable
    {
        void LoadTemplate(string templatePath);
        string Build(GroupDefinition printGroup);
    }
}
