// Stands in for the ERP client's data API: the metadata objects. They create user tables
// ("@NAME"), user fields ("U_NAME" columns), keys (indexes) and user-defined objects in the
// company database and record them in the client's metadata tables (OUTB, CUFD / UFD1,
// OUKD / UKD1, OUDO / UDO1 / UDO2). Also the user tables' rows (UserTables / UserTable).
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbobsCOM
{
    public class UserTablesMD
    {
        private readonly Company callaza_i_clsCompany;

        internal UserTablesMD(Company company) { callaza_i_clsCompany = company; }

        // Without the leading "@".
        public string TableName { get; set; } = "";
        public string TableDescription { get; set; } = "";
        public BoUTBTableType TableType { get; set; } = BoUTBTableType.bott_NoObject;

        public bool GetByKey(string TableName)
        {
            var rows = callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM \"OUTB\" WHERE \"TableName\" = @p0", TableName);
            if (rows.Count == 0) return false;
            this.TableName = TableName;
            TableDescription = CALLAZA_BO.Get<string>(rows[0], "Descr");
            TableType = (BoUTBTableType)CALLAZA_BO.Get<int>(rows[0], "ObjectType");
            return true;
        }

        /// <summary>Creates the table "@NAME" with the columns of its kind and records it in OUTB.</summary>
        public int Add()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                if (TableName == "" || TableName.Length > 19) throw new Exception("Invalid table name '" + TableName + "'");
                if (callaza_i_clsCompany.CALLAZA_m_Scalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = @p0", TableName) != null)
                    throw new Exception("Table @" + TableName + " already exists");
                callaza_i_clsCompany.CALLAZA_m_Execute("CREATE TABLE " + Company.Quote("@" + TableName) + " (" + Columns(TableType) + ")");
                callaza_i_clsCompany.CALLAZA_m_Execute("INSERT INTO \"OUTB\" (\"TableName\", \"Descr\", \"ObjectType\") VALUES (@p0, @p1, @p2)", TableName, TableDescription, (int)TableType);
                callaza_i_clsCompany.SetNewKey(TableName);
            });
        }

        private static string Columns(BoUTBTableType type)
        {
            const string sObject = "\"Object\" varchar(20), \"LogInst\" integer";
            const string sStamp = "\"UserSign\" integer, \"Transfered\" char(1) DEFAULT 'N', \"CreateDate\" timestamp, \"CreateTime\" integer, \"UpdateDate\" timestamp, \"UpdateTime\" integer, \"DataSource\" char(1)";
            switch (type)
            {
                case BoUTBTableType.bott_MasterData:
                    return "\"Code\" varchar(50) PRIMARY KEY, \"Name\" varchar(100), \"DocEntry\" integer, \"Canceled\" char(1) DEFAULT 'N', " + sObject + ", " + sStamp;
                case BoUTBTableType.bott_MasterDataLines:
                    return "\"Code\" varchar(50), \"LineId\" integer, " + sObject + ", PRIMARY KEY (\"Code\", \"LineId\")";
                case BoUTBTableType.bott_Document:
                    return "\"DocEntry\" integer PRIMARY KEY, \"DocNum\" integer, \"Period\" integer, \"Instance\" integer, \"Series\" integer, \"Handwrtten\" char(1) DEFAULT 'N', \"Canceled\" char(1) DEFAULT 'N', "
                        + sObject + ", " + sStamp + ", \"Status\" char(1) DEFAULT 'O', \"RequestStatus\" char(1), \"Creator\" varchar(8), \"Remark\" text";
                case BoUTBTableType.bott_DocumentLines:
                    return "\"DocEntry\" integer, \"LineId\" integer, \"VisOrder\" integer, " + sObject + ", PRIMARY KEY (\"DocEntry\", \"LineId\")";
                default:
                    return "\"Code\" varchar(50) PRIMARY KEY, \"Name\" varchar(100)";
            }
        }

        public int Update()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
                callaza_i_clsCompany.CALLAZA_m_Execute("UPDATE \"OUTB\" SET \"Descr\" = @p1 WHERE \"TableName\" = @p0", TableName, TableDescription));
        }

        /// <summary>Drops the table and its records in OUTB and CUFD / UFD1.</summary>
        public int Remove()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                callaza_i_clsCompany.CALLAZA_m_Execute("DROP TABLE " + Company.Quote("@" + TableName));
                callaza_i_clsCompany.CALLAZA_m_Execute("DELETE FROM \"OUTB\" WHERE \"TableName\" = @p0", TableName);
                callaza_i_clsCompany.CALLAZA_m_Execute("DELETE FROM \"CUFD\" WHERE \"TableID\" = @p0", "@" + TableName);
                callaza_i_clsCompany.CALLAZA_m_Execute("DELETE FROM \"UFD1\" WHERE \"TableID\" = @p0", "@" + TableName);
            });
        }
    }

    public class ValidValuesMD : CALLAZA_Lines
    {
        public string Value { get { return Get<string>("FldValue"); } set { Set("FldValue", value); } }
        public string Description { get { return Get<string>("Descr"); } set { Set("Descr", value); } }
    }

    public class UserFieldsMD
    {
        private readonly Company callaza_i_clsCompany;

        internal UserFieldsMD(Company company)
        {
            callaza_i_clsCompany = company;
            ValidValues = new ValidValuesMD();
        }

        // "@NAME" for a user table, or the client's table (e.g. OCRB).
        public string TableName { get; set; } = "";
        // Without the leading "U_".
        public string Name { get; set; } = "";
        public string Description { get; set; } = "";
        public BoFieldTypes Type { get; set; } = BoFieldTypes.db_Alpha;
        public BoFldSubTypes SubType { get; set; } = BoFldSubTypes.st_None;
        public int EditSize { get; set; } = 10;
        public string DefaultValue { get; set; } = "";
        public BoYesNoEnum Mandatory { get; set; } = BoYesNoEnum.tNO;
        public string LinkedTable { get; set; } = "";
        public int FieldID { get; private set; } = -1;
        public ValidValuesMD ValidValues { get; private set; }

        public bool GetByKey(string TableName, int FieldID)
        {
            var rows = callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM \"CUFD\" WHERE \"TableID\" = @p0 AND \"FieldID\" = @p1", TableName, FieldID);
            if (rows.Count == 0) return false;
            var r = rows[0];
            this.TableName = TableName;
            this.FieldID = FieldID;
            Name = CALLAZA_BO.Get<string>(r, "AliasID");
            Description = CALLAZA_BO.Get<string>(r, "Descr");
            Type = (BoFieldTypes)"AMNDB".IndexOf(CALLAZA_BO.Get<string>(r, "TypeID"));
            string sEdit = CALLAZA_BO.Get<string>(r, "EditType").Trim();
            SubType = sEdit == "" ? BoFldSubTypes.st_None : (BoFldSubTypes)sEdit[0];
            EditSize = CALLAZA_BO.Get<int>(r, "EditSize");
            DefaultValue = CALLAZA_BO.Get<string>(r, "Dflt");
            Mandatory = CALLAZA_BO.YesNo(r, "NotNull");
            LinkedTable = CALLAZA_BO.Get<string>(r, "RTable");
            ValidValues.CALLAZA_m_Load(callaza_i_clsCompany.CALLAZA_m_Rows("SELECT \"FldValue\", \"Descr\" FROM \"UFD1\" WHERE \"TableID\" = @p0 AND \"FieldID\" = @p1 ORDER BY \"IndexID\"", TableName, FieldID));
            return true;
        }

        private string SqlType()
        {
            switch (Type)
            {
                case BoFieldTypes.db_Memo: return "text";
                case BoFieldTypes.db_Numeric: return "integer";
                case BoFieldTypes.db_Date: return "timestamp";
                case BoFieldTypes.db_Float: return "numeric(19,6)";
                default: return "varchar(" + Math.Max(EditSize, 1) + ")";
            }
        }

        private string SqlDefault()
        {
            if (DefaultValue == "") return "";
            return " DEFAULT '" + DefaultValue.Replace("'", "''") + "'";
        }

        /// <summary>Adds the column "U_NAME" to the table and records it in CUFD (and its valid values in UFD1).</summary>
        public int Add()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                if (Name == "" || Name.Length > 18) throw new Exception("Invalid field name '" + Name + "'");
                if (callaza_i_clsCompany.CALLAZA_m_Scalar("SELECT 1 FROM \"CUFD\" WHERE \"TableID\" = @p0 AND \"AliasID\" = @p1", TableName, Name) != null)
                    throw new Exception("Field U_" + Name + " already exists in table " + TableName);
                callaza_i_clsCompany.CALLAZA_m_Execute("ALTER TABLE " + Company.Quote(TableName) + " ADD COLUMN " + Company.Quote("U_" + Name) + " " + SqlType() + SqlDefault()
                    + (Mandatory == BoYesNoEnum.tYES && DefaultValue != "" ? " NOT NULL" : ""));
                FieldID = Convert.ToInt32(callaza_i_clsCompany.CALLAZA_m_Scalar("SELECT COALESCE(MAX(\"FieldID\"), -1) + 1 FROM \"CUFD\" WHERE \"TableID\" = @p0", TableName));
                callaza_i_clsCompany.CALLAZA_m_Execute("INSERT INTO \"CUFD\" (\"TableID\", \"FieldID\", \"AliasID\", \"Descr\", \"TypeID\", \"EditType\", \"EditSize\", \"Dflt\", \"NotNull\", \"RTable\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                    TableName, FieldID, Name, Description, "AMNDB"[(int)Type].ToString(), SubType == BoFldSubTypes.st_None ? " " : ((char)SubType).ToString(), EditSize, DefaultValue, CALLAZA_BO.YN(Mandatory), LinkedTable);
                CALLAZA_m_SaveValidValues();
                callaza_i_clsCompany.SetNewKey(TableName + "\t" + FieldID);
            });
        }

        private void CALLAZA_m_SaveValidValues()
        {
            callaza_i_clsCompany.CALLAZA_m_Execute("DELETE FROM \"UFD1\" WHERE \"TableID\" = @p0 AND \"FieldID\" = @p1", TableName, FieldID);
            int i = 0;
            foreach (var v in ValidValues.CALLAZA_m_Filled())
                callaza_i_clsCompany.CALLAZA_m_Execute("INSERT INTO \"UFD1\" (\"TableID\", \"FieldID\", \"IndexID\", \"FldValue\", \"Descr\") VALUES (@p0, @p1, @p2, @p3, @p4)",
                    TableName, FieldID, i++, CALLAZA_BO.Get<string>(v, "FldValue"), CALLAZA_BO.Get<string>(v, "Descr"));
        }

        /// <summary>Writes the description, size, default and valid values of the field read by GetByKey.</summary>
        public int Update()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                string sCol = Company.Quote("U_" + Name);
                if (Type == BoFieldTypes.db_Alpha)
                    callaza_i_clsCompany.CALLAZA_m_Execute("ALTER TABLE " + Company.Quote(TableName) + " ALTER COLUMN " + sCol + " TYPE " + SqlType());
                callaza_i_clsCompany.CALLAZA_m_Execute("ALTER TABLE " + Company.Quote(TableName) + " ALTER COLUMN " + sCol + (DefaultValue == "" ? " DROP DEFAULT" : " SET" + SqlDefault()));
                callaza_i_clsCompany.CALLAZA_m_Execute("UPDATE \"CUFD\" SET \"Descr\" = @p2, \"EditSize\" = @p3, \"Dflt\" = @p4, \"NotNull\" = @p5, \"RTable\" = @p6 WHERE \"TableID\" = @p0 AND \"FieldID\" = @p1",
                    TableName, FieldID, Description, EditSize, DefaultValue, CALLAZA_BO.YN(Mandatory), LinkedTable);
                CALLAZA_m_SaveValidValues();
            });
        }

        public int Remove()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                callaza_i_clsCompany.CALLAZA_m_Execute("ALTER TABLE " + Company.Quote(TableName) + " DROP COLUMN " + Company.Quote("U_" + Name));
                callaza_i_clsCompany.CALLAZA_m_Execute("DELETE FROM \"CUFD\" WHERE \"TableID\" = @p0 AND \"FieldID\" = @p1", TableName, FieldID);
                callaza_i_clsCompany.CALLAZA_m_Execute("DELETE FROM \"UFD1\" WHERE \"TableID\" = @p0 AND \"FieldID\" = @p1", TableName, FieldID);
            });
        }
    }

    public class UserKeysMD_Elements : CALLAZA_Lines
    {
        // Without the leading "U_".
        public string ColumnAlias { get { return Get<string>("ColAlias"); } set { Set("ColAlias", value); } }
    }

    /// <summary>A key of a user table: an index on its user fields (OUKD / UKD1).</summary>
    public class UserKeysMD
    {
        private readonly Company callaza_i_clsCompany;

        internal UserKeysMD(Company company)
        {
            callaza_i_clsCompany = company;
            Elements = new UserKeysMD_Elements();
        }

        // "@NAME" of the user table.
        public string TableName { get; set; } = "";
        public string KeyName { get; set; } = "";
        public int KeyIndex { get; private set; } = -1;
        public BoYesNoEnum Unique { get; set; } = BoYesNoEnum.tNO;
        public UserKeysMD_Elements Elements { get; private set; }

        public bool GetByKey(string TableName, int KeyIndex)
        {
            var rows = callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM \"OUKD\" WHERE \"TableName\" = @p0 AND \"KeyId\" = @p1", TableName, KeyIndex);
            if (rows.Count == 0) return false;
            this.TableName = TableName;
            this.KeyIndex = KeyIndex;
            KeyName = CALLAZA_BO.Get<string>(rows[0], "KeyName");
            Unique = CALLAZA_BO.YesNo(rows[0], "UniqueKey");
            Elements.CALLAZA_m_Load(callaza_i_clsCompany.CALLAZA_m_Rows("SELECT \"ColAlias\" FROM \"UKD1\" WHERE \"TableName\" = @p0 AND \"KeyId\" = @p1 ORDER BY \"ElemId\"", TableName, KeyIndex));
            return true;
        }

        public int Add()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                var cols = Elements.CALLAZA_m_Filled().Select(e => Company.Quote("U_" + CALLAZA_BO.Get<string>(e, "ColAlias"))).ToList();
                if (KeyName == "" || cols.Count == 0) throw new Exception("A key needs a name and at least one element");
                string sTable = TableName.TrimStart('@');
                callaza_i_clsCompany.CALLAZA_m_Execute("CREATE " + (Unique == BoYesNoEnum.tYES ? "UNIQUE " : "") + "INDEX " + Company.Quote(sTable + "_" + KeyName)
                    + " ON " + Company.Quote(TableName) + " (" + string.Join(", ", cols) + ")");
                KeyIndex = Convert.ToInt32(callaza_i_clsCompany.CALLAZA_m_Scalar("SELECT COALESCE(MAX(\"KeyId\"), 0) + 1 FROM \"OUKD\" WHERE \"TableName\" = @p0", TableName));
                callaza_i_clsCompany.CALLAZA_m_Execute("INSERT INTO \"OUKD\" (\"TableName\", \"KeyId\", \"KeyName\", \"UniqueKey\") VALUES (@p0, @p1, @p2, @p3)", TableName, KeyIndex, KeyName, CALLAZA_BO.YN(Unique));
                int i = 0;
                foreach (var e in Elements.CALLAZA_m_Filled())
                    callaza_i_clsCompany.CALLAZA_m_Execute("INSERT INTO \"UKD1\" (\"TableName\", \"KeyId\", \"ElemId\", \"ColAlias\") VALUES (@p0, @p1, @p2, @p3)", TableName, KeyIndex, i++, CALLAZA_BO.Get<string>(e, "ColAlias"));
            });
        }
    }

    public class UserObjectMD_ChildTables : CALLAZA_Lines
    {
        // Without the leading "@".
        public string TableName { get { return Get<string>("TableName"); } set { Set("TableName", value); } }
    }

    public class UserObjectMD_FindColumns : CALLAZA_Lines
    {
        public string ColumnAlias { get { return Get<string>("ColAlias"); } set { Set("ColAlias", value); } }
        public string ColumnDescription { get { return Get<string>("ColumnDesc"); } set { Set("ColumnDesc", value); } }
    }

    /// <summary>A user-defined object over a user table and its child tables (OUDO, UDO1, UDO2).</summary>
    public class UserObjectsMD
    {
        private readonly Company callaza_i_clsCompany;

        internal UserObjectsMD(Company company)
        {
            callaza_i_clsCompany = company;
            ChildTables = new UserObjectMD_ChildTables();
            FindColumns = new UserObjectMD_FindColumns();
        }

        public string Code { get; set; } = "";
        public string Name { get; set; } = "";
        // Without the leading "@".
        public string TableName { get; set; } = "";
        public BoUDOObjType ObjectType { get; set; } = BoUDOObjType.boud_MasterData;
        public BoYesNoEnum CanFind { get; set; } = BoYesNoEnum.tNO;
        public BoYesNoEnum CanDelete { get; set; } = BoYesNoEnum.tNO;
        public BoYesNoEnum CanCancel { get; set; } = BoYesNoEnum.tNO;
        public BoYesNoEnum CanClose { get; set; } = BoYesNoEnum.tNO;
        public BoYesNoEnum CanLog { get; set; } = BoYesNoEnum.tNO;
        public BoYesNoEnum CanYearTransfer { get; set; } = BoYesNoEnum.tNO;
        public BoYesNoEnum ManageSeries { get; set; } = BoYesNoEnum.tNO;
        public UserObjectMD_ChildTables ChildTables { get; private set; }
        public UserObjectMD_FindColumns FindColumns { get; private set; }

        public bool GetByKey(string Code)
        {
            var rows = callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM \"OUDO\" WHERE \"Code\" = @p0", Code);
            if (rows.Count == 0) return false;
            var r = rows[0];
            this.Code = Code;
            Name = CALLAZA_BO.Get<string>(r, "Name");
            TableName = CALLAZA_BO.Get<string>(r, "TableName");
            ObjectType = (BoUDOObjType)CALLAZA_BO.Get<int>(r, "TYPE");
            CanFind = CALLAZA_BO.YesNo(r, "CanFind");
            CanDelete = CALLAZA_BO.YesNo(r, "CanDelete");
            CanCancel = CALLAZA_BO.YesNo(r, "CanCancel");
            CanClose = CALLAZA_BO.YesNo(r, "CanClose");
            CanLog = CALLAZA_BO.YesNo(r, "CanLog");
            CanYearTransfer = CALLAZA_BO.YesNo(r, "CanYrTrnsf");
            ManageSeries = CALLAZA_BO.YesNo(r, "MngSeries");
            ChildTables.CALLAZA_m_Load(callaza_i_clsCompany.CALLAZA_m_Rows("SELECT \"TableName\" FROM \"UDO1\" WHERE \"Code\" = @p0 ORDER BY \"SonNum\"", Code));
            FindColumns.CALLAZA_m_Load(callaza_i_clsCompany.CALLAZA_m_Rows("SELECT \"ColAlias\", \"ColumnDesc\" FROM \"UDO2\" WHERE \"Code\" = @p0 ORDER BY \"ColumnNumber\"", Code));
            return true;
        }

        /// <summary>Records the object; its table must be a user table of the object's kind.</summary>
        public int Add()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                object oType = callaza_i_clsCompany.CALLAZA_m_Scalar("SELECT \"ObjectType\" FROM \"OUTB\" WHERE \"TableName\" = @p0", TableName);
                if (oType == null) throw new Exception("Table @" + TableName + " is not a user table");
                if (Convert.ToInt32(oType) != (int)ObjectType) throw new Exception("Table @" + TableName + " does not match the object type");
                if (callaza_i_clsCompany.CALLAZA_m_Scalar("SELECT 1 FROM \"OUDO\" WHERE \"Code\" = @p0", Code) != null) throw new Exception("Object " + Code + " already exists");
                // This stub records the object only in OUDO, UDO1 and UDO2, so CanLog is just a
                // stored flag here, whereas the real DI API also creates the object's log table
                // when CanLog is tYES.
                CALLAZA_m_Save();
                callaza_i_clsCompany.SetNewKey(Code);
            });
        }

        public int Update()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                CALLAZA_m_Delete();
                CALLAZA_m_Save();
            });
        }

        public int Remove()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, CALLAZA_m_Delete);
        }

        private void CALLAZA_m_Delete()
        {
            foreach (string s in new[] { "OUDO", "UDO1", "UDO2" })
                callaza_i_clsCompany.CALLAZA_m_Execute("DELETE FROM " + Company.Quote(s) + " WHERE \"Code\" = @p0", Code);
        }

        private void CALLAZA_m_Save()
        {
            callaza_i_clsCompany.CALLAZA_m_Execute("INSERT INTO \"OUDO\" (\"Code\", \"Name\", \"TableName\", \"TYPE\", \"CanFind\", \"CanDelete\", \"CanCancel\", \"CanClose\", \"CanLog\", \"CanYrTrnsf\", \"MngSeries\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
                Code, Name, TableName, (int)ObjectType, CALLAZA_BO.YN(CanFind), CALLAZA_BO.YN(CanDelete), CALLAZA_BO.YN(CanCancel), CALLAZA_BO.YN(CanClose), CALLAZA_BO.YN(CanLog), CALLAZA_BO.YN(CanYearTransfer), CALLAZA_BO.YN(ManageSeries));
            int i = 1;
            foreach (var c in ChildTables.CALLAZA_m_Filled())
                callaza_i_clsCompany.CALLAZA_m_Execute("INSERT INTO \"UDO1\" (\"Code\", \"SonNum\", \"TableName\") VALUES (@p0, @p1, @p2)", Code, i++, CALLAZA_BO.Get<string>(c, "TableName"));
            i = 1;
            foreach (var c in FindColumns.CALLAZA_m_Filled())
                callaza_i_clsCompany.CALLAZA_m_Execute("INSERT INTO \"UDO2\" (\"Code\", \"ColumnNumber\", \"ColAlias\", \"ColumnDesc\") VALUES (@p0, @p1, @p2, @p3)", Code, i++, CALLAZA_BO.Get<string>(c, "ColAlias"), CALLAZA_BO.Get<string>(c, "ColumnDesc"));
        }
    }

    /// <summary>The user tables of the company, by name without "@".</summary>
    public class UserTables
    {
        private readonly Company callaza_i_clsCompany;

        internal UserTables(Company company) { callaza_i_clsCompany = company; }

        public UserTable Item(object Index)
        {
            string sName = Convert.ToString(Index);
            if (callaza_i_clsCompany.CALLAZA_m_Scalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = @p0", sName) == null)
                throw new ArgumentException("No user table " + sName);
            return new UserTable(callaza_i_clsCompany, sName);
        }
    }

    /// <summary>A row of a user table: Code, Name and its user fields.</summary>
    public class UserTable
    {
        private readonly Company callaza_i_clsCompany;
        private Dictionary<string, object> callaza_i_row = CALLAZA_Lines.NewRow();

        internal UserTable(Company company, string sName)
        {
            callaza_i_clsCompany = company;
            TableName = sName;
            UserFields = new UserFields(callaza_i_row);
        }

        public string TableName { get; private set; }
        public string Code { get { return CALLAZA_BO.Get<string>(callaza_i_row, "Code"); } set { callaza_i_row["Code"] = value; } }
        public string Name { get { return CALLAZA_BO.Get<string>(callaza_i_row, "Name"); } set { callaza_i_row["Name"] = value; } }
        public UserFields UserFields { get; private set; }

        private string Table { get { return Company.Quote("@" + TableName); } }

        public bool GetByKey(string Code)
        {
            var rows = callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM " + Table + " WHERE \"Code\" = @p0", Code);
            if (rows.Count == 0) return false;
            callaza_i_row = rows[0];
            UserFields = new UserFields(callaza_i_row);
            return true;
        }

        /// <summary>Adds the row; Code is required and unique.</summary>
        public int Add()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                if (Code == "") throw new Exception("Code is required");
                callaza_i_clsCompany.CALLAZA_m_Insert("@" + TableName, callaza_i_row);
                callaza_i_clsCompany.SetNewKey(Code);
            });
        }

        public int Update()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () => callaza_i_clsCompany.CALLAZA_m_Update("@" + TableName, callaza_i_row, "Code"));
        }

        public int Remove()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () => callaza_i_clsCompany.CALLAZA_m_Execute("DELETE FROM " + Table + " WHERE \"Code\" = @p0", Code));
        }
    }
}
