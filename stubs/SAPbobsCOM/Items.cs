// Stands in for the ERP client's data API: items (OITM) with their prices per price list (ITM1),
// attachments (OATC / ATC1), choose-from-list layouts (OCFL / CFL1) and the bridge object
// (system permissions from USR3).
using System;
using System.Collections.Generic;
using System.IO;

namespace SAPbobsCOM
{
    public class Items_Prices : CALLAZA_Lines
    {
        public int PriceList { get { return Get<int>("PriceList"); } set { Set("PriceList", value); } }
        public double Price { get { return Get<double>("Price"); } set { Set("Price", value); } }
        public string Currency { get { return Get<string>("Currency"); } set { Set("Currency", value); } }
    }

    public class Items
    {
        private readonly Company callaza_i_clsCompany;
        private Dictionary<string, object> callaza_i_row = CALLAZA_Lines.NewRow();

        internal Items(Company company)
        {
            callaza_i_clsCompany = company;
            PriceList = new Items_Prices();
        }

        public Items_Prices PriceList { get; private set; }

        public bool GetByKey(string ItemCode)
        {
            var rows = callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM \"OITM\" WHERE \"ItemCode\" = @p0", ItemCode);
            if (rows.Count == 0) return false;
            callaza_i_row = rows[0];
            PriceList.CALLAZA_m_Load(callaza_i_clsCompany.CALLAZA_m_Rows("SELECT * FROM \"ITM1\" WHERE \"ItemCode\" = @p0 ORDER BY \"PriceList\"", ItemCode));
            return true;
        }

        /// <summary>Writes the item read by GetByKey and its prices.</summary>
        public int Update()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                callaza_i_clsCompany.CALLAZA_m_Update("OITM", callaza_i_row, "ItemCode");
                foreach (var line in PriceList.CALLAZA_m_Filled())
                    callaza_i_clsCompany.CALLAZA_m_Update("ITM1", line, "ItemCode", "PriceList");
            });
        }
    }

    public class Attachments2_Lines : CALLAZA_Lines
    {
        public string SourcePath { get { return Get<string>("srcPath"); } set { Set("srcPath", value); } }
        public string FileName { get { return Get<string>("FileName"); } set { Set("FileName", value); } }
        public string FileExtension { get { return Get<string>("FileExt"); } set { Set("FileExt", value); } }
        public BoYesNoEnum Override { get { return Get<string>("Override") == "Y" ? BoYesNoEnum.tYES : BoYesNoEnum.tNO; } set { Set("Override", CALLAZA_BO.YN(value)); } }
    }

    /// <summary>An attachment entry: lines naming files; each file must exist at its source path.</summary>
    public class Attachments2
    {
        private readonly Company callaza_i_clsCompany;

        internal Attachments2(Company company)
        {
            callaza_i_clsCompany = company;
            Lines = new Attachments2_Lines();
        }

        public Attachments2_Lines Lines { get; private set; }

        public int Add()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                int iEntry = callaza_i_clsCompany.CALLAZA_m_NextKey("OATC", "AbsEntry");
                var header = CALLAZA_Lines.NewRow();
                header["AbsEntry"] = iEntry;
                callaza_i_clsCompany.CALLAZA_m_Insert("OATC", header);
                int iLine = 1;
                foreach (var line in Lines.CALLAZA_m_Filled())
                {
                    string sFile = Path.Combine(CALLAZA_BO.Get<string>(line, "srcPath"), CALLAZA_BO.Get<string>(line, "FileName") + "." + CALLAZA_BO.Get<string>(line, "FileExt"));
                    // The file is only checked for and is never copied. The library's Add copies
                    // each attachment file into the company's attachments folder.
                    if (!File.Exists(sFile)) throw new FileNotFoundException("Attachment file not found: " + sFile);
                    var l = new Dictionary<string, object>(line, StringComparer.OrdinalIgnoreCase);
                    l["AbsEntry"] = iEntry;
                    l["Line"] = iLine++;
                    l["Date"] = DateTime.Today;
                    l["UsrID"] = callaza_i_clsCompany.UserSignature;
                    callaza_i_clsCompany.CALLAZA_m_Insert("ATC1", l);
                }
                callaza_i_clsCompany.SetNewKey(iEntry);
            });
        }
    }

    public class ChooseFromList_Lines : CALLAZA_Lines
    {
        public string FieldNo { get { return Get<string>("FieldNo"); } set { Set("FieldNo", value); } }
        public string DisplayedName { get { return Get<string>("DispName"); } set { Set("DispName", value); } }
        public BoYesNoEnum ShowType { get { return Get<string>("ShowType") == "Y" ? BoYesNoEnum.tYES : BoYesNoEnum.tNO; } set { Set("ShowType", CALLAZA_BO.YN(value)); } }
        public int VisualIndex { get { return Get<int>("VisIndex"); } set { Set("VisIndex", value); } }

        // A new layout has no lines until Add.
        internal void CALLAZA_m_Clear() { callaza_i_lsRows.Clear(); callaza_i_iCurrent = 0; }
    }

    /// <summary>The columns a choose-from-list of an object shows (OCFL with lines CFL1).</summary>
    public class ChooseFromList
    {
        private readonly Company callaza_i_clsCompany;

        internal ChooseFromList(Company company)
        {
            callaza_i_clsCompany = company;
            ChooseFromList_Lines = new ChooseFromList_Lines();
            ChooseFromList_Lines.CALLAZA_m_Clear();
        }

        public string ObjectName { get; set; } = "";

        public ChooseFromList_Lines ChooseFromList_Lines { get; private set; }

        public bool GetByKey(string ObjectName)
        {
            if (callaza_i_clsCompany.CALLAZA_m_Scalar("SELECT 1 FROM \"OCFL\" WHERE \"ObjName\" = @p0", ObjectName) == null) return false;
            this.ObjectName = ObjectName;
            ChooseFromList_Lines.CALLAZA_m_Load(callaza_i_clsCompany.CALLAZA_m_Rows("SELECT \"FieldNo\", \"DispName\", \"ShowType\", \"VisIndex\" FROM \"CFL1\" WHERE \"ObjName\" = @p0 ORDER BY \"LineNum\"", ObjectName));
            return true;
        }

        public int Add()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                callaza_i_clsCompany.CALLAZA_m_Execute("INSERT INTO \"OCFL\" (\"ObjName\") VALUES (@p0)", ObjectName);
                CALLAZA_m_SaveLines();
            });
        }

        public int Update()
        {
            return CALLAZA_BO.Try(callaza_i_clsCompany, () =>
            {
                callaza_i_clsCompany.CALLAZA_m_Execute("DELETE FROM \"CFL1\" WHERE \"ObjName\" = @p0", ObjectName);
                CALLAZA_m_SaveLines();
            });
        }

        private void CALLAZA_m_SaveLines()
        {
            int iLine = 0;
            foreach (var line in ChooseFromList_Lines.CALLAZA_m_Filled())
            {
                var l = new Dictionary<string, object>(line, StringComparer.OrdinalIgnoreCase);
                l["ObjName"] = ObjectName;
                l["LineNum"] = iLine++;
                callaza_i_clsCompany.CALLAZA_m_Insert("CFL1", l);
            }
        }
    }

    /// <summary>The bridge object: queries the client answers itself.</summary>
    public class SBObob
    {
        private readonly Company callaza_i_clsCompany;

        internal SBObob(Company company) { callaza_i_clsCompany = company; }

        /// <summary>
        /// The user's permission on a permission key ("1" full, "2" read only, "3" none,
        /// "6" not defined) from USR3; a superuser has full permission on everything.
        /// </summary>
        public Recordset GetSystemPermission(string UserCode, string PermissionID)
        {
            Recordset rs = new Recordset(callaza_i_clsCompany);
            rs.DoQuery("SELECT CASE WHEN u.\"SUPERUSER\" = 'Y' THEN '1' ELSE COALESCE((SELECT p.\"Permission\" FROM \"USR3\" p WHERE p.\"UserLink\" = u.\"USERID\" AND p.\"PermId\" = @p1), '6') END AS \"Permission\" FROM \"OUSR\" u WHERE u.\"USER_CODE\" = @p0", UserCode, PermissionID);
            return rs;
        }
    }
}
