// Stands in for the ERP client's data API: Recordset runs SQL on the company database and gives
// its rows through Fields.
using System;
using System.Collections.Generic;
using System.Text;
using Npgsql;

// The client's own DB data sources (SAPbouiCOM) read a NULL as empty, not as the data API's 0.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SAPbouiCOM")]

namespace SAPbobsCOM
{
    public class Recordset
    {
        private readonly Company callaza_i_clsCompany;
        private readonly List<string> callaza_i_lsNames = new List<string>();
        private readonly List<Type> callaza_i_lsTypes = new List<Type>();
        private readonly List<object[]> callaza_i_lsRows = new List<object[]>();
        private int callaza_i_iPos;

        internal Recordset(Company company)
        {
            callaza_i_clsCompany = company;
            Fields = new Fields(this);
        }

        public Fields Fields { get; private set; }

        public int RecordCount { get { return callaza_i_lsRows.Count; } }

        public bool EoF { get { return callaza_i_iPos >= callaza_i_lsRows.Count; } }

        public void MoveFirst() { callaza_i_iPos = 0; }

        public void MoveNext() { if (callaza_i_iPos < callaza_i_lsRows.Count) callaza_i_iPos++; }

        /// <summary>
        /// Runs the SQL (several statements separated by ';' are allowed) and keeps the rows of
        /// the last result. Unquoted upper-case names are taken as the client's database does,
        /// i.e. as if they were quoted (see CALLAZA_m_FoldNames). A database error is thrown with
        /// the database's message and also kept as the company's last error.
        /// </summary>
        public void DoQuery(string QueryStr)
        {
            DoQuery(QueryStr, new object[0]);
        }

        /// <summary>Like DoQuery(string), with values bound to @p0, @p1 ... in the SQL.</summary>
        public void DoQuery(string QueryStr, params object[] Values)
        {
            callaza_i_lsNames.Clear();
            callaza_i_lsTypes.Clear();
            callaza_i_lsRows.Clear();
            callaza_i_iPos = 0;
            try
            {
                callaza_i_clsCompany.CALLAZA_m_Run(CALLAZA_m_FoldNames(QueryStr), Values, cmd =>
                {
                    using (NpgsqlDataReader rd = cmd.ExecuteReader())
                    {
                        do
                        {
                            if (rd.FieldCount == 0) continue;
                            callaza_i_lsNames.Clear();
                            callaza_i_lsTypes.Clear();
                            callaza_i_lsRows.Clear();
                            for (int i = 0; i < rd.FieldCount; i++)
                            {
                                callaza_i_lsNames.Add(rd.GetName(i));
                                callaza_i_lsTypes.Add(rd.GetFieldType(i));
                            }
                            while (rd.Read())
                            {
                                object[] row = new object[rd.FieldCount];
                                for (int i = 0; i < rd.FieldCount; i++) row[i] = rd.IsDBNull(i) ? null : rd.GetValue(i);
                                callaza_i_lsRows.Add(row);
                            }
                        } while (rd.NextResult());
                    }
                    return 0;
                });
                callaza_i_clsCompany.SetError(0, "");
            }
            catch (PostgresException e)
            {
                callaza_i_clsCompany.SetError(-1, e.MessageText);
                throw new Exception(e.MessageText, e);
            }
        }

        internal int CALLAZA_m_Count { get { return callaza_i_lsNames.Count; } }

        internal int CALLAZA_m_Index(object oIndex)
        {
            if (oIndex is string)
            {
                int i = callaza_i_lsNames.FindIndex(n => string.Equals(n, (string)oIndex, StringComparison.OrdinalIgnoreCase));
                if (i < 0) throw new ArgumentException("No field " + oIndex);
                return i;
            }
            return Convert.ToInt32(oIndex);
        }

        internal string CALLAZA_m_Name(int i) { return callaza_i_lsNames[i]; }

        internal Type CALLAZA_m_Type(int i) { return callaza_i_lsTypes[i]; }

        /// <summary>
        /// The value of a column in the current row, in the client's kinds: whole numbers as int
        /// (long when too large), decimals as double, NULL as "" / 0 / 1899-12-30 by column type.
        /// </summary>
        internal object CALLAZA_m_Value(int i)
        {
            if (EoF) return Field.CALLAZA_m_Empty(callaza_i_lsTypes[i]);
            return Field.CALLAZA_m_Client(callaza_i_lsRows[callaza_i_iPos][i], callaza_i_lsTypes[i]);
        }

        /// <summary>Whether a column of the current row is NULL in the database.</summary>
        internal bool CALLAZA_m_IsNull(int i) { return !EoF && callaza_i_lsRows[callaza_i_iPos][i] == null; }

        #region Name folding

        // Words that stay as written: the database's keywords (pg_get_keywords, read when a
        // company connects) and the client's type names that it does not know.
        internal static HashSet<string> callaza_s_hsKeywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "DATE", "NVARCHAR", "NCLOB", "TINYINT", "SECONDDATE"
        };

        // After these words a name followed by "(" is a table with its column list, not a function.
        private static readonly HashSet<string> callaza_s_hsTableWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "INTO", "TABLE", "ON", "UPDATE", "FROM", "JOIN", "VIEW"
        };

        /// <summary>
        /// The client's database takes an unquoted name in upper case, PostgreSQL in lower case.
        /// So that the code's SQL runs as written, a bare name written all in upper case (such as
        /// OCRB, IBAN, U_CALLAZA_VAL, DUMMY) is quoted; keywords, function calls, typed literals
        /// (N'..', DATE '..'), names with lower-case letters, strings, quoted names, comments,
        /// $$ bodies, ::casts and @/: parameters stay as they are.
        /// </summary>
        internal static string CALLAZA_m_FoldNames(string sSql)
        {
            var sb = new StringBuilder(sSql.Length + 16);
            string sLastWord = "";
            int i = 0, n = sSql.Length;
            while (i < n)
            {
                char c = sSql[i];
                int start = i;
                if (c == '\'' || c == '"')
                {
                    i++;
                    while (i < n) { if (sSql[i] == c) { if (i + 1 < n && sSql[i + 1] == c) i += 2; else { i++; break; } } else i++; }
                    sb.Append(sSql, start, i - start);
                    if (c == '"') sLastWord = "\"";
                }
                else if (c == '-' && i + 1 < n && sSql[i + 1] == '-')
                {
                    while (i < n && sSql[i] != '\n') i++;
                    sb.Append(sSql, start, i - start);
                }
                else if (c == '/' && i + 1 < n && sSql[i + 1] == '*')
                {
                    int e = sSql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = e < 0 ? n : e + 2;
                    sb.Append(sSql, start, i - start);
                }
                else if (c == '$' && i + 1 < n && sSql[i + 1] == '$')
                {
                    int e = sSql.IndexOf("$$", i + 2, StringComparison.Ordinal);
                    i = e < 0 ? n : e + 2;
                    sb.Append(sSql, start, i - start);
                }
                else if ((c == '@' || (c == ':' && i + 1 < n && sSql[i + 1] != ':' && (i == 0 || sSql[i - 1] != ':'))) && i + 1 < n && IsNameChar(sSql[i + 1]))
                {
                    i++;
                    while (i < n && IsNameChar(sSql[i])) i++;
                    sb.Append(sSql, start, i - start);
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < n && IsNameChar(sSql[i])) i++;
                    string sWord = sSql.Substring(start, i - start);
                    int j = i;
                    while (j < n && char.IsWhiteSpace(sSql[j])) j++;
                    bool bCall = j < n && sSql[j] == '(' && !callaza_s_hsTableWords.Contains(sLastWord);
                    bool bPrefix = j < n && sSql[j] == '\'';
                    bool bCast = start >= 2 && sSql[start - 1] == ':' && sSql[start - 2] == ':';
                    if (sWord.ToUpperInvariant() == sWord && sWord.ToLowerInvariant() != sWord
                        && !callaza_s_hsKeywords.Contains(sWord) && !bCall && !bPrefix && !bCast)
                        sb.Append('"').Append(sWord).Append('"');
                    else
                        sb.Append(sWord);
                    sLastWord = sWord;
                }
                else if (char.IsDigit(c))
                {
                    while (i < n && IsNameChar(sSql[i])) i++;
                    sb.Append(sSql, start, i - start);
                }
                else
                {
                    sb.Append(c);
                    i++;
                }
            }
            return sb.ToString();
        }

        private static bool IsNameChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#';
        }

        #endregion
    }

    public class Fields
    {
        private readonly Recordset callaza_i_rs;
        private readonly Dictionary<string, object> callaza_i_row;

        internal Fields(Recordset rs) { callaza_i_rs = rs; }

        // The user fields of a business object's row.
        internal Fields(Dictionary<string, object> row) { callaza_i_row = row; }

        public int Count
        {
            get { return callaza_i_rs != null ? callaza_i_rs.CALLAZA_m_Count : callaza_i_row.Count; }
        }

        public Field Item(object Index)
        {
            if (callaza_i_rs != null)
            {
                int i = callaza_i_rs.CALLAZA_m_Index(Index);
                return new Field(callaza_i_rs.CALLAZA_m_Name(i), () => callaza_i_rs.CALLAZA_m_Value(i), null, callaza_i_rs.CALLAZA_m_Type(i));
            }
            string sName = Index as string;
            if (sName == null) throw new ArgumentException("User fields are taken by name");
            var row = callaza_i_row;
            return new Field(sName, () => row.ContainsKey(sName) ? row[sName] : null, v => row[sName] = v, typeof(string));
        }
    }

    public class Field
    {
        private readonly Func<object> callaza_i_get;
        private readonly Action<object> callaza_i_set;
        private readonly Type callaza_i_type;

        internal Field(string sName, Func<object> get, Action<object> set, Type type)
        {
            Name = sName;
            callaza_i_get = get;
            callaza_i_set = set;
            callaza_i_type = type;
        }

        public string Name { get; private set; }

        public object Value
        {
            get { return callaza_i_get(); }
            set
            {
                if (callaza_i_set == null) throw new InvalidOperationException("The field is read-only");
                callaza_i_set(value);
            }
        }

        public BoFieldTypes Type
        {
            get
            {
                if (callaza_i_type == typeof(DateTime)) return BoFieldTypes.db_Date;
                if (callaza_i_type == typeof(short) || callaza_i_type == typeof(int) || callaza_i_type == typeof(long)) return BoFieldTypes.db_Numeric;
                if (callaza_i_type == typeof(decimal) || callaza_i_type == typeof(double) || callaza_i_type == typeof(float)) return BoFieldTypes.db_Float;
                return BoFieldTypes.db_Alpha;
            }
        }

        internal static object CALLAZA_m_Empty(Type type)
        {
            if (type == typeof(DateTime)) return new DateTime(1899, 12, 30);
            if (type == typeof(short) || type == typeof(int) || type == typeof(long)) return 0;
            if (type == typeof(decimal) || type == typeof(double) || type == typeof(float)) return 0.0;
            return "";
        }

        internal static object CALLAZA_m_Client(object o, Type type)
        {
            if (o == null) return CALLAZA_m_Empty(type);
            if (o is short) return (int)(short)o;
            if (o is long) return ((long)o >= int.MinValue && (long)o <= int.MaxValue) ? (int)(long)o : o;
            if (o is decimal) return (double)(decimal)o;
            if (o is float) return (double)(float)o;
            if (o is char) return o.ToString();
            return o;
        }
    }
}
