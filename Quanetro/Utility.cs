/*
 * Shared app-wide settings: enums for the app kind and client status, a static field holding the
 * current app kind, and base URLs for database updates.
 */
using Xamarin.Forms;

namespace Quanetro
{
    public enum TipoApp
    {
        Presenze = 1,
        Quanetro = 2
    }
   
    public enum StatCliente { Attivo = 0, inAttesa = 1 }
    public static class Utility
    {
       public static TipoApp _TipoApp;
       public static string URLUpdatePresenze = "https://www.softhouse.example/app/download/presenze/android/DB/";
        public static string URLUpdate = "https://www.softhouse.example/app/download/android/DB/";
      

    }


}
