namespace Quanetro.Entita
{
    /// <summary>
    /// A visit booking as PrenotaVisita sends it to the server.
    /// </summary>
    public class PrenotaRequest
    {
        public string NomeCognome { get; set; }
        public string Indirizzo { get; set; }
        public string Email { get; set; }
        public string Telefono { get; set; }
        public string Note { get; set; }
        public string DataPrenotazione { get; set; }
    }
}
