/*
 * Mutable value type carrying one worker's download settings: target document or folder, URL,
 * temporary location and stream, file size, byte range, retry count and thread index. Because it
 * is a struct, each assignment or pass by value copies it, so changes made to a copy do not reach
 * the original.
 */
using System.IO;

namespace GDrive.Reader
{
    internal struct ThreadData
    {
        internal int retryCount;
        internal int CurrentThreadIndex
        {
            get
            {
                return threadIndex;
            }
            set
            {
                threadIndex = value;
            }
        }

        internal TORTEZA.SysMessagingItems.DocumentID documentID;
        internal string docDownloadURL;
        internal string tempLocation;
        internal Google.Apis.Drive.v2.Data.File documentFile;
        internal long? filesize;
        /// <summary>
        /// Only the stream reference is copied with the struct, so every copy shares the same
        /// stream.
        /// </summary>
        internal Stream tempFileStream;
        internal long rangeFrom
        {
            get
            {
                return _rangeFrom;
            }
            set
            {
                _rangeFrom = value;
            }
        }

        internal long rangeTo
        {
            get
            {
                return _rangeTo;
            }
            set
            {
                _rangeTo = value;
            }
        }

        private long _rangeFrom;
        private long _rangeTo;
        internal TORTEZA.SysMessagingItems.FolderID folderID;
        internal string folderpath;
        private int threadIndex;
        internal string userID;
        internal string mimetype;
    }
}
