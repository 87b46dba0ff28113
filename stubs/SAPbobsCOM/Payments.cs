// Stands in for the ERP client's data API: incoming and outgoing payments (ORCT / OVPM with their
// check lines RCT1 / VPM1, invoice lines RCT2 / VPM2 and credit-card lines RCT3 / VPM3).
using System;
using System.Collections.Generic;

namespace SAPbobsCOM
{
    public class Payments_Checks : CALLAZA_Lines
    {
        public string BankCode { get { return Get<string>("BankCode"); } set { Set("BankCode", value); } }
        public string CountryCode { get { return Get<string>("CountryCod"); } set { Set("CountryCod", value); } }
        public double CheckSum { get { return Get<double>("CheckSum"); } set { Set("CheckSum", value); } }
    }

    public class Payments_CreditCards : CALLAZA_Lines
    {
        public int CreditCard { get { return Get<int>("CreditCard"); } set { Set("CreditCard", value); } }
        public string CreditCardNumber { get { return Get<string>("CrCardNum"); } set { Set("CrCardNum", value); } }
        public DateTime CardValidUntil { get { return Get<DateTime>("CardValid"); } set { Set("CardValid", value); } }
        public double CreditSum { get { return Get<double>("CreditSum"); } set { Set("CreditSum", value); } }
    }

    public class Payments_Invoices : CALLAZA_Lines
    {
        public int DocEntry { get { return Get<int>("DocEntry"); } set { Set("DocEntry", value); } }
        // The paid document's object type ("13" for an invoice).
        public BoRcptInvTypes InvoiceType { get { return (BoRcptInvTypes)Get<int>("InvType"); } set { Set("InvType", ((int)value).ToString()); } }
    }

    public class Payments
    {
        private readonly Company callaza_i_clsCompany;
        private readonly string callaza_i_sTable, callaza_i_sPrefix, callaza_i_sObjType;
        private Dictionary<string, object> callaza_i_row = CALLAZA_Lines.NewRow();

        internal Payments(Company company, string sTable, string sLinePrefix, string sObjType)
        {
            callaza_i_clsCompany = company;
            callaza_i_sTable = sTable;
            callaza_i_sPrefix = sLinePrefix;
            callaza_i_sObjType = sObjType;
            Checks = new Payments_Checks();
            Invoices = new Payments_Invoices();
            CreditCards = new Payments_CreditCards();
        }

        public Payments_Checks Checks { get; private set; }
        public Payments_Invoices Invoices { get; private set; }
        public Payments_CreditCards CreditCards { get; private set; }

        public BoRcptTypes DocType
        {
            get { string s = CALLAZA_BO.Get<string>(callaza_i_row, "DocType"); return s == "A" ? BoRcptTypes.rAccount : s == "S" ? BoRcptTypes.rSupplier : BoRcptTypes.rCustomer; }
            set { callaza_i_row["DocType"] = value == BoRcptTypes.rAccount ? "A" : value == BoRcptTypes.rSupplier ? "S" : "C"; }
        }
        public string CardCode { get { return CALLAZA_BO.Get<string>(callaza_i_row, "CardCode"); } set { callaza_i_row["CardCode"] = value; } }
        public string CardName { get { return CALLAZA_BO.Get<string>(callaza_i_row, "CardName"); } set { callaza_i_row["CardName"] = value; } }
        public string DocCurrency { get { return CALLAZA_BO.Get<string>(callaza_i_row, "DocCurr"); } set { callaza_i_row["DocCurr"] = value; } }
        public double DocRate { get { return CALLAZA_BO.Get<double>(callaza_i_row, "DocRate"); } set { callaza_i_row["DocRate"] = value; } }
        public DateTime DocDate { get { return CALLAZA_BO.Get<DateTime>(callaza_i_row, "DocDate"); } set { callaza_i_row["DocDate"] = value; } }
        public DateTime DueDate { get { return CALLAZA_BO.Get<DateTime>(callaza_i_row, "DocDueDate"); } set { callaza_i_row["DocDueDate"] = value; } }
        public DateTime TaxDate { get { return CALLAZA_BO.Get<DateTime>(callaza_i_row, "TaxDate"); } set { callaza_i_row["TaxDate"] = value; } }
        public DateTime VatDate { get { return CALLAZA_BO.Get<DateTime>(callaza_i_row, "VatDate"); } set { callaza_i_row["VatDate"] = value; } }
        public int Series { get { return CALLAZA_BO.Get<int>(callaza_i_row, "Series"); } set { callaza_i_row["Series"] = value; } }
        public string JournalRemarks { get { return CALLAZA_BO.Get<string>(callaza_i_row, "JrnlMemo"); } set { callaza_i_row["JrnlMemo"] = value; } }
        public string Remarks { get { return CALLAZA_BO.Get<string>(callaza_i_row, "Comments"); } set { callaza_i_row["Comments"] = value; } }
        public string CashAccount { get { return CALLAZA_BO.Get<string>(callaza_i_row, "CashAcct"); } set { callaza_i_row["CashAcct"] = value; } }
        public double CashSum { get { return CALLAZA_BO.Get<double>(callaza_i_row, "CashSum"); } set { callaza_i_row["CashSum"] = value; } }
        public string TransferAccount { get { return CALLAZA_BO.Get<string>(callaza_i_row, "TrsfrAcct"); } set { callaza_i_row["TrsfrAcct"] = value; } }
        public double TransferSum { get { return CALLAZA_BO.Get<double>(callaza_i_row, "TrsfrSum"); } set { callaza_i_row["TrsfrSum"] = value; } }
        public string CheckAccount { get { return CALLAZA_BO.Get<string>(callaza_i_row, "CheckAcct"); } set { callaza_i_row["CheckAcct"] = value; } }

        public bool GetByKey(int DocEntry)
        {
            var rows = callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM " + Company.Quote(callaza_i_sTable) + " WHERE \"DocEntry\" = @p0", DocEntry);
            if (rows.Count == 0) return false;
            callaza_i_row = rows[0];
            Checks.CALLAZA_m_Load(LineRows("1", DocEntry));
            Invoices.CALLAZA_m_Load(LineRows("2", DocEntry));
            CreditCards.CALLAZA_m_Load(LineRows("3", DocEntry));
            return true;
        }

        private List<Dictionary<string, object>> LineRows(string sSuffix, int iDocEntry)
        {
            // Line tables keep the payment's DocEntry in "DocNum" (the invoice lines keep the paid
            // document in "DocEntry").
            var rows = callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM " + Company.Quote(callaza_i_sPrefix + sSuffix) + " WHERE \"DocNum\" = @p0 ORDER BY \"LineId\"", iDocEntry);
            foreach (var r in rows) { r.Remove("DocNum"); r.Remove("LineId"); }
            return rows;
        }

        /// <summary>
        /// Adds the payment with its lines; its DocEntry becomes the new object code. The payment
        /// must have a business partner (for customer/supplier payments) and a positive total.
        /// </summary>
        public int Add()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                double dTotal = CashSum + TransferSum;
                foreach (var r in Checks.CALLAZA_m_Filled()) dTotal += CALLAZA_BO.Get<double>(r, "CheckSum");
                foreach (var r in CreditCards.CALLAZA_m_Filled()) dTotal += CALLAZA_BO.Get<double>(r, "CreditSum");
                // The only business-partner check here is that CardCode is not empty, whereas the
                // real DI API also rejects a code that is not an existing business partner.
                if (DocType != BoRcptTypes.rAccount && CardCode == "") throw new Exception("Business partner code is missing");
                if (dTotal <= 0) throw new Exception("Total payment amount must be greater than zero");
                int iEntry = callaza_i_clsCompany.CALLAZA_m_NextKey(callaza_i_sTable, "DocEntry");
                var row = new Dictionary<string, object>(callaza_i_row, StringComparer.OrdinalIgnoreCase);
                row["DocEntry"] = iEntry;
                // DocNum is the table's next number, and Series plays no part in it, whereas the
                // real DI API takes DocNum from the numbering of the document series.
                row["DocNum"] = callaza_i_clsCompany.CALLAZA_m_NextKey(callaza_i_sTable, "DocNum");
                row["ObjType"] = callaza_i_sObjType;
                row["DocTotal"] = dTotal;
                row["UserSign"] = callaza_i_clsCompany.UserSignature;
                if (!row.ContainsKey("DocType")) row["DocType"] = "C";
                if (!row.ContainsKey("DocDate") || row["DocDate"] == null) row["DocDate"] = DateTime.Today;
                callaza_i_clsCompany.CALLAZA_m_Insert(callaza_i_sTable, row);
                InsertLines("1", Checks, iEntry);
                InsertLines("2", Invoices, iEntry);
                InsertLines("3", CreditCards, iEntry);
                callaza_i_row = row;
                callaza_i_clsCompany.SetNewKey(iEntry);
            });
        }

        private void InsertLines(string sSuffix, CALLAZA_Lines lines, int iEntry)
        {
            int iLine = 0;
            foreach (var line in lines.CALLAZA_m_Filled())
            {
                var l = new Dictionary<string, object>(line, StringComparer.OrdinalIgnoreCase);
                l["DocNum"] = iEntry;
                l["LineId"] = iLine++;
                callaza_i_clsCompany.CALLAZA_m_Insert(callaza_i_sPrefix + sSuffix, l);
            }
        }
    }
}
