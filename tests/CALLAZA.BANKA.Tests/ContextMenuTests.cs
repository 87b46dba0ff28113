using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using CALLAZA.Base.Form;
using Xunit;

namespace CALLAZA.BANKA.Tests
{
    // The add-on's own context menu entries (CALLAZA_1292 ... handled as the row menus), the caller
    // form that a form of the client or a dialog hands its end back to (CALLAZA_p_CallerForm), the
    // default sorting of the payment proposal after its default was deleted, and the factoring
    // search (FINDR), each from the program's start as in PaymentJobsTests / OtherJobsTests: the
    // payment forms open behind the payment method's sub-module check (their filter's own next
    // step), the hooks on the client's forms are behind module checks that no module passes here
    // (the module list is an encrypted resource), so a test calls the hook's method. The data a
    // job needs is made by the test, with names of its own.
    [Collection("BANKA")]
    public class ContextMenuTests
    {
        private readonly BankaFixture callaza_i_fixture;
        private static readonly string callaza_s_sRun = DateTime.Now.ToString("HHmmss", CultureInfo.InvariantCulture);

        public ContextMenuTests(BankaFixture fixture)
        {
            callaza_i_fixture = fixture;
            callaza_i_fixture.CloseForms();
            // the payment order lines of earlier tests go: every batch counts towards the demo limit
            callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BABO1\" WHERE \"U_WELRILIO_CardCode\" LIKE 'SUP%'");
        }

        private SAPbouiCOM.Application App { get { return callaza_i_fixture.App; } }

        private CALLAZA.BANKA.CALLAZA_AddOn Banka { get { return callaza_i_fixture.Banka; } }

        #region Context menu of the proposal's rows (FDPLN: CALLAZA_1292, the row checked again)

        [Fact]
        public void ProposalRowIsCheckedAgainThroughItsContextMenu()
        {
            string method = "PC" + callaza_s_sRun, partner = "SUPC" + callaza_s_sRun;
            PaymentData(method, partner);
            try
            {
                OpenProposal(method);
                int row = Row("CALLAZA_MFakt", "Col2", partner);

                // the right-click offers the entry while its menu is open; another action closes it
                string output = callaza_i_fixture.Drive("rclick active CALLAZA_MFakt " + row + " Col2", "menus");
                Assert.Contains("CALLAZA_1292 " + callaza_i_fixture.Text("CALLAZA_FDPLN", "CALLAZA_m_LoadForm_01"), output);
                callaza_i_fixture.Drive("rclick active CALLAZA_MFakt " + row + " Col2", "cell active CALLAZA_MFakt Col10 " + row + " 0");
                Assert.False(App.Menus.Exists("CALLAZA_1292"));

                // chosen, the row is checked again: its amount of 0 is refused, then the corrected row passes
                output = callaza_i_fixture.Drive("rclick active CALLAZA_MFakt " + row + " Col2", "menu CALLAZA_1292");
                Assert.Contains(callaza_i_fixture.Text("CALLAZA_FDPLN", "CALLAZA_m_MarkEnabled_08"), output);
                Assert.False(App.Menus.Exists("CALLAZA_1292"));
                output = callaza_i_fixture.Drive("cell active CALLAZA_MFakt Col10 " + row + " 100", "rclick active CALLAZA_MFakt " + row + " Col2", "menu CALLAZA_1292");
                Assert.DoesNotContain("[message]", output);
            }
            finally
            {
                RemovePaymentData(method, partner);
            }
        }

        #endregion

        #region The caller form (CALLAZA_p_CallerForm: the direct payment's partner chosen from the client's list)

        [Fact]
        public void ChooseFromListEndedOnTheClientsFormComesBackToTheDirectPayment()
        {
            string method = "PZ" + callaza_s_sRun, partner = "SUPZ" + callaza_s_sRun;
            PaymentData(method, partner);
            try
            {
                callaza_i_fixture.Drive("menu CALLAZA_KB_PriamaPlatba");
                SAPbouiCOM.Form filter = App.Forms.ActiveForm;
                Choice(filter, "CALLAZA_CMET", method);
                callaza_i_fixture.Drive("set active CALLAZA_CMET " + method, "set active CALLAZA_EDSPL " + DateTime.Today.AddDays(1).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture));
                CALLAZA_Form fvpzp = Banka.CALLAZA_p_CurrentForm;
                fvpzp.GetType().GetMethod("CALLAZA_m_Continue", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(fvpzp, null);
                SAPbouiCOM.Form payment = App.Forms.ActiveForm;
                Assert.Equal("CALLAZA_FDPZP", payment.TypeEx);
                SAPbouiCOM.Matrix rows = (SAPbouiCOM.Matrix)payment.Items.Item("CALLAZA_MFakt").Specific;
                Assert.Equal(1, rows.RowCount);

                // the partner chosen from the list of the last row (the client's list form 10001):
                // the direct payment waits for the list to end
                callaza_i_fixture.Drive("choose active CALLAZA_MFakt Col2 1 " + partner, "open 10001");
                SAPbouiCOM.Form list = App.Forms.ActiveForm;
                Assert.Equal(partner, Cell(payment, "CALLAZA_MFakt", "Col2", 1));

                // the list closes: the hook on the client's forms (behind its module check) hands
                // the end to the direct payment, which, active again, offers the next row
                Hook("CALLAZA_m_HandleFormCFL", new SAPbouiCOM.ItemEvent { FormUID = list.UniqueID, FormTypeEx = list.TypeEx, EventType = SAPbouiCOM.BoEventTypes.et_FORM_CLOSE, ActionSuccess = true });
                callaza_i_fixture.Drive("close active");
                Assert.Equal(payment, App.Forms.ActiveForm);
                Assert.Equal(2, rows.RowCount);
                Assert.Null(fvpzp.CALLAZA_p_CallerForm);
            }
            finally
            {
                RemovePaymentData(method, partner);
            }
        }

        #endregion

        #region Default sorting of the proposal (FDSRTT, CALLAZA.Base's m_SortTableGetDflt)

        [Fact]
        public void DefaultSortingDeletedTheProposalsOwnSortingIsTheDefaultAgain()
        {
            string method = "PD" + callaza_s_sRun, partner = "SUPD" + callaza_s_sRun, name = "Podľa názvu " + callaza_s_sRun;
            PaymentData(method, partner);
            try
            {
                // the proposal's own sorting (by partner), made when it first opens; another one the default
                OpenProposal(method);
                string own = "SELECT COUNT(*) || '|' || MAX(\"U_CALLAZA_DFLT\") FROM \"@WELRILIO_BSRT\" WHERE \"U_CALLAZA_FORM\" = 'CALLAZA_FDPLN' AND \"U_CALLAZA_SORT\" = '\"S_Kod\" ASC'";
                Assert.Equal("1|Y", callaza_i_fixture.Value(own));
                callaza_i_fixture.Exec("UPDATE \"@WELRILIO_BSRT\" SET \"U_CALLAZA_DFLT\" = 'N' WHERE \"U_CALLAZA_FORM\" = 'CALLAZA_FDPLN'");
                callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BSRT\" (\"Code\", \"Name\", \"U_CALLAZA_FORM\", \"U_CALLAZA_SORT\", \"U_CALLAZA_SORTS\", \"U_CALLAZA_DFLT\") VALUES (@p0, @p1, 'CALLAZA_FDPLN', '\"S_Col3\" ASC', 'Názov ASC', 'Y')", "T" + callaza_s_sRun, name);

                // the default deleted in FDSRTT: the proposal's own sorting is its default again, not a second copy
                callaza_i_fixture.Drive("click active CALLAZA_BSrt");
                Assert.Equal("CALLAZA_FDSRTT", App.Forms.ActiveForm.TypeEx);
                string output = callaza_i_fixture.Drive("select active CALLAZA_MSort " + Row("CALLAZA_MSort", "Col2", name), "answer 1", "click active CALLAZA_BDel", "close active");
                Assert.DoesNotContain("[message]", output.Replace("[message] " + callaza_i_fixture.Text("CALLAZA_FDSRTT", "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01"), ""));
                Assert.Equal("1|Y", callaza_i_fixture.Value(own));

                // the next proposal lists its documents
                callaza_i_fixture.CloseForms();
                OpenProposal(method);
                Row("CALLAZA_MFakt", "Col2", partner);
            }
            finally
            {
                callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BSRT\" WHERE \"Code\" = @p0", "T" + callaza_s_sRun);
                callaza_i_fixture.Exec("UPDATE \"@WELRILIO_BSRT\" SET \"U_CALLAZA_DFLT\" = 'Y' WHERE \"U_CALLAZA_FORM\" = 'CALLAZA_FDPLN' AND \"U_CALLAZA_SORT\" = '\"S_Kod\" ASC'");
                RemovePaymentData(method, partner);
            }
        }

        #endregion

        #region Factoring search (FDFAKT, FINDR: query 27) and the printing's documents (queries 24, 25)

        [Fact]
        public void FactoringSearchFindsItsDocument()
        {
            string factor = "FS" + callaza_s_sRun, customer = "CS" + callaza_s_sRun, name = "Odberateľ " + callaza_s_sRun;
            callaza_i_fixture.Exec("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"DebPayAcct\") VALUES (@p0, 'Faktor a.s.', 'C', '379100'), (@p1, @p2, 'C', '311000')", factor, customer, name);
            int invoice = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 FROM \"OINV\""), CultureInfo.InvariantCulture);
            callaza_i_fixture.Exec("INSERT INTO \"OINV\" (\"DocEntry\", \"DocNum\", \"ObjType\", \"CardCode\", \"CardName\", \"DocDate\", \"DocDueDate\", \"DocCur\", \"DocTotal\", \"PaidToDate\", \"DocStatus\")"
                + " VALUES (@p0, @p0, '13', @p1, @p2, @p3, @p3, 'EUR', 800, 0, 'O')", invoice, customer, name, DateTime.Today);
            // the factoring document of the customer's invoice, and a later one of another factor
            int entry = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 FROM \"@WELRILIO_BFAKT\""), CultureInfo.InvariantCulture);
            for (int i = 0; i < 2; i++)
            {
                callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BFAKT\" (\"DocEntry\", \"DocNum\", \"Object\", \"Status\", \"Canceled\", \"U_CardCode\", \"U_Date\") VALUES (@p0, @p0, 'WELRILIO_BFAKT', 'O', 'N', @p1, @p2)",
                    entry + i, i == 0 ? factor : customer, DateTime.Today);
            }
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BFAKT1\" (\"DocEntry\", \"LineId\", \"VisOrder\", \"Object\", \"U_BaseType\", \"U_BaseEntr\", \"U_BaseRef\", \"U_Comment\") VALUES (@p0, 1, 0, 'WELRILIO_BFAKT', '13', @p1, @p2, @p3)",
                entry, invoice, invoice.ToString(CultureInfo.InvariantCulture), "Postúpené " + callaza_s_sRun);
            try
            {
                // the last document shown, the search opens on it; a partner that has none finds nothing
                callaza_i_fixture.Drive("menu CALLAZA_KB_Faktor", "menu 1291", "click active CALLAZA_BFINDR");
                Assert.Equal("CALLAZA_FINDR", App.Forms.ActiveForm.TypeEx);
                callaza_i_fixture.Drive("set active CALLAZA_EF2 Nikto" + callaza_s_sRun, "click active CALLAZA_BFIND");
                Assert.Equal(0, ((SAPbouiCOM.Matrix)App.Forms.ActiveForm.Items.Item("CALLAZA_MFIND").Specific).RowCount);

                // by the beginning of the partner's name and the end of the remark: the document's
                // line; chosen, the factoring form shows that document
                callaza_i_fixture.Drive("set active CALLAZA_EF2 " + name.Substring(0, 5), "set active CALLAZA_EF4 *" + callaza_s_sRun, "click active CALLAZA_BFIND");
                Assert.Equal(entry.ToString(CultureInfo.InvariantCulture) + "|" + invoice + "|" + name, Cell("CALLAZA_MFIND", "DocNum", 1) + "|" + Cell("CALLAZA_MFIND", "U_BaseRef", 1) + "|" + Cell("CALLAZA_MFIND", "CardName", 1));
                callaza_i_fixture.Drive("select active CALLAZA_MFIND 1 DocNum double");
                Assert.Equal("CALLAZA_FDFAKT", App.Forms.ActiveForm.TypeEx);
                Assert.Equal(entry.ToString(CultureInfo.InvariantCulture) + "|" + factor, ((SAPbouiCOM.EditText)App.Forms.ActiveForm.Items.Item("CALLAZA_EDN").Specific).Value + "|" + ((SAPbouiCOM.EditText)App.Forms.ActiveForm.Items.Item("CALLAZA_ECC").Specific).Value);

                // its printing through the client's document printing takes its invoices: dates and
                // numbers from - to, then the numbers to mark
                callaza_i_fixture.Drive("click active CALLAZA_BTL");
                CALLAZA_FDFAKT fdfakt = (CALLAZA_FDFAKT)Banka.CALLAZA_p_CurrentForm;
                Assert.True(fdfakt.CALLAZA_p_F184Activated13);
                string today = DateTime.Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                Assert.Equal("13|" + today + "|" + today + "|" + invoice + "|" + invoice, string.Join("|", fdfakt.CALLAZA_p_F184F.ItemArray));
                Assert.Equal(invoice.ToString(CultureInfo.InvariantCulture), fdfakt.CALLAZA_p_F184D.Rows[0]["BaseRef"].ToString());
            }
            finally
            {
                callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BFAKT1\" WHERE \"DocEntry\" = @p0", entry);
                callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BFAKT\" WHERE \"DocEntry\" IN (@p0, @p1)", entry, entry + 1);
                callaza_i_fixture.Exec("DELETE FROM \"OINV\" WHERE \"DocEntry\" = @p0", invoice);
                callaza_i_fixture.Exec("DELETE FROM \"OCRD\" WHERE \"CardCode\" IN (@p0, @p1)", factor, customer);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// A bank (1100, SK) with its output format K01, a payment method paying through it, and a
        /// supplier with his open A/P invoice of 100 EUR due in ten days, paid by that method.
        /// </summary>
        private void PaymentData(string method, string partner)
        {
            callaza_i_fixture.Exec("INSERT INTO \"ODSC\" (\"AbsEntry\", \"BankCode\", \"BankName\", \"SwiftNum\", \"CountryCod\") SELECT 1100, '1100', 'Test bank', 'TESTSKBX', 'SK' WHERE NOT EXISTS (SELECT 1 FROM \"ODSC\" WHERE \"BankCode\" = '1100')");
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BPYM\" (\"Code\", \"Name\", \"U_WELRILIO_DIR\", \"U_WELRILIO_FC\", \"U_WELRILIO_FD\", \"U_WELRILIO_CT\", \"U_WELRILIO_BC\", \"U_WELRILIO_BN\") "
                + "SELECT 'T1100', 'T1100', 'O', 'K01', 'KB', 'T', '1100', 'Test bank' WHERE NOT EXISTS (SELECT 1 FROM \"@WELRILIO_BPYM\" WHERE \"Code\" = 'T1100')");
            callaza_i_fixture.Exec("INSERT INTO \"OPYM\" (\"PayMethCod\", \"Descript\", \"Type\", \"BnkDflt\", \"DflAccount\", \"BankCountr\", \"U_WELRILIO_BStr\", \"U_WELRILIO_BOut\", \"U_WELRILIO_BExt\") "
                + "SELECT @p0, 'Test method', 'O', '1100', '2000145399', 'SK', 'K01;1100', @p1, 'txt' WHERE NOT EXISTS (SELECT 1 FROM \"OPYM\" WHERE \"PayMethCod\" = @p2)", method, Path.GetTempPath(), method);
            callaza_i_fixture.Exec("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"BankCode\", \"BankCountr\", \"DflAccount\", \"DflIBAN\", \"PymCode\") "
                + "VALUES (@p0, 'Test supplier', 'S', '1100', 'SK', '2000145399', 'SK3111000000002000145399', @p1)", partner, method);
            int docEntry = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 FROM \"OPCH\""), CultureInfo.InvariantCulture);
            callaza_i_fixture.Exec("INSERT INTO \"OPCH\" (\"DocEntry\", \"DocNum\", \"ObjType\", \"CardCode\", \"CardName\", \"DocDate\", \"DocDueDate\", \"DocCur\", \"DocRate\", \"DocTotal\", \"PaidToDate\", \"PeyMethod\", \"NumAtCard\", \"DocStatus\", \"CANCELED\") "
                + "VALUES (@p0, @p0, '18', @p1, 'Test supplier', CURRENT_DATE, CURRENT_DATE + 10, 'EUR', 1, 100, 0, @p2, 'F' || @p0, 'O', 'N')", docEntry, partner, method);
        }

        /// <summary>
        /// Runs a method of BANKA's hook on the client's forms (CALLAZA_SAPFORM, made at start-up),
        /// as its event handler does once its module check has passed (no module passes here).
        /// </summary>
        private void Hook(string method, params object[] args)
        {
            object hook = typeof(CALLAZA.Base.AddOn.CALLAZA_AddOn).GetField("callaza_i_clsSapForm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Banka);
            try
            {
                typeof(CALLAZA_SAPFORM).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(hook, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private void RemovePaymentData(string method, string partner)
        {
            callaza_i_fixture.Exec("DELETE FROM \"OPCH\" WHERE \"CardCode\" = @p0", partner);
            callaza_i_fixture.Exec("DELETE FROM \"OCRD\" WHERE \"CardCode\" = @p0", partner);
            callaza_i_fixture.Exec("DELETE FROM \"OPYM\" WHERE \"PayMethCod\" = @p0", method);
        }

        /// <summary>
        /// The proposal's filter opened by its menu, the method and the local currency picked
        /// (put into the combo boxes' lists first), and its own next step behind the module check.
        /// </summary>
        private void OpenProposal(string method)
        {
            callaza_i_fixture.Drive("menu CALLAZA_KB_PlatNavrh");
            SAPbouiCOM.Form form = App.Forms.ActiveForm;
            Choice(form, "CALLAZA_CMet", method);
            Choice(form, "CALLAZA_CMen", "EUR");
            callaza_i_fixture.Drive("set active CALLAZA_CMen EUR", "set active CALLAZA_CMet " + method, "set active CALLAZA_EDSpl " + DateTime.Today.AddDays(1).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture));
            CALLAZA_Form fvpln = Banka.CALLAZA_p_CurrentForm;
            fvpln.GetType().GetMethod("CALLAZA_m_Continue", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(fvpln, null);
            Assert.Equal("CALLAZA_FDPLN", App.Forms.ActiveForm.TypeEx);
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
            return Cell(App.Forms.ActiveForm, matrixUID, colUID, row);
        }

        private static string Cell(SAPbouiCOM.Form form, string matrixUID, string colUID, int row)
        {
            SAPbouiCOM.Matrix matrix = (SAPbouiCOM.Matrix)form.Items.Item(matrixUID).Specific;
            object cell = matrix.Columns.Item(colUID).Cells.Item(row).Specific;
            return cell is SAPbouiCOM.EditText ? ((SAPbouiCOM.EditText)cell).Value : cell is SAPbouiCOM.ComboBox ? ((SAPbouiCOM.ComboBox)cell).Value : ((SAPbouiCOM.CheckBox)cell).Checked ? "Y" : "N";
        }

        #endregion
    }
}
