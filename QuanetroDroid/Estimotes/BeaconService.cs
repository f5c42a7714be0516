/*
 * Wraps an Estimote BeaconManager to scan one beacon region and report telemetry and the nearest
 * beacon to shared code. Create connects the manager and wires its Telemetry and BeaconRanging
 * handlers; the SDK then calls OnServiceReady, which starts discovery and ranging until Stop. Each
 * ranging batch refreshes a static dictionary of nearby beacons, drops entries older than five
 * seconds and picks the nearest one. Ranging is raised once that beacon has stayed nearest for
 * GesDomus.Beacon_nCheckProssimita batches and differs from lastBeaconID. On ranged beacons,
 * Temperature holds a last-seen time in ticks.
 */
using System;
using System.Collections.Generic;

using Android;
using Android.App;
using Android.Runtime;
using Android.OS;
using Android.Content;

using EstimoteSdk.Service;
using EstimoteSdk.Observation.Region.Beacon;

using Quanetro.Estimotes;

using Android.Util;
using DomusLibData.BLL;

namespace Quanetro.Droid.Estimotes
{
    public class BeaconService : Java.Lang.Object, BeaconManager.IServiceReadyCallback, IBeaconService
    {
        BeaconManager beaconManager;

        /// <summary>
        /// Both dictionaries are static, so every instance shares them. They are keyed by Minor and
        /// Major joined with no separator. Distance strings are collected only in debug mode, and
        /// Create clears them.
        /// </summary>
        public static Dictionary<string, List<string>> listaDebugDistanze = new Dictionary<string, List<string>>();
        /// <summary>
        /// Holds the latest reading for each key, with Temperature set to DateTime.Now.Ticks when
        /// it was stored.
        /// </summary>
        public static Dictionary<string, Beacon> listaBeaconRilevati = new Dictionary<string, Beacon>();
        /// <summary>
        /// Set through SetlastBeaconID and compared against Minor+Major. A beacon matching it is
        /// never reported through Ranging and does not raise Beacon_isSegnaleVicino.
        /// </summary>
        public string lastBeaconID = "";
        /// <summary>
        /// Current candidate for nearest beacon, together with the number of consecutive batches it
        /// has stayed nearest.
        /// </summary>
        Beacon BeaconVicino = null;
        int BeaconVicino_Volte = 0;
        string scanId;
        bool isScanning;

        public event EventHandler<List<Beacon>> Telemetry;
        public event EventHandler<Beacon> Ranging;
        public event EventHandler<bool> StatusSignal;
        public event EventHandler<List<Beacon>> Debug;


        public void Create(global::Android.Content.Context context)
        {
            listaDebugDistanze.Clear();
            beaconManager = new BeaconManager(context);
            beaconManager.Connect(this);

            beaconManager.Telemetry += (object sender, BeaconManager.TelemetryEventArgs e) =>
            {
                List<Beacon> beacons = new List<Beacon>();

                if (e.Telemetries.Count > 0)
                {
                    foreach (var telemetry in e.Telemetries)
                    {
                        // Telemetry beacons carry the real temperature and a hex device ID. They
                        // never enter listaBeaconRilevati.
                        var b = new Beacon()
                        {
                            Temperature = (double)telemetry.Temperature,
                            BatteryPercentage = (int)telemetry.BatteryPercentage,
                            BatteryVoltage = (double)telemetry.BatteryVoltage,
                            Rssi = telemetry.Rssi,
                            ID = telemetry.DeviceId.ToHexString(),
                        };

                        beacons.Add(b);
                    }
                }


                // Raised on every telemetry callback, even when the list is empty.
                Telemetry?.Invoke(this, beacons);
            };

            beaconManager.BeaconRanging += (object sender, BeaconManager.BeaconRangingEventArgs e) =>
            {
                List<Beacon> lb = new List<Beacon>();
                
                if (e.Beacons.Count > 0)
                {
                    foreach (var beacon in e.Beacons)
                    {
                        var b = new Beacon
                        {
                            MeasuredPower = beacon.MeasuredPower,
                            Rssi = beacon.Rssi,
                            Major = beacon.Major,
                            Minor = beacon.Minor,
                        };

                        // Only beacons at or within the discard distance are stored. Farther
                        // readings are ignored, but older entries for them stay until they expire.
                        if (b.Distanza <= GesDomus.Beacon_metriDaScartare)
                        {
                            AggiungiBeaconALista(b);
                            if (GesDomus.isDebug)
                            {
                                AggiungiBeaconDebug(b);
                            }
                        }
                    }

                    // Expired keys are collected first and removed after the loop, because
                    // removing from a Dictionary while enumerating it throws. Example: an entry
                    // stored at 10:00:00 and checked at 10:00:06 gives a cutoff of 10:00:01, which
                    // is later than the stored ticks, so the entry is removed.
                    List<string> ToDelete = new List<string>();
                    foreach (KeyValuePair<string, Beacon> kvp in listaBeaconRilevati)
                    {
                        DateTime dt = DateTime.Now;
                        dt = dt.AddSeconds(-5);

                        if (dt.Ticks > kvp.Value.Temperature)
                        {
                            ToDelete.Add(kvp.Key);
                            
                        }
                        else
                        {
                            lb.Add(kvp.Value);
                        }
                    }

                    foreach (string s in ToDelete)
                    {
                        listaBeaconRilevati.Remove(s);
                    }


                    // With one fresh beacon left, it is passed to SalvaBeaconVicino without the
                    // Beacon_metriProssimita check used in the branch below.
                    if (lb.Count == 1)
                    {
                        SalvaBeaconVicino(lb[0]);

                        //verifica se è diverso dall'ultimo visto          
                        if (lb[0].Minor.ToString() + lb[0].Major.ToString() != lastBeaconID)
                        {
                            GesDomus.Beacon_isSegnaleVicino = true;
                        }
                        else
                        {
                            GesDomus.Beacon_isSegnaleVicino = false;
                        }

                    }
                    else if (lb.Count > 1)
                    {
                        // Starting at 10 means beacons at 10 or more are never picked. Only the
                        // first of the nearest passes through SalvaBeaconVicino in one pass, so
                        // its streak is not reset by a farther beacon read before it.
                        double minDist = 10;
                        // devo prendere il più vicino
                        foreach (Beacon bc in lb)
                        {
                            if (bc.Distanza < minDist)
                            {
                                minDist = bc.Distanza;
                            }
                        }
                        foreach (Beacon bc in lb)
                        {
                            if (bc.Distanza <= minDist)
                            {
                                // Example: fresh distances 2.5, 1.2 and 1.2 give minDist 1.2, so
                                // the second beacon is taken. If 1.2 exceeds
                                // Beacon_metriProssimita, no streak advances and the signal is
                                // cleared.
                                if (bc.Distanza <= GesDomus.Beacon_metriProssimita)
                                {
                                    SalvaBeaconVicino(bc);

                                    //verifica se è diverso dall'ultimo visto          
                                    if (bc.Minor.ToString() + bc.Major.ToString() != lastBeaconID)
                                    {
                                        GesDomus.Beacon_isSegnaleVicino = true;
                                    }
                                    else
                                    {
                                        GesDomus.Beacon_isSegnaleVicino = false;
                                    }
                                }
                                else
                                {
                                    GesDomus.Beacon_isSegnaleVicino = false;
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Reached when every stored entry has just expired.
                        GesDomus.Beacon_isSegnaleVicino = false;
                    }
                }
                else
                {
                    // A batch with no beacons also skips the expiry pass, so stale entries stay
                    // until a non-empty batch arrives.
                    GesDomus.Beacon_isSegnaleVicino = false;
                }
            };


            // Registers a TelemetryDalrolio, whose callback does nothing.
            beaconManager.SetTelemetryListener(new TelemetryDalrolio());
            beaconManager.Connect(this);
        }

        /// <summary>
        /// On the first call, b seeds BeaconVicino, so the key matches and the count starts at 1.
        /// Example with Beacon_nCheckProssimita = 3: the same beacon in three straight calls counts
        /// 1, 2, 3 and raises Ranging on the third. A different beacon resets the count to 0 and
        /// becomes the candidate. Because the check is for equality, a long streak raises Ranging
        /// only once. The event carries the first reading of the streak, since BeaconVicino is not
        /// replaced while the key matches.
        /// </summary>
        private void SalvaBeaconVicino(Beacon b)
        {
            if (BeaconVicino == null)
            {
                BeaconVicino = b;
            }
            string kDft = BeaconVicino.Minor.ToString() + "-" + BeaconVicino.Major.ToString();
            string NewBeacon = b.Minor.ToString() + "-" + b.Major.ToString();
            if (kDft == NewBeacon)
            {
                BeaconVicino_Volte++;
            }
            else
            {
                BeaconVicino_Volte = 0;
                BeaconVicino = b;
            }

            if (BeaconVicino_Volte == GesDomus.Beacon_nCheckProssimita)
            {
                //verifica che non sia lo stesso di prima, se lo è lo scarto
                if (b.Minor.ToString() + b.Major.ToString() != lastBeaconID)
                {
                    Ranging?.Invoke(this, BeaconVicino);
                    
                }
                else
                {
                    // A candidate equal to lastBeaconID restarts its count, so it can never reach
                    // the threshold while it stays that ID.
                    BeaconVicino_Volte = 0;
                }
            }
        }

        /// <summary>
        /// Stamps the reading with the current ticks and overwrites any entry for the same key, so
        /// only the newest reading per beacon is kept.
        /// </summary>
        private void AggiungiBeaconALista(Beacon b)
        {
            b.Temperature = DateTime.Now.Ticks;
            string key = b.Minor.ToString() + b.Major.ToString();

            if (listaBeaconRilevati.ContainsKey(key))
            {
                listaBeaconRilevati[key] = b;
            }
            else
            {
                listaBeaconRilevati.Add(key, b);
            }
        }

        /// <summary>
        /// Appends each accepted distance, formatted with the current culture, to an unbounded list
        /// per key.
        /// </summary>
        private void AggiungiBeaconDebug(Beacon b)
        {
            string key = b.Minor.ToString() + b.Major.ToString();

            if (listaDebugDistanze.ContainsKey(key))
            {
                listaDebugDistanze[key].Add(b.Distanza.ToString());
            }
            else
            {
                List<string> ilb = new List<string>();
                ilb.Add(b.Distanza.ToString());
                listaDebugDistanze.Add(key, ilb);
            }
        }

        /// <summary>
        /// Does nothing unless OnServiceReady has run. Stops discovery and ranging for the same
        /// region values used to start them, but leaves the manager connected.
        /// </summary>
        public void Stop()
        {
            if (!isScanning)
                return;

            isScanning = false;
            beaconManager.StopTelemetryDiscovery();

            beaconManager.StopRanging(new BeaconRegion("domus", "B9407F30-F5F8-466E-AFF9-25556B57FE6D"));
        }

        /// <summary>
        /// Called by the SDK once Connect has bound the service; ranging and telemetry discovery
        /// begin only here.
        /// </summary>
        public void OnServiceReady()
        {
            isScanning = true;
            scanId = beaconManager.StartTelemetryDiscovery();
            beaconManager.StartRanging(new BeaconRegion("domus", "B9407F30-F5F8-466E-AFF9-25556B57FE6D"));

        }

        /// <summary>
        /// Create must have run first, otherwise beaconManager is null.
        /// </summary>
        public void Dispose()
        {
            beaconManager.Disconnect();
            base.Dispose();
        }

        public void SetlastBeaconID(string IDBEACON)
        {
            lastBeaconID = IDBEACON;
        }
        public Dictionary<string, Beacon> getDicListaRilevati()
        {
            // Returns a new dictionary, so callers can enumerate it while ranging changes the
            // static one. The Beacon objects themselves are shared, not copied.
            return new Dictionary<string, Beacon>(listaBeaconRilevati);
        }
    }
}
