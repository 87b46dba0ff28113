// Stands in for the ERP client's UI API: the data sources of a form. User data sources hold a value;
// DB data sources hold records of one table of the company database, read and written through
// the data API's Recordset (see Db).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SAPbouiCOM
{
    /// <summary>The data sources of a form (Form.DataSources).</summary>
    public class DataSource
    {
        internal DataSource(Form form)
        {
            UserDataSources = new UserDataSources();
            DBDataSources = new DBDataSources(form);
            DataTables = new DataTables(form);
        }

        public UserDataSources UserDataSources { get; private set; }
        public DBDataSources DBDataSources { get; private set; }
        public DataTables DataTables { get; private set; }
    }

    public class UserDataSource
    {
        private string callaza_i_value = "";

        internal UserDataSource(string uid, BoDataType type, int length)
        {
            UID = uid;
            DataType = type;
            Length = length;
        }

        public string UID { get; private set; }
        public BoDataType DataType { get; private set; }
        public int Length { get; private set; }

        /// <summary>The value as text; a date is kept as yyyyMMdd.</summary>
        public string ValueEx
        {
            get { return callaza_i_value; }
            set { callaza_i_value = DataType == BoDataType.dt_DATE ? Dates.ToValue(value) : (value ?? ""); }
        }

        public string Value { get { return ValueEx; } set { ValueEx = value; } }
    }

    public class UserDataSources : IEnumerable<UserDataSource>
    {
        private readonly List<UserDataSource> callaza_i_list = new List<UserDataSource>();

        public int Count { get { return callaza_i_list.Count; } }

        public UserDataSource Add(string UID, BoDataType DataType, int Length = 10)
        {
            if (Find(UID) != null) throw new Exception("UserDataSource - Already exists (" + UID + ")");
            var u = new UserDataSource(UID, DataType, Length);
            callaza_i_list.Add(u);
            return u;
        }

        public UserDataSource Item(object Index)
        {
            UserDataSource u = Index is string ? Find((string)Index) : callaza_i_list[Convert.ToInt32(Index)];
            if (u == null) throw new Exception("UserDataSource - Not found (" + Index + ")");
            return u;
        }

        internal UserDataSource Find(string uid) { return callaza_i_list.Find(x => x.UID == uid); }

        public IEnumerator<UserDataSource> GetEnumerator() { return callaza_i_list.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class DBDataSources : IEnumerable<DBDataSource>
    {
        private readonly Form callaza_i_form;
        private readonly List<DBDataSource> callaza_i_list = new List<DBDataSource>();

        internal DBDataSources(Form form) { callaza_i_form = form; }

        public int Count { get { return callaza_i_list.Count; } }

        public DBDataSource Add(string TableName)
        {
            DBDataSource d = Find(TableName);
            if (d != null) return d;
            d = new DBDataSource(TableName);
            callaza_i_list.Add(d);
            return d;
        }

        public DBDataSource Item(object Index)
        {
            DBDataSource d = Index is string ? Find((string)Index) : callaza_i_list[Convert.ToInt32(Index)];
            if (d == null) throw new Exception("DBDataSource - Not found (" + Index + ")");
            return d;
        }

        internal DBDataSource Find(string table) { return callaza_i_list.Find(x => x.TableName == table); }

        public IEnumerator<DBDataSource> GetEnumerator() { return callaza_i_list.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Field
    {
        internal Field(string name, BoFieldsType type, int size)
        {
            Name = name;
            Type = type;
            Size = size;
        }

        public string Name { get; private set; }
        public BoFieldsType Type { get; private set; }
        public int Size { get; private set; }
    }

    public class Fields : IEnumerable<Field>
    {
        internal readonly List<Field> List = new List<Field>();

        public int Count { get { return List.Count; } }

        public Field Item(object Index)
        {
            int i = Index is string ? IndexOf((string)Index) : Convert.ToInt32(Index);
            if (i < 0 || i >= List.Count) throw new Exception("Field - Not found (" + Index + ")");
            return List[i];
        }

        internal int IndexOf(string name)
        {
            return List.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<Field> GetEnumerator() { return List.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// Records of one table, each value kept as the client's text (dates yyyyMMdd, numbers with a
    /// dot). Query reads the records that meet the conditions; the fields are the table's columns.
    /// </summary>
    public class DBDataSource
    {
        private Fields callaza_i_fields;
        internal readonly List<string[]> Records = new List<string[]>();

        internal DBDataSource(string table)
        {
            TableName = table;
        }

        public string TableName { get; private set; }
        public int Offset { get; set; }
        public int Size { get { return Records.Count; } }

        /// <summary>The table's columns, read from the database the first time they are needed.</summary>
        public Fields Fields
        {
            get
            {
                if (callaza_i_fields == null)
                {
                    callaza_i_fields = new Fields();
                    DataTable t = Db.Table("SELECT * FROM " + Db.Quote(TableName) + " WHERE 1 = 0");
                    foreach (DataColumn c in t.Columns) callaza_i_fields.List.Add(new Field(c.Name, c.Type, c.MaxLength));
                }
                return callaza_i_fields;
            }
        }

        internal BoFieldsType FieldType(string alias)
        {
            int i = Fields.IndexOf(alias);
            return i < 0 ? BoFieldsType.ft_AlphaNumeric : Fields.List[i].Type;
        }

        private int FieldIndex(object index)
        {
            int i = index is string ? Fields.IndexOf((string)index) : Convert.ToInt32(index);
            if (i < 0 || i >= Fields.Count) throw new Exception("DBDataSource - Field not found (" + TableName + "." + index + ")");
            return i;
        }

        public string GetValue(object Index, int RecordNumber)
        {
            int i = FieldIndex(Index);
            if (RecordNumber < 0 || RecordNumber >= Records.Count) throw new Exception("DBDataSource - Record out of range (" + RecordNumber + ")");
            return Records[RecordNumber][i];
        }

        public void SetValue(object Index, int RecordNumber, string Value)
        {
            int i = FieldIndex(Index);
            if (RecordNumber < 0 || RecordNumber >= Records.Count) throw new Exception("DBDataSource - Record out of range (" + RecordNumber + ")");
            Records[RecordNumber][i] = Fields.List[i].Type == BoFieldsType.ft_Date ? Dates.ToValue(Value) : (Value ?? "");
        }

        public void InsertRecord(int RecordNumber)
        {
            var r = new string[Fields.Count];
            for (int i = 0; i < r.Length; i++) r[i] = "";
            Records.Insert(Math.Max(0, Math.Min(RecordNumber, Records.Count)), r);
        }

        public void RemoveRecord(int RecordNumber)
        {
            if (RecordNumber >= 0 && RecordNumber < Records.Count) Records.RemoveAt(RecordNumber);
            if (Offset >= Records.Count) Offset = Math.Max(0, Records.Count - 1);
        }

        public void Clear()
        {
            Records.Clear();
            Offset = 0;
        }

        internal void ClearToOne()
        {
            Clear();
            InsertRecord(0);
        }

        /// <summary>Reads the records of the table that meet the conditions (all of them without).</summary>
        public void Query(Conditions Conditions = null)
        {
            var args = new List<object>();
            string where = Conditions == null ? "" : Db.Where(Conditions, args, FieldType);
            Load(Db.Records("SELECT * FROM " + Db.Quote(TableName) + (where != "" ? " WHERE " + where : ""), args.ToArray()));
        }

        internal void Load(DataTable t)
        {
            Clear();
            foreach (object[] row in t.RowList)
            {
                var r = new string[Fields.Count];
                for (int i = 0; i < r.Length; i++)
                {
                    int c = t.Columns.IndexOf(Fields.List[i].Name);
                    r[i] = c < 0 ? "" : Db.ToText(row[c], t.Columns.List[c].Type);
                }
                Records.Add(r);
            }
        }
    }

    /// <summary>Runs the stand-in's own SQL through the data API's Recordset on the client's company.</summary>
    internal static class Db
    {
        internal static SAPbobsCOM.Company Company;

        internal static string Quote(string name) { return "\"" + name.Replace("\"", "\"\"") + "\""; }

        /// <summary>Runs SQL (values bound to @p0, @p1 ...) and gives its rows as a data table.</summary>
        internal static DataTable Table(string sql, params object[] args)
        {
            var t = new DataTable(null, "");
            t.Fill(sql, args);
            return t;
        }

        /// <summary>A table's records as a DB data source reads them: a NULL stays empty (not 0).</summary>
        internal static DataTable Records(string sql, params object[] args)
        {
            var t = new DataTable(null, "");
            t.Fill(sql, args, true);
            return t;
        }

        internal static List<object[]> Rows(string sql, params object[] args) { return Table(sql, args).RowList; }

        internal static SAPbobsCOM.Recordset Run(string sql, object[] args)
        {
            if (Company == null) throw new Exception("No company is connected to the client");
            var rs = (SAPbobsCOM.Recordset)Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            if (args != null && args.Length > 0) rs.DoQuery(sql, args); else rs.DoQuery(sql);
            return rs;
        }

        /// <summary>A value as the client's text: dates yyyyMMdd, numbers with a dot.</summary>
        internal static string ToText(object o, BoFieldsType type)
        {
            if (o == null) return "";
            if (o is DateTime) return ((DateTime)o).Year <= 1899 ? "" : ((DateTime)o).ToString("yyyyMMdd");
            if (o is IFormattable) return ((IFormattable)o).ToString(null, CultureInfo.InvariantCulture);
            return o.ToString();
        }

        /// <summary>The client's text as a value for a column of the type (null for an empty text).</summary>
        internal static object FromText(string s, BoFieldsType type)
        {
            s = (s ?? "").Trim();
            if (s == "" && type != BoFieldsType.ft_AlphaNumeric && type != BoFieldsType.ft_Text && type != BoFieldsType.ft_LongText) return null;
            DateTime d;
            switch (type)
            {
                case BoFieldsType.ft_Date: return Dates.TryParse(s, out d) ? (object)d : null;
                case BoFieldsType.ft_Integer: case BoFieldsType.ft_ShortNumber: return long.Parse(s, CultureInfo.InvariantCulture);
                case BoFieldsType.ft_Float: return decimal.Parse(s.Replace(',', '.'), CultureInfo.InvariantCulture);
                default: return s;
            }
        }

        /// <summary>The conditions as a WHERE clause with their values as parameters.</summary>
        internal static string Where(Conditions conditions, List<object> args, Func<string, BoFieldsType> typeOf)
        {
            var sb = new StringBuilder();
            Condition prev = null;
            foreach (Condition c in conditions)
            {
                // A condition's Relationship joins it to the next condition.
                if (prev != null) sb.Append(prev.Relationship == BoConditionRelationship.cr_OR ? " OR " : " AND ");
                prev = c;
                sb.Append(new string('(', c.BracketOpenNum));
                string col = Quote(c.Alias);
                Func<string, string> p = v => { args.Add(FromText(v, typeOf(c.Alias))); return "@p" + (args.Count - 1); };
                switch (c.Operation)
                {
                    case BoConditionOperation.co_IS_NULL: sb.Append(col + " IS NULL"); break;
                    case BoConditionOperation.co_NOT_NULL: sb.Append(col + " IS NOT NULL"); break;
                    case BoConditionOperation.co_NOT_EQUAL: sb.Append(col + " <> " + p(c.CondVal)); break;
                    case BoConditionOperation.co_GRATER_THAN: sb.Append(col + " > " + p(c.CondVal)); break;
                    case BoConditionOperation.co_LESS_THAN: sb.Append(col + " < " + p(c.CondVal)); break;
                    case BoConditionOperation.co_GRATER_EQUAL: sb.Append(col + " >= " + p(c.CondVal)); break;
                    case BoConditionOperation.co_LESS_EQUAL: sb.Append(col + " <= " + p(c.CondVal)); break;
                    case BoConditionOperation.co_CONTAIN: args.Add("%" + c.CondVal + "%"); sb.Append("CAST(" + col + " AS VARCHAR) LIKE @p" + (args.Count - 1)); break;
                    case BoConditionOperation.co_NOT_CONTAIN: args.Add("%" + c.CondVal + "%"); sb.Append("CAST(" + col + " AS VARCHAR) NOT LIKE @p" + (args.Count - 1)); break;
                    case BoConditionOperation.co_START: args.Add(c.CondVal + "%"); sb.Append("CAST(" + col + " AS VARCHAR) LIKE @p" + (args.Count - 1)); break;
                    case BoConditionOperation.co_END: args.Add("%" + c.CondVal); sb.Append("CAST(" + col + " AS VARCHAR) LIKE @p" + (args.Count - 1)); break;
                    case BoConditionOperation.co_BETWEEN: sb.Append(col + " BETWEEN " + p(c.CondVal) + " AND " + p(c.CondEndVal)); break;
                    case BoConditionOperation.co_NOT_BETWEEN: sb.Append(col + " NOT BETWEEN " + p(c.CondVal) + " AND " + p(c.CondEndVal)); break;
                    default: sb.Append(col + " = " + p(c.CondVal)); break;
                }
                sb.Append(new string(')', c.BracketCloseNum));
            }
            return sb.ToString();
        }
    }
}
