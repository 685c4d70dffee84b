using System;
using System.IO;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Google.Apis.Services;
using Google.Apis.Admin.Directory.directory_v1;
using Google.Apis.Admin;
using Google.Apis.Util;
using Google.Apis.Drive.v2;
using TORTEZA.MailExaminerCommon;
using System.Diagnostics;

namespace WindowsFormsApplication_DSevComp
{
    public partial class AppForm : DevComponents.DotNetBar.Metro.MetroForm
    {
        #region ValbeRia event
       
        /// <summary>
        /// Event to update the status lable
        /// </summary>
        /// <param name="p_obj"></param>
        private void m_objPresenter_eveDelegate(object p_obj)
        {
            try
            {
                if (this.lblStatus.InvokeRequired)
                {
                    lblStatus.Invoke(new InvokeControl(m_objPresenter_eveDelegate), new object[] { p_obj });
                }
                else
                {
                    if (ValbeRia.StaticClass.IsPause == false && ValbeRia.StaticClass.IsStop == false)
                    {
                        pauseBTN.Enabled = true;
                        stopBTN.Enabled = true;
                        lblStatus.Visible = true;
                        lblStatus.Text = ((string)p_obj).Substring(((string)p_obj).LastIndexOf(@"\") + 1, ((string)p_obj).Length - ((string)p_obj).LastIndexOf(@"\")-1);
                    }
                    if (ValbeRia.StaticClass.IsPause == false && ValbeRia.StaticClass.IsStop == false)
                    {
                        if (pauseBTN.Enabled == false)
                        {
                            pauseBTN.Enabled = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "m_objPresenter_eveDelegate", ex);
            }
        }

        #endregion

        #region " Private methods "

        /// <summary>
        /// Start process sidenav bar mouse enter event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Start_MouseEnter(object sender, EventArgs e)
        {
            if (StartSNI.Enabled)
                this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// start process sidenav bar mouse leave event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Start_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// start process sidenav bar click event
        /// </summary>
        private void StartSNI_Click(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "StartSNI_Click", ex);
            }
        }

        /// <summary>
        /// Stops the running migration job or returns to the home screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void stopBTN_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_IsHomeScreen)
                {
                    SysAlert objAlert = new SysAlert();
                    objAlert.SetAttributes("                Do you want to go to Home tab?", SysAlert.Choice.YESNO, SysAlert.IconType.QUESTION);
                    objAlert.ShowDialog();

                    if (DialogResult.Yes == objAlert.m_DialogResult)
                    {
                        StartSNI.Enabled = false;
                        HomeSNI.Enabled = true;
                        adminMTI.Checked = false;
                        userMTI.Checked = false;
                        txtbox_source.Text = null;
                        txtBox_destination.Text = null;
                        ResetToDefault();
                        HomeSNI.RaiseClick();
                    }
                }
                else
                {
                    SysAlert objAlert = new SysAlert();
                    objAlert.SetAttributes("                Do you want to stop the migration?", SysAlert.Choice.YESNO, SysAlert.IconType.QUESTION);
                    objAlert.ShowDialog();

                    if (DialogResult.Yes == objAlert.m_DialogResult)
                    {
                        pauseBTN.Enabled = false;
                        stopBTN.Enabled = false;

                        ValbeRia.StaticClass.IsPause = false;
                        ValbeRia.StaticClass.IsStop = true;
                        lblStatus.Text = "Please wait...";
                        m_objPresenter.StopProcess(false);
                    }
                }
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "stopBTN_Click", ex);
            }
        }

        /// <summary>
        /// Pauses or resumes the migration process
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pauseBTN_Click(object sender, EventArgs e)
        {
            try
            {
                pauseBTN.Enabled = false;
                stopBTN.Enabled = false;
                if (!ValbeRia.StaticClass.IsPause)
                {
                    ValbeRia.StaticClass.IsPause = true;
                    ValbeRia.StaticClass.IsResume = false;

                    lblStatus.Text = "Pausing migration process. Please wait...";

                    pauseBTN.Tooltip = "Resume";
                    m_objPresenter.StopProcess(ValbeRia.StaticClass.IsStop);
                }
                else
                {
                    ValbeRia.StaticClass.IsPause = false;
                    ValbeRia.StaticClass.IsResume = true;

                    DataGridViewRow PendingItem = DGV_Export.Rows.Cast<DataGridViewRow>().Where(W => W.Cells[3].Value.ToString().Trim().Equals("Pending")).First();

                    PendingItem.Cells[3].Value = "In-Progress";

                    lblStatus.Text = "Resuming migration process. Please wait...";

                    pauseBTN.Image = global::WindowsFormsApplication_DSevComp.Properties.Resources.pause;
                    pauseBTN.Tooltip = "Pause";

                    m_objPresenter.ResumeMigration();
                }


            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "pauseBTN_Click", ex);
            }
        }

        /// <summary>
        /// ValbeRia event
        /// </summary>
        /// <param name="p_MboxComplete"></param>
        private void m_objPresenter_eveMailboxxomplete(ClsMailboxCompletion p_MboxComplete)
        {
            try
            {
                if (DGV_Export.InvokeRequired)
                {
                    DGV_Export.Invoke(new InvokeUI(m_objPresenter_eveMailboxxomplete), new object[] { p_MboxComplete });
                }
                else
                {
                    DataGridViewRow CompletedRow = DGV_Export.Rows.Cast<DataGridViewRow>().Where(W => W.Cells[0].Value.ToString().Trim().Equals(p_MboxComplete.Source.Trim())).Single();
                    CompletedRow.Cells[3].Value = "Completed";
                }
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "m_objPresenter_eveMailboxxomplete", ex);
            }
        }

        /// <summary>
        /// ValbeRia event
        /// </summary>
        private void m_objPresenter_eveExportComplete()
        {
            try
            {
                if (lblStatus.InvokeRequired)
                {
                    lblStatus.Invoke(new InvokeMessage(m_objPresenter_eveExportComplete));
                }
                else
                {
                    if (ValbeRia.StaticClass.IsPause == true)
                    {
                        lblStatus.Text = "Migration is paused.";
                        pauseBTN.Tooltip = "Resume";
                        pauseBTN.Enabled = true;
                        stopBTN.Enabled = true;
                    }
                    if (ValbeRia.StaticClass.IsStop == true)
                    {
                        lblStatus.Text = "Migration is stopped.";
                    }
                    if ((ValbeRia.StaticClass.IsPause == false && ValbeRia.StaticClass.IsStop == false))
                    {
                        lblStatus.Text = "Migration is completed.";
                        SysAlert objAlert = new SysAlert();

                        if (ValbeRia.StaticClass.IsStop == false && ValbeRia.StaticClass.IsPause == false)
                        {
                            objAlert.SetAttributes("                   Migration is completed.", SysAlert.Choice.OK, SysAlert.IconType.INFORMATION);
                            objAlert.ShowDialog();
                        }
                        pauseBTN.Enabled = false;
                        stopBTN.Enabled = true;
                        stopBTN.Image = global::WindowsFormsApplication_DSevComp.Properties.Resources.home;
                        m_IsHomeScreen = true;
                    }

                    lnkLblSave.Visible = true;
                    Application.DoEvents();

                }
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "m_objPresenter_eveExportComplete", ex);
            }
        }

        /// <summary>
        /// ValbeRia event
        /// </summary>
        /// <param name="p_ItmInfo"></param>
        /// <param name="p_Status"></param>
        private void m_objPresenter_eveUpdateCount(TORTEZA.Writer.ItemInfo p_ItmInfo, bool p_Status)
        {
            try
            {
                UpdateCount(p_ItmInfo.OriginalFilePath, p_Status);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "m_objPresenter_eveUpdateCount", ex);
            }
        }

        private void m_objPresenter_eveOnUpdateGrid(string p_SrcUser, string p_Destuser, int p_Count, string p_Status )
        {
            
        }

        /// <summary>
        /// Update the success count
        /// </summary>
        /// <param name="p_Userid"></param>
        /// <param name="p_Status"></param>
        private void UpdateCount(string p_Userid, bool p_Status)
        {
            try
            {
                if (this.DGV_Export.InvokeRequired)
                {
                    this.DGV_Export.Invoke(new UpdateUICount(UpdateCount), new object[] { p_Userid, p_Status });
                }
                else
                {
                    if (p_Userid.Contains(@"\"))
                        p_Userid = p_Userid.Substring(0, p_Userid.IndexOf(@"\"));


                    var gridRows = DGV_Export.Rows.Cast<DataGridViewRow>();

                    int rowIndex = gridRows.Where(W => W.Cells[0].Value.ToString().Trim().Equals(p_Userid)).Single().Index;

                    if (p_Status)
                    {


                        int succCnt = Convert.ToInt32(this.DGV_Export.Rows[rowIndex].Cells[2].Value);

                        this.DGV_Export.Rows[rowIndex].Cells[2].Value = ++succCnt;
                    }

                    this.DGV_Export.Refresh();
                }
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "UpdateCount", ex);
            }
        }



        #region "Tooltips"
        /// <summary>
        /// Tootip Hover events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void stopBTN_MouseHover(object sender, EventArgs e)
        {
            try
            {
                if (m_IsHomeScreen)
                {
                    stopBTN.Tooltip = "Home";
                }
                else
                {
                    stopBTN.Tooltip = "Stop";
                }
            }
            catch (Exception) { }
        }


        private void pauseBTN_MouseHover(object sender, EventArgs e)
        {
            try
            {
                if (ValbeRia.StaticClass.IsPause)
                {
                    pauseBTN.Tooltip = "Resume";

                }
                else
                {
                    pauseBTN.Tooltip = "Pause";
                }
            }
            catch (Exception) { }
        }

        #endregion

        #region " SideNav bar UI events "
        private void StartSNI_MouseEnter(object sender, EventArgs e)
        {
            if (StartSNI.Enabled)
                this.Cursor = Cursors.Hand;
        }

        private void StartSNI_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }
        #endregion

        #region " Report events "

        private void f_BgReport_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                lnkLblSave.Enabled = false;
                m_PreviousMSg = lblStatus.Text;
                lblStatus.Text = "Saving report...";
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "f_BgReport_ProgressChanged", ex);
            }
        }

        private void f_BgReport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                lnkLblSave.Enabled = true;
                lblStatus.Text = m_PreviousMSg;
            }
            catch (Exception) { }
        }

        private void f_BgReport_DoWork(object sender, DoWorkEventArgs e)
        {

            try
            {
                ((BackgroundWorker)sender).ReportProgress(0);
                foreach (DataGridViewRow dr in DGV_Export.Rows)
                {
                    try
                    {
                        DataRow tdr = m_objPresenter.m_MigrationDT.NewRow();
                        tdr[0] = dr.Cells[0].Value.ToString();
                        tdr[1] = dr.Cells[1].Value.ToString();
                        tdr[2] = dr.Cells[2].Value.ToString();
                        tdr[3] = dr.Cells[3].Value.ToString();
                        m_objPresenter.m_MigrationDT.Rows.Add(tdr);
                    }
                    catch (Exception ex)
                    {
                        ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "f_BgReport_DoWork:: foreach", ex);
                    }
                }

                m_objPresenter.SaveReport(m_ReportPath);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "f_BgReport_DoWork", ex);
            }
        }
        #endregion

        private void AboutusSNI_Click(object sender, EventArgs e)
        {
            sysLbl_name.ForeColor = Color.Blue;
        }

        private void AboutusSNI_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void AboutusSNI_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        #region " Links "

        private void linklbl_Applink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(m_ProductURL);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "linklbl_Applink_LinkClicked", ex);
            }
        }
        private void linklbl_Conatctsupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(m_ContactSupprt);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "linklbl_Conatctsupport_LinkClicked", ex);
            }
        }

        private void lblbLink_blog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(m_Blog);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "lblbLink_blog_LinkClicked", ex);
            }
        }

        private void lblLink_faq_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(m_FAQLink);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "lblLink_faq_LinkClicked", ex);
            }
        }

        private void lnklbl_ticket_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(m_SubmitTicket);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "lnklbl_ticket_LinkClicked", ex);
            }
        }

        private void lbl_prinovex_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.vendor.example/");
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "lbl_prinovex_LinkClicked", ex);
            }
        }

        private void UpgradeSNi_Click(object sender, EventArgs e)
        {
        }

        private void UpgradeSNi_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void UpgradeSNi_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }
        #endregion

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(m_BuyURL);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "linkLabel1_LinkClicked", ex);
            }
        }

        private void lnkLbl_Gapps_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("https://www.vendor.example/google-apps-email-backup.html");
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "lnkLbl_Gapps_LinkClicked", ex);
            }
        }

        private void lnkLbl_Gmail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("https://www.vendor.example/gmail-backup.html");
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "lnkLbl_Gmail_LinkClicked", ex);
            }
        }

        private void lnkLbl_GsuitOff_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("https://www.vendor.example/google-apps-to-office-365/");
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "lnkLbl_GsuitOff_LinkClicked", ex);
            }
        }

        private void lnklbl_O365_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("https://www.vendor.example/office365-express-migrator.html");
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "lnklbl_O365_LinkClicked", ex);
            }
        }

        private void AppForm_SettingsButtonClick(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(m_SupportURL);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "AppForm_HelpButtonClick", ex);
            }
        }

        #endregion

        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                m_UsersTable = new DataTable();
                m_UsersTable.Columns.Add("Source", System.Type.GetType("System.String"));
                m_UsersTable.Columns.Add("Destination", System.Type.GetType("System.String"));

                m_UsersTable.Columns.Add("Validte", System.Type.GetType("System.Boolean"));
            }
            catch (Exception) { }
        }

        private void DGV_UserEntries_MouseHover(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "DGV_UserEntries_MouseHover", ex);
            }
        }

        /// <summary>
        /// Help button click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(m_HelpURL);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "Form1_HelpButtonClicked", ex);
            }

        }

        private void AppForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {

                SysAlert objAlert = new SysAlert();
                objAlert.SetAttributes("         Do you want to close the application? ", SysAlert.Choice.YESNO, SysAlert.IconType.QUESTION);
                objAlert.ShowDialog();

                if (DialogResult.Yes == objAlert.m_DialogResult)
                {
                    try
                    {
                        if (Directory.Exists(m_jobFolderPath))
                        {
                            Directory.Delete(m_jobFolderPath, true);
                        }
                    }
                    catch (Exception)
                    {

                    }
                    Process objProcess = Process.GetCurrentProcess();
                    objProcess.Kill();

                }
                else
                {

                    e.Cancel = true;
                    return;
                }

            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "AppForm_FormClosing", ex);
            }

        }

        private void AppForm_HelpButtonClick(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(m_HelpURL);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "AppForm_HelpButtonClick", ex);
            }
        }

        private void metroTileItem1_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(m_BuyURL);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "metroTileItem1_Click", ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
