/*
 * Drives the main add-on's jobs end to end on the one fixture that the class shares, in name
 * order, so each test starts from the database, files and session that the tests before it left.
 * Each test sends host lines through Session.Do and then checks three things: the active form, the
 * recorder output written after a mark, and table rows read through F.Scalar. Tests that change
 * segment properties, files or rows undo them in finally blocks, so the later tests see the
 * installation state they expect. E1 replaces F.S with a fresh start, and the tests after it run
 * on that new session.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;
using SAPbouiCOM;
using Xunit;

namespace CALLAZA.QUAMEZO.Tests
{
    /// <summary>
    /// The jobs of the main add-on, each opened by its menu UID (the add-on's menu handler) and
    /// driven through the client's host part, in the order of one installation: start, upgrade,
    /// activation, modules, licences, settings, and a restart.
    /// </summary>
    [TestCaseOrderer("CALLAZA.QUAMEZO.Tests.ByNameOrderer", "CALLAZA.QUAMEZO.Tests")]
    public class QuamezoJobsTests : IClassFixture<QuamezoFixture>
    {
        /// <summary>
        /// Created once for the whole class by IClassFixture, so its connection, tables and
        /// recorder carry over from test to test.
        /// </summary>
        private readonly QuamezoFixture F;
        /// <summary>
        /// Reads F.S on each use, so once E1 assigns a restarted session, E1's own later asserts
        /// and E2 work on the new client and segment.
        /// </summary>
        private Session S { get { return F.S; } }

        public QuamezoJobsTests(QuamezoFixture fixture)
        {
            F = fixture;
        }

        [Fact]
        public void A1_StartAsksForTheLocalizationAndNeedsTheUpgrade()
        {
            // Since(0) covers everything recorded since the fixture started, including the
            // localization prompt answered during the constructor's start. The fixture dropped the
            // own tables, so AddOnAllOK must be false until an upgrade, and a count of 1 in
            // pg_proc means the start recreated the function the fixture dropped.
            Assert.Equal("CONTINUE", S.Main.CALLAZA_p_Action);
            Assert.Contains("Zvoľte lokalizáciu doplnku QUAMEZO pre túto firmu. [SK|CZ|Zrušiť] -> 1", F.Out.Since(0));
            Assert.Equal("SK", S.AddOn.CALLAZA_p_CLCReq);
            Assert.False(S.AddOn.CALLAZA_p_AddOnAllOK);
            Assert.Equal("1", F.Scalar("SELECT COUNT(*) FROM pg_proc WHERE proname = 'sp_CALLAZA_AB_CheckCLC'"));
        }

        [Fact]
        public void A2_ActivationOffersNothingForASegmentThatNeedsTheUpgrade()
        {
            // Before the upgrade, the segment row shows its status, but its action checkbox has
            // caption "-" and is disabled.
            S.Do("menu CALLAZA_AB_AktivaciaA");
            Assert.Equal("Aktivácia segmentov", S.Form.Title);
            Assert.Equal("TESTSEG", S.Value("CALLAZA_ES1N"));
            Assert.Equal("Neaktuálny", S.Value("CALLAZA_ES1O"));
            Assert.Equal("-", S.Caption("CALLAZA_OS1A"));
            Assert.False(S.Enabled("CALLAZA_OS1A"));
            S.CloseForms();
        }

        [Fact]
        public void A3_UpgradeRefusesASegmentWhoseCodeListIsMissing()
        {
            // Makes the segment require a code-list version and report its code-list test as
            // failed, so the upgrade has to refuse it; the finally block restores both values so
            // that A4 upgrades a passing segment.
            S.Segment.CALLAZA_p_CompanyCLVersionReq = "1.0.0";
            S.Segment.CALLAZA_p_CompanyCLTestOK = false;
            try
            {
                // Taking the mark before the action limits Since(mark) to output of this action,
                // so text left by earlier tests cannot satisfy the asserts.
                int mark = F.Out.Mark;
                S.Do("menu CALLAZA_AB_UpgradeN");
                Assert.Contains("Chýba súbor číselníkov segmentu:", F.Out.Since(mark));
                Assert.Contains("Segment TESTSEG nie je možné aktualizovať.", F.Out.Since(mark));
                Assert.False(S.Enabled("CALLAZA_OS1A"));
                S.CloseForms();
            }
            finally
            {
                S.Segment.CALLAZA_p_CompanyCLVersionReq = "";
                S.Segment.CALLAZA_p_CompanyCLTestOK = true;
            }
        }

        [Fact]
        public void A4_UpgradeMakesTheTablesAndWritesTheVersionsAndTheLog()
        {
            int mark = F.Out.Mark;
            S.Do("menu CALLAZA_AB_UpgradeN");
            Assert.Equal(BoFormMode.fm_UPDATE_MODE, S.Form.Mode);
            Assert.Equal("Aktualizovať", S.Caption("CALLAZA_OS1A"));
            // Item 1 starts the upgrade, which finishes on a worker thread, so WaitFor polls for
            // up to 60 s; on failure the assert message shows all output since the mark.
            S.Do("set active CALLAZA_OS1A Y", "click active 1");
            Assert.True(F.Out.WaitFor(mark, "[message] Aktualizácia databázy", 60000), F.Out.Since(mark));
            // Stops as soon as item "2" is enabled, or after 100 tries of 100 ms, which is 10 s;
            // the loop never fails by itself, only the next assert does.
            for (int i = 0; i < 100 && !S.Enabled("2"); i++) Thread.Sleep(100);
            Assert.Contains("Aktualizácia databázy bola úspešne dokončená.", F.Out.Since(mark));

            // Joining four columns with '/' checks them in one query; if no AB row exists, Scalar
            // returns "" and the comparison fails.
            Assert.Equal("1.0.0/1.0.0/SK/H", F.Scalar("SELECT \"U_CALLAZA_VAD\" || '/' || \"U_CALLAZA_VDB\" || '/' || \"U_CALLAZA_CLC\" || '/' || \"U_CALLAZA_TDB\" FROM \"@CALLAZA_VERXX\" WHERE \"U_CALLAZA_ACODE\" = 'AB'"));
            // After the upgrade the segment row has the version but SGACT is still N; only A5
            // switches it on.
            Assert.Equal("1.0.0/N/AB", F.Scalar("SELECT \"U_CALLAZA_VSG\" || '/' || \"U_CALLAZA_SGACT\" || '/' || \"U_CALLAZA_ACODE\" FROM \"@CALLAZA_SEGMXX\" WHERE \"U_CALLAZA_SGCODE\" = 'TS'"));
            // Registered N and enabled Y is the state A6 then switches off.
            Assert.Equal("NY", F.Scalar("SELECT \"U_CALLAZA_REG\" || \"U_CALLAZA_ENBL\" FROM \"@CALLAZA_TMODUL\" WHERE \"U_CALLAZA_CODE\" = 'TMOD'"));
            // Picks the newest DBGENERX_*.log by last write time; Last throws when the Reports
            // folder has no such file.
            string log = Directory.GetFiles(Path.Combine(F.StartUp, "CALLAZA.QUAMEZO", "Reports"), "DBGENERX_*.log").OrderBy(File.GetLastWriteTime).Last();
            Assert.Contains("@CALLAZA_ABNAS.U_CALLAZA_SUPE", File.ReadAllText(log));
            Assert.Contains("@CALLAZA_TMODUL", File.ReadAllText(log));

            mark = F.Out.Mark;
            // The restart request is written when the upgrade form closes, so the mark is reset
            // just before CloseForms.
            S.CloseForms();
            Assert.Contains("Doplnok QUAMEZO reštartujte.", F.Out.Since(mark));
        }

        [Fact]
        public void A5_ActivationSwitchesTheSegmentOn()
        {
            S.Do("menu CALLAZA_AB_AktivaciaA");
            Assert.Equal("Aktivovať", S.Caption("CALLAZA_OS1A"));
            // Activation must both set SGACT to Y in the table and set the segment's in-memory
            // active flag.
            S.Do("set active CALLAZA_OS1A Y", "click active 1");
            Assert.Equal("Y", F.Scalar("SELECT \"U_CALLAZA_SGACT\" FROM \"@CALLAZA_SEGMXX\" WHERE \"U_CALLAZA_SGCODE\" = 'TS'"));
            Assert.True(S.Segment.CALLAZA_p_AddOnActive);
            // its event handlers are on: the segment's menu gets the client's menu events
            int before = S.Segment.MenuEvents;
            // CountingMenu increments MenuEvents before the base handler runs, so any rise proves
            // the segment's menu handlers are registered.
            S.Do("menu TESTSEG_1");
            Assert.True(S.Segment.MenuEvents > before);
            S.CloseForms();
        }

        [Fact]
        public void A6_ModulesAreSwitchedOffInTheModuleForm()
        {
            // BS1A on the modules job opens the module form, whose row 1 holds TMOD as the upgrade
            // left it.
            S.Do("menu CALLAZA_AB_ModulyM", "click active CALLAZA_BS1A");
            Assert.Equal("CALLAZA_DBGENERXM", S.Form.TypeEx);
            Assert.Equal("TMOD", S.Cell("CALLAZA_MMOD", "CALLAZA_CODE", 1));
            Assert.Equal("Y", S.Cell("CALLAZA_MMOD", "CALLAZA_ENBL", 1));
            // Selecting the cell toggles it from Y to N. The first item 1 only returns to the main
            // form; the second item 1 writes the change to the table.
            S.Do("select active CALLAZA_MMOD 1 CALLAZA_ENBL");
            Assert.Equal("N", S.Cell("CALLAZA_MMOD", "CALLAZA_ENBL", 1));
            S.Do("click active 1");
            Assert.Equal("CALLAZA_DBGENERX", S.Form.TypeEx);
            S.Do("click active 1");
            Assert.Equal("N", F.Scalar("SELECT \"U_CALLAZA_ENBL\" FROM \"@CALLAZA_TMODUL\" WHERE \"U_CALLAZA_CODE\" = 'TMOD'"));
            S.CloseForms();
        }

        [Fact]
        public void A7_ModuleFormClosedWithoutOKChangesNothing()
        {
            // The select toggles the N left by A6 back to Y. Closing the module form and then
            // confirming the main form still leaves N in the table, so the cell change was
            // discarded.
            S.Do("menu CALLAZA_AB_ModulyM", "click active CALLAZA_BS1A", "select active CALLAZA_MMOD 1 CALLAZA_ENBL");
            Assert.Equal("Y", S.Cell("CALLAZA_MMOD", "CALLAZA_ENBL", 1));
            S.Do("close active", "click active 1");
            Assert.Equal("N", F.Scalar("SELECT \"U_CALLAZA_ENBL\" FROM \"@CALLAZA_TMODUL\" WHERE \"U_CALLAZA_CODE\" = 'TMOD'"));
            S.CloseForms();
        }

        [Fact]
        public void B1_LicenceOverviewShowsTheSegmentsAndTheInstallation()
        {
            S.Do("menu CALLAZA_AB_Licencia");
            Assert.Equal("CALLAZA_FDLICX", S.Form.TypeEx);
            // 12345678 is the tax id the fixture wrote into OADM, and 0020123456 comes from its
            // CALLAZA_INSTALLATION_NUMBER variable.
            Assert.Equal("12345678", S.Value("CALLAZA_EICO"));
            Assert.Equal("0020123456", S.Value("CALLAZA_ECI"));
            Assert.Equal("TESTSEG", S.Value("CALLAZA_ES1N"));
            Assert.Equal("Aktívny", S.Value("CALLAZA_ES1A"));
            Assert.Equal("Neplatná", S.Value("CALLAZA_ES1P"));
            // No licence file has been loaded yet, so the import button stays disabled.
            Assert.False(S.Enabled("CALLAZA_BS1I"));
            S.CloseForms();
        }

        [Fact]
        public void B2_LicenceFileThatDoesNotVerifyLeavesDemoOn()
        {
            // A GUID in "N" format gives a file name no other run uses; finally deletes the file
            // even when an assert fails.
            string file = Path.Combine(Path.GetTempPath(), "CALLAZA_Test_" + Guid.NewGuid().ToString("N") + ".DFL");
            // The clientid matches the fixture's tax id, and the acod TS matches TestSegment's
            // code.
            File.WriteAllText(file, "<DFL><licence version=\"1\" clientid=\"12345678\"/><segment acod=\"TS\" lstart=\"20200101\" lstop=\"20991231\" lkey=\"0123456789ABCDEF\"/></DFL>");
            try
            {
                S.Do("menu CALLAZA_AB_Licencia");
                CALLAZA_FDLICX form = (CALLAZA_FDLICX)S.AddOn.CALLAZA_p_CurrentForm;
                // what the file dialog of CALLAZA_BLF does once a file is chosen
                ((EditText)S.Form.Items.Item("CALLAZA_ELF").Specific).Value = file;
                // Calls the private handler with no arguments through reflection, after filling
                // CALLAZA_ELF the way the dialog would.
                typeof(CALLAZA_FDLICX).GetMethod("CALLAZA_m_ProcessLicenceFile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
                Assert.True(S.Enabled("CALLAZA_BS1I"));
                int mark = F.Out.Mark;
                // Once the key check fails, the segment's licence stays invalid and no row is
                // written to CALLAZA_LICXX.
                S.Do("click active CALLAZA_BS1I");
                Assert.Contains("Licenčný kľúč v súbore nepatrí tejto inštalácii a firme.", F.Out.Since(mark));
                Assert.False(S.Segment.CALLAZA_p_LicenceValid);
                Assert.Equal("Neplatná", S.Value("CALLAZA_ES1P"));
                Assert.Equal("0", F.Scalar("SELECT COUNT(*) FROM \"@CALLAZA_LICXX\""));
                S.CloseForms();
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void B3_LicenceRequestWhoseEndIsBeforeItsStartIsRefused()
        {
            int mark = F.Out.Mark;
            // Dates are typed as dd.MM.yyyy; the range 01.01.2099 to 31.12.2098 ends before it
            // starts, so the request is refused and the overview form stays open.
            S.Do("menu CALLAZA_AB_Licencia", "set active CALLAZA_OS1R Y", "set active CALLAZA_ES1L21 01.01.2099", "set active CALLAZA_ES1L22 31.12.2098", "click active CALLAZA_BLR");
            Assert.Contains("dátum do nesmie byť pred dátumom od", F.Out.Since(mark));
            Assert.Equal("CALLAZA_FDLICX", S.Form.TypeEx);
            S.CloseForms();
        }

        [Fact]
        public void B4_LicenceRequestWritesTheRequestFileWithTheChosenModule()
        {
            string dir = Path.Combine(Path.GetTempPath(), "CALLAZA_Test_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // A valid range for the whole year 2098 opens the request form CALLAZA_FDLICRX.
                S.Do("menu CALLAZA_AB_Licencia", "set active CALLAZA_OS1R Y", "set active CALLAZA_ES1L21 01.01.2098", "set active CALLAZA_ES1L22 31.12.2098", "click active CALLAZA_BLR");
                Assert.Equal("CALLAZA_FDLICRX", S.Form.TypeEx);
                // the order text is an encrypted template that is not shipped: the request goes without it
                Assert.False(S.Enabled("CALLAZA_BOBJ"));
                Assert.True(S.Enabled("CALLAZA_BDFLR"));
                // BS1M opens the module selection, where TMOD is marked as requested; BREG returns
                // to the request form.
                S.Do("click active CALLAZA_BS1M");
                Assert.Equal("CALLAZA_FDLICMX", S.Form.TypeEx);
                Assert.Equal("TMOD", S.Cell("CALLAZA_MMOD", "CALLAZA_CODE", 1));
                Assert.Equal("Y", S.Cell("CALLAZA_MMOD", "CALLAZA_REQ", 1));
                S.Do("click active CALLAZA_BREG");
                Assert.Equal("CALLAZA_FDLICRX", S.Form.TypeEx);
                int mark = F.Out.Mark;
                // CALLAZA_EOD points the output at the temporary folder; BDFLR writes the file on
                // a thread, so WaitFor polls for its message for up to 30 s.
                S.Do("set active CALLAZA_EPARN Partner s.r.o.", "set active CALLAZA_ETELF 0900111222", "set active CALLAZA_EEMO sender@mail.example",
                     "set active CALLAZA_ETELO 0900333444", "set active CALLAZA_EEMP partner@mail.example", "set active CALLAZA_EOD " + dir, "click active CALLAZA_BDFLR");
                Assert.True(F.Out.WaitFor(mark, "Súbor so žiadosťou pošlite partnerovi", 30000), F.Out.Since(mark));
                // the request form closes itself once the file is written
                for (int i = 0; i < 50 && S.Form.TypeEx == "CALLAZA_FDLICRX"; i++) Thread.Sleep(100);
                Assert.Equal("CALLAZA_FDLICX", S.Form.TypeEx);

                XmlDocument doc = new XmlDocument();
                // The file name is QUAMEZO_ plus the tax id. LStop is the chosen end date
                // 31.12.2098 written as yyyyMMdd, 20981231.
                doc.Load(Path.Combine(dir, "QUAMEZO_12345678.dflr"));
                Assert.Equal("0020123456", doc.SelectSingleNode("/LicenceRequest/row/InstNr").InnerText);
                Assert.Equal("TESTSEG", doc.SelectSingleNode("/LicenceRequest/segment/SegmentName").InnerText);
                Assert.Equal("20981231", doc.SelectSingleNode("/LicenceRequest/segment/LStop").InnerText);
                Assert.Equal("TMOD", doc.SelectSingleNode("/LicenceRequest/modul/code").InnerText);
                S.CloseForms();
            }
            finally
            {
                // The recursive delete also removes the request file that was written inside the
                // folder.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void B5_OrderTextThatCanNotBeDecryptedStopsTheRequest()
        {
            // an order template (read encrypted, and there is no key) put where the add-on looks for it
            string template = Path.Combine(F.StartUp, "CALLAZA.QUAMEZO", "Templates", "ObjednavkaSK.txt");
            // A file at this path enables CALLAZA_BOBJ and disables CALLAZA_BDFLR, which is the
            // reverse of B4, where no template exists.
            File.WriteAllBytes(template, new byte[] { 0x8A, 0x11, 0xC3, 0x5E });
            try
            {
                S.Do("menu CALLAZA_AB_Licencia", "set active CALLAZA_OS1R Y", "set active CALLAZA_ES1L21 01.01.2098", "set active CALLAZA_ES1L22 31.12.2098", "click active CALLAZA_BLR");
                Assert.True(S.Enabled("CALLAZA_BOBJ"));
                Assert.False(S.Enabled("CALLAZA_BDFLR"));
                int mark = F.Out.Mark;
                // BOBJ opens the order form CALLAZA_FDLICPX, which reports the template path it
                // could not load and keeps CALLAZA_BYES disabled.
                S.Do("set active CALLAZA_EPARN Partner s.r.o.", "set active CALLAZA_EEMO sender@mail.example", "set active CALLAZA_ETELO 0900333444", "click active CALLAZA_BOBJ");
                Assert.Contains("Objednávku nie je možné načítať zo súboru " + template, F.Out.Since(mark));
                Assert.Equal("CALLAZA_FDLICPX", S.Form.TypeEx);
                Assert.False(S.Enabled("CALLAZA_BYES"));
                S.CloseForms();
            }
            finally
            {
                // Removing the template restores the state B4 relied on for any later run.
                File.Delete(template);
            }
        }

        [Fact]
        public void B6_RequestFormIsNotClosedWhileItsFolderThreadRuns()
        {
            S.Do("menu CALLAZA_AB_Licencia", "set active CALLAZA_OS1R Y", "set active CALLAZA_ES1L21 01.01.2098", "set active CALLAZA_ES1L22 31.12.2098", "click active CALLAZA_BLR");
            CALLAZA_FDLICRX form = (CALLAZA_FDLICRX)S.AddOn.CALLAZA_p_CurrentForm;
            // the flag that the folder thread of CALLAZA_BDFLR holds while it runs
            FieldInfo thread = typeof(CALLAZA.Base.Form.CALLAZA_Form).GetField("callaza_i_bThread", BindingFlags.Instance | BindingFlags.NonPublic);
            thread.SetValue(form, true);
            try
            {
                S.Do("close active");
                Assert.Equal("CALLAZA_FDLICRX", S.Form.TypeEx);
            }
            finally
            {
                // The flag is reset before CloseForms, because CloseForms loops until the active
                // form is no longer a CALLAZA_ form and could not close this one while the flag is
                // set.
                thread.SetValue(form, false);
            }
            S.CloseForms();
        }

        [Fact]
        public void C1_SettingsOpenedAndClosedLeaveNoRow()
        {
            S.Do("menu CALLAZA_AB_NastaveniaS");
            // Opening the settings inserts a row and closing without OK removes it again, so the
            // count goes from 1 to 0.
            Assert.Equal("1", F.Scalar("SELECT COUNT(*) FROM \"@CALLAZA_ABNAS\""));
            S.CloseForms();
            Assert.Equal("0", F.Scalar("SELECT COUNT(*) FROM \"@CALLAZA_ABNAS\""));
        }

        [Fact]
        public void C2_GeneralSettingsAreSaved()
        {
            S.Do("menu CALLAZA_AB_NastaveniaS", "set active CALLAZA_EWLIC https://licence.example", "set active CALLAZA_ESUPE support@mail.example", "click active 1");
            // DFLBU was not set and is saved as N; the row survives the close, and
            // GetNastaveniaMain reads the saved support value back.
            Assert.Equal("https://licence.example/support@mail.example/N", F.Scalar("SELECT \"U_CALLAZA_WLIC\" || '/' || \"U_CALLAZA_SUPE\" || '/' || \"U_CALLAZA_DFLBU\" FROM \"@CALLAZA_ABNAS\""));
            S.CloseForms();
            Assert.Equal("1", F.Scalar("SELECT COUNT(*) FROM \"@CALLAZA_ABNAS\""));
            // the support e-mail is the partner's address of a licence request
            Assert.Equal("support@mail.example", S.AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaMain("U_CALLAZA_SUPE"));
        }

        [Fact]
        public void D1_ReportUserStopsAtThePasswordThatCanNotBeEncrypted()
        {
            int mark = F.Out.Mark;
            S.Do("menu CALLAZA_AB_NastaveniaX");
            Assert.Equal("CALLAZA_FDNASXX", S.Form.TypeEx);
            // The report-user form reports at opening that it has no encryption key.
            Assert.Contains("The encryption key is not available", F.Out.Since(mark));
            mark = F.Out.Mark;
            // Item 1 without a password stops at the password message.
            S.Do("set active CALLAZA_ERPTN rptuser", "click active 1");
            Assert.Contains("[message] Vyplňte heslo.", F.Out.Since(mark));
            S.Do("set active CALLAZA_ERPTP Heslo123", "set active CALLAZA_ERPTP1 Heslo123", "click active 1");
            // A matching password and confirmation still save nothing. MAX over no rows gives
            // NULL, and COALESCE turns that into "".
            Assert.Equal("", F.Scalar("SELECT COALESCE(MAX(\"U_CALLAZA_RPTN\"), '') FROM \"@CALLAZA_XXNAS\""));
            S.CloseForms();
        }

        [Fact]
        public void E1_RestartWithConflictingLocalizationsListsThem()
        {
            // Adds a segment row for another add-on code, KB with localization CZ, under a Code
            // that the finally block deletes again.
            F.Exec("INSERT INTO \"@CALLAZA_SEGMXX\" (\"Code\", \"Name\", \"U_CALLAZA_SGCODE\", \"U_CALLAZA_CLC\") VALUES ('99999999', '99999999', 'KB', 'CZ')");
            try
            {
                int mark = F.Out.Mark;
                // Starts a new client, main add-on and TestSegment on the same database and
                // replaces F.S, so from here S is the restarted session.
                F.S = F.Start();
                Assert.Contains("AB:SK", F.Out.Since(mark));
                Assert.Contains("KB:CZ", F.Out.Since(mark));
                Assert.Equal("SK", S.AddOn.CALLAZA_p_CLCReq);
                // After the restart, AB keeps SK, the add-on passes because the upgrade already
                // ran, and the segment is active because A5 set SGACT to Y.
                Assert.True(S.AddOn.CALLAZA_p_AddOnAllOK);
                Assert.True(S.Segment.CALLAZA_p_AddOnActive);
            }
            finally
            {
                F.Exec("DELETE FROM \"@CALLAZA_SEGMXX\" WHERE \"Code\" = '99999999'");
            }
        }

        [Fact]
        public void E2_RecordNavigationOnAClientFormPausesTheSegmentsMenuEvents()
        {
            S.Do("open 139");
            // Opens client form 139 and sends menu 1288 on it; only the segment's counter is
            // checked afterwards.
            S.Do("menu 1288");
            int paused = S.Segment.MenuEvents;
            S.Do("menu TESTSEG_1");
            // The count stays the same right after the navigation and rises by exactly one after
            // 5.5 s, so the pause ends within that time.
            Assert.Equal(paused, S.Segment.MenuEvents);
            Thread.Sleep(5500);
            S.Do("menu TESTSEG_1");
            Assert.Equal(paused + 1, S.Segment.MenuEvents);
            // The client form is closed with "close active" so that E2 leaves no form of its own
            // open.
            S.Do("close active");
        }
    }
}
