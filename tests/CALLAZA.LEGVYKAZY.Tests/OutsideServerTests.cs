using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // Issue 27: LEGVYKAZY's partner account check on the client's partner form (134) searches the
    // register (setting CALLAZA_FS_API_SERVER; here the replacement of the outside servers,
    // stubs/OutsideServers, on a folder with the published list) for the supplier's VAT id and marks
    // each of its accounts published or not. The form's button is behind the module check OBU, which
    // no module passes here: the test adds it by the hook's own method, as its form-load handler
    // does behind the check.
    [Collection("LEGVYKAZY")]
    public class OutsideServerTests
    {
        private readonly LegvFixture callaza_i_fixture;
        private static readonly string callaza_s_sRun = DateTime.Now.ToString("HHmmss", CultureInfo.InvariantCulture);

        public OutsideServerTests(LegvFixture fixture)
        {
            callaza_i_fixture = fixture;
            callaza_i_fixture.CloseForms();
        }

        [Fact]
        public void PartnerAccountCheckMarksTheAccountsThatTheRegisterPublishes()
        {
            string supplier = "LV" + callaza_s_sRun, vatId = "SK22" + callaza_s_sRun + "77", published = "SK681100000000270" + callaza_s_sRun + "1", other = "SK991100000000270" + callaza_s_sRun + "2";
            callaza_i_fixture.Exec("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"LicTradNum\") VALUES (@p0, 'Dodavatel', 'S', @p1)", supplier, vatId);
            int entry = int.Parse(callaza_i_fixture.Value("SELECT COALESCE(MAX(\"AbsEntry\"), 0) + 1 FROM \"OCRB\""), CultureInfo.InvariantCulture);
            callaza_i_fixture.Exec("INSERT INTO \"OCRB\" (\"AbsEntry\", \"CardCode\", \"Country\", \"Account\", \"IBAN\") VALUES (@p0, @p1, 'SK', @p2, @p2), (@p0 + 1, @p1, 'SK', @p3, @p3)", entry, supplier, published, other);
            string folder = Path.Combine(Path.GetTempPath(), "callaza-register-" + callaza_s_sRun);
            CALLAZA.Tests.SegmentFixture.PublishedList(folder, "ds_dph_iban", "ZoznamPlatitDPHIBAN", "01042026", new[] { vatId, "12345678", published, "Dodavatel" }, new[] { "SK2000000000", "1", other, "Iny" });
            System.Net.HttpListener server = CALLAZA.Tests.SegmentFixture.LocalServer("CALLAZA_FS_API_SERVER", "/api/data/", context => OutsideServers.Program.Answer(context.Request, context.Response, folder));
            try
            {
                string uid = "F134_" + callaza_s_sRun;
                string xml = "<Application><forms><action type=\"add\"><form FormType=\"134\" type=\"0\" uid=\"" + uid + "\" title=\"Partner\" mode=\"1\"><items><action type=\"add\">"
                    + "<item uid=\"1\" type=\"4\" left=\"5\" top=\"350\" width=\"65\" height=\"20\"><specific caption=\"OK\"/></item><item uid=\"2\" type=\"4\" left=\"75\" top=\"350\" width=\"65\" height=\"20\"><specific caption=\"Zrušiť\"/></item>"
                    + "<item uid=\"5\" type=\"16\" left=\"5\" top=\"5\" width=\"80\" height=\"15\"><specific/></item></action></items></form></action></forms></Application>";
                callaza_i_fixture.App.LoadBatchActions(ref xml);
                callaza_i_fixture.Drive("set " + uid + " 5 " + supplier, "mode " + uid + " ok");
                object hook = typeof(CALLAZA.Base.AddOn.CALLAZA_AddOn).GetField("callaza_i_clsSapForm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(callaza_i_fixture.Legv);
                typeof(CALLAZA_SAPFORM).GetMethod("m_CreateButtonOverIBAN", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(hook, new object[] { new SAPbouiCOM.ItemEvent { FormUID = uid, FormTypeEx = "134" } });

                string output = callaza_i_fixture.Drive("click " + uid + " CALLAZA_BOBULV");
                Assert.Contains(callaza_i_fixture.Text("CALLAZA_SAPFORM", "m_HandleForm134_BOVBU_02").Replace("%par1%", "2").Replace("%par2%", "1").Replace("%par3%", "1"), output);
                Assert.Equal("Y", callaza_i_fixture.Value("SELECT \"U_CALLAZA_OVER\" FROM \"OCRB\" WHERE \"IBAN\" = @p0", published));
                Assert.Equal("N", callaza_i_fixture.Value("SELECT \"U_CALLAZA_OVER\" FROM \"OCRB\" WHERE \"IBAN\" = @p0", other));
            }
            finally
            {
                Environment.SetEnvironmentVariable("CALLAZA_FS_API_SERVER", null);
                server.Stop();
                callaza_i_fixture.CloseForms();
                callaza_i_fixture.Exec("DELETE FROM \"OCRB\" WHERE \"CardCode\" = @p0", supplier);
                callaza_i_fixture.Exec("DELETE FROM \"OCRD\" WHERE \"CardCode\" = @p0", supplier);
            }
        }
    }
}
