using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ValbeRia;
using WindowsFormsApplication_DSevComp;
using Xunit;

namespace GDriveMigration.Tests
{
    /// <summary>
    /// The program's main form, driven through its own handlers (private, so reached by
    /// reflection) as a click or the presenter calls them; its alerts are modal, so each case
    /// keeps to input that shows none.
    /// </summary>
    public class FormTests
    {
        private static AppForm NewForm()
        {
            AppForm l_Form = new AppForm("DEMO", null);
            // Invoke needs a window handle, as the running program has.
            Assert.NotEqual(IntPtr.Zero, l_Form.Handle);
            return l_Form;
        }

        private static object Field(AppForm p_Form, string p_Name)
        {
            return typeof(AppForm).GetField(p_Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p_Form);
        }

        private static object Call(AppForm p_Form, string p_Name, params object[] p_Args)
        {
            return typeof(AppForm).GetMethod(p_Name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).Invoke(p_Form, p_Args);
        }

        [Fact]
        public void AddUsers_ASourceSignsInBesideARowWithAnEmptySource()
        {
            string l_Source = StandIn.NewAccount("fsrc");
            string l_Tokens = Application.StartupPath + "\\SRC\\" + l_Source;
            try
            {
                using (AppForm l_Form = NewForm())
                {
                    Call(l_Form, "userMTI_Click", null, EventArgs.Empty);
                    Call(l_Form, "btnAddUser_Click", null, EventArgs.Empty);
                    Call(l_Form, "btnAddUser_Click", null, EventArgs.Empty);
                    DataGridViewRow l_Row = l_Form.DGV_SingleUser.Rows[0];

                    // The second row's source is still empty when the first row's source signs in.
                    l_Row.Cells[0].Value = l_Source;
                    l_Form.DGV_SingleUser.CurrentCell = l_Row.Cells[1];
                    Call(l_Form, "DGV_SingleUser_CellContentClick", l_Form.DGV_SingleUser, new DataGridViewCellEventArgs(1, 0));
                    for (int i = 0; i < 300 && (l_Row.Cells[0].Style.Font == null || !l_Row.Cells[0].Style.Font.Underline); i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(100);
                    }
                    Assert.True(l_Row.Cells[0].Style.Font.Underline);
                    Assert.NotNull(((MainFormPresenter)Field(l_Form, "m_objPresenter")).m_UserDataTable.Rows.Find(l_Source));
                }
            }
            finally
            {
                if (Directory.Exists(l_Tokens))
                    Directory.Delete(l_Tokens, true);
            }
        }

        [Fact]
        public void CsvImport_AddsAPairBesideARowWithAnEmptySource()
        {
            try
            {
                using (AppForm l_Form = NewForm())
                {
                    foreach (bool l_Admin in new[] { false, true })
                    {
                        Call(l_Form, l_Admin ? "adminMTI_Click" : "userMTI_Click", null, EventArgs.Empty);
                        DataGridView l_Grid = l_Admin ? l_Form.DGV_DomainUsers : l_Form.DGV_SingleUser;
                        Call(l_Form, "btnAddUser_Click", null, EventArgs.Empty);
                        // What the import worker reports for a line "a@csv.test,b@csv.test".
                        Call(l_Form, "csvBGworker_ProgressChanged", null, new ProgressChangedEventArgs(0, new[] { "a@csv.test", "b@csv.test" }));
                        Assert.Equal(2, l_Grid.Rows.Count);
                        Assert.Equal("a@csv.test", l_Grid.Rows[1].Cells[0].Value);
                    }
                }
            }
            finally
            {
                StaticClass.AdminLogin = false;
            }
        }

        [Fact]
        public void PauseResumeAndStop_ExportGridAndButtons()
        {
            try
            {
                using (AppForm l_Form = NewForm())
                {
                    Label l_Status = (Label)Field(l_Form, "lblStatus");
                    Button l_Stop = (Button)Field(l_Form, "stopBTN");
                    l_Form.DGV_Export.Rows.Add("a@export.test", "b@export.test", 3, "Completed");
                    l_Form.DGV_Export.Rows.Add("c@export.test", "d@export.test", 0, "Pending");

                    // A pause that lands between two users finds no row in progress.
                    StaticClass.IsStop = false;
                    StaticClass.IsPause = true;
                    Call(l_Form, "StopProcessUI");
                    Assert.Equal("Migration is paused", l_Status.Text);
                    Assert.False((bool)Field(l_Form, "m_Invoked"));

                    // Resume from there (the stop flag, already set, keeps the resumed run of this
                    // form's empty presenter from reading anything), then the stop button is
                    // pressed and the completion event arrives.
                    StaticClass.IsStop = true;
                    Call(l_Form, "pauseBTN_Click", null, EventArgs.Empty);
                    Assert.Equal("Resuming migration process. Please wait...", l_Status.Text);
                    l_Stop.Enabled = false;
                    Call(l_Form, "m_objPresenter_eveExportComplete");
                    Assert.True(l_Stop.Enabled);
                    Assert.True((bool)Field(l_Form, "m_IsHomeScreen"));

                    // A status built at run time, not an interned literal.
                    l_Form.DGV_Export.Rows[1].Cells[3].Value = new string("In-Progress".ToCharArray());
                    Assert.True((bool)Call(null, "IsActiveOrPending", l_Form.DGV_Export.Rows[1]));
                }
            }
            finally
            {
                // The resumed worker ends at once on the stop flag; it has that long before the
                // flags are cleared.
                Thread.Sleep(1000);
                StaticClass.IsStop = StaticClass.IsPause = StaticClass.IsResume = false;
            }
        }
    }
}
