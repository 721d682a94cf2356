using System;
using SOLRELIO.Configuration;
using DPI.Util;
using DPI.Exceptions;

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
