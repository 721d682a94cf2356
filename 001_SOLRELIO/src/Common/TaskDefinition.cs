/*
 * Task element with an integer priority read from "priority", plus an up/down group element with
 * no fields of its own.
 */
using SOLRELIO.Configuration;
using System;

namespace SOLRELIO.Common
{

    [Serializable]
    public class TaskDefinition : ElementDefinition
    {
        [ConfigXMLField("priority")]
        public int Priority { get; set; }
    }

    [Serializable]
    public class UpDownGroupDefinition : ElementDefinition
    {
    }


}
