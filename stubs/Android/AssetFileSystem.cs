// Stand-in for the phone's app package: the files of src/Resources/Raw, copied beside the binaries
// with their paths under Raw kept, served as MAUI's FileSystem.Current.
using System.Reflection;
using Microsoft.Maui.Storage;

namespace Android.Content.Res;

public sealed class AssetFileSystem : IFileSystem
{
    public string CacheDirectory => Path.GetTempPath();

    public string AppDataDirectory => AppContext.BaseDirectory;

    public Task<Stream> OpenAppPackageFileAsync(string filename)
        => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

    public Task<bool> AppPackageFileExistsAsync(string filename)
        => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));

    /// <summary>MAUI keeps its setter internal; on a phone its own platform code sets it.</summary>
    public static void Install()
    {
        typeof(FileSystem).GetMethod("SetCurrent", BindingFlags.NonPublic | BindingFlags.Static)!
            .Invoke(null, new object[] { new AssetFileSystem() });
    }
}
