// Remplacement de Microsoft.Xna.Framework.Storage, que MonoGame n'a pas : le conteneur est un vrai
// dossier sur le disque, sous StorageDevice.RootDirectory (dossier des données de l'utilisateur).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public static string RootDirectory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "XnaStorage");

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            // The callback runs inside this call, before it returns, and no selector is shown. In
            // XNA the selection finishes later and the callback runs then.
            return new CompletedResult(new StorageDevice(), state, callback);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedResult)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return new CompletedResult(new StorageContainer(Path.Combine(RootDirectory, displayName)), state, callback);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((CompletedResult)result).Value;
        }
    }

    public class StorageContainer
    {
        readonly string folder;

        public StorageContainer(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(Path.Combine(folder, file), mode);
        }
    }
}
