using System;
using System.Globalization;
using Xunit;

namespace CALLAZA.BANKA.Tests
{
    // BANKA's jobs that stopped at a missing query or showed a bare message key.
    [Collection("BANKA")]
    public class QueriesAndTextsTests
    {
        private readonly BankaFixture callaza_i_fixture;
        private static readonly string callaza_s_sRun = DateTime.Now.ToString("HHmmss", CultureInfo.InvariantCulture);

        public QueriesAndTextsTests(BankaFixture fixture)
        {
            callaza_i_fixture = fixture;
            callaza_i_fixture.CloseForms();
        }

        // The settings refuse a name for the XML files with a character XML can't hold, and an
        // unrepeated password, each with its text (not its key); nothing is saved.
        [Fact]
        public void SettingsShowATextForARefusedValue()
        {
            string before = callaza_i_fixture.Value("SELECT COALESCE(\"U_WELRILIO_NZXML\", '') FROM \"@WELRILIO_BNAS\"");
            string output = callaza_i_fixture.Drive("menu CALLAZA_KB_NastaveniaS", "set active CALLAZA_ENZXML a<b", "set active CALLAZA_ESQLP1 other" + callaza_s_sRun);
            Assert.Contains("[message] " + callaza_i_fixture.Text("CALLAZA_FDNAS", "CALLAZA_m_VALIDATE_BeforeActionTRUE_03"), output);
            Assert.Contains("[message] " + callaza_i_fixture.Text("CALLAZA_FDNAS", "CALLAZA_m_VALIDATE_BeforeActionTRUE_02"), output);
            Assert.DoesNotContain("CALLAZA_m_VALIDATE", output);
            callaza_i_fixture.CloseForms();
            Assert.Equal(before, callaza_i_fixture.Value("SELECT COALESCE(\"U_WELRILIO_NZXML\", '') FROM \"@WELRILIO_BNAS\""));
        }

        // The payment orders' IBAN check (m_ObuValidation, query 25): a partner that is an SK VAT
        // payer may be paid to its published or special account only; any other account gets the
        // text with the list's date and the colour flag. A partner without an SK VAT id, and one
        // that is inactive while only active partners are checked (AKTD), is not checked.
        [Fact]
        public void IbanCheckFindsThePartnersAccountsInTheRegister()
        {
            string payer = "OB" + callaza_s_sRun, other = "OX" + callaza_s_sRun, inactive = "OI" + callaza_s_sRun;
            string vatId = "SK21" + callaza_s_sRun + "77", vatIdInactive = "SK22" + callaza_s_sRun + "77";
            callaza_i_fixture.Exec("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"LicTradNum\", \"validFor\") VALUES (@p0, 'Platiteľ', 'S', @p1, 'Y'), "
                + "(@p2, 'Neplatiteľ', 'S', 'CZ12345678', 'Y'), (@p3, 'Neaktívny', 'S', @p4, 'N')", payer, vatId, other, inactive, vatIdInactive);
            callaza_i_fixture.Exec("INSERT INTO \"@CALLAZA_XXFSIBAN\" (\"Code\", \"Name\", \"U_CALLAZA_ICDPH\", \"U_CALLAZA_IBAN\", \"U_CALLAZA_DTA\") VALUES "
                + "(@p0, @p0, @p1, 'SK3100000000000000000019', '20260201'), (@p2, @p2, @p3, 'SK3100000000000000000027', '20260201')", "I" + callaza_s_sRun, vatId, "J" + callaza_s_sRun, vatIdInactive);
            callaza_i_fixture.Exec("INSERT INTO \"@CALLAZA_XXFSOUD\" (\"Code\", \"Name\", \"U_CALLAZA_ICDPH\", \"U_CALLAZA_IBAN\", \"U_CALLAZA_DTA\") VALUES (@p0, @p0, @p1, 'SK4381800000007000000019', '20260201')", "O" + callaza_s_sRun, vatId);
            CALLAZA.BANKA.CALLAZA_Bussiness business = callaza_i_fixture.Banka.CALLAZA_p_Bussiness;
            System.Reflection.FieldInfo aktd = typeof(CALLAZA.BANKA.CALLAZA_Bussiness).GetField("_sAKTD", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            object aktdBefore = aktd.GetValue(business);
            try
            {
                bool color = false;
                Assert.Equal("", business.m_ObuValidation(payer, "SK31 0000 0000 0000 0000 0019", "01.02.2026", ref color));
                Assert.Equal("", business.m_ObuValidation(payer, "SK4381800000007000000019", "01.02.2026", ref color));
                Assert.False(color);
                Assert.Equal(callaza_i_fixture.Text("CALLAZA_Bussiness", "m_ObuValidation_01").Replace("%par1%", "01.02.2026"),
                    business.m_ObuValidation(payer, "SK0200000000000000000099", "01.02.2026", ref color));
                Assert.True(color);
                color = false;
                Assert.Equal("", business.m_ObuValidation(other, "SK0200000000000000000099", "01.02.2026", ref color));
                aktd.SetValue(business, "Y");
                Assert.Equal("", business.m_ObuValidation(inactive, "SK0200000000000000000099", "01.02.2026", ref color));
                aktd.SetValue(business, "N");
                Assert.NotEqual("", business.m_ObuValidation(inactive, "SK0200000000000000000099", "01.02.2026", ref color));
            }
            finally
            {
                aktd.SetValue(business, aktdBefore);
                callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_XXFSIBAN\" WHERE \"Code\" IN (@p0, @p1)", "I" + callaza_s_sRun, "J" + callaza_s_sRun);
                callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_XXFSOUD\" WHERE \"Code\" = @p0", "O" + callaza_s_sRun);
                callaza_i_fixture.Exec("DELETE FROM \"OCRD\" WHERE \"CardCode\" IN (@p0, @p1, @p2)", payer, other, inactive);
            }
        }
    }
}
