/*
 * Moves each listed user's data from a source to a target by wiring a reader's events into a
 * writer and relaying progress to listeners through its own events. The reader's folder and
 * document events go straight to the writer. Each chunk the reader produces is counted in column 1
 * of m_ChunkCountTable before it is appended, and each writer append callback counts column 2.
 * When the two counts are equal, every chunk read so far has been handled. ReadGDriveData walks
 * the user table, sets up a writer and then a reader for each user. The StaticClass IsStop,
 * IsPause and IsResume flags, polled throughout, drive stop, pause and resume, while Stopprocess
 * shuts down both sides. m_Sourceuser is shared state: every chunk counter lookup is keyed by it,
 * so it must name the current user before chunks arrive.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Threading;
using TORTEZA.Reader;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace ValbeRia.Model
{
   /// <summary>
   /// One instance tracks one current source and target pair at a time; handlers run on the
   /// reader's and writer's callbacks while ReadGDriveData polls the same tables.
   /// </summary>
   internal  class ManagerClass
    {
       #region Declaration
       
        #region Delegates

        internal delegate void OnUpdateStatus(ItemInfo p_ItmInfo, bool Status);
       internal delegate void OnSetMessage(String p_LblMSg);
       /// <summary>
       /// Only column index 4 is used in this class, set to "In-Progress" when a mailbox is found.
       /// </summary>
       internal delegate void OnupdateGrid(string p_Userid, int columnIndex, string msg);
       internal delegate void OnMailboxCompletion(TORTEZA.MailExaminerCommon.ClsMailboxCompletion p_MboxComplete);
       internal delegate void OndriveFull(String p_userid);
        #endregion

        #region Declaration of Event


       internal event OnUpdateStatus eveUpdateStatus;
       internal event OnSetMessage eveSetMessage;
       internal event OnupdateGrid eveUpdateGrid;
       internal event OnMailboxCompletion evemailboxComplete;
       internal event OndriveFull eveDriveFull;
        #endregion       
        

       /// <summary>
       /// Passed as the source name on every logged error.
       /// </summary>
       string ClassName;
       /// <summary>
       /// Key of the current row in m_ChunkCountTable and the user named in drive-full events and
       /// failed-chunk report rows; ReadGDriveData sets it on a normal start and compares it on
       /// resume.
       /// </summary>
       internal string m_Sourceuser;
       internal string m_Destuser;

       /// <summary>
       /// Rows are read by position: 0 source id, 1 source token path, 2 target id, 3 target token
       /// path, 4 a bool completion flag. Rows.Find here needs a primary key matching the source
       /// user id.
       /// </summary>
       internal DataTable m_GoogleUserTable;
       /// <summary>
       /// One row per source id: column 1 holds chunks read and column 2 holds chunks the writer
       /// reported. The columns are strings, so each update goes through Convert.ToInt32 and stores
       /// the number back as text.
       /// </summary>
       internal DataTable m_ChunkCountTable;
       internal ReadManager m_ReaderManager;
       internal SysWriterManager m_WriterManager;
       internal bool m_IsWriterStopped;
       internal bool m_IsReaderStopped;
       /// <summary>
       /// Maps a document's unique id to its source file path. The first path seen for an id is
       /// kept, and it is read back when the writer reports chunks for that id.
       /// </summary>
       internal Dictionary<String, String> m_FileIdCollection;
       /// <summary>
       /// Holds one row per file id that had at least one failed chunk append.
       /// </summary>
       internal DataTable m_ReportTable;
        #endregion

        #region Constructor

       internal ManagerClass()
       {
           ClassName = "ManagerClass";
           m_Sourceuser = null;
           m_Destuser = null;
           m_IsWriterStopped = false;
           m_IsReaderStopped = false;

           m_GoogleUserTable = new DataTable();
           m_ChunkCountTable = new DataTable();
           m_ReaderManager = new ReadManager();
           m_WriterManager = new SysWriterManager();

           m_FileIdCollection = new Dictionary<string, string>();
           m_ReportTable = new DataTable();


           // Each handler is removed before it is added, so it stays attached exactly once; on a
           // new reader the removals do nothing.
           m_ReaderManager.eGetFolder -= new ReadManager.OnFolderFound(m_ReaderManager_eGetFolder);
           m_ReaderManager.eGetMailbox -= new ReadManager.OnMailboxFound(m_ReaderManager_eGetMailbox);
           m_ReaderManager.eGetPercentage -= new ReadManager.OnGetPercent(m_ReaderManager_eGetPercentage);
           m_ReaderManager.eveNetworkFailure -= new ReadManager.OnNetworkfailure(m_ReaderManager_eveNetworkFailure);
           m_ReaderManager.eventDocumentFound -= new ReadManager.OnDocumentFound(m_ReaderManager_eventDocumentFound);
           m_ReaderManager.eventMailboxCompletion -= new ReadManager.OnMailboxCompletion(m_ReaderManager_eventMailboxCompletion);
           m_ReaderManager.eveOnDocChunkRead -= new ReadManager.OnDocumentChunk(m_ReaderManager_eveOnDocChunkRead);
           m_ReaderManager.eveSetLastErrorCode -= new ReadManager.OnLastErrorCode(m_ReaderManager_eveSetLastErrorCode);

           m_ReaderManager.eGetFolder += new ReadManager.OnFolderFound(m_ReaderManager_eGetFolder);
           m_ReaderManager.eGetMailbox += new ReadManager.OnMailboxFound(m_ReaderManager_eGetMailbox);
           m_ReaderManager.eGetPercentage += new ReadManager.OnGetPercent(m_ReaderManager_eGetPercentage);
           m_ReaderManager.eveNetworkFailure += new ReadManager.OnNetworkfailure(m_ReaderManager_eveNetworkFailure);
           m_ReaderManager.eventDocumentFound += new ReadManager.OnDocumentFound(m_ReaderManager_eventDocumentFound);
           m_ReaderManager.eventMailboxCompletion += new ReadManager.OnMailboxCompletion(m_ReaderManager_eventMailboxCompletion);
           m_ReaderManager.eveOnDocChunkRead += new ReadManager.OnDocumentChunk(m_ReaderManager_eveOnDocChunkRead);
           m_ReaderManager.eveSetLastErrorCode += new ReadManager.OnLastErrorCode(m_ReaderManager_eveSetLastErrorCode);

           // SourceID is the primary key so Rows.Find(m_Sourceuser) works; adding a second row
           // with the same id throws a constraint exception.
           m_ChunkCountTable.Columns.Add("SourceID", typeof(String));
           m_ChunkCountTable.Columns.Add("ReadChunkCount", typeof(String));
           m_ChunkCountTable.Columns.Add("WriterChunkCount", typeof(String));
           m_ChunkCountTable.PrimaryKey = new DataColumn[] { m_ChunkCountTable.Columns[0] };

           // Keyed by FileID, so a file with several failed chunks gets a single report row.
           m_ReportTable.Columns.Add("FileID", typeof(String));
           m_ReportTable.Columns.Add("SourceUser", typeof(String));
           m_ReportTable.Columns.Add("SourceFilePath", typeof(String));
           m_ReportTable.PrimaryKey = new DataColumn[] { m_ReportTable.Columns[0] };
           
           // Clears any earlier stop so a new manager starts in the running state.
           StaticClass.IsStop = false;
       }
	  

        #endregion

        #region Event Trigger


       /// <summary>
       /// The code is ignored here; ReadGDriveData reads m_ReaderManager.m_LastErrorCode directly.
       /// </summary>
       void m_ReaderManager_eveSetLastErrorCode(int p_LastErrorCode)
       {
       }

       /// <summary>
       /// The read count is raised before the chunk goes to the writer. For example, "3" becomes 4.
       /// If no row matches m_Sourceuser, the indexer throws, the chunk is not appended and the
       /// error is logged.
       /// </summary>
       void m_ReaderManager_eveOnDocChunkRead(DocumentChunk p_DocChunk)
       {
           try
           {
              DataRow dr = m_ChunkCountTable.Rows.Find(m_Sourceuser);
              int No = Convert.ToInt32(dr[1]);
              dr[1] = ++No;
              m_WriterManager.AppendChunktoFile(p_DocChunk);
           }
           catch (Exception ex)
           {
               StaticClass.ObjLogger.LogError(ClassName, "m_ReaderManager_eveOnDocChunkRead", ex);
           }
       }

       /// <summary>
       /// Blocks the reader's callback until the writer has reported every chunk, polling every 200
       /// ms. For example, with 10 read and 8 written it waits until written reaches 10. On stop or
       /// pause it returns without marking the user complete, so the user is picked up again later.
       /// Otherwise it sets the user's column 4 flag, found by UserName, and raises completion.
       /// </summary>
       void m_ReaderManager_eventMailboxCompletion(TORTEZA.MailExaminerCommon.ClsMailboxCompletion p_Obj)
       {
           try
           {
               DataRow dr = m_ChunkCountTable.Rows.Find(m_Sourceuser);
               if (Convert.ToInt32(dr[1]) != Convert.ToInt32(dr[2]))
               {
                   while (Convert.ToInt32(dr[1]) != Convert.ToInt32(dr[2]))
                   {
                       if (StaticClass.IsStop || StaticClass.IsPause)
                           return;
                       Thread.Sleep(200);
                   }
               }
               DataRow row = m_GoogleUserTable.Rows.Find(p_Obj.UserName);
               row[4] = true;          
               OnMailboxCompletion OnMboxCompletion = evemailboxComplete;
               OnMboxCompletion(p_Obj);
           }
           catch (Exception ex)
           {
               StaticClass.ObjLogger.LogError(ClassName, "m_ReaderManager_eventMailboxCompletion", ex);
           }
       }

       void m_ReaderManager_eventDocumentFound(DocumentItem p_DocItem)
       {
           try
           {
               // A repeated id keeps its first path, but the document is still handed to the
               // writer every time.
               if (!m_FileIdCollection.Keys.Contains(p_DocItem.Doc_ID.m_strUniqueGenericID))
                   m_FileIdCollection.Add(p_DocItem.Doc_ID.m_strUniqueGenericID, p_DocItem.FilePath);
               m_WriterManager.AddDocument(p_DocItem);
           }
           catch (Exception ex)
           {
               StaticClass.ObjLogger.LogError(ClassName, "m_ReaderManager_eventDocumentFound", ex);
           }
       }

       void m_ReaderManager_eveNetworkFailure()
       {
       }

       void m_ReaderManager_eGetPercentage(int p_Percentage)
       {
       }

       /// <summary>
       /// Marks the mailbox In-Progress in the grid, then starts its counters at zero. Chunk
       /// lookups use m_Sourceuser, so counting works only when the mailbox name equals that id. A
       /// second row with the same name throws after the grid is already updated, and the error is
       /// logged.
       /// </summary>
       void m_ReaderManager_eGetMailbox(Mailbox p_ObjMailbox)
       {
           try
           {
               OnupdateGrid OnUpdateGrid = eveUpdateGrid;
             
               OnUpdateGrid.Invoke(p_ObjMailbox.m_strMailboxName, 4, "In-Progress");
               m_ChunkCountTable.Rows.Add(p_ObjMailbox.m_strMailboxName, 0, 0);
               
               
           }
           catch (Exception ex)
           {
               StaticClass.ObjLogger.LogError(ClassName, "m_ReaderManager_eGetMailbox", ex);
           }
       }


       void m_ReaderManager_eGetFolder(Folder p_ObjFolder)
       {
           try
           {
               // The inner try keeps a failed message from stopping the folder from reaching the
               // writer; messages are skipped while paused or stopped.
               try
               {
                   if (!StaticClass.IsPause && !StaticClass.IsStop)
                       eveSetMessage.Invoke("Folder : " + p_ObjFolder.m_strFolderName);
               }
               catch (Exception)
               {
               }
               m_WriterManager.AddFolder(p_ObjFolder);
           }
           catch (Exception ex)
           {
               StaticClass.ObjLogger.LogError(ClassName, "m_ReaderManager_eGetFolder", ex);
           }
       }


        #endregion

        #region Private Member Function


       /// <summary>
       /// Replaces the writer for each user. CreateWriterInstance fills dt by ref, and that table
       /// goes to the reader as m_MigratedIDTable. Handlers are attached only when creation
       /// succeeds; otherwise the new writer is left with none, and ReadGDriveData checks
       /// m_ObjMailBoxWriter to decide whether to read.
       /// </summary>
       internal void WriteGDriveData(string p_TargetUserId,string p_Srcuserid, String p_TargetTokenPath)
       {
           try
           {
               m_WriterManager = new SysWriterManager();
               DataTable dt = null;
               if (m_WriterManager.CreateWriterInstance(p_TargetUserId, p_Srcuserid, p_TargetTokenPath, ref dt))
               {
                   m_WriterManager.eveChunkAppend -= new SysWriterManager.OnChunkAppend(m_WriterManager_eveChunkAppend);
                   m_WriterManager.eveExportStatus -= new SysWriterManager.OnExportStatus(m_WriterManager_eveExportStatus);
                   m_WriterManager.eveDriveFull -= new SysWriterManager.OnDriveFull(m_WriterManager_eveDriveFull);
                   m_WriterManager.eveDriveFull += new SysWriterManager.OnDriveFull(m_WriterManager_eveDriveFull);
                   m_WriterManager.eveChunkAppend += new SysWriterManager.OnChunkAppend(m_WriterManager_eveChunkAppend);
                   m_WriterManager.eveExportStatus += new SysWriterManager.OnExportStatus(m_WriterManager_eveExportStatus);
                   m_ReaderManager.m_MigratedIDTable = dt;
               }
               
           }
           catch (Exception ex)
           {
               StaticClass.ObjLogger.LogError(ClassName, "WriteGDriveData", ex);
           }
       }

       /// <summary>
       /// Reports the source user id, not the target.
       /// </summary>
       void m_WriterManager_eveDriveFull()
       {
           try
           {
               OndriveFull OndriveFull = eveDriveFull;
               OndriveFull(m_Sourceuser);
           }
           catch (Exception ex)
           {
               StaticClass.ObjLogger.LogError(ClassName, "m_WriterManager_eveDriveFull", ex);
           }
       }

       void m_WriterManager_eveUserAuthentication(CreateParams p_objCreateParam, bool result)
       {
           
       }

       /// <summary>
       /// Status goes out while paused but not after a stop.
       /// </summary>
       void m_WriterManager_eveExportStatus(ItemInfo p_ItemInfo, bool p_Success)
       {
           try
           {
               if (!StaticClass.IsStop)
               {
                   OnUpdateStatus OnUpdateStatus = eveUpdateStatus;
                   OnUpdateStatus(p_ItemInfo, p_Success);
               }
           }
           catch (Exception ex)
           {
               StaticClass.ObjLogger.LogError(ClassName, "m_WriterManager_eveExportStatus", ex);
           }
       }

       /// <summary>
       /// Every append, failed or not, raises the written count, so the counts can still become
       /// equal when some chunks fail. The reported path keeps only the part after the last
       /// backslash. For example, "C:\a\b.txt" has its last backslash at 4, so Substring(5, 10 - 5)
       /// gives "b.txt". An id missing from m_FileIdCollection throws after the count is raised. A
       /// failed chunk records the full source path once per file id.
       /// </summary>
       void m_WriterManager_eveChunkAppend(string p_FileId, int p_ChunkIndex, bool p_status)
       {
           try
           {
               DataRow dr = m_ChunkCountTable.Rows.Find(m_Sourceuser);
               int No = Convert.ToInt32(dr[2]);
               dr[2] = ++No;

               String FilePath = m_FileIdCollection[p_FileId];
               if (FilePath.Contains("\\"))
                   FilePath = FilePath.Substring(FilePath.LastIndexOf("\\") + 1, FilePath.Length - (FilePath.LastIndexOf("\\") + 1));

               if (!StaticClass.IsPause && !StaticClass.IsStop)
                   eveSetMessage.Invoke("File : " + FilePath);
               if (!p_status)
               {
                   DataRow row = m_ReportTable.Rows.Find(p_FileId);
                   if (row == null)
                   {
                       row = m_ReportTable.NewRow();
                       row[0] = p_FileId;
                       row[1] = m_Sourceuser;
                       row[2] = m_FileIdCollection[p_FileId];
                       m_ReportTable.Rows.Add(row);
                   }
               }
               
           }
           catch (Exception ex)
           {

               StaticClass.ObjLogger.LogError(ClassName, "m_WriterManager_eveChunkAppend", ex);
           }
       }

        #endregion

        #region Internal Functions

       /// <summary>
       /// Runs the users in table order on the calling thread, skipping rows already flagged
       /// complete. Admin login leaves the target token path null, and that null is passed to the
       /// writer.
       /// </summary>
       internal void ReadGDriveData()
       {
           try
           {
               // A pause that came after the recorded user had completed leaves nothing of it to
               // resume, so the remaining users start as on a normal start.
               if (StaticClass.IsResume && (bool)m_GoogleUserTable.Rows.Find(m_Sourceuser)[4])
                   StaticClass.IsResume = false;
               for (int icounter = 0; icounter < m_GoogleUserTable.Rows.Count; icounter++)
               {
                   try
                   {
                       if ((bool)m_GoogleUserTable.Rows[icounter][4])
                           continue;
                       String p_Srcuserid = null;
                       String p_SrcTokenPath = null;
                       String p_TargetUserId = null;
                       String p_TargetTokenPath = null;
                       if (StaticClass.AdminLogin)
                       {
                           p_Srcuserid = (String)m_GoogleUserTable.Rows[icounter][0];
                           p_SrcTokenPath = (String)m_GoogleUserTable.Rows[icounter][1];
                           p_TargetUserId = (String)m_GoogleUserTable.Rows[icounter][2];

                       }
                       else
                       {
                           p_Srcuserid = (String)m_GoogleUserTable.Rows[icounter][0];
                           p_SrcTokenPath = (String)m_GoogleUserTable.Rows[icounter][1];
                           p_TargetUserId = (String)m_GoogleUserTable.Rows[icounter][2];
                           p_TargetTokenPath = (String)m_GoogleUserTable.Rows[icounter][3];                         
                       }
                       // On a normal start the current user's source and target are recorded and
                       // the writer is set up before the reader. A user whose writer could not be
                       // created is not read, as none of its chunks could be written: it ends as
                       // read through with no chunk, so the run goes on and can complete. Resume
                       // only restarts the user whose pair matches the recorded one, then clears
                       // the flag so later users start normally.
                       if (!StaticClass.IsResume)
                       {
                           m_Sourceuser = p_Srcuserid;
                           m_Destuser = p_TargetUserId;
                           WriteGDriveData(p_TargetUserId, p_Srcuserid, p_TargetTokenPath);
                           if (m_WriterManager.m_ObjMailBoxWriter != null)
                               m_ReaderManager.InitializeReaderObject(p_Srcuserid, p_SrcTokenPath, p_TargetUserId);
                           else
                           {
                               m_ChunkCountTable.Rows.Add(p_Srcuserid, 0, 0);
                               m_ReaderManager.m_LastErrorCode = 2;
                           }
                       }
                      
                       else
                       {
                           if (m_Sourceuser == p_Srcuserid && m_Destuser == p_TargetUserId)
                           {
                               StaticClass.IsResume = false;
                               ResumeWriter();
                               ResumeReader();
                           }                          
                       }

                       // Error codes 1 and 3 stop and serialize the writer for this target and end
                       // the loop. Stop or pause also ends the loop but leaves the writer as it
                       // is. Code 2 does not break, so the next user is tried.
                       if (StaticClass.IsStop || StaticClass.IsPause || m_ReaderManager.m_LastErrorCode == 1 || m_ReaderManager.m_LastErrorCode == 3)
                       {
                           if (m_ReaderManager.m_LastErrorCode == 1 || m_ReaderManager.m_LastErrorCode == 3)
                           {
                               m_WriterManager.StopWriter(p_TargetUserId);
                               m_WriterManager.serializewriter(p_TargetUserId);
                           }
                           break;
                       }
                   }
                   catch (Exception ex)
                   {
                       StaticClass.ObjLogger.LogError(ClassName, "ReadGDriveData::for", ex);
                      
                   }
               }

               // Only after a clean pass, this waits for the last user's written count to reach
               // its read count, polling every 5 s and leaving early on pause or stop. If no user
               // was processed, m_Sourceuser has no row and the lookup failure is logged.
               if (!StaticClass.IsPause && !StaticClass.IsStop && m_ReaderManager.m_LastErrorCode==0)
               {
                   DataRow dr = m_ChunkCountTable.Rows.Find(m_Sourceuser);

                   while (Convert.ToInt32(dr[1]) != Convert.ToInt32(dr[2]))
                   {
                       if (StaticClass.IsPause || StaticClass.IsStop)
                       {
                           break;
                       }
                       Thread.Sleep(5000);
                   }
               }
              
           }
           catch (Exception ex)
           {

               StaticClass.ObjLogger.LogError(ClassName, "ReadGDriveData", ex);
           }
       }

       /// <summary>
       /// Waits with no time limit for the reader object to exist, then stops the reader and writer
       /// on separate foreground threads, so the process cannot exit until both finish.
       /// </summary>
       internal void Stopprocess()
       {
           try
           {
               while (m_ReaderManager.m_iCdriveReader == null)
               {
                   Thread.Sleep(100);
               }
               Thread ReaderStop = new Thread(new ParameterizedThreadStart(m_ReaderManager.StopReader));
               ReaderStop.IsBackground =false;
               ReaderStop.Start(m_Sourceuser);
               // A pause saves the writer only once the reader has handed it its last item.
               if (StaticClass.IsPause)
                   ReaderStop.Join();

               // Without a pause the writer is stopped at the same time as the reader is still
               // stopping.
               Thread WriterStop = new Thread(new ParameterizedThreadStart(m_WriterManager.StopWriter));
               WriterStop.IsBackground = false;
               WriterStop.Start(m_Destuser);

               // Under a pause this waits until the reader is completed and the writer is stopped.
               // Under a stop the first check breaks out, so the method returns without waiting.
               while (!m_ReaderManager.m_IsCompleted || !m_WriterManager.m_IsStopped)
               {
                   if (StaticClass.IsStop)
                   {
                       break;
                   }
                   Thread.Sleep(200);
               }
               
           }
           catch (Exception ex)
           {
               StaticClass.ObjLogger.LogError(ClassName, "Stopprocess", ex);
           }
       }

       /// <summary>
       /// Errors are logged, not thrown, so a failed writer resume does not prevent ReadGDriveData
       /// from resuming the reader next.
       /// </summary>
       internal void ResumeWriter()
       {
           try
           {
               m_WriterManager.ResumeProcess();               
           }
           catch (Exception ex)
           {
               StaticClass.ObjLogger.LogError(ClassName, "ResumeWriter", ex);
           }
       }

       internal void ResumeReader()
       {
           try
           {
               m_ReaderManager.ResumeProcess();
           }
           catch (Exception ex)
           {
               StaticClass.ObjLogger.LogError(ClassName, "ResumeReader", ex);
           }
       }

       /// <summary>
       /// Returns true only when the current user's read and written counts match; for example, 5
       /// and 5 gives true. If the row is missing or a count does not convert, it returns false and
       /// logs the error.
       /// </summary>
       internal bool CheckChunkCounter()
       {
           bool IsCounterSame = false;
           try
           {
               DataRow dr = m_ChunkCountTable.Rows.Find(m_Sourceuser);
               if (Convert.ToInt32(dr[1]) == Convert.ToInt32(dr[2]))
                   IsCounterSame = true;
           }
           catch (Exception ex)
           {
               StaticClass.ObjLogger.LogError(ClassName, "CheckChunkCounter", ex);
           }
           return IsCounterSame;
       }

        #endregion


    }
}
