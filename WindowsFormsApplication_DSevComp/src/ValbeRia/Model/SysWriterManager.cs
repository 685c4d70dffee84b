/*
 * Wraps a mailbox writer that is loaded at runtime from a DLL beside the executable, and passes
 * its callbacks on to this class's own events. CreateWriterInstance must run first: it builds the
 * creation parameters from StaticClass settings, gets the writer through WriterManager, hooks its
 * callbacks and fills the caller's migrated-ID table. AddFolder records each folder the writer
 * accepts under its unique folder ID, and AddDocument looks the folder up by that ID, so a
 * document's folder must be added before the document. StopWriter can save the writer's state to a
 * per-user folder, and ResumeProcess reloads it from m_SerializePath before resuming.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TORTEZA.Writer;
using TORTEZA.Writer.IMailboxWriter;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.WriterManager;
using System.IO;
using System.Windows.Forms;
using TORTEZA.SysMessagingItems;

namespace ValbeRia.Model
{
    class SysWriterManager
    {
        /// <summary>
        /// Name given to the logger as the source of every error logged in this class; it is set in
        /// the constructor.
        /// </summary>
        private string ClassName;
        private string m_SerializePath;
        /// <summary>
        /// The writer returned by WriterManager, cast to ImailBoxWriter2. It is null until
        /// CreateWriterInstance succeeds, and every other method calls through it.
        /// </summary>
        internal ImailBoxWriter2 m_ObjMailBoxWriter;
        /// <summary>
        /// Folders the writer has accepted, keyed by unique folder ID. For a duplicate ID, the
        /// first folder added is kept.
        /// </summary>
        Dictionary<string, Folder> m_FolderDictionary;
        
        /// <summary>
        /// specifies the stop status
        /// </summary>
        internal bool m_IsStopped;

        #region delegates

        /// <summary>
        /// Signatures of the events this class raises. They mirror the writer's callbacks, except
        /// that export success and failure share one delegate with a bool.
        /// </summary>
        internal delegate void OnChunkAppend(string p_FileId, int p_ChunkIndex, bool p_status);
        internal delegate void OnDriveFull();
        internal delegate void OnExportStatus(ItemInfo p_ItemInfo, bool p_Success);
        internal delegate void OnUserAuthentication(TORTEZA.Writer.CreateParams p_objCreateParam, bool result);

        #endregion

        #region Events


        /// <summary>
        /// Raised with true from the writer's success callback and false from its failure callback;
        /// nothing is raised when no handler is attached.
        /// </summary>
        internal event OnExportStatus eveExportStatus;
        internal event OnChunkAppend eveChunkAppend;
        internal event OnDriveFull eveDriveFull;

        #endregion
   
        ///<summary>
        ///created writer instance using mailboxWriter
        ///</summary>
        /// <returns>bool</returns>
        internal bool CreateWriterInstance(string p_TargetUserId,string p_SrcUserid,string p_TokenPath,ref DataTable p_MigratedData)
        {
            bool result = false;
            try
            {
                // Clearing the stop flag lets a new run start after an earlier StopWriter has set
                // it.
                m_IsStopped = false;
                string strDLLPath=Application.StartupPath +@"\GDrive.Writer.dll";
                string strWriterName="GooglDriveWriterFactory";
                CreateMailboxWriterParams objCreateParams=new CreateMailboxWriterParams();
                objCreateParams.ClientID=StaticClass.ClientID;
                objCreateParams.ClientSecretKey=StaticClass.ClientSecret;
                // The temp folder sits in the parent of the startup folder, not inside it.
                objCreateParams.tempPath=Path.GetDirectoryName(Application.StartupPath)+@"\temp"; 
                objCreateParams.ServiceAccID =StaticClass.SERVICE_ACCOUNT_ID;
                // The key is held as Base64 text. Convert.FromBase64String throws FormatException
                // on invalid text; that is caught below, and the method returns false.
                objCreateParams.P12keyBytes =Convert.FromBase64String(StaticClass.P12KeyString);
                objCreateParams.P12Password = StaticClass.P12Password;
                objCreateParams.IsAdminCredentials = StaticClass.AdminLogin;
                objCreateParams.GoogleDevAppName=StaticClass.GoogleDevAppName;
                objCreateParams.tokenPath = p_TokenPath;
                objCreateParams.UserId = p_TargetUserId;
                objCreateParams.SourceUserID=p_SrcUserid;


                // One Serialize folder per target user, e.g. target "t" gives
                // StartupPath\Serialize\t.
                m_SerializePath = System.Windows.Forms.Application.StartupPath + "\\Serialize\\" +p_TargetUserId;
                objCreateParams.SerializePath = m_SerializePath;
                object[] args = { objCreateParams };

                WriterManager objWriterManager = new WriterManager();
                m_ObjMailBoxWriter = null;
                // If the loaded writer is not an ImailBoxWriter2, the cast throws
                // InvalidCastException. That is caught below, the field stays null from the line
                // above, and the method returns false.
                m_ObjMailBoxWriter =(ImailBoxWriter2) objWriterManager.GetWriter(strDLLPath, strWriterName, args);

                //Unsubscribe some events
                m_ObjMailBoxWriter.eve_UserAuthentication -= new UserAuthentication(m_ObjMailBoxWriter_eve_UserAuthentication);
                // Each handler is removed before it is added, so it stays subscribed only once
                // even if it is hooked again on the same writer. Removing a handler that was never
                // attached does nothing.
                m_ObjMailBoxWriter.OnExportCompleted -= new ExportCompleted(m_ObjMailBoxWriter_OnExportCompleted);
                m_ObjMailBoxWriter.OnExportFailure -= new ExportFailure(m_ObjMailBoxWriter_OnExportFailure);
                m_ObjMailBoxWriter.OnExportSuccess -= new ExportSuccess(m_ObjMailBoxWriter_OnExportSuccess);
                m_ObjMailBoxWriter.eveChunkAppend -= new TORTEZA.Writer.IMailboxWriter.OnChunkAppend(m_ObjMailBoxWriter_eveChunkAppend);
                m_ObjMailBoxWriter.OnExportDriveFull -= new ExportDriveFull(m_ObjMailBoxWriter_OnExportDriveFull);

                m_ObjMailBoxWriter.OnExportDriveFull+=new ExportDriveFull(m_ObjMailBoxWriter_OnExportDriveFull);
                m_ObjMailBoxWriter.eve_UserAuthentication += new UserAuthentication(m_ObjMailBoxWriter_eve_UserAuthentication);
                m_ObjMailBoxWriter.OnExportCompleted += new ExportCompleted(m_ObjMailBoxWriter_OnExportCompleted);
                m_ObjMailBoxWriter.OnExportFailure += new ExportFailure(m_ObjMailBoxWriter_OnExportFailure);
                m_ObjMailBoxWriter.OnExportSuccess += new ExportSuccess(m_ObjMailBoxWriter_OnExportSuccess);
                m_ObjMailBoxWriter.eveChunkAppend += new TORTEZA.Writer.IMailboxWriter.OnChunkAppend(m_ObjMailBoxWriter_eveChunkAppend);
                // The migrated-ID key is built from both accounts, e.g. source "a" and target "b"
                // give "PrinoVex_a_b". The caller's table is replaced by the writer's result.
                p_MigratedData=m_ObjMailBoxWriter.GetMigratedIDCollection("PrinoVex_"+p_SrcUserid+"_"+p_TargetUserId);
               
                // Reached only when every step above, including loading the migrated-ID table,
                // completed without throwing.
                result = true;
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "CreateWriterInstance", ex);
            }
            return result;
        }


        /// <summary>
        /// Passes the writer's drive-full notice on to eveDriveFull.
        /// </summary>
        void m_ObjMailBoxWriter_OnExportDriveFull()
        {
            try
            {
                // Any error here, including one from a handler, is logged.
                eveDriveFull();
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "m_ObjMailBoxWriter_OnExportDriveFull", ex);
            }
        }

        /// <summary>
        /// Passes the file ID, chunk index and status unchanged to eveChunkAppend; an exception
        /// from a subscriber is logged and does not reach the writer.
        /// </summary>
        void m_ObjMailBoxWriter_eveChunkAppend(string p_FileId, int p_ChunkIndex, bool p_status)
        {
            try
            {
                eveChunkAppend(p_FileId, p_ChunkIndex, p_status);

            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "m_ObjMailBoxWriter_eveChunkAppend", ex);
            }
        }


        /// <summary>
        /// Turns the writer's success callback into eveExportStatus with true; the failure handler
        /// below does the same with false, so subscribers handle both cases in one method.
        /// </summary>
        void m_ObjMailBoxWriter_OnExportSuccess(ItemInfo p_objItemInfo)
        {
            try
            {
                if (eveExportStatus != null)
                {
                    eveExportStatus(p_objItemInfo, true);
                }
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "m_ObjMailBoxWriter_OnExportSuccess", ex);
            }
        }
        void m_ObjMailBoxWriter_OnExportFailure(ItemInfo p_objItemInfo)
        {
            try
            {
                if (eveExportStatus != null)
                {
                    eveExportStatus(p_objItemInfo, false);
                }
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "m_ObjMailBoxWriter_OnExportFailure", ex);
            }
        }
        void m_ObjMailBoxWriter_OnExportCompleted()
        {
            try
            {

            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "m_ObjMailBoxWriter_OnExportCompleted", ex);
            }
        }
        void m_ObjMailBoxWriter_eve_UserAuthentication(TORTEZA.Writer.CreateParams p_objCreateParam, bool result)
        {
           
        }

        /// <summary>
        /// adds folder into writer
        /// </summary>
        /// <param name="p_OBjFolder"></param>
        /// <returns>bool</returns>
        internal bool AddFolder(Folder p_OBjFolder)
        {
           
            // Returns true only when the writer accepted the folder; the folder is then recorded
            // so that AddDocument can find it by ID.
            bool result = false;
            try
            {
                if (m_ObjMailBoxWriter.AddFolder(p_OBjFolder))
                {
                    // The constructor already creates the dictionary; this check creates it again
                    // only if it is null.
                    if (m_FolderDictionary == null)
                    {
                        m_FolderDictionary = new Dictionary<string, Folder>();
                    }
                    // A folder whose ID is already recorded is not replaced, and the method still
                    // returns true.
                    if (!m_FolderDictionary.Keys.Contains(p_OBjFolder.m_objFolderID.m_strUniqueFolderID))
                        m_FolderDictionary.Add(p_OBjFolder.m_objFolderID.m_strUniqueFolderID,p_OBjFolder);
                    result = true;
                }
                
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "AddFolder", ex);
            }
            return result;
        }
        /// <summary>
        /// adds document item into writer
        /// </summary>
        /// <param name="p_DocItem"></param>
        internal void AddDocument(DocumentItem p_DocItem)
        {
            try
            {
                // The document's folder ID selects the Folder recorded by AddFolder. If that ID
                // was never added, the indexer throws KeyNotFoundException, which is logged, and
                // the item is not passed to the writer.
                string strFolderID = p_DocItem.Doc_ID.m_objFolderID.m_strUniqueFolderID;
                Folder objFolder = m_FolderDictionary[strFolderID];
                // The document reaches the writer wrapped in a CreateParams, with its FolderPath
                // as the destination.
                TORTEZA.Writer.CreateParams objCreateParams = new TORTEZA.Writer.CreateParams();
                objCreateParams.objGenericMsgItem = p_DocItem;
                objCreateParams.DestinationFolderPath = p_DocItem.FolderPath;
                m_ObjMailBoxWriter.AddItem( objFolder,objCreateParams);
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "AddDocument", ex);
            }
        }
        internal void AppendChunktoFile(DocumentChunk p_DocChunk)
        {
            try
            {
                
                // Exceptions from the writer are logged and not rethrown, so the caller cannot
                // tell from this method whether the chunk was accepted.
                m_ObjMailBoxWriter.AppendChunk(null,p_DocChunk);
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "AppendChunktoFile", ex);
            }
        }
        internal void serializewriter(string userid)
        {
            try
            {
                // Rebuilds the per-user folder path and creates the folder if it does not exist;
                // the files already in it are then deleted before the new state is written.
                m_SerializePath = System.Windows.Forms.Application.StartupPath + "\\Serialize\\" + userid;
                if (!Directory.Exists(m_SerializePath))
                {
                    Directory.CreateDirectory(m_SerializePath);
                }
                string[] strFileNameList = Directory.GetFiles(m_SerializePath);
                foreach (string strFileName in strFileNameList)
                {
                    // Each delete is tried on its own, so a file that cannot be removed is skipped
                    // and the remaining files are still deleted.
                    try
                    {
                        File.Delete(strFileName);
                    }
                    catch (Exception)
                    {
                    }
                   
                }
                m_SerializePath = m_SerializePath + "\\" + userid + ".dat";
                m_ObjMailBoxWriter.Serialize(m_SerializePath);
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "serializewriter", ex);
            }
        }
            /// <summary>
            /// calls writer stop method
            /// </summary>
            internal void StopWriter(object p_userID)
            {
                bool IsSuccess = false;
                // The cast runs before the try block, so an argument that is not a string throws
                // to the caller instead of being logged.
                string strEmailAddress = (string)p_userID;
                try
                {
                    IsSuccess = m_ObjMailBoxWriter.StopMailboxWriter();
                    // When paused, the state is saved whether or not the stop call returned true.
                    // m_IsStopped reflects only the stop call's result and is left unchanged if
                    // that call throws.
                    if (StaticClass.IsPause)
                    {
                        serializewriter(strEmailAddress);
                    }
                    m_IsStopped = IsSuccess;

                    
                }
                catch (Exception ex)
                {
                    StaticClass.ObjLogger.LogError(ClassName, "StopWriter", ex);
                }
            }

            internal void ResumeProcess()
            {
                try
                {
                    // The flag is cleared first, so it is false even if loading throws.
                    // Deserialize reads from m_SerializePath, which holds the .dat path only after
                    // serializewriter has run.
                    m_IsStopped = false;
                    m_ObjMailBoxWriter.Deserialize(m_SerializePath);
                    m_ObjMailBoxWriter.Resume();
                }
                catch (Exception ex)
                {
                    StaticClass.ObjLogger.LogError(ClassName, "ResumeProcess", ex);
                }
            }

            /// <summary>
            /// Starts with no writer, so CreateWriterInstance must run before any method that calls
            /// m_ObjMailBoxWriter; the folder dictionary starts empty, ready for AddFolder.
            /// </summary>
            public SysWriterManager()
            {
                ClassName = "SysWriterManager";
                m_ObjMailBoxWriter = null;
                m_SerializePath = null;
                m_FolderDictionary = new Dictionary<string, Folder>();
                m_IsStopped = false;
            }
    }
}
