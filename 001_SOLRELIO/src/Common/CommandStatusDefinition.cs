using System;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Definition for a specific DAP Command Status
    /// </summary>
    [Serializable()]
    public class CommandStatusDefinition : ElementDefinition
    {
    }
}
