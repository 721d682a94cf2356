using System;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Feature expressions that enable and show a control.
    /// </summary>
    [Serializable]
    public class ControlStateDefinition : ElementDefinition
    {
        [ConfigXMLField("enableIf")]
        public string EnableIf { get; set; }

        [ConfigXMLField("visibleIf")]
        public string VisibleIf { get; set; }
    }
}
