using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;
using DPI.Exceptions;


namespace SOLRELIO.Common
{
    [Serializable]
    public class ValveDashboardDefinition : WidgetDefinition
    {
        public ValveDashboardDefinition()
        { }
    }
}
