/*
 * Checks BANKA's code list against a running client through the shared BankaFixture. One test
 * rolls BANKA's version row back so that the upgrade has to import the code list again, then
 * checks the cash desk's combo boxes and a saved desk. The other tests add a payment method, and
 * for mode D a supplier with an open A/P invoice, then open a payment filter and call its
 * non-public continue step by reflection. Rows are named with a per-run time stamp and removed in
 * finally blocks, even when an assertion fails.
 */
using System;
using System.Globalization;
using System.Reflection;
using CALLAZA.Base.Form;
using Xunit;

namespace CALLAZA.BANKA.Tests
{
    // BANKA's code list (CodeList/CodeList_<CLC>.xml, its version in the clversion rows of
    // Resources/CALLAZA_Addon.xml), which the main add-on's upgrade imports into the valid-values
    // table, fills the combo boxes of the forms; the filters of the payment jobs list the company's
    // payment methods and currencies.
    [Collection("BANKA")]
    public class CodeListTests
    {
        private readonly BankaFixture callaza_i_fixture;
        /// <summary>
        /// Set once per test class load as hours, minutes and seconds, e.g. 14:05:09 gives
        /// "140509", so the code becomes "CL140509" and the method "PMK140509"; the three cases of
        /// the theory therefore reuse one PMK code, each inserting it and deleting it again in its
        /// own finally.
        /// </summary>
        private static readonly string callaza_s_sRun = DateTime.Now.ToString("HHmmss", CultureInfo.InvariantCulture);

        public CodeListTests(BankaFixture fixture)
        {
            callaza_i_fixture = fixture;
            // Closes what earlier tests left open, so the "active" form that Drive commands
            // address is one this test opens.
            callaza_i_fixture.CloseForms();
        }

        private SAPbouiCOM.Application App { get { return callaza_i_fixture.App; } }

        // A database upgraded before the code list existed (BANKA 1.0.0 in its version row, no code-list
        // version, none of its rows): BANKA needs the upgrade, which imports the code list; the cash
        // desk's combo boxes then offer its values and a desk is saved with them.
        [Fact]
        public void UpgradeImportsTheCodeListIntoADatabaseWithoutItAndTheCashDeskTakesItsValues()
        {
            string code = "CL" + callaza_s_sRun;
            // Removes the cash desk form's valid values, so the combo box assertions below can
            // only pass on values that the upgrade imports again.
            callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BVV\" WHERE \"U_CALLAZA_FORM\" = 'CALLAZA_FDPOKL'");
            // The subquery picks the KB row with the highest Code, the same row that the version
            // check below reads with ORDER BY "Code" DESC LIMIT 1.
            callaza_i_fixture.Exec("UPDATE \"@CALLAZA_SEGMXX\" SET \"U_CALLAZA_VSG\" = '1.0.0', \"U_CALLAZA_VCL\" = '' WHERE \"Code\" = (SELECT MAX(\"Code\") FROM \"@CALLAZA_SEGMXX\" WHERE \"U_CALLAZA_SGCODE\" = 'KB')");
            // A restart is needed for the add-on to read the changed version row; AllOK being
            // false shows that it now asks for the upgrade.
            callaza_i_fixture.Restart();
            Assert.False(callaza_i_fixture.Banka.CALLAZA_p_AddOnAllOK);
            callaza_i_fixture.RunMainAddOnForm("CALLAZA_AB_UpgradeN");
            // Restarts again so that BANKA loads in the upgraded state, which the next assertion
            // checks.
            callaza_i_fixture.Restart();
            Assert.True(callaza_i_fixture.Banka.CALLAZA_p_AddOnAllOK && callaza_i_fixture.Banka.CALLAZA_p_AddOnActive);
            // Joins the two versions as "segment/code list", so one comparison checks both the
            // segment version 1.0.2 and the code-list version 1.0.1.
            Assert.Equal("1.0.2/1.0.1", callaza_i_fixture.Value("SELECT \"U_CALLAZA_VSG\" || '/' || \"U_CALLAZA_VCL\" FROM \"@CALLAZA_SEGMXX\" WHERE \"U_CALLAZA_SGCODE\" = 'KB' ORDER BY \"Code\" DESC LIMIT 1"));
            try
            {
                callaza_i_fixture.Drive("menu CALLAZA_KB_Pokladna", "click active CALLAZA_BADD");
                SAPbouiCOM.Form form = App.Forms.ActiveForm;
                // Values keeps the list order, so a list holding the right codes in another order,
                // such as "DOWN|UP", still fails.
                Assert.Equal("UP|DOWN", Values(((SAPbouiCOM.ComboBox)form.Items.Item("CALLAZA_CSPZ").Specific).ValidValues));
                Assert.Equal("05|10|50|00", Values(((SAPbouiCOM.ComboBox)form.Items.Item("CALLAZA_CZAO").Specific).ValidValues));
                Assert.Equal("PD", Values(((SAPbouiCOM.ComboBox)form.Items.Item("CALLAZA_CDD").Specific).ValidValues));
                Assert.Equal("P|V", Values(((SAPbouiCOM.Matrix)form.Items.Item("CALLAZA_M").Specific).Columns.Item("CALLAZA_TPO").ValidValues));
                // Each combo box is set to one of the imported codes; the query below must read
                // them back as "DOWN;50;PD".
                callaza_i_fixture.Drive("set active CALLAZA_EKOD " + code, "set active CALLAZA_ENAZ Pokladňa", "set active CALLAZA_EUCT 211000",
                    "set active CALLAZA_CSPZ DOWN", "set active CALLAZA_CZAO 50", "set active CALLAZA_CDD PD", "click active 1");
                Assert.Equal("DOWN;50;PD", callaza_i_fixture.Value("SELECT \"U_ZpusZaokr\" || ';' || \"U_ZaokrNa\" || ';' || \"U_PrefDokl\" FROM \"@WELRILIO_BCISPOKL\" WHERE \"U_KodPokl\" = @p0", code));
            }
            finally
            {
                callaza_i_fixture.CloseForms();
                // Deletes the desk by its run-stamped code after the forms are closed.
                callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BCISPOKL\" WHERE \"U_KodPokl\" = @p0", code);
            }
        }

        // The filters of the payment proposal, the payment preparation and the direct payment order
        // list the company's outgoing payment methods and its currencies: a method (PMK...) is chosen
        // in each, and each goes on (behind the check of the method's module, which no module passes
        // here) to its list of documents.
        [Theory]
        [InlineData("CALLAZA_KB_PlatNavrh", "CALLAZA_CMet", "CALLAZA_CMen", "CALLAZA_FDPLN")]
        [InlineData("CALLAZA_KB_PriprPlatby", "CALLAZA_CMET", "CALLAZA_CMEN", "CALLAZA_FDPPL")]
        [InlineData("CALLAZA_KB_PriamaPlatba", "CALLAZA_CMET", "CALLAZA_CMEN", "CALLAZA_FDPZP")]
        public void PaymentFiltersListTheCompanysMethodsAndCurrencies(string menuUID, string methodItem, string currencyItem, string listForm)
        {
            string method = "PMK" + callaza_s_sRun;
            // Inserts bank 1100 only when it is missing, so repeated runs do not clash on it; no
            // finally block removes it, so later tests find it in place.
            callaza_i_fixture.Exec("INSERT INTO \"ODSC\" (\"AbsEntry\", \"BankCode\", \"BankName\", \"SwiftNum\", \"CountryCod\") SELECT 1100, '1100', 'Test bank', 'TESTSKBX', 'SK' WHERE NOT EXISTS (SELECT 1 FROM \"ODSC\" WHERE \"BankCode\" = '1100')");
            // Type 'O' makes this an outgoing method, so it is counted by the COUNT query below.
            callaza_i_fixture.Exec("INSERT INTO \"OPYM\" (\"PayMethCod\", \"Descript\", \"Type\", \"BnkDflt\", \"DflAccount\", \"BankCountr\", \"U_WELRILIO_BStr\") VALUES (@p0, 'Prevodný príkaz', 'O', '1100', '2000145399', 'SK', 'K01;1100')", method);
            try
            {
                callaza_i_fixture.Drive("menu " + menuUID, "set active " + currencyItem + " EUR", "set active " + methodItem + " " + method);
                SAPbouiCOM.ComboBox methods = (SAPbouiCOM.ComboBox)App.Forms.ActiveForm.Items.Item(methodItem).Specific;
                Assert.Equal("Prevodný príkaz", methods.Selected.Description);
                // The combo box must list every outgoing method of the company; with three
                // existing ones plus this one, both sides are "4", compared as text because Value
                // returns a string.
                Assert.Equal(callaza_i_fixture.Value("SELECT COUNT(*) FROM \"OPYM\" WHERE \"Type\" = 'O'"), methods.ValidValues.Count.ToString(CultureInfo.InvariantCulture));
                CALLAZA_Form filter = callaza_i_fixture.Banka.CALLAZA_p_CurrentForm;
                // Discards the output gathered so far, so the check after the continue step sees
                // only the messages that step produced.
                callaza_i_fixture.TakeOutput();
                // CALLAZA_m_Continue is non-public and takes no arguments, hence the binding flags
                // and the null argument list.
                filter.GetType().GetMethod("CALLAZA_m_Continue", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(filter, null);
                Assert.Equal(listForm, App.Forms.ActiveForm.TypeEx);
                Assert.DoesNotContain("[message]", callaza_i_fixture.TakeOutput());
            }
            finally
            {
                callaza_i_fixture.CloseForms();
                callaza_i_fixture.Exec("DELETE FROM \"OPYM\" WHERE \"PayMethCod\" = @p0", method);
            }
        }

        // The proposal's filter mode D (a value of the code list) takes the documents of the
        // partners whose own payment method is the one chosen for their side (the suppliers' combo,
        // filled with the company's methods).
        [Fact]
        public void ProposalInModeDTakesTheDocumentsOfThePartnersPayingByTheChosenMethod()
        {
            string method = "PMD" + callaza_s_sRun, partner = "SUPD" + callaza_s_sRun;
            callaza_i_fixture.Exec("INSERT INTO \"ODSC\" (\"AbsEntry\", \"BankCode\", \"BankName\", \"SwiftNum\", \"CountryCod\") SELECT 1100, '1100', 'Test bank', 'TESTSKBX', 'SK' WHERE NOT EXISTS (SELECT 1 FROM \"ODSC\" WHERE \"BankCode\" = '1100')");
            callaza_i_fixture.Exec("INSERT INTO \"OPYM\" (\"PayMethCod\", \"Descript\", \"Type\", \"BnkDflt\", \"DflAccount\", \"BankCountr\", \"U_WELRILIO_BStr\") VALUES (@p0, 'Prevodný príkaz', 'O', '1100', '2000145399', 'SK', 'K01;1100')", method);
            callaza_i_fixture.Exec("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"BankCode\", \"BankCountr\", \"DflAccount\", \"PymCode\") VALUES (@p0, 'Test supplier', 'S', '1100', 'SK', '2000145399', @p1)", partner, method);
            // The next free DocEntry, which is 1 on an empty table; it also serves as DocNum and
            // makes NumAtCard, e.g. "F1".
            int docEntry = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 FROM \"OPCH\""), CultureInfo.InvariantCulture);
            // The invoice of 80 EUR is open, with nothing paid, and due in ten days, inside the
            // thirty-day due date set on the filter; its own PeyMethod is empty, so only the
            // partner's PymCode links it to the chosen method.
            callaza_i_fixture.Exec("INSERT INTO \"OPCH\" (\"DocEntry\", \"DocNum\", \"ObjType\", \"CardCode\", \"CardName\", \"DocDate\", \"DocDueDate\", \"DocCur\", \"DocRate\", \"DocTotal\", \"PaidToDate\", \"PeyMethod\", \"NumAtCard\", \"DocStatus\", \"CANCELED\") "
                + "VALUES (@p0, @p0, '18', @p1, 'Test supplier', CURRENT_DATE, CURRENT_DATE + 10, 'EUR', 1, 80, 0, '', 'F' || @p0, 'O', 'N')", docEntry, partner);
            try
            {
                // CFltPM D switches to the mode that selects by the partner's method, which CDodPM
                // then sets to the inserted method.
                callaza_i_fixture.Drive("menu CALLAZA_KB_PlatNavrh", "set active CALLAZA_CMen EUR", "set active CALLAZA_CMet " + method,
                    "set active CALLAZA_CFltPM D", "set active CALLAZA_CDodPM " + method, "set active CALLAZA_EDSpl " + DateTime.Today.AddDays(30).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture));
                CALLAZA_Form filter = callaza_i_fixture.Banka.CALLAZA_p_CurrentForm;
                filter.GetType().GetMethod("CALLAZA_m_Continue", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(filter, null);
                Assert.Equal("CALLAZA_FDPLN", App.Forms.ActiveForm.TypeEx);
                SAPbouiCOM.Matrix documents = (SAPbouiCOM.Matrix)App.Forms.ActiveForm.Items.Item("CALLAZA_MFakt").Specific;
                // The single row expected is the invoice inserted above; cells are 1-based.
                Assert.Equal(1, documents.RowCount);
                // Col2 of the documents matrix holds the partner's code.
                Assert.Equal(partner, ((SAPbouiCOM.EditText)documents.Columns.Item("Col2").Cells.Item(1).Specific).Value);
            }
            finally
            {
                callaza_i_fixture.CloseForms();
                // Removes the rows in the reverse order of their inserts: the invoice, then its
                // partner, then the method.
                callaza_i_fixture.Exec("DELETE FROM \"OPCH\" WHERE \"DocEntry\" = @p0", docEntry);
                callaza_i_fixture.Exec("DELETE FROM \"OCRD\" WHERE \"CardCode\" = @p0", partner);
                callaza_i_fixture.Exec("DELETE FROM \"OPYM\" WHERE \"PayMethCod\" = @p0", method);
            }
        }

        /// <summary>
        /// Reads ValidValues from index 0 to Count-1 and joins them with "|"; an empty list gives
        /// "".
        /// </summary>
        private static string Values(SAPbouiCOM.ValidValues values)
        {
            string[] list = new string[values.Count];
            for (int i = 0; i < values.Count; i++)
            {
                list[i] = values.Item(i).Value;
            }
            return string.Join("|", list);
        }
    }
}
