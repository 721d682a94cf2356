/*
 * Declares a plain item element with nothing added to ElementDefinition.
 */
using System;
using SOLRELIO.Configuration;
using DPI.Util;

namespace SOLRELIO.Common
{
    [Serializable]
    public class ItemDefinition : ElementDefinition
    {
        public ItemDefinition()
        {

        }
    }
}
