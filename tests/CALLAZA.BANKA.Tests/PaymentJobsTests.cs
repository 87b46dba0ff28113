using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using CALLAZA.Base.Form;
using Xunit;

namespace CALLAZA.BANKA.Tests
{
    // BANKA's payment jobs (payment proposal, payment preparation, direct payment
    // order, overview of payment batches, payment methods and formats, demo limits), each from the
    // program's start: the add-on's menu handler, its forms and buttons, driven through the client
    // stand-in's host actions as a user would do it.
    // Every payment job is behind the check of the payment method's sub-module (PLPR;<sub-module>),
    // which no method passes here: the module list is an encrypted resource. A test shows the
    // refusal, then goes on behind the check with the form's own next step (its private continue
    // method, as the OK button would call it). The payment methods and currencies are company data
    // (OPYM, OCRN) that the filter forms' combo boxes list; a test picks its own method there.
    // A new batch takes its number from the stored procedure AllocateBABO1 and a bank file its
    // name from GetNextFile; both are in the encrypted SP resource and not written, so the jobs stop
    // there with the database's error, which the tests check. The data a job needs (bank, payment
    // method, supplier, open invoice, batch lines) is made by the test, with names of its own.
    [Collection("BANKA")]
    public class PaymentJobsTests
    {
        private readonly BankaFixture callaza_i_fixture;
        private static readonly string callaza_s_sRun = DateTime.Now.ToString("HHmmss", CultureInfo.InvariantCulture);

        public PaymentJobsTests(BankaFixture fixture)
        {
            callaza_i_fixture = fixture;
            callaza_i_fixture.CloseForms();
            // the payment order lines of earlier tests (their suppliers SUP...) go: every batch counts
            // towards the demo limit of the batches
            callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BABO1\" WHERE \"U_WELRILIO_CardCode\" LIKE 'SUP%'");
        }

        private SAPbouiCOM.Application App { get { return callaza_i_fixture.App; } }

        private CALLAZA.BANKA.CALLAZA_AddOn Banka { get { return callaza_i_fixture.Banka; } }

        #region Payment proposal (CALLAZA_KB_PlatNavrh: FVPLN, FDPLN)

        [Fact]
        public void ProposalListsTheOpenInvoicesAndStopsAtTheBatchNumber()
        {
            Data data = PaymentData("A");
            string output;
            CALLAZA_Form fvpln = OpenFilter("CALLAZA_KB_PlatNavrh", "CALLAZA_CMet", "CALLAZA_CMen", data.Method, out output);
            // the method's sub-module is not registered: OK keeps the filter, no selection opens
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_Bussiness", "CALLAZA_m_GetSubModulFromPayMethCod_01"), output);
            callaza_i_fixture.Drive("set active CALLAZA_EDSpl " + Date(1), "click active 3");
            Assert.Equal("CALLAZA_FVPLN", App.Forms.ActiveForm.TypeEx);

            Continue(fvpln);
            Assert.Equal("CALLAZA_FDPLN", App.Forms.ActiveForm.TypeEx);
            int row = Row("CALLAZA_MFakt", "Col2", data.Partner);
            Assert.Equal(data.DocEntry.ToString(CultureInfo.InvariantCulture), Cell("CALLAZA_MFakt", "Col6_1", row));
            Assert.Equal(123.45m, decimal.Parse(Cell("CALLAZA_MFakt", "Col10", row), CultureInfo.InvariantCulture));

            // the saved sortings of the selection: its default one (by partner), saved when it first opened
            callaza_i_fixture.Drive("click active CALLAZA_BSrt");
            Assert.Equal("CALLAZA_FDSRTT", App.Forms.ActiveForm.TypeEx);
            Assert.Contains("S_Kod", Cell("CALLAZA_MSort", "Col3", Row("CALLAZA_MSort", "Col5", "true")));
            callaza_i_fixture.Drive("close active");

            // nothing chosen: refused
            output = callaza_i_fixture.Drive("click active 3");
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FDPLN", "CALLAZA_m_PrepareDataToBank_01"), output);

            // the invoice chosen: its line is checked and made, and the batch number is asked for
            output = callaza_i_fixture.Drive("cell active CALLAZA_MFakt Col12 " + row + " Y", "click active 3");
            Assert.Contains("_AllocateBABO1", output);
            Assert.Equal("0", callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@WELRILIO_BABO1\" WHERE \"U_WELRILIO_CardCode\" = @p0", data.Partner));
        }

        [Fact]
        public void ProposalFilterTakesPartnerGroupsAndBranches()
        {
            Data data = PaymentData("B");
            Data other = PaymentData("C");
            callaza_i_fixture.Exec("INSERT INTO \"OCRG\" (\"GroupCode\", \"GroupName\", \"GroupType\") SELECT 101, 'Test suppliers', 'S' WHERE NOT EXISTS (SELECT 1 FROM \"OCRG\" WHERE \"GroupCode\" = 101)");
            callaza_i_fixture.Exec("UPDATE \"OCRD\" SET \"GroupCode\" = 102 WHERE \"CardCode\" = @p0", other.Partner);
            callaza_i_fixture.Exec("INSERT INTO \"OBPL\" (\"BPLId\", \"BPLName\") SELECT 7, 'Test branch' WHERE NOT EXISTS (SELECT 1 FROM \"OBPL\" WHERE \"BPLId\" = 7)");
            callaza_i_fixture.Exec("INSERT INTO \"USR6\" (\"UserCode\", \"BPLId\") SELECT @p0, 7 WHERE NOT EXISTS (SELECT 1 FROM \"USR6\" WHERE \"BPLId\" = 7)", Banka.CALLAZA_p_SboCompany.UserName);
            callaza_i_fixture.Exec("UPDATE \"OPCH\" SET \"BPLId\" = 7 WHERE \"CardCode\" IN (@p0, @p1)", data.Partner, other.Partner);
            callaza_i_fixture.Exec("UPDATE \"OADM\" SET \"MltpBrnchs\" = 'Y'");
            try
            {
                string output;
                CALLAZA_Form fvpln = OpenFilter("CALLAZA_KB_PlatNavrh", "CALLAZA_CMet", "CALLAZA_CMen", data.Method, out output);
                // the supplier groups: FZCB lists the groups of suppliers, the chosen one comes back to the filter
                callaza_i_fixture.Drive("click active CALLAZA_BSkup");
                Assert.Equal("CALLAZA_FZCB", App.Forms.ActiveForm.TypeEx);
                callaza_i_fixture.Drive("cell active CALLAZA_M Col3 " + Row("CALLAZA_M", "Col1", "101") + " Y", "click active 1");
                Assert.Equal("CALLAZA_FVPLN", App.Forms.ActiveForm.TypeEx);
                Assert.Equal("101", fvpln.CALLAZA_p_Items["CALLAZA_ESkup"].CALLAZA_p_ValueConverted);
                Assert.Equal("1x", fvpln.CALLAZA_p_Items["CALLAZA_ESkupX"].CALLAZA_p_ValueConverted);
                // the branches of the user: FZPOB, opened by ticking the branch filter
                callaza_i_fixture.Drive("set active CALLAZA_HPob Y");
                Assert.Equal("CALLAZA_FZPOB", App.Forms.ActiveForm.TypeEx);
                callaza_i_fixture.Drive("cell active CALLAZA_M Col7 " + Row("CALLAZA_M", "Col1", "7") + " Y", "click active CALLAZA_B1");
                Assert.Equal("7", fvpln.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted);

                Continue(fvpln);
                // the supplier of group 101 is listed, the one of another group is not
                Row("CALLAZA_MFakt", "Col2", data.Partner);
                Assert.Throws<Xunit.Sdk.XunitException>(() => Row("CALLAZA_MFakt", "Col2", other.Partner));
            }
            finally
            {
                callaza_i_fixture.Exec("UPDATE \"OADM\" SET \"MltpBrnchs\" = 'N'");
            }
        }

        [Fact]
        public void SavedDraftBatchIsContinuedUpToTheBankFile()
        {
            Data data = PaymentData("D");
            string series = callaza_i_fixture.Value("SELECT COALESCE(MAX(\"U_WELRILIO_Series\"), 0) + 1 FROM \"@WELRILIO_BABO1\"");
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BABO1\" (\"Code\", \"Name\", \"U_WELRILIO_Series\", \"U_WELRILIO_Status\", \"U_WELRILIO_Date\", \"U_WELRILIO_DateReq\", "
                + "\"U_WELRILIO_PayMeth\", \"U_WELRILIO_DocCur\", \"U_WELRILIO_Grouped\", \"U_WELRILIO_InstP\", \"U_WELRILIO_CardCode\", \"U_WELRILIO_CardName\", "
                + "\"U_WELRILIO_VarSym\", \"U_WELRILIO_BankCode\", \"U_WELRILIO_Account\", \"U_WELRILIO_IBAN\", \"U_WELRILIO_InvType\", \"U_WELRILIO_DocEntry\", "
                + "\"U_WELRILIO_DocNum\", \"U_WELRILIO_LineNum\", \"U_WELRILIO_ABO1\", \"U_WELRILIO_Amount\", \"U_WELRILIO_AmountS\", \"U_WELRILIO_DueDate\") "
                + "SELECT TO_VARCHAR(COALESCE(MAX(CAST(\"Code\" AS integer)), 0) + 1), TO_VARCHAR(COALESCE(MAX(CAST(\"Code\" AS integer)), 0) + 1), @p0, 8, CURRENT_DATE - 1, CURRENT_DATE + 1, "
                + "@p1, 'EUR', '0', '0', @p2, 'Test supplier', @p3, '1100|SK', '2000145399', 'SK3111000000002000145399', 'FA', @p4, @p5, 1, @p6, 123.45, 123.45, CURRENT_DATE + 10 "
                + "FROM \"@WELRILIO_BABO1\"", int.Parse(series), data.Method, data.Partner, data.DocEntry.ToString(CultureInfo.InvariantCulture), data.DocEntry,
                data.DocEntry.ToString(CultureInfo.InvariantCulture), "F" + data.DocEntry);
            string output;
            CALLAZA_Form fvpln = OpenFilter("CALLAZA_KB_PlatNavrh", "CALLAZA_CMet", "CALLAZA_CMen", data.Method, out output);
            // the saved drafts: FZPP lists them, the chosen one gives the filter its method and date
            callaza_i_fixture.Drive("click active CALLAZA_BPD");
            Assert.Equal("CALLAZA_FZPP", App.Forms.ActiveForm.TypeEx);
            // the draft's lines (FDPPLN, by a double click on it)
            callaza_i_fixture.Drive("select active CALLAZA_MPP " + Row("CALLAZA_MPP", "Col1", series) + " Col1 double");
            Assert.Equal("CALLAZA_FDPPLN", App.Forms.ActiveForm.TypeEx);
            Assert.Equal(data.Partner, Cell("CALLAZA_MPLN1", "Col2", Row("CALLAZA_MPLN1", "Col6", "FA-" + data.DocEntry)));
            callaza_i_fixture.Drive("close active");
            callaza_i_fixture.Drive("cell active CALLAZA_MPP Col6 " + Row("CALLAZA_MPP", "Col1", series) + " Y", "click active 1");
            Assert.Equal("CALLAZA_FVPLN", App.Forms.ActiveForm.TypeEx);
            Assert.Equal(series, fvpln.CALLAZA_p_Items["CALLAZA_EPD"].CALLAZA_p_ValueConverted);
            Assert.Equal(DateTime.Today.AddDays(1).ToString("yyyyMMdd", CultureInfo.InvariantCulture), fvpln.CALLAZA_p_Items["CALLAZA_EDSpl"].CALLAZA_p_ValueConverted);

            Continue(fvpln);
            Assert.Equal("CALLAZA_FDPLN", App.Forms.ActiveForm.TypeEx);
            int row = Row("CALLAZA_MFakt", "Col2", data.Partner);
            Assert.Equal("FA-" + data.DocEntry + "|1", Cell("CALLAZA_MFakt", "Col6", row));
            // OK: the draft's line becomes a line of the batch being made (its date now today) and the
            // bank file is asked for; no file is made (its name comes from the stored procedure
            // GetNextFile, which is not there), so the batch goes back to a draft
            output = callaza_i_fixture.Drive("click active 3");
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FDPLN", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"), output);
            Assert.Contains("_GetNextFile", output);
            Assert.Equal("8;" + DateTime.Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ";",
                callaza_i_fixture.Value("SELECT \"U_WELRILIO_Status\" || ';' || TO_VARCHAR(\"U_WELRILIO_Date\", 'YYYYMMDD') || ';' || COALESCE(\"U_WELRILIO_OutFile\", '') FROM \"@WELRILIO_BABO1\" WHERE \"U_WELRILIO_Series\" = @p0", int.Parse(series)));
        }

        // A variable symbol cut to its digits marks its row changed; that is no bad IBAN.
        [Fact]
        public void ProposalNormalisesTheVariableSymbolWithoutCallingItABadIban()
        {
            Data data = PaymentData("V");
            string output;
            CALLAZA_Form fvpln = OpenFilter("CALLAZA_KB_PlatNavrh", "CALLAZA_CMet", "CALLAZA_CMen", data.Method, out output);
            callaza_i_fixture.Drive("set active CALLAZA_EDSpl " + Date(1), "click active 3");
            Continue(fvpln);
            Assert.Equal("CALLAZA_FDPLN", App.Forms.ActiveForm.TypeEx);
            int row = Row("CALLAZA_MFakt", "Col2", data.Partner);

            // the symbol typed with letters after its digits: the row is checked, its symbol cut to
            // the digits, and no IBAN is reported (the IBAN check is off here)
            output = callaza_i_fixture.Drive("cell active CALLAZA_MFakt Col4 " + row + " 123AB", "cell active CALLAZA_MFakt Col12 " + row + " Y", "click active 3");
            string badIban = callaza_i_fixture.Text("CALLAZA_FDPLN", "CALLAZA_m_Test_02").Split(new[] { "%par1%" }, StringSplitOptions.None)[0];
            Assert.DoesNotContain(badIban, output);
            Assert.Equal("123", Cell("CALLAZA_MFakt", "Col4", row));
            Assert.Contains("_AllocateBABO1", output);
        }

        // A saved sorting renamed in FDSRTT: a name another sorting has is refused, and the next
        // name the user types renames that same sorting (its code) rather than saving another one.
        [Fact]
        public void SortingRenamedAfterARefusedNameKeepsItsCode()
        {
            Data data = PaymentData("R");
            string code = "R" + callaza_s_sRun, first = "Prvé " + callaza_s_sRun, second = "Druhé " + callaza_s_sRun, third = "Tretie " + callaza_s_sRun;
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BSRT\" (\"Code\", \"Name\", \"U_CALLAZA_FORM\", \"U_CALLAZA_SORT\", \"U_CALLAZA_SORTS\", \"U_CALLAZA_DFLT\") VALUES (@p0, @p1, 'CALLAZA_FDPLN', '\"S_Col3\" ASC', 'Názov ASC', 'N'), (@p2, @p3, 'CALLAZA_FDPLN', '\"S_Col3\" DESC', 'Názov DESC', 'N')",
                code + "A", first, code + "B", second);
            try
            {
                string output;
                CALLAZA_Form fvpln = OpenFilter("CALLAZA_KB_PlatNavrh", "CALLAZA_CMet", "CALLAZA_CMen", data.Method, out output);
                callaza_i_fixture.Drive("set active CALLAZA_EDSpl " + Date(1));
                Continue(fvpln);
                callaza_i_fixture.Drive("click active CALLAZA_BSrt");
                Assert.Equal("CALLAZA_FDSRTT", App.Forms.ActiveForm.TypeEx);
                int row = Row("CALLAZA_MSort", "Col2", first);
                callaza_i_fixture.Drive("select active CALLAZA_MSort " + row, "click active CALLAZA_BRen", "cell active CALLAZA_MSort Col2 " + row + " " + second);
                Assert.Equal(first, Cell("CALLAZA_MSort", "Col2", row));
                callaza_i_fixture.Drive("cell active CALLAZA_MSort Col2 " + row + " " + third);
                Assert.Equal(code + "A " + third + "|" + code + "B " + second, callaza_i_fixture.Value("SELECT STRING_AGG(\"Code\" || ' ' || \"Name\", '|' ORDER BY \"Code\") FROM \"@WELRILIO_BSRT\" WHERE \"U_CALLAZA_FORM\" = 'CALLAZA_FDPLN' AND \"Name\" IN (@p0, @p1, @p2)", first, second, third));
            }
            finally
            {
                callaza_i_fixture.CloseForms();
                callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BSRT\" WHERE \"U_CALLAZA_FORM\" = 'CALLAZA_FDPLN' AND \"Name\" IN (@p0, @p1, @p2)", first, second, third);
            }
        }

        #endregion

        #region Payment preparation (CALLAZA_KB_PriprPlatby: FVPPL, FDPPL)

        [Fact]
        public void PreparationSumsTheDueInvoicesOfASupplierAndStopsAtTheBatchNumber()
        {
            Data data = PaymentData("H");
            string output;
            CALLAZA_Form fvppl = OpenFilter("CALLAZA_KB_PriprPlatby", "CALLAZA_CMET", "CALLAZA_CMEN", data.Method, out output);
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_Bussiness", "CALLAZA_m_GetSubModulFromPayMethCod_01"), output);
            callaza_i_fixture.Drive("set active CALLAZA_EDSDO " + Date(30), "click active 3");
            Assert.Equal("CALLAZA_FVPPL", App.Forms.ActiveForm.TypeEx);

            Continue(fvppl);
            Assert.Equal("CALLAZA_FDPPL", App.Forms.ActiveForm.TypeEx);
            int row = Row("CALLAZA_MFakt", "Col2", data.Partner);
            Assert.Equal("1100|SK", Cell("CALLAZA_MFakt", "Col4", row));
            Assert.Equal(123.45m, decimal.Parse(Cell("CALLAZA_MFakt", "Col10", row), CultureInfo.InvariantCulture));

            output = callaza_i_fixture.Drive("click active 3");
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FDPPL", "CALLAZA_m_PrepareDataToBank_01"), output);
            output = callaza_i_fixture.Drive("cell active CALLAZA_MFakt Col14 " + row + " Y", "click active 3");
            Assert.Contains("_AllocateBABO1", output);
            Assert.Equal("0", callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@WELRILIO_BABO1\" WHERE \"U_WELRILIO_CardCode\" = @p0", data.Partner));
        }

        #endregion

        #region Overview of payment batches (CALLAZA_KB_PrehlPlatNavrh: FVPPLN, FZPPLN)

        [Fact]
        public void CancellingABatchRevertsItsDocumentsAndStopsAtTheNewDraftNumber()
        {
            Data data = PaymentData("G");
            // a made batch of the invoice: its line in state 1 with the bank file, the invoice's amount in payment orders
            string series = callaza_i_fixture.Value("SELECT COALESCE(MAX(\"U_WELRILIO_Series\"), 0) + 1 FROM \"@WELRILIO_BABO1\"");
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BABO1\" (\"Code\", \"Name\", \"U_WELRILIO_Series\", \"U_WELRILIO_Status\", \"U_WELRILIO_OutFile\", \"U_WELRILIO_Date\", "
                + "\"U_WELRILIO_PayMeth\", \"U_WELRILIO_DocCur\", \"U_WELRILIO_CardCode\", \"U_WELRILIO_InvType\", \"U_WELRILIO_DocEntry\", \"U_WELRILIO_DocNum\", "
                + "\"U_WELRILIO_LineNum\", \"U_WELRILIO_Amount\", \"U_WELRILIO_AmountS\", \"U_WELRILIO_DueDate\") "
                + "SELECT TO_VARCHAR(COALESCE(MAX(CAST(\"Code\" AS integer)), 0) + 1), TO_VARCHAR(COALESCE(MAX(CAST(\"Code\" AS integer)), 0) + 1), @p0, 1, 'KB_0001.txt', CURRENT_DATE, "
                + "@p1, 'EUR', @p2, 'FA', @p3, @p4, 1, 123.45, 123.45, CURRENT_DATE + 10 FROM \"@WELRILIO_BABO1\"",
                int.Parse(series), data.Method, data.Partner, data.DocEntry, data.DocEntry.ToString(CultureInfo.InvariantCulture));
            callaza_i_fixture.Exec("UPDATE \"OPCH\" SET \"U_WELRILIO_BAmP\" = 123.45 WHERE \"DocEntry\" = @p0", data.DocEntry);

            // no condition: refused
            string output = callaza_i_fixture.Drive("menu CALLAZA_KB_PrehlPlatNavrh", "click active 3");
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FVPPLN", "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01"), output);
            callaza_i_fixture.Drive("set active CALLAZA_ESER " + series, "click active 3");
            Assert.Equal("CALLAZA_FZPPLN", App.Forms.ActiveForm.TypeEx);
            int row = Row("CALLAZA_MPLN", "Col3", series);
            Assert.Equal("Y", Cell("CALLAZA_MPLN", "Col9", row));

            // printing the order: the report viewer reads the report login, whose password is encrypted
            // and not decoded, so the report stops there (on the print thread)
            output = callaza_i_fixture.Drive("select active CALLAZA_MPLN " + row + " Col0", "click active CALLAZA_BT", "wait 2000");
            Assert.Contains("CALLAZA_FZPPLN.CALLAZA_m_ThreadTlac", output);

            // cancel it (yes), then re-create it as a draft (yes): the draft takes a new batch number from
            // the stored procedure AllocateBABO1, which stops it
            output = callaza_i_fixture.Drive("select active CALLAZA_MPLN " + row + " Col0", "answer 1", "answer 1", "click active CALLAZA_BS");
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FZPPLN", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03"), output);
            Assert.Contains("_AllocateBABO1", output);
            Assert.Equal("9", callaza_i_fixture.Value("SELECT \"U_WELRILIO_Status\" FROM \"@WELRILIO_BABO1\" WHERE \"U_WELRILIO_Series\" = @p0", int.Parse(series)));
            Assert.Equal("0", callaza_i_fixture.Value("SELECT CAST(\"U_WELRILIO_BAmP\" AS integer) FROM \"OPCH\" WHERE \"DocEntry\" = @p0", data.DocEntry));
            // the cancelled batch has left the made ones
            Assert.Throws<Xunit.Sdk.XunitException>(() => Row("CALLAZA_MPLN", "Col3", series));
        }

        #endregion

        #region Payment methods and formats (client form 505: FDSPPL; CALLAZA_KB_DefABO: FZCIS, FDCIS)

        [Fact]
        public void PaymentMethodTakesAnOutputFormatOfItsBankAndNeedsItsFileSettings()
        {
            Data data = PaymentData("J");
            // the client's payment methods form of the method: the add-on's button is behind the module check
            SAPbouiCOM.Form methods = PaymentMethodForm(data.Method);
            foreach (SAPbouiCOM.Item item in methods.Items)
            {
                Assert.NotEqual("CALLAZA_BABO", item.UniqueID);
            }

            // behind the check: the hook's own handling of the button
            CALLAZA_Form hook = (CALLAZA_Form)typeof(CALLAZA.Base.AddOn.CALLAZA_AddOn).GetField("callaza_i_clsSapForm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Banka);
            SAPbouiCOM.ItemEvent pressed = new SAPbouiCOM.ItemEvent { FormUID = methods.UniqueID, FormTypeEx = "505", FormMode = (int)methods.Mode, EventType = SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, ItemUID = "CALLAZA_BABO", ActionSuccess = true };
            hook.GetType().GetMethod("CALLAZA_m_HandleForm505_ABODef", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(hook, new object[] { pressed });
            Assert.Equal("CALLAZA_FDSPPL", App.Forms.ActiveForm.TypeEx);
            Assert.Equal("Test bank", ((SAPbouiCOM.EditText)App.Forms.ActiveForm.Items.Item("CALLAZA_EBank").Specific).Value);
            // the formats of the method's bank to choose from (the method's own is not shown chosen: the
            // code puts it into the combo before it lists the formats)
            SAPbouiCOM.ValidValues formats = ((SAPbouiCOM.ComboBox)App.Forms.ActiveForm.Items.Item("CALLAZA_CFrmOu").Specific).ValidValues;
            Assert.Contains("K01;1100", new List<SAPbouiCOM.ValidValue>(formats).ConvertAll(v => v.Value));

            // without the file's extension the settings are refused
            string output = callaza_i_fixture.Drive("set active CALLAZA_CFrmOu K01;1100", "set active CALLAZA_EOut " + Path.GetTempPath(), "set active CALLAZA_EPref KB_", "set active CALLAZA_EExt", "click active 1");
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FDSPPL", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"), output);
            callaza_i_fixture.Drive("set active CALLAZA_EExt kb", "click active 1");
            Assert.Equal("K01;1100|kb|KB_", callaza_i_fixture.Value("SELECT \"U_WELRILIO_BStr\" || '|' || \"U_WELRILIO_BExt\" || '|' || \"U_WELRILIO_BPref\" FROM \"OPYM\" WHERE \"PayMethCod\" = @p0", data.Method));
        }

        [Fact]
        public void OutputFormatsCodeListChangesAndDeletesRowsAndAddsOnlyWithTheModule()
        {
            string code = "TC" + callaza_s_sRun;
            callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BPYM\" WHERE \"Code\" LIKE 'TC%'");
            callaza_i_fixture.Exec("INSERT INTO \"ODSC\" (\"AbsEntry\", \"BankCode\", \"BankName\", \"SwiftNum\", \"CountryCod\") SELECT 1100, '1100', 'Test bank', 'TESTSKBX', 'SK' WHERE NOT EXISTS (SELECT 1 FROM \"ODSC\" WHERE \"BankCode\" = '1100')");
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BPYM\" (\"Code\", \"Name\", \"U_WELRILIO_DIR\", \"U_WELRILIO_FC\", \"U_WELRILIO_FD\", \"U_WELRILIO_CT\", \"U_WELRILIO_BC\", \"U_WELRILIO_BN\") "
                + "VALUES (@p0, @p0, 'O', 'G01', 'Gemini', 'T', '1100', 'Test bank')", code);

            callaza_i_fixture.Drive("menu CALLAZA_KB_DefABO");
            Assert.Equal("CALLAZA_FZCIS", App.Forms.ActiveForm.TypeEx);
            // a row changed: its currency type
            callaza_i_fixture.Drive("select active CALLAZA_MPYM " + Row("CALLAZA_MPYM", "Col1", code) + " Col0 double");
            Assert.Equal("CALLAZA_FDCIS", App.Forms.ActiveForm.TypeEx);
            Assert.Equal("G01", ((SAPbouiCOM.ComboBox)App.Forms.ActiveForm.Items.Item("CALLAZA_CFC1").Specific).Value);
            callaza_i_fixture.Drive("set active CALLAZA_CCT1 Z", "click active 1");
            Assert.Equal("Z|" + code, callaza_i_fixture.Value("SELECT \"U_WELRILIO_CT\" || '|' || \"U_WELRILIO_PYM\" FROM \"@WELRILIO_BPYM\" WHERE \"Code\" = @p0", code));

            // a row added: the format's sub-module is checked, which no module passes here
            string output = callaza_i_fixture.Drive("click active 6", "set active CALLAZA_CFC1 G02", "set active CALLAZA_CBC1 1100", "click active 1");
            Assert.Contains(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_Bussiness", "CALLAZA_m_IsPermittedModul_01").Replace("%par1%", "PLPR;G02"), output);
            Assert.Equal("0", callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@WELRILIO_BPYM\" WHERE \"U_WELRILIO_FC\" = 'G02' AND \"U_WELRILIO_BC\" = '1100'"));
            callaza_i_fixture.Drive("close active");

            // the row deleted (yes)
            output = callaza_i_fixture.Drive("select active CALLAZA_MPYM " + Row("CALLAZA_MPYM", "Col1", code) + " Col0", "answer 1", "click active 5");
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FZCIS", "CALLAZA_m_DELETECiselnik_02"), output);
            Assert.Equal("0", callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@WELRILIO_BPYM\" WHERE \"Code\" = @p0", code));
        }

        #endregion

        #region Direct payment order (CALLAZA_KB_PriamaPlatba: FVPZP, FDPZP) and the demo limits (CALLAZA_DEMO)

        [Fact]
        public void DirectPaymentRefusesAnEmptyAccountAndStopsAtTheBatchNumber()
        {
            Data data = PaymentData("E");
            string output;
            CALLAZA_Form fvpzp = OpenFilter("CALLAZA_KB_PriamaPlatba", "CALLAZA_CMET", "CALLAZA_CMEN", data.Method, out output);
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_Bussiness", "CALLAZA_m_GetSubModulFromPayMethCod_01"), output);
            Assert.Equal("2000145399/1100", fvpzp.CALLAZA_p_Items["CALLAZA_EUCET"].CALLAZA_p_ValueConverted);
            callaza_i_fixture.Drive("set active CALLAZA_EDSPL " + Date(1), "click active 3");
            Assert.Equal("CALLAZA_FVPZP", App.Forms.ActiveForm.TypeEx);

            Continue(fvpzp);
            Assert.Equal("CALLAZA_FDPZP", App.Forms.ActiveForm.TypeEx);
            // each column under the title of what the order reads from it
            output = callaza_i_fixture.Drive("print active");
            Assert.Contains("Col5 (VS) | Col6 (KS) | Col7 (ŠS)", output);
            Assert.Contains("Col10 (Kód banky)", output);
            // the payee typed in, without his account: refused with the reason of the row
            output = callaza_i_fixture.Drive("cell active CALLAZA_MFakt Col3 1 Test payee",
                "cell active CALLAZA_MFakt Col10 1 1100|SK",
                "cell active CALLAZA_MFakt Col5 1 4711",
                "cell active CALLAZA_MFakt Col8 1 50.00",
                "click active 3");
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FDPZP", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03"), output);
            Assert.Contains("#1" + callaza_i_fixture.Text("CALLAZA_FDPZP", "CALLAZA_m_ProcessEnabled_03"), output);

            // with the account the order is checked and made, and the batch number is asked for
            output = callaza_i_fixture.Drive("cell active CALLAZA_MFakt Col4 1 2000145399", "click active 3");
            Assert.DoesNotContain(callaza_i_fixture.Text("CALLAZA_FDPZP", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03"), output);
            Assert.Contains("_AllocateBABO1", output);
        }

        [Fact]
        public void WithoutALicenceTheDemoLimitRefusesAnotherBatch()
        {
            Assert.True(CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo);
            Data data = PaymentData("F");
            // as many batches as the demo allows (query 1 of SqlSource/CALLAZA_DEMO.xml)
            int count = int.Parse(callaza_i_fixture.Value("SELECT COUNT(DISTINCT \"U_WELRILIO_Series\") FROM \"@WELRILIO_BABO1\""), CultureInfo.InvariantCulture);
            int first = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"U_WELRILIO_Series\"), 0) + 1 FROM \"@WELRILIO_BABO1\""), CultureInfo.InvariantCulture);
            int limit = 10;
            for (int i = 0; i < limit - count; i++)
            {
                callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BABO1\" (\"Code\", \"Name\", \"U_WELRILIO_Series\", \"U_WELRILIO_Status\", \"U_WELRILIO_CardCode\", \"U_WELRILIO_InvType\") "
                    + "SELECT TO_VARCHAR(COALESCE(MAX(CAST(\"Code\" AS integer)), 0) + 1), TO_VARCHAR(COALESCE(MAX(CAST(\"Code\" AS integer)), 0) + 1), @p0, 1, @p1, 'XX' FROM \"@WELRILIO_BABO1\"",
                    first + i, data.Partner);
            }
            try
            {
                string output;
                CALLAZA_Form fvpzp = OpenFilter("CALLAZA_KB_PriamaPlatba", "CALLAZA_CMET", "CALLAZA_CMEN", data.Method, out output);
                callaza_i_fixture.Drive("set active CALLAZA_EDSPL " + Date(1));
                Continue(fvpzp);
                output = callaza_i_fixture.Drive("cell active CALLAZA_MFakt Col3 1 Test payee",
                    "cell active CALLAZA_MFakt Col10 1 1100|SK",
                    "cell active CALLAZA_MFakt Col4 1 2000145399",
                    "cell active CALLAZA_MFakt Col5 1 4711",
                    "cell active CALLAZA_MFakt Col8 1 50.00",
                    "click active 3");
                // refused by the demo limit before the batch is made
                Assert.Contains(callaza_i_fixture.Text("CALLAZA_DEMO", "CALLAZA_m_CheckDemo_00") + callaza_i_fixture.Text("CALLAZA_DEMO", "CALLAZA_m_CheckDemo_01").Replace("%par1%", limit.ToString(CultureInfo.InvariantCulture)), output);
                Assert.DoesNotContain("_AllocateBABO1", output);
            }
            finally
            {
                callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BABO1\" WHERE \"U_WELRILIO_CardCode\" = @p0", data.Partner);
            }
        }

        #endregion

        #region Helpers

        private sealed class Data
        {
            public string Method;
            public string Partner;
            public int DocEntry;
        }

        /// <summary>
        /// A bank (1100, SK) with its domestic output format K01 of the payment methods, a payment
        /// method paying through it, a supplier with his default bank account, and his open A/P
        /// invoice of 123.45 EUR due in ten days, paid by that method.
        /// </summary>
        private Data PaymentData(string tag)
        {
            Data data = new Data { Method = "PM" + callaza_s_sRun + tag, Partner = "SUP" + callaza_s_sRun + tag };
            callaza_i_fixture.Exec("INSERT INTO \"ODSC\" (\"AbsEntry\", \"BankCode\", \"BankName\", \"SwiftNum\", \"CountryCod\") SELECT 1100, '1100', 'Test bank', 'TESTSKBX', 'SK' WHERE NOT EXISTS (SELECT 1 FROM \"ODSC\" WHERE \"BankCode\" = '1100')");
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BPYM\" (\"Code\", \"Name\", \"U_WELRILIO_DIR\", \"U_WELRILIO_FC\", \"U_WELRILIO_FD\", \"U_WELRILIO_CT\", \"U_WELRILIO_BC\", \"U_WELRILIO_BN\") "
                + "SELECT 'T1100', 'T1100', 'O', 'K01', 'KB', 'T', '1100', 'Test bank' WHERE NOT EXISTS (SELECT 1 FROM \"@WELRILIO_BPYM\" WHERE \"Code\" = 'T1100')");
            callaza_i_fixture.Exec("INSERT INTO \"OPYM\" (\"PayMethCod\", \"Descript\", \"Type\", \"BnkDflt\", \"DflAccount\", \"BankCountr\", \"U_WELRILIO_BStr\", \"U_WELRILIO_BOut\", \"U_WELRILIO_BExt\") "
                + "VALUES (@p0, 'Test method', 'O', '1100', '2000145399', 'SK', 'K01;1100', @p1, 'txt')", data.Method, Path.GetTempPath());
            callaza_i_fixture.Exec("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"BankCode\", \"BankCountr\", \"DflAccount\", \"DflIBAN\", \"PymCode\", \"GroupCode\") "
                + "VALUES (@p0, 'Test supplier', 'S', '1100', 'SK', '2000145399', 'SK3111000000002000145399', @p1, 101)", data.Partner, data.Method);
            data.DocEntry = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 FROM \"OPCH\""), CultureInfo.InvariantCulture);
            callaza_i_fixture.Exec("INSERT INTO \"OPCH\" (\"DocEntry\", \"DocNum\", \"ObjType\", \"CardCode\", \"CardName\", \"DocDate\", \"DocDueDate\", \"DocCur\", \"DocRate\", \"DocTotal\", \"PaidToDate\", \"PeyMethod\", \"NumAtCard\", \"DocStatus\", \"CANCELED\") "
                + "VALUES (@p0, @p0, '18', @p1, 'Test supplier', CURRENT_DATE, CURRENT_DATE + 10, 'EUR', 1, 123.45, 0, @p2, 'F' || @p0, 'O', 'N')", data.DocEntry, data.Partner, data.Method);
            return data;
        }

        /// <summary>
        /// The client's payment methods form (505) in OK mode showing the method, with the items of it
        /// that the add-on reads: the method's code (5), its bank (31, a combo listing the bank) and
        /// branch (34), the buttons 1 and 2 and the tabs 9 and 12.
        /// </summary>
        private SAPbouiCOM.Form PaymentMethodForm(string method)
        {
            string uid = "F505_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string xml = "<Application><forms><action type=\"add\"><form FormType=\"505\" type=\"0\" uid=\"" + uid + "\" title=\"Payment methods\" client_width=\"600\" client_height=\"400\">"
                + "<datasources><userdatasources><action type=\"add\"><datasource uid=\"U5\" type=\"9\" size=\"15\"/><datasource uid=\"U31\" type=\"9\" size=\"30\"/><datasource uid=\"U34\" type=\"9\" size=\"50\"/></action></userdatasources></datasources>"
                + "<items><action type=\"add\">"
                + FormItem("1", 4, "<specific caption=\"OK\"/>") + FormItem("2", 4, "<specific caption=\"Cancel\"/>")
                + FormItem("9", 99, "<specific caption=\"General\"/>") + FormItem("12", 99, "<specific caption=\"Bank\"/>")
                + FormItem("5", 16, "<specific><databind databound=\"1\" table=\"\" alias=\"U5\"/></specific>")
                + FormItem("31", 113, "<specific><databind databound=\"1\" table=\"\" alias=\"U31\"/><ValidValues><action type=\"add\"><ValidValue value=\"1100\" description=\"Test bank\"/></action></ValidValues></specific>")
                + FormItem("34", 16, "<specific><databind databound=\"1\" table=\"\" alias=\"U34\"/></specific>")
                + "</action></items></form></action></forms></Application>";
            App.LoadBatchActions(ref xml);
            SAPbouiCOM.Form form = App.Forms.Item(uid);
            form.DataSources.UserDataSources.Item("U5").ValueEx = method;
            form.DataSources.UserDataSources.Item("U31").ValueEx = "1100";
            form.DataSources.UserDataSources.Item("U34").ValueEx = "Centrum";
            form.Mode = SAPbouiCOM.BoFormMode.fm_OK_MODE;
            return form;
        }

        private static string FormItem(string uid, int type, string specific)
        {
            return "<item uid=\"" + uid + "\" type=\"" + type + "\" left=\"10\" top=\"10\" width=\"80\" height=\"14\" visible=\"1\" enabled=\"1\">" + specific + "</item>";
        }

        /// <summary>
        /// Opens a filter form by its menu and picks the payment method and the local currency in
        /// its combo boxes (putting them into the lists first); gives the add-on's form.
        /// </summary>
        private CALLAZA_Form OpenFilter(string menuUID, string methodItem, string currencyItem, string method, out string output)
        {
            callaza_i_fixture.Drive("menu " + menuUID);
            SAPbouiCOM.Form form = App.Forms.ActiveForm;
            AddChoice(form, methodItem, method);
            AddChoice(form, currencyItem, "EUR");
            output = callaza_i_fixture.Drive("set active " + currencyItem + " EUR", "set active " + methodItem + " " + method);
            return Banka.CALLAZA_p_CurrentForm;
        }

        private static void AddChoice(SAPbouiCOM.Form form, string itemUID, string value)
        {
            SAPbouiCOM.ValidValues values = ((SAPbouiCOM.ComboBox)form.Items.Item(itemUID).Specific).ValidValues;
            for (int i = 0; i < values.Count; i++)
            {
                if (values.Item(i).Value == value)
                {
                    return;
                }
            }
            values.Add(value, value);
        }

        /// <summary>The filter form's own next step behind its module check (CALLAZA_m_Continue).</summary>
        private static void Continue(CALLAZA_Form form)
        {
            form.GetType().GetMethod("CALLAZA_m_Continue", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
        }

        /// <summary>A date n days from today as the user types it.</summary>
        private static string Date(int days)
        {
            return DateTime.Today.AddDays(days).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>The row (1-based) of the active form's matrix whose column holds the value.</summary>
        private int Row(string matrixUID, string colUID, string value)
        {
            SAPbouiCOM.Matrix matrix = (SAPbouiCOM.Matrix)App.Forms.ActiveForm.Items.Item(matrixUID).Specific;
            for (int row = 1; row <= matrix.RowCount; row++)
            {
                if (Cell(matrixUID, colUID, row) == value)
                {
                    return row;
                }
            }
            throw new Xunit.Sdk.XunitException(value + " is not in " + matrixUID + "." + colUID + ":\n" + callaza_i_fixture.Drive("print active"));
        }

        private string Cell(string matrixUID, string colUID, int row)
        {
            SAPbouiCOM.Matrix matrix = (SAPbouiCOM.Matrix)App.Forms.ActiveForm.Items.Item(matrixUID).Specific;
            object cell = matrix.Columns.Item(colUID).Cells.Item(row).Specific;
            return cell is SAPbouiCOM.EditText ? ((SAPbouiCOM.EditText)cell).Value : ((SAPbouiCOM.ComboBox)cell).Value;
        }

        #endregion
    }
}
