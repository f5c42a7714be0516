/*
 * Declares two calls that force landscape or portrait screen orientation.
 */
namespace Quanetro.Entita
{
    public interface IOrientationHandler
    {
        void ForceLandscape();
        void ForcePortrait();
    }
}
