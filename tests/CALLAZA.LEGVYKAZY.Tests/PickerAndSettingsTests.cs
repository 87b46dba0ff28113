using System;
using System.Data;
using Xunit;

namespace CALLAZA.LEGVYKAZY.Tests
{
    // The branch picker of the CZ balance sheet and P&L, and a value on a country tab of
    // the settings, each driven as a user drives the client (the stand-in's host actions).
    [Collection("LEGVYKAZY")]
    public class PickerAndSettingsTests : IDisposable
    {
        private readonly LegvFixture callaza_i_fixture;

        public PickerAndSettingsTests(LegvFixture fixture)
        {
            callaza_i_fixture = fixture;
        }

        public void Dispose()
        {
            callaza_i_fixture.CloseForms();
        }

        // Runs client actions (one a line, as the start program reads them); every action must be
        // one the user can do.
        private string Run(string actions)
        {
            string output = callaza_i_fixture.Run(actions);
            Assert.False(output.Contains("[host error]"), output);
            return output;
        }

        private string Value(string item)
        {
            return ((SAPbouiCOM.EditText)callaza_i_fixture.App.Forms.ActiveForm.Items.Item(item).Specific).Value;
        }

        // The CZ balance sheet's and P&L's parameter forms (made by the add-on's own loader, as their
        // menus do behind the demo check) open the branch picker, which lists the client user's
        // branches; the branch ticked there comes back to the form on OK.
        [Theory]
        [InlineData("CALLAZA_FDPROZCZ")]
        [InlineData("CALLAZA_FDPVZSCZ")]
        public void CzStatementBranchPickerHandsTheChosenBranchBack(string formName)
        {
            callaza_i_fixture.Exec("DELETE FROM \"USR6\" WHERE \"BPLId\" = 902");
            callaza_i_fixture.Exec("DELETE FROM \"OBPL\" WHERE \"BPLId\" = 902");
            callaza_i_fixture.Exec("INSERT INTO \"OBPL\" (\"BPLId\", \"BPLName\") VALUES (902, 'Pobočka Brno')");
            callaza_i_fixture.Exec("INSERT INTO \"USR6\" (\"UserCode\", \"BPLId\") VALUES (@p0, 902)", callaza_i_fixture.Company.UserName);
            callaza_i_fixture.Exec("UPDATE \"OADM\" SET \"MltpBrnchs\" = 'Y'");
            try
            {
                callaza_i_fixture.Legv.CALLAZA_m_CreateForm(formName, callaza_i_fixture.Legv.CALLAZA_p_Menu);
                string output = Run("click active CALLAZA_BPob\n");
                Assert.False(output.Contains("[message]"), output);
                Assert.Equal("CALLAZA_FZPOB", callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
                SAPbouiCOM.Matrix matrix = (SAPbouiCOM.Matrix)callaza_i_fixture.App.Forms.ActiveForm.Items.Item("CALLAZA_M").Specific;
                int row = matrix.RowCount;
                Assert.Equal("902", ((SAPbouiCOM.EditText)matrix.Columns.Item("Col1").Cells.Item(row).Specific).Value);
                Run("cell active CALLAZA_M Col7 " + row + " Y\nclick active CALLAZA_B1\n");
                Assert.Equal(formName, callaza_i_fixture.App.Forms.ActiveForm.TypeEx);
                Assert.Equal("902", Value("CALLAZA_EPob"));
                Assert.True(((SAPbouiCOM.CheckBox)callaza_i_fixture.App.Forms.ActiveForm.Items.Item("CALLAZA_HPob").Specific).Checked);
            }
            finally
            {
                callaza_i_fixture.Exec("UPDATE \"OADM\" SET \"MltpBrnchs\" = 'N'");
                callaza_i_fixture.Exec("DELETE FROM \"USR6\" WHERE \"BPLId\" = 902");
                callaza_i_fixture.Exec("DELETE FROM \"OBPL\" WHERE \"BPLId\" = 902");
            }
        }

        // Settings (the menu, no demo check): the company database chosen for the VAT group and the
        // group's check box on the SK tab are saved into the SK row of @CALLAZA_VNIC.
        [Fact]
        public void SettingsCountryTabValueIsSavedIntoItsCountryRow()
        {
            string database = callaza_i_fixture.Value("SELECT current_database()");
            string reset = "UPDATE \"@CALLAZA_VNIC\" SET \"U_CALLAZA_SKDB\" = '', \"U_CALLAZA_SKDPH\" = 'N' WHERE \"U_CALLAZA_KRAJ\" = 'SK'";
            callaza_i_fixture.Exec(reset);
            try
            {
                string output = Run("menu CALLAZA_LV_NastaveniaS\nclick active CALLAZA_FSK\nset active CALLAZA_CSKDB " + database + "\nclick active CALLAZA_HSKDPH\nclick active 1\n");
                Assert.False(output.Contains("[message]"), output);
                DataTable dt = callaza_i_fixture.Query("SELECT \"U_CALLAZA_SKDB\", \"U_CALLAZA_SKDPH\" FROM \"@CALLAZA_VNIC\" WHERE \"U_CALLAZA_KRAJ\" = 'SK'");
                Assert.Equal(1, dt.Rows.Count);
                Assert.Equal(new object[] { database, "Y" }, dt.Rows[0].ItemArray);
            }
            finally
            {
                // the VAT reports of the other tests run without the VAT group
                callaza_i_fixture.Exec(reset);
            }
        }

        // Settings of a CZ company (the menu, no demo check): the EC entry picked in its combo on
        // the CZ tab (code and description, kept in the form's edit fields) is saved into the CZ
        // row of @CALLAZA_VNIC.
        [Fact]
        public void SettingsCzEcEntryPickedInTheComboIsSaved()
        {
            string clc = callaza_i_fixture.Legv.CALLAZA_p_CLCEx;
            bool czRow = callaza_i_fixture.Value("SELECT COUNT(*) FROM \"@CALLAZA_VNIC\" WHERE \"U_CALLAZA_KRAJ\" = 'CZ'") != "0";
            callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VCZEC\" WHERE \"Code\" IN ('T01', 'T02')");
            callaza_i_fixture.Exec("INSERT INTO \"@CALLAZA_VCZEC\" (\"Code\", \"Name\") VALUES ('T01', 'Výroba'), ('T02', 'Obchod')");
            callaza_i_fixture.Legv.CALLAZA_p_CLCEx = "CZ";
            try
            {
                string output = Run("menu CALLAZA_LV_NastaveniaS\nclick active CALLAZA_FCZ\nset active CALLAZA_CCHEC T02\nclick active 1\n");
                Assert.False(output.Contains("[message]"), output);
                DataTable dt = callaza_i_fixture.Query("SELECT \"U_CALLAZA_HEC\", \"U_CALLAZA_HECP\" FROM \"@CALLAZA_VNIC\" WHERE \"U_CALLAZA_KRAJ\" = 'CZ'");
                Assert.Equal(1, dt.Rows.Count);
                Assert.Equal(new object[] { "T02", "Obchod" }, dt.Rows[0].ItemArray);
            }
            finally
            {
                callaza_i_fixture.Legv.CALLAZA_p_CLCEx = clc;
                callaza_i_fixture.CloseForms();
                if (!czRow)
                {
                    callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VNIC\" WHERE \"U_CALLAZA_KRAJ\" = 'CZ'");
                }
                callaza_i_fixture.Exec("DELETE FROM \"@CALLAZA_VCZEC\" WHERE \"Code\" IN ('T01', 'T02')");
            }
        }
    }
}
