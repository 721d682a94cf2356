/*
 * Declares a version element with no members beyond ElementDefinition.
 */
using System;

namespace SOLRELIO.Common
{
    [Serializable]
    public class VersionDefinition : SOLRELIO.Configuration.ElementDefinition
    {

    }
}
