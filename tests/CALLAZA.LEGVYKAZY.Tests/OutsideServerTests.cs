using System;
using System.Globalization;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // LEGVYKAZY's partner account check on the client's partner form (134) searches the register
    // (setting CALLAZA_FS_API_SERVER; here the replacement of the outside servers, stubs/OutsideServers)
    // for the supplier's VAT id and marks each of its accounts published or not (SegmentFixture.PartnerAccountCheck).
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
            callaza_i_fixture.PartnerAccountCheck(callaza_i_fixture.Legv, "CALLAZA_BOBULV", supplier, vatId, published, other, output =>
            {
                Assert.Contains(callaza_i_fixture.Text("CALLAZA_SAPFORM", "m_HandleForm134_BOVBU_02").Replace("%par1%", "2").Replace("%par2%", "1").Replace("%par3%", "1"), output);
                Assert.Equal("Y", callaza_i_fixture.Value("SELECT \"U_CALLAZA_OVER\" FROM \"OCRB\" WHERE \"IBAN\" = @p0", published));
                Assert.Equal("N", callaza_i_fixture.Value("SELECT \"U_CALLAZA_OVER\" FROM \"OCRB\" WHERE \"IBAN\" = @p0", other));
            });
        }
    }
}
