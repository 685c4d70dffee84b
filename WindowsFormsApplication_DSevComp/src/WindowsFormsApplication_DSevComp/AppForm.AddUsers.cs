/*
 * Manages the source and destination address pairs in two grids, and signs those users in.
 * DGV_SingleUser has four columns: source address, source button, destination address and
 * destination button. DGV_DomainUsers has two: source and destination address. Pairs are added by
 * hand, removed, or imported from a CSV file on a BackgroundWorker. Its DoWork checks each line
 * and passes each good pair through ReportProgress to ProgressChanged, which adds it to a grid on
 * the UI thread, and the flags m_InvalidCSV, m_UnreadableCSV and m_DuplicateID carry the outcome
 * to RunWorkerCompleted. A click on a button cell checks the address and hands it to
 * userAuthentication, and individualAuthWorker_DoWork and its completion handler exchange a
 * positional object array to style and lock or unlock that row's cells. bgAdminAuthWorker_DoWork
 * signs in every DGV_DomainUsers row and rebuilds m_objPresenter.m_DomainUserTable from the
 * results.
 */
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace WindowsFormsApplication_DSevComp
{
    public partial class AppForm : DevComponents.DotNetBar.Metro.MetroForm
    {
        /// <summary>
        /// add user button click
        /// display new row in dgv_users.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnAddUser_Click(object sender, EventArgs e)
        {
            int rowIndex = -1;
            DataGridViewCellStyle addressCellStyle = null;
            DataGridViewButtonCell btnActionCell = null;
            try
            {
                // Both grids are made editable whichever mode is active, so the new row can be
                // typed into at once.
                DGV_SingleUser.ReadOnly = false;
                DGV_DomainUsers.ReadOnly = false;
                // The button shows the column's own caption rather than a cell value, since
                // UseColumnTextForButtonValue is set. Its selection colours equal its normal
                // colours, so selecting the row does not recolour the button.
                btnActionCell = new DataGridViewButtonCell();
                btnActionCell.ToolTipText = "Authenticate User";
                DataGridViewAdvancedBorderStyle advancedBorderStyle = new DataGridViewAdvancedBorderStyle();
                advancedBorderStyle.All = DataGridViewAdvancedCellBorderStyle.Outset;
                btnActionCell.AdjustCellBorderStyle(advancedBorderStyle, advancedBorderStyle, true, true, false, false);
                btnActionCell.FlatStyle = FlatStyle.Flat;
                btnActionCell.Style.BackColor = Color.White;
                btnActionCell.Style.SelectionBackColor = Color.White;
                btnActionCell.Style.ForeColor = Color.MidnightBlue;
                btnActionCell.Style.SelectionForeColor = Color.MidnightBlue;
                btnActionCell.UseColumnTextForButtonValue = true;
                
                // Style shared by the address cells: regular 10.25pt Arial in dark gray. After a
                // sign-in, individualAuthWorker_RunWorkerCompleted replaces it with an underlined
                // or struck-out style.
                addressCellStyle = new DataGridViewCellStyle();
                addressCellStyle.Font = new Font("Arial", 10.25f, FontStyle.Regular);
                addressCellStyle.ForeColor = Color.FromArgb(64, 64, 64);

                // m_userOption picks the four-column single-user grid; otherwise a two-column row
                // is added to the domain grid.
                if (m_userOption == true)
                {
                    // Columns 1 and 3 get the button cell set up above (a copy for column 3). The
                    // source and destination address cells start empty.
                    DataGridViewRow userRow = new DataGridViewRow();
                    userRow.Cells.AddRange(new DataGridViewTextBoxCell(), btnActionCell, new DataGridViewTextBoxCell(), (DataGridViewCell)btnActionCell.Clone());
                    // Rows.Add returns the index of the new row, which the following lines use to
                    // style and lock its cells.
                    rowIndex = DGV_SingleUser.Rows.Add(userRow);
                    DGV_SingleUser.Rows[rowIndex].Cells[0].Style = addressCellStyle;
                    DGV_SingleUser.Rows[rowIndex].Cells[2].Style = addressCellStyle;
                    // The destination address and its button stay locked until the source signs
                    // in. individualAuthWorker_RunWorkerCompleted opens columns 2 and 3 only after
                    // a successful source sign-in.
                    DGV_SingleUser.Rows[rowIndex].Cells[2].ReadOnly = true;
                    DGV_SingleUser.Rows[rowIndex].Cells[3].ReadOnly = true;
                }
                else
                {
                    // Two null values leave both address cells empty for typing. This grid has no
                    // button cells, so the cell style set up above goes unused here.
                    rowIndex = DGV_DomainUsers.Rows.Add(null, null);
                    DGV_DomainUsers.Rows[rowIndex].Cells[0].Style = addressCellStyle;
                    DGV_DomainUsers.Rows[rowIndex].Cells[1].Style = addressCellStyle;
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; the user sees no alert and no row may have been added.
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "btnAddUser_Click", ex);
            }
        }

        /// <summary>
        /// Importing CSV file's data.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnAddCSV_Click(object sender, EventArgs e)
        {
            BackgroundWorker csvBGworker = null;
            try
            {
                // The using block disposes the dialog once the worker has started; only the chosen
                // path is passed on.
                using (OpenFileDialog objDialog = new OpenFileDialog())
                {
                    objDialog.Multiselect = false;
                    objDialog.Title = "PrinoVex Google Drive Migrator";
                    objDialog.Filter = "csv files (*.csv)|*.csv";

                    if (DialogResult.OK == objDialog.ShowDialog())
                    {
                        // A new worker and a new set of handler subscriptions are created for each
                        // import.
                        csvBGworker = new BackgroundWorker();
                        csvBGworker.DoWork += new DoWorkEventHandler(csvBGworker_DoWork);
                        csvBGworker.ProgressChanged += new ProgressChangedEventHandler(csvBGworker_ProgressChanged);
                        csvBGworker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(csvBGworker_RunWorkerCompleted);

                        // This must be true, or the ReportProgress call in csvBGworker_DoWork
                        // throws InvalidOperationException.
                        csvBGworker.WorkerReportsProgress = true;
                        // Reset on the UI thread before the import starts, because
                        // csvBGworker_ProgressChanged sets it on that thread while lines arrive.
                        m_DuplicateID = false;
                        // RunWorkerAsync returns at once, and the file path reaches
                        // csvBGworker_DoWork as e.Argument.
                        csvBGworker.RunWorkerAsync(objDialog.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "btnAddCSV_Click", ex);
            }
        }

        /// <summary>
        /// linklabel -to see sample csv file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void lbl_sampleCsv_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens SampleCSV.csv from the application folder with the program the shell
                // associates with .csv. A missing file or a missing association throws, and the
                // catch below only logs it.
                System.Diagnostics.Process.Start(Application.StartupPath + "\\SampleCSV.csv");
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "lbl_sampleCsv_Click", ex);
            }
        }

        /// <summary>
        /// remove user rows from respective datagridview by selection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btn_Removeuser_Click(object sender, EventArgs e)
        {
            int deleteIndex = -1;
            String srcUsr = null;
            try
            {
                // AdminLogin chooses the grid and its backing table: when false, DGV_SingleUser
                // and m_UserDataTable; otherwise DGV_DomainUsers and m_DomainUserTable.
                if (ValbeRia.StaticClass.AdminLogin == false)
                {
                    // With no current row, CurrentRow is null, so this access throws and the catch
                    // logs it without removing anything.
                    deleteIndex = DGV_SingleUser.CurrentRow.Index;
                    if (deleteIndex == -1)
                        return;
                   
                    // The source address is read before the grid row goes, because it is the key
                    // of the matching DataRow.
                    srcUsr = (string)DGV_SingleUser.CurrentRow.Cells[0].Value;
                    
                    DGV_SingleUser.Rows.RemoveAt(deleteIndex);
                    // A row whose source was never filled has no table entry, so only the grid row
                    // is removed.
                    if(!String.IsNullOrEmpty(srcUsr))
                    {
                        // Rows.Find searches the table's primary key using the address exactly as
                        // it stands in the cell, untrimmed.
                        m_objPresenter.m_UserDataTable.Rows.Remove(m_objPresenter.m_UserDataTable.Rows.Find(srcUsr));
                    }
                }
                else
                {
                    deleteIndex = DGV_DomainUsers.CurrentRow.Index;
                    if (deleteIndex == -1)
                        return;
                    
                    // Same order as the single-user branch: read the key, drop the grid row, then
                    // drop the DataRow found by that key.
                    srcUsr = (string)DGV_DomainUsers.CurrentRow.Cells[0].Value;
                    DGV_DomainUsers.Rows.RemoveAt(deleteIndex);
                    
                    if (!String.IsNullOrEmpty(srcUsr))
                    {
                        m_objPresenter.m_DomainUserTable.Rows.Remove(m_objPresenter.m_DomainUserTable.Rows.Find(srcUsr));
                    }
                }
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "sysBtn_Remove_Click", ex);
            }
        }

        /// <summary>
        /// Authenticate source or destination user on button cell click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DGV_SingleUser_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            String f_EmailAddress = null;
            int counterMail = 0;
            try
            {
                f_EmailAddress = null;
                // Header clicks (row -1) and clicks on the address columns 0 and 2 need no action.
                // Only the button columns 1 and 3 go on.
                if (e.RowIndex == -1 || e.ColumnIndex == 2 || e.ColumnIndex == 0)
                {
                    return;
                }

                if (m_userOption == true && e.ColumnIndex == 1)
                {
                    // The check reads the current row, which the click has made the clicked row;
                    // an empty source stops the sign-in with an alert.
                    if ( DGV_SingleUser.CurrentRow.Cells[0].Value == null || String.IsNullOrEmpty(DGV_SingleUser.CurrentRow.Cells[0].Value.ToString()))
                    {
                        SysAlert alert = new SysAlert();
                        alert.SetAttributes("Please enter source user email address for authentication. ", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                        alert.ShowDialog();
                        return;
                    }

                    // The address is trimmed here and written back to the cell at the end of this
                    // branch, so the later checks and the sign-in see it without spaces.
                    f_EmailAddress = DGV_SingleUser.Rows[e.RowIndex].Cells[0].Value.ToString();
                    f_EmailAddress = f_EmailAddress.Trim();

                    // The typed address counts as one match for its own row, so a count above 1
                    // means another row holds the same source address, ignoring case and
                    // surrounding spaces. A row whose column 0 is empty never matches.
                    counterMail = DGV_SingleUser.Rows.Cast<DataGridViewRow>().Where(r => Convert.ToString(r.Cells[0].Value).Trim().ToLower() == f_EmailAddress.ToLower()).Count();
                    if (counterMail > 1)
                    {
                        SysAlert alert = new SysAlert();
                        alert.SetAttributes("              The user id is already added.", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                        alert.ShowDialog();
                        return;
                    }
                    DGV_SingleUser.Rows[e.RowIndex].Cells[0].Value = f_EmailAddress;
                }

                // A destination sign-in needs both a destination address and a source address in
                // the same row, checked in that order.
                if (m_userOption == true && e.ColumnIndex == 3)
                {
                    if (DGV_SingleUser.CurrentRow.Cells[2].Value == null || String.IsNullOrEmpty(DGV_SingleUser.CurrentRow.Cells[2].Value.ToString()))
                    {
                        SysAlert alert = new SysAlert();
                        alert.SetAttributes("Please enter destination user email address for authentication.", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                        alert.ShowDialog();
                        return;
                    }

                    if (DGV_SingleUser.CurrentRow.Cells[0].Value == null || String.IsNullOrEmpty(DGV_SingleUser.CurrentRow.Cells[0].Value.ToString()))
                    {
                        SysAlert alert = new SysAlert();
                        alert.SetAttributes("Please authenticate corresponding source user email address. ", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                        alert.ShowDialog();
                        return;
                    }

                    // Trimmed and written back to the cell the same way as the source address.
                    f_EmailAddress = DGV_SingleUser.Rows[e.RowIndex].Cells[2].Value.ToString();
                    f_EmailAddress = f_EmailAddress.Trim();

                    // As in the source check, rows with an empty destination cell are skipped
                    // here, so blank rows do not break the count.
                    counterMail = DGV_SingleUser.Rows.Cast<DataGridViewRow>().Where(r => r.Cells[2].Value != null && r.Cells[2].Value.ToString().Trim().ToLower() == f_EmailAddress.ToLower()).Count();
                    if (counterMail > 1)
                    {
                        SysAlert alert = new SysAlert();
                        alert.SetAttributes("              The user id is already added.", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                        alert.ShowDialog();
                        return;
                    }
                    DGV_SingleUser.Rows[e.RowIndex].Cells[2].Value = f_EmailAddress;
                }

                if (DGV_SingleUser.CurrentRow.Cells[0].Value != null
                       && DGV_SingleUser.CurrentRow.Cells[2].Value != null
                       &&
                       DGV_SingleUser.CurrentRow.Cells[0].Value.ToString().ToLower().Trim()
                           == DGV_SingleUser.CurrentRow.Cells[2].Value.ToString().ToLower().Trim()
                       &&
                       (e.ColumnIndex == 3 || e.ColumnIndex == 1))
                {
                    SysAlert alert = new SysAlert();
                    alert.SetAttributes("Source user and destination user can not be the same. ", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                    alert.ShowDialog();
                    return;
                }
                // f_EmailAddress was set by whichever button branch ran above. On columns 1 and 3
                // it is never null at this point.
                f_EmailAddress = f_EmailAddress.Trim();
                // The format check is left to m_objPresenter.IsValidEmail and runs after the
                // duplicate and same-user checks.
                if ((e.ColumnIndex == 3 || e.ColumnIndex == 1) && ((m_objPresenter.IsValidEmail(f_EmailAddress) == false)))
                {
                    SysAlert alert = new SysAlert();
                    alert.SetAttributes("                   Please enter valid email id. ", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                    alert.ShowDialog();
                    return;
                }

                // m_Counter is zeroed and the progress label and timer are started.
                // individualAuthWorker_RunWorkerCompleted hides the label and stops the timer when
                // a sign-in ends.
                m_Counter = 0;
                lbl_progress.Visible = true;
                timer.Start();
                if (e.ColumnIndex == 1)
                {
                    // The address is locked while its sign-in runs. The completion handler opens
                    // it again if the sign-in fails.
                    DGV_SingleUser.CurrentRow.Cells[0].ReadOnly = true;// SourceEmail coloumn.
                    // userAuthentication receives the trimmed address, the clicked column and the
                    // row index.
                    userAuthentication(DGV_SingleUser.CurrentRow.Cells[0].Value.ToString(), e.ColumnIndex, e.RowIndex);//source authentication coloumn.
                }
                else if (e.ColumnIndex == 3)
                {
                    DGV_SingleUser.CurrentRow.Cells[2].ReadOnly = true;// destination coloumn.
                    userAuthentication(DGV_SingleUser.CurrentRow.Cells[2].Value.ToString(), e.ColumnIndex, e.RowIndex);//destination auth coloumn.
                }
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "DGV_SingleUser_CellContentClick", ex);
            }
        }

        /// <summary>
        /// On mouseEnter event perform some action.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AdditemSNI_MouseEnter(object sender, EventArgs e)
        {
            // The hand cursor is shown only while the control is enabled; leaving always restores
            // the default.
            if (AdditemSNI.Enabled)
                this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// On mouseLeave event perform some action.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AdditemSNI_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Background Worker completed event return status of report
        /// Enable/disable some controls.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void csvBGworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The three alerts are independent, so an import can show up to three in a row, in
                // this order.
                if (m_InvalidCSV == true)
                {
                    SysAlert alert = new SysAlert();
                    alert.SetAttributes("             Invalid entries from CSV are skipped.", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                    alert.ShowDialog();
                }
                if (m_UnreadableCSV == true)
                {
                    SysAlert alert = new SysAlert();
                    alert.SetAttributes("            Unable to read the selected CSV file.", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                    alert.ShowDialog();
                }
                if (m_DuplicateID == true)
                {
                    SysAlert alert = new SysAlert();
                    alert.SetAttributes(" Duplicate source user entries from CSV are skipped.", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                    alert.ShowDialog();
                }

                // After a read failure the grids keep their current read-only state; otherwise
                // both become editable.
                if (m_UnreadableCSV == false)
                {
                    DGV_DomainUsers.ReadOnly = false;
                    DGV_SingleUser.ReadOnly = false;
                }
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "csvBGworker_RunWorkerCompleted", ex);
            }
        }

        /// <summary>
        /// Report progress.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void csvBGworker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int rowIndex = -1;
            DataGridViewRow completeRow = null;
            try
            {
                rowIndex = -1;
                // AdminLogin chooses the grid. e.UserState is the string array reported by
                // csvBGworker_DoWork, with index 0 the source and index 1 the destination.
                if (ValbeRia.StaticClass.AdminLogin == true)
                {
                    if (DGV_DomainUsers.Rows != null && DGV_DomainUsers.Rows.Count > 0)
                    {
                        // Duplicates are judged on the source address alone, trimmed and
                        // case-insensitive. Every row already in the grid counts, including rows
                        // typed by hand and rows added earlier from this same file.
                        completeRow = DGV_DomainUsers.Rows.Cast<DataGridViewRow>().Where(r => Convert.ToString(r.Cells[0].Value).Trim().ToLower() == ((string[])e.UserState)[0].Trim().ToLower()).FirstOrDefault();
                        if (completeRow != null)
                        {
                            // The duplicate pair is dropped without a message here; the flag makes
                            // RunWorkerCompleted show a single alert covering all of them.
                            m_DuplicateID = true;
                            return;
                        }
                    }
                    // Rows.Add() appends an empty row whose index is used to fill and style both
                    // cells.
                    rowIndex = DGV_DomainUsers.Rows.Add();
                    DGV_DomainUsers.Rows[rowIndex].Cells[0].Style = m_dgCellstyle;
                    DGV_DomainUsers.Rows[rowIndex].Cells[1].Style = m_dgCellstyle;
                    DGV_DomainUsers.Rows[rowIndex].Cells[0].Value = ((string[])e.UserState)[0].Trim();
                    DGV_DomainUsers.Rows[rowIndex].Cells[1].Value = ((string[])e.UserState)[1].Trim();
                    DGV_DomainUsers.Rows[rowIndex].Cells[0].ReadOnly = false;
                    DGV_DomainUsers.Rows[rowIndex].Cells[1].ReadOnly = false;
                }
                else
                {
                    if (DGV_SingleUser.Rows != null && DGV_SingleUser.Rows.Count > 0)
                    {
                        // An existing row with an empty source cell reads as empty text and does
                        // not match.
                        completeRow = DGV_SingleUser.Rows.Cast<DataGridViewRow>().Where(r => Convert.ToString(r.Cells[0].Value).Trim().ToLower() == ((string[])e.UserState)[0].Trim().ToLower()).FirstOrDefault();
                        if (completeRow != null)
                        {
                            m_DuplicateID = true;
                            return;
                        }
                    }
                    rowIndex = DGV_SingleUser.Rows.Add();
                    // Only the address cells get m_dgCellstyle; the button cells keep the column's
                    // style.
                    DGV_SingleUser.Rows[rowIndex].Cells[0].Style = m_dgCellstyle;
                    DGV_SingleUser.Rows[rowIndex].Cells[2].Style = m_dgCellstyle;
                    DGV_SingleUser.Rows[rowIndex].Cells[0].Value = ((string[])e.UserState)[0].Trim();
                    DGV_SingleUser.Rows[rowIndex].Cells[2].Value = ((string[])e.UserState)[1].Trim();
                    DGV_SingleUser.Rows[rowIndex].Cells[0].ReadOnly = false;
                    // The source address and its button stay open for a sign-in.
                    DGV_SingleUser.Rows[rowIndex].Cells[1].ReadOnly = false;

                    // The destination address and its button are locked until the source signs in,
                    // as for rows added by btnAddUser_Click.
                    DGV_SingleUser.Rows[rowIndex].Cells[2].ReadOnly = true;
                    DGV_SingleUser.Rows[rowIndex].Cells[3].ReadOnly = true;
                }
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "csvBGworker_ProgressChanged", ex);
            }
        }

        /// <summary>
        /// Background Worker DoWork event
        /// Reading csv file and pulling data.
        /// skip invalid entries - will inform use.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void csvBGworker_DoWork(object sender, DoWorkEventArgs e)
        {
            String filePath = null;
            String[] emailIdRow = null;
            try
            {
                // The invalid-entry and read-failure flags are reset at the start of each import,
                // so alerts from an earlier file are not shown again. m_DuplicateID is reset by
                // btnAddCSV_Click before the worker starts.
                m_InvalidCSV = false;
                m_UnreadableCSV = false;
                // The path chosen in btnAddCSV_Click.
                filePath = (String)e.Argument;

                // The whole file is read at once. An unreadable file skips every line and sets
                // m_UnreadableCSV, which RunWorkerCompleted turns into its own alert.
                string[] lines = System.IO.File.ReadAllLines(filePath);
                // Runs on the worker thread. Each line is handled on its own, so one bad line does
                // not end the import.
                foreach (string line in lines)
                {
                    // Empty lines, such as one at the end of the file, hold no entry.
                    if (String.IsNullOrWhiteSpace(line))
                        continue;
                    // A single-field line whose address passes the check makes emailIdRow[1]
                    // throw. The inner catch marks it invalid, and the loop goes on to the next
                    // line.
                    try
                    {
                        emailIdRow = line.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                        // A first field containing "source user", in any case, is taken as the
                        // header line and skipped.
                        if (emailIdRow[0].ToLower().Contains("source user"))
                            continue;
                        else if (!(m_objPresenter.IsValidEmail(emailIdRow[0].Trim()) && m_objPresenter.IsValidEmail(emailIdRow[1].Trim())))
                        {
                            // Both addresses must pass IsValidEmail. A failing line is skipped,
                            // and only the flag records it.
                            m_InvalidCSV = true;
                            continue;
                        }
                        ((BackgroundWorker)sender).ReportProgress(0, emailIdRow);
                    }
                    catch(Exception)
                    {
                        m_InvalidCSV = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only a failure outside the per-line try lands here, which in practice is reading
                // the file itself.
                m_UnreadableCSV = true;
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "csvBGworker_DoWork", ex);
            }
        }

        /// <summary>
        /// STA thread for oAuth2.0 user authentication.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void individualAuthWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string f_UserId;
                String f_emailId;
                bool sourceUserFlag;
                int rowIndex;
                int f_cellIndex;
                Boolean userExists = true;
                Boolean sameUserFlag = true;
                Boolean authSuccessFlag = true;

                f_cellIndex = 0;
                // e.Argument is an object array holding the user id, the email id, the source flag
                // and the row index, in that order.
                f_UserId = (string)((object[])(e.Argument))[0];
                f_emailId = (string)((object[])(e.Argument))[1];
                sourceUserFlag = (bool)((object[])(e.Argument))[2];
                rowIndex = (int)((object[])(e.Argument))[3];

                // 0 is the source address column and 2 the destination address column.
                if (sourceUserFlag == true)
                    f_cellIndex = 0;
                else
                    f_cellIndex = 2;

                if (ValbeRia.StaticClass.AdminLogin == true)
                {
                    // In this mode only the ref userExists flag is filled in, and
                    // sameUserFlag keeps its default of true.
                    authSuccessFlag = m_objPresenter.AuthenticateUser(ref userExists, sourceUserFlag, f_UserId, f_emailId);
                }
                else
                {
                    // In single-user mode, an id already in m_UserDataTable as a source or a
                    // destination counts as signed in, and no new sign-in starts. Null table cells
                    // compare as empty text, and the table side is trimmed and lower-cased.
                    DataRow[] row = m_objPresenter.m_UserDataTable.AsEnumerable().Where(x => (x.Field<String>("SrcUserID") ?? "").Trim().ToLower() == f_UserId.ToLower()
                  || (x.Field<String>("DestUserID") ?? "").Trim().ToLower() == f_UserId.ToLower()).ToArray();
                    if (row.Length > 0)
                    {
                        authSuccessFlag = true;
                        sameUserFlag = true;
                    }
                    else
                    {
                        // Otherwise the presenter signs in. sameUserFlag comes back false when the
                        // completion handler should show its different-user alert.
                        authSuccessFlag = m_objPresenter.AuthenticateUser(f_UserId, f_emailId, sourceUserFlag, ref sameUserFlag);
                    }
                }
               
                // The result array is unpacked by position in
                // individualAuthWorker_RunWorkerCompleted, so the order auth, same-user,
                // user-exists, source flag, user id, row index must match on both sides. If this
                // method throws, the catch below reports a failed sign-in in the same order.
                object[] objArray = { authSuccessFlag, sameUserFlag, userExists, sourceUserFlag, f_UserId, rowIndex };
                // Read by individualAuthWorker_RunWorkerCompleted on the UI thread.
                e.Result = objArray;
            }
            catch (System.Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "individualAuthWorker_DoWork", ex);
                // A thrown sign-in counts as a failed one for the cell it was started from.
                e.Result = new object[] { false, true, true, ((object[])e.Argument)[2], ((object[])e.Argument)[0], ((object[])e.Argument)[3] };
            }
        }

        /// <summary>
        /// STA thread exit function.
        /// response according to the returned ouput from oAuthWorker().
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void individualAuthWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Starts true and becomes false on any of the three failure flags. Example: auth
                // true, same-user false, exists true shows one alert and marks the cell as failed.
                bool authSuccessFlag = true;
                DataGridViewCellStyle f_Style = null;
                bool f_AuthSuccessFlag = (bool)((Object[])e.Result)[0];
                bool f_SameUserFlag = (bool)((Object[])e.Result)[1];
                bool f_UserExistsFlag = (bool)((Object[])e.Result)[2];
                bool f_SourceUserFlag = (bool)((Object[])e.Result)[3];
                string f_UserId = (string)((Object[])e.Result)[4];
                // The positions match the array built in individualAuthWorker_DoWork.
                int f_cellRowIndex = (Int32)((Object[])e.Result)[5];

                // One alert object is reused for each failure shown.
                SysAlert alert = new SysAlert();

                if (f_SameUserFlag == false)
                {
                    alert.SetAttributes(f_UserId + Environment.NewLine + "Authentication failed.The user logged into web browser is different.Please login with the same user.", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                    alert.ShowDialog();
                    authSuccessFlag = false;
                }
                if (f_UserExistsFlag == false)
                {
                    alert.SetAttributes(f_UserId + Environment.NewLine + " User not exists. Please check the email address", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                    alert.ShowDialog();
                    authSuccessFlag = false;
                }

                if (f_AuthSuccessFlag == false)
                {
                    alert.SetAttributes(f_UserId + " user authentication failed.", SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                    alert.ShowDialog();
                    authSuccessFlag = false;
                }

                f_Style = new DataGridViewCellStyle();
                // Success gives dark green underlined text; failure gives red struck-out text.
                if (authSuccessFlag)
                {
                    f_Style.Font = new Font("Arial", 10.25f, FontStyle.Underline);
                    f_Style.ForeColor = Color.DarkGreen;
                }
                else
                {
                    f_Style.Font = new Font("Arial", 10.25f, FontStyle.Strikeout);
                    f_Style.ForeColor = Color.Red;
                }
                // The source flag decides which address cell is restyled and which cells are
                // locked or opened.
                if (f_SourceUserFlag == true)
                {
                    DGV_SingleUser.Rows[f_cellRowIndex].Cells[0].Style = f_Style;
                    if (authSuccessFlag)
                    {
                        // On success the source address and its button lock, and the destination
                        // address and its button open for the next step.
                        DGV_SingleUser.Rows[f_cellRowIndex].Cells[1].ReadOnly = true;
                        DGV_SingleUser.Rows[f_cellRowIndex].Cells[0].ReadOnly = true;
                        DGV_SingleUser.Rows[f_cellRowIndex].Cells[2].ReadOnly = false;
                        DGV_SingleUser.Rows[f_cellRowIndex].Cells[3].ReadOnly = false;
                    }
                    else
                    {
                        // On failure the source address and its button open again, so the address
                        // can be corrected and retried.
                        DGV_SingleUser.Rows[f_cellRowIndex].Cells[0].ReadOnly = false;
                        DGV_SingleUser.Rows[f_cellRowIndex].Cells[1].ReadOnly = false;
                    }
                }
                else
                {
                    // For a destination, only the address cell changes lock state; its button
                    // column is left as it is.
                    if (authSuccessFlag)
                        DGV_SingleUser.Rows[f_cellRowIndex].Cells[2].ReadOnly = true;
                    else
                        DGV_SingleUser.Rows[f_cellRowIndex].Cells[2].ReadOnly = false;
                    DGV_SingleUser.Rows[f_cellRowIndex].Cells[2].Style = f_Style;
                }

                // Ends the progress display started in DGV_SingleUser_CellContentClick.
                lbl_progress.Visible = false;
                timer.Stop();
            }
            catch (System.Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "f_AuthWorker_RunWorkerCompleted", ex);
            }
        }

        /// <summary>
        /// background worker thread for authenticate each rows in dg_users
        /// report progress about success status of each rows authentication on new thread itself
        /// uodate the data row authTokenpath value in front end in MainThread. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void bgAdminAuthWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            bool userExists = true;
            bool authSuccessFlag = true;
            string row0 = null;
            int ctr = 0;
            DataRow dr = null;
            DataRow targetAdminRow = null;
            object[] objArray = new object[3];
            try
            {
                // m_InvalidUSER is cleared here but not set anywhere in this method.
                m_InvalidUSER = false;
                // The table is emptied first and rebuilt only from pairs whose source signs in, so
                // a failed source leaves no entry for its row.
                m_objPresenter.m_DomainUserTable.Rows.Clear();
                // Each grid row is handled in turn: its source is signed in, then its destination.
                foreach (DataGridViewRow row in DGV_DomainUsers.Rows)
                {
                    try
                    {
                        objArray = new object[3];
                        // A row with an empty source cell throws at ToString. The inner catch logs
                        // it and moves on, leaving ctr unchanged.
                        row0 = row.Cells[0].Value.ToString().Trim();
                        authSuccessFlag = m_objPresenter.AuthenticateUser(ref userExists, true, row0, null);
                      
                        // objArray holds the source flag, the success flag and the id. Index 0 set
                        // to true marks this as the source report.
                        objArray[0] = true;
                        objArray[1] = authSuccessFlag;
                        objArray[2] = row0;
                        if (authSuccessFlag == true)
                        {
                            dr = m_objPresenter.m_DomainUserTable.NewRow();
                            dr[0] = row0;
                            // The row is keyed by the source id and stores m_srcAdminTokenPath
                            // next to it.
                            dr[1] = m_objPresenter.m_srcAdminTokenPath;
                            m_objPresenter.m_DomainUserTable.Rows.Add(dr);
                        }
                        ((BackgroundWorker)sender).ReportProgress(ctr, objArray);

                        // An empty destination cell throws here, after the source report has
                        // already been sent.
                        row0 = row.Cells[1].Value.ToString().Trim();
                        authSuccessFlag = m_objPresenter.AuthenticateUser(ref userExists, false, row0, null);

                        // A new array, as the source report above may still wait for the UI thread.
                        objArray = new object[3];
                        // Index 0 set to false marks this as the destination report.
                        objArray[0] = false;
                        objArray[1] = authSuccessFlag;
                        objArray[2] = row0;
                        if (authSuccessFlag == true)
                        {
                            // The destination columns are filled into the row added for the source
                            // above, found by the same trimmed id. If the source failed, Find
                            // returns null, the assignment throws, and the pair is logged and skipped.
                            targetAdminRow = m_objPresenter.m_DomainUserTable.Rows.Find(row.Cells[0].Value.ToString().Trim());
                            targetAdminRow[2] = row0;
                            // m_destAdminTokenPath is stored with the destination id in the same
                            // row.
                            targetAdminRow[3] = m_objPresenter.m_destAdminTokenPath;
                            targetAdminRow[4] = false;
                        }
                        ((BackgroundWorker)sender).ReportProgress(ctr, objArray);
                        // ctr is the pair index, sent as the progress value with both reports. It
                        // advances only after both sign-ins of a row finish without throwing.
                        ctr++;
                    }
                    catch (System.Exception ex)
                    {
                        ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "bgAdminAuthWorker_DoWork::foreach::", ex);
                    }
                }
            }
            catch (System.Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "bgAdminAuthWorker_DoWork", ex);
            }
        }
    }
}
