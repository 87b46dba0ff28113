// Stands in for the ERP client's data API: business partners (OCRD) with their bank accounts
// (OCRB), and house banks' bank list (ODSC).
using System;
using System.Collections.Generic;

namespace SAPbobsCOM
{
    public class UserFields
    {
        internal UserFields(Dictionary<string, object> row) { Fields = new Fields(row); }

        public Fields Fields { get; private set; }
    }

    public class BPBankAccounts : CALLAZA_Lines
    {
        public string BankCode { get { return Get<string>("BankCode"); } set { Set("BankCode", value); } }
        public string Country { get { return Get<string>("Country"); } set { Set("Country", value); } }
        public string BICSwiftCode { get { return Get<string>("SwiftNum"); } set { Set("SwiftNum", value); } }
        public string AccountNo { get { return Get<string>("Account"); } set { Set("Account", value); } }
        public string IBAN { get { return Get<string>("IBAN"); } set { Set("IBAN", value); } }

        // The user fields (U_...) of the current line.
        public UserFields UserFields { get { return new UserFields(Row); } }
    }

    /// <summary>
    /// Offers only GetByKey, Update and bank accounts. The data API's business partner also has
    /// Add, Remove and header properties such as CardCode and CardName, which this stub lacks.
    /// </summary>
    public class BusinessPartners
    {
        private readonly Company callaza_i_clsCompany;
        private Dictionary<string, object> callaza_i_row = CALLAZA_Lines.NewRow();

        internal BusinessPartners(Company company)
        {
            callaza_i_clsCompany = company;
            BPBankAccounts = new BPBankAccounts();
        }

        public BPBankAccounts BPBankAccounts { get; private set; }

        public bool GetByKey(string CardCode)
        {
            var rows = callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM \"OCRD\" WHERE \"CardCode\" = @p0", CardCode);
            if (rows.Count == 0) return false;
            callaza_i_row = rows[0];
            BPBankAccounts.CALLAZA_m_Load(callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM \"OCRB\" WHERE \"CardCode\" = @p0 ORDER BY \"AbsEntry\"", CardCode));
            return true;
        }

        /// <summary>Writes the partner read by GetByKey: its row and its bank accounts (new ones are added).</summary>
        public int Update()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                string sCardCode = CALLAZA_BO.Get<string>(callaza_i_row, "CardCode");
                callaza_i_clsCompany.CALLAZA_m_Update("OCRD", callaza_i_row, "CardCode");
                foreach (var line in BPBankAccounts.CALLAZA_m_Filled())
                {
                    if (line.ContainsKey("AbsEntry") && line["AbsEntry"] != null)
                    {
                        callaza_i_clsCompany.CALLAZA_m_Update("OCRB", line, "AbsEntry");
                        continue;
                    }
                    if (CALLAZA_BO.Get<string>(line, "BankCode") == "" || CALLAZA_BO.Get<string>(line, "Account") == "")
                        throw new Exception("Bank code and account number are required for a bank account");
                    line["AbsEntry"] = callaza_i_clsCompany.CALLAZA_m_NextKey("OCRB", "AbsEntry");
                    line["CardCode"] = sCardCode;
                    callaza_i_clsCompany.CALLAZA_m_Insert("OCRB", line);
                }
            });
        }
    }

    /// <summary>The bank list (ODSC): a new bank is added by code and country.</summary>
    public class Banks
    {
        private readonly Company callaza_i_clsCompany;
        private readonly Dictionary<string, object> callaza_i_row = CALLAZA_Lines.NewRow();

        internal Banks(Company company) { callaza_i_clsCompany = company; }

        public string BankCode { get { return CALLAZA_BO.Get<string>(callaza_i_row, "BankCode"); } set { callaza_i_row["BankCode"] = value; } }
        public string BankName { get { return CALLAZA_BO.Get<string>(callaza_i_row, "BankName"); } set { callaza_i_row["BankName"] = value; } }
        public string SwiftNo { get { return CALLAZA_BO.Get<string>(callaza_i_row, "SwiftNum"); } set { callaza_i_row["SwiftNum"] = value; } }
        public string CountryCode { get { return CALLAZA_BO.Get<string>(callaza_i_row, "CountryCod"); } set { callaza_i_row["CountryCod"] = value; } }

        public int Add()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                if (BankCode == "" || CountryCode == "") throw new Exception("Bank code and country are required");
                if (callaza_i_clsCompany.CALLAZA_m_Scalar("SELECT 1 FROM \"ODSC\" WHERE \"BankCode\" = @p0 AND \"CountryCod\" = @p1", BankCode, CountryCode) != null)
                    throw new Exception("Bank code " + BankCode + " already exists for country " + CountryCode);
                int iEntry = callaza_i_clsCompany.CALLAZA_m_NextKey("ODSC", "AbsEntry");
                callaza_i_row["AbsEntry"] = iEntry;
                callaza_i_clsCompany.CALLAZA_m_Insert("ODSC", callaza_i_row);
                callaza_i_clsCompany.SetNewKey(iEntry);
            });
        }
    }
}
