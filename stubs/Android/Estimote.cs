// Stand-in for the Estimote SDK: a BeaconManager that, once connected, calls back OnServiceReady and,
// while it ranges, raises BeaconRanging for each reading of the stand-in beacon radio (BeaconRadio),
// and, while telemetry discovery is on, Telemetry for each telemetry reading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace EstimoteSdk.Recognition.Packets
{
    public class Beacon
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Rssi { get; set; }
        public int MeasuredPower { get; set; }
    }

    public class DeviceId
    {
        readonly string hex;
        public DeviceId(string hex) { this.hex = hex; }
        public string ToHexString() => hex;
    }

    public class EstimoteTelemetry
    {
        public DeviceId DeviceId { get; set; }
        public double Temperature { get; set; }
        public int BatteryPercentage { get; set; }
        public double BatteryVoltage { get; set; }
        public int Rssi { get; set; }
    }
}

namespace EstimoteSdk.Observation.Region.Beacon
{
    public class BeaconRegion
    {
        public string Identifier { get; }
        public string ProximityUUID { get; }
        public BeaconRegion(string identifier, string proximityUUID)
        {
            Identifier = identifier;
            ProximityUUID = proximityUUID;
        }
    }
}

namespace EstimoteSdk.Service
{
    using EstimoteSdk.Observation.Region.Beacon;
    using EstimoteSdk.Recognition.Packets;

    /// <summary>
    /// The stand-in radio: what the phone's Bluetooth receives. Each Receive is one ranging
    /// reading of the beacons in range; each ReceiveTelemetry one telemetry reading.
    /// </summary>
    public static class BeaconRadio
    {
        internal static event Action<IList<Beacon>> Reading;
        internal static event Action<IList<EstimoteTelemetry>> TelemetryReading;

        public static void Receive(IList<Beacon> beacons) => Reading?.Invoke(beacons);
        public static void ReceiveTelemetry(IList<EstimoteTelemetry> telemetries) => TelemetryReading?.Invoke(telemetries);
    }

    public class BeaconManager
    {
        public interface IServiceReadyCallback
        {
            void OnServiceReady();
        }

        public interface ITelemetryListener
        {
            void OnTelemetriesFound(IList<EstimoteTelemetry> telemetries);
        }

        public class BeaconRangingEventArgs : EventArgs
        {
            public BeaconRegion Region { get; set; }
            public IList<Beacon> Beacons { get; set; }
        }

        public class TelemetryEventArgs : EventArgs
        {
            public IList<EstimoteTelemetry> Telemetries { get; set; }
        }

        public event EventHandler<BeaconRangingEventArgs> BeaconRanging;
        public event EventHandler<TelemetryEventArgs> Telemetry;
        readonly List<BeaconRegion> ranging = new List<BeaconRegion>();
        ITelemetryListener telemetryListener;
        bool connected, discovering;

        public BeaconManager(Android.Content.Context context)
        {
            BeaconRadio.Reading += beacons =>
            {
                foreach (BeaconRegion region in ranging.ToList())
                    BeaconRanging?.Invoke(this, new BeaconRangingEventArgs { Region = region, Beacons = beacons.ToList() });
            };
            BeaconRadio.TelemetryReading += telemetries =>
            {
                if (!discovering)
                    return;
                telemetryListener?.OnTelemetriesFound(telemetries);
                Telemetry?.Invoke(this, new TelemetryEventArgs { Telemetries = telemetries.ToList() });
            };
        }

        public void Connect(IServiceReadyCallback callback)
        {
            connected = true;
            // Calls back at once, on the caller's thread, while the Estimote SDK calls
            // OnServiceReady later, once its background service is bound.
            callback.OnServiceReady();
        }

        public void Disconnect()
        {
            connected = discovering = false;
            ranging.Clear();
        }

        public void StartRanging(BeaconRegion region)
        {
            if (connected && !ranging.Any(r => r.Identifier == region.Identifier))
                ranging.Add(region);
        }

        public void StopRanging(BeaconRegion region) => ranging.RemoveAll(r => r.Identifier == region.Identifier);

        public void SetTelemetryListener(ITelemetryListener listener) => telemetryListener = listener;

        public string StartTelemetryDiscovery()
        {
            discovering = connected;
            return "telemetry";
        }

        public void StopTelemetryDiscovery() => discovering = false;
    }
}
