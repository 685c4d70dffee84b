// Stand-in for the query language of Google's Drive v2 files.list (the q parameter): the terms the
// program uses, joined by "and" in any case:
//   mimeType = '…'   title = '…'   trashed = true|false   modifiedDate >= '…' (<, <=, >, >=, =, !=)
//   '<id>' in parents   '<me or address>' in owners   sharedWithMe
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GoogleServer
{
    internal class DriveQuery
    {
        private class Token
        {
            internal string Text;
            internal bool Quoted;
        }

        private readonly List<Func<JObject, string, bool>> m_Terms = new List<Func<JObject, string, bool>>();
        private readonly DriveStore m_Store;

        internal DriveQuery(DriveStore p_Store, string p_Query)
        {
            m_Store = p_Store;
            List<Token> l_Tokens = Tokenize(p_Query ?? "");
            int l_Index = 0;
            while (l_Index < l_Tokens.Count)
            {
                m_Terms.Add(ParseTerm(l_Tokens, ref l_Index));
                if (l_Index < l_Tokens.Count)
                {
                    if (l_Tokens[l_Index].Quoted || !l_Tokens[l_Index].Text.Equals("and", StringComparison.OrdinalIgnoreCase))
                        throw Invalid(p_Query);
                    l_Index++;
                    if (l_Index == l_Tokens.Count)
                        throw Invalid(p_Query);
                }
            }
        }

        /// <summary>Whether the file matches every term for the caller.</summary>
        internal bool Matches(JObject p_File, string p_Caller)
        {
            foreach (Func<JObject, string, bool> l_Term in m_Terms)
                if (!l_Term(p_File, p_Caller))
                    return false;
            return true;
        }

        private Func<JObject, string, bool> ParseTerm(List<Token> p_Tokens, ref int p_Index)
        {
            Token l_First = p_Tokens[p_Index++];
            if (!l_First.Quoted && l_First.Text.Equals("sharedWithMe", StringComparison.OrdinalIgnoreCase))
            {
                return (f, caller) => !m_Store.Owner(f).Equals(caller, StringComparison.OrdinalIgnoreCase) && m_Store.CanRead(f, caller);
            }
            if (p_Index >= p_Tokens.Count)
                throw Invalid(l_First.Text);
            if (l_First.Quoted)
            {
                if (!p_Tokens[p_Index].Text.Equals("in", StringComparison.OrdinalIgnoreCase) || p_Index + 1 >= p_Tokens.Count)
                    throw Invalid(l_First.Text);
                string l_Value = l_First.Text;
                string l_Field = p_Tokens[p_Index + 1].Text;
                p_Index += 2;
                if (l_Field.Equals("parents", StringComparison.OrdinalIgnoreCase))
                    return (f, caller) => m_Store.ParentIds(f).Contains(l_Value == "root" ? DriveStore.RootId(caller) : l_Value);
                if (l_Field.Equals("owners", StringComparison.OrdinalIgnoreCase))
                    return (f, caller) => m_Store.Owner(f).Equals(l_Value == "me" ? caller : l_Value, StringComparison.OrdinalIgnoreCase);
                throw Invalid(l_Field);
            }
            string l_Name = l_First.Text;
            if (p_Index + 1 >= p_Tokens.Count)
                throw Invalid(l_Name);
            string l_Operator = p_Tokens[p_Index].Text;
            Token l_Operand = p_Tokens[p_Index + 1];
            p_Index += 2;
            switch (l_Name)
            {
                case "mimeType":
                case "title":
                    if (l_Operator != "=" && l_Operator != "!=")
                        throw Invalid(l_Operator);
                    return (f, caller) => ((string)f[l_Name] == l_Operand.Text) == (l_Operator == "=");
                case "trashed":
                    bool l_Trashed;
                    if ((l_Operator != "=" && l_Operator != "!=") || !bool.TryParse(l_Operand.Text, out l_Trashed))
                        throw Invalid(l_Operand.Text);
                    return (f, caller) => (DriveStore.IsTrashed(f) == l_Trashed) == (l_Operator == "=");
                case "modifiedDate":
                    DateTime l_Date;
                    if (!DateTime.TryParse(l_Operand.Text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out l_Date))
                        throw Invalid(l_Operand.Text);
                    return (f, caller) => Compare(DriveStore.ParseDate((string)f["modifiedDate"]).CompareTo(l_Date), l_Operator);
            }
            throw Invalid(l_Name);
        }

        private static bool Compare(int p_Order, string p_Operator)
        {
            switch (p_Operator)
            {
                case "=": return p_Order == 0;
                case "!=": return p_Order != 0;
                case "<": return p_Order < 0;
                case "<=": return p_Order <= 0;
                case ">": return p_Order > 0;
                case ">=": return p_Order >= 0;
            }
            throw Invalid(p_Operator);
        }

        private static List<Token> Tokenize(string p_Query)
        {
            List<Token> l_Tokens = new List<Token>();
            int i = 0;
            while (i < p_Query.Length)
            {
                char c = p_Query[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '\'')
                {
                    StringBuilder l_Text = new StringBuilder();
                    i++;
                    while (i < p_Query.Length && p_Query[i] != '\'')
                    {
                        if (p_Query[i] == '\\' && i + 1 < p_Query.Length)
                            i++;
                        l_Text.Append(p_Query[i++]);
                    }
                    if (i >= p_Query.Length)
                        throw Invalid(p_Query);
                    i++;
                    l_Tokens.Add(new Token { Text = l_Text.ToString(), Quoted = true });
                }
                else if ("=<>!".IndexOf(c) >= 0)
                {
                    string l_Operator = (i + 1 < p_Query.Length && p_Query[i + 1] == '=') ? p_Query.Substring(i, 2) : c.ToString();
                    i += l_Operator.Length;
                    l_Tokens.Add(new Token { Text = l_Operator });
                }
                else
                {
                    int l_Start = i;
                    while (i < p_Query.Length && !char.IsWhiteSpace(p_Query[i]) && "'=<>!".IndexOf(p_Query[i]) < 0)
                        i++;
                    l_Tokens.Add(new Token { Text = p_Query.Substring(l_Start, i - l_Start) });
                }
            }
            return l_Tokens;
        }

        private static ApiError Invalid(string p_Near)
        {
            return new ApiError(400, "invalid", "Invalid query near: " + p_Near);
        }
    }
}
