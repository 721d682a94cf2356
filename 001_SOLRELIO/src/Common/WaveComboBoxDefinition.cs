/*
 * Declares a wave combo box control type that takes WaveControlDefinition unchanged; its
 * constructor is empty and it adds no settings.
 */
using SOLRELIO;
using SOLRELIO.Configuration;
using SOLRELIO.UI;
using DPI.Util;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Runtime;
using System.Windows;


namespace SOLRELIO.Common
{
    /// <summary>
    /// Definition class which serves WaveComboBox Control
    /// </summary>
    [Serializable]
    public class WaveComboBoxDefinition : WaveControlDefinition
    {
        public WaveComboBoxDefinition()
        {
        }
    }
}
