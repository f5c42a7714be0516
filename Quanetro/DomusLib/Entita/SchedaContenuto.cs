using SQLite;

namespace DomusLib.Entita
{
    /// <summary>
    /// The texts of a card in one language (Lng is the two-letter code).
    /// </summary>
    public class SchedaContenuto
    {
        [PrimaryKey]
        public int IDSCHEDACONTENUTO { get; set; }
        [Indexed]
        public int IDSCHEDA { get; set; }
        public string Lng { get; set; }
        public string Titolo { get; set; }
        public string Sottotitolo { get; set; }
        public string Testo { get; set; }
    }
}
