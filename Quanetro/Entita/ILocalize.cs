/*
 * Declares getting the current CultureInfo and setting the locale from one.
 */
using System.Globalization;

namespace Quanetro.Entita
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
	}
}
