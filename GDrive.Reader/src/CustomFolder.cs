using System;
using TORTEZA.SysMessagingItems;

namespace GDrive.Reader
{
    /// <summary>
    /// A folder raised by the reader and the Google id of the drive folder it stands for.
    /// </summary>
    [Serializable]
    internal class CustomFolder
    {
        internal Folder SysFolder;
        internal string GoogleFileID;
    }
}
