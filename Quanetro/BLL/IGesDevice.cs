/*
 * Declares device services: language, two alert kinds, Bluetooth state, and string version plus
 * integer build.
 */
namespace Quanetro.BLL
{
    public interface IGesDevice
    {
        string GetDeviceLanguage();
        void ChiudiApp();
        void LongAlert(string message);
        void ShortAlert(string message);
        bool isBluetoothOn();
        string GetVersion();
        int GetBuild();
    }
}
