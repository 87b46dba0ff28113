using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using CALLAZA.Base.Form;
using Xunit;

namespace CALLAZA.BANKA.Tests
{
    // The sortings of the payment proposal (FDPLN: the sort dialog FD996 from the client's sort
    // menu 4869, the saved sortings FDSRTT from its button, kept in CALLAZA.Base's sort table
    // @WELRILIO_BSRT) and two of the smaller hooks on the client's own forms (form 138: the
    // account segment separator; the user-defined form BPPL: find and sort controls), each from
    // the program's start as in PaymentJobsTests / OtherJobsTests. The proposal opens behind the
    // payment method's sub-module check (its filter's own next step); the hooks are behind module
    // checks that no module passes here (the module list is an encrypted resource): a test shows
    // the refusal and, where the check stands outside the hook's method, calls the method.
    [Collection("BANKA")]
    public class SortAndHookTests
    {
        private readonly BankaFixture callaza_i_fixture;
        private static readonly string callaza_s_sRun = DateTime.Now.ToString("HHmmss", CultureInfo.InvariantCulture);

        public SortAndHookTests(BankaFixture fixture)
        {
            callaza_i_fixture = fixture;
            callaza_i_fixture.CloseForms();
        }

        private SAPbouiCOM.Application App { get { return callaza_i_fixture.App; } }

        private CALLAZA.BANKA.CALLAZA_AddOn Banka { get { return callaza_i_fixture.Banka; } }

        #region Sorting of the payment proposal (FDPLN, FD996, FDSRTT)

        [Fact]
        public void SortingChosenAndSavedIsOfferedAmongTheSavedOnesAndOrdersTheProposal()
        {
            // the directions of FD996 (BANKA's valid-values table; BANKA ships no code list that
            // would fill it, so the test puts them in)
            ValidValues("CALLAZA_FD996", "CALLAZA_M3", "1", "Vzostupne", "2", "Zostupne");
            string method = "PS" + callaza_s_sRun;
            string first = "SRT" + callaza_s_sRun + "A", second = "SRT" + callaza_s_sRun + "B";
            PaymentData(method, first, "Zeta " + callaza_s_sRun);
            PaymentData(method, second, "Alfa " + callaza_s_sRun);
            string name = "Podľa názvu " + callaza_s_sRun;
            try
            {
                CALLAZA_Form fvpln = OpenFilter(method);
                callaza_i_fixture.Drive("set active CALLAZA_EDSpl " + Date(1));
                Continue(fvpln);
                Assert.Equal("CALLAZA_FDPLN", App.Forms.ActiveForm.TypeEx);
                // the default sorting: by partner
                Assert.True(Row("CALLAZA_MFakt", "Col2", first) < Row("CALLAZA_MFakt", "Col2", second));

                // the client's sort menu opens FD996: one row a sortable visible column of the list
                callaza_i_fixture.Drive("menu 4869");
                Assert.Equal("CALLAZA_FD996", App.Forms.ActiveForm.TypeEx);
                SAPbouiCOM.Matrix keys = (SAPbouiCOM.Matrix)App.Forms.ActiveForm.Items.Item("CALLAZA_M3").Specific;
                Assert.Equal(6, keys.RowCount);
                SAPbouiCOM.ValidValues columns = keys.Columns.Item("Col1").ValidValues;
                Assert.Equal("Názov", Description(columns, "Col3"));
                Assert.Null(Description(columns, "Col4"));

                // no column chosen: nothing to save
                Assert.Contains(callaza_i_fixture.Text("CALLAZA_FD996", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"), callaza_i_fixture.Drive("click active 6"));
                Assert.Equal("CALLAZA_FD996", App.Forms.ActiveForm.TypeEx);

                // by name, saved under a name typed into FDGET; the list keeps its order
                callaza_i_fixture.Drive("cell active CALLAZA_M3 Col1 1 Col3", "click active 6");
                Assert.Equal("CALLAZA_FDGET", App.Forms.ActiveForm.TypeEx);
                callaza_i_fixture.Drive("set active CALLAZA_ESort " + name, "click active CALLAZA_BDO");
                Assert.Equal("CALLAZA_FDPLN", App.Forms.ActiveForm.TypeEx);
                Assert.Equal("\"S_Col3\" ASC|Názov ASC|N", callaza_i_fixture.Value("SELECT \"U_CALLAZA_SORT\" || '|' || \"U_CALLAZA_SORTS\" || '|' || \"U_CALLAZA_DFLT\" FROM \"@WELRILIO_BSRT\" WHERE \"U_CALLAZA_FORM\" = 'CALLAZA_FDPLN' AND \"Name\" = @p0", name));
                Assert.True(Row("CALLAZA_MFakt", "Col2", first) < Row("CALLAZA_MFakt", "Col2", second));

                // FDSRTT offers it; made the default, it orders the list by name when FDSRTT closes
                callaza_i_fixture.Drive("click active CALLAZA_BSrt");
                Assert.Equal("CALLAZA_FDSRTT", App.Forms.ActiveForm.TypeEx);
                int row = Row("CALLAZA_MSort", "Col2", name);
                callaza_i_fixture.Drive("select active CALLAZA_MSort " + row, "click active CALLAZA_BDflt");
                Assert.Equal("true", Cell("CALLAZA_MSort", "Col5", Row("CALLAZA_MSort", "Col2", name)));
                callaza_i_fixture.Drive("close active");
                Assert.Equal("CALLAZA_FDPLN", App.Forms.ActiveForm.TypeEx);
                Assert.True(Row("CALLAZA_MFakt", "Col2", second) < Row("CALLAZA_MFakt", "Col2", first));
                Assert.Equal("\"S_Col3\" ASC", ((SAPbouiCOM.ComboBox)App.Forms.ActiveForm.Items.Item("CALLAZA_CSrt").Specific).Selected.Value);
            }
            finally
            {
                // the proposal's default sorting (by partner) again for the other tests
                callaza_i_fixture.Exec("DELETE FROM \"@WELRILIO_BSRT\" WHERE \"U_CALLAZA_FORM\" = 'CALLAZA_FDPLN' AND \"U_CALLAZA_SORT\" <> '\"S_Kod\" ASC'");
                callaza_i_fixture.Exec("UPDATE \"@WELRILIO_BSRT\" SET \"U_CALLAZA_DFLT\" = 'Y' WHERE \"U_CALLAZA_FORM\" = 'CALLAZA_FDPLN'");
            }
        }

        /// <summary>
        /// A bank (1100, SK) with its output format K01, a payment method paying through it, and a
        /// supplier with his open A/P invoice of 100 EUR due in ten days, paid by that method.
        /// </summary>
        private void PaymentData(string method, string partner, string partnerName)
        {
            callaza_i_fixture.Exec("INSERT INTO \"ODSC\" (\"AbsEntry\", \"BankCode\", \"BankName\", \"SwiftNum\", \"CountryCod\") SELECT 1100, '1100', 'Test bank', 'TESTSKBX', 'SK' WHERE NOT EXISTS (SELECT 1 FROM \"ODSC\" WHERE \"BankCode\" = '1100')");
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BPYM\" (\"Code\", \"Name\", \"U_WELRILIO_DIR\", \"U_WELRILIO_FC\", \"U_WELRILIO_FD\", \"U_WELRILIO_CT\", \"U_WELRILIO_BC\", \"U_WELRILIO_BN\") "
                + "SELECT 'T1100', 'T1100', 'O', 'K01', 'KB', 'T', '1100', 'Test bank' WHERE NOT EXISTS (SELECT 1 FROM \"@WELRILIO_BPYM\" WHERE \"Code\" = 'T1100')");
            callaza_i_fixture.Exec("INSERT INTO \"OPYM\" (\"PayMethCod\", \"Descript\", \"Type\", \"BnkDflt\", \"DflAccount\", \"BankCountr\", \"U_WELRILIO_BStr\", \"U_WELRILIO_BOut\", \"U_WELRILIO_BExt\") "
                + "SELECT @p0, 'Test method', 'O', '1100', '2000145399', 'SK', 'K01;1100', @p1, 'txt' WHERE NOT EXISTS (SELECT 1 FROM \"OPYM\" WHERE \"PayMethCod\" = @p2)", method, Path.GetTempPath(), method);
            callaza_i_fixture.Exec("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"BankCode\", \"BankCountr\", \"DflAccount\", \"DflIBAN\", \"PymCode\") "
                + "VALUES (@p0, @p1, 'S', '1100', 'SK', '2000145399', 'SK3111000000002000145399', @p2)", partner, partnerName, method);
            int docEntry = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 FROM \"OPCH\""), CultureInfo.InvariantCulture);
            callaza_i_fixture.Exec("INSERT INTO \"OPCH\" (\"DocEntry\", \"DocNum\", \"ObjType\", \"CardCode\", \"CardName\", \"DocDate\", \"DocDueDate\", \"DocCur\", \"DocRate\", \"DocTotal\", \"PaidToDate\", \"PeyMethod\", \"NumAtCard\", \"DocStatus\", \"CANCELED\") "
                + "VALUES (@p0, @p0, '18', @p1, @p2, CURRENT_DATE, CURRENT_DATE + 10, 'EUR', 1, 100, 0, @p3, 'F' || @p0, 'O', 'N')", docEntry, partner, partnerName, method);
        }

        /// <summary>
        /// Opens the proposal's filter by its menu and picks the payment method and the local
        /// currency (putting them into the combo boxes' lists first); gives the add-on's form.
        /// </summary>
        private CALLAZA_Form OpenFilter(string method)
        {
            callaza_i_fixture.Drive("menu CALLAZA_KB_PlatNavrh");
            SAPbouiCOM.Form form = App.Forms.ActiveForm;
            AddChoice(form, "CALLAZA_CMet", method);
            AddChoice(form, "CALLAZA_CMen", "EUR");
            callaza_i_fixture.Drive("set active CALLAZA_CMen EUR", "set active CALLAZA_CMet " + method);
            return Banka.CALLAZA_p_CurrentForm;
        }

        private static void AddChoice(SAPbouiCOM.Form form, string itemUID, string value)
        {
            SAPbouiCOM.ValidValues values = ((SAPbouiCOM.ComboBox)form.Items.Item(itemUID).Specific).ValidValues;
            if (Description(values, value) == null)
            {
                values.Add(value, value);
            }
        }

        /// <summary>The filter form's own next step behind its module check (CALLAZA_m_Continue).</summary>
        private static void Continue(CALLAZA_Form form)
        {
            form.GetType().GetMethod("CALLAZA_m_Continue", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
        }

        /// <summary>The description of a valid value (null when the list lacks it).</summary>
        private static string Description(SAPbouiCOM.ValidValues values, string value)
        {
            for (int i = 0; i < values.Count; i++)
            {
                if (values.Item(i).Value == value)
                {
                    return values.Item(i).Description;
                }
            }
            return null;
        }

        private static string Date(int days)
        {
            return DateTime.Today.AddDays(days).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
        }

        #endregion

        #region The smaller hooks (form 138, the user-defined form BPPL)

        [Fact]
        public void NewAccountSegmentSeparatorIsPutIntoTheDesksOperationAccounts()
        {
            string code = "SEP" + callaza_s_sRun;
            callaza_i_fixture.Exec("INSERT INTO \"@WELRILIO_BOPERPOKL\" (\"Code\", \"Name\", \"U_KodPokl\", \"U_TypPokl\", \"U_KodPoklOper\", \"U_UcetPO\") VALUES (@p0, @p0, @p0, 'P', 'T', '321-100')", code);
            string separator = callaza_i_fixture.Value("SELECT COALESCE(\"ActSegSep\", '') FROM \"OADM\"");
            string cached = Banka.CALLAZA_p_AccountSegmentsSeparator;
            try
            {
                Banka.CALLAZA_p_AccountSegmentsSeparator = "-";
                callaza_i_fixture.Exec("UPDATE \"OADM\" SET \"ActSegSep\" = '.'");
                // OK on the client's general settings (138): the hook is behind the cash desk's
                // module, nothing changes
                string uid = "F138_" + Guid.NewGuid().ToString("N").Substring(0, 8);
                string xml = "<Application><forms><action type=\"add\"><form FormType=\"138\" type=\"0\" uid=\"" + uid + "\" title=\"General Settings\" mode=\"1\">"
                    + "<items><action type=\"add\">" + Item("1", 4, "<specific caption=\"OK\"/>") + "</action></items></form></action></forms></Application>";
                App.LoadBatchActions(ref xml);
                callaza_i_fixture.Drive("click " + uid + " 1");
                Assert.Equal("321-100", Account(code));

                // the hook's method: the accounts take the new separator, which the add-on keeps
                Hook("CALLAZA_m_HandleForm138_ActSep");
                Assert.Equal("321.100", Account(code));
                Assert.Equal(".", Banka.CALLAZA_p_AccountSegmentsSeparator);

                // an update that fails is shown and the old separator stays for the next time
                callaza_i_fixture.Exec("UPDATE \"OADM\" SET \"ActSegSep\" = ''''");
                string output = Capture(() => Hook("CALLAZA_m_HandleForm138_ActSep"));
                Assert.Contains("quoted string", output);
                Assert.Equal(".", Banka.CALLAZA_p_AccountSegmentsSeparator);
                Assert.Equal("321.100", Account(code));
            }
            finally
            {
                callaza_i_fixture.Exec("UPDATE \"OADM\" SET \"ActSegSep\" = NULLIF(@p0, '')", separator);
                Banka.CALLAZA_p_AccountSegmentsSeparator = cached;
            }
        }

        private string Account(string code)
        {
            return callaza_i_fixture.Value("SELECT \"U_UcetPO\" FROM \"@WELRILIO_BOPERPOKL\" WHERE \"Code\" = @p0", code);
        }

        [Fact]
        public void FindAndSortControlsOfTheFormBPPLWaitForThePaymentOrdersModule()
        {
            // the user-defined form BPPL (form type as the hook has it) with its button 2 and list 3
            string uid = "FBPPL_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string xml = "<Application><forms><action type=\"add\"><form FormType=\"WELRILIO_BPPL\" type=\"0\" uid=\"" + uid + "\" title=\"BPPL\" mode=\"1\">"
                + "<items><action type=\"add\">" + Item("1", 4, "<specific caption=\"OK\"/>") + Item("2", 4, "<specific caption=\"Cancel\"/>")
                + Item("3", 127, "<specific><columns><action type=\"add\"><column uid=\"C0\" type=\"16\" title=\"Code\" editable=\"0\" visible=\"1\" sortable=\"1\"/></action></columns></specific>")
                + "</action></items></form></action></forms></Application>";
            // its form-load hook adds the controls only with the payment orders' module (PLPR),
            // which its method checks itself: without it the form stays as the client made it
            string output = Capture(() => App.LoadBatchActions(ref xml));
            SAPbouiCOM.Form form = App.Forms.Item(uid);
            Assert.DoesNotContain("CALLAZA_BFind", callaza_i_fixture.Drive("print " + uid));
            Assert.Equal("", output.Trim());
        }

        /// <summary>BANKA's hook on the client's own forms (CALLAZA_SAPFORM, made at start-up).</summary>
        private CALLAZA_SAPFORM SapForm()
        {
            return (CALLAZA_SAPFORM)typeof(CALLAZA.Base.AddOn.CALLAZA_AddOn).GetField("callaza_i_clsSapForm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Banka);
        }

        /// <summary>Runs a method of the hook, as its event handler does once its module check has passed.</summary>
        private void Hook(string method, params object[] args)
        {
            MethodInfo m = typeof(CALLAZA_SAPFORM).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            Assert.True(m != null, method);
            try
            {
                m.Invoke(SapForm(), args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private static string Item(string uid, int type, string specific)
        {
            return "<item uid=\"" + uid + "\" type=\"" + type + "\" left=\"10\" top=\"10\" width=\"80\" height=\"14\" visible=\"1\" enabled=\"1\">" + specific + "</item>";
        }

        #endregion

        #region Helpers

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
