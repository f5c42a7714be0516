using SQLite;

namespace DomusLib.Entita
{
    /// <summary>
    /// A content card: an artwork, the area, a page of Info, or a beacon such as B0. Major and
    /// Minor are the beacon that stands beside it.
    /// </summary>
    public class Scheda
    {
        [PrimaryKey]
        public int IDSCHEDA { get; set; }
        public string Nome { get; set; }
        public bool IsOpera { get; set; }
        public string Major { get; set; }
        public string Minor { get; set; }
    }
}
