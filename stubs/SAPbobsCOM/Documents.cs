// Stands in for the ERP client's data API: the plain row store behind the business objects, and
// Documents (invoices: OINV / INV1), with SaveXML and reading back from XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace SAPbobsCOM
{
    /// <summary>Lines of a business object: rows of a line table with a current line.</summary>
    public class CALLAZA_Lines
    {
        internal readonly List<Dictionary<string, object>> callaza_i_lsRows = new List<Dictionary<string, object>>();
        internal int callaza_i_iCurrent;

        internal CALLAZA_Lines() { callaza_i_lsRows.Add(NewRow()); }

        internal static Dictionary<string, object> NewRow() { return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase); }

        internal void CALLAZA_m_Load(List<Dictionary<string, object>> rows)
        {
            callaza_i_lsRows.Clear();
            callaza_i_lsRows.AddRange(rows);
            if (callaza_i_lsRows.Count == 0) callaza_i_lsRows.Add(NewRow());
            callaza_i_iCurrent = 0;
        }

        // Lines with nothing set are not saved.
        internal IEnumerable<Dictionary<string, object>> CALLAZA_m_Filled()
        {
            foreach (var row in callaza_i_lsRows) if (row.Count > 0) yield return row;
        }

        public int Count { get { return callaza_i_lsRows.Count; } }

        public void SetCurrentLine(int LineNum)
        {
            if (LineNum < 0 || LineNum >= callaza_i_lsRows.Count) throw new ArgumentOutOfRangeException("LineNum");
            callaza_i_iCurrent = LineNum;
        }

        public void Add()
        {
            callaza_i_lsRows.Add(NewRow());
            callaza_i_iCurrent = callaza_i_lsRows.Count - 1;
        }

        internal Dictionary<string, object> Row { get { return callaza_i_lsRows[callaza_i_iCurrent]; } }

        internal T Get<T>(string sColumn) { return CALLAZA_BO.Get<T>(Row, sColumn); }

        internal void Set(string sColumn, object oValue) { Row[sColumn] = oValue; }
    }

    /// <summary>Reading values of a row in the kinds the client's objects give.</summary>
    internal static class CALLAZA_BO
    {
        internal static T Get<T>(Dictionary<string, object> row, string sColumn)
        {
            object o;
            row.TryGetValue(sColumn, out o);
            if (o == null)
            {
                if (typeof(T) == typeof(string)) return (T)(object)"";
                if (typeof(T) == typeof(DateTime)) return (T)(object)new DateTime(1899, 12, 30);
                return default(T);
            }
            if (o is T) return (T)o;
            if (typeof(T).IsEnum) return (T)Enum.ToObject(typeof(T), Convert.ToInt32(o));
            return (T)Convert.ChangeType(o, typeof(T), CultureInfo.InvariantCulture);
        }

        internal static BoYesNoEnum YesNo(Dictionary<string, object> row, string sColumn)
        {
            return Get<string>(row, sColumn) == "Y" ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
        }

        internal static string YN(BoYesNoEnum e) { return e == BoYesNoEnum.tYES ? "Y" : "N"; }

        /// <summary>Runs an Add/Update: 0, or the database's error kept as the company's last error.</summary>
        internal static int Try(Company company, Action action)
        {
            try
            {
                action();
                return company.SetError(0, "");
            }
            catch (Npgsql.PostgresException e)
            {
                // Every failure here returns -1 and keeps the message. The library's Add and
                // Update instead return an error code that depends on what failed.
                return company.SetError(-1, e.MessageText);
            }
            catch (Exception e)
            {
                return company.SetError(-1, e.Message);
            }
        }
    }

    /// <summary>A marketing document in a header table and its line table (e.g. OINV, INV1).</summary>
    public class Documents
    {
        private readonly Company callaza_i_clsCompany;
        private readonly string callaza_i_sTable, callaza_i_sLineTable, callaza_i_sObjType;
        internal Dictionary<string, object> callaza_i_row = CALLAZA_Lines.NewRow();

        internal Documents(Company company, string sTable, string sLineTable, string sObjType)
        {
            callaza_i_clsCompany = company;
            callaza_i_sTable = sTable;
            callaza_i_sLineTable = sLineTable;
            callaza_i_sObjType = sObjType;
            Lines = new CALLAZA_Lines();
        }

        // The document lines (INV1); the code reaches them only through SaveXML and the XML.
        internal CALLAZA_Lines Lines { get; private set; }

        public DateTime DocDate { get { return CALLAZA_BO.Get<DateTime>(callaza_i_row, "DocDate"); } set { callaza_i_row["DocDate"] = value; } }
        public DateTime DocDueDate { get { return CALLAZA_BO.Get<DateTime>(callaza_i_row, "DocDueDate"); } set { callaza_i_row["DocDueDate"] = value; } }
        public DateTime TaxDate { get { return CALLAZA_BO.Get<DateTime>(callaza_i_row, "TaxDate"); } set { callaza_i_row["TaxDate"] = value; } }
        public DateTime VatDate { get { return CALLAZA_BO.Get<DateTime>(callaza_i_row, "VatDate"); } set { callaza_i_row["VatDate"] = value; } }
        public int Series { get { return CALLAZA_BO.Get<int>(callaza_i_row, "Series"); } set { callaza_i_row["Series"] = value; } }
        public string Comments { get { return CALLAZA_BO.Get<string>(callaza_i_row, "Comments"); } set { callaza_i_row["Comments"] = value; } }
        public string JournalMemo { get { return CALLAZA_BO.Get<string>(callaza_i_row, "JrnlMemo"); } set { callaza_i_row["JrnlMemo"] = value; } }

        public bool GetByKey(int DocEntry)
        {
            var rows = callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM " + Company.Quote(callaza_i_sTable) + " WHERE \"DocEntry\" = @p0", DocEntry);
            if (rows.Count == 0) return false;
            callaza_i_row = rows[0];
            Lines.CALLAZA_m_Load(callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM " + Company.Quote(callaza_i_sLineTable) + " WHERE \"DocEntry\" = @p0 ORDER BY \"LineNum\"", DocEntry));
            return true;
        }

        /// <summary>Adds the document under a new DocEntry and DocNum; its key becomes the new object code.</summary>
        public int Add()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                int iEntry = callaza_i_clsCompany.CALLAZA_m_NextKey(callaza_i_sTable, "DocEntry");
                var row = new Dictionary<string, object>(callaza_i_row, StringComparer.OrdinalIgnoreCase);
                row["DocEntry"] = iEntry;
                // DocNum is the next free number in the whole header table, whatever Series is set
                // to. In the library, DocNum comes from the document's numbering series.
                row["DocNum"] = callaza_i_clsCompany.CALLAZA_m_NextKey(callaza_i_sTable, "DocNum");
                row["ObjType"] = callaza_i_sObjType;
                row["UserSign"] = callaza_i_clsCompany.UserSignature;
                if (!row.ContainsKey("DocDate") || row["DocDate"] == null) row["DocDate"] = DateTime.Today;
                callaza_i_clsCompany.CALLAZA_m_Insert(callaza_i_sTable, row);
                int iLine = 0;
                foreach (var line in Lines.CALLAZA_m_Filled())
                {
                    var l = new Dictionary<string, object>(line, StringComparer.OrdinalIgnoreCase);
                    l["DocEntry"] = iEntry;
                    l["LineNum"] = iLine++;
                    l["ObjType"] = callaza_i_sObjType;
                    callaza_i_clsCompany.CALLAZA_m_Insert(callaza_i_sLineTable, l);
                }
                callaza_i_row = row;
                callaza_i_clsCompany.SetNewKey(iEntry);
            });
        }

        /// <summary>
        /// Writes the document as the client's business-object XML:
        /// BOM/BO/AdmInfo/Object, then BO/Documents/row and BO/Document_Lines/row, one element a column.
        /// </summary>
        public void SaveXML(ref string FileName)
        {
            var doc = new XmlDocument();
            XmlElement bo = (XmlElement)doc.AppendChild(doc.CreateElement("BOM")).AppendChild(doc.CreateElement("BO"));
            bo.AppendChild(doc.CreateElement("AdmInfo")).AppendChild(doc.CreateElement("Object")).InnerText = callaza_i_sObjType;
            XmlElement header = (XmlElement)bo.AppendChild(doc.CreateElement("Documents"));
            WriteRow(header, callaza_i_row);
            XmlElement lines = (XmlElement)bo.AppendChild(doc.CreateElement("Document_Lines"));
            foreach (var line in Lines.CALLAZA_m_Filled()) WriteRow(lines, line);
            doc.Save(FileName);
        }

        private static void WriteRow(XmlElement parent, Dictionary<string, object> row)
        {
            XmlElement r = (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement("row"));
            foreach (var kv in row)
            {
                if (kv.Key == "DocEntry" || kv.Key == "DocNum" || kv.Key == "LineNum") continue;
                string s;
                if (kv.Value == null) s = "";
                else if (kv.Value is DateTime) s = ((DateTime)kv.Value).ToString("yyyyMMdd");
                else s = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                r.AppendChild(parent.OwnerDocument.CreateElement(kv.Key)).InnerText = s;
            }
        }

        /// <summary>Makes a new (not yet added) document from a file written by SaveXML.</summary>
        internal static Documents CALLAZA_m_FromXml(Company company, string sFileName)
        {
            var doc = new XmlDocument();
            doc.Load(sFileName);
            string sObj = doc.SelectSingleNode("/BOM/BO/AdmInfo/Object").InnerText;
            // Only invoices (object 13) are read back, and any other object throws here. The
            // library also reads other kinds of business objects from XML.
            if (sObj != "13") throw new NotSupportedException("Object " + sObj);
            var d = new Documents(company, "OINV", "INV1", "13");
            var header = doc.SelectSingleNode("/BOM/BO/Documents/row");
            if (header != null) d.callaza_i_row = ReadRow(company, "OINV", header);
            var lines = new List<Dictionary<string, object>>();
            foreach (XmlNode n in doc.SelectNodes("/BOM/BO/Document_Lines/row")) lines.Add(ReadRow(company, "INV1", n));
            d.Lines.CALLAZA_m_Load(lines);
            return d;
        }

        // Values are read back in the kinds of the table's columns; elements with no column are left out.
        private static Dictionary<string, object> ReadRow(Company company, string sTable, XmlNode row)
        {
            var types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var c in company.CALLAZA_m_Rows("SELECT column_name, data_type FROM information_schema.columns WHERE table_schema = current_schema() AND table_name = @p0", sTable))
                types[(string)c["column_name"]] = (string)c["data_type"];
            var result = CALLAZA_Lines.NewRow();
            foreach (XmlNode n in row.ChildNodes)
            {
                string sType;
                if (n.NodeType != XmlNodeType.Element || !types.TryGetValue(n.Name, out sType)) continue;
                string s = n.InnerText;
                object v;
                if (s == "") v = null;
                else if (sType.StartsWith("timestamp") || sType == "date") v = DateTime.ParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture);
                else if (sType == "integer" || sType == "smallint" || sType == "bigint") v = int.Parse(s, CultureInfo.InvariantCulture);
                else if (sType == "numeric" || sType == "double precision") v = decimal.Parse(s, CultureInfo.InvariantCulture);
                else v = s;
                result[n.Name] = v;
            }
            return result;
        }
    }
}
