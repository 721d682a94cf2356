using SOLRELIO.Network;

namespace SOLRELIO.Validators
{
    /// <summary>
    /// A validator of the validatorSection, created by the device from the type the definition
    /// names and kept by name (IDevice.GetValidator).
    /// </summary>
    public interface IValidator
    {
        /// <summary>
        /// Sets the device whose values the validator checks.
        /// </summary>
        void SetDevice(IDevice device);

        /// <summary>
        /// Initializes the validator once its device is set.
        /// </summary>
        void InitializeValidator();
    }
}
