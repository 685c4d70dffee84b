/*
 * Main wizard window of a migration tool, built on a DotNetBar Metro form whose side-navigation
 * items switch between the Home, Add User, Settings, Start, Upgrade and About pages. The
 * constructor builds the controls and disables the later steps. It reads the license arguments
 * into the static StaticClass.DEMOVERSION flag and the window title, and wires the
 * MainFormPresenter events to handlers on this form. It then queues label colors and support links
 * to be set on the UI thread after construction. ResetToDefault returns the controls, static
 * pause/stop flags and login choice to their start state, and swaps in a fresh presenter that must
 * be given the same event subscriptions the constructor made.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using DevComponents.DotNetBar.Metro;
using DevComponents.DotNetBar;
using System.Configuration;
using ValbeRia;
using SysFramework.Tools.SysDataGridView;
using SysFramework.Tools.SysPanel;
using DevComponents.DotNetBar.Controls;


namespace WindowsFormsApplication_DSevComp
{
    public partial class AppForm : DevComponents.DotNetBar.Metro.MetroForm
    {

        #region Declarations

        /// <summary>
        /// Passed as the first argument to StaticClass.ObjLogger.LogError in ResetToDefault, so
        /// errors logged from this form carry this class label alongside the method name.
        /// </summary>
        string ClassName = "AppForm";
        /// <summary>
        /// Set once in the constructor to a Jobs folder beneath the roaming application-data
        /// directory; the constructor only builds the path string and creates no folder.
        /// </summary>
        private string m_jobFolderPath = null;
        /// <summary>
        /// This group of link fields is filled from appSettings in bgSetColors_RunWorkerCompleted,
        /// which runs only after the constructor returns, so they are null until then; a key absent
        /// from the config leaves its field null.
        /// </summary>
        private string m_ProductURL = null;
        private string m_BuyURL = null;
        private string m_HelpURL = null;
        private string m_ContactSupport = null;
        private string m_Blog = null;
        private string m_FAQLink = null;
        private string m_SubmitTicket = null;
        private string m_SupportURL = null;
        private string m_ProductVersion = null;
        private bool m_IsHomeScreen = false;
        /// <summary>
        /// Cleared together with the admin and user tile colors in ResetToDefault, so the stored
        /// login choice and the tile highlighting are reset in the same step.
        /// </summary>
        private bool m_adminOption = false;
        private bool m_userOption = false;
        private bool m_IsHomeValid = false;
        private bool m_IsAddUserValid = false;
        private bool m_IsSettingValid = false;
        private bool m_SrcAdminValid = false;
        private bool m_DestAdminValid = false;
        private bool m_InvalidCSV = false;
        private bool m_UnreadableCSV = false;
        private bool m_InvalidUSER = false;
        private bool m_Invoked = false;
        private bool m_DuplicateID = false;
        private int m_Counter = 0;
        private string m_PreviousMSg = null;        
        private string m_ReportPath = null;
        private string m_SrcAdminId = null;
        private string m_DestAdminID = null;
        private DataTable m_UsersTable = null;
        /// <summary>
        /// Created by the field initializer, which runs before the constructor body, so the
        /// constructor can subscribe to its events at once; ResetToDefault later replaces this
        /// instance with a new one.
        /// </summary>
        private MainFormPresenter m_objPresenter = new MainFormPresenter();
        private Processing m_ObjProcessing = new Processing();
        /// <summary>
        /// A single style object created here and configured only at the end of the constructor
        /// with a 10.25-point Arial font and dark gray text; that configuration is skipped when the
        /// constructor returns early on an unrecognized license type.
        /// </summary>
        private DataGridViewCellStyle m_dgCellstyle = new DataGridViewCellStyle();

        #endregion

        #region Controls

        /// <summary>
        /// The control fields below have no initializers, so each is null until InitializeComponent
        /// assigns it; the constructor calls InitializeComponent before touching any of them, and
        /// that order must be kept.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Main;
        private SysFramework.Tools.SysPanel.SysPanel sysPnlNav;
        private SysFramework.Tools.SysPanel.SysPanel sysPnlBottomStrip;
        private DevComponents.DotNetBar.Separator separatorMenu;
        private DevComponents.DotNetBar.Controls.SideNavItem MenuSNI;
        private DevComponents.DotNetBar.Controls.SideNavPanel HomeSNPanel;
        private System.Windows.Forms.TableLayoutPanel tlpHome;
        private DevComponents.DotNetBar.Controls.SideNavPanel AdduserSNPanel;
        private DevComponents.DotNetBar.Controls.SideNavPanel settingSNPanel;
        private DevComponents.DotNetBar.Controls.SideNavItem HomeSNI;
        private DevComponents.DotNetBar.Controls.SideNavItem AdditemSNI;
        private DevComponents.DotNetBar.Controls.SideNavItem SettingSNI;
        private SysFramework.Tools.SysPanel.SysPanel sysPnlHomeTop;
        private SysFramework.Tools.SysPanel.SysPanel sysPnlHomeMid1;
        private SysFramework.Tools.SysLabel.SysLabel sysLbl_DestAdmin;
        private SysFramework.Tools.SysPanel.SysPanel sysPnl_Setting;
        private DevComponents.DotNetBar.Separator separatorHome;
        private DevComponents.DotNetBar.Separator separatorAdduser;
        private DevComponents.DotNetBar.Separator separatorSetting;
        private DevComponents.DotNetBar.ButtonX btnDestAdmin;
        private System.Windows.Forms.TextBox txtBox_destination;
        private DevComponents.DotNetBar.ButtonX btnSrcAdmin;
        private System.Windows.Forms.TextBox txtbox_source;
        private SysFramework.Tools.SysLabel.SysLabel syslbl_srcAdmin;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.PictureBox pictbox_home;
        private SysFramework.Tools.SysPanel.SysPanel sysPnlHomeBottom;
        private SysFramework.Tools.SysPanel.SysPanel sysPnlHomemid2;
        private DevComponents.DotNetBar.Metro.MetroTileItem metroTileItem2;
        private DevComponents.DotNetBar.Metro.MetroTileItem metroTileItem3;
        private DevComponents.DotNetBar.StyleManager styleManager1;
        private SysFramework.Tools.SysPanel.SysPanel sysPnl_adduser;
        private System.Windows.Forms.TableLayoutPanel tlp_Adduser;
        private DevComponents.DotNetBar.PanelEx panelEx_nxtbtn;
        private DevComponents.DotNetBar.ButtonX btnAddCSV;
        private DevComponents.DotNetBar.ButtonX btn_Removeuser;
        private DevComponents.DotNetBar.ButtonX btnAddUser;
        private DevComponents.DotNetBar.PanelEx pnlXAddTop;
        private System.Windows.Forms.TableLayoutPanel tlpSettings;
        private DevComponents.DotNetBar.PanelEx pnlXSettingBottom;
        private DevComponents.DotNetBar.PanelEx pnlSettingMid2;
        private DevComponents.DotNetBar.PanelEx pnl_settingtop;
        private DevComponents.DotNetBar.PanelEx pnlSettingMid;
        private DevComponents.DotNetBar.LabelX lbl_addscope;
        private DevComponents.DotNetBar.PanelEx panelEx_Dgv;
        /// <summary>
        /// Declared internal, unlike most controls here, so other types in the same assembly can
        /// reach this grid directly; ResetToDefault clears its rows along with the domain-user and
        /// export grids.
        /// </summary>
        internal SysFramework.Tools.SysDataGridView.SysDataGridView DGV_SingleUser;
        private System.Windows.Forms.PictureBox pictBox_Adduser;
        private SysFramework.Tools.SysLabel.SysLabel sysLabel_note;
        private DevComponents.DotNetBar.LabelItem lbl_sampleCsv;
        private DevComponents.DotNetBar.Controls.SwitchButton swtBtn_permission;
        private DevComponents.DotNetBar.LabelX lbl_deleted;
        private DevComponents.DotNetBar.Controls.SwitchButton swtbtn_Deleteditems;
        private DevComponents.DotNetBar.LabelX lbl_hierarchy;
        private DevComponents.DotNetBar.Controls.SwitchButton swtbtn_hierarchy;
        private DevComponents.DotNetBar.LabelX lbl_Sharedfile;
        private DevComponents.DotNetBar.Controls.SwitchButton swtbtn_SharedFile;
        private DevComponents.DotNetBar.LabelX lbl_permission;
        private SysFramework.Tools.SysLabel.SysLabel sysLbl_SharedNote;
        private System.Windows.Forms.PictureBox pictBox_Src;
        private System.Windows.Forms.PictureBox pictBox_dest;
        private SysFramework.Tools.SysLabel.SysLabel syslbl_MigrationSetting;
        private System.Windows.Forms.PictureBox pictBoxSetting;
        private SysFramework.Tools.SysLabel.SysLabel syslbl_adduser;
        private SysFramework.Tools.SysLabel.SysLabel sysLabeltop;
        private System.Windows.Forms.Timer timer;
        private DevComponents.DotNetBar.LabelX lbl_From;
        private DevComponents.DotNetBar.LabelX lbl_To;
        private DevComponents.DotNetBar.Metro.MetroTilePanel mtpLoginOption;
        private DevComponents.DotNetBar.ItemContainer itemContainerLogin;
        private DevComponents.DotNetBar.Metro.MetroTileItem adminMTI;
        private DevComponents.DotNetBar.Metro.MetroTileItem userMTI;
        private DevComponents.DotNetBar.Controls.SideNavPanel UpgradeSNPanel;
        private DevComponents.DotNetBar.Controls.SideNavPanel AboutusSNPanel;
        private DevComponents.DotNetBar.Controls.SideNavPanel Start_SideNav;
        private System.Windows.Forms.TableLayoutPanel tblPnl_export;
        private SysFramework.Tools.SysPanel.SysPanel sysPnlExportTOp;
        private SysFramework.Tools.SysLabel.SysLabel sysLbl_ExportWindow;
        private System.Windows.Forms.PictureBox pictBoxExport;
        private DevComponents.DotNetBar.Controls.SideNavItem StartSNI;
        private DevComponents.DotNetBar.Controls.SideNavItem UpgradeSNi;
        private DevComponents.DotNetBar.Controls.SideNavItem AboutusSNI;
        private System.Windows.Forms.Panel pnlUpgrade;
        private System.Windows.Forms.PictureBox pictBoxImage;
        private System.Windows.Forms.Panel pnlAbtUs;
        private SysFramework.Tools.SysLabel.SysLabel sysLabel5;
        private System.Windows.Forms.PictureBox pictboxUpgrade;
        private System.Windows.Forms.LinkLabel lnkLblBUY;
        private System.Windows.Forms.TableLayoutPanel tlp_Aboutus;
        private System.Windows.Forms.PictureBox pictBoxAbtus;
        private System.Windows.Forms.Panel pnlAbtUsInfo;
        private SysFramework.Tools.SysLabel.SysLabel sysLbl_Company;
        private SysFramework.Tools.SysLabel.SysLabel sysLbl_Ticket;
        private SysFramework.Tools.SysLabel.SysLabel sysLbl_FAQ;
        private SysFramework.Tools.SysLabel.SysLabel sysLbl_Blog;
        private SysFramework.Tools.SysLabel.SysLabel sysLbl_ContactSupport;
        private SysFramework.Tools.SysLabel.SysLabel sysLbl_ProductPage;
        private System.Windows.Forms.LinkLabel lbl_prinovexurl;
        private System.Windows.Forms.LinkLabel lnkAppURL;
        private System.Windows.Forms.LinkLabel linklbl_Contactsupport;
        private System.Windows.Forms.LinkLabel lblLink_blog;
        private System.Windows.Forms.LinkLabel lnklbl_ticket;
        private System.Windows.Forms.LinkLabel lblLink_faq;
        internal SysFramework.Tools.SysDataGridView.SysDataGridView DGV_DomainUsers;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DevComponents.DotNetBar.LabelX lblDateFilter;
        private DevComponents.DotNetBar.Controls.SwitchButton swtBtn_Date;
        private SysFramework.Tools.SysGroupBox.SysGroupBox sysGrpOptions;
        private System.Windows.Forms.GroupBox grpDateFilter;
        private SysFramework.Tools.SysPanel.SysPanel sysPnlExportBottom;
        private DevComponents.DotNetBar.ButtonX btnHomeNXT;
        private DevComponents.DotNetBar.ButtonX btnAdduserNXT;
        private DevComponents.DotNetBar.ButtonX btnStartExport;
        private DevComponents.DotNetBar.ButtonX pauseBTN;
        private DevComponents.DotNetBar.ButtonX stopBTN;
        private System.Windows.Forms.Label lblStatus;
        private DevComponents.DotNetBar.LabelX lblx_AdminAuthOrder;
        private System.Windows.Forms.TableLayoutPanel tlp_UpgradeLisc;
        private SysFramework.Tools.SysLabel.SysLabel sysLabel16;
        private SysFramework.Tools.SysLabel.SysLabel sysLabel15;
        private SysFramework.Tools.SysLabel.SysLabel sysLabel14;
        private SysFramework.Tools.SysLabel.SysLabel sysLabel13;
        private SysFramework.Tools.SysLabel.SysLabel sysLabel3;
        private System.Windows.Forms.Label lbl_progress;
        private SysFramework.Tools.SysLabel.SysLabel sysLbl_name;
        private DevComponents.Editors.DateTimeAdv.DateTimeInput dtPickerFrom;
        private DevComponents.Editors.DateTimeAdv.DateTimeInput dtPickerTO;
        private SysFramework.Tools.SysLabel.SysLabel syslbl_dtFilter;
        internal SysFramework.Tools.SysDataGridView.SysDataGridView DGV_Export;
        private System.Windows.Forms.LinkLabel lnkLblSave;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Count;
        private System.Windows.Forms.DataGridViewTextBoxColumn Status;
        private System.Windows.Forms.Panel pnlOtherProducts;
        private DevComponents.DotNetBar.Controls.Line line3;
        private DevComponents.DotNetBar.Controls.Line line2;
        private DevComponents.DotNetBar.Controls.Line line1;
        private SysFramework.Tools.SysLabel.SysLabel sysLbl_ProductsNote;
        private SysFramework.Tools.SysLabel.SysLabel sysLbl_O365;
        private System.Windows.Forms.LinkLabel lnkLbl_GsuitOff;
        private SysFramework.Tools.SysLabel.SysLabel sysLbl_GsuitOff;
        private SysFramework.Tools.SysLabel.SysLabel sysLbl_Gmail;
        private SysFramework.Tools.SysLabel.SysLabel sysLbl_Gapps;
        private System.Windows.Forms.LinkLabel lnklbl_O365;
        private System.Windows.Forms.LinkLabel lnkLbl_Gmail;
        private System.Windows.Forms.LinkLabel lnkLbl_Gapps;
        private DevComponents.DotNetBar.Controls.Line line4;
        private SysFramework.Tools.SysLabel.SysLabel sysLbl_OtherProducts;
        private SysFramework.Tools.SysLabel.SysLabel lbl_DeletedNote;
        private System.Windows.Forms.DataGridViewTextBoxColumn SourceID;
        private System.Windows.Forms.DataGridViewButtonColumn sourceAuth;
        private System.Windows.Forms.DataGridViewTextBoxColumn DestinationID;
        private System.Windows.Forms.DataGridViewButtonColumn DestAuth;
        private DevComponents.DotNetBar.Metro.MetroTilePanel metroTilePanel2;
        private DevComponents.DotNetBar.ItemContainer itemContainer2;
        private DevComponents.DotNetBar.Metro.MetroTileItem mti_buy;
        private SysFramework.Tools.SysLabel.SysLabel sysLabel_incremental;

        #endregion

        /// <summary>
        /// Paints the form and its children in one composited pass to reduce flicker.
        /// </summary>
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                // Starting from the base parameters keeps the styles the Metro form already sets;
                // the OR on the next line adds one extended-style bit without clearing any
                // existing ones.
                System.Windows.Forms.CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000; // WS_EX_COMPOSITED
                return cp;
            }
        }

        #region Constructor
        /// <summary>
        /// Appform - the main form of the drive migrator
        /// </summary>
        /// <param name="p_LiceType">License type: DEMO or FULL</param>
        /// <param name="p_actCode">Activation code; "101" after a successful activation</param>
        public AppForm(string p_LiceType, string p_actCode)
        {
            InitializeComponent();
            // Double buffering is turned on in addition to the composited style from CreateParams,
            // both aimed at reducing repaint flicker.
            this.DoubleBuffered = true;
            // Add User, Settings and Start are disabled at creation, so on opening only Home and
            // the items left enabled by the designer can be selected.
            AdditemSNI.Enabled = false;
            SettingSNI.Enabled = false;
            StartSNI.Enabled = false;
            // Concatenated with a backslash separator under the roaming application-data folder,
            // giving a Windows-style path that the constructor does not check.
            m_jobFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\BRASATRO\\Jobs";           
            // Selects the Home item through its click handling before any license alert is shown.
            HomeSNI.RaiseClick();
            
            // ToUpper makes the comparison ignore case, so "demo" and "Full" match as well; a null
            // license type throws here before DEMOVERSION or the title has been set.
            if (p_LiceType.ToUpper() == "DEMO")
            {
                // The mode lives in static StaticClass state so code outside this form can read
                // it; further down it also decides whether the Upgrade item is visible.
                StaticClass.DEMOVERSION = true;
                this.Text = StaticClass.CompanyName + " " + StaticClass.ProductName + " v3.0 - Demo Version";
                
            }
            else if (p_LiceType.ToUpper() == "FULL")
            {
                StaticClass.DEMOVERSION = false;
                this.Text = StaticClass.CompanyName + " " + StaticClass.ProductName + " v3.0 - Full Version";
                
                // Only the activation code "101" raises the success alert; a FULL license with any
                // other code still runs in full mode, with no message.
                if (Convert.ToString(p_actCode) == "101")
                {
                    SysAlert frm = new SysAlert();

                    frm.SetAttributes("           License activated successfully.",
                             SysAlert.Choice.OK, SysAlert.IconType.INFORMATION);
                    frm.ShowDialog();
                }
            }
            else
            {
                // Any value other than DEMO or FULL, including an empty string, falls back to demo
                // mode and shows an error alert.
                StaticClass.DEMOVERSION = true;
                this.Text = StaticClass.CompanyName + " " + StaticClass.ProductName + " v3.0 - Demo Version";                

                SysAlert frm = new SysAlert();

                frm.SetAttributes("                     Invalid license file.",
                         SysAlert.Choice.OK, SysAlert.IconType.ERROR);
                frm.ShowDialog();

                // Returning here skips the rest of the constructor: no presenter events are
                // subscribed, the color and link setup is not queued, the Upgrade item's
                // visibility is left unchanged and m_dgCellstyle stays unconfigured.
                return;

            }
            // Each presenter event is routed to its own handler on this form. ResetToDefault
            // repeats these same eight subscriptions for its new presenter, so any change to this
            // list must be mirrored there.
            m_objPresenter.eveOnUpdateGrid += new MainFormPresenter.OnUpdateUiGrid(m_objPresenter_eveOnUpdateGrid);
            m_objPresenter.eveUpdateCount += new MainFormPresenter.OnupdateCount(m_objPresenter_eveUpdateCount);
            m_objPresenter.eveExportComplete += new MainFormPresenter.OnExportStatus(m_objPresenter_eveExportComplete);
            m_objPresenter.eveMailboxComplete += new MainFormPresenter.OnMailboxComplete(m_objPresenter_eveMailboxComplete);
            m_objPresenter.eveDelegate += new MainFormPresenter.ONGenericDelegate(m_objPresenter_eveDelegate);
            m_objPresenter.eveStopProcess += new MainFormPresenter.ONGenericDelegate(m_objPresenter_eveStopProcess);
            m_objPresenter.eveUpdtGrid += new MainFormPresenter.OnupdateGrid(m_objPresenter_eveUpdtGrid);
            m_objPresenter.eveDriveFull += new MainFormPresenter.ONGenericDelegate(m_objPresenter_eveDriveFull);

            // The worker has no DoWork handler, so nothing runs on its thread. Its completion is
            // posted through the synchronization context captured by RunWorkerAsync on the UI
            // thread. As a result, bgSetColors_RunWorkerCompleted runs after the constructor
            // returns, once the message loop processes it.
            BackgroundWorker bgSetColors = new BackgroundWorker();
            bgSetColors.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgSetColors_RunWorkerCompleted);
            bgSetColors.RunWorkerAsync();

            // The Upgrade item is shown only in demo mode; this is reached only for DEMO or FULL
            // licenses, since the fallback branch has already returned.
            if (StaticClass.DEMOVERSION)
            {
                UpgradeSNi.Visible = true;
            }
            else
            {
                UpgradeSNi.Visible = false;
            }


            // For example, this gives 10.25-point regular Arial in RGB (64, 64, 64), the same dark
            // gray used for the labels in bgSetColors_RunWorkerCompleted.
            m_dgCellstyle.Font = new System.Drawing.Font("Arial", 10.25F, System.Drawing.FontStyle.Regular);
            m_dgCellstyle.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
        }

        #endregion

        /// <summary>
        /// Create cross thread background worker to set all hardcoded colours (E.g."ControlXYZ.Forecolor=Color.Red")
        /// </summary>
        private void bgSetColors_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // This handler runs on the UI thread through the worker's captured context, so
                // controls can be changed here directly without Invoke; every label and text box
                // gets the same RGB (64, 64, 64) gray.
                sysLabeltop.ForeColor = Color.FromArgb(64, 64, 64);
                syslbl_adduser.ForeColor = Color.FromArgb(64, 64, 64);
                syslbl_MigrationSetting.ForeColor = Color.FromArgb(64, 64, 64);
                sysLbl_ExportWindow.ForeColor = Color.FromArgb(64, 64, 64);
                syslbl_srcAdmin.ForeColor = Color.FromArgb(64, 64, 64);
                sysLbl_DestAdmin.ForeColor = Color.FromArgb(64, 64, 64);
                txtBox_destination.ForeColor = Color.FromArgb(64, 64, 64);
                txtbox_source.ForeColor = Color.FromArgb(64, 64, 64);
                lbl_progress.ForeColor = Color.FromArgb(64, 64, 64);
                lbl_permission.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
                lbl_deleted.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
                lbl_Sharedfile.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
                lbl_hierarchy.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
                lblDateFilter.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
                lbl_From.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
                lbl_To.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
                syslbl_dtFilter.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
                lblStatus.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
                sysLbl_SharedNote.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
                lbl_DeletedNote.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
                sysLabel_incremental.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);

                // Column headers of the three grids share one blue, RGB (57, 109, 166), separate
                // from the gray used for body text.
                DGV_DomainUsers.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(57, 109, 166);
                DGV_SingleUser.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(57, 109, 166);
                DGV_Export.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(57, 109, 166);


                // AppSettings returns null for a missing key, and a null assigned to a link
                // label's Text shows as empty, so a missing entry leaves its link blank without
                // failing.
                m_ProductURL = ConfigurationManager.AppSettings["ProductURL"];
                m_SubmitTicket = ConfigurationManager.AppSettings["SubmitTicket"];
                m_Blog = ConfigurationManager.AppSettings["BlogURL"];
                m_BuyURL = ConfigurationManager.AppSettings["BuyURL"];
                m_FAQLink = ConfigurationManager.AppSettings["FAQURL"];
                m_ContactSupport = ConfigurationManager.AppSettings["ContactSupport"];
                m_HelpURL = ConfigurationManager.AppSettings["HelpURL"];
                m_SupportURL = ConfigurationManager.AppSettings["SupportURL"];
                // Only five of the eight values read above become visible link text; the buy, help
                // and support URLs are kept only in their fields.
                lnkAppURL.Text = m_ProductURL;
                linklbl_Contactsupport.Text = m_ContactSupport;
                lblLink_blog.Text = m_Blog;
                lblLink_faq.Text = m_FAQLink;
                lnklbl_ticket.Text = m_SubmitTicket;
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Returns the wizard's controls, login choice and shared static flags to their initial
        /// state and replaces the presenter, logging any exception instead of rethrowing it.
        /// </summary>
        private void ResetToDefault()
        {
            try
            {
                // The shared static pause and stop flags are returned to false before any controls
                // are reset.
                StaticClass.IsPause = false;
                StaticClass.IsStop = false;
                lblStatus.Text = "Initializing migration process...";
                
                // Restores the stop button's image and tooltip together and disables it, so it
                // starts in its initial stop appearance whatever state the last run left.
                stopBTN.Image = WindowsFormsApplication_DSevComp.Properties.Resources.stop2;
                stopBTN.Tooltip = "Stop";
                stopBTN.Enabled = false;
                // Both admin text boxes and their labels are disabled here; the Src and Dest admin
                // buttons are disabled a few lines below, so the admin fields stay locked until
                // re-enabled elsewhere.
                txtbox_source.Enabled = false;
                txtBox_destination.Enabled = false;
                syslbl_srcAdmin.Enabled = false;
                sysLbl_DestAdmin.Enabled = false;

                userMTI.TileColor = eMetroTileColor.Default;
                adminMTI.TileColor = eMetroTileColor.Default;

                // Assigning null clears the box to empty text; the font and color are reapplied
                // with it so the box returns to its 9.25-point Arial, dark gray look.
                txtbox_source.Text = null;
                txtbox_source.Font = new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Regular);
                txtbox_source.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);

                txtBox_destination.Text = null;
                txtBox_destination.Font = new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Regular);
                txtBox_destination.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);

                btnSrcAdmin.Enabled = false;
                btnDestAdmin.Enabled = false; 
                lbl_addscope.Visible = false;
                lblx_AdminAuthOrder.Visible = false;

                // With both tiles back to the default color and both option flags false, neither
                // admin nor user login is selected after a reset.
                m_adminOption = false;
                m_userOption = false;

                lnkLblSave.Visible = false;
                lbl_progress.Visible = false;

                // Rows are removed from all three grids, while their column definitions stay in
                // place for the next run.
                DGV_DomainUsers.Rows.Clear();
                DGV_SingleUser.Rows.Clear();
                DGV_Export.Rows.Clear();

                // The old presenter keeps whatever handlers were attached to it; only this field
                // now points to a new instance, which needs the same eight subscriptions the
                // constructor made, added below.
                m_objPresenter = null;
                m_objPresenter = new MainFormPresenter();

                m_objPresenter.eveOnUpdateGrid += new MainFormPresenter.OnUpdateUiGrid(m_objPresenter_eveOnUpdateGrid);
                m_objPresenter.eveUpdateCount += new MainFormPresenter.OnupdateCount(m_objPresenter_eveUpdateCount);
                m_objPresenter.eveExportComplete += new MainFormPresenter.OnExportStatus(m_objPresenter_eveExportComplete);
                m_objPresenter.eveMailboxComplete += new MainFormPresenter.OnMailboxComplete(m_objPresenter_eveMailboxComplete);
                m_objPresenter.eveDelegate += new MainFormPresenter.ONGenericDelegate(m_objPresenter_eveDelegate);
                m_objPresenter.eveStopProcess += new MainFormPresenter.ONGenericDelegate(m_objPresenter_eveStopProcess);
                m_objPresenter.eveUpdtGrid += new MainFormPresenter.OnupdateGrid(m_objPresenter_eveUpdtGrid);
                m_objPresenter.eveDriveFull += new MainFormPresenter.ONGenericDelegate(m_objPresenter_eveDriveFull);

            }
            catch (Exception e)
            {
                // A failure at any step stops the remaining resets, leaving the form partly reset;
                // the exception is logged with this class and method name and not rethrown.
                StaticClass.ObjLogger.LogError(ClassName, "ResetToDefault", e);
            }
        }
    }
}
