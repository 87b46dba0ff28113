using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // The forms' captions that the code reads, the 2011 statements reached from
    // their parameter forms, and the control statements' help window.
    public partial class ReportJobsTests
    {
        // The CZ VAT return 2019 prints before the tax number the caption of its label CALLAZA_LIC,
        // the country prefix: the FDF's tax number is the prefix and the number.
        [Fact]
        public void CzVatReturn2019PrintsTheCountryPrefixBeforeTheTaxNumber()
        {
            VatCzPlOpenReturn("dph2019cz_1", "CALLAZA_FDDPHCZ19");
            string fdf = Print("dph2019cz_1", "set active CALLAZA_EIC 12345678\nclick active CALLAZA_BNH\n", "dph2019cz_1_*.fdf");
            Assert.Contains("<< /T (EIC) /V (CZ12345678) >>", fdf);
        }

        // Balance sheet and profit and loss (SK, 2011): a template of the registry is taken in
        // its parameter form's list and opens its detail form (after the statement's procedure,
        // which is not shipped, has shown its error).
        [Theory]
        [InlineData("CALLAZA_FDPSUV", "suvaha2011sk_1", 2, "CALLAZA_FDSUV11", "click active CALLAZA_BPRNT")]
        [InlineData("CALLAZA_FDPVZS", "vykazZiSt2011sk_1", 3, "CALLAZA_FDVZS11", "set active CALLAZA_CUZ 3\nclick active CALLAZA_BGZ")]
        public void Statement2011OpensFromItsParameterForm(string parameterForm, string template, int kind, string formName, string actions)
        {
            Template(template, kind, "SK", formName);
            Open<CALLAZA.Base.Form.CALLAZA_Form>(parameterForm, null);
            string output = Run("set active CALLAZA_CSAB " + template + "\n" + actions + "\n");
            Assert.DoesNotContain("[host error]", output);
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_" + template + ".* does not exist", output);
            Assert.Equal(formName, callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
        }

        // A help button of a section of the SK (2025) and of the CZ (2025) control
        // statement opens the help window with its title and that section's help text.
        [Fact]
        public void ControlStatementHelpButtonsOpenTheHelpWindow()
        {
            Template("kvdph2025sk_1", 5, "SK", "CALLAZA_FDKVDPH25", "dph2021sk_1", "20250101");
            Open<CALLAZA.LEGVYKAZY.CALLAZA_FDKVDPH25>("CALLAZA_FDKVDPH25", OpenVatReturn());
            HelpOpens("CALLAZA_FB1", "CALLAZA_BHB1", "Oddiel B.1 - daň platí príjemca", "Prijaté faktúry, pri ktorých je osobou povinnou platiť daň príjemca");

            VatCzPlOpenReturn();
            Template("khdph2025cz_1", 7, "CZ", "CALLAZA_FDKHDPHCZ25", "dph2025cz_1", "20250101");
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VTXT\" WHERE \"U_CALLAZA_RPT\" = 'khdph2025cz_1'");
            Run("click active CALLAZA_BOKH\n");
            Assert.Equal("CALLAZA_FDKHDPHCZ25", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
            HelpOpens("CALLAZA_FA4", "CALLAZA_BHA4", "Oddíl A.4 - uskutečněná plnění nad 10 000 Kč", "Uskutečněná plnění plátcům nad 10 000 Kč");
        }

        // Opens the section's pane of the active control statement and presses its help button.
        private void HelpOpens(string section, string button, string description, string help)
        {
            string output = Run("click active " + section + "\nclick active " + button + "\n");
            Assert.DoesNotContain("[message]", output);
            SAPbouiCOM.Form window = callaza_i_fixture.App.Forms.ActiveForm;
            Assert.Equal("CALLAZA_FDHLP", window.TypeEx);
            Assert.Equal(callaza_i_fixture.Text("CALLAZA_FDHLP", "CALLAZA_m_LoadForm_01") + description, window.Title);
            Assert.StartsWith(help, ((CALLAZA.Base.Form.CALLAZA_Form)Legv.CALLAZA_p_FormsCollection[window.UniqueID]).CALLAZA_p_Items["CALLAZA_THLP"].CALLAZA_p_Value);
            window.Close();
        }
    }
}
