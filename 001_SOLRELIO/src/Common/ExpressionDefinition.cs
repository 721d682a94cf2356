/*
 * Configuration element types for expressions. The comparison form carries a variable name and an
 * untyped pre-condition read from "preCondition". The enum-equality and OR forms add no fields of
 * their own.
 */
using SOLRELIO.Configuration;
using System;

namespace SOLRELIO.Common
{
    [Serializable]

    public class ExpressionDefinition : ElementDefinition
    {
    }

    [Serializable]
    public class ComparisonExpressionDefinition : ExpressionDefinition
    {
        [ConfigXMLField("preCondition")]
        public Object PreCondition { get; set; }

        [ConfigXMLField("varName")]
        public string VarName { get; set; }
    }

    [Serializable]
    public class EnumEqualExprDefinition : ComparisonExpressionDefinition
    {
    }

    [Serializable]
    public class OrExprDefinition : ExpressionDefinition
    {
    }
}
