namespace DomusLib.BLL
{
    public static class Secrets
    {
        // The app's key on the museum's server is hidden, like GesDomus.key_B0.
        public static string APIKEY_APP = "<APIKEY_APP>";
    }
}
