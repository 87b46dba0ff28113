using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // LEGVYKAZY's start as a segment of the main add-on, and its forms opened through its own loader.
    [Collection("LEGVYKAZY")]
    public class LegvStartTests
    {
        // Each name that CALLAZA_AddOn.CALLAZA_m_LoaderCallazaForms knows (but CALLAZA_SAPFORM, the
        // hook on the client's forms made at start-up), with the form that opens it in the code
        // ("": the menu handler, or for CALLAZA_FDHLP the business object; CALLAZA_FDDDPH has no
        // opener in the code; "form > item": the button of that form, whose handler hands the
        // new form its values). A parent form is opened the same way first.
        private static readonly string[][] callaza_s_aForms = {
            new[] { "CALLAZA_FDLVNAS", "" },
            new[] { "CALLAZA_FPASS", "CALLAZA_FDLVNAS" },
            new[] { "CALLAZA_FDNSDPH", "" },
            new[] { "CALLAZA_FDDDPH", "" },
            new[] { "CALLAZA_FDHLP", "" },
            new[] { "CALLAZA_FDPDPH", "" },
            new[] { "CALLAZA_FDDPH", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FDDPH7", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FDDPH9", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FDDPH10", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FDDPH11", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FDDPH12", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FDDPH18", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FDDPH20", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FDDPH21", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FDDPH25", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FDDPHCZ", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FDDPHCZ11", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FDDPHCZ13", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FDDPHCZ19", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FDDPHCZ25", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FDDPHPL", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FDDPHPL14", "CALLAZA_FDPDPH" },
            new[] { "CALLAZA_FZDDPH", "CALLAZA_FDDPH21" },
            new[] { "CALLAZA_FDKVDPH", "CALLAZA_FDDPH12" },
            new[] { "CALLAZA_FDKVDPH16", "CALLAZA_FDDPH12" },
            new[] { "CALLAZA_FDKVDPH17", "CALLAZA_FDDPH20" },
            new[] { "CALLAZA_FDKVDPH21", "CALLAZA_FDDPH21" },
            new[] { "CALLAZA_FDKVDPH23", "CALLAZA_FDDPH21" },
            new[] { "CALLAZA_FDKVDPH25", "CALLAZA_FDDPH25" },
            new[] { "CALLAZA_FDKHDPHCZ", "CALLAZA_FDDPHCZ13" },
            new[] { "CALLAZA_FDKHDPHCZ19", "CALLAZA_FDDPHCZ19" },
            new[] { "CALLAZA_FDKHDPHCZ25", "CALLAZA_FDDPHCZ25" },
            new[] { "CALLAZA_FDPSVDPH", "" },
            new[] { "CALLAZA_FDSVDPH", "CALLAZA_FDPSVDPH" },
            new[] { "CALLAZA_FDSVDPH9", "CALLAZA_FDPSVDPH" },
            new[] { "CALLAZA_FDSVDPH10", "CALLAZA_FDPSVDPH" },
            new[] { "CALLAZA_FDSVDPH20", "CALLAZA_FDPSVDPH" },
            new[] { "CALLAZA_FDSVDPHCZ", "CALLAZA_FDPSVDPH" },
            new[] { "CALLAZA_FDSVDPHCZ13", "CALLAZA_FDPSVDPH" },
            new[] { "CALLAZA_FDSVDPHCZ20", "CALLAZA_FDPSVDPH" },
            new[] { "CALLAZA_FDSVDPHCZ25", "CALLAZA_FDPSVDPH" },
            new[] { "CALLAZA_FZDSVDPH", "CALLAZA_FDSVDPH20" },
            new[] { "CALLAZA_FDPOSS", "" },
            new[] { "CALLAZA_FDOSSCZ21", "CALLAZA_FDPOSS" },
            new[] { "CALLAZA_FDOSSSK21", "CALLAZA_FDPOSS" },
            new[] { "CALLAZA_FZDOSS", "CALLAZA_FDOSSSK21" },
            new[] { "CALLAZA_FZOSSPU", "CALLAZA_FDOSSSK21" },
            new[] { "CALLAZA_FDPSUV", "" },
            new[] { "CALLAZA_FPASSR", "CALLAZA_FDPSUV" },
            new[] { "CALLAZA_FDSUV", "CALLAZA_FDPSUV" },
            new[] { "CALLAZA_FDSUV7", "CALLAZA_FDPSUV" },
            new[] { "CALLAZA_FDSUV9", "CALLAZA_FDPSUV" },
            new[] { "CALLAZA_FDSUV11", "CALLAZA_FDPSUV" },
            new[] { "CALLAZA_FDSUVNUJ", "CALLAZA_FDPSUV" },
            new[] { "CALLAZA_FDSUVNUJ8", "CALLAZA_FDPSUV" },
            new[] { "CALLAZA_FDSUVRP", "CALLAZA_FDPSUV" },
            new[] { "CALLAZA_FDSUVRP7", "CALLAZA_FDPSUV" },
            new[] { "CALLAZA_FDPVZS", "" },
            new[] { "CALLAZA_FDVZS", "CALLAZA_FDPVZS" },
            new[] { "CALLAZA_FDVZS7", "CALLAZA_FDPVZS" },
            new[] { "CALLAZA_FDVZS9", "CALLAZA_FDPVZS" },
            new[] { "CALLAZA_FDVZS11", "CALLAZA_FDPVZS" },
            new[] { "CALLAZA_FDVZSNUJ", "CALLAZA_FDPVZS" },
            new[] { "CALLAZA_FDVZSNUJ8", "CALLAZA_FDPVZS" },
            new[] { "CALLAZA_FDVZSNUJ84", "CALLAZA_FDPVZS" },
            new[] { "CALLAZA_FDVZSRP", "CALLAZA_FDPVZS" },
            new[] { "CALLAZA_FDVZSRP7", "CALLAZA_FDPVZS" },
            new[] { "CALLAZA_FDPUZPOD", "" },
            new[] { "CALLAZA_FDUZPOD14", "CALLAZA_FDPUZPOD" },
            new[] { "CALLAZA_FDUZMUJ14", "CALLAZA_FDPUZPOD" },
            new[] { "CALLAZA_FZPOB", "CALLAZA_FHK > CALLAZA_BPob" },
            new[] { "CALLAZA_FDPROZCZ", "" },
            new[] { "CALLAZA_FDROZCZ18", "CALLAZA_FDPROZCZ" },
            new[] { "CALLAZA_FDPVZSCZ", "" },
            new[] { "CALLAZA_FDVZSCZ18", "CALLAZA_FDPVZSCZ" },
            new[] { "CALLAZA_FDSUVE", "" },
            new[] { "CALLAZA_FDSUVE1", "CALLAZA_FDSUVE" },
            new[] { "CALLAZA_FVU2", "CALLAZA_FDSUVE" },
            new[] { "CALLAZA_FDVZSE", "" },
            new[] { "CALLAZA_FDVZSE1", "CALLAZA_FDVZSE" },
            new[] { "CALLAZA_FDPVPU", "" },
            new[] { "CALLAZA_FDVPU", "CALLAZA_FDPVPU" },
            new[] { "CALLAZA_FHK", "" },
            new[] { "CALLAZA_FVU", "CALLAZA_FHK" },
            new[] { "CALLAZA_FS", "" },
            new[] { "CALLAZA_FVBV", "" },
            new[] { "CALLAZA_FVKF", "" },
            new[] { "CALLAZA_FZKF", "CALLAZA_FVKF" },
            new[] { "CALLAZA_FVPD", "" },
            new[] { "CALLAZA_FVPNPSK", "" },
            new[] { "CALLAZA_FZPNPSK", "CALLAZA_FVPNPSK" },
            new[] { "CALLAZA_FVSK2007", "" },
            new[] { "CALLAZA_FSK2007", "CALLAZA_FVSK2007" },
            new[] { "CALLAZA_FVZ", "CALLAZA_FVSK2007" },
            new[] { "CALLAZA_FZOBU", "" },
        };

        // What a user fills in on a parameter form before its job opens a detail form: the period
        // (host actions on the active form).
        private static readonly string[][] callaza_s_aPrepare = {
            new[] { "CALLAZA_FDPDPH", "set active CALLAZA_COB M", "set active CALLAZA_CM 01", "set active CALLAZA_CR 2024" },
            new[] { "CALLAZA_FDPSVDPH", "set active CALLAZA_COB M", "set active CALLAZA_CM 01", "set active CALLAZA_CR 2024" },
            new[] { "CALLAZA_FDPOSS", "set active CALLAZA_COB Q", "set active CALLAZA_CS 1", "set active CALLAZA_CR 2024" },
            new[] { "CALLAZA_FDPVPU", "set active CALLAZA_CMES 01", "set active CALLAZA_CROK 2024" } };

        // The template a user picks on the parameter form (before the period) for the detail forms
        // whose load reads it, and for the returns whose control statement reads its own template
        // by the return's.
        private static readonly string[][] callaza_s_aTemplates = {
            new[] { "CALLAZA_FDDPH9", "dph2009sk_1" },
            new[] { "CALLAZA_FDDPH12", "dph2012sk_1" },
            new[] { "CALLAZA_FDDPH20", "dph2020sk_1" },
            new[] { "CALLAZA_FDDPH21", "dph2021sk_1" },
            new[] { "CALLAZA_FDDPH25", "dph2025sk_1" },
            new[] { "CALLAZA_FDDPHCZ13", "dph2013cz_1" },
            new[] { "CALLAZA_FDDPHCZ19", "dph2019cz_1" },
            new[] { "CALLAZA_FDDPHCZ25", "dph2025cz_1" },
            new[] { "CALLAZA_FDSUVRP7", "suvahaROPO2007sk_1" },
            new[] { "CALLAZA_FDVZSRP7", "vykazZiStROPO2007sk_1" } };

        // The control statements' templates (@CALLAZA_VSAB, kind 5 KV SK / 7 KH CZ): code, kind,
        // country, currency, the VAT return's template, valid from; each statement form takes the
        // one of its return's template valid in its time.
        private static readonly string[][] callaza_s_aStatementTemplates = {
            new[] { "kvdph2014sk_1", "5", "SK", "EUR", "dph2012sk_1", "20140101" },
            new[] { "kvdph2016sk_1", "5", "SK", "EUR", "dph2012sk_1", "20160401" },
            new[] { "kvdph2017sk_1", "5", "SK", "EUR", "dph2020sk_1", "20170101" },
            new[] { "kvdph2021sk_1", "5", "SK", "EUR", "dph2021sk_1", "20210101" },
            new[] { "kvdph2023sk_1", "5", "SK", "EUR", "dph2021sk_1", "20230701" },
            new[] { "kvdph2025sk_1", "5", "SK", "EUR", "dph2025sk_1", "20250101" },
            new[] { "khdph2016cz_1", "7", "CZ", "CZK", "dph2013cz_1", "20160101" },
            new[] { "khdph2019cz_1", "7", "CZ", "CZK", "dph2019cz_1", "20190101" },
            new[] { "khdph2025cz_1", "7", "CZ", "CZK", "dph2025cz_1", "20250101" } };

        // The error of a stored procedure of the segment, which is not shipped (the job stops there).
        private const string callaza_c_sStoredProcedureStop = @"sp_CALLAZA_\w+.* does not exist";

        private readonly LegvFixture callaza_i_fixture;

        public LegvStartTests(LegvFixture fixture)
        {
            callaza_i_fixture = fixture;
        }

        [Fact]
        public void LegvykazyStartsAsASegmentAndRegistersItsEvents()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_AddOn legv = callaza_i_fixture.Legv;
            Assert.Contains("Add-on LEGVYKAZY started", callaza_i_fixture.StartOutput);
            // the segment's info came from its resource, its database objects are up to date
            Assert.Equal("1.0.1", legv.CALLAZA_p_AddOnVersion);
            Assert.True(legv.CALLAZA_p_AddOnAllOK, "LEGVYKAZY's database objects are not up to date");
            Assert.True(legv.CALLAZA_p_AddOnActive, "LEGVYKAZY is not active");
            // the constructor ran to its end: company info, then the menu handler and the hook on
            // the client's forms
            Assert.NotEqual("", legv.CALLAZA_p_LocalCurrency);
            Assert.IsType<CALLAZA.LEGVYKAZY.CALLAZA_SAPMENU>(legv.CALLAZA_p_Menu);

            // the client's menu event reaches LEGVYKAZY's menu handler by its UID (there is no menu
            // file): the settings entry has no demo check
            callaza_i_fixture.App.ActivateMenuItem("CALLAZA_LV_NastaveniaS");
            Assert.Equal("CALLAZA_FDLVNAS", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
            callaza_i_fixture.CloseForms();
        }

        [Fact]
        public void WithoutALicenceTheReportMenusAreRefused()
        {
            Assert.False(callaza_i_fixture.Legv.CALLAZA_p_LicenceValid);
            Assert.True(CALLAZA.LEGVYKAZY.CALLAZA_DEMO.CALLAZA_p_UseDemo);
            callaza_i_fixture.TakeOutput();
            callaza_i_fixture.App.ActivateMenuItem("CALLAZA_LV_Suvaha");
            Assert.Contains("[message] Demo verzia: táto funkcia nie je bez licencie dostupná.", callaza_i_fixture.TakeOutput());
            Assert.False(IsOpen("CALLAZA_FDPSUV"), "the balance sheet opened without a licence");
            callaza_i_fixture.CloseForms();
        }

        [Fact]
        public void TheLoaderOpensEveryFormItNames()
        {
            List<Regex> texts = AddOnTexts();
            StringBuilder failed = new StringBuilder();
            // the templates picked on the parameter forms are not registered (rows other tests
            // left go): a registered template of a foreign currency needs its module, which the
            // demo lacks, and the parameter form would keep its old template
            foreach (string[] template in callaza_s_aTemplates)
            {
                callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VSAB\" WHERE \"Code\" = @p0", template[1]);
            }
            foreach (string[] template in callaza_s_aStatementTemplates)
            {
                callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VSAB\" WHERE \"Code\" = @p0", template[0]);
                callaza_i_fixture.Exec("INSERT INTO \"@CALLAZA_VSAB\" (\"Code\", \"Name\", \"U_CALLAZA_TLAC\", \"U_CALLAZA_STAT\", \"U_CALLAZA_MENA\", \"U_CALLAZA_SAB\", \"U_CALLAZA_OD\") VALUES (@p0, @p0, @p1, @p2, @p3, @p4, @p5)",
                    template[0], int.Parse(template[1]), template[2], template[3], template[4], template[5]);
            }
            try
            {
                foreach (string[] form in callaza_s_aForms)
                {
                    callaza_i_fixture.TakeOutput();
                    try
                    {
                        Open(form[0]);
                    }
                    catch (Exception e)
                    {
                        // the form's load stopped at a stored procedure, which is not shipped: the
                        // client shows this on its status bar
                        if (!Regex.IsMatch((e.InnerException ?? e).Message, callaza_c_sStoredProcedureStop))
                        {
                            failed.AppendLine(form[0] + ": " + (e.InnerException ?? e).Message);
                        }
                    }
                    // what the client printed, without the host's echo of the actions
                    string output = Regex.Replace(callaza_i_fixture.TakeOutput().Replace("\r", ""), @"(?m)^> .*\n", "");
                    // a form whose load reaches a stored procedure, which is not shipped, shows
                    // its error and closes itself (the job stops there)
                    if (!IsOpen(form[0]) && !Regex.IsMatch(output, Regex.Escape(form[0]) + @"\.CALLAZA_m_LoadForm :: (procedure |function )?" + callaza_c_sStoredProcedureStop))
                    {
                        failed.AppendLine(form[0] + ": not opened. " + output.Trim());
                    }
                    else
                    {
                        // each message box or status bar text, up to the next one: the add-on's own
                        // texts, or the error of a stored procedure, which is not shipped (the job
                        // stops there)
                        foreach (string shown in Regex.Split(output, @"\n(?=\[)"))
                        {
                            string message = Regex.Replace(shown.Trim(), @"^\[(message|status \w+|error|host error)\] ?", "");
                            message = Regex.Replace(message, @" \[[^\]]*\] -> \d$", "");
                            if (message != shown.Trim() && !texts.Exists(t => t.IsMatch(message)) && !Regex.IsMatch(message, callaza_c_sStoredProcedureStop))
                            {
                                failed.AppendLine(form[0] + ": " + shown.Trim());
                            }
                        }
                    }
                    callaza_i_fixture.CloseForms();
                }
            }
            finally
            {
                foreach (string[] template in callaza_s_aStatementTemplates)
                {
                    callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VSAB\" WHERE \"Code\" = @p0", template[0]);
                }
            }
            Assert.True(failed.Length == 0, failed.ToString());
        }

        // Opens a form through the add-on's own loader, with the parent that opens it in the code.
        private CALLAZA.Base.Form.CALLAZA_Form Open(string name)
        {
            CALLAZA.LEGVYKAZY.CALLAZA_AddOn legv = callaza_i_fixture.Legv;
            string[] how = Array.Find(callaza_s_aForms, f => f[0] == name)[1].Split(new[] { " > " }, StringSplitOptions.None);
            string parent = how[0];
            object parentObject = name == "CALLAZA_FDHLP" ? (object)legv.CALLAZA_p_Bussiness : legv.CALLAZA_p_Menu;
            if (how.Length == 2)
            {
                Open(parent).CALLAZA_p_SboForm.Items.Item(how[1]).Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                foreach (CALLAZA.Base.Form.CALLAZA_Form form in legv.CALLAZA_p_FormsCollection.Values)
                {
                    if (form.CALLAZA_p_FormName == name)
                    {
                        return form;
                    }
                }
                return null;
            }
            if (parent != "")
            {
                parentObject = Open(parent);
                string[] template = Array.Find(callaza_s_aTemplates, t => t[0] == name);
                if (template != null)
                {
                    SAPbouiCOM.Host.Run(callaza_i_fixture.App, new StringReader("set active CALLAZA_CSAB " + template[1]), SAPbouiCOM.Application.Out);
                }
                string[] prepare = Array.Find(callaza_s_aPrepare, p => p[0] == parent);
                if (prepare != null)
                {
                    SAPbouiCOM.Host.Run(callaza_i_fixture.App, new StringReader(string.Join("\n", prepare, 1, prepare.Length - 1)), SAPbouiCOM.Application.Out);
                }
            }
            return legv.CALLAZA_m_CreateForm(name, parentObject);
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

        // The add-ons' own texts (Messages/*.xml of the main add-on and LEGVYKAZY), %parN% standing
        // for any text.
        private static List<Regex> AddOnTexts()
        {
            List<Regex> texts = new List<Regex>();
            foreach (string part in new[] { "CALLAZA.QUAMEZO", "CALLAZA.LEGVYKAZY" })
            {
                foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, part, "Messages"), "*.xml"))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(file);
                    foreach (XmlElement message in doc.GetElementsByTagName("message"))
                    {
                        string pattern = Regex.Replace(Regex.Escape(message.InnerText.Trim()), "%par[0-9]%", "(?s).*");
                        texts.Add(new Regex("^" + pattern + "$", RegexOptions.Singleline));
                    }
                }
            }
            return texts;
        }

    }
}
