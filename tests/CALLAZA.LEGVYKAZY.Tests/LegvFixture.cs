using System;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // Starts the main add-on (QUAMEZO) and the segment LEGVYKAZY once for the whole test run, the
    // way the start program does (CALLAZA.Start.Program.CALLAZA_m_StartAddOns), on the client
    // stand-in and the company database made by stubs/SAPbobsCOM/setup-db.sh on a running
    // PostgreSQL (settings CALLAZA_DB_*). When LEGVYKAZY's database objects are not up to date or
    // the segment is not active, the main add-on's own upgrade (menu CALLAZA_AB_UpgradeN) and
    // activation (menu CALLAZA_AB_AktivaciaA) run first, as a user would do it, and the add-ons
    // start again. The licence stays as it is (none: demo mode).
    public sealed class LegvFixture : CALLAZA.Tests.SegmentFixture
    {
        public LegvFixture() : base("LV")
        {
            if (Legv.CALLAZA_p_AddOnAllOK && !Legv.CALLAZA_m_TestCompany(Legv.CALLAZA_p_CompanyDataset))
            {
                // the company resource has tables or fields that this database lacks (it was
                // upgraded with an earlier resource of the same version): the segment's version rows
                // go, so that the upgrade runs again
                Exec("DELETE FROM \"@" + Legv.CALLAZA_p_TableSEGMXX + "\" WHERE \"U_CALLAZA_SGCODE\" = @p0", Legv.CALLAZA_p_AddOnCode);
                Start();
            }
            if (!Legv.CALLAZA_p_AddOnAllOK)
            {
                RunMainAddOnForm("CALLAZA_AB_UpgradeN");
                Start();
            }
            if (!Legv.CALLAZA_p_AddOnActive && Legv.CALLAZA_p_AddOnAllOK)
            {
                RunMainAddOnForm("CALLAZA_AB_AktivaciaA");
                Start();
            }
            StartOutput = TakeOutput();
        }

        /// <summary>LEGVYKAZY's add-on object, as the start made it.</summary>
        public CALLAZA.LEGVYKAZY.CALLAZA_AddOn Legv { get { return (CALLAZA.LEGVYKAZY.CALLAZA_AddOn)Segment; } }
    }

    [CollectionDefinition("LEGVYKAZY")]
    public class LegvCollection : ICollectionFixture<LegvFixture>
    {
    }
}
