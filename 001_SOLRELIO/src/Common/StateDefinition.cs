using System;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    /// <summary>
    /// A state of a widget, or, as a child of one, the enabled and visible state it gives the
    /// control of the same name. Only the attributes given in the XML are applied.
    /// </summary>
    [Serializable]
    public class StateDefinition : ElementDefinition
    {
        private bool _Enabled;
        private bool _Visible;

        [ConfigXMLField("enabled")]
        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                IsEnableMentioned = true;
                _Enabled = value;
            }
        }

        [ConfigXMLField("visible")]
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                IsVisibleMentioned = true;
                _Visible = value;
            }
        }

        public bool IsEnableMentioned { get; set; }

        public bool IsVisibleMentioned { get; set; }
    }
}
