/*
 * Declares save-file storage: an initialize step, then write, read and delete by filename.
 */
namespace AltaDor.Platform
{
    public interface ISaveGame
    {
        void Initialize();

        void WriteSaveGame(string filename,byte[] data);

        void ReadSaveGame(string filename);

        void DeleteSaveGame(string filename);
    }
}
