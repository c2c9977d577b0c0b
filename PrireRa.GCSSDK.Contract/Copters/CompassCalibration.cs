/*
 * Compass calibration progress runs through steps 0 to 3, then Result 4. Negative values mark
 * Error and Canceled.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum CompassCalibrationStepState
    {
        Error = -10,
        Canceled = -9,
        Step1 = 0,
        Step2 = 1,
        Step3 = 2,
        Step4 = 3,
        Result = 4
    }
}
