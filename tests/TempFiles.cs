using System.IO;

namespace Tests
{
    /// <summary>
    /// One temporary folder for the whole run; each test names its own files in it. The folder is
    /// left in place, since the log classes' finalizers may still write to their files.
    /// </summary>
    internal static class TempFiles
    {
        private static readonly string mFolder = Directory.CreateTempSubdirectory("powder-tests-").FullName;

        public static string PathOf(string name)
        {
            return Path.Combine(mFolder, name);
        }

        public static string Write(string name, string text)
        {
            string path = PathOf(name);
            File.WriteAllText(path, text);
            return path;
        }
    }
}
