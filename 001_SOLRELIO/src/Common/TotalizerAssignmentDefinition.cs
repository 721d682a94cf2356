/*
 * Control definition for a totalizer assignment; it adds no members beyond ControlDefinition.
 */
namespace SOLRELIO.Common
{
    using System;
    using SOLRELIO.Configuration;
    using SOLRELIO.Util;
    using SOLRELIO.Core;

    [Serializable()]
    public class TotalizerAssignmentDefinition : ControlDefinition
    {
    }

}
