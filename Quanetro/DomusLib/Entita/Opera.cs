using System.Collections.Generic;

namespace DomusLib.Entita
{
    /// <summary>
    /// A card with its content and files in one language, as GesDomus.GetScheda gives it.
    /// </summary>
    public class Opera
    {
        public Scheda scheda;
        public SchedaContenuto contenuto;
        public List<SchedaFile> files;
    }
}
