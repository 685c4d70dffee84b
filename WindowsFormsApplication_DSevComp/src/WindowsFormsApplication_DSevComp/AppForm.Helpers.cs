/*
 * Adds helper predicates that inspect DataGridView rows by fixed column: column 0 holds the first
 * user, columns 1 or 2 a second user, and column 3 a status text. The filter classes each keep one
 * value in a public field, and their methods compare a row against it. That field has to be set
 * before a method is used as a row predicate. The file also declares delegate signatures and a
 * numbered page enum.
 */
#region Using
using System;
using System.IO;
using System.Linq;
using System.Data;
using System.Drawing;
using DevComponents.DotNetBar;
using System.Windows.Forms;
using DevComponents.DotNetBar.Metro;
using System.ComponentModel;
using TORTEZA.MailExaminerCommon;
using Google.Apis.Admin.Directory.directory_v1.Data;
using DG = Google.Apis.Admin.Directory.directory_v1;

#endregion

namespace WindowsFormsApplication_DSevComp
{
    public partial class AppForm : MetroForm
    {

        /// <summary>
        /// True when column 0 or column 1 is null or whitespace only; other columns are ignored.
        /// This is the row-wide form of IsEmptyUserCell.
        /// </summary>
        private static bool HasEmptyUserCell(DataGridViewRow row) => row.Cells.Cast<DataGridViewCell>().Any(cell => (((cell.ColumnIndex == 0) && ((cell.Value == null) || (cell.Value.ToString().Trim() == string.Empty))) || ((cell.ColumnIndex == 1) && ((cell.Value == null) || (cell.Value.ToString().Trim() == string.Empty)))));
        /// <summary>
        /// Calls ToString on both values, so it throws on a null cell; check HasEmptyUserCell
        /// first.
        /// </summary>
        private static bool HasSameSourceAndTarget(DataGridViewRow row) => row.Cells[0].Value.ToString().Trim() == row.Cells[1].Value.ToString().Trim();
        /// <summary>
        /// Usable only when column 0 and column 2 both have text, neither is struck out, column 0
        /// is not Regular, and column 2 is not Regular. For example, both cells bold with text
        /// gives false, while column 2 Regular gives true.
        /// </summary>
        private static bool IsRowUnusable(DataGridViewRow row) => (!(row.Cells[0].Value != null && !(row.Cells[0].Value.ToString().Trim() == string.Empty) && !row.Cells[0].Style.Font.Strikeout && row.Cells[0].Style.Font.Style != FontStyle.Regular && row.Cells[2].Value != null && !(row.Cells[2].Value.ToString().Trim() == string.Empty) && !row.Cells[2].Style.Font.Strikeout)) || row.Cells[2].Style.Font.Style == FontStyle.Regular;
        private static bool IsEmptyUserCell(DataGridViewCell cell) => ((cell.ColumnIndex == 0) && ((cell.Value == null) || (cell.Value.ToString().Trim() == string.Empty))) || ((cell.ColumnIndex == 1) && ((cell.Value == null) || (cell.Value.ToString().Trim() == string.Empty)));
        private static bool IsInProgress(DataGridViewRow row) => row.Cells[3].Value.ToString() == "In-Progress";
        /// <summary>
        /// The first clause reduces to "In-Progress or Paused", and the OR adds "Pending". A null
        /// status gives false, and a non-string value throws on the cast.
        /// </summary>
        private static bool IsActiveOrPending(DataGridViewRow row) => !((string)row.Cells[3].Value != "In-Progress" && (string)row.Cells[3].Value != "Paused") || (string)row.Cells[3].Value == "Pending";
        private static bool IsPaused(DataGridViewRow row) => row.Cells[3].Value.ToString() == "Paused";

        private sealed class EmailRowFilter
        {
            public string f_EmailAddress;

            /// <summary>
            /// The comparison is exact and case-sensitive, and a null cell never matches.
            /// </summary>
            public bool MatchesEmailInKeyColumn(DataGridViewRow dr) => dr.Cells[0].Value != null && dr.Cells[0].Value.ToString() == f_EmailAddress;

            public bool MatchesEmailInSecondColumn(DataGridViewRow dr) => dr.Cells[2].Value != null && dr.Cells[2].Value.ToString() == f_EmailAddress;
        }

        private sealed class ProgressArgsHolder
        {
            public ProgressChangedEventArgs ProgressArgs;

            /// <summary>
            /// Expects UserState to be a string array whose first element is the user; only that
            /// element is trimmed, not the cell. The next method is identical.
            /// </summary>
            public bool MatchesProgressUser(DataGridViewRow dr) => dr.Cells[0].Value.ToString() == ((string[])ProgressArgs.UserState)[0].Trim();

            public bool MatchesProgressUserAlt(DataGridViewRow dr) => dr.Cells[0].Value.ToString() == ((string[])ProgressArgs.UserState)[0].Trim();
        }

        private sealed class DataRowUserFilter
        {
            public string f_UserId;
            public int f_cellIndex;

            /// <summary>
            /// ToLower on both sides makes this case-insensitive; f_cellIndex chooses the DataRow
            /// column.
            /// </summary>
            public bool MatchesUserIdIgnoreCase(DataRow dtrow) => dtrow[f_cellIndex].ToString().ToLower() == f_UserId.ToLower();
        }

        private sealed class GridUserIdFilter
        {
            public string userId;

            /// <summary>
            /// Unlike EmailRowFilter, this has no null check, so a null cell throws.
            /// </summary>
            public bool MatchesUserIdInKeyColumn(DataGridViewRow dr) => dr.Cells[0].Value.ToString() == userId;

            public bool MatchesUserIdInSecondColumn(DataGridViewRow dr) => dr.Cells[1].Value.ToString() == userId;
        }

        private sealed class GridUserFilter
        {
            public string userid;

            public bool MatchesUserIdRow(DataGridViewRow dtrow) => dtrow.Cells[0].Value.ToString() == userid;
        }

        private sealed class MailboxCompletionState
        {
            public ClsMailboxCompletion p_MboxComplete;

            public bool MatchesMailboxUser(DataGridViewRow dtrow) => dtrow.Cells[0].Value.ToString() == p_MboxComplete.UserName;
        }

        private sealed class PrimaryUserFilter
        {
            public string p_Userid;

            public bool MatchesPrimaryUser(DataGridViewRow row) => row.Cells[0].Value.ToString() == p_Userid;
        }

        private delegate void InvokeControl(object p_Obj);
        private delegate void InvokeDelegate(string p_SrcUser, string p_Destuser, int p_Count, int p_ErrorCount, string p_Status);
        private delegate void InvokeGrid(string userid, int columnIndex, string msg);
        private delegate void InvokeMessage();
        private delegate void InvokeUI(ClsMailboxCompletion obj);

        /// <summary>
        /// The explicit values run from 0 to 5, so code that converts to or from int depends on
        /// this order.
        /// </summary>
        private enum SelectedPage
        {
            Home = 0,
            Adduser = 1,
            Settings = 2,
            Start = 3,
            Aboutus = 4,
            Help = 5,
        }

        private delegate void UpdateUICount(string Userid, bool status);
    }
}
