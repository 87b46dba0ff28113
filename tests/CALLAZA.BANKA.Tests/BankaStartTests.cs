using System;
using System.Text;
using Xunit;

namespace CALLAZA.BANKA.Tests
{
    // BANKA's start as a segment of the main add-on, and its forms opened through its own loader.
    [Collection("BANKA")]
    public class BankaStartTests
    {
        // The names CALLAZA_AddOn.CALLAZA_m_LoaderCallazaForms knows, but CALLAZA_SAPFORM (the
        // hook on the client's own forms, made at start-up without a form file).
        private static readonly string[] callaza_s_asForms = {
            "CALLAZA_FDSPPL", "CALLAZA_FVPLN", "CALLAZA_FZPP", "CALLAZA_FDPLN", "CALLAZA_FVPZP", "CALLAZA_FDPZP",
            "CALLAZA_FVPPLN", "CALLAZA_FZPPLN", "CALLAZA_FDPPLN", "CALLAZA_FVPPL", "CALLAZA_FDPPL", "CALLAZA_FVPOKL",
            "CALLAZA_FDPOKL", "CALLAZA_FDZAP", "CALLAZA_FDGET", "CALLAZA_FDPREC", "CALLAZA_FDCENS", "CALLAZA_FDFAKT",
            "CALLAZA_FVFAKT", "CALLAZA_FDCIS", "CALLAZA_FZCIS", "CALLAZA_FDNAS", "CALLAZA_FINDR", "CALLAZA_FTLAC",
            "CALLAZA_FD996", "CALLAZA_FDBGND", "CALLAZA_FZCB", "CALLAZA_FZPOB", "CALLAZA_FDSRTT", "CALLAZA_FZOBU",
            "CALLAZA_FZOP" };

        private readonly BankaFixture callaza_i_fixture;

        public BankaStartTests(BankaFixture fixture)
        {
            callaza_i_fixture = fixture;
        }

        [Fact]
        public void BankaStartsAsASegmentAndRegistersItsEvents()
        {
            CALLAZA.BANKA.CALLAZA_AddOn banka = callaza_i_fixture.Banka;
            Assert.Contains("Add-on BANKA started", callaza_i_fixture.StartOutput);
            // the segment's info came from its resource, its database objects are up to date
            Assert.Equal("1.0.0", banka.CALLAZA_p_AddOnVersion);
            Assert.True(banka.CALLAZA_p_AddOnAllOK, "BANKA's database objects are not up to date");
            Assert.True(banka.CALLAZA_p_AddOnActive, "BANKA is not active");
            // the constructor ran to its end: company info (the last step), then the menu and the
            // hook on the client's forms
            Assert.NotEqual("", banka.CALLAZA_p_AccountSegmentsSeparator);
            Assert.IsType<CALLAZA.BANKA.CALLAZA_SAPMENU>(banka.CALLAZA_p_Menu);

            // the client's menu event reaches BANKA's menu handler by its UID (there is no menu file)
            callaza_i_fixture.App.ActivateMenuItem("CALLAZA_KB_NastaveniaS");
            Assert.Equal("CALLAZA_FDNAS", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
            callaza_i_fixture.App.Forms.ActiveForm.Close();
            callaza_i_fixture.TakeOutput();
        }

        [Fact]
        public void WithoutALicenceBankaRunsInDemoMode()
        {
            Assert.False(callaza_i_fixture.Banka.CALLAZA_p_LicenceValid);
            Assert.True(CALLAZA.BANKA.CALLAZA_DEMO.CALLAZA_p_UseDemo);
        }

        [Fact]
        public void TheLoaderOpensEveryFormItNames()
        {
            CALLAZA.BANKA.CALLAZA_AddOn banka = callaza_i_fixture.Banka;
            StringBuilder failed = new StringBuilder();
            foreach (string name in callaza_s_asForms)
            {
                callaza_i_fixture.TakeOutput();
                try
                {
                    CALLAZA.Base.Form.CALLAZA_Form form = banka.CALLAZA_m_CreateForm(name, banka.CALLAZA_p_Menu);
                    Assert.Equal("CALLAZA.BANKA." + name, form.GetType().FullName);
                    Assert.Equal(name, form.CALLAZA_p_SboForm.TypeEx);
                    string output = callaza_i_fixture.TakeOutput();
                    if (output.Contains("[message]") || output.Contains("[status error]") || output.Contains("[error]"))
                    {
                        failed.AppendLine(name + ": " + output.Trim());
                    }
                    form.CALLAZA_p_SboForm.Close();
                }
                catch (Exception e)
                {
                    failed.AppendLine(name + ": " + e.Message);
                }
            }
            Assert.True(failed.Length == 0, failed.ToString());
        }
    }
}
