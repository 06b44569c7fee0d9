using System.IO;

namespace NorleRio {
    /// <summary>
    /// Folder helpers used by MessLog.
    /// </summary>
    public static class myDirectory {
        public static bool Exists(string PathName) {
            return Directory.Exists(PathName);
        }
        public static void Create(string PathName) {
            Directory.CreateDirectory(PathName);
        }
    }
}
