using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // Faults found by use in the reports: each job run behind the demo check as the other
    // report tests reach it, on input of its own.
    public partial class ReportJobsTests
    {
        // VAT return (CZ, 2019 and 2025): a box given a whole number (no decimal point) is
        // written to the file for the tax office in whole crowns like any other.
        [Theory]
        [InlineData("dph2019cz_1", "CALLAZA_FDDPHCZ19")]
        [InlineData("dph2025cz_1", "CALLAZA_FDDPHCZ25")]
        public void CzVatReturnWritesAWholeNumberBox(string template, string formName)
        {
            CALLAZA.Base.Form.CALLAZA_Form form = OpenVatReturn(template, "CZ", formName, Row("CALLAZA_ECN", "Firma s.r.o.", "CALLAZA_EZOM", "01", "CALLAZA_EZOR", "2024",
                "CALLAZA_EDP", "20240215", "CALLAZA_ER1Z", "10000", "CALLAZA_ER1", "2100.00"), out _);
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, template + ".xml", "set active CALLAZA_ER3Z 301\nclick active CALLAZA_BXML\n", "</DPHDP3>"));
            XmlElement v1 = (XmlElement)xml.SelectSingleNode("/DPHDP3/Veta1");
            Assert.Equal(new[] { "10000", "2100", "301" }, new[] { v1.GetAttribute("obrat23"), v1.GetAttribute("dan23"), v1.GetAttribute("p_zb23") });
        }

        // Balance sheet of public bodies (SK, 2007 and 2009): the form's own saved file keeps
        // the rounding it was made with, so loading it again asks nothing.
        [Theory]
        [InlineData("suvahaROPO2007sk_1")]
        [InlineData("suvahaROPO2009sk_1")]
        public void PublicBodyBalanceSheetReloadsWithItsRounding(string template)
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDSUVRP7 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSUVRP7>("CALLAZA_FDSUVRP7", Parameters(template, true,
                Row("CALLAZA_EICO", "00151742", "CALLAZA_EOM1", "Obec Luky", "CALLAZA_E0011", "1999")));
            string saved = Save(form, template + ".xml", "click active CALLAZA_BUS\n");
            form.CALLAZA_p_Items["CALLAZA_E0011"].CALLAZA_p_Value = "5";
            callaza_i_fixture.TakeOutput();
            Load(form, template + ".xml", "CALLAZA_E0011", "1999");
            Assert.DoesNotContain("zaokrúhl", callaza_i_fixture.TakeOutput());
            Assert.Equal("1999", form.CALLAZA_p_Items["CALLAZA_E0011"].CALLAZA_p_Value);
            Assert.Contains("<CALLAZA_MAP><sboItem>CALLAZA_HZAO</sboItem><tmpValue>Y</tmpValue></CALLAZA_MAP>", saved);
        }

        // EU summary statement (SK, 2020): the year the user gives beside the label "20" reaches
        // the file for the tax office.
        [Fact]
        public void SummaryStatement2020WritesItsSecondYear()
        {
            Template("svdph2020sk_1", 4, "SK", "CALLAZA_FDSVDPH20");
            CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH parameters = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH>("CALLAZA_FDPSVDPH", null);
            Run("set active CALLAZA_CSAB svdph2020sk_1\nset active CALLAZA_COB M\nset active CALLAZA_CM 03\nset active CALLAZA_CR 2024\nclick active CALLAZA_BGZ\n");
            Give(parameters, "callaza_i_dtResultSVDPH", Row("CALLAZA_ECN", "Firma s.r.o.", "CALLAZA_EZOM", "03", "CALLAZA_EZOR", "2024"));
            Give(parameters, "callaza_i_dtResultSVDPH2", Rows(new[] { "Col1", "Col2", "Col3", "Col4", "Col5", "Col6" }, new[] { "AT", "U12345678", "700", "", "", "1" }));
            CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPH20 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPH20>("CALLAZA_FDSVDPH20", parameters);
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Save(form, "svdph2020sk_1.xml", "set active CALLAZA_ER 24\nclick active CALLAZA_BXML\n"));
            Assert.Equal("2024", xml.SelectSingleNode("/suhrnnyVykaz/hlavicka/rokVyhotovenia").InnerText);
        }

        // SK control statement 2023: its sections are the lines of its own template in the report
        // texts (not those of the 2021 template of the same return); without lines it has none to
        // compute and opens, with them it computes each by the procedure, which is not shipped.
        [Fact]
        public void ControlStatement2023ReadsTheSectionsOfItsTemplate()
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21 vatReturn = OpenVatReturn();
            Template("kvdph2021sk_1", 5, "SK", "CALLAZA_FDKVDPH21", "dph2021sk_1", "20210101");
            Template("kvdph2023sk_1", 5, "SK", "CALLAZA_FDKVDPH23", "dph2021sk_1", "20230701");
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VTXT\" WHERE \"U_CALLAZA_RPT\" IN ('kvdph2021sk_1', 'kvdph2023sk_1')");
            try
            {
                callaza_i_fixture.Exec("INSERT INTO \"@CALLAZA_VTXT\" (\"Code\", \"Name\", \"U_CALLAZA_RPT\", \"U_CALLAZA_ITM\") VALUES ('KV21A1', 'KV21A1', 'kvdph2021sk_1', 'A.1')");
                callaza_i_fixture.TakeOutput();
                Open<CALLAZA.LEGVYKAZY.CALLAZA_FDKVDPH23>("CALLAZA_FDKVDPH23", vatReturn);
                Assert.DoesNotContain("[message]", callaza_i_fixture.TakeOutput());
                Assert.Equal("CALLAZA_FDKVDPH23", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
                callaza_i_fixture.App.Forms.ActiveForm.Close();

                callaza_i_fixture.Exec("INSERT INTO \"@CALLAZA_VTXT\" (\"Code\", \"Name\", \"U_CALLAZA_RPT\", \"U_CALLAZA_ITM\") VALUES ('KV23B3', 'KV23B3', 'kvdph2023sk_1', 'B.3')");
                CALLAZA.LEGVYKAZY.CALLAZA_FDKVDPH23 form = Open<CALLAZA.LEGVYKAZY.CALLAZA_FDKVDPH23>("CALLAZA_FDKVDPH23", vatReturn);
                Assert.Matches(@"\[message\] CALLAZA_FDKVDPH23\.CALLAZA_m_LoadForm :: .*sp_CALLAZA_LV_DPH_KV.* does not exist", callaza_i_fixture.TakeOutput());
                DataTable sections = (DataTable)form.GetType().GetField("callaza_i_dtSekcie", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
                Assert.Equal(new[] { "B.3" }, sections.Rows.Cast<DataRow>().Select(r => r["Sekcia"].ToString()));
            }
            finally
            {
                callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VTXT\" WHERE \"Code\" IN ('KV21A1', 'KV23B3')");
            }
        }

        // EU summary statement (CZ, 2025) through the report generator of lists, 45 rows a page:
        // a list after the first that runs onto more pages than the first list has (46 or 91
        // goods moved to a call-off stock, one supply) still gives the print, its first page filled.
        [Theory]
        [InlineData(46)]
        [InlineData(91)]
        public void ListReportPrintsALaterListLongerThanTheFirst(int rows)
        {
            string[][] callOffStock = Enumerable.Range(1, rows).Select(i => new[] { "AT", "U" + (10000000 + i), "1", "", ((i - 1) % 45 + 1).ToString() }).ToArray();
            CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ25 form = StatementsOpenCz25(new[] { new[] { "SK", "2020123456", "15000.60", "0", "3", "1" } }, callOffStock);
            string outputDir = OutputDir("svdph2025cz_1");
            new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(Legv.CALLAZA_p_Bussiness).CALLAZA_m_GenerujVykazZMatrixu(CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.fdf, form, "svdph2025cz_1",
                Legv.CALLAZA_p_TemplatesDirectoryPath, Legv.CALLAZA_p_ReportsDirectoryPath, 45, "", false);
            string fdf = File.ReadAllText(Directory.GetFiles(outputDir, "svdph2025cz_1_*.fdf").Single());
            Assert.Contains("<< /T (A01I) /V (2020123456) >>", fdf);
            Assert.Contains("<< /T (B01I) /V (U10000001) >>", fdf);
            Assert.Contains("<< /T (B45I) /V (U10000045) >>", fdf);
        }

        // A report's XML written from its data set by a map (CALLAZA_m_GenerujXMLFromDataSet3, the
        // control statements' writer, and 5): a fixed value of a column that the map leaves out
        // reaches the file also after a column that the map fills from a matrix, in the same part
        // and in the next.
        [Theory]
        [InlineData(3)]
        [InlineData(5)]
        public void XmlFromDataSetWritesAFixedValueAfterAMatrixColumn(int writer)
        {
            DataSet data = new DataSet("Vykaz");
            data.Tables.Add("VetaR").Columns.Add("k_stat");
            data.Tables["VetaR"].Columns.Add("typ");
            data.Tables.Add("VetaZ").Columns.Add("pozn");
            XmlDocument xml = XmlFromDataSet(writer, data, Rows(new[] { "Tabulka", "Stlpec", "Hodnota" }, new[] { "VetaR", "typ", "R" }, new[] { "VetaZ", "pozn", "Z" }),
                "CALLAZA_MS21", "Col1", "VetaR", "k_stat");
            Assert.Equal("<VetaR><k_stat>SK</k_stat><typ>R</typ></VetaR><VetaZ><pozn>Z</pozn></VetaZ>", xml.DocumentElement.InnerXml);
        }

        // The same writers: a row whose column that takes no null (ico) the map leaves unfilled
        // is written without it.
        [Theory]
        [InlineData(3)]
        [InlineData(5)]
        public void XmlFromDataSetWritesARowWithARequiredColumnLeftEmpty(int writer)
        {
            DataSet data = new DataSet("Vykaz");
            data.Tables.Add("VetaP").Columns.Add("nazov");
            data.Tables["VetaP"].Columns.Add("ico").AllowDBNull = false;
            XmlDocument xml = XmlFromDataSet(writer, data, null, "CALLAZA_ECN", "", "VetaP", "nazov");
            Assert.Equal("<VetaP><nazov>Firma s.r.o.</nazov></VetaP>", xml.DocumentElement.InnerXml);
        }

        // Writes the data set by the writer given from the CZ summary statement's form (its item
        // CALLAZA_ECN and its matrix of supplies, one row: SK) through a map of the test's own
        // (form item, matrix column or "" for an item, part, attribute) to the file that the user
        // gives; the file.
        private XmlDocument XmlFromDataSet(int writer, DataSet data, DataTable constants, params string[] map)
        {
            CALLAZA.LEGVYKAZY.CALLAZA_FDSVDPHCZ25 form = StatementsOpenCz25(new[] { new[] { "SK", "2020123456", "15000.60", "0", "3", "1" } }, new string[0][]);
            File.WriteAllText(Path.Combine(callaza_i_sDir, "vykaz.map"), "<CALLAZA_TEMPLATE>" + string.Concat(Enumerable.Range(0, map.Length / 4).Select(i =>
                "<CALLAZA_MAP><sboItem>" + map[4 * i] + "</sboItem><tmpValue /><fdfExtraSign /><fdfRadioBtn /><fdfCheckBox /><fdfComboDesc /><fdfNum /><fdfNumNoDecimal /><fdfNumNoSign />"
                + "<sboColumn>" + map[4 * i + 1] + "</sboColumn><isSboMatrix>" + (map[4 * i + 1] == "" ? "" : "Y") + "</isSboMatrix><sboRow>0</sboRow>"
                + "<dsTable>" + map[4 * i + 2] + "</dsTable><dsAttr>" + map[4 * i + 3] + "</dsAttr></CALLAZA_MAP>")) + "</CALLAZA_TEMPLATE>");
            string dir = callaza_i_sDir + Path.DirectorySeparatorChar;
            AnswerFileDialog(Path.Combine(callaza_i_sDir, "vykaz.xml"));
            CALLAZA.LEGVYKAZY.CALLAZA_Vykazy vykazy = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(Legv.CALLAZA_p_Bussiness);
            if (writer == 3)
            {
                vykazy.CALLAZA_m_GenerujXMLFromDataSet3(form, "vykaz", dir, dir, data, constants, false, "", false, 0);
            }
            else
            {
                vykazy.CALLAZA_m_GenerujXMLFromDataSet5(form, "vykaz", dir, dir, data, constants, false, "", false, 0);
            }
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(callaza_i_sDir, "vykaz.xml"));
            return xml;
        }

        // Summary statement's parameter form: a mandatory item left empty is named by its label.
        [Fact]
        public void MandatoryItemIsNamedByItsLabel()
        {
            Template("svdph2020sk_1", 4, "SK", "CALLAZA_FDSVDPH20");
            Open<CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH>("CALLAZA_FDPSVDPH", null);
            string output = Run("set active CALLAZA_CSAB svdph2020sk_1\nset active CALLAZA_COB M\nset active CALLAZA_CM 01\nset active CALLAZA_CR 2024\nset active CALLAZA_CDV\nclick active CALLAZA_BGZ\n");
            Assert.Contains("Vyplňte povinnú položku Druh výkazu.", output);
            Assert.DoesNotContain("SVDPH_1", output);
        }
    }
}
