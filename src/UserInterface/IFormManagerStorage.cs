namespace TaldaLia.UserInterface
{
    /// <summary>
    /// Stores integer window settings; both calls report success through their return value.
    /// </summary>
    public interface IFormManagerStorage
    {
        // Reads an Integer from a given key in the storage.
        bool TryRead(string id, out int data);
        // Writes an Integer as a given key in the storage.
        bool TryWrite(string id, int data);
    }
}
