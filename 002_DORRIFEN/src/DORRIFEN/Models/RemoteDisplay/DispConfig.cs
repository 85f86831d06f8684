/*
 * Remote display settings held as public int and float fields. As a struct, it is copied on
 * assignment and when passed by value, so changes to a copy do not reach the original. A default
 * instance has every field set to zero.
 */
namespace DORRIFEN.Models.RemoteDisplay
{
    /// <summary>
    /// Remote display configuration values
    /// </summary>
    public struct DispConfig
    {
        public int batteryIndicator;
        public float brightnessDay;
        public float brightnessNight;
        public int currentBackground;
        public int dayNight;
        public float dayNightThreshold;
        public float dimmingDelay;
        public int footrestOperationIndication;
        public int language;
        public int liftOperationIndication;
        public int measurementSystem;
        public int mileageIndicator;
        public int screenBackground;
        public int speedIndicator;
        public int speedPot;
        public int tiltAndReclineOperationIndication;
        public int timeFormat;
        public int timeIndicator;
        public int tripOdometer;
    }
}
