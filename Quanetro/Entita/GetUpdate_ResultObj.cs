using System.Collections.Generic;
using DomusLib.Entita;

namespace Quanetro.Entita
{
    /// <summary>
    /// The server's answer to getupdate: the records changed since the last check, and the stamp
    /// of this check.
    /// </summary>
    public class GetUpdate_ResultObj
    {
        public List<Scheda> schede { get; set; }
        public List<SchedaContenuto> schedec { get; set; }
        public List<SchedaFile> schedef { get; set; }
        public string lastcheck { get; set; }
    }
}
