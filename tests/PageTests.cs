/*
 * Walks the app's pages end to end. Each test starts a Server and a Phone, reaches the tabs, then
 * sends tap and type commands and waits for screen text. Text in parentheses stands for images and
 * counters, and a bracketed tab is the selected one. Passing a Phone's Home to a new Phone
 * restarts the app on the same storage, which is how the kept language and vote are checked.
 */
using System.Linq;
using Xunit;

namespace Quanetro.Tests
{
    public class PageTests
    {
        [Fact]
        public void HomeShowsItsPicturesWithArrowsAndItsText()
        {
            using var server = new Server();
            using var phone = new Phone(server.Url);
            phone.ToTabs();
            // Home has two pictures: FR moves to the second and FL back to the first.
            phone.WaitFor("(1 of 2)", "(picture, 69 bytes)", "MUSEO DI PROVA", "Un piccolo museo immaginario di mosaici.");
            phone.Do("tap FR");
            phone.WaitFor("(2 of 2)");
            phone.Do("tap FL");
            phone.WaitFor("(1 of 2)");
        }

        [Fact]
        public void TheArtworksTabListsTheArtworksAndATapOpensOne()
        {
            using var server = new Server();
            using var phone = new Phone(server.Url);
            phone.ToTabs();
            phone.Do("tap I mosaici della Basilica");
            string shown = phone.WaitFor("IL PAVONE\nMosaico, IV secolo", "I PESCI\nMosaico, V secolo");
            // Each listed artwork brings its own picture, so two artworks give two picture lines.
            Assert.Equal(2, shown.Split('\n').Count(l => l == "(picture, 69 bytes)"));
            // The rating and area cards are kept out of this list.
            Assert.DoesNotContain("VALUTAZIONE", shown);
            Assert.DoesNotContain("IL TERRITORIO", shown);
            phone.Do("tap I PESCI");
            // I PESCI has no audio guide, so no audio icon appears.
            Assert.DoesNotContain("icona_audio", phone.WaitFor("Pesci e anatre in uno stagno."));
        }

        [Fact]
        public void TheArtworkPlaysItsAudioGuideWithThePlayerBarOnTheOtherTabs()
        {
            using var server = new Server();
            using var phone = new Phone(server.Url);
            phone.ToTabs();
            phone.Do("tap I mosaici della Basilica");
            phone.WaitFor("IL PAVONE");
            phone.Do("tap IL PAVONE");
            phone.WaitFor("(icona_back.png)", "IL PAVONE", "(icona_audio_play.png)", "Mosaico, IV secolo", "Un pavone tra tralci di vite.");
            phone.Do("tap Butt_AudioGuida");
            phone.WaitFor("(icona_audio_stop.png)");
            phone.Do("tap Territorio");
            // On another tab a player bar shows the headphones, the playing card's title and a
            // pause button.
            phone.WaitFor("(barra_cuffia.png)\nIL PAVONE\n(barra_pausa.png)");
            // Pausing removes the pause button, and back on the card the icon shows play again.
            phone.Do("tap Barra_bottonePausa");
            phone.WaitWithout("barra_pausa");
            phone.Do("tap I mosaici della Basilica");
            phone.WaitFor("(icona_audio_play.png)");
            phone.Do("tap Butt_back");
            phone.WaitFor("I PESCI");
        }

        [Fact]
        public void TerritorioShowsTheAreaCard()
        {
            using var server = new Server();
            using var phone = new Phone(server.Url);
            phone.ToTabs();
            phone.Do("tap Territorio");
            phone.WaitFor("(1 of 1)\n(picture, 69 bytes)", "IL TERRITORIO", "La valle", "Colline e vigneti intorno al museo.");
        }

        [Fact]
        public void InfoShowsHoursContactsAndCreditsWithVersionAndBuild()
        {
            using var server = new Server();
            using var phone = new Phone(server.Url);
            phone.ToTabs();
            phone.Do("tap INFO");
            // The credits text is followed by "\n\r\n\r" and then the version and build, exactly
            // as awaited.
            phone.WaitFor("Orari\nDa martedì a domenica, 9-18", "Contatti\ninfo@museo.example", "Come raggiungerci", "Prenota una visita", "Guida App", "LINGUA",
                "Crediti\nTesti e immagini di prova.\n\r\n\rVersione: 1.0 - build 1");
        }

        [Fact]
        public void HowToReachShowsTheMapAndGoesBackToInfo()
        {
            using var server = new Server();
            using var phone = new Phone(server.Url);
            phone.ToTabs();
            phone.OpenFromInfo("Come raggiungerci");
            phone.WaitFor("(mappa.png)", "COME RAGGIUNGERCI", "In treno o in auto", "Dalla stazione, dieci minuti a piedi.");
            phone.Do("tap Butt_back");
            phone.WaitFor("Orari");
        }

        [Fact]
        public void EnglishChangesTextsAndCardsAndIsKeptAcrossAStart()
        {
            using var server = new Server();
            string home;
            using (var phone = new Phone(server.Url))
            {
                phone.ToTabs();
                phone.OpenFromInfo("LINGUA");
                phone.WaitFor("Italiano", "English");
                phone.Do("tap English");
                // Tab titles and Info texts change at once, and the Info tab stays selected.
                phone.WaitFor("tabs: Home | The mosaics of the Basilica | The area | [INFO]", "Opening hours", "LANGUAGE", "App guide");
                phone.Do("tap Home");
                phone.WaitFor("SAMPLE MUSEUM");
                home = phone.Home;
            }
            using (var phone = new Phone(server.Url, home))
            {
                // The second start reads the kept choice, so English titles appear without any
                // language tap.
                phone.WaitFor("The mosaics of the Basilica", "SAMPLE MUSEUM");
                phone.Do("tap The mosaics of the Basilica");
                // I PESCI has no English content and shows in Italian, while the peacock card
                // shows in English.
                phone.WaitFor("THE PEACOCK", "I PESCI");
            }
        }

        [Fact]
        public void BookingNamesTheEmptyFieldsThenSendsAndGoesBackToInfo()
        {
            using var server = new Server();
            using var phone = new Phone(server.Url);
            phone.ToTabs();
            phone.OpenFromInfo("Prenota una visita");
            phone.WaitFor("Richiedi informazioni");
            phone.Do("type Nome Mario");
            phone.Do("type Cognome Rossi");
            phone.Do("type Indirizzo Via Roma 1");
            phone.Do("type Email mario@rossi.example");
            phone.Do("tap Richiedi informazioni");
            // The message lists each empty field after two spaces; here only Telefono is missing.
            phone.WaitFor("Errore, la prenotazione non è stata inviata  Telefono\n");
            phone.Do("type Telefono 0123456");
            phone.Do("tap Richiedi informazioni");
            phone.WaitFor("Orari");
            // A successful send shows a toast, recorded in Phone.Printed, and returns to Info.
            Assert.Contains("toast: La prenotazione è stata inviata correttamente", Phone.Printed);
            // Nome and Cognome reach the server joined by a space as NomeCognome.
            Assert.Contains("\"NomeCognome\":\"Mario Rossi\",\"Indirizzo\":\"Via Roma 1\",\"Email\":\"mario@rossi.example\",\"Telefono\":\"0123456\"", server.Content.Bookings.Single());
        }

        [Fact]
        public void BookingChecksEachFieldsLength()
        {
            using var server = new Server();
            using var phone = new Phone(server.Url);
            phone.ToTabs();
            phone.OpenFromInfo("Prenota una visita");
            phone.WaitFor("Richiedi informazioni");
            phone.Do("type Nome M");
            phone.Do("type Cognome Ro");
            phone.Do("type Indirizzo Via");
            phone.Do("type Email m@rossi");
            phone.Do("type Telefono 0123");
            phone.Do("tap Richiedi informazioni");
            // Nome "M", Indirizzo "Via" and Email "m@rossi" fail, while Cognome "Ro" and Telefono
            // "0123" pass.
            phone.WaitFor("Errore, la prenotazione non è stata inviata  Nome Indirizzo E-mail\n");
            phone.Do("type Email m.rossi");
            phone.Do("type Nome Mo");
            phone.Do("type Indirizzo Via 1");
            phone.Do("tap Richiedi informazioni");
            // Two letters now pass for Nome and "Via 1" passes for Indirizzo, but "m.rossi" still
            // fails as E-mail.
            phone.WaitFor("Errore, la prenotazione non è stata inviata  E-mail\n");
            // A refused booking never reaches the server.
            Assert.Empty(server.Content.Bookings);
        }

        [Fact]
        public void ARatingIsSentThenThanksAndCloseAndIsKeptAsVoted()
        {
            using var server = new Server();
            string home;
            using (var phone = new Phone(server.Url))
            {
                phone.ToTabs();
                phone.Run(nameof(InApp.OpenVota));
                phone.WaitFor("Grazie", "Per aver visitato il museo", "(stella.png)", "Lascia il tuo parere sulla visita.");
                // Tapping the fourth star sends 4 and replaces the stars with the thanks and
                // Chiudi.
                phone.Do("tap Stella4");
                Assert.DoesNotContain("stella", phone.WaitFor("Chiudi"));
                // Polls the Votato preference up to 50 times, 100 ms apart (5 s), before checking
                // what the server got.
                for (int i = 0; i < 50 && phone.Run(nameof(InApp.Voted)) != "SI"; i++)
                    System.Threading.Thread.Sleep(100);
                Assert.Equal("4", server.Content.Votes.Single());
                home = phone.Home;
            }
            using (var phone = new Phone(server.Url, home))
            {
                phone.WaitFor("tabs:");
                phone.Run(nameof(InApp.OpenVota));
                // Once Votato is SI, the page opens without stars, and Chiudi closes the app.
                Assert.DoesNotContain("stella", phone.WaitFor("Chiudi"));
                phone.Do("tap Chiudi");
                Assert.True(phone.Closed);
            }
        }
    }
}
