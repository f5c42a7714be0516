/*
 * Declares one lookup that turns a file name into a local path.
 */
namespace Quanetro.DB
{
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);
    }
}
