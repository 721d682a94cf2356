/*
 * Plain data object carrying the text, caption, button layout, icon and preset options of one
 * message box; DPIMessageBox builds it and the message box window reads it as its data context.
 * Each constructor assigns only the fields it receives, so the rest keep their type's default
 * values.
 */
using System.ComponentModel;
using System.Windows;
using SOLRELIO.Common;

// View model of the DPIMessageBox
namespace SOLRELIO.Windows
{
    public class DPIMessageBoxModel
    {
        /// <summary>
        /// The only constructor that picks a non-None icon by default: Asterisk.
        /// </summary>
        public DPIMessageBoxModel(string message)
            : this(message, string.Empty, DPIMessageBoxButtons.OK, MessageBoxImage.Asterisk)
        { 
        }
        public DPIMessageBoxModel(string message, string caption)
            : this(message, caption, DPIMessageBoxButtons.OK)
        { 
        }
        public DPIMessageBoxModel(string message, string caption, DPIMessageBoxButtons button)
            : this(message, caption, button, MessageBoxImage.None)
        { 
        }
        public DPIMessageBoxModel(string message, string caption, DPIMessageBoxButtons button, MessageBoxImage icon)
        {
            this.Message = message;
            this.Caption = caption;
            this.Button = button;
            // Icon holds the numeric value of MessageBoxImage, for example Asterisk becomes 64 and
            // Error becomes 16.
            this.Icon = (int)icon;   
        }
        public DPIMessageBoxModel(string message, string caption, DPIMessageBoxButtons button, MessageBoxImage icon,
            DPIMessageBoxResults result)
        {
            this.Message = message;
            this.Caption = caption;
            this.Button = button;
            this.Icon = (int)icon;
            this.Result = result;
        }
        /// <summary>
        /// Takes option before result; the seven-argument constructor takes result before option,
        /// so argument order decides which one runs.
        /// </summary>
        public DPIMessageBoxModel(string message, string caption, DPIMessageBoxButtons button, MessageBoxImage icon,
            MessageBoxOptions option, DPIMessageBoxResults result)
        {
            this.Message = message;
            this.Caption = caption;
            this.Button = button;
            this.Icon = (int)icon;
            this.Option = option;
            this.Result = result;
        }
        /// <summary>
        /// The only constructor that stores an owner window; the others leave owner null.
        /// </summary>
        public DPIMessageBoxModel(Window owner, string message, string caption, DPIMessageBoxButtons button, MessageBoxImage icon,
            DPIMessageBoxResults result)
        {
            this.owner = owner;
            this.Message = message;
            this.Caption = caption;
            this.Button = button;
            this.Icon = (int)icon;
            this.Result = result;
        }
        /// <summary>
        /// Result and Option are left at their zero values here.
        /// </summary>
        public DPIMessageBoxModel(string message, string caption, DPIMessageBoxButtons button,
            MessageBoxImage icon, DPIMessageBoxDefaultButton defaultButton)
        {
            this.Message = message;
            this.Caption = caption;
            this.Button = button;
            this.Icon = (int)icon;
            this.DefaultButton = defaultButton;
        }
        public DPIMessageBoxModel(string message, string caption, DPIMessageBoxButtons button,
            MessageBoxImage icon, MessageBoxOptions option, DPIMessageBoxDefaultButton defaultButton)
        {
            this.Message = message;
            this.Caption = caption;
            this.Button = button;
            this.Icon = (int)icon;
            this.Option = option;
            this.DefaultButton = defaultButton;
        }
        /// <summary>
        /// Sets every field except owner; DPIMessageBox uses it for its fullest owner-less
        /// overload.
        /// </summary>
        public DPIMessageBoxModel(string message, string caption, DPIMessageBoxButtons button, MessageBoxImage icon,
          DPIMessageBoxResults result, MessageBoxOptions option, DPIMessageBoxDefaultButton defaultButton)
        {
            this.Message = message;
            this.Caption = caption;
            this.Button = button;
            this.Icon = (int)icon;
            this.Result = result;
            this.Option = option;
            this.DefaultButton = defaultButton;
        }
        public Window owner { get; set; }
        /// <summary>
        /// These DefaultValue attributes are metadata only; a field no constructor set holds
        /// default(T), which for DefaultButton need not be Abort.
        /// </summary>
        [DefaultValue(null)]
        public string Message { get; set; }

        [DefaultValue(null)]
        public string Caption { get; set; }

        [DefaultValue(DPIMessageBoxButtons.OK)]
        public DPIMessageBoxButtons Button { get; set; }

        /// <summary>
        /// Typed int rather than MessageBoxImage, so compare it against (int)MessageBoxImage
        /// values.
        /// </summary>
        [DefaultValue(MessageBoxImage.None)]
        public int Icon { get; set; }

        [DefaultValue(MessageBoxOptions.None)]
        public MessageBoxOptions Option { get; set; }
        [DefaultValue(DPIMessageBoxResults.None)]
        public DPIMessageBoxResults Result { get; set; }
        [DefaultValue(DPIMessageBoxDefaultButton.Abort)]
        public DPIMessageBoxDefaultButton DefaultButton { get; set; } 
    }
}
