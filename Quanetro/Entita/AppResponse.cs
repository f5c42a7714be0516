namespace Quanetro.Entita
{
    /// <summary>
    /// The server's answer to a post; the app reads nothing from it.
    /// </summary>
    public class AppResponse
    {
    }
}
