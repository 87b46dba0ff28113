using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // The settings forms of LEGVYKAZY (VAT line and group settings per template,
    // balance-sheet and P&L rows with their account pickers, correcting-document kinds, units table)
    // and the buttons on the client's journal entry (392), partner (134) and general settings (138)
    // forms. The menus without a demo check are opened by their UID; behind the demo check the forms
    // are made by the add-on's own loader. The templates, accounts and tax groups the forms read are
    // test data made here.
    [Collection("LEGVYKAZY")]
    public class SettingsJobsTests : IDisposable
    {
        private readonly LegvFixture callaza_i_fixture;

        public SettingsJobsTests(LegvFixture fixture)
        {
            callaza_i_fixture = fixture;
            Templates();
        }

        public void Dispose()
        {
            System.Collections.ArrayList forms = new System.Collections.ArrayList();
            foreach (SAPbouiCOM.Form form in callaza_i_fixture.App.Forms)
            {
                forms.Add(form);
            }
            foreach (SAPbouiCOM.Form form in forms)
            {
                form.Close();
            }
        }

        private CALLAZA.LEGVYKAZY.CALLAZA_AddOn Legv { get { return callaza_i_fixture.Legv; } }

        // Runs client actions (one a line, as the start program reads them) and gives what the
        // client printed meanwhile; every action must be one the user can do.
        private string Run(string actions)
        {
            string output = callaza_i_fixture.Run(actions);
            Assert.False(output.Contains("[host error]"), output);
            return output;
        }

        // Makes a form through the add-on's own loader, as its menu does behind the demo check;
        // gives the client form's UID.
        private string Open(string formName)
        {
            return Legv.CALLAZA_m_CreateForm(formName, Legv.CALLAZA_p_Menu).CALLAZA_p_SboForm.UniqueID;
        }

        private SAPbouiCOM.Form Form(string uid)
        {
            return callaza_i_fixture.App.Forms.Item(uid);
        }

        // The form of a type that was opened last.
        private SAPbouiCOM.Form Last(string formType)
        {
            SAPbouiCOM.Form last = null;
            foreach (SAPbouiCOM.Form form in callaza_i_fixture.App.Forms)
            {
                if (form.TypeEx == formType)
                {
                    last = form;
                }
            }
            Assert.True(last != null, formType + " is not open");
            return last;
        }

        private string Value(string uid, string item)
        {
            object specific = Form(uid).Items.Item(item).Specific;
            return specific is SAPbouiCOM.ComboBox ? ((SAPbouiCOM.ComboBox)specific).Value : ((SAPbouiCOM.EditText)specific).Value;
        }

        private string Cell(string uid, string matrix, string column, int row)
        {
            return ((SAPbouiCOM.EditText)((SAPbouiCOM.Matrix)Form(uid).Items.Item(matrix).Specific).Columns.Item(column).Cells.Item(row).Specific).Value;
        }

        private int Rows(string uid, string matrix)
        {
            return ((SAPbouiCOM.Matrix)Form(uid).Items.Item(matrix).Specific).RowCount;
        }

        // The report templates, lines, tax groups and accounts that the settings forms list.
        private void Templates()
        {
            string[][] templates = {
                // Code (= its name), kind, country, currency, PRT, own KV columns
                new[] { "dph2011sk_1", "1", "SK", "EUR", "", "0" }, new[] { "dph2010sk_1", "1", "SK", "EUR", "", "0" },
                new[] { "dph2013cz_1", "1", "CZ", "CZK", "", "0" }, new[] { "50", "5", "SK", "EUR", "", "1" },
                new[] { "suvaha2014sk_1", "2", "SK", "EUR", "", "0" }, new[] { "suvaha2020sk_1", "2", "SK", "EUR", "6", "0" },
                new[] { "uzmuj2014sk_1", "2", "SK", "EUR", "", "0" }, new[] { "vzs2014sk_1", "3", "SK", "EUR", "", "0" },
                new[] { "vykazZiStROPO2006sk_1", "3", "SK", "EUR", "", "0" } };
            foreach (string[] t in templates)
            {
                callaza_i_fixture.Query("DELETE FROM \"@CALLAZA_VSAB\" WHERE \"Code\" = @p0", t[0]);
                callaza_i_fixture.Query("INSERT INTO \"@CALLAZA_VSAB\" (\"Code\", \"Name\", \"U_CALLAZA_TLAC\", \"U_CALLAZA_STAT\", \"U_CALLAZA_MENA\", \"U_CALLAZA_PRT\", \"U_CALLAZA_KKV\") VALUES (@p0, @p0, @p1, @p2, @p3, @p4, @p5)", t);
            }
            callaza_i_fixture.Query("DELETE FROM \"@CALLAZA_VKOL\"");
            callaza_i_fixture.Query("INSERT INTO \"@CALLAZA_VKOL\" (\"Code\", \"Name\", \"U_CALLAZA_SAB\", \"U_CALLAZA_STAT\", \"U_CALLAZA_DRUH\", \"U_CALLAZA_RIAD\") VALUES ('1', 'Základ 20 %', '', 'SK', 'Z', '03'), ('2', 'Daň 20 %', '', 'SK', 'D', '04')");
            callaza_i_fixture.Query("DELETE FROM \"@CALLAZA_VTXT\" WHERE \"U_CALLAZA_RPT\" = '50'");
            foreach (string line in new[] { "A.1", "A.2", "C.1" })
            {
                callaza_i_fixture.Query("INSERT INTO \"@CALLAZA_VTXT\" (\"Code\", \"Name\", \"U_CALLAZA_RPT\", \"U_CALLAZA_LNG\", \"U_CALLAZA_ITM\", \"U_CALLAZA_OBS\") VALUES (@p0, @p0, '50', @p1, @p2, @p2)",
                    "KV" + line, CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng, line);
            }
            callaza_i_fixture.Query("DELETE FROM \"OVTG\" WHERE \"Code\" IN ('V20', 'U20')");
            callaza_i_fixture.Query("INSERT INTO \"OVTG\" (\"Code\", \"Name\", \"Category\", \"Rate\") VALUES ('V20', 'Výstup 20 %', 'O', 20), ('U20', 'Vstup 20 %', 'I', 20)");
            callaza_i_fixture.Query("DELETE FROM \"OACT\" WHERE \"AcctCode\" IN ('021000', '501000', '501100', '601000')");
            callaza_i_fixture.Query("INSERT INTO \"OACT\" (\"AcctCode\", \"AcctName\", \"Postable\", \"Levels\") VALUES ('021000', 'Stavby', 'Y', 1), ('501000', 'Materiál', 'Y', 1), ('501100', 'Materiál II', 'Y', 1), ('601000', 'Tržby', 'Y', 1)");
        }

        // VAT line settings: a row of a tax group of the chosen template is saved into @CALLAZA_VNDS and
        // shown in the tab's matrix.
        [Fact]
        public void VatGroupSettingsAreSavedPerTemplate()
        {
            callaza_i_fixture.Query("DELETE FROM \"@CALLAZA_VNDS\" WHERE \"U_CALLAZA_SAB\" = 'dph2011sk_1'");
            string output = Run("menu CALLAZA_LV_NastavSkupDPH\nset active CALLAZA_CDSAB dph2011sk_1\nset active CALLAZA_CDDS V20\nset active CALLAZA_CZD 03\nset active CALLAZA_CDAN 04\nclick active CALLAZA_BPR\n");
            Assert.Equal("CALLAZA_FDNSDPH", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
            Assert.False(output.Contains("[message]"), output);
            DataTable dt = callaza_i_fixture.Query("SELECT \"U_CALLAZA_DS\", \"U_CALLAZA_ZD\", \"U_CALLAZA_DAN\", \"U_CALLAZA_KP\" FROM \"@CALLAZA_VNDS\" WHERE \"U_CALLAZA_SAB\" = 'dph2011sk_1'");
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal(new object[] { "V20", "03", "04", "1" }, dt.Rows[0].ItemArray);
            string uid = callaza_i_fixture.App.Forms.ActiveForm.UniqueID;
            Assert.Equal(1, Rows(uid, "CALLAZA_MDPH"));
            Assert.Equal("V20", Cell(uid, "CALLAZA_MDPH", "Col2", 1));
        }

        // A row needs a tax group; a tax group kept already is overwritten only when the user says so.
        [Fact]
        public void VatGroupSettingsNeedATaxGroupAndAskBeforeOverwriting()
        {
            callaza_i_fixture.Query("DELETE FROM \"@CALLAZA_VNDS\" WHERE \"U_CALLAZA_SAB\" = 'dph2011sk_1'");
            callaza_i_fixture.Query("INSERT INTO \"@CALLAZA_VNDS\" (\"Code\", \"Name\", \"U_CALLAZA_SAB\", \"U_CALLAZA_DS\", \"U_CALLAZA_ZD\") VALUES ('90000001', '90000001', 'dph2011sk_1', 'V20', '')");
            string output = Run("menu CALLAZA_LV_NastavSkupDPH\nset active CALLAZA_CDSAB dph2011sk_1\nclick active CALLAZA_BPR\n");
            Assert.Contains("[message] Vyberte daňovú skupinu.", output);
            output = Run("set active CALLAZA_CDDS V20\nset active CALLAZA_CZD 03\nanswer 2\nclick active CALLAZA_BPR\n");
            Assert.Contains("[message] Nastavenie pre túto daňovú skupinu je už uložené. Prepísať ho? [Prepísať|Zrušiť] -> 2", output);
            Assert.Equal("", callaza_i_fixture.Query("SELECT \"U_CALLAZA_ZD\" FROM \"@CALLAZA_VNDS\" WHERE \"Code\" = '90000001'").Rows[0][0]);
            Run("answer 1\nclick active CALLAZA_BPR\n");
            Assert.Equal("03", callaza_i_fixture.Query("SELECT \"U_CALLAZA_ZD\" FROM \"@CALLAZA_VNDS\" WHERE \"Code\" = '90000001'").Rows[0][0]);
        }

        // Copying the settings to another template is done by a stored procedure, which is not
        // shipped: the job stops there with its error. Copying onto the same template is refused.
        [Fact]
        public void VatGroupSettingsCopyStopsAtItsStoredProcedure()
        {
            string output = Run("menu CALLAZA_LV_NastavSkupDPH\nset active CALLAZA_CDSAB dph2011sk_1\nset active CALLAZA_CSAB2 dph2011sk_1\nclick active CALLAZA_BK\n");
            Assert.Contains("[message] Nastavenia sa nedajú kopírovať do tej istej šablóny.", output);
            output = Run("set active CALLAZA_CSAB2 dph2010sk_1\nanswer 1\nclick active CALLAZA_BK\n");
            Assert.Contains("Skopírovať nastavenia do šablóny dph2010sk_1?", output);
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_DPH_KopirujNDS.* does not exist", output);
        }

        // A template in another currency than the company's needs the VAT module of its country; without
        // the licence the choice is refused and the template chosen before stays.
        [Fact]
        public void ForeignCurrencyTemplateNeedsItsModule()
        {
            string output = Run("menu CALLAZA_LV_NastavSkupDPH\nset active CALLAZA_CDSAB dph2011sk_1\nset active CALLAZA_CDSAB dph2013cz_1\n");
            Assert.Contains("[message] Modul DPHCZ nie je povolený.", output);
            Assert.Equal("dph2011sk_1", Value(callaza_i_fixture.App.Forms.ActiveForm.UniqueID, "CALLAZA_CDSAB"));
        }

        // KV tab: the lines of the KV template come from its texts; the summary statement flag can be
        // set only for line A.2.
        [Fact]
        public void KvSummaryStatementFlagOnlyForLineA2()
        {
            Run("menu CALLAZA_LV_NastavSkupDPH\nclick active CALLAZA_FKV\nset active CALLAZA_CKSAB 50\nset active CALLAZA_CSKVR A.2\n");
            SAPbouiCOM.Form form = callaza_i_fixture.App.Forms.ActiveForm;
            Assert.True(form.Items.Item("CALLAZA_HSKSP").Enabled);
            Run("set active CALLAZA_CSKVR A.1\n");
            Assert.False(form.Items.Item("CALLAZA_HSKSP").Enabled);
        }

        // Balance-sheet rows: a row of the chosen template is saved into @CALLAZA_VPSU, and the list
        // of the template's rows (CALLAZA_FDSUVE1) shows it.
        [Fact]
        public void BalanceSheetRowIsSavedAndListed()
        {
            callaza_i_fixture.Query("DELETE FROM \"@CALLAZA_VPSU\" WHERE \"U_CALLAZA_SAB\" = 'suvaha2014sk_1'");
            string uid = Open("CALLAZA_FDSUVE");
            string output = Run("set " + uid + " CALLAZA_CSAB suvaha2014sk_1\nset " + uid + " CALLAZA_ECR 2\nset " + uid + " CALLAZA_EOR Stavby\nset " + uid + " CALLAZA_EAKT1 021\nclick " + uid + " CALLAZA_BPR\n");
            Assert.False(output.Contains("[message]"), output);
            DataTable dt = callaza_i_fixture.Query("SELECT \"U_CALLAZA_CR\", \"U_CALLAZA_OR\", \"U_CALLAZA_AKT1\", \"U_CALLAZA_PSR\", \"U_CALLAZA_PZ\" FROM \"@CALLAZA_VPSU\" WHERE \"U_CALLAZA_SAB\" = 'suvaha2014sk_1'");
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal(new object[] { "2", "Stavby", "021", "0", "N" }, dt.Rows[0].ItemArray);
            Assert.Equal(1, Rows(uid, "CALLAZA_MPSUV"));
            Run("click " + uid + " CALLAZA_BZU\n");
            SAPbouiCOM.Form list = Last("CALLAZA_FDSUVE1");
            SAPbouiCOM.DataTable rows = list.DataSources.DataTables.Item("Nastavenia");
            Assert.Equal(1, rows.Rows.Count);
            Assert.Equal("2", rows.GetValue("Kod", 0).ToString());
        }

        // A row takes either asset accounts or the liability account; a template of the module UZMUJ
        // is refused without its licence.
        [Fact]
        public void BalanceSheetRowTakesOneSideAndTemplatesNeedTheirModule()
        {
            string uid = Open("CALLAZA_FDSUVE");
            string output = Run("set " + uid + " CALLAZA_CSAB suvaha2014sk_1\nset " + uid + " CALLAZA_ECR 3\nset " + uid + " CALLAZA_EAKT1 021\nset " + uid + " CALLAZA_EPAS5 411\nclick " + uid + " CALLAZA_BPR\n");
            Assert.Contains("[message] Vyplňte buď účty aktív (brutto, korekcia), alebo účet pasív.", output);
            output = Run("set " + uid + " CALLAZA_CSAB uzmuj2014sk_1\n");
            Assert.Contains("[message] Modul UZMUJ nie je povolený.", output);
            Assert.Equal("suvaha2014sk_1", Value(uid, "CALLAZA_CSAB"));
        }

        // Templates of kind 6 keep the accounts of a row part: CALLAZA_FVU2 lists the accounts under
        // the row's account (ending with A), the ticked ones are saved into @CALLAZA_VPNU with the row.
        // An account without the A has no list.
        [Fact]
        public void BalanceSheetRowKeepsThePickedAccounts()
        {
            callaza_i_fixture.Query("DELETE FROM \"@CALLAZA_VPSU\" WHERE \"U_CALLAZA_SAB\" = 'suvaha2020sk_1'");
            callaza_i_fixture.Query("DELETE FROM \"@CALLAZA_VPNU\" WHERE \"U_CALLAZA_SAB\" = 'suvaha2020sk_1'");
            string uid = Open("CALLAZA_FDSUVE");
            string output = Run("set " + uid + " CALLAZA_CSAB suvaha2020sk_1\nset " + uid + " CALLAZA_ECR 5\nset " + uid + " CALLAZA_EAKT1 501\nclick " + uid + " CALLAZA_BAKT1\n");
            Assert.Contains("[message] Účty sa vyberajú len k účtu, ktorý sa končí písmenom A.", output);
            output = Run("set " + uid + " CALLAZA_EAKT1 501A\nclick " + uid + " CALLAZA_BAKT1\n");
            SAPbouiCOM.Form picker = Last("CALLAZA_FVU2");
            Assert.Equal(2, Rows(picker.UniqueID, "CALLAZA_MUCT"));
            Assert.Equal("501100", Cell(picker.UniqueID, "CALLAZA_MUCT", "Col2", 2));
            output += Run("select " + picker.UniqueID + " CALLAZA_MUCT 2 Col1\nclick " + picker.UniqueID + " 1\nclick " + uid + " CALLAZA_BPR\n");
            Assert.False(output.Contains("[message]"), output);
            DataTable row = callaza_i_fixture.Query("SELECT \"Code\" FROM \"@CALLAZA_VPSU\" WHERE \"U_CALLAZA_SAB\" = 'suvaha2020sk_1' AND \"U_CALLAZA_AKT1\" = '501A'");
            Assert.Equal(1, row.Rows.Count);
            DataTable accounts = callaza_i_fixture.Query("SELECT \"U_CALLAZA_PSU\", \"U_CALLAZA_CR\", \"U_CALLAZA_VYK\", \"U_CALLAZA_CAST\", \"U_CALLAZA_UCET\" FROM \"@CALLAZA_VPNU\" WHERE \"U_CALLAZA_SAB\" = 'suvaha2020sk_1'");
            Assert.Equal(1, accounts.Rows.Count);
            Assert.Equal(new object[] { row.Rows[0][0], "5", "SUV", "AKT1", "501100" }, accounts.Rows[0].ItemArray);
        }

        // P&L rows: a row is saved into @CALLAZA_VPVZS (the account through the form's bound items),
        // and the list of the accounts that no row takes leaves out the row's accounts.
        [Fact]
        public void ProfitAndLossRowIsSavedAndUntakenAccountsListed()
        {
            callaza_i_fixture.Query("DELETE FROM \"@CALLAZA_VPVZS\" WHERE \"U_CALLAZA_SAB\" = 'vzs2014sk_1'");
            string uid = Open("CALLAZA_FDVZSE");
            string output = Run("set " + uid + " CALLAZA_CSAB vzs2014sk_1\nset " + uid + " CALLAZA_ECR 1\nset " + uid + " CALLAZA_EOR Tržby\nset " + uid + " CALLAZA_ECU 601\nclick " + uid + " CALLAZA_BPR\n");
            Assert.False(output.Contains("[message]"), output);
            DataTable dt = callaza_i_fixture.Query("SELECT \"U_CALLAZA_CR\", \"U_CALLAZA_OR\", \"U_CALLAZA_CU\", \"U_CALLAZA_PSR\" FROM \"@CALLAZA_VPVZS\" WHERE \"U_CALLAZA_SAB\" = 'vzs2014sk_1'");
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal(new object[] { "1", "Tržby", "601", "0" }, dt.Rows[0].ItemArray);
            Run("click " + uid + " CALLAZA_BNNU\n");
            SAPbouiCOM.DataTable untaken = Last("CALLAZA_FDVZSE1").DataSources.DataTables.Item("Nastavenia");
            List<string> codes = new List<string>();
            for (int i = 0; i < untaken.Rows.Count; i++)
            {
                codes.Add(untaken.GetValue("Kod", i).ToString());
            }
            Assert.Contains("501000", codes);
            Assert.DoesNotContain("601000", codes);
        }

        // The ROPO P&L template needs the part of the statement on every row.
        [Fact]
        public void RopoProfitAndLossRowNeedsItsPart()
        {
            string uid = Open("CALLAZA_FDVZSE");
            string output = Run("set " + uid + " CALLAZA_CSAB vykazZiStROPO2006sk_1\nset " + uid + " CALLAZA_ECR 1\nset " + uid + " CALLAZA_ECU 601\nclick " + uid + " CALLAZA_BPR\n");
            Assert.Contains("[message] Vyberte časť výkazu.", output);
        }

        // The account range picker (CALLAZA_FVU) of the general ledger (its list of accounts shown by
        // the check box CALLAZA_HUCT) marks the postable accounts of the range in that list.
        [Fact]
        public void AccountRangeIsMarkedOnTheLedger()
        {
            string uid = Open("CALLAZA_FHK");
            Run("click " + uid + " CALLAZA_HUCT\nclick " + uid + " CALLAZA_BHL\n");
            SAPbouiCOM.Form picker = Last("CALLAZA_FVU");
            string output = Run("set " + picker.UniqueID + " CALLAZA_EOD 501000\nset " + picker.UniqueID + " CALLAZA_EDO 501999\nclick " + picker.UniqueID + " CALLAZA_BOK\n");
            Assert.False(output.Contains("[message]"), output);
            SAPbouiCOM.Matrix accounts = (SAPbouiCOM.Matrix)Form(uid).Items.Item("CALLAZA_MUCT").Specific;
            List<string> marked = new List<string>();
            DataTable all = callaza_i_fixture.Query("SELECT \"AcctCode\" FROM \"OACT\" ORDER BY \"AcctCode\"");
            for (int row = 1; row <= accounts.RowCount; row++)
            {
                if (Cell(uid, "CALLAZA_MUCT", "Col1", row) == "x")
                {
                    marked.Add(all.Rows[int.Parse(Cell(uid, "CALLAZA_MUCT", "Col0", row)) - 1][0].ToString());
                }
            }
            Assert.Equal(new[] { "501000", "501100" }, marked.ToArray());
        }

        // Kinds of correcting documents (CALLAZA_FDDDPH): the combo offers the credit memo series not
        // kept yet; OK keeps the chosen one, delete removes the selected rows.
        [Fact]
        public void CorrectingDocumentKindsAreKept()
        {
            callaza_i_fixture.Query("DELETE FROM \"@CALLAZA_VNOD\"");
            callaza_i_fixture.Query("DELETE FROM \"NNM1\" WHERE \"Series\" = 914");
            callaza_i_fixture.Query("INSERT INTO \"NNM1\" (\"Series\", \"ObjectCode\", \"SeriesName\", \"NextNumber\") VALUES (914, '14', 'DOBR', 1)");
            string uid = Open("CALLAZA_FDDDPH");
            string output = Run("click " + uid + " 17\nset " + uid + " CALLAZA_CODD 914\nclick " + uid + " 17\n");
            Assert.False(output.Contains("[message]"), output);
            DataTable dt = callaza_i_fixture.Query("SELECT \"U_CALLAZA_DM\", \"U_CALLAZA_DMD\" FROM \"@CALLAZA_VNOD\"");
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal(new object[] { "914", "DOBR" }, dt.Rows[0].ItemArray);
            SAPbouiCOM.ValidValues offered = ((SAPbouiCOM.ComboBox)Form(uid).Items.Item("CALLAZA_CODD").Specific).ValidValues;
            for (int i = 0; i < offered.Count; i++)
            {
                Assert.NotEqual("914", offered.Item(i).Value);
            }
            Run("select " + uid + " CALLAZA_MODD 1\nclick " + uid + " 5\n");
            Assert.Equal(0, callaza_i_fixture.Query("SELECT 1 FROM \"@CALLAZA_VNOD\"").Rows.Count);
            callaza_i_fixture.Query("DELETE FROM \"NNM1\" WHERE \"Series\" = 914");
        }

        // The units of the KV statement are edited in the client's own window of the user table,
        // found under the client's user-defined windows (51200) by the table's name: the menu
        // activates that entry (without it, an empty menu UID, which does nothing).
        [Fact]
        public void UnitsTableOpensTheClientsUserTableWindow()
        {
            List<string> activated = new List<string>();
            SAPbouiCOM._IApplicationEvents_MenuEventEventHandler handler = (ref SAPbouiCOM.MenuEvent pVal, out bool bubble) =>
            {
                bubble = true;
                if (!pVal.BeforeAction)
                {
                    activated.Add(pVal.MenuUID);
                }
            };
            callaza_i_fixture.App.MenuEvent += handler;
            try
            {
                // the client lists the user tables under its user-defined windows (51200); the
                // add-on activates the units table's entry
                Run("menu CALLAZA_LV_NastavMJKV\n");
                Assert.Equal("CALLAZA_LV_NastavMJKV", activated[1]);
                Assert.StartsWith("CALLAZA_VMJKV", callaza_i_fixture.App.Menus.Item(activated[0]).String);
            }
            finally
            {
                callaza_i_fixture.App.MenuEvent -= handler;
            }
        }

        // Opens a form of the client itself with the items the add-on's hook uses.
        private SAPbouiCOM.Form OpenClientForm(string formType, string items, string mode)
        {
            string xml = "<Application><forms><action type=\"add\"><form FormType=\"" + formType + "\" type=\"0\" title=\"" + formType + "\" visible=\"1\" left=\"0\" top=\"0\" width=\"600\" height=\"400\" mode=\"" + mode + "\"><items><action type=\"add\">"
                + "<item uid=\"1\" type=\"4\" left=\"5\" top=\"350\" width=\"65\" height=\"20\"><specific caption=\"OK\"/></item>"
                + "<item uid=\"2\" type=\"4\" left=\"75\" top=\"350\" width=\"65\" height=\"20\"><specific caption=\"Zrušiť\"/></item>" + items
                + "</action></items></form></action></forms></Application>";
            callaza_i_fixture.App.Forms.AddEx(new SAPbouiCOM.FormCreationParams { XmlData = xml });
            return callaza_i_fixture.App.Forms.ActiveForm;
        }

        // The journal entry form (392) with the items the payroll import fills: its lines (matrix 76:
        // account, line memo, debit, credit, profit centre; one empty line), the dates, memo, indicator.
        private SAPbouiCOM.Form OpenJournalEntry(string mode)
        {
            string items = "";
            foreach (string edit in new[] { "5", "6", "102", "97", "1000", "10", "93" })
            {
                items += "<item uid=\"" + edit + "\" type=\"16\" left=\"5\" top=\"5\" width=\"80\" height=\"15\"><specific/></item>";
            }
            items += "<item uid=\"76\" type=\"127\" left=\"5\" top=\"50\" width=\"580\" height=\"200\"><specific><columns><action type=\"add\">";
            foreach (string[] column in new[] { new[] { "1", "Účet" }, new[] { "9", "Poznámka" }, new[] { "5", "Má dať" }, new[] { "6", "Dal" }, new[] { "23", "Stredisko" } })
            {
                items += "<column uid=\"" + column[0] + "\" type=\"16\" title=\"" + column[1] + "\" editable=\"1\" visible=\"1\"/>";
            }
            items += "</action></columns></specific></item>";
            SAPbouiCOM.Form form = OpenClientForm("392", items, mode);
            ((SAPbouiCOM.Matrix)form.Items.Item("76").Specific).AddRow(1, -1);
            return form;
        }

        private void ImportModule(string headRow)
        {
            callaza_i_fixture.Query("DELETE FROM \"@CALLAZA_VPAR\" WHERE \"U_CALLAZA_GRP\" = 'ImportMzdy'");
            callaza_i_fixture.Query("INSERT INTO \"@CALLAZA_VPAR\" (\"Code\", \"Name\", \"U_CALLAZA_GRP\", \"U_CALLAZA_KEY\", \"U_CALLAZA_VAL\") VALUES ('IM1', 'IM1', 'ImportMzdy', 'Active', '1'), ('IM2', 'IM2', 'ImportMzdy', 'HeadRow', @p0)", headRow);
        }

        // The journal entry form gets the payroll import button when the module ImportMzdy is on;
        // the import works only on a new entry.
        [Fact]
        public void PayrollImportButtonWorksOnlyOnANewEntry()
        {
            ImportModule("1");
            SAPbouiCOM.Form form = OpenJournalEntry("1");
            Assert.Equal("Import miezd", ((SAPbouiCOM.Button)form.Items.Item("CALLAZA_BIMP").Specific).Caption);
            string output = Run("click " + form.UniqueID + " CALLAZA_BIMP\n");
            Assert.Contains("[message] Mzdy sa importujú len do nového účtovného zápisu.", output);
        }

        // The import itself (behind the demo check of the button, after the file dialog): the lines
        // of the file (Account;LineMemo;Debit;Credit;ProfitCode;) fill the entry's lines, its dates,
        // and a memo numbered after the file name. A line with an unknown account stops the import.
        [Theory]
        [InlineData("501000", true)]
        [InlineData("999999", false)]
        public void PayrollFileIsImportedIntoTheEntry(string account, bool imported)
        {
            ImportModule("1");
            string file = Path.Combine(Path.GetTempPath(), "legv-payroll.csv");
            File.WriteAllText(file, "Account;LineMemo;Debit;Credit;ProfitCode;\r\n" + account + ";Mzdy 12/2026;1 200,50;0;;\r\n", System.Text.Encoding.Default);
            SAPbouiCOM.Form form = OpenJournalEntry("3");
            CALLAZA_SAPFORM hook = new CALLAZA_SAPFORM(Legv, "CALLAZA_SAPFORM", Legv);
            callaza_i_fixture.TakeOutput();
            typeof(CALLAZA_SAPFORM).GetMethod("CALLAZA_m_ImportDavkyMzdy", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(hook, new object[] { form, file, "LEGV-PAYROLL", "" });
            string output = callaza_i_fixture.TakeOutput();
            if (imported)
            {
                Assert.True(!output.Contains("[message]"), output);
                Assert.Equal("501000", Cell(form.UniqueID, "76", "1", 1));
                Assert.Equal("Mzdy 12/2026", Cell(form.UniqueID, "76", "9", 1));
                Assert.Equal("1200.50", Cell(form.UniqueID, "76", "5", 1));
                Assert.Equal("", Cell(form.UniqueID, "76", "6", 1));
                Assert.Equal("1. dávka miezd LEGV-PAYROLL", ((SAPbouiCOM.EditText)form.Items.Item("10").Specific).Value);
                Assert.Equal(DateTime.Today.ToString("dd.MM.yyyy"), ((SAPbouiCOM.EditText)form.Items.Item("6").Specific).Value);
            }
            else
            {
                Assert.Contains("Riadok:2|999999;Mzdy 12/2026;1 200,50;0;;| Účet (neexistuje)", output);
                Assert.Contains("[message] Dávka sa neimportovala: niektoré riadky súboru sú chybné.", output);
                Assert.Equal("", Cell(form.UniqueID, "76", "1", 1));
            }
            File.Delete(file);
        }

        // The partner form (134) gets the button that checks the supplier's IBANs only with the module
        // licence OBU; without it (here) the form has no such button.
        [Fact]
        public void IbanCheckButtonNeedsTheModuleLicence()
        {
            SAPbouiCOM.Form form = OpenClientForm("134", "<item uid=\"5\" type=\"16\" left=\"5\" top=\"5\" width=\"80\" height=\"15\"><specific/></item>", "1");
            List<string> items = new List<string>();
            foreach (SAPbouiCOM.Item item in form.Items)
            {
                items.Add(item.UniqueID);
            }
            Assert.DoesNotContain("CALLAZA_BOBULV", items);
        }

        // Confirming the client's general settings (138) makes the add-on read again what it takes
        // from them: the number separators.
        [Fact]
        public void GeneralSettingsAreReadAgainWhenConfirmed()
        {
            callaza_i_fixture.Query("UPDATE \"OADM\" SET \"DecSep\" = ',', \"ThousSep\" = ' '");
            try
            {
                SAPbouiCOM.Form form = OpenClientForm("138", "", "1");
                Run("click " + form.UniqueID + " 1\n");
                Assert.Equal(",", Legv.CALLAZA_p_DecimalSeparator);
                Assert.Equal(" ", Legv.CALLAZA_p_ThousandSeparator);
            }
            finally
            {
                callaza_i_fixture.Query("UPDATE \"OADM\" SET \"DecSep\" = '.', \"ThousSep\" = ','");
                Legv.CALLAZA_m_HandleVseobecneNastavenia();
            }
        }
    }
}
