using System;
using System.Data;
using System.IO;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // LEGVYKAZY's settings, ledgers, books and client-form buttons, each driven as a user
    // drives the client (the stand-in's host actions), from the menu handler or, behind the demo
    // check (no licence here), from the form the add-on's own loader makes.
    [Collection("LEGVYKAZY")]
    public class BooksJobsTests
    {
        private readonly LegvFixture callaza_i_fixture;

        public BooksJobsTests(LegvFixture fixture)
        {
            callaza_i_fixture = fixture;
        }

        // Runs client actions (one a line, as the start program reads them) and gives what the
        // client printed meanwhile.
        private string Run(string actions)
        {
            return callaza_i_fixture.Run(actions);
        }

        // What the client prints until a text shows (a job that ends on its own thread), at most 20 s.
        private string WaitFor(string output, string text)
        {
            return callaza_i_fixture.WaitFor(output, text);
        }

        // Opens a form through the add-on's own loader, as the menu handler does behind its demo check.
        private void Open(string formName)
        {
            callaza_i_fixture.Legv.CALLAZA_m_CreateForm(formName, callaza_i_fixture.Legv.CALLAZA_p_Menu);
        }

        private void CloseForms()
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

        // Settings: the menu opens CALLAZA_FDLVNAS (no demo check), OK saves the settings row.
        [Fact]
        public void SettingsAreSavedIntoTheSettingsRow()
        {
            string dir = Path.Combine(Path.GetTempPath(), "legv-out");
            string output = Run("menu CALLAZA_LV_NastaveniaS\nset active CALLAZA_EOUT " + dir + "\nset active CALLAZA_CSAB1 dph2011sk_1\nclick active 1\n");
            Assert.Equal("CALLAZA_FDLVNAS", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
            Assert.True(!output.Contains("[host error]") && !output.Contains("[message]"), output);
            DataTable dt = callaza_i_fixture.Query("SELECT \"U_CALLAZA_OUT\", \"U_CALLAZA_SAB1\" FROM \"@CALLAZA_VNAS\"");
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal(dir, dt.Rows[0][0]);
            Assert.Equal("dph2011sk_1", dt.Rows[0][1]);
            Assert.Equal(SAPbouiCOM.BoFormMode.fm_OK_MODE, callaza_i_fixture.App.Forms.ActiveForm.Mode);
            CloseForms();
        }
    
        // The password form opened from the settings, the password typed key by key: one shorter
        // than 4 characters is refused and the form stays open; a longer one passes that check and
        // is encrypted before it is stored: no key ships, so that job stops at CALLAZA_m_EncryptDataG.
        [Fact]
        public void SettingsPasswordIsCheckedForItsLengthAndStopsAtTheMissingKey()
        {
            string output = Run("menu CALLAZA_LV_NastaveniaS\nclick active CALLAZA_BPASS\ntype active CALLAZA_EPAS1 abc\ntype active CALLAZA_EPAS2 abc\nclick active 1\n");
            Assert.Equal("CALLAZA_FPASS", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
            Assert.Contains("[message] Heslo musí mať aspoň 4 znaky.", output);
            output = Run("type active CALLAZA_EPAS1 def\ntype active CALLAZA_EPAS2 def\nprint active\nclick active 1\n");
            Assert.Contains("CALLAZA_EPAS2: ******", output);
            Assert.DoesNotContain("Heslo musí mať", output);
            Assert.Contains(CALLAZA.Base.CALLAZA_Crypting.CALLAZA_c_NoKey, output);
            CloseForms();
        }

        // The general ledger's branch picker (a company with branches) lists the branches of the
        // client user, each with its code and name in the matrix's columns, and ticks none.
        [Fact]
        public void LedgerBranchPickerListsTheUsersBranches()
        {
            callaza_i_fixture.Exec("DELETE FROM \"USR6\" WHERE \"BPLId\" = 901");
            callaza_i_fixture.Exec("DELETE FROM \"OBPL\" WHERE \"BPLId\" = 901");
            callaza_i_fixture.Exec("INSERT INTO \"OBPL\" (\"BPLId\", \"BPLName\") VALUES (901, 'Pobočka Žilina')");
            callaza_i_fixture.Exec("INSERT INTO \"USR6\" (\"UserCode\", \"BPLId\") VALUES (@p0, 901)", callaza_i_fixture.Company.UserName);
            callaza_i_fixture.Exec("UPDATE \"OADM\" SET \"MltpBrnchs\" = 'Y'");
            try
            {
                Open("CALLAZA_FHK");
                Run("click active CALLAZA_BPob\n");
                Assert.Equal("CALLAZA_FZPOB", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
                SAPbouiCOM.Matrix matrix = (SAPbouiCOM.Matrix)callaza_i_fixture.App.Forms.ActiveForm.Items.Item("CALLAZA_M").Specific;
                Assert.Equal(int.Parse(callaza_i_fixture.Value("SELECT COUNT(*) FROM \"USR6\" WHERE \"UserCode\" = @p0", callaza_i_fixture.Company.UserName)), matrix.RowCount);
                int row = matrix.RowCount;
                Assert.Equal("901", ((SAPbouiCOM.EditText)matrix.Columns.Item("Col1").Cells.Item(row).Specific).Value);
                Assert.Equal("Pobočka Žilina", ((SAPbouiCOM.EditText)matrix.Columns.Item("Col2").Cells.Item(row).Specific).Value);
                Assert.False(((SAPbouiCOM.CheckBox)matrix.Columns.Item("Col7").Cells.Item(row).Specific).Checked);
            }
            finally
            {
                CloseForms();
                callaza_i_fixture.Exec("UPDATE \"OADM\" SET \"MltpBrnchs\" = 'N'");
                callaza_i_fixture.Exec("DELETE FROM \"USR6\" WHERE \"BPLId\" = 901");
                callaza_i_fixture.Exec("DELETE FROM \"OBPL\" WHERE \"BPLId\" = 901");
            }
        }

        // General ledger and trial balance: the form computes the report's header and texts and
        // starts the report viewer, which first decrypts the report user's password: no key ships,
        // so the job stops there with the framework's error.
        [Theory]
        [InlineData("CALLAZA_FHK")]
        [InlineData("CALLAZA_FS")]
        public void LedgerPrintStopsAtTheReportPassword(string formName)
        {
            Open(formName);
            string output = WaitFor(Run("click active CALLAZA_BPRNT\n"), "ThreadTlac");
            Assert.Contains("[message] " + formName + ".CALLAZA_m_ThreadTlac: " + CALLAZA.Base.CALLAZA_Crypting.CALLAZA_c_NoKey, output);
            CloseForms();
        }
    
        // Open items per partner: the parameters form starts the computation (here in the
        // background) through the stored procedure, which is not shipped: the job stops there.
        [Fact]
        public void OpenItemsStopAtTheirStoredProcedure()
        {
            Open("CALLAZA_FVSK2007");
            string output = Run("set active CALLAZA_HG Y\nclick active CALLAZA_BSK\n");
            output = WaitFor(output, "CALLAZA_m_GenerujSaldokonto");
            Assert.Matches(@"\[message\] CALLAZA_FVSK2007\.CALLAZA_m_GenerujSaldokonto: .*sp_CALLAZA_LV_Saldokonto.* does not exist", output);
            CloseForms();
        }

        // Cash journal: the journal's rows come from a stored procedure that is not shipped; the
        // print stops there with the procedure's error (code and text as the code joins them).
        [Fact]
        public void CashJournalStopsAtItsStoredProcedure()
        {
            Open("CALLAZA_FVPD");
            string output = Run("click active CALLAZA_BPRNT\n");
            Assert.Matches(@"\[message\] -1sp_CALLAZA_LV_PenaznyDennik: .*does not exist", output);
            CloseForms();
        }

        // Bank statement and invoice book prints go to the report viewer, which stops at the
        // report user's password (no key).
        [Theory]
        [InlineData("CALLAZA_FVBV", "click active CALLAZA_BPRNT")]
        [InlineData("CALLAZA_FVKF", "click active CALLAZA_OTVR\nclick active CALLAZA_BGZ")]
        public void BankStatementAndInvoiceBookPrintsStopAtTheReportPassword(string formName, string actions)
        {
            Open(formName);
            string output = WaitFor(Run(actions + "\n"), "ThreadTlac");
            Assert.Contains("[message] " + formName + ".CALLAZA_m_ThreadTlac: " + CALLAZA.Base.CALLAZA_Crypting.CALLAZA_c_NoKey, output);
            CloseForms();
        }
    
        // VAT payers' bank accounts: the lists are downloaded from the server named by the
        // setting CALLAZA_FS_SERVER (here stubs/OutsideServers on a folder of the test), unpacked and
        // kept for the suppliers; then the accounts are checked by a stored procedure that is not
        // shipped: the job stops there with its error.
        [Fact]
        public void BankAccountListsAreLoadedFromTheServerOfTheSetting()
        {
            callaza_i_fixture.Query("DELETE FROM \"OCRD\" WHERE \"CardCode\" = 'LVS001'");
            callaza_i_fixture.Query("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"LicTradNum\") VALUES ('LVS001', 'Dodavatel', 'S', 'SK2020000001')");
            string reports = callaza_i_fixture.Legv.CALLAZA_p_ReportsDirectoryPath;
            foreach (string old in Directory.GetFiles(reports, "ds_dph_*"))
            {
                File.Delete(old);
            }
            string folder = Path.Combine(Path.GetTempPath(), "callaza-register-legv");
            CALLAZA.Tests.SegmentFixture.PublishedList(folder, "ds_dph_iban", "ZoznamPlatitDPHIBAN", "15122026",
                new[] { "SK2020000001", "11111111", "SK3112000000198742637541", "Dodavatel" }, new[] { "SK2020000099", "99999999", "SK0000000000000000000099", "Iny platitel" });
            CALLAZA.Tests.SegmentFixture.PublishedList(folder, "ds_dph_oud", "ZoznamPlatitDPHsOUD", "15122026", new[] { "SK2020000001", "11111111", "SK5581800000007000123456", "Dodavatel" });
            System.Net.HttpListener server = CALLAZA.Tests.SegmentFixture.LocalServer("CALLAZA_FS_SERVER", "/", context => OutsideServers.Program.Answer(context.Request, context.Response, folder));
            try
            {
                callaza_i_fixture.TakeOutput();
                // the menu entry's action, behind its demo check; the question is answered "yes"
                callaza_i_fixture.Legv.CALLAZA_p_Bussiness.CALLAZA_m_LoadBankAccounts();
                string output = WaitFor(callaza_i_fixture.TakeOutput(), "Zapísať výsledok");
                Assert.Matches(@"\[message\] .*sp_CALLAZA_AB_BulkVerifyBankAccounts.* does not exist", output);
                DataTable iban = callaza_i_fixture.Query("SELECT \"U_CALLAZA_ICDPH\", \"U_CALLAZA_IBAN\", \"U_CALLAZA_DTA\" FROM \"@CALLAZA_XXFSIBAN\"");
                Assert.Equal(1, iban.Rows.Count);
                Assert.Equal("SK3112000000198742637541", iban.Rows[0][1]);
                Assert.Equal("20261215", iban.Rows[0][2]);
                Assert.Equal(1, callaza_i_fixture.Query("SELECT 1 FROM \"@CALLAZA_XXFSOUD\" WHERE \"U_CALLAZA_IBAN\" = 'SK5581800000007000123456'").Rows.Count);
            }
            finally
            {
                Environment.SetEnvironmentVariable("CALLAZA_FS_SERVER", null);
                server.Stop();
                callaza_i_fixture.Query("DELETE FROM \"OCRD\" WHERE \"CardCode\" = 'LVS001'");
            }
        }
    
        // Opens a form of the client itself (only the items the add-on places its button by).
        private void OpenClientForm(string formType, params string[] items)
        {
            string xml = "<Application><forms><action type=\"add\"><form FormType=\"" + formType + "\" type=\"0\" title=\"" + formType + "\" visible=\"1\" left=\"0\" top=\"0\" width=\"600\" height=\"400\"><items><action type=\"add\">";
            for (int i = 0; i < items.Length; i++)
            {
                xml += "<item uid=\"" + items[i] + "\" type=\"4\" left=\"" + (300 + 100 * i) + "\" top=\"350\" width=\"65\" height=\"20\" visible=\"1\" enabled=\"1\"><specific caption=\"" + items[i] + "\"/></item>";
            }
            xml += "</action></items></form></action></forms></Application>";
            callaza_i_fixture.App.Forms.AddEx(new SAPbouiCOM.FormCreationParams { XmlData = xml });
        }

        // Client forms: the bank statement form (12000004) gets the button that starts
        // fromSEPAtrans.exe from the add-ons' folder; without the program there, the user is told.
        [Fact]
        public void SepaButtonOnTheBankStatementFormNeedsTheProgram()
        {
            OpenClientForm("12000004", "1320000037", "10000029");
            Assert.True(File.Exists(Path.Combine(callaza_i_fixture.Main.CALLAZA_p_AddOnStartUpPath, "fromSEPAtrans.exe")) == false);
            string output = Run("click active CALLAZA_BFST\n");
            Assert.Contains("[message] Program fromSEPAtrans.exe sa v priečinku doplnku nenašiel.", output);
            CloseForms();
        }

        // Client forms: the incoming payment form (170) gets the cash voucher button; without a
        // licence the demo check refuses the client-form hook, and the voucher is not printed.
        [Fact]
        public void CashVoucherButtonIsRefusedInDemoMode()
        {
            OpenClientForm("170", "10001005");
            string output = Run("click active CALLAZA_BTL\n");
            Assert.Contains("[message] Demo verzia: táto funkcia nie je bez licencie dostupná.", output);
            CloseForms();
        }
    }
}
