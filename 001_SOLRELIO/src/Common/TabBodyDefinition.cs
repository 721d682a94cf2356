using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;
using DPI.Exceptions;

namespace SOLRELIO.Common
{
    [Serializable]
    public class TabBodyDefinition : ControlDefinition
    {
        #region Constructor

        public TabBodyDefinition()
            : base()
        {
            Name = "Body";
        }

        #endregion
    }
}
