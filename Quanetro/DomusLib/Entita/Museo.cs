namespace DomusLib.Entita
{
    /// <summary>
    /// Ids of the museum's fixed cards that the pages read.
    /// </summary>
    public static class Museo
    {
        public const int IDSCHEDA_HOME = 1;
        public const int IDSCHEDA_TERR = 2;
        public const int IDSCHEDA_INFO_ORARI = 3;
        public const int IDSCHEDA_INFO_CONTATTI = 4;
        public const int IDSCHEDA_INFO_COMERAGG = 5;
        public const int IDSCHEDA_INFO_PRENOTA = 6;
        public const int IDSCHEDA_INFO_CREDITS = 7;
    }
}
