using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // The SK VAT return's other detail forms (FDDPH25 the current one, and the
    // older versions) and its lists of documents (on screen FZDDPH, printed through the report
    // renderer by CALLAZA_TlacDPHZoznamDokladov and CALLAZA_TlacDPHZoznamPrepocDokladov).
    public partial class ReportJobsTests
    {
        // The SK VAT return 2025 for January 2024, given the values of the procedure's result row
        // (its columns are the detail form's items) as its load step takes them.
        // (With the conversion of foreign currencies, the list of recomputed documents can be printed.)
        private CALLAZA.LEGVYKAZY.CALLAZA_FDDPH25 VatSkOpenReturn25(bool conversion = false)
        {
            CALLAZA.Base.Form.CALLAZA_Form form = OpenVatReturn("dph2025sk_1", "SK", "CALLAZA_FDDPH25", Row("CALLAZA_ECN", "Firma s.r.o.", "CALLAZA_EUL", "Hlavna", "CALLAZA_ECUL", "7", "CALLAZA_EPSC", "81101",
                "CALLAZA_EMES", "Bratislava", "CALLAZA_EZOM", "01", "CALLAZA_EZOR", "2024", "CALLAZA_EIC", "", "CALLAZA_ERC", "8001011234",
                "CALLAZA_EK01", "2000", "CALLAZA_EK02", "460", "CALLAZA_EK32", "1234.56", "CALLAZA_EK35", "-15.5"), out string output, conversion ? "click active CALLAZA_HPCM\n" : "");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_DPH_1.* does not exist", output);
            return (CALLAZA.LEGVYKAZY.CALLAZA_FDDPH25)form;
        }

        // VAT return (SK, 2025): the detail form given the procedure's values prints the return
        // through its template (FDF beside the copied PDF), prints the confirmation of the filing
        // (the rows to pay or to deduct, the street with its number, the birth number when the
        // company has no ID) and writes the XML for the tax office from the same map.
        [Fact]
        public void VatReturn25PrintsItsReturnAndConfirmationAndWritesItsXml()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDDPH25 form = VatSkOpenReturn25();
            Assert.Equal("dph2025sk_1", form.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
            string outputDir = OutputDir("dph2025sk_1");

            string output = Run("click active CALLAZA_BNH\n");
            Assert.Contains("[message] Vyberte, kto podáva priznanie.", output);
            string fdf = Print("dph2025sk_1", "click active CALLAZA_OPD\nclick active CALLAZA_ODPR\nclick active CALLAZA_BNH\n", "dph2025sk_1_2*.fdf");
            Assert.Contains("<< /T (R01) /V (2000) >>", fdf);
            Assert.Contains("<< /T (R02) /V (460) >>", fdf);
            Assert.Contains("<< /T (R32) /V (1234) >>", fdf);
            Assert.Contains("<< /T (R32d) /V (56) >>", fdf);
            Assert.Contains("<< /T (ODPR1) /V (x) >>", fdf);
            Assert.DoesNotMatch(@"\[[A-Z0-9]+\]", fdf);
            Assert.True(File.Exists(Directory.GetFiles(outputDir, "dph2025sk_1_2*.pdf").Single()));

            Run("click active CALLAZA_BNHP\n");
            string confirmation = File.ReadAllText(Directory.GetFiles(outputDir, "dph2025sk_1_Potvrdenie_*.fdf").Single());
            Assert.Contains("<< /T (EULC) /V (Hlavna 7) >>", confirmation);
            Assert.Contains("<< /T (EICO) /V (8001011234) >>", confirmation);
            Assert.Contains("<< /T (R32) /V (1234,56) >>", confirmation);
            Assert.Contains("<< /T (R33) /V () >>", confirmation);
            Assert.Contains("<< /T (R35) /V (-15,5) >>", confirmation);
            Assert.True(File.Exists(Directory.GetFiles(outputDir, "dph2025sk_1_Potvrdenie_*.pdf").Single()));

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "dph2025sk_1.xml", "set active CALLAZA_ED 31\nset active CALLAZA_EM 01\nset active CALLAZA_ER 2025\nclick active CALLAZA_BXML\n"));
            Assert.Equal("2000.00", xml.SelectSingleNode("/dokument/telo/r01").InnerText);
            Assert.Equal("-15.50", xml.SelectSingleNode("/dokument/telo/r35").InnerText);
            Assert.Equal("1", xml.SelectSingleNode("/dokument/hlavicka/druhPriznania/riadne").InnerText);
            Assert.Equal("31.01.2025", xml.SelectSingleNode("/dokument/hlavicka/datumVyhotovenia").InnerText);
        }

        // VAT return (SK, 2025), its lists of documents: a line's button opens the documents of
        // the line on screen (the lines of the template to choose from), the buttons of the
        // printed lists run the return's procedure for the documents; the procedure is not
        // shipped, so each stops there with its error. The list of recomputed documents is not
        // printed for the third kind of list.
        [Fact]
        public void VatReturn25ListsOfDocumentsStopAtTheProcedure()
        {
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VKOL\" WHERE \"Code\" IN ('VS2501', 'VS2502')");
            callaza_i_fixture.Exec("INSERT INTO \"@CALLAZA_VKOL\" (\"Code\", \"Name\", \"U_CALLAZA_SAB\", \"U_CALLAZA_STAT\", \"U_CALLAZA_DRUH\", \"U_CALLAZA_RIAD\") "
                + "VALUES ('VS2501', 'Základ dane 23 %', 'dph2025sk_1', 'SK', 'Z', '01'), ('VS2502', 'Daň 23 %', 'dph2025sk_1', 'SK', 'D', '02')");
            try
            {
                VatSkOpenReturn25(true);
                string output = Run("click active CALLAZA_BK01\n");
                SAPbouiCOM.Form list = callaza_i_fixture.App.Forms.ActiveForm;
                Assert.Equal("CALLAZA_FZDDPH", list.TypeEx);
                Assert.Matches(@"\[message\] CALLAZA_FZDDPH\.CALLAZA_m_AktualizujZoznam :: .*sp_CALLAZA_LV_DPH_1.* does not exist", output);
                SAPbouiCOM.ComboBox lines = (SAPbouiCOM.ComboBox)list.Items.Item("CALLAZA_CKOL").Specific;
                Assert.Equal("01", lines.Selected.Value);
                Assert.Equal("02 Daň 23 %", lines.ValidValues.Item("02").Description);
                list.Close();

                output = Run("click active CALLAZA_BZD\n");
                Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_DPH_1.* does not exist", output);
                output = Run("click active CALLAZA_BZPD\n");
                Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_DPH_1.* does not exist", output);
                output = Run("click active CALLAZA_OZDTV3\nclick active CALLAZA_BZPD\n");
                Assert.Contains("[message] Pri voľbe Druh zoznamu sa Zoznam prepočítaných dokladov netlačí.", output);
            }
            finally
            {
                callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VKOL\" WHERE \"Code\" IN ('VS2501', 'VS2502')");
            }
        }

        // VAT return (SK), the older versions: each template's parameter form stops at the
        // return's procedure (the old templates have their own, the later ones DPH_1), and the
        // template's detail form given the procedure's values prints the return through the
        // template (from 2009 each row split into whole and fraction), and its confirmation of the
        // filing (the rows to pay or to deduct).
        [Theory]
        [InlineData("CALLAZA_FDDPH", "dph2005sk_1", "dph2005sk_1", "", "<< /T (R01) /V (1500.50) >>", "")]
        [InlineData("CALLAZA_FDDPH7", "dph2007sk_1", "dph2007sk_1", "", "<< /T (R02) /V (-20.00) >>", "<< /T (R28) /V (100.25) >>")]
        [InlineData("CALLAZA_FDDPH9", "dph2009sk_2", "dph2009sk_1", "", "<< /T (R01d) /V (5) >>", "<< /T (R28) /V (100,25) >>")]
        [InlineData("CALLAZA_FDDPH10", "dph2010sk_1", "dph2010sk_1", "click active CALLAZA_OPD\n", "<< /T (R01) /V (1500) >>", "<< /T (R28) /V (100,25) >>")]
        [InlineData("CALLAZA_FDDPH11", "dph2011sk_1", "DPH_1", "click active CALLAZA_OPD\n", "<< /T (R02) /V (-20) >>", "<< /T (R28) /V (100,25) >>")]
        [InlineData("CALLAZA_FDDPH12", "dph2012sk_1", "DPH_1", "click active CALLAZA_OPD\nclick active CALLAZA_ODPR\n", "<< /T (ODPR1) /V (x) >>", "<< /T (R28) /V (100,25) >>")]
        [InlineData("CALLAZA_FDDPH18", "dph2018sk_1", "DPH_1", "click active CALLAZA_OPD\nclick active CALLAZA_ODPR\n", "<< /T (R01) /V (1500) >>", "<< /T (R28) /V (100,25) >>")]
        [InlineData("CALLAZA_FDDPH20", "dph2020sk_1", "DPH_1", "click active CALLAZA_OPD\nclick active CALLAZA_ODPD\n", "<< /T (ODPR3) /V (x) >>", "<< /T (R28) /V (100,25) >>")]
        public void OlderVatReturnsArePrintedThroughTheirTemplates(string formName, string template, string procedure, string choices, string field, string confirmationField)
        {
            CALLAZA.Base.Form.CALLAZA_Form form = OpenVatReturn(template, "SK", formName, Row("CALLAZA_ECN", "Firma s.r.o.", "CALLAZA_EZOM", "01", "CALLAZA_EZOR", "2024", "CALLAZA_EK01", "1500.5", "CALLAZA_EK02", "-20",
                "CALLAZA_EIC", "", "CALLAZA_ERC", "8001011234", "CALLAZA_EK28", "100.25"), out string output);
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_" + procedure + @"\(.* does not exist", output);
            Assert.Equal(template, form.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
            string outputDir = OutputDir(template);
            foreach (string old in Directory.GetFiles(outputDir, "dph20*_Potvrdenie_*"))
            {
                File.Delete(old);
            }

            string fdf = Print(template, choices + "click active CALLAZA_BNH\n", template + "_2*.fdf");
            Assert.Contains("<< /T (ECN) /V (Firma s.r.o.) >>", fdf);
            Assert.Contains(field, fdf);
            Assert.DoesNotMatch(@"\[[A-Z0-9]+\]", fdf);
            // the PDF the FDF fills: a copy beside it, or (2005 to 2010) the template's own
            string pdf = System.Text.RegularExpressions.Regex.Match(fdf, @"/F \((.*)\)").Groups[1].Value.Replace("\\\\", "\\");
            Assert.EndsWith(".pdf", pdf);
            Assert.True(File.Exists(pdf.Replace('\\', '/')), pdf);
            if (confirmationField == "")
            {
                return;
            }

            // the confirmation of the filing (from 2007): the birth number when the company has no ID
            Run("click active CALLAZA_BNHP\n");
            string confirmation = File.ReadAllText(Directory.GetFiles(outputDir, "dph20*_Potvrdenie_*.fdf").Single());
            Assert.Contains("<< /T (EICO) /V (8001011234) >>", confirmation);
            Assert.Contains(confirmationField, confirmation);
            Assert.DoesNotMatch(@"\[[A-Z0-9]+\]", confirmation);
        }

        // The day the return is made (from 2012 in the file for the tax office).
        private const string callaza_c_sVatSkDated = "set active CALLAZA_ED 15\nset active CALLAZA_EM 02\nset active CALLAZA_ER 2024\n";

        // VAT return (SK), the older versions' file for the tax office (from 2010): written from
        // the template's map where the user says; 2010 and 2011 also in the Windows code page
        // (the template's _ANSI variant), from 2012 with the kind of the return and the day it
        // was made.
        [Theory]
        [InlineData("CALLAZA_FDDPH10", "dph2010sk_1", "click active CALLAZA_OPD\nclick active CALLAZA_OANSI\n", "windows-1250")]
        [InlineData("CALLAZA_FDDPH11", "dph2011sk_1", "click active CALLAZA_OPD\nclick active CALLAZA_OUTF8\n", "utf-8")]
        [InlineData("CALLAZA_FDDPH12", "dph2012sk_1", "click active CALLAZA_OPD\nclick active CALLAZA_ODPO\n" + callaza_c_sVatSkDated, "utf-8")]
        [InlineData("CALLAZA_FDDPH18", "dph2018sk_1", "click active CALLAZA_OPD\nclick active CALLAZA_ODPO\n" + callaza_c_sVatSkDated, "utf-8")]
        [InlineData("CALLAZA_FDDPH20", "dph2020sk_1", "click active CALLAZA_OPD\nclick active CALLAZA_ODPO\n" + callaza_c_sVatSkDated, "utf-8")]
        public void OlderVatReturnsWriteTheirXml(string formName, string template, string choices, string encoding)
        {
            CALLAZA.Base.Form.CALLAZA_Form form = OpenVatReturn(template, "SK", formName, Row("CALLAZA_ECN", "Firma s.r.o.", "CALLAZA_EZOM", "01", "CALLAZA_EZOR", "2024", "CALLAZA_EK01", "1500.5", "CALLAZA_EK02", "-20"), out _);

            string text = Save(form, template + ".xml", choices + "click active CALLAZA_BXML\n");
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"" + encoding + "\"?>", text.TrimStart('\uFEFF'));
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(text.Substring(text.IndexOf("<dokument>")));
            Assert.Equal("1500.50", xml.SelectSingleNode("/dokument/telo/r01").InnerText);
            Assert.Equal("-20.00", xml.SelectSingleNode("/dokument/telo/r02").InnerText);
            Assert.Equal("", xml.SelectSingleNode("/dokument/telo/r03").InnerText);
            Assert.Equal("Firma s.r.o.", xml.SelectSingleNode("/dokument/hlavicka/obchodneMeno/riadok").InnerText);
            if (xml.SelectSingleNode("/dokument/hlavicka/druhPriznania") != null)
            {
                Assert.Equal("1", xml.SelectSingleNode("/dokument/hlavicka/druhPriznania/opravne").InnerText);
                Assert.Equal("15.02.2024", xml.SelectSingleNode("/dokument/hlavicka/datumVyhotovenia").InnerText);
            }
        }
    }
}
