/*
 * Declares the callback signatures that reader plug-ins use to hand results to the host, grouped
 * by namespace. There are general ones for folders, mailboxes, mail, attachments and progress,
 * per-type ones for calendar, contact and similar items, and cloud ones that carry typed
 * documents, error codes and completion. ICloudDriveReader binds the drive subset of these to
 * events. A host gets the reader from an IReaderFactory, attaches handlers and only then calls
 * Scan, because an event raised before a handler is attached never reaches that handler.
 */
namespace TORTEZA.Reader
{
    public delegate void FolderFound(object p_obj);

    public delegate void MailboxFound(object p_obj);

    public delegate void UpdatePercentage(int p_Percentage);

    public delegate void AttachmentFound(object p_obj);

    public delegate void MailFound(object p_obj);

    public delegate void FolderItemsCompletion(object p_obj);

    /// <summary>
    /// Base of a reader plug-in's factory: ReaderManager.GetReader creates the factory class named
    /// to it and passes its arguments to CreateInstance, which returns the reader.
    /// </summary>
    public abstract class IReaderFactory
    {
        /// <summary>
        /// args arrives exactly as it was passed to ReaderManager.GetReader. Its length and element
        /// types are agreed between the caller and the concrete factory, and the caller casts the
        /// returned object to the reader interface it expects.
        /// </summary>
        public abstract object CreateInstance(object[] args);
    }
}

namespace TORTEZA.Reader.Reader2
{
    public delegate void CalendarFound(object p_obj);

    public delegate void ContactFound(object p_obj);

    public delegate void DistributionListFound(object p_obj);

    public delegate void JournalFound(object p_obj);

    public delegate void NoteFound(object p_obj);

    public delegate void TaskFound(object p_obj);
}

namespace TORTEZA.Reader.Reader2.ICloudReader
{
    public delegate void NetworkFailure(string p_strUserName, string p_strErrorMessage);

    public delegate void SetLastErrorCode(int p_LastErrorCode);

    /// <summary>
    /// Unlike the object-typed callbacks, this one passes a DocumentItem, so handlers need no cast.
    /// </summary>
    public delegate void DocumentFound(TORTEZA.SysMessagingItems.DocumentItem p_DocItem);

    public delegate void MailboxCompletion(TORTEZA.MailExaminerCommon.ClsMailboxCompletion p_Obj);

    public delegate void CalendarEntry(object p_obj);

    public delegate void ContactEntry(object p_obj);

    public delegate void Documentdownload(object p_obj);

    public delegate void DocumentFailure(object p_obj);

    public delegate void ItemDownloadError(object p_obj);
}

namespace TORTEZA.Reader.Reader2.ICloudReader.ICloudDriveReader
{
    using TORTEZA.MailExaminerCommon;

    /// <summary>
    /// Handlers can order chunks by ChunkIndex and StartOffset and recognise the last one through
    /// IsEOF.
    /// </summary>
    public delegate void OnDocChunkRead(TORTEZA.SysMessagingItems.DocumentChunk p_DocChunk);

    /// <summary>
    /// A cloud drive reader: Scan raises the mailbox, its folders, documents and their chunks, and
    /// at the end the mailbox completion.
    /// </summary>
    public interface ICloudDriveReader
    {
        event TORTEZA.Reader.FolderFound eGetFolder;
        event TORTEZA.Reader.MailboxFound eGetMailbox;
        event TORTEZA.Reader.UpdatePercentage eGetPercentage;
        event TORTEZA.Reader.Reader2.ICloudReader.NetworkFailure eveNetworkFailure;
        event TORTEZA.Reader.Reader2.ICloudReader.DocumentFound eventDocumentFound;
        event TORTEZA.Reader.Reader2.ICloudReader.SetLastErrorCode eveSetLastErrorCode;
        event TORTEZA.Reader.Reader2.ICloudReader.MailboxCompletion eventMailboxCompletion;
        event OnDocChunkRead eveOnDocChunkRead;

        bool Scan(ScanParams p_objScanParams);
        /// <summary>
        /// ErrorMsg is an out parameter, so any implementation assigns it on every return.
        /// </summary>
        int GetLastErrorCode(out string ErrorMsg);
        bool Serialize(string p_strSerialiseFilePath);
        bool DeSerialize(string p_strDeSerialiseFilePath);
        bool Resume();
        bool StopProcess();
    }
}
