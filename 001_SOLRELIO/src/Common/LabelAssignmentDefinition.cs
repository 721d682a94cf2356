using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;
using DPI.Exceptions;


namespace SOLRELIO.Common
{
    [Serializable]
    public class LabelAssignmentDefinition : WidgetDefinition
    {
        #region Constructor
        public LabelAssignmentDefinition()
        {
            TypeOf = "LineText";
        }
        #endregion

    }
}
