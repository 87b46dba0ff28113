using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

namespace CALLAZA.BANKA.Tests
{
    // BANKA's start as a segment of the main add-on, and its forms opened through its own loader.
    [Collection("BANKA")]
    public class BankaStartTests
    {
        // Each name that CALLAZA_AddOn.CALLAZA_m_LoaderCallazaForms knows (but CALLAZA_SAPFORM, the
        // hook on the client's own forms made at start-up), and how the add-on opens it:
        // "menu UID" (the menu handler), "parent form > item" (a button of the parent form, after
        // "item=value" typed into the parent), or "parent form" / "" (the loader called with
        // that parent form, or with the menu).
        // Opened clean: no message but the add-on's own texts. The forms marked "data" read what
        // their parent's job prepares (a chosen payment method, batch, factoring document ...):
        // for them only the form itself is checked.
        private static readonly string[][] callaza_s_aForms = {
            new[] { "CALLAZA_FDNAS", "menu CALLAZA_KB_NastaveniaS" },
            new[] { "CALLAZA_FVPLN", "menu CALLAZA_KB_PlatNavrh" },
            new[] { "CALLAZA_FVPZP", "menu CALLAZA_KB_PriamaPlatba" },
            new[] { "CALLAZA_FVPPL", "menu CALLAZA_KB_PriprPlatby" },
            new[] { "CALLAZA_FVPPLN", "menu CALLAZA_KB_PrehlPlatNavrh" },
            new[] { "CALLAZA_FVPOKL", "menu CALLAZA_KB_Pokladna" },
            new[] { "CALLAZA_FDZAP", "menu CALLAZA_KB_Zapocty" },
            new[] { "CALLAZA_FDPREC", "menu CALLAZA_KB_PrecMan" },
            new[] { "CALLAZA_FDFAKT", "menu CALLAZA_KB_Faktor" },
            new[] { "CALLAZA_FZOBU", "menu CALLAZA_KB_OBUIban" },
            new[] { "CALLAZA_FTLAC", "menu CALLAZA_KB_BankVypis" },
            new[] { "CALLAZA_FZOP", "menu CALLAZA_KB_ZoznAktDodavatel" },
            new[] { "CALLAZA_FZCIS", "menu CALLAZA_KB_DefABO" },
            new[] { "CALLAZA_FZPP", "CALLAZA_FVPLN > CALLAZA_BPD" },
            new[] { "CALLAZA_FZCB", "CALLAZA_FVPLN > CALLAZA_BSkup" },
            new[] { "CALLAZA_FZPOB", "CALLAZA_FVPLN > CALLAZA_BPob" },
            new[] { "CALLAZA_FZPPLN", "CALLAZA_FVPPLN > CALLAZA_ESER=1 > 3" },
            new[] { "CALLAZA_FDPOKL", "CALLAZA_FVPOKL > CALLAZA_BADD" },
            new[] { "CALLAZA_FDCIS", "CALLAZA_FZCIS > 6" },
            new[] { "CALLAZA_FD996", "" },
            new[] { "CALLAZA_FDSRTT", "" },
            new[] { "CALLAZA_FDGET", "" },
            new[] { "CALLAZA_FDBGND", "" },
            new[] { "CALLAZA_FDSPPL", "" },
            new[] { "CALLAZA_FDPLN", "CALLAZA_FVPLN", "data" },
            new[] { "CALLAZA_FDPZP", "CALLAZA_FVPZP", "data" },
            new[] { "CALLAZA_FDPPL", "CALLAZA_FVPPL", "data" },
            new[] { "CALLAZA_FDPPLN", "CALLAZA_FZPP", "data" },
            new[] { "CALLAZA_FVFAKT", "CALLAZA_FDFAKT", "data" },
            new[] { "CALLAZA_FINDR", "CALLAZA_FDFAKT", "data" },
            new[] { "CALLAZA_FDCENS", "", "data" } };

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
            Assert.Equal("1.0.2", banka.CALLAZA_p_AddOnVersion);
            Assert.True(banka.CALLAZA_p_AddOnAllOK, "BANKA's database objects are not up to date:\n" + callaza_i_fixture.StartOutput);
            Assert.True(banka.CALLAZA_p_AddOnActive, "BANKA is not active");
            // the constructor ran to its end (company info is its last step), then made its menu
            Assert.NotEqual("", banka.CALLAZA_p_AccountSegmentsSeparator);
            Assert.IsType<CALLAZA.BANKA.CALLAZA_SAPMENU>(banka.CALLAZA_p_Menu);

            // the client's menu event reaches BANKA's menu handler by its UID (there is no menu file)
            callaza_i_fixture.App.ActivateMenuItem("CALLAZA_KB_PrehlPlatNavrh");
            Assert.Equal("CALLAZA_FVPPLN", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
            CloseForms();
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
            List<Regex> texts = AddOnTexts();
            StringBuilder failed = new StringBuilder();
            foreach (string[] form in callaza_s_aForms)
            {
                callaza_i_fixture.TakeOutput();
                string error = "";
                try
                {
                    Open(form[0], form[1]);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                string output = callaza_i_fixture.TakeOutput();
                if (!IsOpen(form[0]))
                {
                    failed.AppendLine(form[0] + ": not opened. " + error + " " + output.Trim());
                }
                else if (form.Length < 3)
                {
                    if (error != "")
                    {
                        failed.AppendLine(form[0] + ": " + error);
                    }
                    // each message box or status bar text, up to the next one
                    foreach (string shown in Regex.Split(output.Replace("\r", ""), @"\n(?=\[)"))
                    {
                        string message = Regex.Replace(shown.Trim(), @"^\[(message|status error|error)\] ?", "");
                        message = Regex.Replace(message, @" \[[^\]]*\] -> \d$", "");
                        if (message != shown.Trim() && !texts.Exists(t => t.IsMatch(message)))
                        {
                            failed.AppendLine(form[0] + ": " + shown.Trim());
                        }
                    }
                }
                CloseForms();
            }
            Assert.True(failed.Length == 0, failed.ToString());
        }

        // Opens a form the way the add-on does (see callaza_s_aForms).
        private void Open(string name, string how)
        {
            CALLAZA.BANKA.CALLAZA_AddOn banka = callaza_i_fixture.Banka;
            if (how.StartsWith("menu "))
            {
                Assert.True(banka.CALLAZA_p_AddOnActive, "BANKA is not active: its menu handler is not registered");
                callaza_i_fixture.App.ActivateMenuItem(how.Substring(5));
                return;
            }
            if (how == "")
            {
                banka.CALLAZA_m_CreateForm(name, banka.CALLAZA_p_Menu);
                return;
            }
            string[] parts = how.Split(new[] { " > " }, StringSplitOptions.None);
            Open(parts[0], Opener(parts[0]));
            CALLAZA.Base.Form.CALLAZA_Form parent = banka.CALLAZA_p_CurrentForm;
            Assert.Equal(parts[0], parent.CALLAZA_p_SboForm.TypeEx);
            if (parts.Length == 1)
            {
                banka.CALLAZA_m_CreateForm(name, parent);
                return;
            }
            for (int i = 1; i < parts.Length; i++)
            {
                string[] value = parts[i].Split('=');
                if (value.Length == 2)
                {
                    parent.CALLAZA_p_Items[value[0]].CALLAZA_p_ValueConverted = value[1];
                }
                else
                {
                    parent.CALLAZA_p_SboForm.Items.Item(parts[i]).Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                }
            }
        }

        private static string Opener(string name)
        {
            foreach (string[] form in callaza_s_aForms)
            {
                if (form[0] == name)
                {
                    return form[1];
                }
            }
            return "";
        }

        private bool IsOpen(string name)
        {
            foreach (SAPbouiCOM.Form form in callaza_i_fixture.App.Forms)
            {
                if (form.TypeEx == name)
                {
                    return true;
                }
            }
            return false;
        }

        private void CloseForms()
        {
            List<SAPbouiCOM.Form> forms = new List<SAPbouiCOM.Form>();
            foreach (SAPbouiCOM.Form form in callaza_i_fixture.App.Forms)
            {
                forms.Add(form);
            }
            forms.Reverse();
            foreach (SAPbouiCOM.Form form in forms)
            {
                form.Close();
            }
            callaza_i_fixture.TakeOutput();
        }

        // The add-on's own texts (Messages/*.xml), %parN% standing for any text; the code may
        // append details after a text.
        private static List<Regex> AddOnTexts()
        {
            List<Regex> texts = new List<Regex>();
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CALLAZA.BANKA", "Messages"), "*.xml"))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                foreach (XmlElement message in doc.GetElementsByTagName("message"))
                {
                    string pattern = Regex.Escape(message.InnerText.Trim()).Replace("%par1%", ".*").Replace("%par2%", "(?s).*");
                    texts.Add(new Regex("^" + Regex.Replace(pattern, "%par[0-9]%", ".*"), RegexOptions.Singleline));
                }
            }
            return texts;
        }
    }
}
