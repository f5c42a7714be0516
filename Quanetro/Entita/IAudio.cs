/*
 * Declares audio playback by file name, stopping it, and a playing-state query.
 */
namespace Quanetro.Entita
{
    public interface IAudio
    {
        void PlayAudioFile(string fileName);
        void StopAudioFile();
        bool isOnPlaying();
    }
}
