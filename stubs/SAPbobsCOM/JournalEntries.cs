// Stands in for the ERP client's data API: journal entries (OJDT with lines JDT1): add, read,
// update of the header dates, and cancel by a reversing entry.
using System;
using System.Collections.Generic;

namespace SAPbobsCOM
{
    public class JournalEntries_Lines : CALLAZA_Lines
    {
        public string AccountCode { get { return Get<string>("Account"); } set { Set("Account", value); } }
        public string ShortName { get { return Get<string>("ShortName"); } set { Set("ShortName", value); } }
        public double Debit { get { return Get<double>("Debit"); } set { Set("Debit", value); } }
        public double Credit { get { return Get<double>("Credit"); } set { Set("Credit", value); } }
        public double FCDebit { get { return Get<double>("FCDebit"); } set { Set("FCDebit", value); } }
        public double FCCredit { get { return Get<double>("FCCredit"); } set { Set("FCCredit", value); } }
        public string FCCurrency { get { return Get<string>("FCCurrency"); } set { Set("FCCurrency", value); } }
        public string Reference1 { get { return Get<string>("Ref1"); } set { Set("Ref1", value); } }
        public string Reference2 { get { return Get<string>("Ref2"); } set { Set("Ref2", value); } }
        public string LineMemo { get { return Get<string>("LineMemo"); } set { Set("LineMemo", value); } }
    }

    public class JournalEntries
    {
        private readonly Company callaza_i_clsCompany;
        private Dictionary<string, object> callaza_i_row = CALLAZA_Lines.NewRow();

        internal JournalEntries(Company company)
        {
            callaza_i_clsCompany = company;
            Lines = new JournalEntries_Lines();
        }

        public JournalEntries_Lines Lines { get; private set; }

        public DateTime ReferenceDate { get { return CALLAZA_BO.Get<DateTime>(callaza_i_row, "RefDate"); } set { callaza_i_row["RefDate"] = value; } }
        public DateTime DueDate { get { return CALLAZA_BO.Get<DateTime>(callaza_i_row, "DueDate"); } set { callaza_i_row["DueDate"] = value; } }
        public DateTime TaxDate { get { return CALLAZA_BO.Get<DateTime>(callaza_i_row, "TaxDate"); } set { callaza_i_row["TaxDate"] = value; } }
        public DateTime VatDate { get { return CALLAZA_BO.Get<DateTime>(callaza_i_row, "VatDate"); } set { callaza_i_row["VatDate"] = value; } }
        public string Reference { get { return CALLAZA_BO.Get<string>(callaza_i_row, "Ref1"); } set { callaza_i_row["Ref1"] = value; } }
        public string Reference2 { get { return CALLAZA_BO.Get<string>(callaza_i_row, "Ref2"); } set { callaza_i_row["Ref2"] = value; } }
        public string Memo { get { return CALLAZA_BO.Get<string>(callaza_i_row, "Memo"); } set { callaza_i_row["Memo"] = value; } }

        public bool GetByKey(int TransId)
        {
            var rows = callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM \"OJDT\" WHERE \"TransId\" = @p0", TransId);
            if (rows.Count == 0) return false;
            callaza_i_row = rows[0];
            Lines.CALLAZA_m_Load(callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM \"JDT1\" WHERE \"TransId\" = @p0 ORDER BY \"Line_ID\"", TransId));
            return true;
        }

        /// <summary>
        /// Adds the entry; its TransId becomes the new object code. Debits and credits must
        /// balance. A line without an account posts to the partner's control account (the
        /// partner is its ShortName), or to the ShortName as an account.
        /// </summary>
        public int Add()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                var lines = new List<Dictionary<string, object>>(Lines.CALLAZA_m_Filled());
                double dDebit = 0, dCredit = 0;
                foreach (var l in lines) { dDebit += CALLAZA_BO.Get<double>(l, "Debit"); dCredit += CALLAZA_BO.Get<double>(l, "Credit"); }
                if (lines.Count < 2 || Math.Round(dDebit - dCredit, 6) != 0) throw new Exception("Unbalanced transaction");
                CALLAZA_m_Insert(callaza_i_row, lines);
            });
        }

        private void CALLAZA_m_Insert(Dictionary<string, object> header, List<Dictionary<string, object>> lines)
        {
            int iTransId = callaza_i_clsCompany.CALLAZA_m_NextKey("OJDT", "TransId");
            var row = new Dictionary<string, object>(header, StringComparer.OrdinalIgnoreCase);
            row["TransId"] = iTransId;
            row["Number"] = callaza_i_clsCompany.CALLAZA_m_NextKey("OJDT", "Number");
            row["TransType"] = "30";
            row["UserSign"] = callaza_i_clsCompany.UserSignature;
            if (!row.ContainsKey("RefDate") || row["RefDate"] == null) row["RefDate"] = DateTime.Today;
            double dTotal = 0;
            foreach (var l in lines) dTotal += CALLAZA_BO.Get<double>(l, "Debit");
            row["LocTotal"] = dTotal;
            callaza_i_clsCompany.CALLAZA_m_Insert("OJDT", row);
            int iLine = 0;
            foreach (var line in lines)
            {
                var l = new Dictionary<string, object>(line, StringComparer.OrdinalIgnoreCase);
                string sShort = CALLAZA_BO.Get<string>(l, "ShortName");
                if (CALLAZA_BO.Get<string>(l, "Account") == "")
                {
                    object oCtrl = callaza_i_clsCompany.CALLAZA_m_Scalar("SELECT \"DebPayAcct\" FROM \"OCRD\" WHERE \"CardCode\" = @p0", sShort);
                    l["Account"] = oCtrl != null ? oCtrl : sShort;
                }
                if (sShort == "") l["ShortName"] = l["Account"];
                l["TransId"] = iTransId;
                l["Line_ID"] = iLine++;
                l["RefDate"] = row["RefDate"];
                if (row.ContainsKey("DueDate")) l["DueDate"] = row["DueDate"];
                if (row.ContainsKey("TaxDate")) l["TaxDate"] = row["TaxDate"];
                if (row.ContainsKey("VatDate")) l["VatDate"] = row["VatDate"];
                l["TransType"] = row["TransType"];
                callaza_i_clsCompany.CALLAZA_m_Insert("JDT1", l);
            }
            callaza_i_row = row;
            callaza_i_clsCompany.SetNewKey(iTransId);
        }

        /// <summary>Writes the header's dates, references and memo of the entry read by GetByKey.</summary>
        public int Update()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (string s in new[] { "TransId", "RefDate", "DueDate", "TaxDate", "VatDate", "Ref1", "Ref2", "Memo" })
                    if (callaza_i_row.ContainsKey(s)) row[s] = callaza_i_row[s];
                callaza_i_clsCompany.CALLAZA_m_Update("OJDT", row, "TransId");
                var dates = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (string s in new[] { "TransId", "RefDate", "DueDate", "TaxDate", "VatDate" })
                    if (callaza_i_row.ContainsKey(s)) dates[s] = callaza_i_row[s];
                callaza_i_clsCompany.CALLAZA_m_Update("JDT1", dates, "TransId");
            });
        }

        /// <summary>
        /// Cancels the entry read by GetByKey with a reversing entry (debits and credits swapped)
        /// on its ReferenceDate; the new entry's TransId becomes the new object code and both
        /// entries point to each other in "StornoToTr".
        /// </summary>
        public int Cancel()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                int iOrig = CALLAZA_BO.Get<int>(callaza_i_row, "TransId");
                if (CALLAZA_BO.Get<int>(callaza_i_row, "StornoToTr") != 0) throw new Exception("The entry is already cancelled");
                var header = CALLAZA_Lines.NewRow();
                foreach (string s in new[] { "RefDate", "DueDate", "TaxDate", "VatDate", "Ref1", "Ref2", "Memo" })
                    if (callaza_i_row.ContainsKey(s)) header[s] = callaza_i_row[s];
                header["StornoToTr"] = iOrig;
                var lines = new List<Dictionary<string, object>>();
                foreach (var l in Lines.CALLAZA_m_Filled())
                {
                    var r = CALLAZA_Lines.NewRow();
                    foreach (string s in new[] { "Account", "ShortName", "FCCurrency", "Ref1", "Ref2", "LineMemo" })
                        if (l.ContainsKey(s)) r[s] = l[s];
                    r["Debit"] = l.ContainsKey("Credit") ? l["Credit"] : null;
                    r["Credit"] = l.ContainsKey("Debit") ? l["Debit"] : null;
                    r["FCDebit"] = l.ContainsKey("FCCredit") ? l["FCCredit"] : null;
                    r["FCCredit"] = l.ContainsKey("FCDebit") ? l["FCDebit"] : null;
                    lines.Add(r);
                }
                CALLAZA_m_Insert(header, lines);
                callaza_i_clsCompany.CALLAZA_m_Execute("UPDATE \"OJDT\" SET \"StornoToTr\" = @p0 WHERE \"TransId\" = @p1", callaza_i_row["TransId"], iOrig);
            });
        }
    }
}
