// Stand-in for cvAutoTrack's native library (a Windows DLL that reads the game's screen; not rebuilt): loading
// a downloaded CVAUTOTRACK.dll succeeds when the file exists.
using System.IO;

namespace cvAutoTrackNative
{
    public static class NativeModule
    {
        public static bool Load(string path)
        {
            return File.Exists(path);
        }
    }
}
