/*
 * Telemetry listener for the BeaconManager; its OnTelemetriesFound ignores every batch it
 * receives.
 */
using System;
using System.Collections.Generic;

using EstimoteSdk.Service;
using EstimoteSdk.Observation.Region.Beacon;
using EstimoteSdk.Recognition.Packets;

namespace Quanetro.Droid.Estimotes
{
    public class TelemetryDalrolio : Java.Lang.Object, BeaconManager.ITelemetryListener
    {
        public void OnTelemetriesFound(IList<EstimoteTelemetry> telemetries)
        {
        }
    }
}
