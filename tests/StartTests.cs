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
                Assert.Equal("108 100% errors 0 check 1", phone.Run(nameof(InApp.Update)));
                Assert.Equal("10 cards, 2 contents of 11, 3 files of 11", phone.Run(nameof(InApp.Saved)));
                Assert.True(File.Exists(Path.Combine(phone.Personal, "pavone1.png")));
                Assert.False(File.Exists(Path.Combine(phone.Personal, "nascosta.png")));
                home = phone.Home;
            }
            File.Delete(Path.Combine(home, "Documents", "pavone1.png"));
            using (var phone = new Phone(server.Url, home))
            {
                phone.WaitFor("Benvenuti");
                Assert.Equal("-1 0% errors 0 check 1", phone.Run(nameof(InApp.Update)));
                Assert.False(File.Exists(Path.Combine(phone.Personal, "pavone1.png")));
            }
        }

        [Fact]
        public void MainActivityReachesTheTutorialThenTheFourTabs()
        {
            using var server = new Server();
            using var phone = new Phone(server.Url);
            string shown = phone.WaitFor("Benvenuti", "(tutorial_on.png)");
            Assert.True(File.Exists(Path.Combine(phone.Personal, "home1.png")));
            shown = phone.ToTabs();
            Assert.Contains("tabs: [Home] | I mosaici della Basilica | Territorio | INFO", shown);
        }
    }
}
