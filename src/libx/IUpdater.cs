/*
 * Callback interface whose implementers receive a start notice, several kinds of string messages,
 * a float progress, a version string and a clear call.
 */
namespace libx {
    public interface IUpdater {
        void OnStart();
        void OnMessage(string msg);
        void OnMessageSpeed(string msg);
        void OnMessagePersent(string msg);
        void OnProgress(float progress);
        void OnVersion(string ver);
        void OnClear();
    }
}
