// Stands in for the ERP client's UI API: data tables of a form (rows and typed columns in memory,
// filled by ExecuteQuery through the data API's Recordset).
using System;
using System.Collections.Generic;
using System.Text;

namespace SAPbouiCOM
{
    public class DataTables : IEnumerable<DataTable>
    {
        private readonly Form callaza_i_form;
        private readonly List<DataTable> callaza_i_list = new List<DataTable>();

        internal DataTables(Form form) { callaza_i_form = form; }

        public int Count { get { return callaza_i_list.Count; } }

        public DataTable Add(string UID)
        {
            if (Find(UID) != null) throw new Exception("DataTable - Already exists (" + UID + ")");
            var t = new DataTable(callaza_i_form, UID);
            callaza_i_list.Add(t);
            return t;
        }

        public DataTable Item(object Index)
        {
            DataTable t = Index is string ? Find((string)Index) : callaza_i_list[Convert.ToInt32(Index)];
            if (t == null) throw new Exception("DataTable - Not found (" + Index + ")");
            return t;
        }

        internal DataTable Find(string uid) { return callaza_i_list.Find(x => x.UniqueID == uid); }

        public IEnumerator<DataTable> GetEnumerator() { return callaza_i_list.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public interface IDataTable
    {
        string UniqueID { get; }
        DataColumns Columns { get; }
        DataRows Rows { get; }
        dynamic GetValue(object Column, int rowIndex);
        void SetValue(object Column, int rowIndex, object Value);
        void ExecuteQuery(string QueryStr);
    }

    public class DataTable : IDataTable
    {
        internal readonly List<object[]> RowList = new List<object[]>();

        internal DataTable(Form form, string uid)
        {
            UniqueID = uid;
            Columns = new DataColumns(this);
            Rows = new DataRows(this);
        }

        public string UniqueID { get; private set; }
        public DataColumns Columns { get; private set; }
        public DataRows Rows { get; private set; }
        public bool IsEmpty { get { return RowList.Count == 0; } }

        public dynamic GetValue(object Column, int rowIndex)
        {
            int c = Columns.Pos(Column);
            if (rowIndex < 0 || rowIndex >= RowList.Count) throw new Exception("DataTable - Row out of range (" + rowIndex + ")");
            return RowList[rowIndex][c];
        }

        public void SetValue(object Column, int rowIndex, object Value)
        {
            int c = Columns.Pos(Column);
            if (rowIndex < 0 || rowIndex >= RowList.Count) throw new Exception("DataTable - Row out of range (" + rowIndex + ")");
            RowList[rowIndex][c] = Convert(Value, Columns.List[c].Type);
        }

        /// <summary>Runs the SQL on the company database; its columns and rows replace the table's.</summary>
        public void ExecuteQuery(string QueryStr)
        {
            Fill(QueryStr, null);
        }

        internal void Fill(string sql, object[] args, bool nulls = false)
        {
            SAPbobsCOM.Recordset rs = Db.Run(sql, args);
            Clear();
            for (int i = 0; i < rs.Fields.Count; i++)
            {
                SAPbobsCOM.Field f = rs.Fields.Item(i);
                BoFieldsType t;
                switch (f.Type)
                {
                    case SAPbobsCOM.BoFieldTypes.db_Date: t = BoFieldsType.ft_Date; break;
                    case SAPbobsCOM.BoFieldTypes.db_Numeric: t = BoFieldsType.ft_Integer; break;
                    case SAPbobsCOM.BoFieldTypes.db_Float: t = BoFieldsType.ft_Float; break;
                    default: t = BoFieldsType.ft_AlphaNumeric; break;
                }
                Columns.List.Add(new DataColumn(f.Name, t, 254));
            }
            for (rs.MoveFirst(); !rs.EoF; rs.MoveNext())
            {
                var row = new object[Columns.Count];
                for (int i = 0; i < row.Length; i++) row[i] = nulls && rs.CALLAZA_m_IsNull(i) ? null : rs.Fields.Item(i).Value;
                RowList.Add(row);
            }
        }

        /// <summary>Removes all columns and rows.</summary>
        public void Clear()
        {
            Columns.List.Clear();
            RowList.Clear();
        }

        /// <summary>The rows as XML (Rows/Row/Cells/Cell with ColumnUid and Value).</summary>
        public string GetAsXML()
        {
            // Writes only the Rows part, with each value as the text Db.ToText gives; the client's
            // GetAsXML also writes a Columns element, giving each column's Uid, type and maximum
            // length, ahead of Rows.
            var sb = new StringBuilder("<DataTable Uid=\"" + System.Security.SecurityElement.Escape(UniqueID) + "\"><Rows>");
            foreach (object[] row in RowList)
            {
                sb.Append("<Row><Cells>");
                for (int i = 0; i < row.Length; i++)
                    sb.Append("<Cell><ColumnUid>" + System.Security.SecurityElement.Escape(Columns.List[i].Name) + "</ColumnUid><Value>"
                        + System.Security.SecurityElement.Escape(Db.ToText(row[i], Columns.List[i].Type)) + "</Value></Cell>");
                sb.Append("</Cells></Row>");
            }
            return sb.Append("</Rows></DataTable>").ToString();
        }

        internal static object Empty(BoFieldsType type)
        {
            switch (type)
            {
                case BoFieldsType.ft_Date: return new DateTime(1899, 12, 30);
                case BoFieldsType.ft_Integer: case BoFieldsType.ft_ShortNumber: return 0;
                case BoFieldsType.ft_Float: return 0.0;
                default: return "";
            }
        }

        /// <summary>A value in the column's kind (texts from the screen are parsed).</summary>
        internal static object Convert(object v, BoFieldsType type)
        {
            if (v == null || (v is string && ((string)v).Trim() == "")) return Empty(type);
            string s = v as string;
            switch (type)
            {
                case BoFieldsType.ft_Date:
                    DateTime d;
                    if (v is DateTime) return v;
                    return Dates.TryParse(s ?? v.ToString(), out d) ? d : Empty(type);
                case BoFieldsType.ft_Integer: case BoFieldsType.ft_ShortNumber:
                    return s != null ? (int)double.Parse(s.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture) : System.Convert.ToInt32(v);
                case BoFieldsType.ft_Float:
                    return s != null ? double.Parse(s.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture) : System.Convert.ToDouble(v);
                default:
                    return v is DateTime ? ((DateTime)v).ToString("yyyyMMdd") : System.Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }

    public class DataColumn
    {
        internal DataColumn(string name, BoFieldsType type, int maxLength)
        {
            Name = name;
            Type = type;
            MaxLength = maxLength;
        }

        public string Name { get; private set; }
        public BoFieldsType Type { get; private set; }
        public int MaxLength { get; private set; }
    }

    public class DataColumns : IEnumerable<DataColumn>
    {
        private readonly DataTable callaza_i_table;
        internal readonly List<DataColumn> List = new List<DataColumn>();

        internal DataColumns(DataTable table) { callaza_i_table = table; }

        public int Count { get { return List.Count; } }

        public DataColumn Item(object Index) { return List[Pos(Index)]; }

        internal int IndexOf(string name) { return List.FindIndex(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)); }

        internal int Pos(object index)
        {
            int i = index is string ? IndexOf((string)index) : System.Convert.ToInt32(index);
            if (i < 0 || i >= List.Count) throw new Exception("DataTable - Column not found (" + index + ")");
            return i;
        }

        /// <summary>Adds a column; the rows get its empty value.</summary>
        public DataColumn Add(string UID, BoFieldsType ColFieldType, int MaxLength = 0)
        {
            if (IndexOf(UID) >= 0) throw new Exception("DataTable - Column already exists (" + UID + ")");
            var c = new DataColumn(UID, ColFieldType, MaxLength);
            List.Add(c);
            for (int r = 0; r < callaza_i_table.RowList.Count; r++)
            {
                object[] old = callaza_i_table.RowList[r];
                var row = new object[List.Count];
                Array.Copy(old, row, old.Length);
                row[List.Count - 1] = DataTable.Empty(ColFieldType);
                callaza_i_table.RowList[r] = row;
            }
            return c;
        }

        public IEnumerator<DataColumn> GetEnumerator() { return List.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class DataRows
    {
        private readonly DataTable callaza_i_table;

        internal DataRows(DataTable table) { callaza_i_table = table; }

        public int Count { get { return callaza_i_table.RowList.Count; } }

        /// <summary>Adds empty rows at the end.</summary>
        public void Add(int Count = 1)
        {
            for (int n = 0; n < Count; n++)
            {
                var row = new object[callaza_i_table.Columns.Count];
                for (int i = 0; i < row.Length; i++) row[i] = DataTable.Empty(callaza_i_table.Columns.List[i].Type);
                callaza_i_table.RowList.Add(row);
            }
        }

        public void Remove(int RowIndex) { callaza_i_table.RowList.RemoveAt(RowIndex); }

        public void Clear() { callaza_i_table.RowList.Clear(); }
    }
}
