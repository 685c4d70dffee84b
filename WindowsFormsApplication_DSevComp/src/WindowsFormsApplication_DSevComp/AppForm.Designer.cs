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

                    DataGridViewRow PendingItem = DGV_Export.Rows.Cast<DataGridViewRow>().Where(W => W.Cells[3].Value.ToString().Trim().Equals("Paused")).FirstOrDefault();

                    if (PendingItem != null)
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
        private void m_objPresenter_eveMailboxComplete(ClsMailboxCompletion p_MboxComplete)
        {
            try
            {
                if (DGV_Export.InvokeRequired)
                {
                    DGV_Export.Invoke(new InvokeUI(m_objPresenter_eveMailboxComplete), new object[] { p_MboxComplete });
                }
                else
                {
                    DataGridViewRow CompletedRow = DGV_Export.Rows.Cast<DataGridViewRow>().Where(W => W.Cells[0].Value.ToString().Trim().Equals(p_MboxComplete.Source.Trim())).Single();
                    CompletedRow.Cells[3].Value = "Completed";
                }
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "m_objPresenter_eveMailboxComplete", ex);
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
                        pauseBTN.Enabled = false;
                        stopBTN.Enabled = true;
                        stopBTN.Image = global::WindowsFormsApplication_DSevComp.Properties.Resources.home;
                        m_IsHomeScreen = true;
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
                // The grid is read on the UI thread, which is the one that updates it.
                DGV_Export.Invoke(new InvokeMessage(delegate
                {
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
                }));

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
        private void linklbl_Contactsupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(m_ContactSupport);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "linklbl_Contactsupport_LinkClicked", ex);
            }
        }

        private void lblLink_blog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(m_Blog);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "lblLink_blog_LinkClicked", ex);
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

        private void lnkLblBUY_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(m_BuyURL);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "lnkLblBUY_LinkClicked", ex);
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

        private void AppForm_Load(object sender, EventArgs e)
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

        private void DGV_SingleUser_MouseHover(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "DGV_SingleUser_MouseHover", ex);
            }
        }

        /// <summary>
        /// Help button click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AppForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(m_HelpURL);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "AppForm_HelpButtonClicked", ex);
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

        private void mti_buy_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(m_BuyURL);
            }
            catch (Exception ex)
            {
                ValbeRia.StaticClass.ObjLogger.LogError(ClassName, "mti_buy_Click", ex);
            }
        }

        #region Windows Form Designer generated code

        private DevComponents.DotNetBar.Controls.SideNav sideNav1;

        /// <summary>
        /// Places a control on its parent at the given bounds, with the given text.
        /// </summary>
        private static T Put<T>(Control p_Parent, T p_Control, int p_X, int p_Y, int p_Width, int p_Height, string p_Text) where T : Control
        {
            p_Control.SetBounds(p_X, p_Y, p_Width, p_Height);
            p_Control.Text = p_Text;
            p_Parent.Controls.Add(p_Control);
            return p_Control;
        }

        /// <summary>
        /// Docks a control on its parent.
        /// </summary>
        private static T DockIn<T>(Control p_Parent, T p_Control, DockStyle p_Dock) where T : Control
        {
            p_Control.Dock = p_Dock;
            p_Parent.Controls.Add(p_Control);
            return p_Control;
        }

        /// <summary>
        /// A screen's layout: one column, rows of the given heights (0 = the rest).
        /// </summary>
        private static TableLayoutPanel NewScreenLayout(params int[] p_RowHeights)
        {
            TableLayoutPanel tlp = new TableLayoutPanel();
            tlp.Dock = DockStyle.Fill;
            tlp.ColumnCount = 1;
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlp.RowCount = p_RowHeights.Length;
            foreach (int height in p_RowHeights)
                tlp.RowStyles.Add(height == 0 ? new RowStyle(SizeType.Percent, 100F) : new RowStyle(SizeType.Absolute, height));
            return tlp;
        }

        /// <summary>
        /// Fills a screen's top panel with its picture, heading and a separator.
        /// </summary>
        private static void SetHeading(Control p_Panel, PictureBox p_Picture, Label p_Heading, Control p_Separator, string p_Text)
        {
            p_Picture.SizeMode = PictureBoxSizeMode.Zoom;
            p_Picture.Image = global::WindowsFormsApplication_DSevComp.Properties.Resources.logo;
            Put(p_Panel, p_Picture, 10, 10, 40, 40, null);
            p_Heading.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            Put(p_Panel, p_Heading, 60, 18, 600, 26, p_Text);
            if (p_Separator != null)
            {
                p_Separator.Height = 4;
                DockIn(p_Panel, p_Separator, DockStyle.Bottom);
            }
        }

        /// <summary>
        /// Creates the form's controls, lays out its six screens and wires their events.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();

            #region Frame and side navigation

            this.styleManager1 = new DevComponents.DotNetBar.StyleManager(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.timer.Interval = 500;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);

            this.tableLayoutPanel_Main = NewScreenLayout(0, 22);
            this.sysPnlNav = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysPnlBottomStrip = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysPnlNav.Dock = this.sysPnlBottomStrip.Dock = DockStyle.Fill;
            this.sysPnlBottomStrip.BackColor = System.Drawing.Color.FromArgb(43, 87, 154);
            this.tableLayoutPanel_Main.Padding = this.tableLayoutPanel_Main.Margin = new Padding(0);
            this.sysPnlNav.Margin = this.sysPnlBottomStrip.Margin = new Padding(0);
            this.tableLayoutPanel_Main.Controls.Add(this.sysPnlNav, 0, 0);
            this.tableLayoutPanel_Main.Controls.Add(this.sysPnlBottomStrip, 0, 1);

            this.sideNav1 = DockIn(this.sysPnlNav, new DevComponents.DotNetBar.Controls.SideNav(), DockStyle.Fill);
            this.MenuSNI = new DevComponents.DotNetBar.Controls.SideNavItem();
            this.MenuSNI.Text = "Menu";
            this.MenuSNI.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold);
            this.separatorMenu = new DevComponents.DotNetBar.Separator();
            this.separatorMenu.Height = 6;
            this.HomeSNI = new DevComponents.DotNetBar.Controls.SideNavItem();
            this.AdditemSNI = new DevComponents.DotNetBar.Controls.SideNavItem();
            this.SettingSNI = new DevComponents.DotNetBar.Controls.SideNavItem();
            this.StartSNI = new DevComponents.DotNetBar.Controls.SideNavItem();
            this.UpgradeSNi = new DevComponents.DotNetBar.Controls.SideNavItem();
            this.AboutusSNI = new DevComponents.DotNetBar.Controls.SideNavItem();
            this.HomeSNPanel = new DevComponents.DotNetBar.Controls.SideNavPanel();
            this.AdduserSNPanel = new DevComponents.DotNetBar.Controls.SideNavPanel();
            this.settingSNPanel = new DevComponents.DotNetBar.Controls.SideNavPanel();
            this.Start_SideNav = new DevComponents.DotNetBar.Controls.SideNavPanel();
            this.UpgradeSNPanel = new DevComponents.DotNetBar.Controls.SideNavPanel();
            this.AboutusSNPanel = new DevComponents.DotNetBar.Controls.SideNavPanel();
            this.HomeSNI.Text = "Home";
            this.AdditemSNI.Text = "Add users";
            this.SettingSNI.Text = "Settings";
            this.StartSNI.Text = "Start";
            this.UpgradeSNi.Text = "Upgrade";
            this.AboutusSNI.Text = "About us";
            this.HomeSNI.Panel = this.HomeSNPanel;
            this.AdditemSNI.Panel = this.AdduserSNPanel;
            this.SettingSNI.Panel = this.settingSNPanel;
            this.StartSNI.Panel = this.Start_SideNav;
            this.UpgradeSNi.Panel = this.UpgradeSNPanel;
            this.AboutusSNI.Panel = this.AboutusSNPanel;
            this.sideNav1.AddItem(this.MenuSNI);
            this.sideNav1.AddItem(this.separatorMenu);
            this.sideNav1.AddItem(this.HomeSNI);
            this.sideNav1.AddItem(this.AdditemSNI);
            this.sideNav1.AddItem(this.SettingSNI);
            this.sideNav1.AddItem(this.StartSNI);
            this.sideNav1.AddItem(this.UpgradeSNi);
            this.sideNav1.AddItem(this.AboutusSNI);
            this.sideNav1.Controls.Add(this.HomeSNPanel);
            this.sideNav1.Controls.Add(this.AdduserSNPanel);
            this.sideNav1.Controls.Add(this.settingSNPanel);
            this.sideNav1.Controls.Add(this.Start_SideNav);
            this.sideNav1.Controls.Add(this.UpgradeSNPanel);
            this.sideNav1.Controls.Add(this.AboutusSNPanel);

            this.HomeSNI.Click += new System.EventHandler(this.HomeSNI_Click);
            this.HomeSNI.MouseEnter += new System.EventHandler(this.HomeSNI_MouseEnter);
            this.HomeSNI.MouseLeave += new System.EventHandler(this.HomeSNI_MouseLeave);
            this.AdditemSNI.Click += new System.EventHandler(this.AdditemSNI_Click);
            this.AdditemSNI.MouseEnter += new System.EventHandler(this.AdditemSNI_MouseEnter);
            this.AdditemSNI.MouseLeave += new System.EventHandler(this.AdditemSNI_MouseLeave);
            this.SettingSNI.Click += new System.EventHandler(this.SettingSNI_Click);
            this.SettingSNI.MouseEnter += new System.EventHandler(this.SettingSNI_MouseEnter);
            this.SettingSNI.MouseLeave += new System.EventHandler(this.SettingSNI_MouseLeave);
            this.StartSNI.Click += new System.EventHandler(this.StartSNI_Click);
            this.StartSNI.MouseEnter += new System.EventHandler(this.StartSNI_MouseEnter);
            this.StartSNI.MouseLeave += new System.EventHandler(this.StartSNI_MouseLeave);
            this.StartSNI.MouseEnter += new System.EventHandler(this.Start_MouseEnter);
            this.StartSNI.MouseLeave += new System.EventHandler(this.Start_MouseLeave);
            this.UpgradeSNi.Click += new System.EventHandler(this.UpgradeSNi_Click);
            this.UpgradeSNi.MouseEnter += new System.EventHandler(this.UpgradeSNi_MouseEnter);
            this.UpgradeSNi.MouseLeave += new System.EventHandler(this.UpgradeSNi_MouseLeave);
            this.AboutusSNI.Click += new System.EventHandler(this.AboutusSNI_Click);
            this.AboutusSNI.MouseEnter += new System.EventHandler(this.AboutusSNI_MouseEnter);
            this.AboutusSNI.MouseLeave += new System.EventHandler(this.AboutusSNI_MouseLeave);

            #endregion

            #region Home

            this.tlpHome = DockIn(this.HomeSNPanel, NewScreenLayout(60, 130, 0, 50), DockStyle.Fill);
            this.sysPnlHomeTop = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysPnlHomeMid1 = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysPnlHomemid2 = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysPnlHomeBottom = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysPnlHomeTop.Dock = this.sysPnlHomeMid1.Dock = this.sysPnlHomemid2.Dock = this.sysPnlHomeBottom.Dock = DockStyle.Fill;
            this.tlpHome.Controls.Add(this.sysPnlHomeTop, 0, 0);
            this.tlpHome.Controls.Add(this.sysPnlHomeMid1, 0, 1);
            this.tlpHome.Controls.Add(this.sysPnlHomemid2, 0, 2);
            this.tlpHome.Controls.Add(this.sysPnlHomeBottom, 0, 3);

            this.pictbox_home = new System.Windows.Forms.PictureBox();
            this.sysLabeltop = new SysFramework.Tools.SysLabel.SysLabel();
            this.separatorHome = new DevComponents.DotNetBar.Separator();
            SetHeading(this.sysPnlHomeTop, this.pictbox_home, this.sysLabeltop, this.separatorHome, "Select Google Drive login option");
            this.pictbox_home.Image = global::WindowsFormsApplication_DSevComp.Properties.Resources.home;

            this.mtpLoginOption = Put(this.sysPnlHomeMid1, new DevComponents.DotNetBar.Metro.MetroTilePanel(), 10, 10, 760, 110, null);
            this.itemContainerLogin = DockIn(this.mtpLoginOption, new DevComponents.DotNetBar.ItemContainer(), DockStyle.Fill);
            this.adminMTI = Put(this.itemContainerLogin, new DevComponents.DotNetBar.Metro.MetroTileItem(), 0, 0, 200, 96, "Admin login" + Environment.NewLine + "(domain users)");
            this.userMTI = Put(this.itemContainerLogin, new DevComponents.DotNetBar.Metro.MetroTileItem(), 0, 0, 200, 96, "Single user login");
            this.metroTileItem2 = Put(this.itemContainerLogin, new DevComponents.DotNetBar.Metro.MetroTileItem(), 0, 0, 200, 96, null);
            this.metroTileItem3 = Put(this.itemContainerLogin, new DevComponents.DotNetBar.Metro.MetroTileItem(), 0, 0, 200, 96, null);
            this.metroTileItem2.Visible = this.metroTileItem3.Visible = false;
            this.adminMTI.Click += new System.EventHandler(this.adminMTI_Click);
            this.adminMTI.MouseEnter += new System.EventHandler(this.adminMTI_MouseEnter);
            this.adminMTI.MouseLeave += new System.EventHandler(this.adminMTI_MouseLeave);
            this.userMTI.Click += new System.EventHandler(this.userMTI_Click);
            this.userMTI.MouseEnter += new System.EventHandler(this.userMTI_MouseEnter);
            this.userMTI.MouseLeave += new System.EventHandler(this.userMTI_MouseLeave);

            this.syslbl_srcAdmin = Put(this.sysPnlHomemid2, new SysFramework.Tools.SysLabel.SysLabel(), 20, 18, 160, 22, "Source admin id");
            this.txtbox_source = Put(this.sysPnlHomemid2, new System.Windows.Forms.TextBox(), 190, 15, 300, 24, null);
            this.btnSrcAdmin = Put(this.sysPnlHomemid2, new DevComponents.DotNetBar.ButtonX(), 500, 13, 120, 28, "Authenticate");
            this.pictBox_Src = Put(this.sysPnlHomemid2, new System.Windows.Forms.PictureBox(), 630, 15, 24, 24, null);
            this.sysLbl_DestAdmin = Put(this.sysPnlHomemid2, new SysFramework.Tools.SysLabel.SysLabel(), 20, 63, 160, 22, "Destination admin id");
            this.txtBox_destination = Put(this.sysPnlHomemid2, new System.Windows.Forms.TextBox(), 190, 60, 300, 24, null);
            this.btnDestAdmin = Put(this.sysPnlHomemid2, new DevComponents.DotNetBar.ButtonX(), 500, 58, 120, 28, "Authenticate");
            this.pictBox_dest = Put(this.sysPnlHomemid2, new System.Windows.Forms.PictureBox(), 630, 60, 24, 24, null);
            this.lblx_AdminAuthOrder = Put(this.sysPnlHomemid2, new DevComponents.DotNetBar.LabelX(), 20, 105, 700, 22, "Authenticate the source admin first, then the destination admin.");
            this.lbl_addscope = Put(this.sysPnlHomemid2, new DevComponents.DotNetBar.LabelX(), 20, 132, 700, 22, "The application needs domain wide scopes for both domains. <a href=\"addscope\">How to add the scopes</a>");
            this.pictBox_Src.Image = this.pictBox_dest.Image = global::WindowsFormsApplication_DSevComp.Properties.Resources.loading;
            this.pictBox_Src.Visible = this.pictBox_dest.Visible = false;
            this.txtbox_source.Font = this.txtBox_destination.Font = new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Regular);
            this.syslbl_srcAdmin.Enabled = this.sysLbl_DestAdmin.Enabled = this.txtbox_source.Enabled = this.txtBox_destination.Enabled = false;
            this.btnSrcAdmin.Enabled = this.btnDestAdmin.Enabled = false;
            this.lblx_AdminAuthOrder.Visible = this.lbl_addscope.Visible = false;
            this.txtbox_source.TextChanged += new System.EventHandler(this.txtbox_source_TextChanged);
            this.txtBox_destination.TextChanged += new System.EventHandler(this.txtBox_destination_TextChanged);
            this.btnSrcAdmin.Click += new System.EventHandler(this.btnSrcAdmin_Click);
            this.btnDestAdmin.Click += new System.EventHandler(this.btnDestAdmin_Click);
            this.lbl_addscope.MarkupLinkClick += new DevComponents.DotNetBar.MarkupLinkClickEventHandler(this.lbl_addscope_MarkupLinkClick);

            this.sysPnlHomeBottom.Padding = new Padding(10, 8, 20, 8);
            this.btnHomeNXT = DockIn(this.sysPnlHomeBottom, new DevComponents.DotNetBar.ButtonX(), DockStyle.Right);
            this.btnHomeNXT.Text = "Next";
            this.btnHomeNXT.Width = 110;
            this.btnHomeNXT.Click += new System.EventHandler(this.btnHomeNXT_Click);

            #endregion

            #region Add users

            this.tlp_Adduser = DockIn(this.AdduserSNPanel, NewScreenLayout(60, 46, 0, 50), DockStyle.Fill);
            this.sysPnl_adduser = new SysFramework.Tools.SysPanel.SysPanel();
            this.pnlXAddTop = new DevComponents.DotNetBar.PanelEx();
            this.panelEx_Dgv = new DevComponents.DotNetBar.PanelEx();
            this.panelEx_nxtbtn = new DevComponents.DotNetBar.PanelEx();
            this.sysPnl_adduser.Dock = this.pnlXAddTop.Dock = this.panelEx_Dgv.Dock = this.panelEx_nxtbtn.Dock = DockStyle.Fill;
            this.tlp_Adduser.Controls.Add(this.sysPnl_adduser, 0, 0);
            this.tlp_Adduser.Controls.Add(this.pnlXAddTop, 0, 1);
            this.tlp_Adduser.Controls.Add(this.panelEx_Dgv, 0, 2);
            this.tlp_Adduser.Controls.Add(this.panelEx_nxtbtn, 0, 3);

            this.pictBox_Adduser = new System.Windows.Forms.PictureBox();
            this.syslbl_adduser = new SysFramework.Tools.SysLabel.SysLabel();
            this.separatorAdduser = new DevComponents.DotNetBar.Separator();
            SetHeading(this.sysPnl_adduser, this.pictBox_Adduser, this.syslbl_adduser, this.separatorAdduser, "Add source and destination users");

            this.btnAddUser = Put(this.pnlXAddTop, new DevComponents.DotNetBar.ButtonX(), 10, 8, 110, 28, "Add user");
            this.btnAddCSV = Put(this.pnlXAddTop, new DevComponents.DotNetBar.ButtonX(), 130, 8, 110, 28, "Add CSV");
            this.btn_Removeuser = Put(this.pnlXAddTop, new DevComponents.DotNetBar.ButtonX(), 250, 8, 110, 28, "Remove");
            this.lbl_sampleCsv = Put(this.pnlXAddTop, new DevComponents.DotNetBar.LabelItem(), 380, 13, 120, 20, "Sample CSV");
            this.lbl_sampleCsv.ForeColor = System.Drawing.Color.Blue;
            this.lbl_sampleCsv.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Underline);
            this.lbl_sampleCsv.Cursor = Cursors.Hand;
            this.btnAddUser.Click += new System.EventHandler(this.btnAddUser_Click);
            this.btnAddCSV.Click += new System.EventHandler(this.btnAddCSV_Click);
            this.btn_Removeuser.Click += new System.EventHandler(this.btn_Removeuser_Click);
            this.lbl_sampleCsv.Click += new System.EventHandler(this.lbl_sampleCsv_Click);

            this.DGV_SingleUser = DockIn(this.panelEx_Dgv, new SysFramework.Tools.SysDataGridView.SysDataGridView(), DockStyle.Fill);
            this.SourceID = new System.Windows.Forms.DataGridViewTextBoxColumn { Name = "SourceID", HeaderText = "Source user id", FillWeight = 200 };
            this.sourceAuth = new System.Windows.Forms.DataGridViewButtonColumn { Name = "sourceAuth", HeaderText = "Source", Text = "Authenticate", UseColumnTextForButtonValue = true };
            this.DestinationID = new System.Windows.Forms.DataGridViewTextBoxColumn { Name = "DestinationID", HeaderText = "Destination user id", FillWeight = 200 };
            this.DestAuth = new System.Windows.Forms.DataGridViewButtonColumn { Name = "DestAuth", HeaderText = "Destination", Text = "Authenticate", UseColumnTextForButtonValue = true };
            this.DGV_SingleUser.Columns.AddRange(new DataGridViewColumn[] { this.SourceID, this.sourceAuth, this.DestinationID, this.DestAuth });
            this.DGV_SingleUser.CellContentClick += new DataGridViewCellEventHandler(this.DGV_SingleUser_CellContentClick);
            this.DGV_SingleUser.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.DGV_SingleUser_CellBeginEdit);
            this.DGV_SingleUser.MouseHover += new System.EventHandler(this.DGV_SingleUser_MouseHover);

            this.DGV_DomainUsers = DockIn(this.panelEx_Dgv, new SysFramework.Tools.SysDataGridView.SysDataGridView(), DockStyle.Fill);
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn { Name = "dataGridViewTextBoxColumn1", HeaderText = "Source user id" };
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn { Name = "dataGridViewTextBoxColumn2", HeaderText = "Destination user id" };
            this.DGV_DomainUsers.Columns.AddRange(new DataGridViewColumn[] { this.dataGridViewTextBoxColumn1, this.dataGridViewTextBoxColumn2 });
            this.DGV_DomainUsers.Visible = false;
            this.DGV_DomainUsers.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.DGV_DomainUsers_CellBeginEdit);
            this.DGV_DomainUsers.CellEndEdit += new DataGridViewCellEventHandler(this.DGV_DomainUsers_CellEndEdit);

            this.sysLabel_note = DockIn(this.panelEx_Dgv, new SysFramework.Tools.SysLabel.SysLabel(), DockStyle.Bottom);
            this.sysLabel_note.Text = "Note: authenticate the source user of a row first, then its destination user.";
            this.sysLabel_note.Height = 24;
            this.sysLabel_note.SendToBack();

            this.panelEx_nxtbtn.Padding = new Padding(10, 8, 20, 8);
            this.lbl_progress = Put(this.panelEx_nxtbtn, new System.Windows.Forms.Label(), 10, 15, 300, 20, "Authenticating . ");
            this.lbl_progress.Visible = false;
            this.btnAdduserNXT = DockIn(this.panelEx_nxtbtn, new DevComponents.DotNetBar.ButtonX(), DockStyle.Right);
            this.btnAdduserNXT.Text = "Next";
            this.btnAdduserNXT.Width = 110;
            this.btnAdduserNXT.Click += new System.EventHandler(this.btnAdduserNXT_Click);

            #endregion

            #region Settings

            this.tlpSettings = DockIn(this.settingSNPanel, NewScreenLayout(60, 0, 130, 50), DockStyle.Fill);
            this.pnl_settingtop = new DevComponents.DotNetBar.PanelEx();
            this.pnlSettingMid = new DevComponents.DotNetBar.PanelEx();
            this.pnlSettingMid2 = new DevComponents.DotNetBar.PanelEx();
            this.pnlXSettingBottom = new DevComponents.DotNetBar.PanelEx();
            this.pnl_settingtop.Dock = this.pnlSettingMid.Dock = this.pnlSettingMid2.Dock = this.pnlXSettingBottom.Dock = DockStyle.Fill;
            this.tlpSettings.Controls.Add(this.pnl_settingtop, 0, 0);
            this.tlpSettings.Controls.Add(this.pnlSettingMid, 0, 1);
            this.tlpSettings.Controls.Add(this.pnlSettingMid2, 0, 2);
            this.tlpSettings.Controls.Add(this.pnlXSettingBottom, 0, 3);

            this.sysPnl_Setting = DockIn(this.pnl_settingtop, new SysFramework.Tools.SysPanel.SysPanel(), DockStyle.Fill);
            this.pictBoxSetting = new System.Windows.Forms.PictureBox();
            this.syslbl_MigrationSetting = new SysFramework.Tools.SysLabel.SysLabel();
            this.separatorSetting = new DevComponents.DotNetBar.Separator();
            SetHeading(this.sysPnl_Setting, this.pictBoxSetting, this.syslbl_MigrationSetting, this.separatorSetting, "Migration settings");

            this.sysGrpOptions = DockIn(this.pnlSettingMid, new SysFramework.Tools.SysGroupBox.SysGroupBox(), DockStyle.Fill);
            this.sysGrpOptions.Text = "Options";
            this.lbl_permission = Put(this.sysGrpOptions, new DevComponents.DotNetBar.LabelX(), 20, 30, 220, 22, "Migrate permissions");
            this.swtBtn_permission = Put(this.sysGrpOptions, new DevComponents.DotNetBar.Controls.SwitchButton(), 250, 30, 66, 22, null);
            this.lbl_deleted = Put(this.sysGrpOptions, new DevComponents.DotNetBar.LabelX(), 20, 70, 220, 22, "Migrate deleted items");
            this.swtbtn_Deleteditems = Put(this.sysGrpOptions, new DevComponents.DotNetBar.Controls.SwitchButton(), 250, 70, 66, 22, null);
            this.lbl_DeletedNote = Put(this.sysGrpOptions, new SysFramework.Tools.SysLabel.SysLabel(), 330, 72, 420, 20, "Items in the source user's trash are migrated too.");
            this.lbl_Sharedfile = Put(this.sysGrpOptions, new DevComponents.DotNetBar.LabelX(), 20, 110, 220, 22, "Migrate shared files");
            this.swtbtn_SharedFile = Put(this.sysGrpOptions, new DevComponents.DotNetBar.Controls.SwitchButton(), 250, 110, 66, 22, null);
            this.sysLbl_SharedNote = Put(this.sysGrpOptions, new SysFramework.Tools.SysLabel.SysLabel(), 330, 112, 420, 20, "Files other users shared with the source user are migrated too.");
            this.lbl_hierarchy = Put(this.sysGrpOptions, new DevComponents.DotNetBar.LabelX(), 20, 150, 220, 22, "Keep folder hierarchy");
            this.swtbtn_hierarchy = Put(this.sysGrpOptions, new DevComponents.DotNetBar.Controls.SwitchButton(), 250, 150, 66, 22, null);
            this.sysLabel_incremental = Put(this.sysGrpOptions, new SysFramework.Tools.SysLabel.SysLabel(), 20, 190, 700, 20, "The options apply to every user pair of this migration.");
            this.lbl_DeletedNote.Visible = this.sysLbl_SharedNote.Visible = false;
            this.swtBtn_permission.ValueChanged += new System.EventHandler(this.swtBtn_permission_ValueChanged);
            this.swtbtn_Deleteditems.ValueChanged += new System.EventHandler(this.swtbtn_Deleteditems_ValueChanged);
            this.swtbtn_SharedFile.ValueChanged += new System.EventHandler(this.swtbtn_SharedFile_ValueChanged);
            this.swtbtn_hierarchy.ValueChanged += new System.EventHandler(this.swtbtn_hierarchy_ValueChanged);

            this.grpDateFilter = DockIn(this.pnlSettingMid2, new System.Windows.Forms.GroupBox(), DockStyle.Fill);
            this.grpDateFilter.Text = "Date filter";
            this.lblDateFilter = Put(this.grpDateFilter, new DevComponents.DotNetBar.LabelX(), 20, 30, 220, 22, "Filter items by date");
            this.swtBtn_Date = Put(this.grpDateFilter, new DevComponents.DotNetBar.Controls.SwitchButton(), 250, 30, 66, 22, null);
            this.lbl_From = Put(this.grpDateFilter, new DevComponents.DotNetBar.LabelX(), 20, 72, 50, 22, "From");
            this.dtPickerFrom = Put(this.grpDateFilter, new DevComponents.Editors.DateTimeAdv.DateTimeInput(), 75, 70, 150, 24, null);
            this.lbl_To = Put(this.grpDateFilter, new DevComponents.DotNetBar.LabelX(), 250, 72, 40, 22, "To");
            this.dtPickerTO = Put(this.grpDateFilter, new DevComponents.Editors.DateTimeAdv.DateTimeInput(), 295, 70, 150, 24, null);
            this.syslbl_dtFilter = Put(this.grpDateFilter, new SysFramework.Tools.SysLabel.SysLabel(), 330, 32, 420, 20, "Only items within the selected date range are migrated.");
            this.dtPickerFrom.Format = this.dtPickerTO.Format = DateTimePickerFormat.Short;
            this.dtPickerFrom.Enabled = this.dtPickerTO.Enabled = false;
            this.syslbl_dtFilter.Visible = false;
            this.swtBtn_Date.ValueChanged += new System.EventHandler(this.swtBtn_Date_ValueChanged);

            this.pnlXSettingBottom.Padding = new Padding(10, 8, 20, 8);
            this.btnStartExport = DockIn(this.pnlXSettingBottom, new DevComponents.DotNetBar.ButtonX(), DockStyle.Right);
            this.btnStartExport.Text = "Start";
            this.btnStartExport.Width = 110;
            this.btnStartExport.Click += new System.EventHandler(this.btnStartExport_Click);

            #endregion

            #region Start

            this.tblPnl_export = DockIn(this.Start_SideNav, NewScreenLayout(60, 0, 50), DockStyle.Fill);
            this.sysPnlExportTOp = new SysFramework.Tools.SysPanel.SysPanel();
            this.DGV_Export = new SysFramework.Tools.SysDataGridView.SysDataGridView();
            this.sysPnlExportBottom = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysPnlExportTOp.Dock = this.DGV_Export.Dock = this.sysPnlExportBottom.Dock = DockStyle.Fill;
            this.tblPnl_export.Controls.Add(this.sysPnlExportTOp, 0, 0);
            this.tblPnl_export.Controls.Add(this.DGV_Export, 0, 1);
            this.tblPnl_export.Controls.Add(this.sysPnlExportBottom, 0, 2);

            this.pictBoxExport = new System.Windows.Forms.PictureBox();
            this.sysLbl_ExportWindow = new SysFramework.Tools.SysLabel.SysLabel();
            SetHeading(this.sysPnlExportTOp, this.pictBoxExport, this.sysLbl_ExportWindow, null, "Migration");

            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn { Name = "dataGridViewTextBoxColumn3", HeaderText = "Source user", FillWeight = 200 };
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn { Name = "dataGridViewTextBoxColumn4", HeaderText = "Destination user", FillWeight = 200 };
            this.Count = new System.Windows.Forms.DataGridViewTextBoxColumn { Name = "Count", HeaderText = "Count" };
            this.Status = new System.Windows.Forms.DataGridViewTextBoxColumn { Name = "Status", HeaderText = "Status" };
            this.DGV_Export.Columns.AddRange(new DataGridViewColumn[] { this.dataGridViewTextBoxColumn3, this.dataGridViewTextBoxColumn4, this.Count, this.Status });
            this.DGV_Export.ReadOnly = true;

            this.pauseBTN = Put(this.sysPnlExportBottom, new DevComponents.DotNetBar.ButtonX(), 10, 8, 36, 32, null);
            this.stopBTN = Put(this.sysPnlExportBottom, new DevComponents.DotNetBar.ButtonX(), 52, 8, 36, 32, null);
            this.lblStatus = Put(this.sysPnlExportBottom, new System.Windows.Forms.Label(), 100, 15, 560, 20, "Initializing migration process...");
            this.lnkLblSave = Put(this.sysPnlExportBottom, new System.Windows.Forms.LinkLabel(), 670, 15, 120, 20, "Save report");
            this.pauseBTN.Image = global::WindowsFormsApplication_DSevComp.Properties.Resources.pause;
            this.pauseBTN.Tooltip = "Pause";
            this.stopBTN.Image = global::WindowsFormsApplication_DSevComp.Properties.Resources.stop2;
            this.stopBTN.Tooltip = "Stop";
            this.pauseBTN.Enabled = this.stopBTN.Enabled = false;
            this.lnkLblSave.Visible = false;
            this.pauseBTN.Click += new System.EventHandler(this.pauseBTN_Click);
            this.pauseBTN.MouseHover += new System.EventHandler(this.pauseBTN_MouseHover);
            this.stopBTN.Click += new System.EventHandler(this.stopBTN_Click);
            this.stopBTN.MouseHover += new System.EventHandler(this.stopBTN_MouseHover);
            this.lnkLblSave.Click += new System.EventHandler(this.lnkLblSave_Click);

            #endregion

            #region Upgrade

            this.pnlUpgrade = DockIn(this.UpgradeSNPanel, new System.Windows.Forms.Panel(), DockStyle.Fill);
            this.pictboxUpgrade = new System.Windows.Forms.PictureBox();
            this.sysLabel5 = new SysFramework.Tools.SysLabel.SysLabel();
            SetHeading(this.pnlUpgrade, this.pictboxUpgrade, this.sysLabel5, null, "Upgrade to the full version");
            this.tlp_UpgradeLisc = Put(this.pnlUpgrade, new System.Windows.Forms.TableLayoutPanel(), 20, 70, 600, 48, null);
            this.tlp_UpgradeLisc.ColumnCount = 2;
            this.tlp_UpgradeLisc.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            this.sysLabel3 = new SysFramework.Tools.SysLabel.SysLabel { Text = "Demo version", AutoSize = true };
            this.sysLabel13 = new SysFramework.Tools.SysLabel.SysLabel { Text = "Migrates 50 items only", AutoSize = true };
            this.sysLabel14 = new SysFramework.Tools.SysLabel.SysLabel { Text = "Full version", AutoSize = true };
            this.sysLabel15 = new SysFramework.Tools.SysLabel.SysLabel { Text = "Migrates every item", AutoSize = true };
            this.tlp_UpgradeLisc.Controls.Add(this.sysLabel3, 0, 0);
            this.tlp_UpgradeLisc.Controls.Add(this.sysLabel13, 1, 0);
            this.tlp_UpgradeLisc.Controls.Add(this.sysLabel14, 0, 1);
            this.tlp_UpgradeLisc.Controls.Add(this.sysLabel15, 1, 1);
            this.sysLabel16 = Put(this.pnlUpgrade, new SysFramework.Tools.SysLabel.SysLabel(), 20, 175, 600, 22, "Buy the full version to migrate without the demo limit.");
            this.pictBoxImage = Put(this.pnlUpgrade, new System.Windows.Forms.PictureBox(), 640, 70, 120, 120, null);
            this.pictBoxImage.Image = global::WindowsFormsApplication_DSevComp.Properties.Resources.logo;
            this.metroTilePanel2 = Put(this.pnlUpgrade, new DevComponents.DotNetBar.Metro.MetroTilePanel(), 20, 210, 220, 100, null);
            this.itemContainer2 = DockIn(this.metroTilePanel2, new DevComponents.DotNetBar.ItemContainer(), DockStyle.Fill);
            this.mti_buy = Put(this.itemContainer2, new DevComponents.DotNetBar.Metro.MetroTileItem(), 0, 0, 200, 90, "Buy now");
            this.lnkLblBUY = Put(this.pnlUpgrade, new System.Windows.Forms.LinkLabel(), 20, 320, 300, 22, "Buy the full version online");
            this.mti_buy.Click += new System.EventHandler(this.mti_buy_Click);
            this.lnkLblBUY.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkLblBUY_LinkClicked);

            #endregion

            #region About us

            this.pnlAbtUs = DockIn(this.AboutusSNPanel, new System.Windows.Forms.Panel(), DockStyle.Fill);
            this.tlp_Aboutus = DockIn(this.pnlAbtUs, NewScreenLayout(260, 0), DockStyle.Fill);
            this.pnlAbtUsInfo = new System.Windows.Forms.Panel();
            this.pnlOtherProducts = new System.Windows.Forms.Panel();
            this.pnlAbtUsInfo.Dock = this.pnlOtherProducts.Dock = DockStyle.Fill;
            this.tlp_Aboutus.Controls.Add(this.pnlAbtUsInfo, 0, 0);
            this.tlp_Aboutus.Controls.Add(this.pnlOtherProducts, 0, 1);

            this.pictBoxAbtus = new System.Windows.Forms.PictureBox();
            this.sysLbl_name = new SysFramework.Tools.SysLabel.SysLabel();
            SetHeading(this.pnlAbtUsInfo, this.pictBoxAbtus, this.sysLbl_name, null, ValbeRia.StaticClass.CompanyName + " " + ValbeRia.StaticClass.ProductName);
            this.sysLbl_ProductPage = Put(this.pnlAbtUsInfo, new SysFramework.Tools.SysLabel.SysLabel(), 20, 70, 150, 22, "Product page:");
            this.lnkAppURL = Put(this.pnlAbtUsInfo, new System.Windows.Forms.LinkLabel(), 180, 70, 500, 22, null);
            this.sysLbl_ContactSupport = Put(this.pnlAbtUsInfo, new SysFramework.Tools.SysLabel.SysLabel(), 20, 100, 150, 22, "Contact support:");
            this.linklbl_Contactsupport = Put(this.pnlAbtUsInfo, new System.Windows.Forms.LinkLabel(), 180, 100, 500, 22, null);
            this.sysLbl_Blog = Put(this.pnlAbtUsInfo, new SysFramework.Tools.SysLabel.SysLabel(), 20, 130, 150, 22, "Blog:");
            this.lblLink_blog = Put(this.pnlAbtUsInfo, new System.Windows.Forms.LinkLabel(), 180, 130, 500, 22, null);
            this.sysLbl_FAQ = Put(this.pnlAbtUsInfo, new SysFramework.Tools.SysLabel.SysLabel(), 20, 160, 150, 22, "FAQ:");
            this.lblLink_faq = Put(this.pnlAbtUsInfo, new System.Windows.Forms.LinkLabel(), 180, 160, 500, 22, null);
            this.sysLbl_Ticket = Put(this.pnlAbtUsInfo, new SysFramework.Tools.SysLabel.SysLabel(), 20, 190, 150, 22, "Submit a ticket:");
            this.lnklbl_ticket = Put(this.pnlAbtUsInfo, new System.Windows.Forms.LinkLabel(), 180, 190, 500, 22, null);
            this.sysLbl_Company = Put(this.pnlAbtUsInfo, new SysFramework.Tools.SysLabel.SysLabel(), 20, 220, 150, 22, "Company:");
            this.lbl_prinovexurl = Put(this.pnlAbtUsInfo, new System.Windows.Forms.LinkLabel(), 180, 220, 500, 22, ValbeRia.StaticClass.CompanyName);
            this.lnkAppURL.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linklbl_Applink_LinkClicked);
            this.linklbl_Contactsupport.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linklbl_Contactsupport_LinkClicked);
            this.lblLink_blog.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lblLink_blog_LinkClicked);
            this.lblLink_faq.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lblLink_faq_LinkClicked);
            this.lnklbl_ticket.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnklbl_ticket_LinkClicked);
            this.lbl_prinovexurl.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lbl_prinovex_LinkClicked);

            this.sysLbl_OtherProducts = Put(this.pnlOtherProducts, new SysFramework.Tools.SysLabel.SysLabel(), 20, 5, 400, 22, "Other products");
            this.sysLbl_OtherProducts.Font = new System.Drawing.Font("Arial", 10.25F, System.Drawing.FontStyle.Bold);
            this.line4 = Put(this.pnlOtherProducts, new DevComponents.DotNetBar.Controls.Line(), 20, 28, 700, 6, null);
            this.sysLbl_Gapps = Put(this.pnlOtherProducts, new SysFramework.Tools.SysLabel.SysLabel(), 20, 40, 400, 20, "Google Apps email backup");
            this.lnkLbl_Gapps = Put(this.pnlOtherProducts, new System.Windows.Forms.LinkLabel(), 430, 40, 200, 20, "Learn more");
            this.line1 = Put(this.pnlOtherProducts, new DevComponents.DotNetBar.Controls.Line(), 20, 62, 700, 6, null);
            this.sysLbl_Gmail = Put(this.pnlOtherProducts, new SysFramework.Tools.SysLabel.SysLabel(), 20, 72, 400, 20, "Gmail backup");
            this.lnkLbl_Gmail = Put(this.pnlOtherProducts, new System.Windows.Forms.LinkLabel(), 430, 72, 200, 20, "Learn more");
            this.line2 = Put(this.pnlOtherProducts, new DevComponents.DotNetBar.Controls.Line(), 20, 94, 700, 6, null);
            this.sysLbl_GsuitOff = Put(this.pnlOtherProducts, new SysFramework.Tools.SysLabel.SysLabel(), 20, 104, 400, 20, "Google Apps to Office 365 migration");
            this.lnkLbl_GsuitOff = Put(this.pnlOtherProducts, new System.Windows.Forms.LinkLabel(), 430, 104, 200, 20, "Learn more");
            this.line3 = Put(this.pnlOtherProducts, new DevComponents.DotNetBar.Controls.Line(), 20, 126, 700, 6, null);
            this.sysLbl_O365 = Put(this.pnlOtherProducts, new SysFramework.Tools.SysLabel.SysLabel(), 20, 136, 400, 20, "Office 365 express migrator");
            this.lnklbl_O365 = Put(this.pnlOtherProducts, new System.Windows.Forms.LinkLabel(), 430, 136, 200, 20, "Learn more");
            this.sysLbl_ProductsNote = Put(this.pnlOtherProducts, new SysFramework.Tools.SysLabel.SysLabel(), 20, 168, 700, 20, "Each link opens the product page in the web browser.");
            this.line1.ForeColor = this.line2.ForeColor = this.line3.ForeColor = this.line4.ForeColor = System.Drawing.Color.Silver;
            this.lnkLbl_Gapps.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkLbl_Gapps_LinkClicked);
            this.lnkLbl_Gmail.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkLbl_Gmail_LinkClicked);
            this.lnkLbl_GsuitOff.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkLbl_GsuitOff_LinkClicked);
            this.lnklbl_O365.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnklbl_O365_LinkClicked);

            #endregion

            #region Form

            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1000, 640);
            this.MinimumSize = new System.Drawing.Size(900, 600);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Controls.Add(this.tableLayoutPanel_Main);
            this.Load += new System.EventHandler(this.AppForm_Load);
            this.FormClosing += new FormClosingEventHandler(this.AppForm_FormClosing);
            this.HelpButtonClick += new System.EventHandler(this.AppForm_HelpButtonClick);
            this.SettingsButtonClick += new System.EventHandler(this.AppForm_SettingsButtonClick);
            this.HelpButtonClicked += new CancelEventHandler(this.AppForm_HelpButtonClicked);
            this.ResumeLayout(false);

            #endregion
        }

        #endregion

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
