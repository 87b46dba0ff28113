using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using CALLAZA.Base.Form;
using Xunit;

namespace CALLAZA.BANKA.Tests
{
    // The charges of a payment format that the payment forms ask for (BANKA's code list
    // holds them for each such format), and the factoring lines not yet reconciled (their empty
    // reconciliation reads empty), each from the program's start as in PaymentJobsTests /
    // ContextMenuTests: the payment forms open behind the payment method's sub-module check (their
    // filter's own next step). The data a job needs is made by the test, with names of its own.
    [Collection("BANKA")]
    public class ChargesAndFactoringTests
    {
        private readonly BankaFixture callaza_i_fixture;
        private static readonly string callaza_s_sRun = DateTime.Now.ToString("HHmmss", CultureInfo.InvariantCulture);

        public ChargesAndFactoringTests(BankaFixture fixture)
        {
            callaza_i_fixture = fixture;
            callaza_i_fixture.CloseForms();
            // the payment order lines of earlier tests go: every batch counts towards the demo limit
            callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BABO1\" WHERE \"U_WELRILIO_CardCode\" LIKE 'SUP%'");
        }

        private SAPbouiCOM.Application App { get { return callaza_i_fixture.App; } }

        private CALLAZA.BANKA.CALLAZA_AddOn Banka { get { return callaza_i_fixture.Banka; } }

        #region Charges of the payment formats (FDPLN column Col11, valid values of the code list)

        // A SEPA-format (S01O) proposal: each of its two rows takes a charge value of the format's
        // code list (the ChrgBr values that the SEPA writer puts into the file), and the rows,
        // marked, go on to the payment order up to its batch number (the hidden procedure).
        [Fact]
        public void SepaProposalTakesAChargeOnEachRowAndGoesOnToThePaymentOrder()
        {
            string method = "PS" + callaza_s_sRun, partner = "SUPS" + callaza_s_sRun;
            callaza_i_fixture.Exec("INSERT INTO \"ODSC\" (\"AbsEntry\", \"BankCode\", \"BankName\", \"SwiftNum\", \"CountryCod\") SELECT 1100, '1100', 'Test bank', 'TESTSKBX', 'SK' WHERE NOT EXISTS (SELECT 1 FROM \"ODSC\" WHERE \"BankCode\" = '1100')");
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BPYM\" (\"Code\", \"Name\", \"U_WELRILIO_DIR\", \"U_WELRILIO_FC\", \"U_WELRILIO_FD\", \"U_WELRILIO_CT\", \"U_WELRILIO_BC\", \"U_WELRILIO_BN\") "
                + "SELECT 'S1100', 'S1100', 'O', 'S01', 'SEPA pain.001', 'G', '1100', 'Test bank' WHERE NOT EXISTS (SELECT 1 FROM \"@WELRILIO_BPYM\" WHERE \"Code\" = 'S1100')");
            callaza_i_fixture.Exec("INSERT INTO \"DSC1\" (\"AbsEntry\", \"BankCode\", \"Country\", \"Account\", \"IBAN\") SELECT 1100, '1100', 'SK', '2000145399', 'SK3111000000002000145399' WHERE NOT EXISTS (SELECT 1 FROM \"DSC1\" WHERE \"AbsEntry\" = 1100)");
            callaza_i_fixture.Exec("INSERT INTO \"OPYM\" (\"PayMethCod\", \"Descript\", \"Type\", \"BnkDflt\", \"DflAccount\", \"BankCountr\", \"U_WELRILIO_BStr\", \"U_WELRILIO_BOut\", \"U_WELRILIO_BExt\") "
                + "VALUES (@p0, 'SEPA', 'O', '1100', '2000145399', 'SK', 'S01;1100', @p1, 'xml')", method, Path.GetTempPath());
            callaza_i_fixture.Exec("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"BankCode\", \"BankCountr\", \"DflAccount\", \"DflIBAN\", \"PymCode\") "
                + "VALUES (@p0, 'Test supplier', 'S', '1100', 'SK', '2000145399', 'SK3111000000002000145399', @p1)", partner, method);
            int docEntry = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 FROM \"OPCH\""), CultureInfo.InvariantCulture);
            for (int i = 0; i < 2; i++)
            {
                callaza_i_fixture.Exec("INSERT INTO \"OPCH\" (\"DocEntry\", \"DocNum\", \"ObjType\", \"CardCode\", \"CardName\", \"DocDate\", \"DocDueDate\", \"DocCur\", \"DocRate\", \"DocTotal\", \"PaidToDate\", \"PeyMethod\", \"NumAtCard\", \"DocStatus\", \"CANCELED\") "
                    + "VALUES (@p0, @p0, '18', @p1, 'Test supplier', CURRENT_DATE, CURRENT_DATE + 10, 'EUR', 1, 100, 0, @p2, 'F' || @p0, 'O', 'N')", docEntry + i, partner, method);
            }
            try
            {
                callaza_i_fixture.Drive("menu CALLAZA_KB_PlatNavrh");
                SAPbouiCOM.Form filter = App.Forms.ActiveForm;
                Choice(filter, "CALLAZA_CMet", method);
                Choice(filter, "CALLAZA_CMen", "EUR");
                callaza_i_fixture.Drive("set active CALLAZA_CMen EUR", "set active CALLAZA_CMet " + method, "set active CALLAZA_EDSpl " + DateTime.Today.AddDays(30).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture));
                CALLAZA_Form fvpln = Banka.CALLAZA_p_CurrentForm;
                fvpln.GetType().GetMethod("CALLAZA_m_Continue", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(fvpln, null);
                Assert.Equal("CALLAZA_FDPLN", App.Forms.ActiveForm.TypeEx);
                SAPbouiCOM.Matrix rows = (SAPbouiCOM.Matrix)App.Forms.ActiveForm.Items.Item("CALLAZA_MFakt").Specific;
                Assert.Equal(2, rows.Columns.Item("Col11").ValidValues.Count);
                List<int> own = new List<int>();
                for (int row = 1; row <= rows.RowCount; row++)
                {
                    if (((SAPbouiCOM.EditText)rows.Columns.Item("Col2").Cells.Item(row).Specific).Value == partner) own.Add(row);
                }
                Assert.Equal(2, own.Count);

                // a charge on each row of the supplier, each marked: the order asks for its batch number
                string output = callaza_i_fixture.Drive("cell active CALLAZA_MFakt Col11 " + own[0] + " SLEV", "cell active CALLAZA_MFakt Col11 " + own[1] + " SHAR",
                    "cell active CALLAZA_MFakt Col12 " + own[0] + " Y", "cell active CALLAZA_MFakt Col12 " + own[1] + " Y", "click active 3");
                Assert.DoesNotContain(callaza_i_fixture.Text("CALLAZA_FDPLN", "CALLAZA_m_MarkEnabled_06"), output);
                Assert.Contains("_AllocateBABO1", output);
            }
            finally
            {
                callaza_i_fixture.CloseForms();
                callaza_i_fixture.Exec("DELETE FROM \"OPCH\" WHERE \"CardCode\" = @p0", partner);
                callaza_i_fixture.Exec("DELETE FROM \"OCRD\" WHERE \"CardCode\" = @p0", partner);
                callaza_i_fixture.Exec("DELETE FROM \"OPYM\" WHERE \"PayMethCod\" = @p0", method);
            }
        }

        #endregion

        #region Factoring lines not yet reconciled (FDFAKT: context menu CALLAZA_1294, bulk reconciliation)

        // A line of a factoring document that is not yet reconciled (no reconciliation, no
        // cancelling entry): its right-click offers the reconciliation (1294), not its cancelling
        // (1293); with the bulk reconciliation on (setting FHIV) "Označiť všetko" marks it for "Zaúčtovať".
        [Fact]
        public void UnreconciledFactoringLineOffersTheReconciliationAndIsMarkedForTheBulkOne()
        {
            string factor = "FR" + callaza_s_sRun, customer = "CR" + callaza_s_sRun;
            string fhiv = callaza_i_fixture.Value("SELECT COALESCE(MAX(\"U_WELRILIO_FHIV\"), 'N') FROM \"@WELRILIO_BNAS\"");
            callaza_i_fixture.Exec("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"DebPayAcct\") VALUES (@p0, 'Faktor a.s.', 'C', '379100'), (@p1, 'Odberateľ', 'C', '311000')", factor, customer);
            int invoice = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 FROM \"OINV\""), CultureInfo.InvariantCulture);
            callaza_i_fixture.Exec("INSERT INTO \"OINV\" (\"DocEntry\", \"DocNum\", \"ObjType\", \"CardCode\", \"CardName\", \"DocDate\", \"DocDueDate\", \"DocCur\", \"DocTotal\", \"PaidToDate\", \"DocStatus\")"
                + " VALUES (@p0, @p0, '13', @p1, 'Odberateľ', @p2, @p2, 'EUR', 800, 0, 'O')", invoice, customer, DateTime.Today);
            int entry = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 FROM \"@WELRILIO_BFAKT\""), CultureInfo.InvariantCulture);
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BFAKT\" (\"DocEntry\", \"DocNum\", \"Object\", \"Status\", \"Canceled\", \"U_CardCode\", \"U_Date\") VALUES (@p0, @p0, 'WELRILIO_BFAKT', 'O', 'N', @p1, @p2)", entry, factor, DateTime.Today);
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BFAKT1\" (\"DocEntry\", \"LineId\", \"VisOrder\", \"Object\", \"U_BaseType\", \"U_BaseEntr\", \"U_BaseRef\", \"U_TransId\") VALUES (@p0, 1, 0, 'WELRILIO_BFAKT', '13', @p1, @p2, 1)",
                entry, invoice, invoice.ToString(CultureInfo.InvariantCulture));
            try
            {
                // the last document shown: its line offers the reconciliation, not its cancelling
                Settings("N");
                string output = callaza_i_fixture.Drive("menu CALLAZA_KB_Faktor", "menu 1291", "rclick active CALLAZA_M 1 Col0", "menus");
                Assert.Contains("CALLAZA_1294 " + callaza_i_fixture.Text("CALLAZA_FDFAKT", "CALLAZA_m_LoadForm_03"), output);
                Assert.DoesNotContain("CALLAZA_1293 ", output);
                callaza_i_fixture.CloseForms();

                // bulk reconciliation on: "Označiť všetko" marks the line
                Settings("Y");
                callaza_i_fixture.Drive("menu CALLAZA_KB_Faktor", "menu 1291", "click active CALLAZA_BALL");
                SAPbouiCOM.Matrix lines = (SAPbouiCOM.Matrix)App.Forms.ActiveForm.Items.Item("CALLAZA_M").Specific;
                Assert.True(((SAPbouiCOM.CheckBox)lines.Columns.Item("Col9").Cells.Item(1).Specific).Checked);
                // the marked form stays in OK mode: "Zaúčtovať" asks; "Áno" blocks the document (its
                // flag shown on the form as it closes), counts the lines on the progress form (its last
                // line's worker done before it closes) and unblocks the document at the end
                List<string> seen = new List<string>();
                SAPbouiCOM._IApplicationEvents_ItemEventEventHandler handler = (string uid, ref SAPbouiCOM.ItemEvent pVal, out bool bubble) =>
                {
                    bubble = true;
                    if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_CLOSE && pVal.BeforeAction && pVal.FormTypeEx == "CALLAZA_FDFAKT")
                        seen.Add(((SAPbouiCOM.CheckBox)App.Forms.Item(uid).Items.Item("CALLAZA_EBLK").Specific).Checked + " " + callaza_i_fixture.Value("SELECT \"U_Blk\" FROM \"@WELRILIO_BFAKT\" WHERE \"DocEntry\" = @p0", entry));
                    if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_CLOSE && pVal.BeforeAction && pVal.FormTypeEx == "CALLAZA_FDBGND")
                        seen.Add(((SAPbouiCOM.EditText)App.Forms.Item(uid).Items.Item("CALLAZA_EPB").Specific).Value);
                };
                App.ItemEvent += handler;
                try
                {
                    output = callaza_i_fixture.Drive("answer 1", "click active CALLAZA_BHIV");
                }
                finally
                {
                    App.ItemEvent -= handler;
                }
                Assert.Equal(new[] { "True Y", "1/1" }, seen);
                Assert.Contains(callaza_i_fixture.Text("CALLAZA_Bussiness", "CALLAZA_m_BulkInternalReconciliations_04").Replace("%par1%", "\n") + entry, output.Replace("\r", ""));
                Assert.Equal("N", callaza_i_fixture.Value("SELECT \"U_Blk\" FROM \"@WELRILIO_BFAKT\" WHERE \"DocEntry\" = @p0", entry));
            }
            finally
            {
                callaza_i_fixture.CloseForms();
                Settings(fhiv);
                callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BFAKT1\" WHERE \"DocEntry\" = @p0", entry);
                callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BFAKT\" WHERE \"DocEntry\" = @p0", entry);
                callaza_i_fixture.Exec("DELETE FROM \"OINV\" WHERE \"DocEntry\" = @p0", invoice);
                callaza_i_fixture.Exec("DELETE FROM \"OCRD\" WHERE \"CardCode\" IN (@p0, @p1)", factor, customer);
            }
        }

        // A transfer of two customers' invoices where the second one's customer is gone by the time
        // it is added, so its receivable account is not found: the add is refused with that reason,
        // and the second invoice is not posted to the first customer's receivable account.
        [Fact]
        public void TransferWhoseLaterInvoiceFindsNoReceivableAccountIsRefused()
        {
            string factor = "FN" + callaza_s_sRun, first = "CN" + callaza_s_sRun + "A", second = "CN" + callaza_s_sRun + "B";
            string fppac = callaza_i_fixture.Value("SELECT COALESCE(MAX(\"U_WELRILIO_FPPAC\"), '') FROM \"@WELRILIO_BNAS\"");
            string fopac = callaza_i_fixture.Value("SELECT COALESCE(MAX(\"U_WELRILIO_FOPAC\"), '') FROM \"@WELRILIO_BNAS\"");
            foreach (string account in new[] { "379100", "311000", "311100", "378100", "379200" })
            {
                callaza_i_fixture.Exec("INSERT INTO \"OACT\" (\"AcctCode\", \"AcctName\", \"FormatCode\", \"Postable\", \"ActCurr\") VALUES (@p0, @p0, @p0, 'Y', '##') ON CONFLICT DO NOTHING", account);
            }
            callaza_i_fixture.Exec("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"DebPayAcct\") VALUES (@p0, 'Faktor a.s.', 'C', '379100'), (@p1, 'Prvý odberateľ', 'C', '311000'), (@p2, 'Druhý odberateľ', 'C', '311100')", factor, first, second);
            int invoice = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 FROM \"OINV\""), CultureInfo.InvariantCulture);
            callaza_i_fixture.Exec("INSERT INTO \"OINV\" (\"DocEntry\", \"DocNum\", \"ObjType\", \"CardCode\", \"CardName\", \"DocDate\", \"DocDueDate\", \"DocCur\", \"DocTotal\", \"PaidToDate\", \"DocStatus\")"
                + " VALUES (@p0, @p0, '13', @p1, 'Prvý odberateľ', @p3, @p3, 'EUR', 500, 0, 'O'), (@p0 + 1, @p0 + 1, '13', @p2, 'Druhý odberateľ', @p3, @p3, 'EUR', 300, 0, 'O')", invoice, first, second, DateTime.Today);
            if (callaza_i_fixture.Value("SELECT COUNT(*) FROM \"NNM1\" WHERE \"ObjectCode\" = 'WELRILIO_BFAKT'") == "0")
            {
                int series = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"Series\"), 0) + 1 FROM \"NNM1\""), CultureInfo.InvariantCulture);
                callaza_i_fixture.Exec("INSERT INTO \"NNM1\" (\"Series\", \"ObjectCode\", \"SeriesName\", \"NextNumber\", \"Indicator\") VALUES (@p0, 'WELRILIO_BFAKT', 'FAKT', @p1, '')", series, series * 1000 + 1);
            }
            try
            {
                callaza_i_fixture.Exec("UPDATE \"@WELRILIO_BNAS\" SET \"U_WELRILIO_FPPAC\" = '378100', \"U_WELRILIO_FOPAC\" = '379200'");
                Banka.CALLAZA_p_Bussiness.m_GetAddOnSettings();
                callaza_i_fixture.Drive("menu CALLAZA_KB_Faktor", "set active CALLAZA_ECC " + factor, "set active CALLAZA_ECN Faktor a.s.", "click active CALLAZA_BADD",
                    "set active CALLAZA_EODB1 " + first, "set active CALLAZA_EODB2 " + second, "click active CALLAZA_BFIL");
                Assert.Equal("CALLAZA_FVFAKT", App.Forms.ActiveForm.TypeEx);
                callaza_i_fixture.Drive("cell active CALLAZA_MDOC Col2 1 Y", "cell active CALLAZA_MDOC Col2 2 Y", "click active CALLAZA_BNEXT");
                Assert.Equal("CALLAZA_FDFAKT", App.Forms.ActiveForm.TypeEx);

                callaza_i_fixture.Exec("DELETE FROM \"OCRD\" WHERE \"CardCode\" = @p0", second);
                string output = callaza_i_fixture.Drive("click active 1");
                Assert.Contains(callaza_i_fixture.Text("CALLAZA_FDFAKT", "CALLAZA_m_ProcessJournalEntry_02"), output);
                Assert.Equal("0", callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@WELRILIO_BFAKT\" WHERE \"U_CardCode\" = @p0", factor));
            }
            finally
            {
                callaza_i_fixture.CloseForms();
                callaza_i_fixture.Exec("UPDATE \"@WELRILIO_BNAS\" SET \"U_WELRILIO_FPPAC\" = @p0, \"U_WELRILIO_FOPAC\" = @p1", fppac, fopac);
                Banka.CALLAZA_p_Bussiness.m_GetAddOnSettings();
                // the demo limit counts the factoring documents
                callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BFAKT1\" WHERE \"DocEntry\" IN (SELECT \"DocEntry\" FROM \"@WELRILIO_BFAKT\" WHERE \"U_CardCode\" = @p0)", factor);
                callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BFAKT\" WHERE \"U_CardCode\" = @p0", factor);
                callaza_i_fixture.Exec("DELETE FROM \"OINV\" WHERE \"DocEntry\" IN (@p0, @p0 + 1)", invoice);
                callaza_i_fixture.Exec("DELETE FROM \"OCRD\" WHERE \"CardCode\" IN (@p0, @p1, @p2)", factor, first, second);
            }
        }

        #endregion

        /// <summary>The bulk reconciliation of factoring (setting FHIV) on or off, read again by the add-on.</summary>
        private void Settings(string fhiv)
        {
            callaza_i_fixture.Exec("UPDATE \"@WELRILIO_BNAS\" SET \"U_WELRILIO_FHIV\" = @p0", fhiv);
            Banka.CALLAZA_p_Bussiness.m_GetAddOnSettings();
        }

        /// <summary>A value put into a combo box's list, unless it has it.</summary>
        private static void Choice(SAPbouiCOM.Form form, string itemUID, string value)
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
    }
}
