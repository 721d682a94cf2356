/*
 * Declares the control contracts: a container that holds a ControlCollection and adds controls
 * from definitions or removes them by name; a disposable control tied to a definition, controller
 * and device; and a factory that builds widgets and controls from definitions.
 */
using System;
using System.Windows;
using SOLRELIO.Common;
using SOLRELIO.Data;
using SOLRELIO.Network;

namespace SOLRELIO.UI
{
    public interface IContainerControl
    {
        ControlCollection ControlList { get; set; }

        void AddControl(ControlDefinition controlDefinition);
        void RemoveControl(string name);
    }

    public interface IControl : IDisposable
    {
        ControlDefinition Definition { get; set; }
        IWidgetController Controller { get; set; }
        IDevice Device { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }

        void Initialize();
        void Close();
    }

    public interface IControlFactory
    {
        /// <summary>
        /// Unlike CreateControl, this takes the IDPIContainer and the device directly rather than a
        /// controller.
        /// </summary>
        IWidget CreateWidget(IDPIContainer dpiContainer, IDevice device, IContainerControl DPIContainer, ControlDefinition controlDefinition);

        IControl CreateControl(IWidgetController widget,
                               IContainerControl DPIContainer, 
                               ControlDefinition controlDefinition);

        /// <summary>
        /// Takes an existing control along with the CreateControl arguments and returns an
        /// IControl, which may be the one passed in.
        /// </summary>
        IControl InitializeControl(IControl uiElement,
                                   IWidgetController widget,
                                   IContainerControl DPIContainer,
                                   ControlDefinition controlDefinition);

        int GetTabOrder();
    }
}
