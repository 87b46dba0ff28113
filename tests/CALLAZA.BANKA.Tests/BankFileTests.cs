using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace CALLAZA.BANKA.Tests
{
    // Bank files: CALLAZA_Bussiness.CALLAZA_m_CreateFileToBank, the business
    // object's own code that the payment jobs call, on a batch of two payment order lines that the
    // test puts in the database, for a payment method whose output directory is a folder of the test.
    // Every writer reads its batch rows (and its per-format totals), then asks the stored procedure
    // sp_<ns><code>_GetNextFile for the file's number. The procedures come from the encrypted SP
    // resource and are not written, so each format stops there with the database's error, writes no
    // file and leaves the batch unsaved; these tests check the run up to that call.
    [Collection("BANKA")]
    public class BankFileTests : IDisposable
    {
        private const string callaza_c_sMethod = "BFTEST";
        private const string callaza_c_sMethodNoDir = "BFNODIR";
        private const int callaza_c_iSeries = 990001;

        private readonly BankaFixture callaza_i_fixture;
        private readonly string callaza_i_sDir;

        public BankFileTests(BankaFixture fixture)
        {
            callaza_i_fixture = fixture;
            callaza_i_sDir = Path.Combine(Path.GetTempPath(), "callaza-bankfiles-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(callaza_i_sDir);
            Cleanup();
            Sql("INSERT INTO \"OPYM\" (\"PayMethCod\", \"Descript\", \"Type\", \"U_WELRILIO_BOut\", \"U_WELRILIO_BExt\", \"U_WELRILIO_BPref\") VALUES (@p0, @p1, 'O', @p2, 'txt', 'BF')",
                callaza_c_sMethod, "Bank files test", callaza_i_sDir);
            Sql("INSERT INTO \"OPYM\" (\"PayMethCod\", \"Descript\", \"Type\") VALUES (@p0, @p1, 'O')", callaza_c_sMethodNoDir, "No output directory");
            Line("BFT1", "BF001", "Alfa s.r.o.", "SK3112000000198742637541", "0000000101", 120.50m);
            Line("BFT2", "BF002", "Beta a.s.", "SK6807200002891987426353", "0000000102", 79.50m);
            callaza_i_fixture.TakeOutput();
        }

        private CALLAZA.BANKA.CALLAZA_Bussiness Bussiness { get { return callaza_i_fixture.Banka.CALLAZA_p_Bussiness; } }

        // Every output structure the dispatcher knows, each with one of the two ways of paying
        // (one payment a line, or the lines of a payee grouped).
        [Theory]
        [InlineData("K01O", false)] [InlineData("G01O", true)] [InlineData("G02O", false)] [InlineData("G03O", true)]
        [InlineData("G04O", false)] [InlineData("V01O", true)] [InlineData("V02O", false)] [InlineData("M01O", true)]
        [InlineData("M02O", false)] [InlineData("M03O", true)] [InlineData("M04O", false)] [InlineData("M05O", true)]
        [InlineData("A01O", false)] [InlineData("A02O", true)] [InlineData("C01O", false)] [InlineData("C02O", true)]
        [InlineData("D01O", false)] [InlineData("D02O", true)] [InlineData("C03O", false)] [InlineData("S01O", true)]
        [InlineData("S02O", false)] [InlineData("S03O", true)] [InlineData("S04O", false)] [InlineData("C04O", true)]
        [InlineData("C05O", false)] [InlineData("C06O", true)] [InlineData("C07O", false)] [InlineData("B01O", true)]
        [InlineData("P01O", false)]
        public void EachFormatReadsItsBatchAndStopsAtTheFileNumberProcedure(string strOut, bool grouped)
        {
            bool errSoft;
            bool made = Bussiness.CALLAZA_m_CreateFileToBank(callaza_c_sMethod, grouped, "PLN", strOut, callaza_c_iSeries.ToString(), "0000123456", out errSoft);
            string output = callaza_i_fixture.TakeOutput();

            Assert.False(made);
            // The writer's only message is the procedure's error: its data queries ran on the
            // batch, the format was not refused, and nothing after the file number ran.
            MatchCollection messages = Regex.Matches(output, @"^\[message\] (.*)$", RegexOptions.Multiline);
            Assert.True(messages.Count == 1, output);
            Assert.Matches("_GetNextFile", messages[0].Groups[1].Value);
            Assert.Empty(Directory.GetFiles(callaza_i_sDir));
            // The batch is neither recorded as made nor deleted.
            Assert.Equal("2", Scalar("SELECT COUNT(*) FROM \"@WELRILIO_BABO1\" WHERE \"U_WELRILIO_Series\" = @p0 AND \"U_WELRILIO_Status\" = 0 AND COALESCE(\"U_WELRILIO_OutFile\", '') = ''", callaza_c_iSeries));
        }

        [Fact]
        public void AnUnknownOutputStructureIsRefused()
        {
            bool errSoft;
            Assert.False(Bussiness.CALLAZA_m_CreateFileToBank(callaza_c_sMethod, false, "PLN", "X99O", callaza_c_iSeries.ToString(), "", out errSoft));
            string output = callaza_i_fixture.TakeOutput();
            Assert.Contains("[message] " + Text("CALLAZA_m_CreateFileToBank_01"), output);
            Assert.DoesNotContain("_GetNextFile", output);
            Assert.Empty(Directory.GetFiles(callaza_i_sDir));
        }

        [Fact]
        public void APaymentMethodWithoutAnOutputDirectoryIsRefused()
        {
            bool errSoft;
            Assert.False(Bussiness.CALLAZA_m_CreateFileToBank(callaza_c_sMethodNoDir, false, "PLN", "K01O", callaza_c_iSeries.ToString(), "", out errSoft));
            string output = callaza_i_fixture.TakeOutput();
            Assert.Contains("[message] " + Text("CALLAZA_m_CreateFileToBank_05"), output);
            Assert.DoesNotContain("_GetNextFile", output);
        }

        // The file name (here C04O's, which carries the caller's own bank account) must fit the
        // output-file field of the payment order lines.
        [Fact]
        public void AFileNameLongerThanTheOutputFileFieldIsRefused()
        {
            bool errSoft;
            Assert.False(Bussiness.CALLAZA_m_CreateFileToBank(callaza_c_sMethod, false, "PLN", "C04O", callaza_c_iSeries.ToString(), new string('9', 100), out errSoft));
            string output = callaza_i_fixture.TakeOutput();
            string size = Scalar("SELECT \"EditSize\" FROM \"CUFD\" WHERE \"TableID\" = '@WELRILIO_BABO1' AND \"AliasID\" = 'WELRILIO_OutFile'");
            Assert.Contains("[message] " + Text("CALLAZA_m_CheckFile_01").Replace("%par1%", size), output);
            Assert.DoesNotContain("_GetNextFile", output);
        }

        public void Dispose()
        {
            Cleanup();
            Directory.Delete(callaza_i_sDir, true);
        }

        private void Cleanup()
        {
            Sql("DELETE FROM \"@WELRILIO_BABO1\" WHERE \"U_WELRILIO_Series\" = @p0", callaza_c_iSeries);
            Sql("DELETE FROM \"OPYM\" WHERE \"PayMethCod\" IN (@p0, @p1)", callaza_c_sMethod, callaza_c_sMethodNoDir);
        }

        // A payment order line of the test batch, as the payment proposal leaves it before the file.
        private void Line(string code, string cardCode, string cardName, string iban, string varSym, decimal amount)
        {
            Sql("INSERT INTO \"@WELRILIO_BABO1\" (\"Code\", \"Name\", \"U_WELRILIO_Series\", \"U_WELRILIO_Status\", \"U_WELRILIO_Date\", \"U_WELRILIO_PayMeth\", "
                + "\"U_WELRILIO_DocCur\", \"U_WELRILIO_Grouped\", \"U_WELRILIO_InstP\", \"U_WELRILIO_CardCode\", \"U_WELRILIO_CardName\", \"U_WELRILIO_VarSym\", "
                + "\"U_WELRILIO_ConsSym\", \"U_WELRILIO_SpecSym\", \"U_WELRILIO_BankCode\", \"U_WELRILIO_Account\", \"U_WELRILIO_IBAN\", \"U_WELRILIO_InvType\", "
                + "\"U_WELRILIO_DocNum\", \"U_WELRILIO_Amount\", \"U_WELRILIO_AmountS\", \"U_WELRILIO_DueDate\", \"U_WELRILIO_Charges\", \"U_WELRILIO_Pozn\") "
                + "VALUES (@p0, @p0, @p1, 0, @p2, @p3, 'EUR', '0', '0', @p4, @p5, @p6, '0308', '', '0200|SK', '', @p7, 'FA', @p6, @p8, @p8, @p2, 'SHA', @p9)",
                code, callaza_c_iSeries, DateTime.Today, callaza_c_sMethod, cardCode, cardName, varSym, iban, amount, "Faktúra " + varSym);
        }

        private string Text(string key)
        {
            return CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_fixture.Banka.CALLAZA_p_AddOnCode, "CALLAZA_Bussiness", key);
        }

        private SAPbobsCOM.Recordset Sql(string sql, params object[] values)
        {
            SAPbobsCOM.Recordset rs = (SAPbobsCOM.Recordset)callaza_i_fixture.Banka.CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            rs.DoQuery(sql, values);
            return rs;
        }

        private string Scalar(string sql, params object[] values)
        {
            return Convert.ToString(Sql(sql, values).Fields.Item(0).Value);
        }
    }
}
