using System;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Formatter of the formatterSection; Type names the IValueFormatter class to create.
    /// </summary>
    [Serializable]
    public class FormatterDefinition : ElementDefinition
    {
    }
}
