using SQLite;

namespace DomusLib.Entita
{
    /// <summary>
    /// A picture or audio file of a card in one language; FileName is its path on the server.
    /// </summary>
    public class SchedaFile
    {
        [PrimaryKey]
        public int IDSCHEDAFILE { get; set; }
        [Indexed]
        public int IDSCHEDA { get; set; }
        public string Lng { get; set; }
        public string FileName { get; set; }
        public bool IsFoto { get; set; }
        public bool IsAudio { get; set; }
        public bool IsHidden { get; set; }
        public bool IsDeleted { get; set; }
    }
}
