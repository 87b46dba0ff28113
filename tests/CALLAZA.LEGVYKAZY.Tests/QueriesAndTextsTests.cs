using System;
using System.IO;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // LEGVYKAZY's jobs that stopped at a missing form file, a date field bound to no date
    // or a bare message key. The forms open through the add-on's own loader, as the menu handler
    // does behind its demo check (no licence here).
    [Collection("LEGVYKAZY")]
    public class QueriesAndTextsTests
    {
        private readonly LegvFixture callaza_i_fixture;

        public QueriesAndTextsTests(LegvFixture fixture)
        {
            callaza_i_fixture = fixture;
            callaza_i_fixture.CloseForms();
        }

        // The bank statement takes the dates a user types (its date fields are dates, which the
        // check against 1753 reads as yyyyMMdd) and prints up to the report viewer, which stops at
        // the report user's password (no key); a date before 1753 is refused with its text.
        [Fact]
        public void BankStatementTakesTypedDatesUpToTheReportPassword()
        {
            callaza_i_fixture.Legv.CALLAZA_m_CreateForm("CALLAZA_FVBV", callaza_i_fixture.Legv.CALLAZA_p_Menu);
            string output = callaza_i_fixture.Run("set active CALLAZA_EDF 01.02.2026\nset active CALLAZA_EDT 28.02.2026\n");
            Assert.DoesNotContain("[message]", output);
            SAPbouiCOM.Form form = callaza_i_fixture.App.Forms.ActiveForm;
            Assert.Equal("20260201", form.DataSources.UserDataSources.Item("EDF").ValueEx);
            Assert.Equal("20260228", form.DataSources.UserDataSources.Item("EDT").ValueEx);
            output = callaza_i_fixture.Run("set active CALLAZA_EDF 01.02.1700\n");
            Assert.Contains("[message] " + callaza_i_fixture.Text("CALLAZA_Bussiness", "m_VerifySqlDateTime_01"), output);
            output = callaza_i_fixture.WaitFor(callaza_i_fixture.Run("set active CALLAZA_EDF 01.02.2026\nclick active CALLAZA_BPRNT\n"), "ThreadTlac");
            Assert.Contains("[message] CALLAZA_FVBV.CALLAZA_m_ThreadTlac: " + CALLAZA.Base.CALLAZA_Crypting.CALLAZA_c_NoKey, output);
            callaza_i_fixture.CloseForms();
        }

        // The received invoices' book on screen: its grids are configured (Forms/CALLAZA_FZKF.xml),
        // so the form runs the book's procedure for the typed dates, which is not shipped: the job
        // stops there with its error.
        [Fact]
        public void InvoiceBookOnScreenReachesItsProcedure()
        {
            System.Reflection.FieldInfo kind = typeof(CALLAZA.LEGVYKAZY.CALLAZA_SAPMENU).GetField("callaza_i_sKodCiselnika", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            object before = kind.GetValue(callaza_i_fixture.Legv.CALLAZA_p_Menu);
            try
            {
                // the menu's entry of the received invoices' book sets the kind before it opens the form
                kind.SetValue(callaza_i_fixture.Legv.CALLAZA_p_Menu, "D");
                callaza_i_fixture.Legv.CALLAZA_m_CreateForm("CALLAZA_FVKF", callaza_i_fixture.Legv.CALLAZA_p_Menu);
                string output = callaza_i_fixture.Run("set active CALLAZA_EDF 01.02.2026\nset active CALLAZA_EDT 28.02.2026\nclick active CALLAZA_OTVF\nclick active CALLAZA_BGZ\n");
                Assert.Equal("CALLAZA_FZKF", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
                Assert.DoesNotContain(callaza_i_fixture.Text("CALLAZA_FZKF", "m_GridSettingBefore_01").Replace("%par1%", ""), output);
                Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_KnihaDF.*does not exist", output);
            }
            finally
            {
                kind.SetValue(callaza_i_fixture.Legv.CALLAZA_p_Menu, before);
                callaza_i_fixture.CloseForms();
            }
        }
    }
}
