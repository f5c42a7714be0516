/*
 * Checks GesDomus's static card lookup: the language pick that falls back to Italian, the dropping
 * of hidden and deleted files, and Build. Build fills shared static state that the GetScheda
 * overloads then read, so those lookups only hold after it.
 */
using System.Collections.Generic;
using System.Linq;
using DomusLib.Entita;
using DomusLibData.BLL;
using Xunit;

namespace Quanetro.Tests
{
    public class GesDomusTests
    {
        /// <summary>
        /// Titolo is the language followed by the id, e.g. "en2", so an assert shows which row was
        /// picked.
        /// </summary>
        static SchedaContenuto C(int id, int scheda, string lng) => new SchedaContenuto { IDSCHEDACONTENUTO = id, IDSCHEDA = scheda, Lng = lng, Titolo = lng + id };
        static SchedaFile F(int id, int scheda, string lng, bool hidden = false, bool deleted = false) => new SchedaFile { IDSCHEDAFILE = id, IDSCHEDA = scheda, Lng = lng, FileName = "f" + id, IsHidden = hidden, IsDeleted = deleted };

        [Fact]
        public void ContenutoPicksTheLanguageElseItalian()
        {
            var lista = new List<SchedaContenuto> { C(1, 1, "it"), C(2, 1, "en") };
            Assert.Equal("en2", GesDomus.ProcessaSchedaContenuto_Lingua(lista, "en").Titolo);
            Assert.Equal("it1", GesDomus.ProcessaSchedaContenuto_Lingua(lista, "fr").Titolo);
            Assert.Equal("it1", GesDomus.ProcessaSchedaContenuto_Lingua(lista, "").Titolo);
            // A null list still yields an object, just with a null Titolo.
            Assert.Null(GesDomus.ProcessaSchedaContenuto_Lingua(null, "en").Titolo);
        }

        [Fact]
        public void FilesPickTheLanguageElseItalianAndLeaveOutHiddenAndDeleted()
        {
            var lista = new List<SchedaFile> { F(1, 1, "it"), F(2, 1, "it", hidden: true), F(3, 1, "it", deleted: true), F(4, 1, "en", deleted: true) };
            // The only English file is deleted, so the pick falls back to Italian. There file 2
            // (hidden) and file 3 (deleted) drop out, leaving only 1.
            Assert.Equal(new[] { 1 }, GesDomus.ProcessaSchedaFile_Lingua(lista, "en").Select(f => f.IDSCHEDAFILE));
            lista.Add(F(5, 1, "en"));
            // Once a usable English file exists, the Italian ones are left out entirely.
            Assert.Equal(new[] { 5 }, GesDomus.ProcessaSchedaFile_Lingua(lista, "en").Select(f => f.IDSCHEDAFILE));
            Assert.Empty(GesDomus.ProcessaSchedaFile_Lingua(null, "it"));
        }

        [Fact]
        public void BuildIndexesByBeaconAndIdWithDefaultLanguageFallback()
        {
            GesDomus.Build(
                new List<Scheda> { new Scheda { IDSCHEDA = 11, Major = "3", Minor = "12" }, new Scheda { IDSCHEDA = 12, Major = "3", Minor = "13" } },
                new List<SchedaContenuto> { C(1, 11, "it"), C(2, 11, "en"), C(3, 12, "it") },
                new List<SchedaFile> { F(1, 11, "it"), F(2, 12, "it") });

            var o = GesDomus.GetScheda("3", "12", "en");
            Assert.Equal(11, o.scheda.IDSCHEDA);
            Assert.Equal("en2", o.contenuto.Titolo);
            Assert.Equal(1, o.files.Single().IDSCHEDAFILE);
            // Major comes before minor, so swapped values find no card.
            Assert.Null(GesDomus.GetScheda("12", "3", "it"));

            o = GesDomus.GetScheda(12, "en");
            // Card 12 has no English content, so its Italian content is returned.
            Assert.Equal("it3", o.contenuto.Titolo);
            Assert.Equal(2, o.files.Single().IDSCHEDAFILE);

            // The out overload returns the card's contents unfiltered, both languages, and returns
            // nulls for an unknown id.
            GesDomus.GetScheda(11, out Scheda s, out List<SchedaContenuto> sc, out List<SchedaFile> sf);
            Assert.Equal(11, s.IDSCHEDA);
            Assert.Equal(2, sc.Count);
            GesDomus.GetScheda(99, out s, out sc, out sf);
            Assert.Null(s);
            Assert.Null(sc);
        }
    }
}
