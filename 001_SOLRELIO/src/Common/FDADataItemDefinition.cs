/*
 * FDA variable definition that also carries an AccessType. Unlike the other properties in these
 * files, it has no ConfigXMLField attribute.
 */
using SOLRELIO.Configuration;
using System;

namespace SOLRELIO.Common
{
    [Serializable()]
    public class FDADataItemDefinition : FDAVariableDefinition, IConfigurationElement
    {
        private AccessType accessType;
        public AccessType AccessType
        {
            get { return accessType; }
            set { accessType = value; }
        }

    }
}
