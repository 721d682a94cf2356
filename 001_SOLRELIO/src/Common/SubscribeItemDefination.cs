/*
 * Declares a subscribe item element with nothing added to ElementDefinition.
 */
using System;
using SOLRELIO.Configuration;
using DPI.Util;

namespace SOLRELIO.Common
{
    [Serializable]
    public class SubscribeItemDefination : ElementDefinition
    {
        public SubscribeItemDefination()
        {

        }
    }
}
