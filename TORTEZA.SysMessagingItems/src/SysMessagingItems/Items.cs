using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class MailboxID
    {
        public string m_strReaderID;
        public string m_strMailboxID;

        public MailboxID(string p_strReaderID, string p_strMailboxID)
        {
            m_strReaderID = p_strReaderID;
            m_strMailboxID = p_strMailboxID;
        }
    }

    [Serializable]
    public class Mailbox
    {
        public MailboxID m_objMailboxID;
        public string m_strMailboxName;

        public Mailbox(MailboxID p_objMailboxID, string p_strMailboxName)
        {
            m_objMailboxID = p_objMailboxID;
            m_strMailboxName = p_strMailboxName;
        }
    }

    [Serializable]
    public class FolderID
    {
        public string m_strReaderID;
        public string m_strMailboxID;
        public string m_strUniqueFolderID;

        public FolderID(string p_strReaderID, string p_strMailboxID, string p_strUniqueFolderID)
        {
            m_strReaderID = p_strReaderID;
            m_strMailboxID = p_strMailboxID;
            m_strUniqueFolderID = p_strUniqueFolderID;
        }
    }

    /// <summary>
    /// A folder as a reader reports it and a writer creates it. m_parentFolderID holds the parent's
    /// unique folder id.
    /// </summary>
    [Serializable]
    public class Folder
    {
        public FolderID m_objFolderID;
        public string m_strFolderName;
        public string m_folderPath;
        public string m_parentFolderID;
        public PropertyData Propertydata;
    }

    [Serializable]
    public class GenericItemID
    {
        public string m_strUniqueGenericID;
    }

    [Serializable]
    public class DocumentID : GenericItemID
    {
        public FolderID m_objFolderID;
    }

    [Serializable]
    public class GenericMessageItem
    {
    }

    /// <summary>
    /// A document as a reader reports it: FilePath is the source user id, folders and file name
    /// joined by "\", FolderPath the path of its folder.
    /// </summary>
    [Serializable]
    public class DocumentItem : GenericMessageItem
    {
        public DocumentID Doc_ID;
        public string FileName;
        public string FilePath;
        public string FolderPath;
        public PropertyData Propertydata;
    }

    /// <summary>
    /// One piece of a document's content. EndOffset is the offset of the chunk's last byte,
    /// ChunkIndex counts from 0 and IsEOF marks the last chunk.
    /// </summary>
    [Serializable]
    public class DocumentChunk
    {
        public byte[] FileData;
        public long StartOffset;
        public long EndOffset;
        public int ChunkIndex;
        public bool IsEOF;
        public string FileID;
        public DocumentID DocumentID;
        public string SourcePath;
        public string TempFilePath;
    }
}
