using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;


namespace SOLRELIO.Common
{
   /// <summary>
    /// Definition class for DtmAlert Control Definition
   /// </summary>
    [Serializable]
    public class DTMAlertGroupDefinition : WidgetDefinition
    {
       /// <summary>
       /// Constructor
       /// </summary>
       public DTMAlertGroupDefinition()
            : base()
        {       
        }             
    }
}
