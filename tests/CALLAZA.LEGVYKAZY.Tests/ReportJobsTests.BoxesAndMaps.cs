using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // Faults seen to give wrong results in the reports, and the template maps
    // completed for the forms' boxes, tax numbers, contacts and signatories.
    public partial class ReportJobsTests
    {
        // VAT return (PL, 2011 and 2014): a box changed by the user recomputes the boxes that
        // the template's formulas derive from it, each from its value before the change (the kept
        // old values), and the next change starts from the values the last one left.
        [Theory]
        [InlineData("dph2011pl_1", "CALLAZA_FDDPHPL")]
        [InlineData("dph2014pl_1", "CALLAZA_FDDPHPL14")]
        public void PlVatReturnRecomputesTheBoxesOfAChangedBox(string template, string formName)
        {
            CALLAZA.Base.Form.CALLAZA_Form form = OpenVatReturn(template, "PL", formName, Row("CALLAZA_ECN", "Firma sp. z o.o.", "CALLAZA_EZOS", "1", "CALLAZA_EZOR", "2024",
                "CALLAZA_EP19", "1000.00", "CALLAZA_EP20", "230.00", "CALLAZA_EP38", "230.00"), out _);
            // box 20 is the tax of box 19 (23 %); box 38, the total tax, takes the change of box 20
            Give(form, "callaza_i_dtValuesPtab", Formulas(
                "CALLAZA_EP19", "CALLAZA_EP20", "SELECT CAST(ItemIN AS DECIMAL(19,2)) * 0.23 AS \"OutValue\", '' AS \"Message\" FROM \"DUMMY\"",
                "CALLAZA_EP20", "CALLAZA_EP38", "SELECT CAST(ItemOUT AS DECIMAL(19,2)) - CAST(ItemINold AS DECIMAL(19,2)) + CAST(ItemIN AS DECIMAL(19,2)) AS \"OutValue\", '' AS \"Message\" FROM \"DUMMY\""));
            Give(form, "callaza_i_bValuesPtab", true);

            Run("set active CALLAZA_EP19 1100\n");
            Assert.Equal(253m, Box(form, "CALLAZA_EP20"));
            Assert.Equal(253m, Box(form, "CALLAZA_EP38"));
            Run("set active CALLAZA_EP19 1200\n");
            Assert.Equal(276m, Box(form, "CALLAZA_EP20"));
            Assert.Equal(276m, Box(form, "CALLAZA_EP38"));
        }

        private static decimal Box(CALLAZA.Base.Form.CALLAZA_Form form, string item)
        {
            return decimal.Parse(form.CALLAZA_p_Items[item].CALLAZA_p_Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        // VAT return (CZ, 2025) and its control statement: every box of the return (ER<row>Z
        // the base, ER<row> its tax) and the persons of the return (the one entitled to sign, the
        // one who filled it in) reach the file for the tax office and the print; the control
        // statement opened from the return writes the return's bases it is checked against.
        [Fact]
        public void CzVatReturn2025CarriesEveryBoxToItsFileItsPrintAndItsControlStatement()
        {
            CALLAZA.Base.Form.CALLAZA_Form form = OpenVatReturn("dph2025cz_1", "CZ", "CALLAZA_FDDPHCZ25", Row("CALLAZA_ECN", "Firma s.r.o.", "CALLAZA_EIC", "CZ12345678",
                "CALLAZA_EZOM", "01", "CALLAZA_EZOR", "2024", "CALLAZA_EDP", "20240215", "CALLAZA_EOSP", "Novak", "CALLAZA_EZSM", "Jana", "CALLAZA_ETEL", "222333444",
                "CALLAZA_ER1Z", "1000.00", "CALLAZA_ER1", "210.00", "CALLAZA_ER2Z", "240.00", "CALLAZA_ER2", "28.80", "CALLAZA_ER3Z", "100.00",
                "CALLAZA_ER25Z", "75.00", "CALLAZA_ER41Z", "300.00"), out _);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "dph2025cz_1.xml", "click active CALLAZA_BXML\n", "</DPHDP3>"));
            XmlElement v1 = (XmlElement)xml.SelectSingleNode("/DPHDP3/Veta1");
            Assert.Equal(new[] { "1000", "210", "240", "28", "100" }, new[] { v1.GetAttribute("obrat23"), v1.GetAttribute("dan23"), v1.GetAttribute("obrat5"), v1.GetAttribute("dan5"), v1.GetAttribute("p_zb23") });
            Assert.Equal("75", ((XmlElement)xml.SelectSingleNode("/DPHDP3/Veta2")).GetAttribute("pln_rez_pren"));
            Assert.Equal("300", ((XmlElement)xml.SelectSingleNode("/DPHDP3/Veta4")).GetAttribute("pln5"));
            XmlElement p = (XmlElement)xml.SelectSingleNode("/DPHDP3/VetaP");
            Assert.Equal(new[] { "CZ12345678", "Novak", "Jana", "222333444" }, new[] { p.GetAttribute("dic"), p.GetAttribute("opr_prijmeni"), p.GetAttribute("sest_jmeno"), p.GetAttribute("c_telef") });
            Assert.False(p.HasAttribute("zast_nazev"));
            MeetsSchema(xml, "dph2025cz_1");

            string fdf = Print("dph2025cz_1", "click active CALLAZA_BNH\n", "dph2025cz_1_*.fdf");
            Assert.Contains("<< /T (R2) /V (240) >>", fdf);
            Assert.Contains("<< /T (R2D) /V (28) >>", fdf);
            Assert.Contains("<< /T (R25) /V (75) >>", fdf);
            Assert.Contains("<< /T (EOSP) /V (Novak) >>", fdf);
            Assert.Contains("<< /T (EZOM) /V (01) >>", fdf);
            Assert.DoesNotMatch(@"\[[A-Z0-9]+\]", fdf);

            Template("khdph2025cz_1", 7, "CZ", "CALLAZA_FDKHDPHCZ25", "dph2025cz_1", "20250101");
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VTXT\" WHERE \"U_CALLAZA_RPT\" = 'khdph2025cz_1'");
            Run("click active CALLAZA_BOKH\n");
            Assert.Equal("CALLAZA_FDKHDPHCZ25", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
            CALLAZA.Base.Form.CALLAZA_Form statement = (CALLAZA.Base.Form.CALLAZA_Form)Legv.CALLAZA_p_FormsCollection[callaza_i_fixture.App.Forms.ActiveForm.UniqueID];
            xml.LoadXml(Save(statement, "khdph2025cz_1.xml", "click active CALLAZA_BXML\n", "</DPHKH1>"));
            XmlElement c = (XmlElement)xml.SelectSingleNode("/DPHKH1/VetaC");
            Assert.Equal(new[] { "1000.00", "240.00", "75.00", "100.00" }, new[] { c.GetAttribute("obrat23"), c.GetAttribute("obrat5"), c.GetAttribute("pln_rez_pren"), c.GetAttribute("celk_zd_a2") });
            Assert.Equal("Novak", ((XmlElement)xml.SelectSingleNode("/DPHKH1/VetaP")).GetAttribute("opr_prijmeni"));
            MeetsSchema(xml, "khdph2025cz_1");
        }

        // Profit and loss of non-profit units (SK, 2008): a box given 0 is saved as 0 with the
        // cover page the user filled in, and, loaded again, prints (the renderer reads every box
        // as a number).
        [Fact]
        public void NonProfitProfitAndLossKeepsAZeroBoxThroughSaveAndLoad()
        {
            DataTable result = Row("CALLAZA_EICO", "55667788", "CALLAZA_EDIC", "2020123456", "CALLAZA_EOM1", "Spolok", "CALLAZA_EULC1", "Nová 7",
                "CALLAZA_EPSC", "81101", "CALLAZA_EOBEC", "Bratislava", "CALLAZA_EPT", "", "CALLAZA_ETEL", "", "CALLAZA_EFAX", "",
                "CALLAZA_EMPO", "01", "CALLAZA_ERPO", "2024", "CALLAZA_EMPD", "12", "CALLAZA_ERPD", "2024",
                "CALLAZA_E0011", "1067.40", "CALLAZA_E0012", "0", "CALLAZA_E0021", "250.99");
            CALLAZA.LEGVYKAZY.CALLAZA_FDVZSNUJ8 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDVZSNUJ8>("CALLAZA_FDVZSNUJ8", Parameters("vykazZiStNUJ2008sk_1", true, result));
            string outputDir = OutputDir("vykazZiStNUJ2008sk_1");
            Run("set active CALLAZA_EM Jana Nova\n");

            string saved = Save(form, "vykazZiStNUJ2008sk_1.xml", "click active CALLAZA_BUS\n");
            Assert.Contains("<CALLAZA_MAP><sboItem>CALLAZA_E0012</sboItem><tmpValue>0</tmpValue></CALLAZA_MAP>", saved);
            Assert.Contains("<CALLAZA_MAP><sboItem>CALLAZA_EM</sboItem><tmpValue>Jana Nova</tmpValue></CALLAZA_MAP>", saved);
            form.CALLAZA_p_Items["CALLAZA_E0012"].CALLAZA_p_Value = "5";
            form.CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value = "";
            Load(form, "vykazZiStNUJ2008sk_1.xml", "CALLAZA_E0012", "0");
            Assert.Equal("0", form.CALLAZA_p_Items["CALLAZA_E0012"].CALLAZA_p_Value);
            Assert.Equal("Jana Nova", form.CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value);

            Assert.Contains("[message] PDF je uložené, ale nedá sa otvoriť", Run("click active CALLAZA_BPRNT\n"));
            string text = ReportExportTests.PdfText(Path.Combine(outputDir, "CALLAZA_vykazZiStNUJ2008sk_1000.pdf"));
            Assert.Matches(@"\nData Stlpce: 1 rows\n.*\n  1067 \| 0 \|  \|  \| 250 \|", text);
            Assert.Contains("| Jana Nova |", text);
        }

        // The CZ VAT return (2025) or OSS return (2021) given the procedure's results, its
        // template (item CALLAZA_ESAB) one of its own: its schema has the top part (its attribute
        // given, if any) and the parts given under it (each "part attribute ..."; a required
        // attribute ends in "!"), its map is the shipped template's with the map rows given
        // added. CzOwnTemplateDrop removes the files.
        private CALLAZA.Base.Form.CALLAZA_Form CzOwnTemplateOpen(string formName, string topAttribute, string[] parts, string mapRows = "")
        {
            bool oss = formName == "CALLAZA_FDOSSCZ21";
            string top = oss ? "DPHOSS" : "DPHDP3";
            string code = oss ? "oss2021cz_t" : "dph2025cz_t";
            string schema = "";
            foreach (string part in parts)
            {
                string[] words = part.Split(' ');
                schema += "<xs:element name=\"" + words[0] + "\" minOccurs=\"0\" maxOccurs=\"unbounded\"><xs:complexType>"
                    + string.Concat(words.Skip(1).Select(a => "<xs:attribute name=\"" + a.TrimEnd('!') + "\" type=\"xs:string\"" + (a.EndsWith("!") ? " use=\"required\"" : "") + " />")) + "</xs:complexType></xs:element>";
            }
            schema = "<xs:schema id=\"Pisemnost\" xmlns=\"\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:msdata=\"urn:schemas-microsoft-com:xml-msdata\">"
                + "<xs:element name=\"Pisemnost\" msdata:IsDataSet=\"true\"><xs:complexType><xs:choice minOccurs=\"0\" maxOccurs=\"unbounded\"><xs:element name=\"" + top + "\"><xs:complexType><xs:sequence>"
                + schema + "</xs:sequence>" + (topAttribute == "" ? "" : "<xs:attribute name=\"" + topAttribute + "\" type=\"xs:string\" />")
                + "</xs:complexType></xs:element></xs:choice></xs:complexType></xs:element></xs:schema>";
            File.WriteAllText(Path.Combine(Legv.CALLAZA_p_SchemaDirectoryPath, "CALLAZA_" + code + ".xsd"), schema);
            File.WriteAllText(Path.Combine(Legv.CALLAZA_p_TemplatesDirectoryPath, code + ".map"),
                File.ReadAllText(Path.Combine(Legv.CALLAZA_p_TemplatesDirectoryPath, (oss ? "oss2021cz_1" : "dph2025cz_1") + ".map")).Replace("</CALLAZA_TEMPLATE>", mapRows + "</CALLAZA_TEMPLATE>"));
            CALLAZA.Base.Form.CALLAZA_Form form = oss ? Open<CALLAZA.LEGVYKAZY.CALLAZA_FDOSSCZ21>(formName, OssGiveResults("oss2021cz_1", "CZ", formName)) : VatCzPlOpenReturn("dph2025cz_1", formName);
            form.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = code;
            return form;
        }

        private void CzOwnTemplateDrop()
        {
            foreach (string code in new[] { "oss2021cz_t", "dph2025cz_t" })
            {
                File.Delete(Path.Combine(Legv.CALLAZA_p_SchemaDirectoryPath, "CALLAZA_" + code + ".xsd"));
                File.Delete(Path.Combine(Legv.CALLAZA_p_TemplatesDirectoryPath, code + ".map"));
            }
        }

        // CZ VAT return (2025) and OSS return (2021) of a template whose top part has no
        // attribute of its own (no version), so it has no row when its first part (items, or
        // matrix rows) is added: the parts are written under one top element.
        [Theory]
        [InlineData("CALLAZA_FDDPHCZ25", "VetaD dokument rok", "Veta1 obrat23")]
        [InlineData("CALLAZA_FDOSSCZ21", "VetaD dokument rok", "VetaA stat zaklad")]
        [InlineData("CALLAZA_FDOSSCZ21", "VetaA stat zaklad", "VetaD dokument rok")]
        public void CzReturnWritesThePartsOfATopPartWithoutAttributes(string formName, string first, string second)
        {
            try
            {
                CALLAZA.Base.Form.CALLAZA_Form form = CzOwnTemplateOpen(formName, "", new[] { first, second });
                string top = formName == "CALLAZA_FDOSSCZ21" ? "DPHOSS" : "DPHDP3";
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(Save(form, "own.xml", "click active CALLAZA_BXML\n", "</" + top + ">"));
                Assert.Equal("2024", ((XmlElement)xml.SelectSingleNode("/" + top + "/VetaD")).GetAttribute("rok"));
                Assert.Equal(top == "DPHOSS" ? 2 : 1, xml.SelectNodes("/" + top + "/" + (top == "DPHOSS" ? "VetaA" : "Veta1")).Count);
            }
            finally
            {
                CzOwnTemplateDrop();
            }
        }

        // OSS return (CZ, 2021) of a template whose return part requires the total tax, which is
        // nil: the file is written without it, as with an optional one.
        [Fact]
        public void CzOssReturnWritesARequiredAttributeLeftEmpty()
        {
            try
            {
                CALLAZA.Base.Form.CALLAZA_Form form = CzOwnTemplateOpen("CALLAZA_FDOSSCZ21", "verzePis", new[] { "VetaD dokument dan_celk!", "VetaA stat zaklad" });
                form.CALLAZA_p_Items["CALLAZA_EDAN"].CALLAZA_p_Value = "0";
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(Save(form, "own.xml", "click active CALLAZA_BXML\n", "</DPHOSS>"));
                XmlElement d = (XmlElement)xml.SelectSingleNode("/DPHOSS/VetaD");
                Assert.Equal("OSS", d.GetAttribute("dokument"));
                Assert.False(d.HasAttribute("dan_celk"));
                Assert.Equal(2, xml.SelectNodes("/DPHOSS/VetaA").Count);
            }
            finally
            {
                CzOwnTemplateDrop();
            }
        }

        // OSS return (CZ, 2021) of a template whose supplies (rows of a matrix) come before the
        // return's part, or take the year from the form after their matrix columns: the return's
        // part keeps its fixed values and each supply is written once.
        [Theory]
        [InlineData("VetaA stat zaklad", "VetaD dokument k_uladis rok", "")]
        [InlineData("VetaD dokument k_uladis rok", "VetaA stat zaklad rok", "<CALLAZA_MAP><sboItem>CALLAZA_EZOR</sboItem><dsTable>VetaA</dsTable><dsAttr>rok</dsAttr></CALLAZA_MAP>")]
        public void CzOssReturnPartOfMatrixAndOtherColumnsKeepsItsValues(string first, string second, string mapRows)
        {
            try
            {
                CALLAZA.Base.Form.CALLAZA_Form form = CzOwnTemplateOpen("CALLAZA_FDOSSCZ21", "verzePis", new[] { first, second }, mapRows);
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(Save(form, "own.xml", "click active CALLAZA_BXML\n", "</DPHOSS>"));
                XmlElement d = (XmlElement)xml.SelectSingleNode("/DPHOSS/VetaD");
                Assert.Equal(new[] { "OSS", "DPH", "2024" }, new[] { d.GetAttribute("dokument"), d.GetAttribute("k_uladis"), d.GetAttribute("rok") });
                Assert.Equal(new[] { "DE", "AT" }, xml.SelectNodes("/DPHOSS/VetaA").Cast<XmlElement>().Select(a => a.GetAttribute("stat")));
            }
            finally
            {
                CzOwnTemplateDrop();
            }
        }
    }
}
