/*
 * Runs the home and sign-in step of the form and paints the side navigation. The user picks the
 * admin or user tile, and admin mode needs a source and then a destination admin id to be checked.
 * Each check runs on its own BackgroundWorker, and its completion handler sets m_SrcAdminValid or
 * m_DestAdminValid and marks the text box underlined green or struck-out red. The TextChanged
 * handlers spot that non-regular font and clear the flag on the next edit. btnHomeNXT_Click reads
 * the flags, the cached ids and StaticClass.AdminLogin before it opens the Add item step, and
 * SetSymbolColor repaints the navigation for each step.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using DevComponents.Editors;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using WindowsFormsApplication_DSevComp;
using SysFramework.Tools.SysDataGridView;
using SysFramework.Tools.SysLabel;
using Logger;

namespace WindowsFormsApplication_DSevComp
{
    /// <summary>
    /// AppForm.
    /// </summary>
    public partial class AppForm : DevComponents.DotNetBar.Metro.MetroForm
    {
        #region methods

        /// <summary>
        /// Paints the navigation items for step p_Index, using white (255,255,255) for the current
        /// or reachable items and grey (160,160,160) for the rest. Each case sets only the items it
        /// names and leaves the others as they were, so AboutusSNI changes only in case 5. Case 6,
        /// and any value outside 1 to 6, changes nothing.
        /// </summary>
        private void SetSymbolColor(int p_Index)
        {
            try
            {
                switch (p_Index)
                {
                    case 1:

                        HomeSNI.SymbolColor = Color.FromArgb(255, 255, 255);
                        HomeSNI.ForeColor = Color.FromArgb(255, 255, 255);

                        // In case 1, Add item and Settings are greyed only while disabled. When
                        // enabled they keep whatever colour an earlier case gave them, while Home
                        // turns white and Start turns grey.
                        if (!AdditemSNI.Enabled)
                        {
                            AdditemSNI.SymbolColor = Color.FromArgb(160, 160, 160);
                            AdditemSNI.ForeColor = Color.FromArgb(160, 160, 160);
                        }
                        if (!SettingSNI.Enabled)
                        {
                            SettingSNI.SymbolColor = Color.FromArgb(160, 160, 160);
                            SettingSNI.ForeColor = Color.FromArgb(160, 160, 160);
                        }
                        StartSNI.SymbolColor = Color.FromArgb(160, 160, 160);
                        StartSNI.ForeColor = Color.FromArgb(160, 160, 160);
                        break;

                    case 2:
                        AdditemSNI.SymbolColor = Color.FromArgb(255, 255, 255);
                        AdditemSNI.ForeColor = Color.FromArgb(255, 255, 255);

                        HomeSNI.SymbolColor = Color.FromArgb(255, 255, 255);
                        HomeSNI.ForeColor = Color.FromArgb(255, 255, 255);

                        // Settings shows as reachable in step 2 only while m_IsAddUserValid is
                        // true. Otherwise it is greyed, even if it was white before.
                        if (m_IsAddUserValid)
                        {
                            SettingSNI.SymbolColor = Color.FromArgb(255, 255, 255);
                            SettingSNI.ForeColor = Color.FromArgb(255, 255, 255);
                        }
                        else
                        {
                            SettingSNI.SymbolColor = Color.FromArgb(160, 160, 160);
                            SettingSNI.ForeColor = Color.FromArgb(160, 160, 160);
                        }
                        StartSNI.SymbolColor = Color.FromArgb(160, 160, 160);
                        StartSNI.ForeColor = Color.FromArgb(160, 160, 160);
                        break;

                    // Step 3 marks Home, Add item and Settings as reachable, and only Start stays
                    // grey.
                    case 3:
                        SettingSNI.SymbolColor = Color.FromArgb(255, 255, 255);
                        SettingSNI.ForeColor = Color.FromArgb(255, 255, 255);

                        HomeSNI.SymbolColor = Color.FromArgb(255, 255, 255);
                        HomeSNI.ForeColor = Color.FromArgb(255, 255, 255);

                        AdditemSNI.SymbolColor = Color.FromArgb(255, 255, 255);
                        AdditemSNI.ForeColor = Color.FromArgb(255, 255, 255);

                        StartSNI.SymbolColor = Color.FromArgb(160, 160, 160);
                        StartSNI.ForeColor = Color.FromArgb(160, 160, 160);
                        break;

                    // Step 4 reverses the pattern, so Start is the only white item and Home, Add
                    // item and Settings go grey.
                    case 4:

                        StartSNI.SymbolColor = Color.FromArgb(255, 255, 255);
                        StartSNI.ForeColor = Color.FromArgb(255, 255, 255);

                        HomeSNI.SymbolColor = Color.FromArgb(160, 160, 160);
                        HomeSNI.ForeColor = Color.FromArgb(160, 160, 160);

                        AdditemSNI.SymbolColor = Color.FromArgb(160, 160, 160);
                        AdditemSNI.ForeColor = Color.FromArgb(160, 160, 160);

                        SettingSNI.SymbolColor = Color.FromArgb(160, 160, 160);
                        SettingSNI.ForeColor = Color.FromArgb(160, 160, 160);
                        break;
                    // Step 5 makes About us the only white item and greys the four step items.
                    case 5:

                        AboutusSNI.SymbolColor = Color.FromArgb(255, 255, 255);
                        AboutusSNI.ForeColor = Color.FromArgb(255, 255, 255);

                        HomeSNI.SymbolColor = Color.FromArgb(160, 160, 160);
                        HomeSNI.ForeColor = Color.FromArgb(160, 160, 160);

                        AdditemSNI.SymbolColor = Color.FromArgb(160, 160, 160);
                        AdditemSNI.ForeColor = Color.FromArgb(160, 160, 160);

                        SettingSNI.SymbolColor = Color.FromArgb(160, 160, 160);
                        SettingSNI.ForeColor = Color.FromArgb(160, 160, 160);

                        StartSNI.SymbolColor = Color.FromArgb(160, 160, 160);
                        StartSNI.ForeColor = Color.FromArgb(160, 160, 160);
                        break;

                    case 6:
                        
                        break;
                }
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "SetSymbolColor", ex);
            }
        }

        /// <summary>
        /// Starts a background sign-in check for one row of DGV_SingleUser. Column 1 treats the row
        /// as the source side and checks the underline on cell 0. Any other column treats it as the
        /// destination side, checks cell 2 and passes cell 0's value as the source id. An
        /// underlined cell counts as already signed in, so the progress label is hidden and no
        /// worker starts. For example, a click in column 2 of row 3 reads row 3, cell 0 as the
        /// source id.
        /// </summary>
        private void userAuthentication(string p_userID, int p_columnIndex, int p_rowIndex)
        {
            try
            {
                bool isSource = false;
                string srcUserId = null;

                if (p_columnIndex == 1)
                {
                    isSource = true;
                    if(DGV_SingleUser.Rows[p_rowIndex].Cells[0].Style.Font != null && DGV_SingleUser.Rows[p_rowIndex].Cells[0].Style.Font.Underline)
                    {
                        lbl_progress.Visible = false;
                        return;
                    }
                }
                else
                {
                    isSource = false;
                    // Cell 0 must hold a value here. A null Value throws, the catch only logs, and
                    // no worker is started for the row.
                    srcUserId = DGV_SingleUser.Rows[p_rowIndex].Cells[0].Value.ToString();

                    if (DGV_SingleUser.Rows[p_rowIndex].Cells[2].Style.Font != null && DGV_SingleUser.Rows[p_rowIndex].Cells[2].Style.Font.Underline)
                    {
                        lbl_progress.Visible = false;
                        return;
                    }
                }
                                        
                // Each call gets a new worker, so a click while another row is still being checked
                // does not run into a busy worker.
                BackgroundWorker individualAuthWorker = new BackgroundWorker();
                individualAuthWorker.DoWork += new DoWorkEventHandler(individualAuthWorker_DoWork);
                individualAuthWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(individualAuthWorker_RunWorkerCompleted);

                // The argument order is user id, the row's source id or null, isSource, row index;
                // individualAuthWorker_DoWork must unpack the same order.
                individualAuthWorker.RunWorkerAsync(new object[] { p_userID.Trim(), srcUserId == null ? null : srcUserId.Trim(), isSource, p_rowIndex});
			}
            catch(Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "userAuthentication", ex);
            }
        }

        /// <summary>
        /// Repaints the navigation as step 1 and clears m_IsHomeScreen. It does not change which
        /// items are enabled.
        /// </summary>
        private void HomeSNI_Click(object sender, EventArgs e)
        {
            try
            {
                SetSymbolColor(1);
                m_IsHomeScreen = false;
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "HomeSNI_Click", ex);
            }
        }

        /// <summary>
        /// Switches to admin sign-in. It sets the shared StaticClass.AdminLogin flag that the admin
        /// buttons and the Next gate read, highlights the admin tile and enables the id boxes,
        /// their buttons, the scope link and the auth-order label.
        /// </summary>
        private void adminMTI_Click(object sender, EventArgs e)
        {
            ValbeRia.StaticClass.AdminLogin = true;
            m_adminOption = true;
            m_userOption = false;
            adminMTI.TileColor = DevComponents.DotNetBar.Metro.eMetroTileColor.Plum;
            userMTI.TileColor = DevComponents.DotNetBar.Metro.eMetroTileColor.Default;
            sysLbl_DestAdmin.Enabled = true;
            syslbl_srcAdmin.Enabled = true;
            txtbox_source.Enabled = true;
            txtBox_destination.Enabled = true;
            btnSrcAdmin.Enabled = true;
            btnDestAdmin.Enabled = true;
            lbl_addscope.Visible = true;
            lblx_AdminAuthOrder.Visible = true;
            // If either admin is still not validated, Add item and Settings are disabled and the
            // navigation goes back to step 1. Switching from user mode to admin mode after
            // reaching Add item therefore forces both checks first.
            if(!m_SrcAdminValid || !m_DestAdminValid)
            {
                AdditemSNI.Enabled = false;
                SettingSNI.Enabled = false;
                SetSymbolColor(1);
            }
        }

        /// <summary>
        /// Switches to user sign-in, disables the admin inputs and hides both spinners.
        /// m_SrcAdminValid and m_DestAdminValid are left as they are, so going back to admin mode
        /// keeps earlier results.
        /// </summary>
        private void userMTI_Click(object sender, EventArgs e)
        {
            ValbeRia.StaticClass.AdminLogin = false;
            m_adminOption = false;
            m_userOption = true;
            userMTI.TileColor = DevComponents.DotNetBar.Metro.eMetroTileColor.Plum;
            adminMTI.TileColor = DevComponents.DotNetBar.Metro.eMetroTileColor.Default;
            sysLbl_DestAdmin.Enabled = false;
            syslbl_srcAdmin.Enabled = false;
            txtbox_source.Enabled = false;
            txtBox_destination.Enabled = false;
            btnSrcAdmin.Enabled = false;
            btnDestAdmin.Enabled = false;
            lbl_addscope.Visible = false;
            lblx_AdminAuthOrder.Visible = false;
            pictBox_dest.Visible = false;
            pictBox_Src.Visible = false;
        }

        /// <summary>
        /// Checks the typed source admin id and starts its sign-in in the background. The id is
        /// trimmed, written back to the box and cached in m_SrcAdminId. m_SrcAdminValid is cleared
        /// first, so an earlier success cannot be used while a new check is pending or after it is
        /// rejected.
        /// </summary>
        private void btnSrcAdmin_Click(object sender, EventArgs e)
        {

            try
            {
                // In user mode the box is disabled, so the click does nothing. The same happens
                // while a destination check is running, because btnDestAdmin_Click disables this
                // box until its check completes.
                if (!txtbox_source.Enabled)
                    return;
                
                if (!string.IsNullOrEmpty(txtbox_source.Text))
                {
                    m_SrcAdminValid = false;
                    m_SrcAdminId = txtbox_source.Text = txtbox_source.Text.Trim();

                    // A malformed id shows an error and returns with the flag left false and no
                    // worker started.
                    if (!m_objPresenter.IsValidEmail(m_SrcAdminId))
                    {
                        SysAlert sysAlert = new SysAlert();
                        sysAlert.SetAttributes("                 Please provide valid user id.", SysAlert.Choice.OK
                                       , SysAlert.IconType.ERROR);
                        sysAlert.ShowDialog();

                        return;
                    }

                    bool isSourceAdmin = true;
                    // The spinner shown here is hidden by bgWorker_adminAuth_RunWorkerCompleted
                    // once the check ends.
                    pictBox_Src.Visible = true;
                    BackgroundWorker bgWorker_adminAuth = new BackgroundWorker();
                    bgWorker_adminAuth.DoWork += new DoWorkEventHandler(bgWorker_adminAuth_DoWork);
                    bgWorker_adminAuth.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_adminAuth_RunWorkerCompleted);

                    string filePath = null;
                    // Path of the stored token for this id, in the form
                    // StartupPath\SRCAD\<id>\Google.Apis.Auth.OAuth2.Responses.TokenResponse-<id>.
                    filePath = Application.StartupPath + "\\SRCAD\\" + m_SrcAdminId + "\\Google.Apis.Auth.OAuth2.Responses.TokenResponse-" + m_SrcAdminId;
                    // With no stored token, the user is told a browser sign-in will follow. The
                    // alert is modal, so the worker starts only after it is closed, and with a
                    // token the worker starts without a prompt.
                    if (ValbeRia.StaticClass.AdminLogin && !File.Exists(filePath))
                    {
                        SysAlert sysAlert = new SysAlert();
                        sysAlert.SetAttributes("You will be redirected to web browser for user authentication.", SysAlert.Choice.OK
                                     , SysAlert.IconType.INFORMATION);
                        sysAlert.ShowDialog();
                    }                    
                    // The bool tells the shared DoWork which cached id to check and tells the
                    // completion handler which box and flag to update.
                    bgWorker_adminAuth.RunWorkerAsync(isSourceAdmin);
                }
                else
                {
                    SysAlert sysAlert = new SysAlert();
                    sysAlert.SetAttributes("             Please provide source admin id.", SysAlert.Choice.OK
                                    , SysAlert.IconType.ERROR);
                    sysAlert.ShowDialog();

                    return;
                }
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "btnSrcAdmin_Click", ex);
            }
        }

        /// <summary>
        /// Opens the AddScope dialog at an offset of 130, 205 from this form's location. This form
        /// is disabled while the modal dialog is open and enabled again after it closes.
        /// </summary>
        private void lbl_addscope_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e)
        {
            try
            {
                AddScope addScopeForm = new AddScope();
                addScopeForm.SetSteps();
                addScopeForm.SetDesktopLocation(this.Location.X + 130, this.Location.Y + 205);
                addScopeForm.BringToFront();
                this.Enabled = false;
                addScopeForm.ShowDialog();
                this.Enabled = true;
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "lbl_addscope_MarkupLinkClick", ex);
            }
        }

        /// <summary>
        /// Checks the destination admin id in the same way as btnSrcAdmin_Click, with two
        /// differences. The source admin must already be validated, and the source box is locked
        /// while the check runs.
        /// </summary>
        private void btnDestAdmin_Click(object sender, EventArgs e)
        {            
            try
            {
                if (!string.IsNullOrEmpty(txtBox_destination.Text))
                {
                    // This enforces the order source then destination. A destination click before
                    // a successful source check only shows an alert.
                    if (!m_SrcAdminValid)
                    {
                        SysAlert sysAlert = new SysAlert();
                        sysAlert.SetAttributes("        Please authenticate source admin account first.", SysAlert.Choice.OK
                                     , SysAlert.IconType.ERROR);
                        sysAlert.ShowDialog();

                        return;
                    }

                    // Clearing the flag before validating means a rejected or pending id can never
                    // pass the Next gate.
                    m_DestAdminValid = false;
                    m_DestAdminID = txtBox_destination.Text = txtBox_destination.Text.Trim();

                    if (!m_objPresenter.IsValidEmail(m_DestAdminID))
                    {
                        SysAlert sysAlert = new SysAlert();
                        sysAlert.SetAttributes("                 Please provide valid user id.", SysAlert.Choice.OK
                                       , SysAlert.IconType.ERROR);
                        sysAlert.ShowDialog();

                        return;
                    }

                    bool isSourceAdmin = false;
                    pictBox_dest.Visible = true;
                    // Locking the source box stops the source id from being edited or checked
                    // again mid-check. The completion handler enables it again.
                    txtbox_source.Enabled = false;

                    BackgroundWorker bgWorker_adminAuth = new BackgroundWorker();
                    bgWorker_adminAuth.DoWork += new DoWorkEventHandler(bgWorker_adminAuth_DoWork);
                    bgWorker_adminAuth.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_adminAuth_RunWorkerCompleted);

                    string filePath = null;
                    // This is the same token-path form as the source side, but under the DSTAD
                    // folder and keyed by the destination id.
                    filePath = Application.StartupPath + "\\DSTAD\\" + m_DestAdminID + "\\Google.Apis.Auth.OAuth2.Responses.TokenResponse-" + m_DestAdminID;
                    if (ValbeRia.StaticClass.AdminLogin && !File.Exists(filePath))
                    {
                        SysAlert sysAlert = new SysAlert();
                        sysAlert.SetAttributes("You will be redirected to web browser for user authentication.", SysAlert.Choice.OK
                                     , SysAlert.IconType.INFORMATION);
                        sysAlert.ShowDialog();
                    }                    
                    bgWorker_adminAuth.RunWorkerAsync(isSourceAdmin);
                }
                else
                {
                    SysAlert sysAlert = new SysAlert();
                    sysAlert.SetAttributes("           Please provide destination admin id.", SysAlert.Choice.OK
                                    , SysAlert.IconType.ERROR);
                    sysAlert.ShowDialog();

                    return;
                }


            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "btnDestAdmin_Click", ex);
            }
        }

        /// <summary>
        /// Hovering highlights the admin tile, and the leave handler below restores the default
        /// colour.
        /// </summary>
        private void adminMTI_MouseEnter(object sender, EventArgs e)
        {
            adminMTI.TileColor = DevComponents.DotNetBar.Metro.eMetroTileColor.Plum;
        }

        private void userMTI_MouseEnter(object sender, EventArgs e)
        {
            userMTI.TileColor = DevComponents.DotNetBar.Metro.eMetroTileColor.Plum;

        }

        /// <summary>
        /// On leave, the tile keeps its highlight while it is the selected option and resets to
        /// default otherwise.
        /// </summary>
        private void userMTI_MouseLeave(object sender, EventArgs e)
        {
            if (m_userOption)
                return;
            userMTI.TileColor = DevComponents.DotNetBar.Metro.eMetroTileColor.Default;
        }

        private void adminMTI_MouseLeave(object sender, EventArgs e)
        {
            if (m_adminOption)
                return;
            adminMTI.TileColor = DevComponents.DotNetBar.Metro.eMetroTileColor.Default;
        }

        /// <summary>
        /// Shows the hand cursor only while Home is enabled. The leave handler always restores the
        /// default cursor.
        /// </summary>
        private void HomeSNI_MouseEnter(object sender, EventArgs e)
        {
            if (HomeSNI.Enabled)
                this.Cursor = Cursors.Hand;                     
        }

        private void HomeSNI_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Runs on the worker thread and reads only the cached ids, not the text boxes.
        /// AuthenticateAdminUser returns overall success and reports through its ref flags whether
        /// the signed-in account matched and whether the scopes were granted. The result array
        /// order is authenticated, email valid, scope added, isSourceAdmin, and the completion
        /// handler reads it by these positions.
        /// </summary>
        private void bgWorker_adminAuth_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                bool isAuthenticated = false;
                bool isEmailValid = false;
				bool isScopeAdded = false;
                // This is the bool passed to RunWorkerAsync by the click handler that started this
                // worker.
                bool isSourceAdmin = (bool)e.Argument;

                if (isSourceAdmin)
                    isAuthenticated = m_objPresenter.AuthenticateAdminUser(m_SrcAdminId, isSourceAdmin, ref isEmailValid, ref isScopeAdded);
                else
                    isAuthenticated = m_objPresenter.AuthenticateAdminUser(m_DestAdminID, isSourceAdmin, ref isEmailValid, ref isScopeAdded);

                e.Result = new object[] { isAuthenticated, isEmailValid, isScopeAdded, isSourceAdmin };
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "bgWorker_adminAuth_DoWork", ex);
                // A thrown check counts as a failed sign-in for the account it was run for.
                e.Result = new object[] { false, true, true, e.Argument };
            }
        }

        /// <summary>
        /// Applies the outcome of an admin check on the UI thread. Each false flag shows its own
        /// modal alert, so one check can raise up to three alerts in a row. For example,
        /// authenticated true, email valid false and scope added true shows only the different-user
        /// alert, strikes out the box in red and clears that side's flag.
        /// </summary>
        private void bgWorker_adminAuth_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {

                // If DoWork threw, the exception was logged there and e.Result reports a failed
                // sign-in, so the failure alert is shown and the spinner is hidden.
                bool isAuthenticated = (bool)((object[])e.Result)[0];
                bool isEmailValid = (bool)((object[])e.Result)[1];
				bool isScopeAdded = (bool)((object[])e.Result)[2];
                bool isSourceAdmin = (bool)((object[])e.Result)[3];

                // This enables the source box again after btnDestAdmin_Click locked it. It runs
                // after source checks as well, where the box was already enabled.
                txtbox_source.Enabled = true;

                SysAlert sysAlert;
                if (!isAuthenticated)
                {
                    sysAlert = new SysAlert();
                    sysAlert.SetAttributes("                  User authentication failed.", SysAlert.Choice.OK
                                   , SysAlert.IconType.ERROR);
                    sysAlert.ShowDialog();
                }

                if (!isEmailValid)
                {
                    sysAlert = new SysAlert();
                    sysAlert.SetAttributes("Authentication failed. The user logged in to web browser is different.Please login with the same user.", SysAlert.Choice.OK
                                   , SysAlert.IconType.ERROR);
                    sysAlert.ShowDialog();
                }

                if (!isScopeAdded)
                {
                    sysAlert = new SysAlert();
                    sysAlert.SetAttributes("Authentication failed. You need to provide domain wide scopes for authentication.", SysAlert.Choice.OK
                                   , SysAlert.IconType.ERROR);
                    sysAlert.ShowDialog();
                }

                // Any failed part marks the checked side invalid and styles its box as struck out
                // in red.
                if (!isAuthenticated || !isScopeAdded || !isEmailValid)
                {
                    if (isSourceAdmin)
                    {
                        m_SrcAdminValid = false;
                        txtbox_source.Font = new Font("Arail", 10.25f, FontStyle.Strikeout);
                        txtbox_source.ForeColor = Color.Red;
                    }
                    else
                    {
                        m_DestAdminValid = false;
                        txtBox_destination.Font = new Font("Arial", 10.25f, FontStyle.Strikeout);
                        txtBox_destination.ForeColor = Color.Red;

                    }
                }

                // Only a full pass sets the flag. The underlined green style is also what the
                // TextChanged handler later detects as a checked value.
                if (isAuthenticated && isEmailValid != false && isScopeAdded)
                {
                    if (isSourceAdmin)
                    {
                        m_SrcAdminValid = true;
                        txtbox_source.Font = new Font("Arial Rounded MT", 10.25f, FontStyle.Underline);
                        txtbox_source.ForeColor = Color.Green;
                    }
                    else
                    {
                        m_DestAdminValid = true;
                        txtBox_destination.Font = new Font("Arial Rounded MT", 10.25f, FontStyle.Underline);
                        txtBox_destination.ForeColor = Color.Green;
                    }
                }

                // Only the spinner for the side that was checked is hidden.
                if (isSourceAdmin)
                    pictBox_Src.Visible = false;
                else
                    pictBox_dest.Visible = false;

            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "bgWorker_adminAuth_RunWorkerCompleted", ex);
            }
        }

        /// <summary>
        /// After any check, pass or fail, the box font is not Regular, so the first edit resets it
        /// to regular grey and clears m_SrcAdminValid. The id must then be checked again before
        /// Next. Later keystrokes find Regular and change nothing.
        /// </summary>
        private void txtbox_source_TextChanged(object sender, EventArgs e)
        {
            if (txtbox_source.Font.Style != FontStyle.Regular)
            {
                txtbox_source.Font = new Font("Arail", 9.25f, FontStyle.Regular);
                txtbox_source.ForeColor = Color.FromArgb(64, 64, 64);
                m_SrcAdminValid = false;
            }
        }

        /// <summary>
        /// This mirrors the source handler, so the first edit after a destination check clears
        /// m_DestAdminValid and resets the style.
        /// </summary>
        private void txtBox_destination_TextChanged(object sender, EventArgs e)
        {
            if (txtBox_destination.Font.Style != FontStyle.Regular)
            {
                txtBox_destination.Font = new Font("Arail", 9.25f, FontStyle.Regular);
                txtBox_destination.ForeColor = Color.FromArgb(64, 64, 64);
                m_DestAdminValid = false;
            }
        }
        #endregion methods

        /// <summary>
        /// Controls entry to the Add item step. A tile must be chosen. In admin mode both admins
        /// must be validated and the boxes must still match the cached ids, and then the
        /// domain-users grid is shown. In user mode the single-user grid and note are shown. On
        /// success it sets m_IsHomeValid, enables Add item, repaints as step 2 and raises the Add
        /// item click.
        /// </summary>
        private void btnHomeNXT_Click(object sender, EventArgs e)
        {
            try
            {
                SysAlert sysAlert = new SysAlert();

                if (!m_adminOption && !m_userOption)
                {
                    sysAlert = new SysAlert();
                    sysAlert.SetAttributes("           Please select Google Drive login option.", SysAlert.Choice.OK
                                    , SysAlert.IconType.ERROR);
                    sysAlert.ShowDialog();
                    return;
                }

                // AdminLogin is the shared flag set by the tile clicks, and it decides both the
                // checks and which grid is shown.
                if (ValbeRia.StaticClass.AdminLogin)
                {
                    if (!m_SrcAdminValid || !m_DestAdminValid)
                    {
                        sysAlert = new SysAlert();
                        sysAlert.SetAttributes("Please validate source and destination admin accounts.", SysAlert.Choice.OK
                                        , SysAlert.IconType.ERROR);
                        sysAlert.ShowDialog();
                        return;
                    }
                    // This compares the cached id with the box text after trimming both sides. For
                    // example, a cached "x" and a box holding " x " pass, while a different id
                    // typed without a new check is stopped here.
                    if (m_SrcAdminId != null && txtbox_source.Text != null && m_SrcAdminId.Trim() != txtbox_source.Text.Trim())
                    {
                        sysAlert = new SysAlert();
                        sysAlert.SetAttributes("          Please validate source admin accounts.", SysAlert.Choice.OK
                                        , SysAlert.IconType.ERROR);
                        sysAlert.ShowDialog();
                        return;
                    }
                    if (m_DestAdminID != null && txtBox_destination.Text != null && m_DestAdminID.Trim() != txtBox_destination.Text.Trim())
                    {
                        sysAlert = new SysAlert();
                        sysAlert.SetAttributes("        Please validate destination admin accounts.", SysAlert.Choice.OK
                                        , SysAlert.IconType.ERROR);
                        sysAlert.ShowDialog();
                        return;
                    }
                    DGV_SingleUser.Visible = false;
                    DGV_DomainUsers.Visible = true;
                    sysLabel_note.Visible = false; 
                }
                else
                {
                    DGV_SingleUser.Visible = true; 
                    DGV_DomainUsers.Visible = false;
                    sysLabel_note.Visible = true; 
                }

                // m_IsHomeValid lets AdditemSNI_Click proceed instead of sending the user back to
                // Home.
                m_IsHomeValid = true;
                AdditemSNI.Enabled = true;
                SetSymbolColor(2);
                AdditemSNI.RaiseClick();
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "btnHomeNXT_Click", ex);
            }
        }

        /// <summary>
        /// Sends the user back to Home until Next has succeeded. After that it picks the grid from
        /// AdminLogin in the same way as btnHomeNXT_Click and repaints the navigation as step 2.
        /// </summary>
        private void AdditemSNI_Click(object sender, EventArgs e)
        {
            try
            {
                if (!m_IsHomeValid)
                {
                    HomeSNI.RaiseClick();
                    return;
                }
                if (!ValbeRia.StaticClass.AdminLogin)
                {
                    DGV_SingleUser.Visible = true;
                    DGV_DomainUsers.Visible = false;
                    sysLabel_note.Visible = true;
                }
                else
                {
                    DGV_SingleUser.Visible = false;
                    DGV_DomainUsers.Visible = true;
                    sysLabel_note.Visible = false;
                }
                SetSymbolColor(2); 

            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "AdditemSNI_Click", ex);
            }
        }
    }
}
