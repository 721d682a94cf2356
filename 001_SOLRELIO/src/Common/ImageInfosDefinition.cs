using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;
using DPI.Exceptions;


namespace SOLRELIO.Common
{
    [Serializable]
    public class ImageInfosDefinition : ControlDefinition 
    {
        #region Constructor

        public ImageInfosDefinition() : base() { }

        #endregion

    }
}
