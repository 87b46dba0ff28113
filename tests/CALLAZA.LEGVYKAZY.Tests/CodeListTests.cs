using System;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // LEGVYKAZY's code list (CodeList/CodeList_<CLC>.xml, its version in the clversion rows
    // of Resources/CALLAZA_Addon.xml), which the main add-on's upgrade imports into the report texts,
    // holds the texts of the open items in each language of the client.
    [Collection("LEGVYKAZY")]
    public class CodeListTests
    {
        private readonly LegvFixture callaza_i_fixture;

        public CodeListTests(LegvFixture fixture)
        {
            callaza_i_fixture = fixture;
            callaza_i_fixture.CloseForms();
        }

        // A database upgraded before the code list existed (LEGVYKAZY 1.0.0 in its version row, no
        // code-list version, none of its texts): LEGVYKAZY needs the upgrade, which imports the code list;
        // the open items (parameters CALLAZA_FVSK2007, opened behind the demo check by the add-on's
        // loader, then its report CALLAZA_FSK2007) then read their texts and go on to their stored
        // procedure, which is not shipped.
        [Fact]
        public void UpgradeImportsTheTextsIntoADatabaseWithoutThemAndTheOpenItemsGoOnToTheirProcedure()
        {
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VTXT\" WHERE \"U_CALLAZA_RPT\" = 'SaldoKonto'");
            callaza_i_fixture.Exec("UPDATE \"@CALLAZA_SEGMXX\" SET \"U_CALLAZA_VSG\" = '1.0.0', \"U_CALLAZA_VCL\" = '' WHERE \"Code\" = (SELECT MAX(\"Code\") FROM \"@CALLAZA_SEGMXX\" WHERE \"U_CALLAZA_SGCODE\" = 'LV')");
            callaza_i_fixture.Restart();
            Assert.False(callaza_i_fixture.Legv.CALLAZA_p_AddOnAllOK);
            callaza_i_fixture.RunMainAddOnForm("CALLAZA_AB_UpgradeN");
            callaza_i_fixture.Restart();
            Assert.True(callaza_i_fixture.Legv.CALLAZA_p_AddOnAllOK && callaza_i_fixture.Legv.CALLAZA_p_AddOnActive);
            Assert.Equal("1.0.1/1.0.0", callaza_i_fixture.Value("SELECT \"U_CALLAZA_VSG\" || '/' || \"U_CALLAZA_VCL\" FROM \"@CALLAZA_SEGMXX\" WHERE \"U_CALLAZA_SGCODE\" = 'LV' ORDER BY \"Code\" DESC LIMIT 1"));
            Assert.Equal("CZ 36|EN 36|SK 36", callaza_i_fixture.Value("SELECT STRING_AGG(\"U_CALLAZA_LNG\" || ' ' || \"N\", '|' ORDER BY \"U_CALLAZA_LNG\") FROM (SELECT \"U_CALLAZA_LNG\", COUNT(*) AS \"N\" FROM \"@CALLAZA_VTXT\" WHERE \"U_CALLAZA_RPT\" = 'SaldoKonto' GROUP BY \"U_CALLAZA_LNG\") T"));
            try
            {
                callaza_i_fixture.Legv.CALLAZA_m_CreateForm("CALLAZA_FVSK2007", callaza_i_fixture.Legv.CALLAZA_p_Menu);
                callaza_i_fixture.TakeOutput();
                string output = callaza_i_fixture.Drive("set active CALLAZA_HG N", "click active CALLAZA_BSK") + callaza_i_fixture.TakeOutput();
                Assert.Matches(@"\[status error\] CALLAZA_FSK2007\.CALLAZA_m_LoadForm :: .*sp_CALLAZA_LV_Saldokonto.* does not exist", output);
            }
            finally
            {
                callaza_i_fixture.CloseForms();
            }
        }
    }
}
