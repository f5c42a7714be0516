/*
 * Bridges the Android locale to .NET cultures: it reads the device language, and applies a chosen
 * culture to the current thread and to threads started later.
 */
using System.Globalization;
using System.Threading;
using Quanetro.Entita;

namespace Quanetro.Droid.Entita
{
    public class Localize : ILocalize
    {
        /// <summary>
        /// The device's language, e.g. Android's "it_IT" gives it-IT.
        /// </summary>
        public CultureInfo GetCurrentCultureInfo()
        {
            return new CultureInfo(Java.Util.Locale.Default.ToString().Replace("_", "-"));
        }

        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
            // The defaults cover threads that have not set a culture of their own.
            CultureInfo.DefaultThreadCurrentCulture = ci;
            CultureInfo.DefaultThreadCurrentUICulture = ci;
        }
    }
}
