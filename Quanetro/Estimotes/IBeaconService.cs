/*
 * Declares beacon events carrying one beacon, a bool status, or beacon lists, plus a last-ID
 * setter and a string-keyed beacon dictionary.
 */
using System;
using System.Collections.Generic;

namespace Quanetro.Estimotes
{
    public interface IBeaconService
    {
        event EventHandler<Beacon> Ranging;
        event EventHandler<bool> StatusSignal;
        event EventHandler<List<Beacon>> Telemetry;
        event EventHandler<List<Beacon>> Debug;
        void SetlastBeaconID(string IDBEACON);
        Dictionary<string, Beacon> getDicListaRilevati();

    }
}
