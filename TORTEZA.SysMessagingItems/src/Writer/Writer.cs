using System;

namespace TORTEZA.Writer
{
    /// <summary>
    /// What to create: the item (a DocumentItem for a drive writer) and its destination folder path.
    /// </summary>
    [Serializable]
    public class CreateParams
    {
        public TORTEZA.SysMessagingItems.GenericMessageItem objGenericMsgItem;
        public string DestinationFolderPath;
    }

    /// <summary>
    /// An exported item; OriginalFilePath is the source path of the item.
    /// </summary>
    [Serializable]
    public class ItemInfo
    {
        public string OriginalFilePath;
    }

    public class ExportFileInfo
    {
    }
}

namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>
    /// Parameters a mailbox writer is created with: the target user and either user sign-in
    /// (ClientID, ClientSecretKey, tokenPath) or service account sign-in (IsAdminCredentials).
    /// </summary>
    [Serializable]
    public class CreateMailboxWriterParams
    {
        public string UserId;
        public string SourceUserID;
        public string tempPath;
        public string tokenPath;
        public string SerializePath;
        public string ClientID;
        public string ClientSecretKey;
        public bool IsAdminCredentials;
        public string ServiceAccID;
        public byte[] P12keyBytes;
        public string P12Password;
        public string GoogleDevAppName;
    }
}

namespace TORTEZA.Writer.IMailboxWriter
{
    using System.Data;
    using TORTEZA.SysMessagingItems;
    using TORTEZA.Writer.SysWriterCommon;

    public delegate void UserAuthentication(TORTEZA.Writer.CreateParams p_objCreateParam, bool result);

    public delegate void ExportCompleted();

    public delegate void ExportDriveFull();

    public delegate void ExportFailure(ItemInfo p_objItemInfo);

    public delegate void ExportSuccess(ItemInfo p_objItemInfo);

    public delegate void ExportFileNameChanged(ExportFileInfo p_objEptFileInfo);

    public delegate void OnChunkAppend(string p_FileId, int p_ChunkIndex, bool p_status);

    public interface IMailboxWriter
    {
        event UserAuthentication eve_UserAuthentication;
        event ExportCompleted OnExportCompleted;
        event ExportDriveFull OnExportDriveFull;
        event ExportFailure OnExportFailure;
        event ExportSuccess OnExportSuccess;

        bool AddFolder(Folder p_objFolder);
        bool AddItem(Folder p_objFolder, TORTEZA.Writer.CreateParams p_objParams);
        DataTable GetMigratedIDCollection(string p_dataFilePath);
        bool Serialize(string p_Path);
        bool Deserialize(string p_DeserializePath);
        bool Resume();
        bool StopMailboxWriter();
    }

    /// <summary>
    /// A writer that also takes document content chunk by chunk and reports each chunk.
    /// </summary>
    public interface ImailBoxWriter2 : IMailboxWriter
    {
        event OnChunkAppend eveChunkAppend;

        void AppendChunk(Folder p_objFolder, DocumentChunk p_DocumentChunk);
    }

    /// <summary>
    /// Base of a writer plug-in's factory, created by WriterManager.GetWriter.
    /// </summary>
    public abstract class IMailboxWriterFactory
    {
        public abstract IMailboxWriter CreateInstance(CreateMailboxWriterParams p_objCreateParam);
    }
}
