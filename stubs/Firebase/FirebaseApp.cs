// Stands in for Firebase's Unity SDK (core): FirebaseApp, FirebaseException, the editor settings
// (Firebase.Unity.Editor) and the main-thread continuation (Firebase.Extensions). The settings are
// only kept on the app; nothing calls out of this machine.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public class FirebaseApp
    {
        static FirebaseApp defaultInstance = new FirebaseApp();
        public static FirebaseApp DefaultInstance { get { return defaultInstance; } }

        public string EditorDatabaseUrl { get; internal set; }
        public string EditorP12FileName { get; internal set; }
        public string EditorServiceAccountEmail { get; internal set; }
        public string EditorP12Password { get; internal set; }

        // Host-side reset for tests: forgets the app settings, all accounts, the signed-in user,
        // the StateChanged handlers and the database tree. Auth and database instances stay the same
        // objects, so references the game keeps (e.g. a static DatabaseReference) remain valid.
        public static void ResetStandIn()
        {
            defaultInstance = new FirebaseApp();
            Auth.FirebaseAuth.DefaultInstance.reset();
            Database.FirebaseDatabase.DefaultInstance.reset();
        }
    }

    public class FirebaseException : Exception
    {
        public FirebaseException(int errorCode, string message) : base(message) { }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url) { app.EditorDatabaseUrl = url; }
        public static void SetEditorP12FileName(this FirebaseApp app, string fileName) { app.EditorP12FileName = fileName; }
        public static void SetEditorServiceAccountEmail(this FirebaseApp app, string email) { app.EditorServiceAccountEmail = email; }
        public static void SetEditorP12Password(this FirebaseApp app, string password) { app.EditorP12Password = password; }
    }
}

namespace Firebase.Extensions
{
    // The game's main thread is the host's frame loop, whose scheduler is the current one wherever
    // game code runs, so the continuation is queued back into the loop.
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation) { return task.ContinueWith(continuation, TaskScheduler.Current); }
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation) { return task.ContinueWith(continuation, TaskScheduler.Current); }
    }
}
