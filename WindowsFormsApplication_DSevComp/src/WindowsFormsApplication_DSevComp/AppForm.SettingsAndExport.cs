/*
 * Drives three steps of a migration wizard on a Metro form: entering users, choosing settings, and
 * running and reporting the export. In admin mode, Next starts a background worker and blocks on a
 * modal processing dialog. The worker's progress reports restyle each user cell and set the shared
 * m_InvalidUSER flag, and its completion closes the dialog and either shows an error or opens the
 * settings item. The settings switches copy their values into StaticClass fields. Start export
 * validates the dates, locks navigation, fills the export grid from the user grid and calls the
 * presenter. Presenter events for grid updates, a full drive and stopping are sent to the UI
 * thread before any control is touched.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using ValbeRia;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar;
using System.Net.Mail;
using SysFramework.Tools.SysLabel;
using SysFramework.Tools.SysDataGridView;




namespace WindowsFormsApplication_DSevComp
{
    public partial class AppForm : DevComponents.DotNetBar.Metro.MetroForm
    {
        #region "events"

      
        /// <summary>
        /// Run worker completed
        /// To close the processing screen and move to the settings screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgAdminAuthWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread through the modal processing dialog's message loop, so it may
            // touch controls directly.
            try
            {
                // Closing the dialog ends the ShowDialog call in btnAdduserNXT_Click, and that
                // click handler returns only then.
                m_ObjProcessing.Close();
                SysAlert alert = new SysAlert();
                // bgAdminAuthWorker_ProgressChanged sets this flag for any report whose success
                // flag is false, so one failed user is enough to keep the wizard on the user step.
                if (m_InvalidUSER)
                {
                    alert.SetAttributes("            Authentication failed for some users.", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                    alert.ShowDialog();
                }
                else
                {
                    // Same move to settings as the non-admin branch of btnAdduserNXT_Click.
                    // RaiseClick runs SettingSNI_Click, which sets up the date pickers.
                    m_IsAddUserValid = true;
                    SettingSNI.Enabled = true;
                    SetSymbolColor(3);
                    SettingSNI.RaiseClick();
                }
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "bgAdminAuthWorker_RunWorkerCompleted", ex);
            }
        }

        /// <summary>
        /// Progress changed
        /// To change the cell style/color
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgAdminAuthWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Progress reports are raised on the UI thread, which lets this handler restyle grid
            // cells without Invoke.
            try
            {
                DataGridViewCellStyle _cstyle = null;
                // UserState is an object array of { source flag, success flag, user id }, in that
                // order. The casts throw if the worker reports any other shape, and the catch
                // below logs that.
                bool _sourceFlag = (bool)((object[])e.UserState)[0];
                bool _successFlag = (bool)((object[])e.UserState)[1];
                string UserID = (string)((object[])e.UserState)[2];
                // A new style object for each report, so each cell keeps its own result colour.
                _cstyle = new DataGridViewCellStyle();
                if (_successFlag)
                {
                    _cstyle.Font = new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Underline);
                    _cstyle.ForeColor = System.Drawing.Color.Green;
                }
                else
                {
                    // Only a failed report writes the shared flag. Success never clears it, so a
                    // single failure among many users still blocks the completion step.
                    m_InvalidUSER = true;
                    _cstyle.Font = new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Strikeout);
                    _cstyle.ForeColor = System.Drawing.Color.Red;
                }

                // The source flag picks the column. True matches the trimmed source cell in column
                // 0, and false matches the untrimmed destination cell in column 1. First() throws
                // when no row matches, so that user's cell is left unstyled and the error is
                // logged.
                if (_sourceFlag)
                {
                    DataGridViewRow UsrMailrow = DGV_DomainUsers.Rows.Cast<DataGridViewRow>().Where(
                                          r => r.Cells[0].Value.ToString().Trim() == UserID
                                          ).First();

                    // Assigning Style replaces the cell's look. DGV_DomainUsers_CellBeginEdit puts
                    // back the regular style when the user edits that cell again.
                    UsrMailrow.Cells[0].Style = _cstyle;
                }
                else
                {
                    DataGridViewRow UsrMailrow = DGV_DomainUsers.Rows.Cast<DataGridViewRow>()
                        .Where(r => r.Cells[1].Value.ToString() == UserID).First();
                    UsrMailrow.Cells[1].Style = _cstyle;
                }


            }

            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "bgAdminAuthWorker_ProgressChanged", ex);
            }
        }

        /// <summary>
        /// To  Animate the authenticate status in processing screen 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // m_Counter cycles 0, 1, 2, 0, so the label gains one dot per tick and then starts
                // again. For example, four ticks show one, two, three, then one dot. A value
                // outside 0 to 2 matches no case and leaves the label unchanged.
                switch (m_Counter)
                {
                    case 0:
                        lbl_progress.Text = "Authenticating . ";
                        m_Counter++;
                        break;
                    case 1:
                        lbl_progress.Text = "Authenticating . . ";
                        m_Counter++;
                        break;
                    case 2:
                        lbl_progress.Text = "Authenticating . . .";
                        m_Counter = 0;
                        break;
                }
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "timer_Tick", ex);
            }
        }

        #endregion

        #region "Button click events"

        /// <summary>
        /// Authenticate the users and move to start migration screen 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdduserNXT_Click(object sender, EventArgs e)
        {
            try
            {
                SysAlert alert = new SysAlert();

                // StaticClass.AdminLogin picks the grid. Admin mode checks DGV_DomainUsers and the
                // other mode checks DGV_SingleUser, and an empty grid for the active mode stops
                // here.
                if ((!StaticClass.AdminLogin && DGV_SingleUser.Rows.Count == 0) || (StaticClass.AdminLogin && DGV_DomainUsers.Rows.Count == 0))
                {
                    alert = new SysAlert();
                    alert.SetAttributes("Please provide the source and destination user id's.", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                    alert.ShowDialog();
                    return;
                }

                if (StaticClass.AdminLogin)
                {
                    // Admin mode requires only the source column 0 to be filled. Column 1 is not
                    // checked for null here.
                    if (DGV_DomainUsers.Rows.Cast<DataGridViewRow>().Any(r => r.Cells[0].Value == null))
                    {
                        alert = new SysAlert();
                        alert.SetAttributes("Please provide the source and destination user id's.", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                        alert.ShowDialog();
                        return;
                    }

                    // The texts are compared exactly, without trimming. For example, source "a@x"
                    // with destination "a@x" is rejected, while a difference in case passes.
                    if (DGV_DomainUsers.Rows.Cast<DataGridViewRow>().Where(r => r.Cells[0].Value != null && r.Cells[1].Value != null && r.Cells[0].Value.ToString() == r.Cells[1].Value.ToString()).Count() > 0)
                    {
                        alert = new SysAlert();
                        alert.SetAttributes("Source and destination user can not be the same.", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                        alert.ShowDialog();
                        return;
                    }
                    // A new worker is wired on every click. WorkerReportsProgress must be true, or
                    // ReportProgress from the worker throws InvalidOperationException and no cells
                    // get styled.
                    System.ComponentModel.BackgroundWorker f_Worker = new System.ComponentModel.BackgroundWorker();
                    f_Worker.DoWork += new System.ComponentModel.DoWorkEventHandler(bgAdminAuthWorker_DoWork);
                    f_Worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(bgAdminAuthWorker_RunWorkerCompleted);
                    f_Worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(bgAdminAuthWorker_ProgressChanged);
                    f_Worker.WorkerReportsProgress = true;
                    // The worker has to start before ShowDialog, because ShowDialog blocks this
                    // handler until bgAdminAuthWorker_RunWorkerCompleted closes the dialog.
                    f_Worker.RunWorkerAsync();
                    m_ObjProcessing.ShowDialog();
                }
                else
                {
                    // Single-user mode requires all three columns. Column 2 is the value later
                    // copied to the export grid as the second field.
                    if ((from r in DGV_SingleUser.Rows.Cast<DataGridViewRow>()
                         where r.Cells[0].Value == null || r.Cells[1].Value == null || r.Cells[2].Value == null
                         select r).Count() > 0)
                    {
                        alert = new SysAlert();
                        alert.SetAttributes("Please provide and authenticate all the source and destination users.", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                        alert.ShowDialog();
                        return;
                    }
                    // Single-user mode does no background authentication here and goes straight to
                    // the settings step.
                    m_IsAddUserValid = true;
                    SettingSNI.Enabled = true;
                    SetSymbolColor(3);
                    SettingSNI.RaiseClick();
                }
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "btnAdduserNXT_Click", ex);
            }
        }

        /// <summary>
        /// To reset the style of the edited cell
        /// to make it as regular
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DGV_SingleUser_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            try
            {
                // Regular Arial 10.25 in dark grey takes away the underline or strikeout left by
                // authentication, so an edited value no longer shows an old result.
                DataGridViewCellStyle _dgvcellstyle = new DataGridViewCellStyle();
                _dgvcellstyle.Font = new System.Drawing.Font("Arial", 10.25F, System.Drawing.FontStyle.Regular);
                _dgvcellstyle.ForeColor = Color.FromArgb(64, 64, 64);
                DGV_SingleUser.Rows[e.RowIndex].Cells[e.ColumnIndex].Style = _dgvcellstyle;
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "DGV_SingleUser_CellBeginEdit", ex);
            }
        }

        /// <summary>
        /// Same reset as DGV_SingleUser_CellBeginEdit, applied to the domain user grid.
        /// </summary>
        private void DGV_DomainUsers_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {

            try
            {
                DataGridViewCellStyle _dgvcellstyle = new DataGridViewCellStyle();
                _dgvcellstyle.Font = new System.Drawing.Font("Arial", 10.25F, System.Drawing.FontStyle.Regular);
                _dgvcellstyle.ForeColor = Color.FromArgb(64, 64, 64);
                DGV_DomainUsers.Rows[e.RowIndex].Cells[e.ColumnIndex].Style = _dgvcellstyle;
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "DGV_SingleUser_CellBeginEdit", ex);
            }
        }

        /// <summary>
        /// Specifically designed for Domain Migration to trim
        /// the edited mail address
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DGV_DomainUsers_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Trimming keeps the edited text in step with the exact comparisons in
                // bgAdminAuthWorker_ProgressChanged, which trims only column 0, and with the
                // export grid. If the cell was left empty, Value is null, ToString throws, and the
                // empty catch leaves the cell null; for column 0 the null check in
                // btnAdduserNXT_Click then reports it.
                DGV_DomainUsers.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = DGV_DomainUsers.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Trim();
            }
            catch (Exception){}

        }

        #endregion

        #region "Switch buttons valuechanged"
        /// <summary>
        /// Used to get the datetime parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void swtBtn_Date_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // DateFilter follows the switch at once. The range values FromDT and ToDT are
                // stored only when export starts.
                StaticClass.DateFilter = swtBtn_Date.Value;
                if (swtBtn_Date.Value)
                {
                    // The filter label and both pickers are shown or enabled only while the switch
                    // is on.
                    syslbl_dtFilter.Visible = true;
                    dtPickerFrom.Enabled = dtPickerTO.Enabled = true;
                }
                else
                {
                    syslbl_dtFilter.Visible = false;
                    dtPickerFrom.Enabled = dtPickerTO.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "swtBtn_Date_ValueChanged", ex);
            }
        }

        /// <summary>
        /// Used to set the current date
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingSNI_Click(object sender, EventArgs e)
        {
            try
            {
                // This runs on every visit to settings, including the RaiseClick calls from the
                // user step.
                SetSymbolColor(3);
                // Only disabled pickers are reset to the current time, so a range chosen while the
                // filter is on survives a return to this screen.
                if (!dtPickerFrom.Enabled)
                    dtPickerFrom.Value = DateTime.Now;
                if (!dtPickerTO.Enabled)
                    dtPickerTO.Value = DateTime.Now;
                // Hides the Today and Clear buttons in both drop-down calendars.
                dtPickerFrom.MonthCalendar.TodayButtonVisible = false;
                dtPickerFrom.MonthCalendar.ClearButtonVisible = false;
                dtPickerTO.MonthCalendar.TodayButtonVisible = false;
                dtPickerTO.MonthCalendar.ClearButtonVisible = false;
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "SettingSNI_Click", ex);
            }
        }

        /// <summary>
        /// To show the hand cursor when the settings item is enabled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingSNI_MouseEnter(object sender, EventArgs e)
        {
            // The hand cursor appears only when the item can be clicked. MouseLeave always puts
            // back the default cursor.
            if (SettingSNI.Enabled)
                this.Cursor = Cursors.Hand;
        }

        private void SettingSNI_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Used to get the permission check
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void swtBtn_permission_ValueChanged(object sender, EventArgs e)
        {
            // Copies the switch state into StaticClass.Permissions and does nothing else.
            StaticClass.Permissions = swtBtn_permission.Value;
        }

        /// <summary>
        /// Used to get the deleted files value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void swtbtn_Deleteditems_ValueChanged(object sender, EventArgs e)
        {
            // The note label's visibility follows the stored flag, so the note shows only while
            // deleted items are included.
            StaticClass.DeletedFiles = swtbtn_Deleteditems.Value;
            if(StaticClass.DeletedFiles)
                lbl_DeletedNote.Visible = true;
            else
                lbl_DeletedNote.Visible = false;
        }

        /// <summary>
        /// Used to get the shared files value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void swtbtn_SharedFile_ValueChanged(object sender, EventArgs e)
        {
            // Same pattern as the deleted-items switch: the flag is stored and the shared-files
            // note is shown only while it is on.
            StaticClass.SharedFiles = swtbtn_SharedFile.Value;
            if (StaticClass.SharedFiles)
                sysLbl_SharedNote.Visible = true;
            else
                sysLbl_SharedNote.Visible = false;
        }

        /// <summary>
        /// To get the folder hierarcy
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void swtbtn_hierarchy_ValueChanged(object sender, EventArgs e)
        {
            // Copies the switch state into StaticClass.FolderHierarchy and does nothing else.
            StaticClass.FolderHierarchy = swtbtn_hierarchy.Value;
        }

        #endregion

        /// <summary>
        /// Passes parameters to presenter for migration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStartExport_Click(object sender, EventArgs e)
        {
            try
            {
                SysAlert alert;
                #region "If DateTime filter ON,Validate"


                // Validation runs only when the date switch is on. When it is off, FromDT and ToDT
                // keep whatever values they held before.
                if (swtBtn_Date.Value)
                {
                    // The full DateTime, including the time of day, is compared. For example, a
                    // From value of today 10:00 when the clock reads 09:00 is rejected as being in
                    // the future. Equal From and To values pass.
                    if (dtPickerFrom.Value > dtPickerTO.Value || dtPickerFrom.Value > DateTime.Now || dtPickerTO.Value > DateTime.Now)
                    {
                        alert = new SysAlert();
                        alert.SetAttributes("               Please select valid date range.", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                        alert.ShowDialog();
                        return;
                    }
                    StaticClass.FromDT = dtPickerFrom.Value;
                    StaticClass.ToDT = dtPickerTO.Value;
                }

                #endregion

                // The demo notice is for information only. The export still starts after it is
                // dismissed.
                if (StaticClass.DEMOVERSION)
                {
                    alert = new SysAlert();
                    alert.SetAttributes("         Demo version will migrate 50 items only.", SysAlert.Choice.OK, SysAlert.IconType.INFORMATION);
                    alert.ShowDialog();
                }

                // Disables home, add-user and settings and enables start, so only the start screen
                // can be reached. RaiseClick then opens it.
                HomeSNI.Enabled = false;
                AdditemSNI.Enabled = false;
                SettingSNI.Enabled = false;
                StartSNI.Enabled = true;
                SetSymbolColor(4);
                StartSNI.RaiseClick();
                // Clears rows left from an earlier run before the new rows are added.
                if (DGV_Export.RowCount > 0)
                {
                    DGV_Export.Rows.Clear();
                }

                // The worker has no DoWork handler, so it serves only to post
                // bgAddtoGrid_RunWorkerCompleted to the UI thread. Those rows are added after this
                // handler, including StartMigration, has returned.
                System.ComponentModel.BackgroundWorker f_Worker = new System.ComponentModel.BackgroundWorker();
                f_Worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(bgAddtoGrid_RunWorkerCompleted);
                f_Worker.RunWorkerAsync();
                m_objPresenter.StartMigration();


            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "btnStartExport_Click", ex);
            }
        }


        /// <summary>
        /// To add the selected gmail user ids to grid view during migration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgAddtoGrid_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Count marks only the first user "In-Progress" and every later user "Pending".
                // For example, three users give In-Progress, Pending, Pending. The third column
                // starts at 0 for every row.
                int Count = 0;
                int RowIndex = 0;
                DataGridViewCellStyle _dgvstyle = new DataGridViewCellStyle();
                _dgvstyle.Font = new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Regular);
                _dgvstyle.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
                // Admin mode copies columns 0 and 1 of DGV_DomainUsers. The other mode copies
                // columns 0 and 2 of DGV_SingleUser.
                if (StaticClass.AdminLogin)
                {

                    foreach (DataGridViewRow f_row in DGV_DomainUsers.Rows)
                    {
                        if (Count == 0)
                        {
                            // Column 0 is stored trimmed. m_objPresenter_eveUpdtGrid finds rows by
                            // exact match on this text, so the user id it receives must equal the
                            // trimmed value.
                            RowIndex = this.DGV_Export.Rows.Add(f_row.Cells[0].Value.ToString().Trim(), f_row.Cells[1].Value.ToString(), 0, "In-Progress");
                        }
                        else
                        {
                            RowIndex = this.DGV_Export.Rows.Add(f_row.Cells[0].Value.ToString().Trim(), f_row.Cells[1].Value.ToString(), 0, "Pending");
                        }
                        // The same style instance is assigned to all four cells of every row.
                        DGV_Export.Rows[RowIndex].Cells[0].Style = _dgvstyle;
                        DGV_Export.Rows[RowIndex].Cells[1].Style = _dgvstyle;
                        DGV_Export.Rows[RowIndex].Cells[2].Style = _dgvstyle;
                        DGV_Export.Rows[RowIndex].Cells[3].Style = _dgvstyle;
                        Count++;
                    }
                }
                else
                {
                    foreach (DataGridViewRow f_row in DGV_SingleUser.Rows)
                    {
                        if (Count == 0)
                        {
                            RowIndex = this.DGV_Export.Rows.Add(f_row.Cells[0].Value.ToString().Trim(), f_row.Cells[2].Value.ToString(), 0, "In-Progress");
                        }
                        else
                        {
                            RowIndex = this.DGV_Export.Rows.Add(f_row.Cells[0].Value.ToString().Trim(), f_row.Cells[2].Value.ToString(), 0, "Pending");
                        }
                        DGV_Export.Rows[RowIndex].Cells[0].Style = _dgvstyle;
                        DGV_Export.Rows[RowIndex].Cells[1].Style = _dgvstyle;
                        DGV_Export.Rows[RowIndex].Cells[2].Style = _dgvstyle;
                        DGV_Export.Rows[RowIndex].Cells[3].Style = _dgvstyle;
                        Count++;
                    }
                }
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "bgAddtoGrid_RunWorkerCompleted", ex);
            }
        }

        /// <summary>
        /// If the drive is full ask the user to free the space and
        /// continue or cancel the export
        /// </summary>
        /// <param name="p_userid"></param>
        private void m_objPresenter_eveDriveFull(object p_userid)
        {
            try
            {
                // Invoke waits for the UI thread, so the presenter's calling thread stays blocked
                // until the user answers the YES/NO dialog.
                if (lblStatus.InvokeRequired)
                {
                    lblStatus.Invoke(new InvokeControl(m_objPresenter_eveDriveFull), new object[] { p_userid });
                }
                else
                {
                    SysAlert alert = new SysAlert();

                    // p_userid is cast to string. Any other type throws here, and the catch logs
                    // it.
                    alert.SetAttributes((string)p_userid + Environment.NewLine + "Google account space is full.Please free up space and click YES to continue or NO to cancel export process.", SysAlert.Choice.YESNO, SysAlert.IconType.ERROR);
                    alert.ShowDialog();
                    // Only NO acts here. It clears the pause flag, sets the stop flag and asks the
                    // presenter to stop. YES just returns, which lets the blocked caller go on.
                    if (alert.m_DialogResult == System.Windows.Forms.DialogResult.No)
                    {
                        StaticClass.IsPause = false;
                        StaticClass.IsStop = true;
                        lblStatus.Text = "Please wait...";
                        m_objPresenter.StopProcess(false);
                    }
                }
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "m_objPresenter_eveDriveFull", ex);
            }
        }

        /// <summary>
        /// Used to get the path of saving the reports
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lnkLblSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The folder dialog starts at the Desktop and allows creating a new folder.
                FolderBrowserDialog FBD = new FolderBrowserDialog();
                FBD.Description = "Select folder to save the report.";
                FBD.RootFolder = Environment.SpecialFolder.Desktop;
                FBD.ShowNewFolderButton = true;
                if (FBD.ShowDialog() == DialogResult.OK)
                {
                    // The chosen path is stored in m_ReportPath and also passed to the worker as
                    // its argument. Cancelling sets m_ReportPath to null and starts no worker.
                    m_ReportPath = FBD.SelectedPath;
                    System.ComponentModel.BackgroundWorker f_lnkReport = new System.ComponentModel.BackgroundWorker();
                    f_lnkReport.WorkerReportsProgress = true;
                    f_lnkReport.DoWork += new System.ComponentModel.DoWorkEventHandler(f_BgReport_DoWork);
                    f_lnkReport.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(f_BgReport_ProgressChanged);
                    f_lnkReport.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(f_BgReport_RunWorkerCompleted);
                    f_lnkReport.RunWorkerAsync(m_ReportPath);
                }
                else
                {
                    m_ReportPath = null;
                    return;
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Used to update the grid content
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="columnIndex"></param>
        /// <param name="msg"></param>
        private void m_objPresenter_eveUpdtGrid(string userid, int columnIndex, string msg)
        {
            try
            {
                // BeginInvoke queues the update without waiting, unlike the drive-full handler, so
                // the presenter's thread keeps running while the grid catches up.
                if (DGV_Export.InvokeRequired)
                {
                    DGV_Export.BeginInvoke(new InvokeGrid(m_objPresenter_eveUpdtGrid), new object[] { userid, columnIndex, msg });
                }
                else
                {

                    // Rows are matched on the exact text in column 0. SingleOrDefault throws when
                    // two rows match. A missing row gives null, and the next line then throws.
                    // Both cases are logged. The message is always written to the status column 3,
                    // whatever columnIndex holds.
                    DataGridViewRow f_row = DGV_Export.Rows.Cast<DataGridViewRow>().Where
                               (r => r.Cells[0].Value.ToString() == userid).SingleOrDefault();
                    f_row.Cells[3].Value = msg;

                }
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "m_objPresenter_eveUpdtGrid", ex);
            }

        }

        /// <summary>
        /// If the process is stopped
        /// Update the status on processing and search form and if needed close the app
        /// </summary>
        private void StopProcessUI()
        {
            try
            {
                // m_Invoked is a re-entry flag. The first call sets it and reruns this method
                // through Invoke on StartSNI's thread. The nested call finds it set, does the UI
                // work, and resets it, so the next stop event goes through the same two steps.
                if (!m_Invoked)
                {
                    m_Invoked = true;
                    // Invoke is synchronous, so the original caller returns only after the UI has
                    // been updated and any stopped alert has been dismissed.
                    StartSNI.Invoke(new InvokeMessage(StopProcessUI));
                }

                else
                {

                    // Pause and stop are checked independently, so a call with both flags set
                    // applies both blocks.
                    if (StaticClass.IsPause)
                    {
                        // While paused, the pause button shows the play image and both buttons
                        // stay enabled.
                        pauseBTN.Image = WindowsFormsApplication_DSevComp.Properties.Resources.play;
                        pauseBTN.Enabled = true;
                        stopBTN.Enabled = true;
                        lblStatus.Text = "Migration is paused";
                        // The row whose status contains "Progress" becomes "Paused". With none,
                        // for example between two users, no row changes.
                        DataGridViewRow pauserow = DGV_Export.Rows.Cast<DataGridViewRow>().Where
                                    (r => r.Cells[3].Value.ToString().Contains("Progress")).FirstOrDefault();
                        if (pauserow != null)
                            pauserow.Cells[3].Value = "Paused";
                    }
                    if (StaticClass.IsStop)
                    {
                        // After a stop, the stop button shows the home image and m_IsHomeScreen is
                        // set. The report link also becomes visible here.
                        m_IsHomeScreen = true;
                        pauseBTN.Enabled = false;
                        stopBTN.Enabled = true;
                        stopBTN.Image = WindowsFormsApplication_DSevComp.Properties.Resources.home;
                        lblStatus.Text = "Migration is stopped";
                        lnkLblSave.Visible = true;
                        // Pending rows, rows whose status contains "Progress", and paused rows all
                        // become "Stopped". Rows with any other status text keep it.
                        DataGridViewRow[] stoprow = DGV_Export.Rows.Cast<DataGridViewRow>().Where
                          (r => r.Cells[3].Value.ToString() == "Pending" || r.Cells[3].Value.ToString().Contains("Progress") || r.Cells[3].Value.ToString() == "Paused").ToArray();

                        foreach (DataGridViewRow row in stoprow)
                        {
                            row.Cells[3].Value = "Stopped";
                        }

                        // The grid is redrawn and pending messages are processed, so the stopped
                        // statuses are on screen before the modal alert opens.
                        DGV_Export.Update();
                        DGV_Export.Refresh();
                        Application.DoEvents();
                        SysAlert alert = new SysAlert();
                        if (StaticClass.IsStop)
                        {
                            alert.SetAttributes("                      Migration is stopped.", SysAlert.Choice.OK, SysAlert.IconType.INFORMATION);
                            alert.ShowDialog();
                        }
                    }
                    m_Invoked = false;
                }
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "StopProcessUI", ex);
            }
        }


        /// <summary>
        /// If the app is stopped
        /// </summary>
        /// <param name="p_obj"></param>
        private void m_objPresenter_eveStopProcess(object p_obj)
        {
            try
            {
                // StopProcessUI does its own thread switch, so this handler can be raised from any
                // thread.
                this.StopProcessUI();
            }
            catch (Exception ex)
            {
                StaticClass.ObjLogger.LogError(ClassName, "m_objPresenter_eveStopProcess", ex);
            }

        }

          
    }
}
