using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CALLAZA.Base.Form;
using Xunit;

namespace CALLAZA.BANKA.Tests
{
    // BANKA's other jobs (cash desk, offsetting, factoring, prescribed prices, printing, JE
    // from a CSV file, reversal, VAT payers' bank accounts, settings and the smaller hooks), each
    // from the program's start: the add-on's menu handler, its forms and buttons, driven through
    // the client stand-in's host actions as a user would do it. The client's own forms (payments,
    // journal entry, ...) are not part of the client stand-in: a test makes the one it needs from
    // a small form XML with the items the add-on touches. The add-on's hooks on those forms are
    // behind module checks that no module passes here (the module list is an encrypted
    // resource), so a test calls the hook's own method, behind the check. The data a job needs
    // (accounts, series, documents) is made by the test, with names of its own.
    [Collection("BANKA")]
    public class OtherJobsTests
    {
        private readonly BankaFixture callaza_i_fixture;
        private static readonly string callaza_s_sRun = DateTime.Now.ToString("HHmmss", CultureInfo.InvariantCulture);

        public OtherJobsTests(BankaFixture fixture)
        {
            callaza_i_fixture = fixture;
            callaza_i_fixture.CloseForms();
        }

        private SAPbouiCOM.Application App { get { return callaza_i_fixture.App; } }

        private CALLAZA.BANKA.CALLAZA_AddOn Banka { get { return callaza_i_fixture.Banka; } }

        #region Cash desk (CALLAZA_KB_Pokladna: FVPOKL, FDPOKL, CALLAZA_Pokladna)

        // The valid values of the desk's combos (BANKA's valid-values table; BANKA ships no code
        // list that would fill it at the upgrade, so the test puts them in).
        private void CashDeskValidValues()
        {
            ValidValues("CALLAZA_FDPOKL", "CALLAZA_CSPZ", "UP", "Nahor", "DOWN", "Nadol", "NORMAL", "Matematicky");
            ValidValues("CALLAZA_FDPOKL", "CALLAZA_CZAO", "05", "Na 5 centov", "10", "Na 10 centov", "50", "Na 50 centov", "00", "Na celé");
            ValidValues("CALLAZA_FDPOKL", "CALLAZA_CDD", "PD", "Pokladničné doklady", "PK", "Pokladňa");
            ValidValues("CALLAZA_FDPOKL", "CALLAZA_M", "P", "Príjem", "V", "Výdaj");
        }

        [Fact]
        public void CashDeskIsAddedFromTheListOfDesksAndACodeInUseIsRefused()
        {
            CashDeskValidValues();
            string code = "PK" + callaza_s_sRun;
            string output = callaza_i_fixture.Drive(
                "menu CALLAZA_KB_Pokladna",
                "click active CALLAZA_BADD",
                "set active CALLAZA_EKOD " + code,
                "set active CALLAZA_ENAZ Hlavná pokladňa",
                "set active CALLAZA_EUCT 211000",
                "set active CALLAZA_EUZP 668000",
                "set active CALLAZA_EUZV 568000",
                "set active CALLAZA_CSPZ UP",
                "set active CALLAZA_CZAO 10",
                "set active CALLAZA_CDD PD",
                "click active 1",
                "forms");
            Assert.Equal("211000", callaza_i_fixture.Value("SELECT \"U_UcetPokl\" FROM \"@WELRILIO_BCISPOKL\" WHERE \"U_KodPokl\" = @p0", code));
            Assert.Equal("UP;10;PD", callaza_i_fixture.Value("SELECT \"U_ZpusZaokr\" || ';' || \"U_ZaokrNa\" || ';' || \"U_PrefDokl\" FROM \"@WELRILIO_BCISPOKL\" WHERE \"U_KodPokl\" = @p0", code));
            // the desk's form closed, the list shows the new desk
            Assert.Equal("CALLAZA_FVPOKL", App.Forms.ActiveForm.TypeEx);
            Assert.Contains(code, callaza_i_fixture.Drive("print active"));

            // the same code again: the add-on says so and keeps the form open
            output = callaza_i_fixture.Drive(
                "click active CALLAZA_BADD",
                "set active CALLAZA_EKOD " + code,
                "set active CALLAZA_ENAZ Druhá",
                "click active 1");
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FDPOKL", "CALLAZA_m_ADD_Pokladna_01"), output);
            Assert.Equal("CALLAZA_FDPOKL", App.Forms.ActiveForm.TypeEx);
            Assert.Equal("1", callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@WELRILIO_BCISPOKL\" WHERE \"U_KodPokl\" = @p0", code));
        }

        [Fact]
        public void CashDeskOperationsAreKeptAndItsDeskDocumentsAreAddedWithItsSeriesAndRounding()
        {
            CashDeskValidValues();
            string code = "DK" + callaza_s_sRun, prefix = "T" + callaza_s_sRun;
            // the company's accounts, a period of today and the desk's series of payments
            Account("211000", "Pokladňa", "##");
            Account("604000", "Tržby", "##");
            Account("501000", "Spotreba", "##");
            Account("668000", "Zaokrúhlenie výnos", "##");
            Account("568000", "Zaokrúhlenie náklad", "##");
            string indicator = callaza_i_fixture.Value("SELECT \"Indicator\" FROM \"OFPR\" WHERE CURRENT_DATE BETWEEN \"F_RefDate\" AND \"T_RefDate\"");
            if (indicator == "")
            {
                indicator = DateTime.Today.Year.ToString(CultureInfo.InvariantCulture);
                callaza_i_fixture.Exec("INSERT INTO \"OFPR\" (\"AbsEntry\", \"Code\", \"Name\", \"F_RefDate\", \"T_RefDate\", \"Indicator\") SELECT COALESCE(MAX(\"AbsEntry\"), 0) + 1, @p0, @p0, @p1, @p2, @p0 FROM \"OFPR\"",
                    indicator, new DateTime(DateTime.Today.Year, 1, 1), new DateTime(DateTime.Today.Year, 12, 31));
            }
            int seriesP = Series("24", prefix + "P", indicator), seriesV = Series("46", prefix + "V", indicator);
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BCISPOKL\" (\"Code\", \"Name\", \"U_KodPokl\", \"U_NazPokl\", \"U_UcetPokl\", \"U_UcetZaokrP\", \"U_UcetZaokrV\", \"U_ZpusZaokr\", \"U_ZaokrNa\", \"U_PrefDokl\")"
                + " VALUES (@p0, @p0, @p1, 'Pokladňa', '211000', '668000', '568000', 'UP', '10', @p2)", "D" + callaza_s_sRun, code, prefix);

            // the desk's operations: the desk opened from the list by its code (link), an
            // operation a row, each new row added by the form when the code of the last one is left
            string row = callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@WELRILIO_BCISPOKL\" WHERE \"U_KodPokl\" <= @p0", code);
            callaza_i_fixture.Drive(
                "menu CALLAZA_KB_Pokladna",
                "select active CALLAZA_MPOKL " + row + " CALLAZA_KOD link",
                "cell active CALLAZA_M CALLAZA_TPO 1 P",
                "cell active CALLAZA_M CALLAZA_KPO 1 TRZ",
                "cell active CALLAZA_M CALLAZA_NPO 1 Tržba",
                "cell active CALLAZA_M CALLAZA_UPO 1 604000",
                "cell active CALLAZA_M CALLAZA_TPO 2 V",
                "cell active CALLAZA_M CALLAZA_KPO 2 NAK",
                "cell active CALLAZA_M CALLAZA_NPO 2 Nákup",
                "cell active CALLAZA_M CALLAZA_UPO 2 501000",
                "click active 1");
            Assert.Equal("NAK:V:501000;TRZ:P:604000", callaza_i_fixture.Value("SELECT STRING_AGG(\"U_KodPoklOper\" || ':' || \"U_TypPokl\" || ':' || \"U_UcetPO\", ';' ORDER BY \"U_KodPoklOper\") FROM \"@WELRILIO_BOPERPOKL\" WHERE \"U_KodPokl\" = @p0", code));
            Assert.Equal("CALLAZA_FVPOKL", App.Forms.ActiveForm.TypeEx);

            // the desk opened: its expense document comes first (the client's menu 2818 opens
            // its outgoing payment form 426, which the add-on makes a desk document)
            CALLAZA_FVPOKL desks = (CALLAZA_FVPOKL)Banka.CALLAZA_p_FormsCollection[App.Forms.ActiveForm.UniqueID];
            callaza_i_fixture.Drive("select active CALLAZA_MPOKL " + row + " Col0", "click active CALLAZA_BOP");
            Assert.True(desks.CALLAZA_p_ActivatedV, "the desk did not open");
            SAPbouiCOM.Form expense = PaymentForm("426", "OVPM", "VPM4", seriesV);
            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna426_LoadF(Event(expense, SAPbouiCOM.BoEventTypes.et_FORM_LOAD, ""), desks);
            Assert.Equal(callaza_i_fixture.Text("CALLAZA_FVPOKL", "CALLAZA_m_PokladnaInit_02") + code, expense.Title);
            Assert.Equal(seriesV.ToString(CultureInfo.InvariantCulture), ((SAPbouiCOM.ComboBox)expense.Items.Item("87").Specific).Value);

            // the account lines: the tab selects the desk's currency, whose operations the
            // default-operation combo offers; a click on an empty line's account fills it from
            // the operation; the rounding goes to the last line
            callaza_i_fixture.Drive("click " + expense.UniqueID + " 58");
            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_ItemPressedF(Event(expense, SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, "58"), desks);
            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_ComboSelectF(Event(expense, SAPbouiCOM.BoEventTypes.et_COMBO_SELECT, "74"));
            SAPbouiCOM.ValidValues operations = ((SAPbouiCOM.ComboBox)expense.Items.Item("cmKPoklO").Specific).ValidValues;
            // the expense operations of the desk, after an empty choice
            Assert.Equal("|NAK", string.Join("|", new List<SAPbouiCOM.ValidValue>(operations).ConvertAll(v => v.Value)));
            callaza_i_fixture.Drive("set " + expense.UniqueID + " cmKPoklO NAK");
            SAPbouiCOM.ItemEvent click = Event(expense, SAPbouiCOM.BoEventTypes.et_CLICK, "71");
            click.ColUID = "8";
            click.Row = 1;
            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_ClickT(click);
            SAPbouiCOM.Matrix lines = (SAPbouiCOM.Matrix)expense.Items.Item("71").Specific;
            Assert.Equal("501000|Nákup", Cell(lines, "8", 1) + "|" + Cell(lines, "3", 1));
            callaza_i_fixture.Drive("cell " + expense.UniqueID + " 71 5 1 12.31", "set " + expense.UniqueID + " 77 12.31");
            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_ItemPressedF(Event(expense, SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, "btZaokr"), desks);
            Assert.Equal("568000|0.09", Cell(lines, "8", 2) + "|" + Cell(lines, "5", 2));

            // added as a payment of the desk with its series
            callaza_i_fixture.Drive("click " + expense.UniqueID + " 1");
            Assert.Equal(seriesV + "|" + code, callaza_i_fixture.Value("SELECT \"Series\" || '|' || \"U_WELRILIO_Pokl\" FROM \"OVPM\" WHERE \"U_WELRILIO_Pokl\" = @p0", code));

            // the receipt: the expense's button closes it; the desks' list, active again, opens
            // the receipt (the client's menu 2817, its incoming payment form 170)
            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna_ItemPressedF(Event(expense, SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, "KL_Prijem"), desks);
            Assert.DoesNotContain(expense, App.Forms);
            Assert.True(desks.CALLAZA_p_ActivatedP && !desks.CALLAZA_p_CompletedV, "the receipt was not asked for");
            SAPbouiCOM.Form receipt = PaymentForm("170", "ORCT", "RCT4", seriesP);
            CALLAZA_Pokladna.CALLAZA_m_HandleFormPokladna170_LoadF(Event(receipt, SAPbouiCOM.BoEventTypes.et_FORM_LOAD, ""), desks);
            Assert.Equal(callaza_i_fixture.Text("CALLAZA_FVPOKL", "CALLAZA_m_PokladnaInit_01") + code, receipt.Title);
            callaza_i_fixture.Drive("click " + receipt.UniqueID + " 1");
            Assert.Equal(seriesP + "|" + code, callaza_i_fixture.Value("SELECT \"Series\" || '|' || \"U_WELRILIO_Pokl\" FROM \"ORCT\" WHERE \"U_WELRILIO_Pokl\" = @p0", code));
        }

        [Fact]
        public void ADeskWithPaymentsIsDeletedOnlyWhenTheUserConfirmsIt()
        {
            string code = "DD" + callaza_s_sRun;
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BCISPOKL\" (\"Code\", \"Name\", \"U_KodPokl\", \"U_NazPokl\") VALUES (@p0, @p0, @p1, 'Na zmazanie')", "E" + callaza_s_sRun, code);
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BOPERPOKL\" (\"Code\", \"Name\", \"U_KodPokl\", \"U_TypPokl\", \"U_KodPoklOper\") VALUES (@p0, @p0, @p1, 'P', 'X')", "E" + callaza_s_sRun, code);
            callaza_i_fixture.Exec("INSERT INTO \"OVPM\" (\"DocEntry\", \"DocNum\", \"U_WELRILIO_Pokl\") SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1, COALESCE(MAX(\"DocEntry\"), 0) + 1, @p0 FROM \"OVPM\"", code);
            string row = callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@WELRILIO_BCISPOKL\" WHERE \"U_KodPokl\" <= @p0", code);

            // the desk has payments: the add-on says so, and "No" keeps it
            string output = callaza_i_fixture.Drive("menu CALLAZA_KB_Pokladna", "select active CALLAZA_MPOKL " + row + " Col0", "answer 2", "click active CALLAZA_BDEL");
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FVPOKL", "CALLAZA_m_DELETE_Pokladna_01"), output);
            Assert.Equal("1", callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@WELRILIO_BCISPOKL\" WHERE \"U_KodPokl\" = @p0", code));

            // no desk chosen: nothing to delete
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FVPOKL", "CALLAZA_m_DELETE_Pokladna_03"), callaza_i_fixture.Drive("click active CALLAZA_BDEL"));

            // confirmed: the desk and its operations go
            callaza_i_fixture.Drive("select active CALLAZA_MPOKL " + row + " Col0", "answer 1", "click active CALLAZA_BDEL");
            Assert.Equal("0", callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@WELRILIO_BCISPOKL\" WHERE \"U_KodPokl\" = @p0", code));
            Assert.Equal("0", callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@WELRILIO_BOPERPOKL\" WHERE \"U_KodPokl\" = @p0", code));
        }

        #endregion

        #region Offsetting (CALLAZA_KB_Zapocty: FDZAP)

        [Fact]
        public void OffsettingOfAReconciliationIsRecordedOnceWithThePartnersAddress()
        {
            string partner = "Z" + callaza_s_sRun;
            int recon = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"ReconNum\"), 0) + 1 FROM \"OITR\""), CultureInfo.InvariantCulture);
            callaza_i_fixture.Exec("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"Address\", \"Block\", \"ZipCode\", \"City\") VALUES (@p0, 'Partner zápočtu', 'C', 'Hlavná 5', '', '81101', 'Bratislava')", partner);
            callaza_i_fixture.Exec("INSERT INTO \"OITR\" (\"ReconNum\", \"ReconDate\", \"ReconType\", \"Total\", \"Canceled\") VALUES (@p0, @p1, '0', 100, 'N')", recon, DateTime.Today);
            callaza_i_fixture.Exec("INSERT INTO \"ITR1\" (\"ReconNum\", \"LineSeq\", \"ShortName\", \"ReconSum\", \"IsCredit\") VALUES (@p0, 0, @p1, 100, 'D'), (@p0, 1, @p1, 100, 'C')", recon, partner);
            if (callaza_i_fixture.Value("SELECT COUNT(*) FROM \"NNM1\" WHERE \"ObjectCode\" = 'WELRILIO_BZAPOCTY'") == "0")
            {
                Series("WELRILIO_BZAPOCTY", "ZAP", "");
            }
            try
            {
                // a new offsetting: the reconciliation typed fills the partner, its address,
                // the date and the number
                callaza_i_fixture.Drive("menu CALLAZA_KB_Zapocty", "set active CALLAZA_ENUMO " + recon, "set active CALLAZA_THRDT Vzájomný zápočet pohľadávok", "click active 1");
                Assert.Equal(partner + "|Partner zápočtu|Hlavná 5 \r\n81101 Bratislava|Vzájomný zápočet pohľadávok",
                    callaza_i_fixture.Value("SELECT \"U_CardCode\" || '|' || \"U_CardName\" || '|' || \"U_Address\" || '|' || \"U_HrdTxt\" FROM \"@WELRILIO_BZAPOCTY\" WHERE \"U_NumOsdh\" = @p0", recon));
                Assert.Equal(DateTime.Today, DateTime.Parse(callaza_i_fixture.Value("SELECT \"U_DtCrt\" FROM \"@WELRILIO_BZAPOCTY\" WHERE \"U_NumOsdh\" = @p0", recon), CultureInfo.InvariantCulture));

                // its report (Zapocet88, the settings naming none): the viewer's login reads the
                // report password stored encrypted in the main add-on's settings, and stops there
                Assert.Contains("CALLAZA_FDZAP.CALLAZA_m_ThreadTlac: " + CALLAZA.Base.CALLAZA_Crypting.CALLAZA_c_NoKey, Threaded("click active CALLAZA_BTZAP"));

                // the same reconciliation again, and one that does not exist, are refused
                string output = callaza_i_fixture.Drive("mode active add", "set active CALLAZA_ENUMO " + recon);
                Assert.Contains(callaza_i_fixture.Text("CALLAZA_FDZAP", "CALLAZA_m_ValidateItem_02").Replace("%par1%", recon.ToString(CultureInfo.InvariantCulture)), output);
                output = callaza_i_fixture.Drive("set active CALLAZA_ENUMO 99999999");
                Assert.Contains(callaza_i_fixture.Text("CALLAZA_FDZAP", "CALLAZA_m_ValidateItem_03").Replace("%par1%", "99999999"), output);
                Assert.Equal("1", callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@WELRILIO_BZAPOCTY\" WHERE \"U_NumOsdh\" = @p0", recon));
            }
            finally
            {
                // the demo limit counts the offsettings: the test takes its own away
                callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BZAPOCTY\" WHERE \"U_NumOsdh\" = @p0", recon);
            }
        }

        #endregion

        #region Factoring (CALLAZA_KB_Faktor: FDFAKT, FVFAKT)

        [Fact]
        public void FactoringPostsAJournalEntryForEachChosenInvoiceAndKeepsItsDocument()
        {
            string factor = "F" + callaza_s_sRun, customer = "C" + callaza_s_sRun;
            Account("379100", "Záväzky voči faktorovi", "##");
            Account("311000", "Odberatelia", "##");
            Account("378100", "Postúpené pohľadávky", "##");
            Account("379200", "Odpis pohľadávok", "##");
            callaza_i_fixture.Exec("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"DebPayAcct\") VALUES (@p0, 'Faktor a.s.', 'C', '379100'), (@p1, 'Odberateľ s.r.o.', 'C', '311000')", factor, customer);
            int invoice = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 FROM \"OINV\""), CultureInfo.InvariantCulture);
            callaza_i_fixture.Exec("INSERT INTO \"OINV\" (\"DocEntry\", \"DocNum\", \"ObjType\", \"CardCode\", \"CardName\", \"DocDate\", \"DocDueDate\", \"DocCur\", \"DocTotal\", \"PaidToDate\", \"DocStatus\")"
                + " VALUES (@p0, @p0, '13', @p1, 'Odberateľ s.r.o.', @p2, @p3, 'EUR', 1200.50, 0, 'O')", invoice, customer, DateTime.Today, DateTime.Today.AddDays(30));
            if (callaza_i_fixture.Value("SELECT COUNT(*) FROM \"NNM1\" WHERE \"ObjectCode\" = 'WELRILIO_BFAKT'") == "0")
            {
                Series("WELRILIO_BFAKT", "FAKT", "");
            }
            // without the factoring accounts in the settings no invoice can be chosen
            Settings("U_WELRILIO_FPPAC", "");
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FDFAKT", "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_02"), callaza_i_fixture.Drive("menu CALLAZA_KB_Faktor", "click active CALLAZA_BADD"));
            callaza_i_fixture.CloseForms();
            Settings("U_WELRILIO_FPPAC", "378100");
            Settings("U_WELRILIO_FOPAC", "379200");

            // the factoring company, the customer's open invoice chosen (FVFAKT), the document added
            callaza_i_fixture.Drive("menu CALLAZA_KB_Faktor", "set active CALLAZA_ECC " + factor, "set active CALLAZA_ECN Faktor a.s.", "click active CALLAZA_BADD",
                "set active CALLAZA_EODB1 " + customer, "set active CALLAZA_EODB2 " + customer, "click active CALLAZA_BFIL");
            Assert.Equal("CALLAZA_FVFAKT", App.Forms.ActiveForm.TypeEx);
            callaza_i_fixture.Drive("cell active CALLAZA_MDOC Col2 1 Y", "click active CALLAZA_BNEXT");
            Assert.Equal("CALLAZA_FDFAKT", App.Forms.ActiveForm.TypeEx);
            callaza_i_fixture.Drive("click active 1");

            string entry = callaza_i_fixture.Value("SELECT H.\"DocEntry\" FROM \"@WELRILIO_BFAKT\" H JOIN \"@WELRILIO_BFAKT1\" L ON L.\"DocEntry\" = H.\"DocEntry\" WHERE H.\"U_CardCode\" = @p0 AND L.\"U_BaseEntr\" = @p1", factor, invoice);
            Assert.NotEqual("", entry);
            string transId = callaza_i_fixture.Value("SELECT \"U_TransId\" FROM \"@WELRILIO_BFAKT1\" WHERE \"DocEntry\" = @p0", int.Parse(entry, CultureInfo.InvariantCulture));
            // the receivable goes to the factor: 379100 / 378100 and 379200 / the customer's 311000
            string lines = callaza_i_fixture.Value("SELECT STRING_AGG(\"Account\" || ':' || TO_CHAR(COALESCE(\"Debit\", 0), 'FM999990.00') || ':' || TO_CHAR(COALESCE(\"Credit\", 0), 'FM999990.00'), ';' ORDER BY \"Line_ID\") FROM \"JDT1\" WHERE \"TransId\" = @p0",
                int.Parse(transId, CultureInfo.InvariantCulture));
            // the demo limit counts the factoring documents: the test takes its own away
            callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BFAKT1\" WHERE \"DocEntry\" = @p0", int.Parse(entry, CultureInfo.InvariantCulture));
            callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BFAKT\" WHERE \"DocEntry\" = @p0", int.Parse(entry, CultureInfo.InvariantCulture));
            Assert.Equal("379100:1200.50:0.00;378100:0.00:1200.50;379200:1200.50:0.00;311000:0.00:1200.50", lines);
        }

        #endregion

        #region Journal entry from a CSV file (client form 392, button CALLAZA_BIMPD)

        [Fact]
        public void CsvLinesBecomeTheLinesOfAnEmptyJournalEntryAndWrongLinesAreReported()
        {
            Account("221000", "Bankové účty", "##");
            Account("518000", "Ostatné služby", "##");
            SAPbouiCOM.Form entry = JournalEntryForm();
            // the add-on's import button on the client's journal entry form (its load hook)
            Hook("CALLAZA_m_CreateImportButton", Event(entry, SAPbouiCOM.BoEventTypes.et_FORM_LOAD, ""));
            Assert.Equal(callaza_i_fixture.Text("CALLAZA_SAPFORM", "CALLAZA_m_CreateImportButton_01"), ((SAPbouiCOM.Button)entry.Items.Item("CALLAZA_BIMPD").Specific).Caption);

            // a file with an account that does not exist: reported, nothing imported
            string file = Path.Combine(Path.GetTempPath(), "KB" + callaza_s_sRun + ".csv");
            File.WriteAllText(file, "15.03.2024;518000;999999;12,50;12,50;;;Poplatok\r\n");
            callaza_i_fixture.Drive("answer 1");
            string output = Capture(() => Hook("CALLAZA_m_ImportDavky", entry, file, "KB" + callaza_s_sRun, ""));
            Assert.Contains("999999", output);
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_SAPFORM", "CALLAZA_m_ImportDavky_05"), output);
            Assert.Equal("", ((SAPbouiCOM.EditText)entry.Items.Item("10").Specific).Value);

            // a good file: the entry's dates and memo from the file, its lines in the matrix
            File.WriteAllText(file, "15.03.2024;518000;221000;12,50;12,50;;;Poplatok\r\n");
            output = Capture(() => Hook("CALLAZA_m_ImportDavky", entry, file, "KB" + callaza_s_sRun, ""));
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_SAPFORM", "CALLAZA_m_ImportDavky_04"), output);
            Assert.Equal("1" + callaza_i_fixture.Text("CALLAZA_SAPFORM", "CALLAZA_m_ImportDavky_03") + "KB" + callaza_s_sRun, ((SAPbouiCOM.EditText)entry.Items.Item("10").Specific).Value);
            Assert.Equal("20240315", entry.DataSources.DBDataSources.Item("OJDT").GetValue("RefDate", 0));
            SAPbouiCOM.Matrix lines = (SAPbouiCOM.Matrix)entry.Items.Item("76").Specific;
            // the client adds a new line when the last one gets its account: the credit side is the
            // line before the empty last one
            Assert.Equal("221000|12.50|Poplatok", Cell(lines, "1", lines.RowCount - 1) + "|" + Cell(lines, "6", lines.RowCount - 1) + "|" + Cell(lines, "9", lines.RowCount - 1));
            File.Delete(file);
        }

        /// <summary>The client's journal entry form (392) in add mode, empty, with the items the import fills.</summary>
        private SAPbouiCOM.Form JournalEntryForm()
        {
            string uid = "F392_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string bind = "<databind databound=\"1\" table=\"OJDT\" alias=\"{0}\"/>";
            string xml = "<Application><forms><action type=\"add\"><form FormType=\"392\" type=\"0\" uid=\"" + uid + "\" title=\"Journal Entry\" mode=\"3\">"
                + "<datasources><dbdatasources><action type=\"add\"><datasource tablename=\"OJDT\"/><datasource tablename=\"JDT1\"/></action></dbdatasources></datasources>"
                + "<items><action type=\"add\">" + Item("1", 4, "<specific caption=\"Add\"/>") + Item("2", 4, "<specific caption=\"Cancel\"/>")
                + Item("12", 8, "<specific caption=\"Dátum\"/>")
                + Item("6", 16, "<specific>" + string.Format(bind, "RefDate") + "</specific>") + Item("102", 16, "<specific>" + string.Format(bind, "DueDate") + "</specific>")
                + Item("97", 16, "<specific>" + string.Format(bind, "TaxDate") + "</specific>") + Item("1000", 16, "<specific>" + string.Format(bind, "VatDate") + "</specific>")
                + Item("10", 16, "<specific>" + string.Format(bind, "Memo") + "</specific>") + Item("10000152", 121, "<specific caption=\"Automatic\"/>")
                + Item("76", 127, "<specific><columns><action type=\"add\">" + Column("1") + Column("5") + Column("6") + Column("23") + Column("16") + Column("9") + "</action></columns></specific>")
                + "</action></items></form></action></forms></Application>";
            App.LoadBatchActions(ref xml);
            SAPbouiCOM.Form form = App.Forms.Item(uid);
            ((SAPbouiCOM.Matrix)form.Items.Item("76").Specific).AddRow(1, -1);
            return form;
        }

        // A line with a wrong number of fields is reported and the whole file refused, not imported blank.
        [Fact]
        public void CsvLineWithAWrongNumberOfFieldsRefusesTheWholeFile()
        {
            Account("221000", "Bankové účty", "##");
            Account("518000", "Ostatné služby", "##");
            SAPbouiCOM.Form entry = JournalEntryForm();
            string file = Path.Combine(Path.GetTempPath(), "KC" + callaza_s_sRun + ".csv");
            // a good line, then a line with only four of the eight fields
            File.WriteAllText(file, "15.03.2024;518000;221000;12,50;12,50;;;Poplatok\r\n15.03.2024;518000;221000;7,00\r\n");
            try
            {
                string output = Capture(() => Hook("CALLAZA_m_ImportDavky", entry, file, "KC" + callaza_s_sRun, ""));
                Assert.Contains("15.03.2024;518000;221000;7,00", output);
                Assert.Contains(callaza_i_fixture.Text("CALLAZA_SAPFORM", "CALLAZA_m_ImportDavky_05"), output);
                Assert.DoesNotContain(callaza_i_fixture.Text("CALLAZA_SAPFORM", "CALLAZA_m_ImportDavky_04"), output);
                Assert.Equal("", ((SAPbouiCOM.EditText)entry.Items.Item("10").Specific).Value);
            }
            finally
            {
                File.Delete(file);
            }
        }

        #endregion

        #region Reverse invoice and payment (client form 60090, button CALLAZA_BSTF)

        [Fact]
        public void ReversalOfAPaidInvoiceChecksTheInvoiceAndStopsAtTheStoredPasswords()
        {
            callaza_i_fixture.Exec("UPDATE \"@WELRILIO_BNAS\" SET \"U_WELRILIO_SQLU\" = 'sa', \"U_WELRILIO_SAPU\" = 'manager', \"U_WELRILIO_SQLP\" = 'x', \"U_WELRILIO_SAPP\" = 'x'");
            Banka.CALLAZA_p_Bussiness.m_GetAddOnSettings();
            SAPbouiCOM.Form invoice = InvoiceForm("N", 17, "R", 100m);
            Hook("CALLAZA_m_CreateStornoButton", Event(invoice, SAPbouiCOM.BoEventTypes.et_FORM_LOAD, ""));
            Assert.Equal(callaza_i_fixture.Text("CALLAZA_SAPFORM", "CALLAZA_m_CreateStornoButton_01"), ((SAPbouiCOM.Button)invoice.Items.Item("CALLAZA_BSTF").Specific).Caption);

            // what the button checks: a shown invoice, not cancelled, paid last by an incoming payment
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_SAPFORM", "CALLAZA_m_StornoFakturaPlatbaEnabled_03"), Capture(() => Hook("CALLAZA_m_StornoFakturaPlatbaEnabled", Event(InvoiceForm("Y", 17, "R", 100m), SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, "CALLAZA_BSTF"))));
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_SAPFORM", "CALLAZA_m_StornoFakturaPlatbaEnabled_05"), Capture(() => Hook("CALLAZA_m_StornoFakturaPlatbaEnabled", Event(InvoiceForm("N", 17, "C", 100m), SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, "CALLAZA_BSTF"))));
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_SAPFORM", "CALLAZA_m_StornoFakturaPlatbaEnabled_06"), Capture(() => Hook("CALLAZA_m_StornoFakturaPlatbaEnabled", Event(InvoiceForm("N", 17, "R", 0m), SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, "CALLAZA_BSTF"))));

            // a reversible invoice: the job reads the stored passwords of the second login, which
            // are encrypted; without the key it stops there and says so (no FDGET is opened)
            string output = Capture(() => Hook("CALLAZA_m_StornoFakturaPlatbaEnabled", Event(invoice, SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, "CALLAZA_BSTF")));
            Assert.Contains(CALLAZA.Base.CALLAZA_Crypting.CALLAZA_c_NoKey, output);
            Assert.DoesNotContain(new List<SAPbouiCOM.Form>(App.Forms), f => f.TypeEx == "CALLAZA_FDGET");
        }

        /// <summary>The client's A/R invoice form (60090) in OK mode, showing an invoice.</summary>
        private SAPbouiCOM.Form InvoiceForm(string canceled, int receipt, string lastPayment, decimal total)
        {
            string uid = "F60090_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string xml = "<Application><forms><action type=\"add\"><form FormType=\"60090\" type=\"0\" uid=\"" + uid + "\" title=\"Invoice\" mode=\"1\">"
                + "<datasources><dbdatasources><action type=\"add\"><datasource tablename=\"OINV\"/></action></dbdatasources></datasources>"
                + "<items><action type=\"add\">" + Item("1", 4, "<specific caption=\"OK\"/>") + Item("2", 4, "<specific caption=\"Cancel\"/>")
                + Item("10000329", 4, "<specific caption=\"Copy From\"/>") + Item("10000330", 4, "<specific caption=\"Copy To\"/>")
                + "</action></items></form></action></forms></Application>";
            App.LoadBatchActions(ref xml);
            SAPbouiCOM.Form form = App.Forms.Item(uid);
            SAPbouiCOM.DBDataSource head = form.DataSources.DBDataSources.Item("OINV");
            head.SetValue("DocEntry", 0, "1");
            head.SetValue("DocNum", 0, "1");
            head.SetValue("CANCELED", 0, canceled);
            head.SetValue("ReceiptNum", 0, receipt.ToString(CultureInfo.InvariantCulture));
            head.SetValue("LastPmnTyp", 0, lastPayment);
            head.SetValue("DocTotal", 0, total.ToString(CultureInfo.InvariantCulture));
            return form;
        }

        #endregion

        #region The smaller hooks (context menu 1296 of a document, form 138)

        [Fact]
        public void PaidDatesOfADocumentShowItsPaymentOrders()
        {
            int docEntry = 900000 + int.Parse(callaza_s_sRun, CultureInfo.InvariantCulture) % 100000;
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BABO1\" (\"Code\", \"Name\", \"U_WELRILIO_InvType\", \"U_WELRILIO_DocEntry\", \"U_WELRILIO_Date\", \"U_WELRILIO_AmountS\", \"U_WELRILIO_Status\") VALUES (@p0, @p0, 'OF', @p1, @p2, 250, 1)",
                "9" + callaza_s_sRun, docEntry, new DateTime(2024, 3, 15));
            string uid = "F133_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string xml = "<Application><forms><action type=\"add\"><form FormType=\"133\" type=\"0\" uid=\"" + uid + "\" title=\"Invoice\" mode=\"1\">"
                + "<datasources><dbdatasources><action type=\"add\"><datasource tablename=\"OINV\"/></action></dbdatasources></datasources>"
                + "<items><action type=\"add\">" + Item("1", 4, "<specific caption=\"OK\"/>") + "</action></items></form></action></forms></Application>";
            App.LoadBatchActions(ref xml);
            SAPbouiCOM.Form form = App.Forms.Item(uid);
            form.DataSources.DBDataSources.Item("OINV").SetValue("DocEntry", 0, docEntry.ToString(CultureInfo.InvariantCulture));
            // the texts its form-load hook takes for these forms (behind the module check)
            CALLAZA_SAPFORM hook = SapForm();
            string[] texts = callaza_i_fixture.Text("CALLAZA_SAPFORM", "CALLAZA_m_FORM_LOAD_BeforeActionFALSE_01").Split('|');
            hook.callaza_i_sMenu1296 = texts[0];
            hook.callaza_i_sPLPR1 = texts[1];
            hook.callaza_i_sPLPR9 = texts[2];
            hook.callaza_i_sPLPR8 = texts[3];
            SAPbouiCOM.MenuEvent menu = new SAPbouiCOM.MenuEvent { MenuUID = "1296", BeforeAction = true };
            string output = Capture(() => Hook("CALLAZA_m_DisplayPLPRDate", form, menu));
            Assert.Contains("15.03.2024", output);
            Assert.Contains(texts[1], output);
        }

        #endregion

        #region Printing (CALLAZA_KB_PoklKniha, CALLAZA_KB_BankVypis: FTLAC)

        [Fact]
        public void CashBookChecksItsPeriodAndAccountAndStopsAtTheReportLogin()
        {
            // an end before the start is refused, and so is a missing account
            string output = callaza_i_fixture.Drive("menu CALLAZA_KB_PoklKniha", "set active CALLAZA_EDOD1 20240331", "set active CALLAZA_EDDO1 20240301", "set active CALLAZA_CUC1 211000", "click active 3");
            Assert.Contains(callaza_i_fixture.Text("CALLAZA_FTLAC", "CALLAZA_m_ValidateItems_01"), output);
            Assert.Equal(callaza_i_fixture.Text("CALLAZA_FTLAC", "CALLAZA_m_LoadForm_01"), App.Forms.ActiveForm.Title);

            // a right period: the report thread starts; the report viewer logs in with the report
            // password stored encrypted in the main add-on's settings, which can not be read here
            output = Threaded("set active CALLAZA_EDDO1 20240331", "click active 3");
            Assert.Contains("CALLAZA_FTLAC.CALLAZA_m_ThreadTlac: " + CALLAZA.Base.CALLAZA_Crypting.CALLAZA_c_NoKey, output);

            // the documents returned from factoring (a report of the menu) stop at the same login
            Assert.Contains(CALLAZA.Base.CALLAZA_Crypting.CALLAZA_c_NoKey, Threaded("menu CALLAZA_KB_FaktVratDokl"));

            // the report it would show, with the parameters the form sets
            CrystalDecisions.CrystalReports.Engine.ReportDocument report = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            report.Load(Banka.CALLAZA_p_RptDirectoryPath + "PokladniKniha88" + Banka.CALLAZA_p_RptExtension);
            foreach (string parameter in new[] { "Schema@", "DatumOd", "DatumDo", "Ucet" })
            {
                Assert.NotNull(report.ParameterFields[parameter]);
            }
        }

        #endregion

        #region VAT payers' bank-account register (CALLAZA_KB_HOBU, FZOBU)

        [Fact]
        public void PublishedBankAccountsAreDownloadedLoadedForTheSuppliersAndReported()
        {
            string supplier = "S" + callaza_s_sRun, vatId = "SK20" + callaza_s_sRun + "99";
            callaza_i_fixture.Exec("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"LicTradNum\") VALUES (@p0, 'Dodávateľ s.r.o.', 'S', @p1)", supplier, vatId);
            string reports = Banka.CALLAZA_p_ReportsDirectoryPath;
            string today = DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            foreach (string old in Directory.GetFiles(reports, "ds_dph_*"))
            {
                File.Delete(old);
            }
            int reportsBefore = Directory.GetFiles(reports, "HOBU_*.txt").Length;

            // the register's replacement on this machine (stubs/OutsideServers), serving a folder with
            // the two published lists, its address in the add-on's setting
            string folder = Path.Combine(Path.GetTempPath(), "callaza-register-" + callaza_s_sRun);
            CALLAZA.Tests.SegmentFixture.PublishedList(folder, "ds_dph_iban", "ZoznamPlatitDPHIBAN", "15032024", new[] { vatId, "12345678", "SK3100000000000000000001", "Dodávateľ s.r.o." }, new[] { "SK0000000000", "1", "SK0000", "Iný" });
            CALLAZA.Tests.SegmentFixture.PublishedList(folder, "ds_dph_oud", "ZoznamPlatitDPHsOUD", "15032024", new[] { vatId, "12345678", "SK4381800000007000000001", "Dodávateľ s.r.o." }, new[] { "SK0000000000", "1", "SK0000", "Iný" });
            System.Net.HttpListener server = CALLAZA.Tests.SegmentFixture.LocalServer("CALLAZA_FS_SERVER", "/", context => OutsideServers.Program.Answer(context.Request, context.Response, folder));
            try
            {
                string output = Capture(() =>
                {
                    callaza_i_fixture.Drive("answer 1", "menu CALLAZA_KB_HOBU");
                    WaitFor(() => Directory.GetFiles(reports, "HOBU_*.txt").Length > reportsBefore);
                    System.Threading.Thread.Sleep(300);
                });
                Assert.True(File.Exists(Path.Combine(reports, "ds_dph_iban" + today + ".zip")));
                Assert.True(File.Exists(Path.Combine(reports, "ds_dph_oud" + today + ".zip")));

                // the supplier's published account and special account are loaded, with the list's date
                Assert.Equal("SK3100000000000000000001|20240315", callaza_i_fixture.Value("SELECT \"U_CALLAZA_IBAN\" || '|' || \"U_CALLAZA_DTA\" FROM \"@CALLAZA_XXFSIBAN\" WHERE \"U_CALLAZA_ICDPH\" = @p0", vatId));
                Assert.Equal("SK4381800000007000000001", callaza_i_fixture.Value("SELECT \"U_CALLAZA_IBAN\" FROM \"@CALLAZA_XXFSOUD\" WHERE \"U_CALLAZA_ICDPH\" = @p0", vatId));
                // the verification is the stored procedure sp_CALLAZA_AB_BulkVerifyBankAccounts, not
                // written: its error is shown, and the report file follows with nothing verified
                Assert.Contains("sp_CALLAZA_AB_BulkVerifyBankAccounts", output);
                Assert.Equal(reportsBefore + 1, Directory.GetFiles(reports, "HOBU_*.txt").Length);

                // a second load in the same session, of a newer list, stores its own date
                foreach (string old in Directory.GetFiles(reports, "ds_dph_*"))
                {
                    File.Delete(old);
                }
                CALLAZA.Tests.SegmentFixture.PublishedList(folder, "ds_dph_iban", "ZoznamPlatitDPHIBAN", "16042024", new[] { vatId, "12345678", "SK3100000000000000000001", "Dodávateľ s.r.o." });
                CALLAZA.Tests.SegmentFixture.PublishedList(folder, "ds_dph_oud", "ZoznamPlatitDPHsOUD", "16042024", new[] { vatId, "12345678", "SK4381800000007000000001", "Dodávateľ s.r.o." });
                Capture(() =>
                {
                    callaza_i_fixture.Drive("answer 1", "menu CALLAZA_KB_HOBU");
                    WaitFor(() => Directory.GetFiles(reports, "HOBU_*.txt").Length > reportsBefore + 1);
                    System.Threading.Thread.Sleep(300);
                });
                Assert.Equal("20240416", callaza_i_fixture.Value("SELECT \"U_CALLAZA_DTA\" FROM \"@CALLAZA_XXFSIBAN\" WHERE \"U_CALLAZA_ICDPH\" = @p0", vatId));
                Assert.Equal("20240416", callaza_i_fixture.Value("SELECT \"U_CALLAZA_DTA\" FROM \"@CALLAZA_XXFSOUD\" WHERE \"U_CALLAZA_ICDPH\" = @p0", vatId));
            }
            finally
            {
                Environment.SetEnvironmentVariable("CALLAZA_FS_SERVER", null);
                server.Stop();
            }

            // the list loaded, as the form of the published accounts shows it
            callaza_i_fixture.Drive("menu CALLAZA_KB_OBUIban");
            Assert.Contains(vatId, callaza_i_fixture.Drive("print active"));
        }

        #endregion

        #region Output formats code list (CALLAZA_KB_DefABO: FZCIS)

        // The row chosen by its first column is deleted as its own kind of row, though another
        // row's cell was clicked after it: a row of the user is removed, the add-on's row stays.
        [Fact]
        public void DeletedOutputFormatIsTheRowChosenByItsFirstColumnWithItsOwnMarker()
        {
            string own = "TZ" + callaza_s_sRun, delivered = "TY" + callaza_s_sRun;
            callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BPYM\" WHERE \"Code\" LIKE 'TZ%' OR \"Code\" LIKE 'TY%'");
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BPYM\" (\"Code\", \"Name\", \"U_WELRILIO_DIR\", \"U_WELRILIO_FC\", \"U_WELRILIO_FD\", \"U_WELRILIO_CT\", \"U_WELRILIO_BC\", \"U_WELRILIO_BN\", \"U_WELRILIO_CALLAZA\") "
                + "VALUES (@p0, @p0, 'O', 'G01', 'Gemini', 'T', '1100', 'Test bank', NULL), (@p1, @p1, 'O', 'G02', 'Gemini', 'T', '1100', 'Test bank', 'CALLAZA')", own, delivered);
            try
            {
                callaza_i_fixture.Drive("menu CALLAZA_KB_DefABO");
                Assert.Equal("CALLAZA_FZCIS", App.Forms.ActiveForm.TypeEx);
                SAPbouiCOM.Matrix rows = (SAPbouiCOM.Matrix)App.Forms.ActiveForm.Items.Item("CALLAZA_MPYM").Specific;
                int ownRow = 0, deliveredRow = 0;
                for (int row = 1; row <= rows.RowCount; row++)
                {
                    string code = Cell(rows, "Col1", row);
                    ownRow = code == own ? row : ownRow;
                    deliveredRow = code == delivered ? row : deliveredRow;
                }
                Assert.True(ownRow > 0 && deliveredRow > 0, callaza_i_fixture.Drive("print active"));

                callaza_i_fixture.Drive("select active CALLAZA_MPYM " + ownRow + " Col0", "select active CALLAZA_MPYM " + deliveredRow + " Col3", "answer 1", "click active 5");
                Assert.Equal("0", callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@WELRILIO_BPYM\" WHERE \"Code\" = @p0", own));
                Assert.Equal("CALLAZA", callaza_i_fixture.Value("SELECT \"U_WELRILIO_CALLAZA\" FROM \"@WELRILIO_BPYM\" WHERE \"Code\" = @p0", delivered));
            }
            finally
            {
                callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BPYM\" WHERE \"Code\" IN (@p0, @p1)", own, delivered);
            }
        }

        #endregion

        #region Settings (CALLAZA_KB_NastaveniaS: FDNAS)

        [Fact]
        public void SettingsAreSavedIntoTheOneSettingsRowAndReadAgainByTheAddOn()
        {
            string folder = Path.Combine(Path.GetTempPath(), "callaza-out-" + callaza_s_sRun);
            Directory.CreateDirectory(folder);
            string before = callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@WELRILIO_BNAS\"");
            callaza_i_fixture.Drive("menu CALLAZA_KB_NastaveniaS", "set active CALLAZA_EOUT " + folder, "click active 1");
            Assert.Equal(folder, callaza_i_fixture.Value("SELECT \"U_WELRILIO_OUT\" FROM \"@WELRILIO_BNAS\""));
            Assert.Equal(before, callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@WELRILIO_BNAS\""));
            Assert.Equal(folder, Banka.CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_OUT"].ToString());
        }

        #endregion

        #region Special price list (client forms 155/608: FDCENS)

        [Fact]
        public void SpecialPriceListWritesTheChangedPriceToTheItemsPriceList()
        {
            string item = "I" + callaza_s_sRun;
            callaza_i_fixture.Exec("INSERT INTO \"OCRN\" (\"CurrCode\", \"CurrName\") VALUES ('EUR', 'Euro') ON CONFLICT DO NOTHING");
            callaza_i_fixture.Exec("INSERT INTO \"OPLN\" (\"ListNum\", \"ListName\", \"BASE_NUM\", \"Factor\") VALUES (1, 'Základný', 1, 1), (2, 'Veľkoobchod', 1, 0.9) ON CONFLICT DO NOTHING");
            callaza_i_fixture.Exec("INSERT INTO \"OITM\" (\"ItemCode\", \"ItemName\", \"FrgnName\") VALUES (@p0, 'Tovar', @p0)", item);
            callaza_i_fixture.Exec("INSERT INTO \"ITM1\" (\"ItemCode\", \"PriceList\", \"Price\", \"Currency\", \"Factor\") VALUES (@p0, 1, 10, 'EUR', 1), (@p0, 2, 9, 'EUR', 0.9)", item);

            // the client's price lists (155): the special price list is asked for list 2; its
            // filter (608) gets the add-on's button, which opens the list of the items (FDCENS)
            string uid155 = ClientForm("155", "OPLN", Item("9", 121, "<specific caption=\"Special\"/>"));
            SAPbouiCOM.Form lists = App.Forms.Item(uid155);
            lists.DataSources.DBDataSources.Item("OPLN").SetValue("ListNum", 0, "2");
            lists.DataSources.DBDataSources.Item("OPLN").SetValue("ListName", 0, "Veľkoobchod");
            lists.DataSources.DBDataSources.Item("OPLN").SetValue("BASE_NUM", 0, "1");
            ((SAPbouiCOM.CheckBox)lists.Items.Item("9").Specific).Checked = true;
            Hook("CALLAZA_m_HandleF155_DC_CenSpec", Event(lists, SAPbouiCOM.BoEventTypes.et_DOUBLE_CLICK, "3"));
            string uid608 = ClientForm("608", "", Item("5", 16, "") + Item("8", 16, "") + Item("11", 16, "") + Item("13", 16, "") + Item("16", 16, "") + Item("19", 16, ""));
            SAPbouiCOM.Form filter = App.Forms.Item(uid608);
            Hook("CALLAZA_m_HandleF608_FL_CenSpec", Event(filter, SAPbouiCOM.BoEventTypes.et_FORM_LOAD, ""));
            callaza_i_fixture.Drive("set " + uid608 + " 16 " + item, "set " + uid608 + " 19 " + item, "set " + uid608 + " 13 Ignorovať vlastnosti");
            SAPbouiCOM.ItemEvent press = Event(filter, SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, "CALLAZA_BOK");
            press.BeforeAction = true;
            Hook("CALLAZA_m_HandleF608_IP_CenSpec", press);
            press.BeforeAction = false;
            Hook("CALLAZA_m_HandleF608_IP_CenSpec", press);
            Assert.Equal("CALLAZA_FDCENS", App.Forms.ActiveForm.TypeEx);
            Assert.Contains(item, callaza_i_fixture.Drive("print active"));

            // a new price typed for the item, saved: the item's price in list 2
            callaza_i_fixture.Drive("cell active CALLAZA_M Col5 1 9.50 EUR", "click active 1");
            Assert.Equal("9.50", callaza_i_fixture.Value("SELECT TO_CHAR(\"Price\", 'FM990.00') FROM \"ITM1\" WHERE \"ItemCode\" = @p0 AND \"PriceList\" = 2", item));
            Assert.Equal("10.00", callaza_i_fixture.Value("SELECT TO_CHAR(\"Price\", 'FM990.00') FROM \"ITM1\" WHERE \"ItemCode\" = @p0 AND \"PriceList\" = 1", item));
        }

        /// <summary>A client form of a type (with a header data source, when given) and its items besides 1 and 2; its UID.</summary>
        private string ClientForm(string type, string table, string items)
        {
            string uid = "F" + type + "_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string xml = "<Application><forms><action type=\"add\"><form FormType=\"" + type + "\" type=\"0\" uid=\"" + uid + "\" title=\"" + type + "\" mode=\"1\">"
                + (table != "" ? "<datasources><dbdatasources><action type=\"add\"><datasource tablename=\"" + table + "\"/></action></dbdatasources></datasources>" : "")
                + "<items><action type=\"add\">" + Item("1", 4, "<specific caption=\"OK\"/>") + Item("2", 4, "<specific caption=\"Cancel\"/>") + items
                + "</action></items></form></action></forms></Application>";
            App.LoadBatchActions(ref xml);
            return uid;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Performs host actions that start a report on its own thread, and gives what the client
        /// printed until the thread showed the add-on's text of the missing encryption key.
        /// </summary>
        private string Threaded(params string[] actions)
        {
            string pressed = "";
            string output = Capture(() =>
            {
                pressed = callaza_i_fixture.Drive(actions);
                WaitFor(() => (pressed + SAPbouiCOM.Application.Out).Contains(CALLAZA.Base.CALLAZA_Crypting.CALLAZA_c_NoKey));
            });
            return pressed + output;
        }

        private static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
            {
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>BANKA's hook on the client's own forms (CALLAZA_SAPFORM, made at start-up).</summary>
        private CALLAZA_SAPFORM SapForm()
        {
            return (CALLAZA_SAPFORM)typeof(CALLAZA.Base.AddOn.CALLAZA_AddOn).GetField("callaza_i_clsSapForm", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Banka);
        }

        /// <summary>
        /// Runs a method of the hook on the client's forms, as its event handler does once its
        /// module check has passed (no module passes here).
        /// </summary>
        private void Hook(string method, params object[] args)
        {
            System.Reflection.MethodInfo m = typeof(CALLAZA_SAPFORM).GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            Assert.True(m != null, method);
            try
            {
                m.Invoke(SapForm(), args);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>What the client printed (message boxes, status bar) while an action ran.</summary>
        private static string Capture(Action action)
        {
            StringWriter output = new StringWriter();
            TextWriter before = SAPbouiCOM.Application.Out;
            SAPbouiCOM.Application.Out = output;
            try
            {
                action();
            }
            finally
            {
                SAPbouiCOM.Application.Out = before;
            }
            return output.ToString();
        }

        /// <summary>A setting of BANKA (its settings row), read again by the add-on as after its settings form saves.</summary>
        private void Settings(string field, string value)
        {
            callaza_i_fixture.Exec("UPDATE \"@WELRILIO_BNAS\" SET \"" + field + "\" = @p0", value);
            Banka.CALLAZA_p_Bussiness.m_GetAddOnSettings();
        }

        private void Account(string code, string name, string currency)
        {
            callaza_i_fixture.Exec("INSERT INTO \"OACT\" (\"AcctCode\", \"AcctName\", \"FormatCode\", \"Postable\", \"ActCurr\") VALUES (@p0, @p1, @p0, 'Y', @p2) ON CONFLICT DO NOTHING", code, name, currency);
        }

        /// <summary>A new document series of an object, named and in a period indicator; its number.</summary>
        private int Series(string objectCode, string name, string indicator)
        {
            int series = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"Series\"), 0) + 1 FROM \"NNM1\""), CultureInfo.InvariantCulture);
            callaza_i_fixture.Exec("INSERT INTO \"NNM1\" (\"Series\", \"ObjectCode\", \"SeriesName\", \"NextNumber\", \"Indicator\") VALUES (@p0, @p1, @p2, @p3, @p4)", series, objectCode, name, series * 1000 + 1, indicator);
            return series;
        }

        /// <summary>
        /// The client's incoming (170) or outgoing (426) payment form in add mode, dated today, with
        /// the items of it that the cash desk reads: its header data source, the series combo, the
        /// account lines (one empty line and one more) and the totals.
        /// </summary>
        private SAPbouiCOM.Form PaymentForm(string type, string table, string lines, int series)
        {
            string uid = "F" + type + "_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string bind = "<databind databound=\"1\" table=\"" + table + "\" alias=\"{0}\"/>";
            string xml = "<Application><forms><action type=\"add\"><form FormType=\"" + type + "\" type=\"0\" uid=\"" + uid + "\" ObjectType=\"" + (type == "170" ? "24" : "46")
                + "\" title=\"Payment\" mode=\"3\" client_width=\"600\" client_height=\"400\"><datasources><dbdatasources><action type=\"add\"><datasource tablename=\"" + table + "\"/>"
                + "</action></dbdatasources></datasources><items><action type=\"add\">"
                + Item("1", 4, "<specific caption=\"Add\"/>") + Item("2", 4, "<specific caption=\"Cancel\"/>")
                + Item("3", 16, "<specific>" + string.Format(bind, "DocNum") + "</specific>") + Item("5", 16, "<specific>" + string.Format(bind, "CardCode") + "</specific>")
                + Item("10", 16, "<specific>" + string.Format(bind, "DocDate") + "</specific>") + Item("121", 16, "<specific>" + string.Format(bind, "DocDueDate") + "</specific>")
                + Item("56", 8, "<specific caption=\"\"/>") + Item("57", 8, "<specific caption=\"\"/>") + Item("58", 99, "<specific caption=\"Account\" pane=\"4\"/>")
                + Item("73", 8, "<specific caption=\"Currency\"/>")
                + Item("74", 113, "<specific>" + string.Format(bind, "DocCurr") + "<ValidValues><action type=\"add\"><ValidValue value=\"EUR\" description=\"EUR\"/><ValidValue value=\"USD\" description=\"USD\"/></action></ValidValues></specific>")
                + Item("77", 16, "<specific/>") + Item("82", 16, "<specific/>")
                + Item("87", 113, "<specific>" + string.Format(bind, "Series") + "<ValidValues><action type=\"add\"><ValidValue value=\"" + series + "\" description=\"" + series + "\"/></action></ValidValues></specific>")
                + Item("234000001", 8, "<specific caption=\"\"/>")
                + Item("71", 127, "<specific><columns><action type=\"add\">" + Column("1") + Column("8") + Column("3") + Column("4") + Column("5") + Column("10000024")
                    + Column("10000010") + Column("10000012") + Column("U_WELRILIO_PoklOp") + "</action></columns></specific>")
                + "</action></items></form></action></forms></Application>";
            App.LoadBatchActions(ref xml);
            SAPbouiCOM.Form form = App.Forms.Item(uid);
            form.DataSources.DBDataSources.Item(table).SetValue("DocDate", 0, DateTime.Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
            form.DataSources.DBDataSources.Item(table).SetValue("DocCurr", 0, "EUR");
            ((SAPbouiCOM.Matrix)form.Items.Item("71").Specific).AddRow(2, -1);
            return form;
        }

        private static string Item(string uid, int type, string specific)
        {
            return "<item uid=\"" + uid + "\" type=\"" + type + "\" left=\"10\" top=\"10\" width=\"80\" height=\"14\" visible=\"1\" enabled=\"1\">" + specific + "</item>";
        }

        private static string Column(string uid)
        {
            return "<column uid=\"" + uid + "\" type=\"16\" title=\"" + uid + "\" editable=\"1\" visible=\"1\"/>";
        }

        private static string Cell(SAPbouiCOM.Matrix matrix, string column, int row)
        {
            return ((SAPbouiCOM.EditText)matrix.Columns.Item(column).Cells.Item(row).Specific).Value;
        }

        /// <summary>An event of the client on a form, as the client sends it after the action.</summary>
        private static SAPbouiCOM.ItemEvent Event(SAPbouiCOM.Form form, SAPbouiCOM.BoEventTypes type, string item)
        {
            return new SAPbouiCOM.ItemEvent { FormUID = form.UniqueID, FormTypeEx = form.TypeEx, FormTypeCount = form.TypeCount, FormMode = (int)form.Mode, EventType = type, ItemUID = item, ActionSuccess = true };
        }

        /// <summary>Rows of BANKA's valid-values table for a form's item (value, description ...), unless it has some.</summary>
        private void ValidValues(string form, string item, params string[] values)
        {
            if (callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@WELRILIO_BVV\" WHERE \"U_CALLAZA_FORM\" = @p0 AND \"U_CALLAZA_ITEM\" = @p1", form, item) != "0")
            {
                return;
            }
            for (int i = 0; i < values.Length; i += 2)
            {
                string code = (form + item + values[i]).Replace("CALLAZA_", "");
                callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BVV\" (\"Code\", \"Name\", \"U_CALLAZA_FORM\", \"U_CALLAZA_ITEM\", \"U_CALLAZA_VAL\", \"U_CALLAZA_DSK\", \"U_CALLAZA_DCZ\", \"U_CALLAZA_DEN\", \"U_WELRILIO_VV\")"
                    + " VALUES (@p0, @p0, @p1, @p2, @p3, @p4, @p4, @p4, @p5)", code, form, item, values[i], values[i + 1], i / 2 + 1);
            }
        }

        #endregion
    }
}
