using System.Runtime.CompilerServices;


namespace SOLRELIO.DeviceUI {
    /// <summary>
    /// Various status of calibration.
    /// </summary>
    public enum CalibrationStatus {
        /// <summary>
        /// Status of ready to run.
        /// </summary>
        ReadytoRun,
        /// <summary>
        /// Status of starting.
        /// </summary>
        Starting,
        /// <summary>
        /// Calibration in progress.
        /// </summary>
        InProgress,
        /// <summary>
        /// Successfully completed.
        /// </summary>
        Success,
        /// <summary>
        /// Calibration failed.
        /// </summary>
        Failure,
        /// <summary>
        /// Calibration not started.
        /// </summary>
        NotStarted
    }
}
