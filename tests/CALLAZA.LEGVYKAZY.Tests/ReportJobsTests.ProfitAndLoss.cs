using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // The SK profit and loss statement's other detail forms: each is made through the add-on's
    // loader with its parameter form as parent, given the template and the result row of the
    // statement's procedure (not shipped), and does its own work.
    public partial class ReportJobsTests
    {
        // Profit and loss (SK, 2011): without rounding the print asks first (No prints nothing);
        // the print fills the FDF beside a copy of the template's PDF, and the statement is
        // written for electronic filing in whole euros from the template's _E map.
        [Fact]
        public void ProfitAndLoss2011IsPrintedAndWrittenForFiling()
        {
            DataTable result = Row("CALLAZA_EICO", "11223344", "CALLAZA_EUL", "Krátka 3", "CALLAZA_E0011", "1200.75", "CALLAZA_E0014", "-40", "CALLAZA_E0032", "5");
            Open<CALLAZA.LEGVYKAZY.CALLAZA_FDVZS11>("CALLAZA_FDVZS11", Parameters("vykazZiSt2011sk_1", false, result));
            string outputDir = OutputDir("vykazZiSt2011sk_1");
            string output = Run("answer 2\nclick active CALLAZA_BPRNT\n");
            Assert.Contains("[message] Sumy nie sú zaokrúhlené na celé eurá. Tlačiť aj tak?", output);
            Assert.Empty(Directory.GetFiles(outputDir, "vykazZiSt2011sk_1_*"));
            callaza_i_fixture.CloseForms();

            CALLAZA.LEGVYKAZY.CALLAZA_FDVZS11 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDVZS11>("CALLAZA_FDVZS11", Parameters("vykazZiSt2011sk_1", true, result));
            Assert.Equal("vykazZiSt2011sk_1", form.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
            string fdf = Print("vykazZiSt2011sk_1", "click active CALLAZA_BPRNT\n", "vykazZiSt2011sk_1_*.fdf");
            Assert.Contains("<< /T (EICO) /V (11223344) >>", fdf);
            Assert.Contains("<< /T (R0011) /V (1200.75) >>", fdf);
            Assert.Contains("<< /T (R0014) /V (-40.00) >>", fdf);
            Assert.Contains("<< /T (R0012) /V () >>", fdf);
            string pdf = Directory.GetFiles(outputDir, "vykazZiSt2011sk_1_*.pdf").Single();
            Assert.Contains(Path.GetFileName(pdf) + ")", fdf.Substring(fdf.IndexOf("/F (")));

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "vykazZiSt2011sk_1_E.xml", "click active CALLAZA_BXML\n"));
            Assert.Equal("11223344", xml.SelectSingleNode("/dokument/hlavicka/ico").InnerText);
            Assert.Equal("Krátka 3", xml.SelectSingleNode("/dokument/hlavicka/sidlo").InnerText);
            Assert.Equal("1200", xml.SelectSingleNode("/dokument/telo/r001/s1").InnerText);
            Assert.Equal("-40", xml.SelectSingleNode("/dokument/telo/r001/s4").InnerText);
            Assert.Equal("5", xml.SelectSingleNode("/dokument/telo/r003/s2").InnerText);
            Assert.Equal("", xml.SelectSingleNode("/dokument/telo/r002/s1").InnerText);
        }
        // Profit and loss of non-profit units (SK, 2008): the detail form gives the printer the
        // first page it keeps, the rows' texts of its labels and the procedure's row; the printer
        // fills the data set of the template's schema (amounts in whole euros) and the report
        // renderer exports it to a PDF. A statement saved to XML and loaded again is what prints.
        [Fact]
        public void NonProfitProfitAndLossIsPrintedAsPdfAndLoadedAgain()
        {
            DataTable result = Row("CALLAZA_EICO", "55667788", "CALLAZA_EDIC", "2020123456", "CALLAZA_EOM1", "Spolok s.r.o.", "CALLAZA_EULC1", "Nová 7",
                "CALLAZA_EPSC", "81101", "CALLAZA_EOBEC", "Bratislava", "CALLAZA_EPT", "", "CALLAZA_ETEL", "02/123", "CALLAZA_EFAX", "",
                "CALLAZA_EMPO", "01", "CALLAZA_ERPO", "2024", "CALLAZA_EMPD", "12", "CALLAZA_ERPD", "2024",
                "CALLAZA_E0011", "1067.40", "CALLAZA_E0012", "-1067.40", "CALLAZA_E0021", "250.99");
            CALLAZA.LEGVYKAZY.CALLAZA_FDVZSNUJ8 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDVZSNUJ8>("CALLAZA_FDVZSNUJ8", Parameters("vykazZiStNUJ2008sk_1", true, result));
            Assert.Equal("1067.40", form.CALLAZA_p_Items["CALLAZA_E0011"].CALLAZA_p_Value);
            string outputDir = OutputDir("vykazZiStNUJ2008sk_1");

            string output = Run("set active CALLAZA_EM Jana Nová\nclick active CALLAZA_OSPV2\nclick active CALLAZA_BPRNT\n");
            Assert.Contains("[message] PDF je uložené, ale nedá sa otvoriť", output);
            string text = ReportExportTests.PdfText(Path.Combine(outputDir, "CALLAZA_vykazZiStNUJ2008sk_1000.pdf"));
            Assert.Contains("\nReport: CALLAZA_vykazZiStNUJ2008sk_1\n", text);
            // (the renderer's PDF shows letters without their accents; a row's text is listed
            // for the rows in the procedure's result)
            Assert.Matches(@"\nData VykazZiStNUJ: 1 rows\n.*\n  (?:[^|]*\| ){8}01 \| 2024 \| 12 \| 2024 \|  \| x \| 55667788 \| 2020123456 \| Spolok s\.r\.o\. \|  \| Nova 7 \| 81101 \| Bratislava \|  \| 02/123 \|  \| Jana Nova \|", text);
            Assert.Matches(@"\nData Popisy: 1 rows\n.*\n  Trzby z predaja tovaru \| 604 \| Naklady vynalozene na obstaranie predaneho tovaru \| 504 \|  \|  \|", text);
            Assert.Matches(@"\nData Stlpce: 1 rows\n.*\n  1067 \| -1067 \|  \|  \| 250 \|", text);

            // saved, changed in the file, loaded again: the loaded amounts are what prints
            string saved = Save(form, "vykazZiStNUJ2008sk_1.xml", "click active CALLAZA_BUS\n");
            Assert.Contains("<CALLAZA_MAP><sboItem>CALLAZA_E0011</sboItem><tmpValue>1067.40</tmpValue></CALLAZA_MAP>", saved);
            File.WriteAllText(Path.Combine(callaza_i_sDir, "vykazZiStNUJ2008sk_1.xml"), saved.Replace("<tmpValue>1067.40</tmpValue>", "<tmpValue>2000.00</tmpValue>"));
            Load(form, "vykazZiStNUJ2008sk_1.xml", "CALLAZA_E0011", "2000.00");
            Assert.Equal("2000.00", form.CALLAZA_p_Items["CALLAZA_E0011"].CALLAZA_p_Value);
            Run("click active CALLAZA_BPRNT\n");
            Assert.Matches(@"\nData Stlpce: 1 rows\n.*\n  2000 \| -1067 \|", ReportExportTests.PdfText(Path.Combine(outputDir, "CALLAZA_vykazZiStNUJ2008sk_1001.pdf")));
        }
        // Profit and loss of ROPO units (SK, 2009): the detail form shows the rows' accounts and
        // texts of the 2007 template's _p.xml; the printer fills the data set of the template's
        // schema with them, the first page and the procedure's row (the company's head from the
        // row in 2009) and the report renderer exports it with the rounding parameter, which the
        // form keeps in its own check box: the amounts print in whole euros.
        [Fact]
        public void RopoProfitAndLossIsPrintedAsPdf()
        {
            DataTable result = Row("CALLAZA_EICO", "99887766", "CALLAZA_EULC", "Hlavná 9", "CALLAZA_EPSC", "04001", "CALLAZA_EOBEC", "Košice",
                "CALLAZA_ETEL", "055/111", "CALLAZA_EFAX", "", "CALLAZA_EM", "info@obec.sk",
                "CALLAZA_E0011", "1067.40", "CALLAZA_E0012", "-20", "CALLAZA_E0021", "3");
            CALLAZA.LEGVYKAZY.CALLAZA_FDVZSRP7 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDVZSRP7>("CALLAZA_FDVZSRP7", Parameters("vykazZiStROPO2009sk_1", true, result));
            Assert.Equal("604", form.CALLAZA_p_Items["CALLAZA_EU001"].CALLAZA_p_Value);
            Assert.Equal("Predaný materiál", form.CALLAZA_p_Items["CALLAZA_EP002"].CALLAZA_p_Value);
            Assert.Equal("Sumy zaokrúhlené na celé eurá (účtovná závierka)", form.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value);
            string outputDir = OutputDir("vykazZiStROPO2009sk_1");

            string output = Run("click active CALLAZA_BPRNT\n");
            Assert.Contains("[message] PDF je uložené, ale nedá sa otvoriť", output);
            string text = ReportExportTests.PdfText(Path.Combine(outputDir, "CALLAZA_vykazZiStROPO2009sk_1000.pdf"));
            Assert.Contains("\nReport: CALLAZA_vykazZiStROPO2009sk_1\n", text);
            Assert.Contains("\nParameter @Zaokruhlenie = True\n", text);
            Assert.Matches(@"\nData VykazZiStROPO: 1 rows\n.*\n  (?:[^|]*\| ){3}x \|  \| 99887766 \| (?:[^|]*\| ){6}Hlavna 9 \| 04001 \| Kosice \| 055/111 \|  \| info@obec\.sk \|", text);
            Assert.Matches(@"\nData Popisy: 1 rows\n.*\n  604 \| Trzby z predaja tovaru \| 642 \| Predany material \| 501 \| Spotreba materialu \|", text);
            Assert.Matches(@"\nData Stlpce: 1 rows\n.*\n  1067 \| -20 \|  \|  \| 3 \|", text);
        }
        // The older statements of non-profit and ROPO units (NUJ 2006, NUJ with long-term
        // assets on summary accounts 2009, ROPO 2006), each with its own printer and schema: the
        // first page the form keeps (the year as its label's century and combo, the period from
        // the parameter form), the rows' texts of its labels and the row's amounts in whole euros,
        // with one edited on the form while the template's sums are not to be had, reach the
        // report, which the renderer exports to a PDF.
        [Theory]
        [InlineData("CALLAZA_FDVZSNUJ", "vykazZiStNUJ2006sk_1", "CALLAZA_VykazZiStNUJ2006sk_1", @"\nData VykazZiStNUJ: 1 rows\n.*\n  (?:[^|]*\| ){2}20 \| 01 \| 2026 \| 12 \| 2026 \| (?:[^|]*\| ){3}44556677 \| Mesto \| ")]
        [InlineData("CALLAZA_FDVZSNUJ84", "vykazZiStNUJ2009sk_4", "CALLAZA_vykazZiStNUJ2009sk_4", @"\nData VykazZiStNUJ: 1 rows\n.*\n  (?:[^|]*\| ){4}01 \| 2026 \| 12 \| 2026 \| 02 \| 2025 \| 03 \| 2025 \| (?:[^|]*\| ){1}44556677 \| 2021111111 \| .* \| kontakt@mesto\.sk \| ")]
        [InlineData("CALLAZA_FDVZSRP", "vykazZiStROPO2006sk_1", "CALLAZA_VykazZiStROPO2006sk_1", @"\nData VykazZiStROPO: 1 rows\n.*\n  (?:[^|]*\| ){2}20 \| 44556677 \| 12 \| 2026 \| Kosice I \| Kosice \| Mesto \| ")]
        public void OlderNonProfitAndRopoStatementsArePrintedAsPdf(string formName, string template, string report, string firstPage)
        {
            DataTable result = Row("CALLAZA_EICO", "44556677", "CALLAZA_EOM1", "Mesto", "CALLAZA_EDIC", "2021111111", "CALLAZA_EULC1", "Námestie 1", "CALLAZA_EULC", "Námestie 1",
                "CALLAZA_EPSC", "04001", "CALLAZA_EOBEC", "Košice", "CALLAZA_EPT", "", "CALLAZA_ETEL", "", "CALLAZA_EFAX", "", "CALLAZA_EOKR", "Košice I", "CALLAZA_EOBC", "Košice",
                "CALLAZA_EMPO", "02", "CALLAZA_ERPO", "2025", "CALLAZA_EMPD", "03", "CALLAZA_ERPD", "2025", "CALLAZA_EM", "kontakt@mesto.sk",
                "CALLAZA_E0011", "1067.40", "CALLAZA_E0012", "-20", "CALLAZA_E0021", "3.99");
            Open<CALLAZA.Base.Form.CALLAZA_Form>(formName, Parameters(template, true, result));
            string outputDir = OutputDir(template);

            string output = Run("set active CALLAZA_E0012 -25\nclick active CALLAZA_BPRNT\n");
            Assert.Contains("[message] PDF je uložené, ale nedá sa otvoriť", output);
            string text = ReportExportTests.PdfText(Directory.GetFiles(outputDir, report + "0*.pdf").Single());
            Assert.Contains("\nReport: " + report + "\n", text);
            Assert.Matches(firstPage, text);
            Assert.Matches(@"\nData Popisy: 1 rows\n.*\n  Trzby z predaja tovaru \| 604 \| Naklady vynalozene na obstaranie predaneho tovaru \| 504 \|", text);
            Assert.Matches(@"\nData Stlpce: 1 rows\n.*\n  1067 \| -25 \|  \|  \| 3 \|", text);
        }
        // Profit and loss (SK, 2003 and 2007): the same print as 2009 on their own forms and
        // templates (the FDF points at the template's PDF).
        [Theory]
        [InlineData("CALLAZA_FDVZS", "vykazZiSt2003sk_1")]
        [InlineData("CALLAZA_FDVZS7", "vykazZiSt2007sk_1")]
        public void OlderProfitAndLossIsPrinted(string formName, string template)
        {
            Open<CALLAZA.Base.Form.CALLAZA_Form>(formName, Parameters(template, true, Row("CALLAZA_EICO", "12121212", "CALLAZA_E0011", "700", "CALLAZA_E0033", "-1.5")));
            string fdf = Print(template, "click active CALLAZA_BPRNT\n", template + "_*.fdf");
            Assert.Contains("<< /T (EICO) /V (12121212) >>", fdf);
            Assert.Contains("<< /T (R0011) /V (700.00) >>", fdf);
            Assert.Contains("<< /T (R0033) /V (-1.50) >>", fdf);
            Assert.Contains("Templates/" + template + ".pdf)", fdf.Replace("\\\\", "/"));
        }

        // Profit and loss (SK, 2011): the statement kept for the Po statement (button
        // CALLAZA_BUPO, its _VV template) is loaded into the form when the parameter form says
        // the Po statement's data come from that file.
        [Fact]
        public void ProfitAndLossKeptForThePoStatementIsLoadedWhenTheFormOpens()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDVZS11 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDVZS11>("CALLAZA_FDVZS11", Parameters("vykazZiSt2011sk_1", true, Row("CALLAZA_EICO", "31313131", "CALLAZA_E0011", "480.5", "CALLAZA_E0024", "-2")));
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "vykazZiSt2011sk_1_VV.xml", "click active CALLAZA_BUPO\n"));
            Assert.Equal("vykazZiSt2011sk_1_VV", xml.SelectSingleNode("/CALLAZA_VZS/CALLAZA_V_VZS/template").InnerText);
            callaza_i_fixture.CloseForms();

            CALLAZA.Base.Form.CALLAZA_Form parameters = Parameters("vykazZiSt2011sk_1", true, Row("CALLAZA_EICO", "99999999", "CALLAZA_E0011", "1", "CALLAZA_E0024", "1"));
            Give(parameters, "callaza_i_sUdajePO", "3");
            Give(parameters, "callaza_i_sFile", Path.Combine(callaza_i_sDir, "vykazZiSt2011sk_1_VV.xml"));
            form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDVZS11>("CALLAZA_FDVZS11", parameters);
            Assert.Equal("31313131", form.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value);
            Assert.Equal("480.50", form.CALLAZA_p_Items["CALLAZA_E0011"].CALLAZA_p_Value);
            Assert.Equal("-2.00", form.CALLAZA_p_Items["CALLAZA_E0024"].CALLAZA_p_Value);
        }
        // A statement saved from one template (NUJ 2008 with long-term assets on summary
        // accounts) is not loaded into the form of another (its 2009 version): the user is told
        // and the form keeps its values.
        [Fact]
        public void ProfitAndLossSavedFromAnotherTemplateIsNotLoaded()
        {
            DataTable result = Row("CALLAZA_EDIC", "2021111111", "CALLAZA_E0011", "10", "CALLAZA_E0012", "20");
            CALLAZA.Base.Form.CALLAZA_Form form = Open<CALLAZA.Base.Form.CALLAZA_Form>("CALLAZA_FDVZSNUJ84", Parameters("vykazZiStNUJ2008sk_4", true, result));
            Assert.Contains("<template>vykazZiStNUJ2008sk_4</template>", Save(form, "vykazZiStNUJ2008sk_4.xml", "click active CALLAZA_BUS\n"));
            callaza_i_fixture.CloseForms();

            form = Open<CALLAZA.Base.Form.CALLAZA_Form>("CALLAZA_FDVZSNUJ84", Parameters("vykazZiStNUJ2009sk_4", true, Row("CALLAZA_EDIC", "2021111111", "CALLAZA_E0011", "5", "CALLAZA_E0012", "6")));
            AnswerFileDialog(Path.Combine(callaza_i_sDir, "vykazZiStNUJ2008sk_4.xml"));
            string output = Run("click active CALLAZA_BNS\n");
            output = WaitFor(output, "zo šablóny");
            WaitForThread(form);
            Assert.Contains("[message] Súbor nie je uložený zo šablóny vykazZiStNUJ2009sk_4!", output);
            Assert.Equal("5", form.CALLAZA_p_Items["CALLAZA_E0011"].CALLAZA_p_Value);
        }
        // Profit and loss: the parameter form finds the template's detail form in the template
        // registry, computes the statement by the template's procedure, which is not shipped (the
        // job shows its error there), and opens the detail form, here without values.
        [Fact]
        public void ProfitAndLossStopsAtItsStoredProcedure()
        {
            Template("vykazZiStNUJ2006sk_1", 3, "SK", "CALLAZA_FDVZSNUJ");
            Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS>("CALLAZA_FDPVZS", null);
            string output = Run("set active CALLAZA_CSAB vykazZiStNUJ2006sk_1\nclick active CALLAZA_BGZ\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_vykazZiStNUJ2006sk_1.* does not exist", output);
            Assert.Equal("CALLAZA_FDVZSNUJ", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
        }
        // Profit and loss (SK, 2011): a changed amount recomputes the rows the template's sums
        // build from it (the result of sp_..._vykazZiSt2003sk_1_Ptab, not shipped: without it
        // the edit shows the procedure's error), in the same column: row 003 = 001 - 002.
        [Fact]
        public void ProfitAndLossRowsAreRecomputedByTheTemplatesSums()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDVZS11 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDVZS11>("CALLAZA_FDVZS11", Parameters("vykazZiSt2011sk_1", true, Row("CALLAZA_E0011", "50", "CALLAZA_E0021", "30", "CALLAZA_E0031", "20", "CALLAZA_E0012", "8")));
            string output = Run("set active CALLAZA_E0012 9\n");
            Assert.Matches(@"\[message\] .*sp_CALLAZA_LV_vykazZiSt2003sk_1_Ptab.* does not exist", output);

            Give(form, "callaza_i_dtValuesPVZS", RowThreeSums("vykazZiSt2011sk_1"));
            Give(form, "callaza_i_bValuesPVZS", true);
            Run("set active CALLAZA_E0011 100\n");
            Assert.Equal(70m, decimal.Parse(form.CALLAZA_p_Items["CALLAZA_E0031"].CALLAZA_p_Value, System.Globalization.CultureInfo.InvariantCulture));
            Run("set active CALLAZA_E0021 100.5\n");
            Assert.Equal(-0.5m, decimal.Parse(form.CALLAZA_p_Items["CALLAZA_E0031"].CALLAZA_p_Value, System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal("", form.CALLAZA_p_Items["CALLAZA_E0032"].CALLAZA_p_Value);
        }

        // Profit and loss of non-profit units (SK, 2006): a changed amount recomputes its row's
        // company-currency column (1 + 2 -> 3) and the rows the template's sums build from it,
        // in the edited column and in the company-currency column: row 003 = 001 - 002.
        [Fact]
        public void NonProfitProfitAndLossRowsAreRecomputedByTheTemplatesSums()
        {
            CALLAZA.Base.Form.CALLAZA_Form form = Open<CALLAZA.Base.Form.CALLAZA_Form>("CALLAZA_FDVZSNUJ", Parameters("vykazZiStNUJ2006sk_1", true,
                Row("CALLAZA_E0011", "50", "CALLAZA_E0012", "5", "CALLAZA_E0021", "30", "CALLAZA_E0013", "", "CALLAZA_E0023", "30", "CALLAZA_E0031", "20", "CALLAZA_E0033", "")));
            Give(form, "callaza_i_dtValuesPVZS", RowThreeSums("vykazZiStNUJ2006sk_1"));
            Give(form, "callaza_i_bValuesPVZS", true);

            string output = Run("set active CALLAZA_E0011 100\n");
            Assert.DoesNotContain("CALLAZA_m_PrepocetHodnot", output);
            Assert.Equal(105m, decimal.Parse(form.CALLAZA_p_Items["CALLAZA_E0013"].CALLAZA_p_Value, System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal(70m, decimal.Parse(form.CALLAZA_p_Items["CALLAZA_E0031"].CALLAZA_p_Value, System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal(75m, decimal.Parse(form.CALLAZA_p_Items["CALLAZA_E0033"].CALLAZA_p_Value, System.Globalization.CultureInfo.InvariantCulture));
        }

        // The template's sums (the Ptab procedure's result): row 003 = 001 - 002.
        private static DataTable RowThreeSums(string template)
        {
            DataTable sums = new DataTable("Ptab");
            foreach (string column in new[] { "Sablona", "IDRiadku", "ItemOUT", "Operacia", "ItemIN" })
            {
                sums.Columns.Add(column);
            }
            sums.Rows.Add(template, "1", "CALLAZA_E003", "+", "CALLAZA_E001");
            sums.Rows.Add(template, "2", "CALLAZA_E003", "-", "CALLAZA_E002");
            return sums;
        }
    }
}
