/*
 * Declares a text block type that takes WaveControlDefinition unchanged.
 */
using System;
using System.Runtime;

namespace SOLRELIO.Common
{
    [Serializable]
    public class TextBlockDefinition : WaveControlDefinition
    {
        public TextBlockDefinition() { }

    }
}
