/*
 * Sets up one add-on inside a shared main add-on framework. The constructor copies its identity
 * into the main add-on object and reads embedded XML resources. It then creates the business
 * object, loads administration settings, and runs licence and database-version checks; these
 * decide whether the first form and the event handlers are registered. The main add-on object and
 * its segment table are shared state, and results such as AddOnAllOK and the action string are
 * written back to it. Later the framework calls the overrides here to build menus and forms by
 * name, to put the currency into form definitions, and to react to language changes or shutdown.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Data;
using System.Reflection;

using CALLAZA;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.MainAddOn;


namespace CALLAZA.QUAMEZO
{
    public class CALLAZA_AddOn : CALLAZA.Base.AddOn.CALLAZA_AddOn
    {
        /// <summary>
        /// Prefix for every embedded resource name; the trailing dot lets it be joined straight to
        /// names such as "Resources.CALLAZA_OB.xml".
        /// </summary>
        private string callaza_i_sProjectNamespace = "CALLAZA.QUAMEZO.";
        private string callaza_i_sFormName = "CALLAZA_AddOn";
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Starts empty, but the constructor replaces it with the main add-on's segments table,
        /// which the licence checks read.
        /// </summary>
        private Hashtable callaza_i_htSegmentsInfo = new Hashtable();
        /// <summary>
        /// Company, SP, OB, main add-on and module resources: SP, OB and module are read with the
        /// encrypted flag set, company and main add-on are read as plain XML.
        /// </summary>
        private string callaza_i_sResourceCompany = "Resources.CALLAZA_Company.xml";
        private string callaza_i_sResourceSP = "Resources.CALLAZA_SP_H.xml";
        private string callaza_i_sResourceOB = "Resources.CALLAZA_OB.xml";
        private string callaza_i_sResourceAddOn = "Resources.CALLAZA_MainAddon.xml";
        private string callaza_i_sResourceModul = "Resources.CALLAZA_MainModul.xml";
        /// <summary>
        /// Filled by CALLAZA_m_GetDBInfo from CALLAZA_p_TableVERXX just before the installed
        /// versions are looked up.
        /// </summary>
        private string callaza_i_sAddOnVersionTable = string.Empty;
        /// <summary>
        /// Local currency, home country and system currency stay empty until the constructor fills
        /// them through CALLAZA_m_GetAdminInfo.
        /// </summary>
        private string callaza_i_sLocalCurrency = "";
        private string callaza_i_sHomeCountry = "";
        private string callaza_i_sSystemCurrency = "";

        private CALLAZA_MainAddOn callaza_i_clsMainAddOn;
        private CALLAZA_Bussiness callaza_i_clsBussiness;
        /// <summary>
        /// Set by CALLAZA_m_DirectIndirectRate; the two flags below it are set by the version check
        /// and CALLAZA_m_GetDBInfo.
        /// </summary>
        private bool callaza_i_bDirectRate;
        private bool callaza_i_bFunctionality88;
        private bool callaza_i_bExist88MainAddOn;
        /// <summary>
        /// Read in CALLAZA_m_GetDBInfo but given no value in this class, so it keeps the default
        /// false unless set elsewhere.
        /// </summary>
        private bool callaza_i_bCompanyForceGen;

        /// <summary>
        /// Every argument is handed to the base class first, so base properties such as
        /// CALLAZA_p_AddOnStartUpPath are already set when the body copies them.
        /// </summary>
        public CALLAZA_AddOn (string callaza_a_sMainCode, CALLAZA_MainAddOn callaza_a_clsMainAddOn, string callaza_a_sAddOnName, string callaza_a_sAddOnPrefix, string callaza_a_sConnectMode, string callaza_a_sApplicationStartUpPath, string callaza_a_sFormsDirectory, string callaza_a_sMenuDirectory, string callaza_a_sCodeListDirectory, string callaza_a_sHelpDirectory, string callaza_a_sMessagesDirectory, string callaza_a_sReportsDirectory, string callaza_a_sRptDirectory, string callaza_a_sSchemaDirectory, string callaza_a_sSqlSourceDirectory, string callaza_a_sImagesDirectory, string callaza_a_sTemplatesDirectory, string callaza_a_sPrefixNamespace2, string callaza_a_sAddOnCode, int callaza_a_iTablePrefix)
        :base(callaza_a_sMainCode, callaza_a_clsMainAddOn, callaza_a_sAddOnName, callaza_a_sAddOnPrefix, callaza_a_sConnectMode, callaza_a_sApplicationStartUpPath, callaza_a_sFormsDirectory, callaza_a_sMenuDirectory, callaza_a_sCodeListDirectory, callaza_a_sHelpDirectory, callaza_a_sMessagesDirectory, callaza_a_sReportsDirectory, callaza_a_sRptDirectory, callaza_a_sSchemaDirectory, callaza_a_sSqlSourceDirectory, callaza_a_sImagesDirectory, callaza_a_sTemplatesDirectory, callaza_a_sPrefixNamespace2, callaza_a_sAddOnCode, callaza_a_iTablePrefix)
        {
            callaza_i_clsMainAddOn = callaza_a_clsMainAddOn;
            // Marks this add-on as the one starting in the shared main add-on object; the action
            // stays "START" until the licence check changes it.
            callaza_i_clsMainAddOn.CALLAZA_p_AddOnCode = callaza_a_sAddOnCode;
            callaza_i_clsMainAddOn.CALLAZA_p_AddOnName = callaza_a_sAddOnName;
            callaza_i_clsMainAddOn.CALLAZA_p_Action = "START";
            callaza_i_clsMainAddOn.CALLAZA_p_AddOnStartUpPath = CALLAZA_p_AddOnStartUpPath;

            // Set before any resource is read, because the base class uses the namespace to find
            // types and resources for this project.
            CALLAZA_p_ProjectNamespace = callaza_i_sProjectNamespace;

            // Replaces the empty initial table with the main add-on's segments table, which
            // CALLAZA_m_GeneralCompanyInfo passes to both licence checks.
            callaza_i_htSegmentsInfo = callaza_i_clsMainAddOn.CALLAZA_p_SegmentsInfo;

            // Fills owner, version and file-version properties that the database and licence
            // checks below compare against.
            CALLAZA_m_GetAddOnInfo();
            // Passing true turns security on in every mode; it must come before any resource read
            // with the encrypted flag, since CALLAZA_p_Sec decides whether decryption happens.
            CALLAZA_m_SetSecurity(true);
            CALLAZA_m_HandleUserForms(true);

            // From here on CALLAZA_p_Bussiness is non-null; every step below goes through it, so
            // none of them can be moved above this line.
            callaza_i_clsBussiness = new CALLAZA_Bussiness(this);

            // Messages are read before the licence check so its error text can be looked up.
            CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();
            CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("LocalCurrency", ref callaza_i_sLocalCurrency);
            CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Country", ref callaza_i_sHomeCountry);

            // Needs the business object for the admin lookup, so it cannot run earlier.
            CALLAZA_m_DirectIndirectRate();
            // The version number is compared as a plain integer, so any company version above
            // 880000 turns on the 8.8 behaviour exposed through CALLAZA_p_Functionality88.
            callaza_i_bFunctionality88 = CALLAZA_p_SboCompany.Version > 880000;
            CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("SystemCurrency", ref callaza_i_sSystemCurrency);
            // Runs last because it needs the owner, the security flag, the segments table and the
            // business object; it sets the action string tested below.
            CALLAZA_m_GeneralCompanyInfo();

            // Only CALLAZA_m_GeneralCompanyInfo sets the action to "CONTINUE", and only when the
            // licence checks pass; otherwise it stays "START" or becomes "EXIT", and no form or
            // event registration happens.
            if (callaza_i_clsMainAddOn.CALLAZA_p_Action == "CONTINUE")
            {
                // The first form is created and events are registered only on the "CONTINUE" path,
                // so a failed licence leaves the add-on without UI hooks.
                CALLAZA_m_CreateForm("CALLAZA_SAPFORM", this);
                CALLAZA_m_RegistryEvents(true, true, true, false, false);
           }
        }

        /// <summary>
        /// Gives forms and the business object access to the shared main add-on state.
        /// </summary>
        public CALLAZA.Base.MainAddOn.CALLAZA_MainAddOn CALLAZA_p_MainAddOn
        {
            get { return callaza_i_clsMainAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBussiness; }
        }

        /// <summary>
        /// Holds the value read in the constructor; it is empty before that point, and
        /// CALLAZA_m_AssignSboFormEvent uses it to fill forms.
        /// </summary>
        public string CALLAZA_p_LocalCurrency
        {
            get { return callaza_i_sLocalCurrency; }
        }

        public string CALLAZA_p_HomeCountry
        {
            get { return callaza_i_sHomeCountry; }
        }

        /// <summary>
        /// True only when the admin setting equals the text of BoYesNoEnum.tYES, as compared in
        /// CALLAZA_m_DirectIndirectRate.
        /// </summary>
        public bool CALLAZA_p_DirectRate
        {
            get { return callaza_i_bDirectRate; }
        }

        public bool CALLAZA_p_Functionality88
        {
            get { return callaza_i_bFunctionality88; }
        }

        public string CALLAZA_p_SystemCurrency
        {
            get { return callaza_i_sSystemCurrency; }
        }

        /// <summary>
        /// Stores the new menu in CALLAZA_p_Menu as well as returning it; CALLAZA_m_LanguageChanged
        /// reloads it through that property.
        /// </summary>
        protected override CALLAZA.Base.Menu.CALLAZA_Menu CALLAZA_m_LoaderCallazaMenu(string callaza_a_sMenuName)
        {
            CALLAZA_p_Menu = new CALLAZA_SAPMENUX(this, callaza_a_sMenuName);
            return CALLAZA_p_Menu;
        }

        /// <summary>
        /// Disconnects, writes a stop line to the debug log if one was opened, closes it and ends
        /// the Windows Forms message loop, which stops the add-on process.
        /// </summary>
        protected override void CALLAZA_m_CompanyChanged()
        {
            CALLAZA_m_CompanyDisconnect();
            if (CALLAZA_p_LogDEBUGDF != null)
            {
                // Same layout as the start line: invariant timestamp, add-on code, a label padded
                // to 16 characters, then 20 dashes instead of 20 equals signs, so stops and starts
                // differ in the log.
                CALLAZA_p_LogDEBUGDF.WriteLine(DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo) + "\t" + CALLAZA_p_AddOnCode + "\t" + "Stop Add-on".PadRight(16) + "\t" + "".PadRight(20, '-'));
                CALLAZA_p_LogDEBUGDF.Close();
            }
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Same shutdown steps as a company change: disconnect, close the debug log if open, exit.
        /// </summary>
        protected override void CALLAZA_m_ServerTerminition()
        {
            CALLAZA_m_CompanyDisconnect();
            if (CALLAZA_p_LogDEBUGDF != null)
            {
                CALLAZA_p_LogDEBUGDF.WriteLine(DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo) + "\t" + CALLAZA_p_AddOnCode + "\t" + "Stop Add-on".PadRight(16) + "\t" + "".PadRight(20, '-'));
                CALLAZA_p_LogDEBUGDF.Close();
            }
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Same shutdown steps as the other two termination handlers.
        /// </summary>
        protected override void CALLAZA_m_ShutDown()
        {
            CALLAZA_m_CompanyDisconnect();
            if (CALLAZA_p_LogDEBUGDF != null)
            {
                CALLAZA_p_LogDEBUGDF.WriteLine(DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo) + "\t" + CALLAZA_p_AddOnCode + "\t" + "Stop Add-on".PadRight(16) + "\t" + "".PadRight(20, '-'));
                CALLAZA_p_LogDEBUGDF.Close();
            }
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Base handling runs first; the menu is then rebuilt so its texts follow the new language.
        /// </summary>
        protected override void CALLAZA_m_LanguageChanged()
        {
            base.CALLAZA_m_LanguageChanged();

            CALLAZA_p_Menu.CALLAZA_m_LoadCallazaMenu();

            // Once all segments are upgraded, the listed upgrade-related menu entries under this
            // add-on's prefix are removed again, because the menu reload above may have added them
            // back.
            if (callaza_i_clsMainAddOn.CALLAZA_p_AllSegmentsUpgraded)
            {
                CALLAZA_p_Bussiness.CALLAZA_m_DeleteMenuItem(CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOnCode + "_", "3328;43523;AddOnA;Aktualizacia;UpgradeN");
            }

            // Standard messages are re-read so later message boxes use the new language.
            CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();

            if (callaza_i_clsMainAddOn.CALLAZA_p_Segments.Count > 0)
            {
                foreach (var kvpSegment in callaza_i_clsMainAddOn.CALLAZA_p_Segments)
                {
                    // Only the first entry of each segment's list is told about the language
                    // change.
                    kvpSegment.Value[0].CALLAZA_p_Class.CALLAZA_m_LanguageChangedSegment();
                }
            }
        }

        /// <summary>
        /// Any start-up path containing "\DEBUG\" in any letter case forces DEBUG mode. The mode is
        /// then copied to the main add-on so both objects agree.
        /// </summary>
        private void CALLAZA_m_SetSecurity(bool callaza_a_bSecurity)
        {
            if (CALLAZA_p_AddOnStartUpPath.ToUpper().IndexOf(@"\DEBUG\") > -1)
            {
                CALLAZA_p_ApplicationMode = "DEBUG";
            }

            callaza_i_clsMainAddOn.CALLAZA_p_ApplicationMode = CALLAZA_p_ApplicationMode;

            // Only DEBUGDF mode opens the log; it appends to DEBUGDF.LOG in the reports directory
            // and shares the writer with the main add-on, which the shutdown handlers later close.
            if (CALLAZA_p_ApplicationMode == "DEBUGDF")
            {
                CALLAZA_p_LogDEBUGDF = new StreamWriter(CALLAZA_p_ReportsDirectoryPath + "DEBUGDF.LOG", true);
                callaza_i_clsMainAddOn.CALLAZA_p_LogDEBUGDF = CALLAZA_p_LogDEBUGDF;
                CALLAZA_p_LogDEBUGDF.WriteLine(DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo) + "\t" + CALLAZA_p_AddOnCode + "\t" + "Start Add-on".PadRight(16) + "\t" + "".PadRight(20, '='));
                // Flushed at once so the start line is on disk even if the add-on stops without
                // reaching a shutdown handler.
                CALLAZA_p_LogDEBUGDF.Flush();
            }

            // Either condition sets CALLAZA_p_Sec; nothing here ever clears it.
            if (callaza_a_bSecurity || CALLAZA_p_ApplicationMode == "RELEASE")
            {
                CALLAZA_p_Sec = true;
            }
        }

        /// <summary>
        /// Reads an embedded XML resource into a DataSet. The resource name is the project
        /// namespace plus the given name, for example "CALLAZA.QUAMEZO." +
        /// "Resources.CALLAZA_OB.xml". Returns null when no resource has that name.
        /// </summary>
        private DataSet CALLAZA_m_GetResourceDataset(string callaza_a_sResourceName, bool callaza_a_bCrypted)
        {
            string sResourceName = "";
            DataSet objDataSet = null;
            Stream objStream = null;
            try
            {
                Assembly asmThisExe = Assembly.GetExecutingAssembly();
                sResourceName = callaza_i_sProjectNamespace + callaza_a_sResourceName;
                objStream = asmThisExe.GetManifestResourceStream(sResourceName);

                if (objStream != null)
                {
                    // Decryption needs both the flag and security; with security off, an encrypted
                    // resource is parsed as if it were plain XML. The decrypt call goes through
                    // CALLAZA_p_Bussiness, so this branch only works after the business object
                    // exists.
                    if (callaza_a_bCrypted && CALLAZA_p_Sec)
                    {
                        string sDecryptedString = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", objStream);
                        objStream.Close();
                        StringReader objStrReader = new StringReader(sDecryptedString);
                        objDataSet = new DataSet();
                        objDataSet.ReadXml(objStrReader, XmlReadMode.Auto);
                        objStrReader.Close();
                    }
                    else
                    {
                        objDataSet = new DataSet();
                        objDataSet.ReadXml(objStream, XmlReadMode.Auto);
                        objStream.Close();
                    }
                }
            }
            catch (Exception err)
            {
                // Any read or parse error is passed to the caller; no partial DataSet is returned.
                throw err;
            }
            finally
            {
            }
            return objDataSet;
        }

        /// <summary>
        /// Runs in the constructor before the business object is created, so it must not touch
        /// CALLAZA_p_Bussiness; the main add-on resource is read unencrypted for this reason.
        /// </summary>
        private void CALLAZA_m_GetAddOnInfo()
        {
            try
            {
                DataSet objDataSet = CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn, false);
                if (objDataSet != null)
                {
                    CALLAZA_p_AddOnDataset = objDataSet;
                    // Assumes the MainAddon table exists with at least one row; only the first row
                    // is read.
                    DataRow drwAddonInfo = objDataSet.Tables["MainAddon"].Rows[0];
                    CALLAZA_p_AddOnOwner = drwAddonInfo["mainowner"].ToString();
                    CALLAZA_p_AddOnOldPath = drwAddonInfo["mainpath"].ToString();
                    // The old name is taken from the current name, so the two match after this
                    // call.
                    CALLAZA_p_AddOnOldName = CALLAZA_p_AddOnName;
                    CALLAZA_p_AddOnVersion = drwAddonInfo["mainaddonversion"].ToString();
                    CALLAZA_p_CompanyFileVersion = drwAddonInfo["maincmpversion"].ToString();
                    CALLAZA_p_CompanySPFileVersion = drwAddonInfo["mainspversion"].ToString();
                    CALLAZA_p_CompanyOBFileVersion = drwAddonInfo["mainobversion"].ToString();
                    // The TDB file version is fixed to "H", which CALLAZA_m_GetDBInfo compares
                    // with the installed "tdb" value.
                    CALLAZA_p_CompanyTDBFileVersion = "H";
                    objDataSet.Dispose();
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// All result flags are reset first, so a failure part-way through leaves the add-on marked
        /// not OK and the upgrade marked not completed.
        /// </summary>
        private void CALLAZA_m_GetDBInfo()
        {
            callaza_i_bExist88MainAddOn = false;
            CALLAZA_p_AddonVersionChanged = false;
            CALLAZA_p_CompanyTestOK = false;
            CALLAZA_p_CompanySPTestOK = false;
            CALLAZA_p_CompanyOBTestOK = false;
            CALLAZA_p_CompanyCLTestOK = false;
            CALLAZA_p_CompanyCLVersionEx = "";
            CALLAZA_p_CompanyCLVersionReq = "";
            CALLAZA_p_CompanyTDBTestOK = false;
            CALLAZA_p_AddOnWasAllOK = false;
            CALLAZA_p_AddOnWasActive = false;
            CALLAZA_p_AddOnAllOK = false;
            CALLAZA_p_AddOnActive = false;
            callaza_i_clsMainAddOn.CALLAZA_p_AllSegmentsUpgraded = false;
            callaza_i_clsMainAddOn.CALLAZA_p_UpgradeNotCompleted = true;
            callaza_i_clsMainAddOn.CALLAZA_p_AddOnAllOK = CALLAZA_p_AddOnAllOK;

            try
            {
                string sAddOnInstVersion = "";
                string sSPInstVersion = "";
                string sOBInstVersion = "";
                string sTDBInstVersion = "";

                DataSet objDataSet = null;
                Hashtable objVersions = new Hashtable();

                callaza_i_sAddOnVersionTable = CALLAZA_p_TableVERXX;
                // Returns whether a version row exists for this add-on code and fills objVersions
                // with the installed values.
                callaza_i_bExist88MainAddOn = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable88(callaza_i_sAddOnVersionTable, CALLAZA_p_AddOnCode, true, ref objVersions, false);

                if (callaza_i_bExist88MainAddOn)
                {
                    // When no version row exists these keep their empty values, so the add-on
                    // version counts as changed unless the file version is also empty.
                    sAddOnInstVersion = objVersions["ad"].ToString();
                    sSPInstVersion = objVersions["sp"].ToString();
                    sOBInstVersion = objVersions["ob"].ToString();
                    sTDBInstVersion = objVersions["tdb"].ToString();
                    CALLAZA_p_CompanyCLVersionEx = objVersions["cl"].ToString();
                    CALLAZA_p_AddOnWasActive = objVersions["akt"].ToString() == "Y";
                }

                // Example: file version "2.1" and installed "2.0" gives true, which forces a full
                // company test and later makes AddOnAllOK false.
                CALLAZA_p_AddonVersionChanged = sAddOnInstVersion != CALLAZA_p_AddOnVersion;

                objDataSet = CALLAZA_m_GetResourceDataset(callaza_i_sResourceCompany, false);
                if (objDataSet != null)
                {
                    CALLAZA_p_CompanyDataset = objDataSet;

                    // When the version is unchanged the company structure is taken as OK without
                    // running CALLAZA_m_TestCompany.
                    if (!CALLAZA_p_AddonVersionChanged)
                    {
                        CALLAZA_p_CompanyTestOK = true;
                    }
                    else
                    {
                        CALLAZA_p_CompanyTestOK = CALLAZA_m_TestCompany(objDataSet);
                    }
                }

                // An empty required SP version means no requirement, so the test passes; otherwise
                // the installed SP version must match exactly. The OB test below follows the same
                // rule.
                CALLAZA_p_CompanySPTestOK = CALLAZA_p_CompanySPFileVersion == "" || sSPInstVersion == CALLAZA_p_CompanySPFileVersion;
                objDataSet = CALLAZA_m_GetResourceDataset(callaza_i_sResourceSP, true);
                if (objDataSet != null)
                {
                    CALLAZA_p_SPDataset = objDataSet;
                }

                CALLAZA_p_CompanyOBTestOK = CALLAZA_p_CompanyOBFileVersion == "" || sOBInstVersion == CALLAZA_p_CompanyOBFileVersion;
                objDataSet = CALLAZA_m_GetResourceDataset(callaza_i_sResourceOB, true);
                if (objDataSet != null)
                {
                    CALLAZA_p_OBDataset = objDataSet;
                }

                objDataSet = CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn, false);
                if (objDataSet != null)
                {
                    // The first clversion row whose mainclspec equals the licence requirement set
                    // in CALLAZA_m_GeneralCompanyInfo gives the required version; with no match it
                    // stays empty and the test below passes.
                    if (objDataSet.Tables.Contains("clversion"))
                    {
                        foreach (DataRow drwVersion in objDataSet.Tables["clversion"].Rows)
                        {
                            string sVers = "";
                            if (drwVersion["mainclspec"].ToString() == CALLAZA_p_CLCReq)
                            {
                                sVers = drwVersion["version"].ToString();
                                CALLAZA_p_CompanyCLVersionReq = sVers;
                                break;
                            }
                        }
                    }
                }

                CALLAZA_p_CompanyCLTestOK = CALLAZA_p_CompanyCLVersionReq == "" || CALLAZA_p_CompanyCLVersionEx == CALLAZA_p_CompanyCLVersionReq;

                if (objDataSet != null)
                {
                    objDataSet.Dispose();
                }

                // Every test must pass and the version must be unchanged; CALLAZA_p_CLCTestOK
                // comes from the licence check made before this method.
                CALLAZA_p_AddOnAllOK = CALLAZA_p_CompanyTestOK && CALLAZA_p_CompanySPTestOK && CALLAZA_p_CompanyOBTestOK && CALLAZA_p_CompanyCLTestOK && CALLAZA_p_CLCTestOK && !CALLAZA_p_AddonVersionChanged;

                // A TDB file version of "" or "S" always passes; the fixed "H" passes only when
                // the installed tdb value is also "H".
                CALLAZA_p_CompanyTDBTestOK = CALLAZA_p_CompanyTDBFileVersion == "" || CALLAZA_p_CompanyTDBFileVersion == "S" || (CALLAZA_p_CompanyTDBFileVersion == "H" && sTDBInstVersion == "H");
                CALLAZA_p_AddOnAllOK = CALLAZA_p_AddOnAllOK && CALLAZA_p_CompanyTDBTestOK;

                // When forced generation is set and the company test passed while something else
                // failed, the company test is cleared so the company structure is built again.
                if (!CALLAZA_p_AddOnAllOK && CALLAZA_p_CompanyTestOK && callaza_i_bCompanyForceGen)
                {
                    CALLAZA_p_CompanyTestOK = false;
                }

                CALLAZA_p_AddOnWasAllOK = CALLAZA_p_AddOnAllOK;
                CALLAZA_p_AddOnActive = true;
                // The main add-on learns the outcome: all upgraded, and upgrade not completed, are
                // exact opposites here.
                callaza_i_clsMainAddOn.CALLAZA_p_AllSegmentsUpgraded = CALLAZA_p_AddOnAllOK;
                callaza_i_clsMainAddOn.CALLAZA_p_UpgradeNotCompleted = !CALLAZA_p_AddOnAllOK;
                callaza_i_clsMainAddOn.CALLAZA_p_AddOnAllOK = CALLAZA_p_AddOnAllOK;
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        private void CALLAZA_m_DirectIndirectRate()
        {
            string sRate = "";
            CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("DirectIndirectRate", ref sRate);
            // The comparison is with the enum member's name, "tYES", so any other stored text
            // gives false.
            callaza_i_bDirectRate = sRate == SAPbobsCOM.BoYesNoEnum.tYES.ToString();
        }

        private void CALLAZA_m_GeneralCompanyInfo()
        {
            // Both licence checks must pass unless test mode applies; in any mode other than
            // RELEASE test mode is on, and the test-mode file is only read in RELEASE.
            bool bSARIVerified = CALLAZA_p_Bussiness.CALLAZA_m_CheckSARI(callaza_i_htSegmentsInfo);
            bool bSARIVerifiedNS = CALLAZA_p_Bussiness.CALLAZA_m_CheckSARI_NS(CALLAZA_p_AddOnOwner);
            bool bTestMode = (CALLAZA_p_ApplicationMode != "RELEASE") || CALLAZA_m_CheckTestMode();
            if ((bSARIVerified && bSARIVerifiedNS) || bTestMode)
            {
                string sCLFree = "";
                string sCLRequired = "";
                // Fills the free and required licence values used for the module flags and the
                // database check.
                if (CALLAZA_p_Bussiness.CALLAZA_m_CheckCLC(callaza_i_htSegmentsInfo, ref sCLFree, ref sCLRequired))
                {
                    callaza_i_clsMainAddOn.CALLAZA_p_Action = "CONTINUE";
                    CALLAZA_p_CLCReq = sCLRequired;
                    CALLAZA_p_CLCEx = sCLFree;
                    CALLAZA_p_CLCTestOK = true;

                    // Must run after CALLAZA_p_CLCReq and CALLAZA_p_CLCTestOK are set, because the
                    // database check compares against them.
                    CALLAZA_m_GetDBInfo();

                    Hashtable htbModuls = new Hashtable();

                    DataSet objDataSet = CALLAZA_m_GetResourceDataset(callaza_i_sResourceModul, true);
                    if (objDataSet != null)
                    {
                        string sModulFree = "";

                        if (objDataSet.Tables.Contains("modul"))
                        {
                            // Only rows for the current message language are taken, sorted by id.
                            foreach (DataRow drwModul in objDataSet.Tables["modul"].Select("lng='" + CALLAZA_p_MessagesLng + "'", "id"))
                            {
                                if (objDataSet.Tables["modul"].Columns.Contains("clfree"))
                                {
                                    // A module is free ("Y") when its clfree matches the licence
                                    // value; an empty clfree falls back to the row's free column;
                                    // any other clfree makes it "N".
                                    if (drwModul["clfree"].ToString() == CALLAZA_p_CLCEx)
                                    {
                                        sModulFree = "Y";
                                    }
                                    else if (drwModul["clfree"].ToString() == "")
                                    {
                                        sModulFree = drwModul["free"].ToString();
                                    }
                                    else
                                    {
                                        sModulFree = "N";
                                    }
                                }
                                else
                                {
                                    sModulFree = drwModul["free"].ToString();
                                }
                                // Each value is "free;demo;description;atab;acod;apref", for
                                // example "Y;N;Text;T1;C1;P1". A code that appears twice for one
                                // language makes Hashtable.Add throw.
                                htbModuls.Add(drwModul["code"].ToString(), sModulFree + ";" + drwModul["demo"].ToString() + ";" + drwModul["description"].ToString()
                                                                         + ";" + drwModul["atab"].ToString() + ";" + drwModul["acod"].ToString() + ";" + drwModul["apref"].ToString());
                            }
                        }
                        objDataSet.Dispose();
                    }
                    CALLAZA_p_Moduls = htbModuls;
                    // Has no statements; it runs after the modules are stored and before the menu
                    // is refreshed.
                    CALLAZA_m_AddOnSpecific();
                    CALLAZA_m_RefreshMenu();
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GeneralCompanyInfo_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOnName);
                    // The same message is shown whichever check failed; %par1% becomes the add-on
                    // name.
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    callaza_i_clsMainAddOn.CALLAZA_p_Action = "EXIT";
                }
            }
            else
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GeneralCompanyInfo_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOnName);
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                callaza_i_clsMainAddOn.CALLAZA_p_Action = "EXIT";
            }
        }

        /// <summary>
        /// Looks for CALLAZA_TestMode.txt in the start-up path. Each line is upper-cased and read
        /// as "MODE=VALUE;DB=list". Example: "DEBUG=1;DB=*" turns test mode on for any company, and
        /// "DEBUG=1;DB=A,B" only for databases named A or B.
        /// </summary>
        private bool CALLAZA_m_CheckTestMode()
        {
            bool bTestMode = false;
            string sFileName = CALLAZA_p_AddOnStartUpPath + "CALLAZA_TestMode.txt";
            if (File.Exists(sFileName))
            {
                try
                {
                    string sLine;
                    string[] sLines;
                    string sMode = "";
                    string sModeVal = "";
                    string sCon = "";
                    string[] sDBs = null;
                    using (StreamReader objRdr = new StreamReader(sFileName))
                    {
                        // Reading stops at the first blank line. Any exception, including one
                        // raised at the end of the file, is caught below, and the value found so
                        // far is returned.
                        while (((sLine = objRdr.ReadLine().Trim().ToUpper()).Length) > 0)
                        {
                            if (sLine != "")
                            {
                                sLines = sLine.Split(new char[] { ';' });
                                // A line without exactly one ';' keeps the mode and database list
                                // from the previous line.
                                if (sLines.Length == 2)
                                {
                                    string[] sModes = sLines[0].Split(new char[] { '=' });
                                    sMode = sModes[0].Trim();
                                    sModeVal = sModes[1].Trim();

                                    string[] sCons = sLines[1].Split(new char[] { '=' });
                                    sCon = sCons[0].Trim();
                                    sDBs = sCons[1].Split(new char[] { ',' });
                                }

                                if (sMode == "DEBUG" && sModeVal == "1" && sCon == "DB")
                                {
                                    for (int i = 0; i < sDBs.Length; i++)
                                    {
                                        if (sDBs[i].Trim() == "*" || sDBs[i].Trim() == CALLAZA_p_SboCompany.CompanyDB)
                                        {
                                            bTestMode = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (bTestMode)
                            {
                                break;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return bTestMode;
        }

        /// <summary>
        /// Form names are matched without regard to case. An unknown name leaves CALLAZA_p_Form
        /// unchanged and returns the form created earlier.
        /// </summary>
        protected override CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string callaza_a_sFormName, object callaza_a_ParentObject)
        {
            try
            {
                // Matching ignores case; an unknown name creates nothing and returns whatever
                // CALLAZA_p_Form already held.
                switch (callaza_a_sFormName.ToUpper())
                {
                    case "CALLAZA_SAPFORM":
                        CALLAZA_p_Form = new CALLAZA_SAPFORM(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                    case "CALLAZA_FDNASX":
                        CALLAZA_p_Form = new CALLAZA_FDNASX(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                    case "CALLAZA_FDNASXX":
                        CALLAZA_p_Form = new CALLAZA_FDNASXX(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                    case "CALLAZA_FDLICX":
                        CALLAZA_p_Form = new CALLAZA_FDLICX(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                    case "CALLAZA_FDLICRX":
                        CALLAZA_p_Form = new CALLAZA_FDLICRX(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                    case "CALLAZA_FDLICPX":
                        CALLAZA_p_Form = new CALLAZA_FDLICPX(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                    case "CALLAZA_FDLICMX":
                        CALLAZA_p_Form = new CALLAZA_FDLICMX(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                    case "CALLAZA_DBGENERX":
                        CALLAZA_p_Form = new CALLAZA_DBGENERX(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;
                    case "CALLAZA_DBGENERXM":
                        CALLAZA_p_Form = new CALLAZA_DBGENERXM(this, callaza_a_sFormName, callaza_a_ParentObject);
                        break;

                }
            }
            catch (Exception err)
            {
                throw err;
            }
            return CALLAZA_p_Form;
        }

        protected override string CALLAZA_m_AssignSboFormEvent(string callaza_a_sFormSRF)
        {
            // Each "€€€" in the form definition becomes the local currency code, for example
            // "Price (€€€)" becomes "Price (EUR)" when the local currency is EUR.
            return callaza_a_sFormSRF.Replace("€€€", callaza_i_sLocalCurrency);
        }

        private void CALLAZA_m_AddOnSpecific()
        {
        }
    }
}
