using System;

namespace Quanetro.Estimotes
{
    /// <summary>
    /// One reading of a beacon (Major, Minor, signal) or its telemetry (ID, temperature, battery).
    /// </summary>
    public class Beacon
    {
        public string ID { get; set; }
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Rssi { get; set; }
        public int MeasuredPower { get; set; }
        public double Temperature { get; set; }
        public int BatteryPercentage { get; set; }
        public double BatteryVoltage { get; set; }

        /// <summary>
        /// Metres, from the log-distance path loss model: MeasuredPower is the signal at 1 m, and
        /// every 20 dB less is ten times farther (e.g. power -59, Rssi -65 gives 2 m).
        /// </summary>
        public double Distanza
        {
            get { return Math.Pow(10, (MeasuredPower - Rssi) / 20d); }
        }
    }
}
