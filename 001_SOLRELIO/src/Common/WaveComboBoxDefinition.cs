using SOLRELIO;
using DPI.Collections;
using SOLRELIO.Common.Data;
using SOLRELIO.Configuration;
using DPI.DeviceRegistry;
using DPI.Exceptions;
using DPI.Graphics;
using DPI.Services;
using DPI.Services.Constant;
using DPI.Services.Logging;
using DPI.Services.ObjectRegistry;
using DPI.Services.Platform;
using SOLRELIO.UI;
using SOLRELIO.UI.UIServer;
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
