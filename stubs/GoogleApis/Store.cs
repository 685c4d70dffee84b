// Stand-in for Google.Apis.Util.Store of Google's .NET client library: keeps values (the signed-in
// user's token) as JSON files named <type full name>-<key> in a folder.
using System;
using System.IO;

namespace Google.Apis.Util.Store
{
    public class FileDataStore
    {
        /// <param name="folder">The folder; a full path when fullPath is true, else a folder under the user's application data.</param>
        public FileDataStore(string folder, bool fullPath = false)
        {
            FolderPath = fullPath ? folder : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), folder);
            if (!Directory.Exists(FolderPath))
                Directory.CreateDirectory(FolderPath);
        }

        public string FolderPath { get; private set; }

        internal void Store<T>(string p_Key, T p_Value)
        {
            File.WriteAllText(FileName<T>(p_Key), StandInServer.ToJson(p_Value));
        }

        internal T Get<T>(string p_Key)
        {
            string l_File = FileName<T>(p_Key);
            return File.Exists(l_File) ? StandInServer.FromJson<T>(File.ReadAllText(l_File)) : default(T);
        }

        private string FileName<T>(string p_Key)
        {
            return Path.Combine(FolderPath, typeof(T).FullName + "-" + p_Key);
        }
    }
}
