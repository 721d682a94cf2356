/*
 * Declares an image infos control type with no settings beyond those of ControlDefinition.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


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
