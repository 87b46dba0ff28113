using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // The CZ and PL VAT returns' detail forms and the CZ control statement (KH).
    public partial class ReportJobsTests
    {
        // The CZ VAT return (by default 2025) for January 2024, given the values of the procedure's
        // result row.
        private CALLAZA.Base.Form.CALLAZA_Form VatCzPlOpenReturn(string template = "dph2025cz_1", string formName = "CALLAZA_FDDPHCZ25")
        {
            CALLAZA.Base.Form.CALLAZA_Form form = OpenVatReturn(template, "CZ", formName, Row("CALLAZA_ECN", "Firma s.r.o.", "CALLAZA_EUL", "Dlouhá", "CALLAZA_ECUL", "5", "CALLAZA_EPSC", "11000",
                "CALLAZA_EMES", "Praha", "CALLAZA_EIC", "CZ12345678", "CALLAZA_EFU", "451", "CALLAZA_EFUP", "2001", "CALLAZA_EZOM", "01", "CALLAZA_EZOR", "2024",
                "CALLAZA_EDP", "20240215", "CALLAZA_ER1Z", "1000.00", "CALLAZA_ER1", "210.00", "CALLAZA_ER40Z", "500.40"), out string output);
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_DPH_1.* does not exist", output);
            return form;
        }

        // VAT return (CZ, 2025): the detail form writes the file for the tax office from its
        // data set (the template's schema), which meets the schema; the control statement's
        // computation needs the licence module KHDPHCZ, which the demo lacks: it stops there.
        [Fact]
        public void CzVatReturn2025WritesItsXmlAndNeedsTheKhModule()
        {
            CALLAZA.Base.Form.CALLAZA_Form form = VatCzPlOpenReturn();
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "dph2025cz_1.xml", "click active CALLAZA_BXML\n", "</DPHDP3>"));
            Assert.Equal("DPH", ((XmlElement)xml.SelectSingleNode("/DPHDP3/VetaD")).GetAttribute("k_uladis"));
            Assert.Equal("15.02.2024", ((XmlElement)xml.SelectSingleNode("/DPHDP3/VetaD")).GetAttribute("d_poddp"));
            Assert.Equal("1000", ((XmlElement)xml.SelectSingleNode("/DPHDP3/Veta1")).GetAttribute("obrat23"));
            Assert.Equal("500", ((XmlElement)xml.SelectSingleNode("/DPHDP3/Veta4")).GetAttribute("pln23"));
            MeetsSchema(xml, "dph2025cz_1");

            // the print: the template's FDF filled from the map (whole crowns), beside its PDF
            string fdf = Print("dph2025cz_1", "click active CALLAZA_BNH\n", "dph2025cz_1_*.fdf");
            string outputDir = OutputDir();
            Assert.Contains("<< /T (R1) /V (1000) >>", fdf);
            Assert.Contains("<< /T (R2) /V () >>", fdf);
            Assert.Contains("<< /T (EDP) /V (15022024) >>", fdf);
            Assert.Contains("<< /T (ECN) /V (Firma s.r.o.) >>", fdf);
            string pdf = Directory.GetFiles(outputDir, "dph2025cz_1_*.pdf").Single();
            Assert.Contains("/F (" + Path.GetFileName(pdf) + ")", fdf);

            string output = Run("click active CALLAZA_BFKH\n");
            Assert.Contains("[message] Modul KHDPHCZ nie je povolený.", output);
            Assert.DoesNotContain("DPH_KH", output);
            Assert.Equal("CALLAZA_FDDPHCZ25", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
        }

        // CZ control statement (2025), opened from the return (its results, computed before):
        // with the sections of its template (lines of the report texts) each section's rows come
        // from the procedure DPH_KH, which is not shipped: the form stops at the first section with
        // the procedure's error and closes.
        [Fact]
        public void CzControlStatementStopsAtItsSectionProcedure()
        {
            VatCzPlOpenReturn();
            Template("khdph2025cz_1", 7, "CZ", "CALLAZA_FDKHDPHCZ25", "dph2025cz_1", "20250101");
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VTXT\" WHERE \"Code\" = 'VATCZPL1'");
            callaza_i_fixture.Exec("INSERT INTO \"@CALLAZA_VTXT\" (\"Code\", \"Name\", \"U_CALLAZA_RPT\", \"U_CALLAZA_ITM\") VALUES ('VATCZPL1', 'VATCZPL1', 'khdph2025cz_1', 'A.1')");
            try
            {
                string output = Run("click active CALLAZA_BOKH\n");
                Assert.Matches(@"\[message\] CALLAZA_FDKHDPHCZ25\.CALLAZA_m_LoadForm :: .*sp_CALLAZA_LV_DPH_KH.* does not exist", output);
                Assert.Equal("CALLAZA_FDDPHCZ25", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
            }
            finally
            {
                callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VTXT\" WHERE \"Code\" = 'VATCZPL1'");
            }
        }

        // CZ control statement (2016 from the return 2013, 2019, 2025) of a template without
        // sections: the form takes the return's header and writes the file for the tax office
        // from its data set (the KH template's schema).
        [Theory]
        [InlineData("dph2013cz_1", "CALLAZA_FDDPHCZ13", "khdph2016cz_1", "CALLAZA_FDKHDPHCZ", "20160101")]
        [InlineData("dph2019cz_1", "CALLAZA_FDDPHCZ19", "khdph2019cz_1", "CALLAZA_FDKHDPHCZ19", "20190101")]
        [InlineData("dph2025cz_1", "CALLAZA_FDDPHCZ25", "khdph2025cz_1", "CALLAZA_FDKHDPHCZ25", "20250101")]
        public void CzControlStatementWritesItsXml(string returnTemplate, string returnForm, string template, string formName, string validFrom)
        {
            VatCzPlOpenReturn(returnTemplate, returnForm);
            Template(template, 7, "CZ", formName, returnTemplate, validFrom);
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VTXT\" WHERE \"U_CALLAZA_RPT\" = @p0", template);
            string output = Run("click active CALLAZA_BOKH\n");
            Assert.DoesNotContain("[message]", output);
            Assert.Equal(formName, callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
            CALLAZA.Base.Form.CALLAZA_Form statement = (CALLAZA.Base.Form.CALLAZA_Form)Legv.CALLAZA_p_FormsCollection[callaza_i_fixture.App.Forms.ActiveForm.UniqueID];
            Assert.Equal(template, statement.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
            Assert.Equal("CZ12345678", statement.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(statement, template + ".xml", "click active CALLAZA_BXML\n", "</DPHKH1>"));
            XmlElement d = (XmlElement)xml.SelectSingleNode("/DPHKH1/VetaD");
            Assert.Equal(new[] { "KH1", "DPH", "2024", "01", "15.02.2024", "451" }, new[] { d.GetAttribute("dokument"), d.GetAttribute("k_uladis"), d.GetAttribute("rok"), d.GetAttribute("mesic"), d.GetAttribute("d_poddp"), d.GetAttribute("c_ufo_cil") });
            XmlElement p = (XmlElement)xml.SelectSingleNode("/DPHKH1/VetaP");
            Assert.Equal(new[] { "CZ12345678", "Firma s.r.o.", "Dlouhá", "5" }, new[] { p.GetAttribute("dic"), p.GetAttribute("zkrobchjm"), p.GetAttribute("ulice"), p.GetAttribute("c_pop") });
            MeetsSchema(xml, template);
        }

        // VAT return (CZ, 2010, 2011, 2013; each form has its own export code): the detail form
        // given the procedure's values writes the file for the tax office from its data set (the
        // template's schema), which meets the schema.
        [Theory]
        [InlineData("dph2010cz_1", "CALLAZA_FDDPHCZ", "DPHDP2")]
        [InlineData("dph2011cz_1", "CALLAZA_FDDPHCZ11", "DPHDP2")]
        [InlineData("dph2013cz_1", "CALLAZA_FDDPHCZ13", "DPHDP3")]
        public void OlderCzVatReturnsWriteTheirXml(string template, string formName, string document)
        {
            CALLAZA.Base.Form.CALLAZA_Form form = OpenVatReturn(template, "CZ", formName, Row("CALLAZA_ECN", "Firma s.r.o.", "CALLAZA_EUL", "Dlouhá 5", "CALLAZA_EZOM", "01", "CALLAZA_EZOR", "2024",
                "CALLAZA_ER1Z", "1000.00", "CALLAZA_ER1", "210.00", "CALLAZA_ER40", "500.40"), out _);
            Assert.Equal(formName, callaza_i_fixture.App.Forms.ActiveForm.TypeEx);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, template + ".xml", "click active CALLAZA_BXML\n", "</" + document + ">"));
            Assert.Equal(document, xml.DocumentElement.Name);
            Assert.Equal(new[] { "2024", "01", "DPH" }, new[] { "rok", "mesic", "k_uladis" }.Select(a => ((XmlElement)xml.SelectSingleNode("/" + document + "/VetaD")).GetAttribute(a)));
            Assert.Equal("Dlouhá 5", ((XmlElement)xml.SelectSingleNode("/" + document + "/VetaP")).GetAttribute("ulice"));
            Assert.Equal("210", ((XmlElement)xml.SelectSingleNode("/" + document + "/Veta1")).GetAttribute("dan23"));
            Assert.Equal("500", ((XmlElement)xml.SelectSingleNode("/" + document + "/Veta4")).GetAttribute("odp_tuz23_nes"));
            MeetsSchema(xml, template);
        }

        // VAT return (SK, CZ and PL, each version with box formulas): a box formula that gives no
        // row leaves its box as it is, and the other formulas of the changed box still recompute theirs.
        [Theory]
        [InlineData("dph2007sk_1", "SK", "CALLAZA_FDDPH7", "CALLAZA_EK01", "CALLAZA_EK02", "CALLAZA_EK03")]
        [InlineData("dph2009sk_2", "SK", "CALLAZA_FDDPH9", "CALLAZA_EK01", "CALLAZA_EK02", "CALLAZA_EK03")]
        [InlineData("dph2010sk_1", "SK", "CALLAZA_FDDPH10", "CALLAZA_EK01", "CALLAZA_EK02", "CALLAZA_EK03")]
        [InlineData("dph2011sk_1", "SK", "CALLAZA_FDDPH11", "CALLAZA_EK01", "CALLAZA_EK02", "CALLAZA_EK03")]
        [InlineData("dph2012sk_1", "SK", "CALLAZA_FDDPH12", "CALLAZA_EK01", "CALLAZA_EK02", "CALLAZA_EK03")]
        [InlineData("dph2018sk_1", "SK", "CALLAZA_FDDPH18", "CALLAZA_EK01", "CALLAZA_EK02", "CALLAZA_EK03")]
        [InlineData("dph2020sk_1", "SK", "CALLAZA_FDDPH20", "CALLAZA_EK01", "CALLAZA_EK02", "CALLAZA_EK03")]
        [InlineData("dph2021sk_1", "SK", "CALLAZA_FDDPH21", "CALLAZA_EK01", "CALLAZA_EK02", "CALLAZA_EK03")]
        [InlineData("dph2025sk_1", "SK", "CALLAZA_FDDPH25", "CALLAZA_EK01", "CALLAZA_EK02", "CALLAZA_EK03")]
        [InlineData("dph2010cz_1", "CZ", "CALLAZA_FDDPHCZ", "CALLAZA_ER1Z", "CALLAZA_ER1", "CALLAZA_ER40")]
        [InlineData("dph2011cz_1", "CZ", "CALLAZA_FDDPHCZ11", "CALLAZA_ER1Z", "CALLAZA_ER1", "CALLAZA_ER40")]
        [InlineData("dph2013cz_1", "CZ", "CALLAZA_FDDPHCZ13", "CALLAZA_ER1Z", "CALLAZA_ER1", "CALLAZA_ER40")]
        [InlineData("dph2019cz_1", "CZ", "CALLAZA_FDDPHCZ19", "CALLAZA_ER1Z", "CALLAZA_ER1", "CALLAZA_ER40")]
        [InlineData("dph2025cz_1", "CZ", "CALLAZA_FDDPHCZ25", "CALLAZA_ER1Z", "CALLAZA_ER1", "CALLAZA_ER40")]
        [InlineData("dph2011pl_1", "PL", "CALLAZA_FDDPHPL", "CALLAZA_EP19", "CALLAZA_EP20", "CALLAZA_EP38")]
        [InlineData("dph2014pl_1", "PL", "CALLAZA_FDDPHPL14", "CALLAZA_EP19", "CALLAZA_EP20", "CALLAZA_EP38")]
        public void VatReturnFormulaWithoutARowLeavesItsBox(string template, string country, string formName, string changed, string noRow, string computed)
        {
            CALLAZA.Base.Form.CALLAZA_Form form = OpenVatReturn(template, country, formName, Row("CALLAZA_ECN", "Firma s.r.o.", "CALLAZA_EZOM", "01", "CALLAZA_EZOR", "2024",
                changed, "1000.00", noRow, "210.00", computed, "50.00"), out _);
            // (the SK returns read the sign of each result, and 2025 a tenth further item)
            DataTable formulas = Formulas(
                changed, noRow, "SELECT 1 AS \"OutValue\", '' AS \"Message\", '' AS \"Znamienko\" FROM \"DUMMY\" WHERE 1 = 0",
                changed, computed, "SELECT CAST(ItemIN AS DECIMAL(19,2)) * 0.21 AS \"OutValue\", '' AS \"Message\", '' AS \"Znamienko\" FROM \"DUMMY\"");
            formulas.Columns.Add(new DataColumn("Subst10", typeof(string)) { DefaultValue = "" });
            Give(form, "callaza_i_dtValuesPtab", formulas);
            Give(form, "callaza_i_bValuesPtab", true);

            string output = Run("set active " + changed + " 2000\n");
            Assert.DoesNotContain("no row", output);
            Assert.Equal(210m, Box(form, noRow));
            Assert.Equal(420m, Box(form, computed));
        }

        // VAT return (PL, 2011 and 2014): the detail form given the procedure's values lists
        // the return's documents; the list comes from the template's procedure, which is not
        // shipped: it stops there with the procedure's error.
        [Theory]
        [InlineData("dph2011pl_1", "CALLAZA_FDDPHPL")]
        [InlineData("dph2014pl_1", "CALLAZA_FDDPHPL14")]
        public void PlVatReturnDocumentListStopsAtItsProcedure(string template, string formName)
        {
            CALLAZA.Base.Form.CALLAZA_Form form = OpenVatReturn(template, "PL", formName, Row("CALLAZA_ECN", "Firma sp. z o.o.", "CALLAZA_EZOS", "1", "CALLAZA_EZOR", "2024"), out _);
            Assert.Equal(template, form.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
            Assert.Equal("Firma sp. z o.o.", form.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value);
            string output = Run("click active CALLAZA_BZD\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_DPH(CM)?_1.* does not exist", output);
        }

        // VAT return (CZ, 2011, 2013 and 2019; each prints by its own code): the print fills the
        // template's FDF from the map (whole crowns, the day of filing as ddMMyyyy) beside its PDF.
        [Theory]
        [InlineData("dph2011cz_1", "CALLAZA_FDDPHCZ11")]
        [InlineData("dph2013cz_1", "CALLAZA_FDDPHCZ13")]
        [InlineData("dph2019cz_1", "CALLAZA_FDDPHCZ19")]
        public void OlderCzVatReturnsArePrinted(string template, string formName)
        {
            VatCzPlOpenReturn(template, formName);
            string fdf = Print(template, "click active CALLAZA_BNH\n", template + "_*.fdf");
            string outputDir = OutputDir();
            Assert.Contains("<< /T (R1D) /V (210) >>", fdf);
            Assert.Contains("<< /T (EDP) /V (15022024) >>", fdf);
            Assert.Contains("<< /T (EMES) /V (Praha) >>", fdf);
            // the FDF names the PDF it fills: a copy beside it (2013) or the template's own (2011)
            string pdf = System.Text.RegularExpressions.Regex.Match(fdf, @"/F \((.*)\)").Groups[1].Value.Replace("\\\\", "/");
            Assert.Contains(template, pdf);
            Assert.True(File.Exists(Path.Combine(outputDir, pdf)), pdf);
        }
    }
}
