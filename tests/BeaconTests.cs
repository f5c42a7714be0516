/*
 * Drives the app's beacon handling in two ways. End to end, a Phone attached to a test Server
 * takes text commands that feed beacon readings, and the test waits for the screen text. Directly,
 * readings are pushed into a BeaconService through BeaconRadio.Receive. Both paths share
 * GesDomus's static settings and the static BeaconService.listaBeaconRilevati, so Ranged empties
 * that list before each direct test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DomusLibData.BLL;
using EstimoteSdk.Service;
using Quanetro.Droid.Estimotes;
using Xunit;
using RadioBeacon = EstimoteSdk.Recognition.Packets.Beacon;

namespace Quanetro.Tests
{
    public class BeaconTests
    {
        /// <summary>Five readings of beacon MINOR (major 100) at 0.35 m, the beacons left behind at 3.5 m.</summary>
        static void Approach(Phone phone, int minor, params int[] left)
        {
            // Each reading is minor, major, rssi and measured power. Five readings cover the
            // streak of 4 that Settings reports in the setup test. By Distanza, -50 against -59
            // gives about 0.355 m and -70 gives about 3.548 m.
            for (int i = 0; i < 5; i++)
                phone.Do("beacon " + minor + " 100 -50 -59" + string.Concat(left.Select(l => " " + l + " 100 -70 -59")));
        }

        [Fact]
        public void TheNearestBeaconOpensItsArtworkOnce()
        {
            using var server = new Server();
            using var phone = new Phone(server.Url);
            phone.ToTabs();
            Approach(phone, 1);
            phone.WaitFor("tabs: Home | [I mosaici della Basilica]", "IL PAVONE", "Un pavone tra tralci di vite.");
            phone.Do("tap Home");
            phone.WaitFor("tabs: [Home]");
            // Approaching beacon 1 again after leaving its card must not reopen it, so the
            // half-second sleep gives any wrongly raised card time to appear before the screen is
            // read.
            Approach(phone, 1);
            System.Threading.Thread.Sleep(500);
            Assert.Contains("tabs: [Home]", phone.Do("show"));
            // Beacon 2 near, with beacon 1 far, is a new nearest beacon, so its card opens.
            Approach(phone, 2, 1);
            phone.WaitFor("tabs: Home | [I mosaici della Basilica]", "I PESCI");
        }

        [Fact]
        public void B0OpensTheRatingAfterEnoughBeaconsAndB8TheArea()
        {
            using var server = new Server();
            using var phone = new Phone(server.Url);
            phone.ToTabs();
            // Inside the app this makes minor 5 the B0 key ("5100") and minor 6 the B8 key
            // ("6100").
            phone.Run(nameof(InApp.SetKeys));
            // Beacon 5 is approached once before any artwork, yet the test still reaches IL
            // PAVONE. The rating page is awaited only after beacons 1 to 4 have each been raised.
            Approach(phone, 5);
            Approach(phone, 1, 5);
            phone.WaitFor("IL PAVONE");
            Approach(phone, 2, 1);
            phone.WaitFor("I PESCI");
            Approach(phone, 3, 2);
            Approach(phone, 4, 3);
            Approach(phone, 5, 4);
            phone.WaitFor("[INFO]", "Grazie", "(stella.png)");
            Approach(phone, 6, 5);
            phone.WaitFor("[Territorio]", "IL TERRITORIO");
        }

        [Fact]
        public void TheSignalIconPulsesWhileANewBeaconIsNear()
        {
            using var server = new Server();
            using var phone = new Phone(server.Url);
            phone.ToTabs();
            phone.WaitWithout("signal4.png");
            phone.Do("beacon 1 100 -50 -59");
            phone.WaitFor("(signal4.png)");
        }

        [Fact]
        public void SetupShowsAndSavesTheSettingsListsTheBeaconsAndOpensNoCard()
        {
            using var server = new Server();
            using var phone = new Phone(server.Url);
            phone.ToTabs();
            phone.Run(nameof(InApp.OpenSetup));
            // The expected text pairs each field's value with the next field's name. 0.7 is
            // concatenated rather than typed out, so its decimal separator follows the current
            // culture.
            phone.WaitFor("[: 4]\nBeacon_metriDaScartare\n[: 5]\nBeacon_metriProssimita\n[: " + 0.7 + "]");
            Approach(phone, 1);
            phone.Do("beacon 1 100 -50 -59 9 100 -70 -59");
            // Beacon 9 has no card and is listed as ERROR. 0.4 m is 0.355 m rounded, and 3.5 m is
            // 3.548 m rounded.
            phone.WaitFor("N° beacon rilevati=2", "Il pavone  -  0.4 m", "ERROR  -  3.5 m");
            Assert.DoesNotContain("IL PAVONE", phone.Do("show"));
            phone.Do("type Beacon_nCheckProssimita 3");
            // One value that is not a number rejects the whole save, so Settings still reads 4 5
            // 0.7 although Beacon_nCheckProssimita was typed as 3.
            phone.Do("type Beacon_metriDaScartare quattro");
            phone.Do("tap SALVA VALORI");
            Assert.Equal("4 5 " + 0.7, phone.Run(nameof(InApp.Settings)));
            phone.Do("type Beacon_metriDaScartare 4");
            phone.Do("tap SALVA VALORI");
            phone.WaitFor("Orari");
            Assert.Equal("3 4 " + 0.7, phone.Run(nameof(InApp.Settings)));
        }

        [Fact]
        public void MainPageShowsTheRangedCardAndTheTelemetry()
        {
            using var server = new Server();
            using var phone = new Phone(server.Url);
            phone.ToTabs();
            phone.Run(nameof(InApp.ShowMainPage));
            Approach(phone, 1);
            phone.Do("telemetry a1b2 21.5 80 3.1 -60");
            // Only the id and the next three telemetry values appear in the awaited text. The last
            // value, -60, does not.
            phone.WaitFor("Il pavone\nMosaico, IV secolo\nUn pavone tra tralci di vite.", " a1b2 (" + 21.5 + "°C 80% " + 3.1 + ")");
        }

        /// <summary>
        /// Only minor and rssi vary between readings. A beacon's key is minor then major, so At(2,
        /// ...) is stored as "2100".
        /// </summary>
        public static RadioBeacon At(int minor, int rssi) => new RadioBeacon { Minor = minor, Major = 100, Rssi = rssi, MeasuredPower = -59 };

        /// <summary>A beacon service ranging on the stand-in radio, and the beacons it has raised.</summary>
        sealed class Ranged : IDisposable
        {
            public readonly BeaconService Service = new BeaconService();
            public readonly List<int> Raised = new List<int>();

            public Ranged()
            {
                // The list is static and outlives earlier tests, so it is emptied before the
                // service starts.
                BeaconService.listaBeaconRilevati.Clear();
                Service.Create(new Android.Content.Context());
                // Records the minor of every beacon the service raises, in order, for the asserts
                // to compare.
                Service.Ranging += (s, b) => Raised.Add(b.Minor);
            }

            public void Read(int times, params RadioBeacon[] beacons)
            {
                for (int i = 0; i < times; i++)
                    BeaconRadio.Receive(beacons);
            }

            public void Dispose() => Service.Dispose();
        }

        [Fact]
        public void ALoneBeaconIsRaisedOnceAfterTheStreakUnlessFarOrTheLastOne()
        {
            using var r = new Ranged();
            // At -80, Distanza is 10^(21/20), about 11.2 m. That is beyond the 5 m of
            // Beacon_metriDaScartare, so the reading is dropped and the near flag stays false.
            r.Read(6, At(1, -80));
            Assert.Empty(BeaconService.listaBeaconRilevati);
            Assert.False(GesDomus.Beacon_isSegnaleVicino);
            // At -65 the beacon is about 2.0 m away. One reading short of the streak raises
            // nothing, but it already sets Beacon_isSegnaleVicino.
            r.Read(GesDomus.Beacon_nCheckProssimita - 1, At(1, -65));
            Assert.Empty(r.Raised);
            Assert.True(GesDomus.Beacon_isSegnaleVicino);
            r.Read(5, At(1, -65));
            Assert.Equal(new[] { 1 }, r.Raised);

            // With 2100 set as the last beacon, beacon 2 is never raised however long its streak,
            // and the near flag is cleared.
            r.Service.SetlastBeaconID("2100");
            r.Read(10, At(2, -65));
            Assert.Equal(new[] { 1 }, r.Raised);
            Assert.False(GesDomus.Beacon_isSegnaleVicino);
        }

        [Fact]
        public void OfSeveralBeaconsTheNearestWithinProssimitaIsRaisedAndOldReadingsExpire()
        {
            using var r = new Ranged();
            // -62 and -61 give about 1.41 m and 1.26 m. Both are beyond the 0.7 m of
            // Beacon_metriProssimita, so neither beacon is raised.
            r.Read(5, At(1, -62), At(2, -61));
            Assert.Empty(r.Raised);
            // -50 puts beacon 2 at 0.355 m, inside 0.7 m, so it is raised.
            r.Read(5, At(1, -70), At(2, -50));
            Assert.Equal(new[] { 2 }, r.Raised);

            // Temperature on a stored entry holds ticks here. Moving it 6 seconds back makes the
            // next scan drop 2100 from listaBeaconRilevati.
            BeaconService.listaBeaconRilevati["2100"].Temperature = DateTime.Now.AddSeconds(-6).Ticks;
            r.Read(1, At(1, -62));
            Assert.Equal(new[] { "1100" }, BeaconService.listaBeaconRilevati.Keys);
            // Left alone, beacon 1 is raised after its streak even at 1.41 m.
            r.Read(4, At(1, -62));
            Assert.Equal(new[] { 2, 1 }, r.Raised);
            r.Read(5, At(1, -55), At(2, -50));
            Assert.Equal(new[] { 2, 1, 2 }, r.Raised);
        }

        [Fact]
        public void DistanceGrowsTenfoldEvery20DecibelsBelowTheMeasuredPower()
        {
            // Distanza is 10^((MeasuredPower - Rssi)/20). Equal values give 1 m, 20 dB weaker
            // gives 10 m and 20 dB stronger gives 0.1 m, each checked to six decimals.
            Assert.Equal(1, new Estimotes.Beacon { Rssi = -59, MeasuredPower = -59 }.Distanza, 6);
            Assert.Equal(10, new Estimotes.Beacon { Rssi = -79, MeasuredPower = -59 }.Distanza, 6);
            Assert.Equal(0.1, new Estimotes.Beacon { Rssi = -39, MeasuredPower = -59 }.Distanza, 6);
        }
    }
}
