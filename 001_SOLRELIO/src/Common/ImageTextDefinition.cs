/*
 * Declares an image text control type with no settings beyond those of ControlDefinition.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class ImageTextDefinition : ControlDefinition
    {
        #region Constructor

        public ImageTextDefinition() : base() { }

        #endregion

    }
}
