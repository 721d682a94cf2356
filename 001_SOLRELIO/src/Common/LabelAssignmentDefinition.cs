/*
 * Declares a label assignment widget whose constructor sets TypeOf to the fixed string LineText.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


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
