namespace Android_nl.Helpers
{
    public class FileAccessHelper
    {
        // The file of that name in the personal folder, the user's home as on Android.
        public static string GetLocalFilePath(string filename)
        {
            return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), filename);
        }
    }
}
