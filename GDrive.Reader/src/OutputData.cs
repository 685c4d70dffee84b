/*
 * Serializable record pairing a block of bytes and a position with its byte range, file, document
 * and folder IDs, source, destination and size.
 */
using System;
using TORTEZA.SysMessagingItems;

namespace GDrive.Reader
{
    [Serializable]
    internal class OutputData
    {
        internal byte[] Data;
        internal int position;

        internal long rangeFrom;
        internal long rangeTo;
        internal string FileID;
        internal DocumentID DocumentID;
        internal FolderID FolderID;
        internal string Source;
        internal string Destinationpath;
        /// <summary>
        /// Starts at zero, not null, so reading it unset gives 0.
        /// </summary>
        internal long? FileSize = 0L;
     }
}
