// Stands in for the ERP client's data API: the company (a connection to the company database in
// PostgreSQL), its last error, transactions, and the factory of business objects.
using System;
using System.Collections.Generic;
using Npgsql;

namespace SAPbobsCOM
{
    public class Company
    {
        public string Server { get; set; } = "";
        public string CompanyDB { get; set; } = "";
        public string UserName { get; set; } = "";
        public string Password { get; set; } = "";
        public string DbUserName { get; set; } = "";
        public string DbPassword { get; set; } = "";
        public bool UseTrusted { get; set; }
        public BoDataServerTypes DbServerType { get; set; } = BoDataServerTypes.dst_HANADB;
        public BoXmlExportTypes XmlExportType { get; set; } = BoXmlExportTypes.xet_AllNodes;

        // The client version this stand-in reports (10.0 in the client's numbering).
        public int Version { get { return 1000000; } }

        public int UserSignature { get; private set; }

        public string CompanyName
        {
            get { return Convert.ToString(CALLAZA_m_Scalar("SELECT \"CompnyName\" FROM \"OADM\"")); }
        }

        internal NpgsqlConnection callaza_i_conn;
        internal NpgsqlTransaction callaza_i_tran;
        private int callaza_i_iErrCode;
        private string callaza_i_sErrMsg = "";
        private string callaza_i_sNewKey = "";
        private UserTables callaza_i_clsUserTables;

        /// <summary>
        /// Opens the company database. Server, port, user and password come from the settings
        /// CALLAZA_DB_SERVER (default localhost), CALLAZA_DB_PORT (5432), CALLAZA_DB_USER (callaza)
        /// and CALLAZA_DB_PASSWORD (callaza); the database is CALLAZA_DB_NAME, else CompanyDB, else
        /// callaza. The client user (UserName, default manager) must exist in OUSR. Returns 0 or
        /// an error code.
        /// </summary>
        public int Connect()
        {
            try
            {
                string sDb = Env("CALLAZA_DB_NAME", CompanyDB != "" ? CompanyDB : "callaza");
                var csb = new NpgsqlConnectionStringBuilder();
                csb.Host = Env("CALLAZA_DB_SERVER", "localhost");
                csb.Port = int.Parse(Env("CALLAZA_DB_PORT", "5432"));
                csb.Database = sDb;
                csb.Username = Env("CALLAZA_DB_USER", "callaza");
                csb.Password = Env("CALLAZA_DB_PASSWORD", "callaza");
                csb.Pooling = false;
                callaza_i_conn = new NpgsqlConnection(csb.ConnectionString);
                callaza_i_conn.Open();
                if (Server == "") Server = csb.Host;
                CompanyDB = sDb;
                if (UserName == "") UserName = "manager";
                // Only the user code is checked here, and Password is never compared, unlike the
                // DI API, which refuses a connection when the user's password is wrong.
                object oSign = CALLAZA_m_Scalar("SELECT \"USERID\" FROM \"OUSR\" WHERE \"USER_CODE\" = @p0", UserName);
                if (oSign == null)
                {
                    callaza_i_conn.Close();
                    callaza_i_conn = null;
                    return SetError(-4008, "Unknown user: " + UserName);
                }
                UserSignature = Convert.ToInt32(oSign);
                lock (Recordset.callaza_s_hsKeywords)
                    foreach (var r in CALLAZA_m_Rows("SELECT word FROM pg_get_keywords()")) Recordset.callaza_s_hsKeywords.Add((string)r["word"]);
                return SetError(0, "");
            }
            catch (Exception e)
            {
                callaza_i_conn = null;
                return SetError(-1, e.Message);
            }
        }

        public void Disconnect()
        {
            if (callaza_i_conn != null) callaza_i_conn.Close();
            callaza_i_conn = null;
            callaza_i_tran = null;
        }

        public void GetLastError(out int errCode, out string errMsg)
        {
            errCode = callaza_i_iErrCode;
            errMsg = callaza_i_sErrMsg;
        }

        public string GetLastErrorDescription()
        {
            return callaza_i_sErrMsg;
        }

        public void GetNewObjectCode(out string objectCode)
        {
            objectCode = callaza_i_sNewKey;
        }

        public string GetNewObjectKey()
        {
            return callaza_i_sNewKey;
        }

        public bool InTransaction { get { return callaza_i_tran != null; } }

        public void StartTransaction()
        {
            if (callaza_i_tran != null) throw new InvalidOperationException("A transaction is already open");
            callaza_i_tran = callaza_i_conn.BeginTransaction();
        }

        public void EndTransaction(BoWfTransOpt endType)
        {
            if (callaza_i_tran == null) throw new InvalidOperationException("No transaction is open");
            if (endType == BoWfTransOpt.wf_Commit) callaza_i_tran.Commit(); else callaza_i_tran.Rollback();
            callaza_i_tran = null;
        }

        public object GetBusinessObject(BoObjectTypes Object)
        {
            switch (Object)
            {
                case BoObjectTypes.BoRecordset: return new Recordset(this);
                case BoObjectTypes.BoBridge: return new SBObob(this);
                case BoObjectTypes.oInvoices: return new Documents(this, "OINV", "INV1", "13");
                case BoObjectTypes.oIncomingPayments: return new Payments(this, "ORCT", "RCT", "24");
                case BoObjectTypes.oVendorPayments: return new Payments(this, "OVPM", "VPM", "46");
                case BoObjectTypes.oJournalEntries: return new JournalEntries(this);
                case BoObjectTypes.oBusinessPartners: return new BusinessPartners(this);
                case BoObjectTypes.oBanks: return new Banks(this);
                case BoObjectTypes.oItems: return new Items(this);
                case BoObjectTypes.oAttachments2: return new Attachments2(this);
                case BoObjectTypes.oChooseFromList: return new ChooseFromList(this);
                case BoObjectTypes.oUserTables: return new UserTablesMD(this);
                case BoObjectTypes.oUserFields: return new UserFieldsMD(this);
                case BoObjectTypes.oUserObjectsMD: return new UserObjectsMD(this);
                case BoObjectTypes.oUserKeys: return new UserKeysMD(this);
            }
            // In this stub, object types not listed above throw NotSupportedException, whereas the
            // DI API also creates objects for other business object types.
            throw new NotSupportedException("Business object " + Object);
        }

        /// <summary>Reads a business object back from a file written by its SaveXML.</summary>
        public object GetBusinessObjectFromXML(string FileName, int Index)
        {
            // The Index argument is ignored and the file is always read back as Documents in this
            // stub, unlike the DI API, which returns the object at that index, of the type stored
            // in the file.
            return Documents.CALLAZA_m_FromXml(this, FileName);
        }

        public CompanyService GetCompanyService()
        {
            return new CompanyService(this);
        }

        /// <summary>The companies on this server: this database only (dbName, cmpName, versStr, dbUser).</summary>
        public Recordset GetCompanyList()
        {
            Recordset rs = new Recordset(this);
            rs.DoQuery("SELECT current_database() AS \"dbName\", \"CompnyName\" AS \"cmpName\", '" + Version + "' AS \"versStr\", current_user AS \"dbUser\" FROM \"OADM\"");
            return rs;
        }

        public UserTables UserTables
        {
            get { return callaza_i_clsUserTables ?? (callaza_i_clsUserTables = new UserTables(this)); }
        }

        #region Database access used by the objects of this library

        private static string Env(string sName, string sDefault)
        {
            string s = Environment.GetEnvironmentVariable(sName);
            return string.IsNullOrEmpty(s) ? sDefault : s;
        }

        internal int SetError(int iCode, string sMsg)
        {
            callaza_i_iErrCode = iCode;
            callaza_i_sErrMsg = sMsg;
            return iCode;
        }

        internal void SetNewKey(object oKey)
        {
            callaza_i_sNewKey = Convert.ToString(oKey);
        }

        /// <summary>
        /// Makes a command with the values bound as @p0, @p1 ... Inside a transaction each
        /// statement runs under a savepoint, so that a failed statement leaves the transaction
        /// usable, as the client's database does.
        /// </summary>
        private NpgsqlCommand Command(string sSql, object[] aValues)
        {
            if (callaza_i_conn == null) throw new InvalidOperationException("The company is not connected");
            var cmd = new NpgsqlCommand(sSql, callaza_i_conn, callaza_i_tran);
            // A string goes untyped, so the database reads it as the column's type (a number or
            // date field takes its value as text, as the data API does).
            for (int i = 0; i < aValues.Length; i++)
                cmd.Parameters.Add(aValues[i] is string
                    ? new NpgsqlParameter("p" + i, NpgsqlTypes.NpgsqlDbType.Unknown) { Value = aValues[i] }
                    : new NpgsqlParameter("p" + i, aValues[i] ?? DBNull.Value));
            return cmd;
        }

        // One statement at a time on the connection (the add-ons also query from worker threads).
        private readonly object callaza_i_lock = new object();

        internal T CALLAZA_m_Run<T>(string sSql, object[] aValues, Func<NpgsqlCommand, T> fn)
        {
            lock (callaza_i_lock)
            using (var cmd = Command(sSql, aValues))
            {
                if (callaza_i_tran == null) return fn(cmd);
                using (var sp = new NpgsqlCommand("SAVEPOINT callaza_sp", callaza_i_conn, callaza_i_tran)) sp.ExecuteNonQuery();
                try
                {
                    T result = fn(cmd);
                    using (var sp = new NpgsqlCommand("RELEASE SAVEPOINT callaza_sp", callaza_i_conn, callaza_i_tran)) sp.ExecuteNonQuery();
                    return result;
                }
                catch
                {
                    using (var sp = new NpgsqlCommand("ROLLBACK TO SAVEPOINT callaza_sp", callaza_i_conn, callaza_i_tran)) sp.ExecuteNonQuery();
                    throw;
                }
            }
        }

        internal int CALLAZA_m_Execute(string sSql, params object[] aValues)
        {
            return CALLAZA_m_Run(sSql, aValues, cmd => cmd.ExecuteNonQuery());
        }

        internal object CALLAZA_m_Scalar(string sSql, params object[] aValues)
        {
            return CALLAZA_m_Run(sSql, aValues, cmd =>
            {
                object o = cmd.ExecuteScalar();
                return o == DBNull.Value ? null : o;
            });
        }

        /// <summary>Reads all rows; each row maps column name to value (null for NULL).</summary>
        internal List<Dictionary<string, object>> CALLAZA_m_Rows(string sSql, params object[] aValues)
        {
            return CALLAZA_m_Run(sSql, aValues, cmd =>
            {
                var rows = new List<Dictionary<string, object>>();
                using (var rd = cmd.ExecuteReader())
                {
                    while (rd.Read())
                    {
                        var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                        for (int i = 0; i < rd.FieldCount; i++)
                            row[rd.GetName(i)] = rd.IsDBNull(i) ? null : rd.GetValue(i);
                        rows.Add(row);
                    }
                }
                return rows;
            });
        }

        /// <summary>Inserts a row from the given columns and values.</summary>
        internal void CALLAZA_m_Insert(string sTable, Dictionary<string, object> row)
        {
            var cols = new List<string>();
            var pars = new List<string>();
            var vals = new List<object>();
            foreach (var kv in row)
            {
                cols.Add(Quote(kv.Key));
                pars.Add("@p" + vals.Count);
                vals.Add(kv.Value);
            }
            CALLAZA_m_Execute("INSERT INTO " + Quote(sTable) + " (" + string.Join(", ", cols) + ") VALUES (" + string.Join(", ", pars) + ")", vals.ToArray());
        }

        /// <summary>Updates the row whose key columns have the values in the row.</summary>
        internal void CALLAZA_m_Update(string sTable, Dictionary<string, object> row, params string[] aKeys)
        {
            var sets = new List<string>();
            var where = new List<string>();
            var vals = new List<object>();
            foreach (var kv in row)
            {
                if (Array.IndexOf(aKeys, kv.Key) >= 0) continue;
                sets.Add(Quote(kv.Key) + " = @p" + vals.Count);
                vals.Add(kv.Value);
            }
            foreach (string k in aKeys)
            {
                where.Add(Quote(k) + " = @p" + vals.Count);
                vals.Add(row[k]);
            }
            if (sets.Count == 0) return;
            CALLAZA_m_Execute("UPDATE " + Quote(sTable) + " SET " + string.Join(", ", sets) + " WHERE " + string.Join(" AND ", where), vals.ToArray());
        }

        /// <summary>The next number of an integer key column (MAX + 1).</summary>
        internal int CALLAZA_m_NextKey(string sTable, string sColumn)
        {
            return Convert.ToInt32(CALLAZA_m_Scalar("SELECT COALESCE(MAX(" + Quote(sColumn) + "), 0) + 1 FROM " + Quote(sTable)));
        }

        internal static string Quote(string sName)
        {
            return "\"" + sName.Replace("\"", "\"\"") + "\"";
        }

        #endregion
    }
}
