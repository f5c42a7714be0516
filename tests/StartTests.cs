/*
 * Covers start-up: the first update of content and files from the Server, the tutorial, and the
 * pages shown when the server fails, is gone or is in maintenance. Restarts reuse a Phone's Home,
 * so saved files, preferences and the tutorial state carry over.
 */
using System.IO;
using Xunit;

namespace Quanetro.Tests
{
    public class StartTests
    {
        [Fact]
        public void UpdateSavesTheContentAndASecondCheckFindsNothingNew()
        {
            using var server = new Server();
            string home;
            using (var phone = new Phone(server.Url))
            {
                phone.WaitFor("Benvenuti");
                // 108 units counted for this data are all done with no errors, and the check
                // preference reads 1.
                Assert.Equal("108 100% errors 0 check 1", phone.Run(nameof(InApp.Update)));
                Assert.Equal("10 cards, 2 contents of 11, 3 files of 11", phone.Run(nameof(InApp.Saved)));
                // pavone1.png is saved to the personal folder, but nascosta.png is not.
                Assert.True(File.Exists(Path.Combine(phone.Personal, "pavone1.png")));
                Assert.False(File.Exists(Path.Combine(phone.Personal, "nascosta.png")));
                home = phone.Home;
            }
            // Removes a saved file from the kept home's Documents folder to see whether the next
            // start fetches it again.
            File.Delete(Path.Combine(home, "Documents", "pavone1.png"));
            using (var phone = new Phone(server.Url, home))
            {
                phone.WaitFor("Benvenuti");
                // The second check reports -1 and 0%, finding nothing new, and does not restore
                // the deleted file.
                Assert.Equal("-1 0% errors 0 check 1", phone.Run(nameof(InApp.Update)));
                Assert.False(File.Exists(Path.Combine(phone.Personal, "pavone1.png")));
            }
        }

        [Fact]
        public void MainActivityReachesTheTutorialThenTheFourTabs()
        {
            using var server = new Server();
            using var phone = new Phone(server.Url);
            phone.WaitFor("Benvenuti", "(tutorial_on.png)");
            // The home picture is already saved while the tutorial is showing.
            Assert.True(File.Exists(Path.Combine(phone.Personal, "home1.png")));
            Assert.Contains("tabs: [Home] | I mosaici della Basilica | Territorio | INFO", phone.ToTabs());
        }

        [Fact]
        public void AFailedFileShowsTheUpdateErrorAndChiudiClosesTheApp()
        {
            // Leaving pavone1.png out of the server's data makes its download fail.
            using var server = new Server(Server.DataWithout("img/pavone1.png"));
            using var phone = new Phone(server.Url);
            phone.WaitFor("Errore durate l'aggiornamento", "CHIUDI");
            phone.Do("tap CHIUDI");
            Assert.True(phone.Closed);
        }

        [Fact]
        public void AFailedFileStopsTheFilesAndKeepsNoCheck()
        {
            using var server = new Server(Server.DataWithout("img/pavone1.png"));
            using var phone = new Phone(server.Url);
            phone.WaitFor("CHIUDI");
            // 10 cards and 18 contents count 1 each, the 8 file cards 10 each: 58 of 108 done.
            Assert.Equal("108 53% errors 1 check ", phone.Run(nameof(InApp.Update)));
            // territorio1.png was saved, but pesci1.png never was.
            Assert.True(File.Exists(Path.Combine(phone.Personal, "territorio1.png")));
            Assert.False(File.Exists(Path.Combine(phone.Personal, "pesci1.png")));
        }

        [Fact]
        public void NoServerAndNeverUpdatedShowsTheDbErrorAfterTheTutorial()
        {
            var server = new Server();
            // The server is disposed before the phone starts, so nothing answers at its Url.
            server.Dispose();
            using var phone = new Phone(server.Url);
            phone.FinishTutorial();
            phone.WaitFor("Errore Connessione al DB");
        }

        [Fact]
        public void TheServerInMaintenanceShowsTheMaintenancePage()
        {
            // The server content is put in maintenance, with update.json left out of its data.
            using var server = new Server(Server.DataWithout("update.json"));
            server.Content.Maintenance = true;
            using var phone = new Phone(server.Url);
            phone.FinishTutorial();
            phone.WaitFor("Chiusura per manutenzione");
        }

        [Fact]
        public void TheTutorialMovesItsDotsIsRememberedAndGuidaAppShowsItAgain()
        {
            using var server = new Server();
            string home;
            using (var phone = new Phone(server.Url))
            {
                // Four dots, the first lit. A swipe lights the second dot and shows the next
                // page's text.
                phone.WaitFor("Benvenuti", "(tutorial_on.png)\n(tutorial_off.png)\n(tutorial_off.png)\n(tutorial_off.png)");
                phone.Do("swipe");
                phone.WaitFor("Avvicina il telefono alla targhetta", "(tutorial_off.png)\n(tutorial_on.png)\n(tutorial_off.png)");
                phone.ToTabs();
                home = phone.Home;
            }
            using (var phone = new Phone(server.Url, home))
            {
                // The second start skips the tutorial, and Guida App on Info shows it again.
                Assert.DoesNotContain("Benvenuti", phone.WaitFor("tabs:"));
                phone.OpenFromInfo("Guida App");
                phone.WaitFor("Benvenuti");
            }
        }
    }
}
