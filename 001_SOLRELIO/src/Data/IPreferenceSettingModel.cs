using SOLRELIO.Common;
using SOLRELIO.Core;
namespace SOLRELIO.Data {
    /// <summary>
    /// IPreferenceSettingModel is the interface to save and get preferences.
    /// </summary>
    public interface IPreferenceSettingModel {
        /// <summary>
        /// Saves the preference setting.
        /// </summary>
        /// <param name="prefernce">The prefernce.</param>
        DiagnosticInfo SavePreferenceSetting(Preference prefernce);
        /// <summary>
        /// Gets the preference setting.
        /// </summary>
        Preference GetPreferenceSetting();
        /// <summary>
        /// Saves the modbus communication setting.
        /// </summary>
        /// <param name="modbusSetting">The modbus setting.</param>
        /// <param name="oldValue">The old value.</param>
        DiagnosticInfo SaveModbusCommunicationSetting(ModbusSetting modbusSetting, string oldValue);
        /// <summary>
        /// Saves the HART communication setting.
        /// </summary>
        /// <param name="hartSetting">The hart setting.</param>
        DiagnosticInfo SaveHARTCommunicationSetting(HARTSetting hartSetting);
    }
}
