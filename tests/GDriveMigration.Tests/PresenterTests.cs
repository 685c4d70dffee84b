using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ValbeRia;
using Xunit;

namespace GDriveMigration.Tests
{
    /// <summary>
    /// The sign-in steps of the program's presenter, called as the form calls them, against accounts
    /// of the stand-in server. The presenter keeps its token folders under Application.StartupPath
    /// (the test runner's folder here); each test removes the folders it made.
    /// </summary>
    public class PresenterTests : IDisposable
    {
        private readonly List<string> m_TokenFolders = new List<string>();

        /// <summary>The token folder the presenter uses for a user, as it builds the path.</summary>
        private string TokenFolder(string p_Kind, string p_User)
        {
            // The path is joined with backslashes exactly as the presenter joins it, so tests can
            // compare it as a plain string. Every path asked for is recorded so that Dispose
            // removes it, even when the sign-in fails.
            string l_Path = Application.StartupPath + "\\" + p_Kind + "\\" + p_User;
            m_TokenFolders.Add(l_Path);
            return l_Path;
        }

        public void Dispose()
        {
            // A path may be recorded more than once. The Directory.Exists check skips one whose
            // folder is already gone.
            foreach (string l_Path in m_TokenFolders)
            {
                if (Directory.Exists(l_Path))
                    Directory.Delete(l_Path, true);
                // The SRC, DST, SRCAD or DSTAD folder goes too once it is empty.
                string l_Kind = l_Path.Substring(0, l_Path.LastIndexOf('\\'));
                // The kind folder is removed only when no other user's folder or file is left in
                // it. A non-empty one stays.
                if (Directory.Exists(l_Kind) && Directory.GetFileSystemEntries(l_Kind).Length == 0)
                    Directory.Delete(l_Kind);
            }
        }

        [Fact]
        public void IsValidEmail_AcceptsOnlyAPlainAddress()
        {
            MainFormPresenter l_Presenter = new MainFormPresenter();
            Assert.True(l_Presenter.IsValidEmail("alice@source.test"));
            Assert.False(l_Presenter.IsValidEmail("not-an-email"));
            // The display-name form with angle brackets is refused, even though it holds a valid
            // address.
            Assert.False(l_Presenter.IsValidEmail("Alice <alice@source.test>"));
            Assert.False(l_Presenter.IsValidEmail(""));
        }

        [Fact]
        public void SingleUserSignIn_FillsTheUserTableSourceThenDestination_AndFailsForAnUnknownAccount()
        {
            MainFormPresenter l_Presenter = new MainFormPresenter();
            string l_Source = StandIn.NewAccount("psrc");
            string l_Destination = StandIn.NewAccount("pdst");
            string l_SourceTokens = TokenFolder("SRC", l_Source);
            string l_DestinationTokens = TokenFolder("DST", l_Destination);
            // This flag is passed by ref. The destination sign-in leaves it true.
            bool l_SameUser = true;

            Assert.True(l_Presenter.AuthenticateUser(l_Source, null, true, ref l_SameUser));
            DataRow l_Row = l_Presenter.m_UserDataTable.Rows.Find(l_Source);
            Assert.Equal(l_SourceTokens, (string)l_Row["SrcTokenPath"]);
            // The token file name is the Google.Apis FileDataStore form: the TokenResponse type's
            // full name, "-", then the user as the key.
            Assert.True(File.Exists(l_SourceTokens + "\\Google.Apis.Auth.OAuth2.Responses.TokenResponse-" + l_Source));
            // The row exists after the source sign-in, but the destination columns stay null until
            // the second step.
            Assert.True(l_Row.IsNull("DestUserID"));

            // The source user is passed so that the destination sign-in fills that same row rather
            // than adding one.
            Assert.True(l_Presenter.AuthenticateUser(l_Destination, l_Source, false, ref l_SameUser));
            Assert.True(l_SameUser);
            Assert.Equal(l_Destination, (string)l_Row["DestUserID"]);
            Assert.Equal(l_DestinationTokens, (string)l_Row["DestTokenPath"]);
            Assert.False((bool)l_Row["MailboxComplete"]);

            string l_Unknown = "nobody-" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@standin.test";
            // The folder is recorded so that anything a failed sign-in leaves under SRC is removed
            // in Dispose.
            TokenFolder("SRC", l_Unknown);
            Assert.False(l_Presenter.AuthenticateUser(l_Unknown, null, true, ref l_SameUser));
            Assert.Null(l_Presenter.m_UserDataTable.Rows.Find(l_Unknown));
            // The failed sign-in adds no row. Only the row for the source user is left.
            Assert.Equal(1, l_Presenter.m_UserDataTable.Rows.Count);
        }

        [Fact]
        public void AdminSignIn_ChecksTheAccountAndDelegation()
        {
            MainFormPresenter l_Presenter = new MainFormPresenter();
            string l_SourceAdmin = StandIn.NewAccount("padmin");
            string l_DestinationAdmin = StandIn.NewAccount("pdstadmin");
            string l_Unknown = "nobody-" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@standin.test";
            TokenFolder("SRCAD", l_Unknown);
            bool l_SameUser = false;
            bool l_Scopes = false;

            Assert.True(l_Presenter.AuthenticateAdminUser(l_SourceAdmin, true, ref l_SameUser, ref l_Scopes));
            Assert.True(l_SameUser);
            Assert.True(l_Scopes);
            Assert.Equal(l_SourceAdmin, l_Presenter.m_SourceAdminID);
            // The expected token path is built the same way as for a single user, under the SRCAD
            // kind folder.
            Assert.Equal(TokenFolder("SRCAD", l_SourceAdmin), l_Presenter.m_srcAdminTokenPath);

            // A service-account key that cannot be read fails the delegation probe only: the
            // sign-in still counts, with the scopes flag off.
            string l_Key = StaticClass.P12KeyString;
            // These three bytes are not a readable key. The old value is put back in finally so
            // that other tests still get the real key.
            StaticClass.P12KeyString = Convert.ToBase64String(new byte[] { 1, 2, 3 });
            try
            {
                Assert.True(l_Presenter.AuthenticateAdminUser(l_DestinationAdmin, false, ref l_SameUser, ref l_Scopes));
            }
            finally
            {
                StaticClass.P12KeyString = l_Key;
            }
            Assert.True(l_SameUser);
            Assert.False(l_Scopes);
            Assert.Equal(TokenFolder("DSTAD", l_DestinationAdmin), l_Presenter.m_destAdminTokenPath);

            // A failed sign-in reports both flags on, so only the sign-in failure is shown.
            l_SameUser = l_Scopes = false;
            Assert.False(l_Presenter.AuthenticateAdminUser(l_Unknown, true, ref l_SameUser, ref l_Scopes));
            Assert.True(l_SameUser);
            Assert.True(l_Scopes);
        }

        [Fact]
        public void DirectoryCheck_FindsAKnownUserThroughTheAdminsToken_AndNotAnUnknownOne()
        {
            MainFormPresenter l_Presenter = new MainFormPresenter();
            string l_SourceAdmin = StandIn.NewAccount("padmin");
            string l_DestinationAdmin = StandIn.NewAccount("pdstadmin");
            string l_User = StandIn.NewAccount("puser");
            string l_Target = StandIn.NewAccount("ptarget");
            bool l_SameUser = false;
            bool l_Scopes = false;
            TokenFolder("SRCAD", l_SourceAdmin);
            TokenFolder("DSTAD", l_DestinationAdmin);
            // Both admins sign in first, because this overload of AuthenticateUser looks users up
            // through the admins' tokens. The bool picks source or destination.
            Assert.True(l_Presenter.AuthenticateAdminUser(l_SourceAdmin, true, ref l_SameUser, ref l_Scopes));
            Assert.True(l_Presenter.AuthenticateAdminUser(l_DestinationAdmin, false, ref l_SameUser, ref l_Scopes));
            bool l_Exists = false;

            Assert.True(l_Presenter.AuthenticateUser(ref l_Exists, true, l_User, null));
            Assert.True(l_Exists);
            Assert.True(l_Presenter.AuthenticateUser(ref l_Exists, false, l_Target, null));
            Assert.True(l_Exists);
            // An unknown user makes the call return false and sets the exists flag false.
            Assert.False(l_Presenter.AuthenticateUser(ref l_Exists, true, "nobody-" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@standin.test", null));
            Assert.False(l_Exists);
        }
    }
}
