using System;
using System.IO;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.MainAddOn;
using Xunit;

namespace CALLAZA.Base.Tests
{
    // Starts the main add-on the way the start does, on the client stand-in and the company database
    // made by stubs/SAPbobsCOM/setup-db.sh on a running PostgreSQL (settings CALLAZA_DB_*).
    public class StartTests
    {
        private static CALLAZA_MainAddOn Start()
        {
            SAPbobsCOM.Company company = new SAPbobsCOM.Company();
            Assert.True(company.Connect() == 0, company.GetLastErrorDescription());
            SAPbouiCOM.Application app = new SAPbouiCOM.Application();
            app.Company.SetDICompany(company);
            CALLAZA_MainAddOn main = new CALLAZA_MainAddOn();
            main.CALLAZA_p_SboApplication = app;
            Assert.True(CALLAZA.Start.Program.CALLAZA_m_StartAddOns(main, AppDomain.CurrentDomain.BaseDirectory), "the main add-on did not start");
            return main;
        }

        [Fact]
        public void MainAddOnStartsInDemo()
        {
            CALLAZA_MainAddOn main = Start();
            Assert.Equal("CONTINUE", main.CALLAZA_p_Action);
            Assert.Equal("AB", main.CALLAZA_p_MainClass.CALLAZA_p_AddOnCode);
            // no licence key is made: the add-on runs in demo
            Assert.False(main.CALLAZA_p_MainClass.CALLAZA_m_VerifyLicences());
        }

        [Fact]
        public void MenuOpensAFormThroughTheLoaderAndItsEventsReachIt()
        {
            CALLAZA_MainAddOn main = Start();
            CALLAZA_AddOn addOn = main.CALLAZA_p_MainClass;

            // The main add-on's menu handler opens the upgrade form through the add-on's own loader.
            SAPbouiCOM.Application app = main.CALLAZA_p_SboApplication;
            app.ActivateMenuItem("CALLAZA_AB_UpgradeN");
            SAPbouiCOM.Form form = app.Forms.ActiveForm;
            Assert.Equal("CALLAZA_DBGENERX", form.TypeEx);
            Assert.Same(form, addOn.CALLAZA_p_CurrentForm.CALLAZA_p_SboForm);
            Assert.True(addOn.CALLAZA_p_FormsCollection.ContainsKey(form.UniqueID));

            // closing it in the client reaches the add-on, which lets the form go
            form.Close();
            Assert.False(addOn.CALLAZA_p_FormsCollection.ContainsKey(form.UniqueID));
            Assert.Null(addOn.CALLAZA_p_CurrentForm);
        }

        [Fact]
        public void LicenceWithAKeyThatDoesNotMatchDoesNotVerify()
        {
            CALLAZA_AddOn addOn = Start().CALLAZA_p_MainClass;
            addOn.CALLAZA_p_DFLicenceFrom = DateTime.Today.AddDays(-1).ToString("yyyyMMdd");
            addOn.CALLAZA_p_DFLicenceTo = DateTime.Today.AddDays(1).ToString("yyyyMMdd");
            addOn.CALLAZA_p_DFLicenceACOD = addOn.CALLAZA_p_AddOnCode;
            addOn.CALLAZA_p_DFLicenceICO = "12345678";
            addOn.CALLAZA_m_RegistryLicenceKeyDB2("0123456789ABCDEF");
            Assert.False(addOn.CALLAZA_m_VerifyLicences());
            Assert.False(addOn.CALLAZA_p_LicenceValid);
        }

        [Fact]
        public void InDemoOnlyAFreeOrDemoModuleIsPermitted()
        {
            CALLAZA_AddOn addOn = Start().CALLAZA_p_MainClass;
            // module flags as the add-ons read them from their resource: free;demo;description
            addOn.CALLAZA_p_Moduls = new System.Collections.Hashtable { { "TFREE", "Y;N;free" }, { "TDEMO", "N;Y;demo" }, { "TLIC", "N;N;licence only" } };
            CALLAZA.Base.Bussiness.CALLAZA_Bussiness bussiness = addOn.CALLAZA_p_Bussiness;
            Assert.True(bussiness.CALLAZA_m_IsPermittedModul("TFREE", true));
            Assert.True(bussiness.CALLAZA_m_IsPermittedModul("TDEMO", true));
            Assert.False(bussiness.CALLAZA_m_IsPermittedModul("TLIC", true));
            Assert.False(bussiness.CALLAZA_m_IsPermittedModul("TUNKNOWN", true));
            // out of demo a module that is not free needs the licence, which does not verify here
            Assert.False(bussiness.CALLAZA_m_IsPermittedModul("TDEMO", false));
        }

        [Fact]
        public void SqlSourceGivesTheStatementOfANumber()
        {
            CALLAZA.Base.Bussiness.CALLAZA_Bussiness bussiness = Start().CALLAZA_p_MainClass.CALLAZA_p_Bussiness;
            string file = Path.Combine(Path.GetTempPath(), "CALLAZA_Test_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, "<sqlsource><select id=\"7\"><![CDATA[SELECT 1 FROM \"OADM\"]]></select></sqlsource>");
            try
            {
                Assert.Equal("SELECT 1 FROM \"OADM\"", bussiness.CALLAZA_m_GetSelectFromXml(file, 7));
                Assert.Equal("", bussiness.CALLAZA_m_GetSelectFromXml(file, 8));
                Assert.Throws<FileNotFoundException>(() => bussiness.CALLAZA_m_GetSelectFromXml(file + ".none", 7));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
