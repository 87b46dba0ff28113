using System;
using Xunit;

namespace CALLAZA.BANKA.Tests
{
    // Starts the main add-on (QUAMEZO) and the segment BANKA once for the whole test run, the way
    // the start program does (CALLAZA.Start.Program.CALLAZA_m_StartAddOns), on the client stand-in
    // and the company database made by stubs/SAPbobsCOM/setup-db.sh on a running PostgreSQL
    // (settings CALLAZA_DB_*). When BANKA's database objects are not up to date or the segment is
    // not active, the main add-on's own upgrade (menu CALLAZA_AB_UpgradeN) and activation (menu
    // CALLAZA_AB_AktivaciaA) run first, as a user would do it, and the add-ons start again.
    // Then BANKA's settings are opened once, if they are not there yet. The licence stays as it
    // is (none: demo mode). A test class uses it with [Collection("BANKA")] and a constructor
    // parameter BankaFixture; the classes of the collection run one after the other.
    public sealed class BankaFixture : CALLAZA.Tests.SegmentFixture
    {
        public BankaFixture() : base("KB")
        {
            if (!Banka.CALLAZA_p_AddOnAllOK)
            {
                RunMainAddOnForm("CALLAZA_AB_UpgradeN");
                Start();
            }
            if (!Banka.CALLAZA_p_AddOnActive && Banka.CALLAZA_p_AddOnAllOK)
            {
                RunMainAddOnForm("CALLAZA_AB_AktivaciaA");
                Start();
            }
            if (Banka.CALLAZA_p_Bussiness.p_Nastavenia == null && Banka.CALLAZA_p_AddOnActive)
            {
                // BANKA's settings row is made when its settings are first opened and kept when
                // they are saved (closed unsaved, the new row is removed again); the add-ons read
                // it when they start.
                App.ActivateMenuItem("CALLAZA_KB_NastaveniaS");
                SAPbouiCOM.Form settings = App.Forms.ActiveForm;
                if (settings != null)
                {
                    settings.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
                    settings.Items.Item("1").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                    if (App.Forms.ActiveForm == settings)
                    {
                        settings.Close();
                    }
                }
                Start();
            }
            StartOutput = TakeOutput();
        }

        /// <summary>BANKA's add-on object, as the start made it.</summary>
        public CALLAZA.BANKA.CALLAZA_AddOn Banka { get { return (CALLAZA.BANKA.CALLAZA_AddOn)Segment; } }
    }

    [CollectionDefinition("BANKA")]
    public class BankaCollection : ICollectionFixture<BankaFixture>
    {
    }
}
