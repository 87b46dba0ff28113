/*
 * Sets up the BANKA add-on segment on top of the base add-on. The constructor reads XML resources
 * embedded in the assembly, copies the run mode and company settings from the main add-on, and
 * compares the version data stored in the company with the versions listed in those resources.
 * Only when every check passes and the company already had the segment marked active does it
 * refresh the menu, create the CALLAZA_SAPFORM form and register event handlers. Some resources
 * are decrypted through the business object, so that object is created after the unencrypted
 * add-on resource is read and before any encrypted one. Forms are built by name in
 * CALLAZA_m_LoaderCallazaForms, and CALLAZA_m_AssignSboFormEvent puts the local currency into form
 * text.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using CALLAZA.Base.MainAddOn;
using CALLAZA.Base;

namespace CALLAZA.BANKA
{
  public partial class CALLAZA_AddOn : CALLAZA.Base.AddOn.CALLAZA_AddOn
  {
    private string callaza_i_sProjectNamespace, callaza_i_sErrMsg, callaza_i_sCurrentFormName, callaza_i_sAddOnVersionTable, callaza_i_sLocalCurrency, callaza_i_sHomeCountry, callaza_i_sAccountSegmentsSeparator;
    /// <summary>
    /// These are names relative to the project namespace; CALLAZA_m_GetResourceDataset puts
    /// callaza_i_sProjectNamespace in front of each before it looks up the manifest resource.
    /// </summary>
    private string callaza_i_sResourceCompany, callaza_i_sResourceSP, callaza_i_sResourceOB, callaza_i_sResourceAddOn, callaza_i_sResourceModul, callaza_i_sResourceRpt;
    private CALLAZA_Bussiness callaza_i_clsBussiness;
    /// <summary>
    /// callaza_i_bExist88MainAddOn and callaza_i_bExist2007 record which version table
    /// CALLAZA_m_GetDBInfo found. callaza_i_bCompanyForceGen is read only in that method's final
    /// step.
    /// </summary>
    private bool callaza_i_bDirectRate, callaza_i_bFunctionality88, callaza_i_bEnableAccountSegmentation, callaza_i_bExist88MainAddOn, callaza_i_bExist2007, callaza_i_bCompanyForceGen;

    /// <summary>
    /// Every parameter goes to the base constructor unchanged. The body then runs its set-up steps
    /// in a fixed order, and each step reads state left by the one before it.
    /// </summary>
    public CALLAZA_AddOn(string callaza_a_sMainCode, CALLAZA_MainAddOn callaza_a_clsMainAddOn, string callaza_a_sAddOnName, string callaza_a_sAddOnPrefix, string callaza_a_sConnectMode,
                     string callaza_a_sApplicationStartUpPath, string callaza_a_sFormsDirectory, string callaza_a_sMenuDirectory,
                     string callaza_a_sCodeListDirectory, string callaza_a_sHelpDirectory, string callaza_a_sMessagesDirectory,
                     string callaza_a_sReportsDirectory, string callaza_a_sRptDirectory, string callaza_a_sSchemaDirectory,
                     string callaza_a_sSqlSourceDirectory, string callaza_a_sImagesDirectory, string callaza_a_sTemplatesDirectory,
                     string callaza_a_sPrefixNamespace2, string callaza_a_sAddOnCode, int callaza_a_iTablePrefix)
      : base(callaza_a_sMainCode, callaza_a_clsMainAddOn, callaza_a_sAddOnName, callaza_a_sAddOnPrefix, callaza_a_sConnectMode,
             callaza_a_sApplicationStartUpPath, callaza_a_sFormsDirectory, callaza_a_sMenuDirectory,
             callaza_a_sCodeListDirectory, callaza_a_sHelpDirectory, callaza_a_sMessagesDirectory,
             callaza_a_sReportsDirectory, callaza_a_sRptDirectory, callaza_a_sSchemaDirectory,
             callaza_a_sSqlSourceDirectory, callaza_a_sImagesDirectory, callaza_a_sTemplatesDirectory, callaza_a_sPrefixNamespace2, callaza_a_sAddOnCode, callaza_a_iTablePrefix)
    {
      // The trailing dot matters, because resource names are appended to this string directly.
      callaza_i_sProjectNamespace = "CALLAZA.BANKA.";
      callaza_i_sErrMsg = String.Empty;

      // Company and Addon are read with the encryption flag false. SP, OB, Modul and Rpt are read
      // with it true, so they are decrypted while CALLAZA_p_Sec is set.
      callaza_i_sResourceCompany = "Resources.CALLAZA_Company.xml";

      callaza_i_sResourceSP = "Resources.CALLAZA_SP_H.xml";

      callaza_i_sResourceOB = "Resources.CALLAZA_OB.xml";

      callaza_i_sResourceAddOn = "Resources.CALLAZA_Addon.xml";

      callaza_i_sResourceModul = "Resources.CALLAZA_Modul.xml";

      callaza_i_sResourceRpt = "Resources.CALLAZA_Rpt.xml";

      callaza_i_sCurrentFormName = String.Empty;
      callaza_i_sAddOnVersionTable = String.Empty;

      // These stay empty until CALLAZA_m_GeneralCompanyInfo runs, so CALLAZA_m_AssignSboFormEvent
      // would remove the currency placeholder if a form were built before then.
      callaza_i_sLocalCurrency = "";
      callaza_i_sHomeCountry = "";

      // CALLAZA_m_AddOnSpecific replaces this with the admin setting, or with a single space when
      // that setting is empty.
      callaza_i_sAccountSegmentsSeparator = "";

      CALLAZA_p_ProjectNamespace = callaza_i_sProjectNamespace;

      //-----------------------------------------------------
      CALLAZA_m_GetAddOnInfo();
      // Security and the debug log must be set before any resource is read, because CALLAZA_p_Sec
      // decides whether encrypted resources are decrypted.
      CALLAZA_m_SetSecurity(true);
      CALLAZA_m_HandleUserForms(true);

      // Both version checks in CALLAZA_m_GetDBInfo and all decryption go through this object, so
      // it must exist before that method runs.
      callaza_i_clsBussiness = new CALLAZA.BANKA.CALLAZA_Bussiness(this);

      // Messages are read through the business object, so this call has to follow its creation.
      // CALLAZA_m_LanguageChangedSegment reads them again after a language change.
      CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();

      // The database check sets CALLAZA_p_AddOnActive, which the condition below depends on.
      CALLAZA_m_GetDBInfo();

      // The verification flag must be set before CALLAZA_m_UseDemoSetting reads it.
      CALLAZA_p_VerifyLicence = true;
      // Because the flag was just set to true, demo mode is switched off only if
      // CALLAZA_m_VerifyLicences returns true.
      CALLAZA_m_UseDemoSetting();

      // This runs after CALLAZA_m_GetDBInfo because the report filter uses CALLAZA_p_CLCReq set
      // there.
      CALLAZA_m_GeneralCompanyInfo();
      //-----------------------------------------------------
      CALLAZA_p_RegisteredAppEvent = true;
      CALLAZA_p_RegisteredMenuEvent = true;
      CALLAZA_p_RegisteredItemEvent = true;
      CALLAZA_p_RegisteredFormDataEvent = true;
      CALLAZA_p_RegisteredRightClickEvent = true;
      CALLAZA_p_RegisteredToolBarEventForSAPFORM = true;

      // CALLAZA_p_AddOnActive is true only when the company stored "akt" = "Y" and every version
      // test in CALLAZA_m_GetDBInfo passed. If either condition fails, no menu, form or handlers
      // are set up, although the Registered flags above stay true.
      if (callaza_a_clsMainAddOn.CALLAZA_p_AddOnAllOK && CALLAZA_p_AddOnActive)
      {
        CALLAZA_m_RefreshMenu();
        // The name matches the first case in CALLAZA_m_LoaderCallazaForms, and this instance is
        // passed as the parent object.
        CALLAZA_m_CreateForm(@"CALLAZA_SAPFORM", this);
        CALLAZA_m_RegistryEvents(CALLAZA_p_RegisteredAppEvent, CALLAZA_p_RegisteredMenuEvent, CALLAZA_p_RegisteredItemEvent, CALLAZA_p_RegisteredFormDataEvent, CALLAZA_p_RegisteredRightClickEvent);
        CALLAZA_m_RegistryEvents_StatusBarEvent(true);
      }
    }

    //---------------------------------------------------------------------------------------------------------

    public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsBussiness; } }

    /// <summary>
    /// CALLAZA_m_SetFormFocus sets this before it clicks an item.
    /// </summary>
    public string CALLAZA_p_CurrentFormName { set { callaza_i_sCurrentFormName = value; } get { return callaza_i_sCurrentFormName; } }

    /// <summary>
    /// This and the next three properties are read-only views of values copied from the main add-on
    /// in CALLAZA_m_GeneralCompanyInfo. They return empty or false until then.
    /// </summary>
    public string CALLAZA_p_LocalCurrency { get { return callaza_i_sLocalCurrency; } }

    public string CALLAZA_p_HomeCountry { get { return callaza_i_sHomeCountry; } }

    public bool CALLAZA_p_DirectRate { get { return callaza_i_bDirectRate; } }

    public bool CALLAZA_p_Functionality88 { get { return callaza_i_bFunctionality88; } }

    /// <summary>
    /// Set in CALLAZA_m_AddOnSpecific by parsing the company value "EnableAccountSegmentation".
    /// </summary>
    public bool CALLAZA_p_EnableAccountSegmentation { get { return callaza_i_bEnableAccountSegmentation; } }

    /// <summary>
    /// The setter lets outside code replace the separator that CALLAZA_m_AddOnSpecific loaded.
    /// </summary>
    public string CALLAZA_p_AccountSegmentsSeparator { set { callaza_i_sAccountSegmentsSeparator = value; } get { return callaza_i_sAccountSegmentsSeparator; } }

    //---------------------------------------------------------------------------------------------------------

    protected override CALLAZA.Base.Menu.CALLAZA_Menu CALLAZA_m_LoaderCallazaMenu(string callaza_a_sMenuName)
    {
      // The menu is kept in CALLAZA_p_Menu so CALLAZA_m_LanguageChangedSegment can reload it
      // later.
      CALLAZA_p_Menu = new CALLAZA.BANKA.CALLAZA_SAPMENU(this, callaza_a_sMenuName);

      return CALLAZA_p_Menu;
    }
    //---------------------------------------------------------------------------------------------------------

    public override void CALLAZA_m_LanguageChangedSegment()
    {
      // The base language handling runs first. Then the menu is reloaded, if one was ever created,
      // and the messages are read again so they match the new language.
      CALLAZA_m_LanguageChanged();

      if (CALLAZA_p_Menu != null)
      {
        CALLAZA_p_Menu.CALLAZA_m_LoadCallazaMenu();
      }

      CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();
    }

    //---------------------------------------------------------------------------------------------------------
    private void CALLAZA_m_SetSecurity(bool callaza_a_bSecurity)
    {
      // The mode is always taken from the main add-on, so all segments run in the same mode.
      CALLAZA_p_ApplicationMode = CALLAZA_p_MainAddOn.CALLAZA_p_ApplicationMode;

      // Only in mode "DEBUGDF" does the segment share the main add-on's log writer. It writes one
      // tab-separated start line: an invariant-culture timestamp, the add-on code, "Start segment"
      // padded to 16 characters and a run of 20 '=' signs. Flush makes the line appear at once.
      if (CALLAZA_p_ApplicationMode == "DEBUGDF")
      {
        CALLAZA_p_LogDEBUGDF = CALLAZA_p_MainAddOn.CALLAZA_p_LogDEBUGDF;
        CALLAZA_p_LogDEBUGDF.WriteLine(DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo) + "\t" + CALLAZA_p_AddOnCode + "\t" + "Start segment".PadRight(16) + "\t" + "".PadRight(20, '='));
        CALLAZA_p_LogDEBUGDF.Flush();
      }

      // CALLAZA_p_Sec is only ever set to true here, never cleared. Because the constructor passes
      // true, it is set after construction whatever the mode.
      if (callaza_a_bSecurity || CALLAZA_p_ApplicationMode == "RELEASE")
      {
        CALLAZA_p_Sec = true;
      }
    }

    //---------------------------------------------------------------------------------------------------------
    private DataSet CALLAZA_m_GetResourceDataset(string callaza_a_sResourceName, string callaza_a_sSchemaName, bool callaza_a_bCrypted)
    {
      // Returns null when no resource has the composed name. Exceptions from decryption or XML
      // parsing go back to the caller.
      string sResourceName = string.Empty;
      DataSet dsData = null;
      Stream str = null;

      try
      {
        Assembly clsProjectAssembly = Assembly.GetExecutingAssembly();

        // Manifest names carry the project namespace with its trailing dot, for example
        // "CALLAZA.BANKA.Resources.CALLAZA_Company.xml".
        sResourceName = callaza_i_sProjectNamespace + callaza_a_sResourceName;
        // GetManifestResourceStream returns null when no resource has exactly this name, and the
        // method then returns null.
        str = clsProjectAssembly.GetManifestResourceStream(sResourceName);
        if (str != null)
        {
          // Encrypted resources are decrypted only when CALLAZA_p_Sec is set. Otherwise the stream
          // is parsed as plain XML. The constructor calls CALLAZA_m_SetSecurity(true) first, so
          // the decrypting branch is the one taken at start-up.
          if (callaza_a_bCrypted && CALLAZA_p_Sec)
          {
            // The key and the decryption live on the business object, so this branch needs
            // callaza_i_clsBussiness to exist. The add-on resource is read unencrypted in
            // CALLAZA_m_GetAddOnInfo, so it can load before that object is created.
            string sData = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", str);
            // The stream is closed as soon as the decrypted text is held in memory, and the XML is
            // then parsed from that string.
            str.Close();

            StringReader clsStringReader = new StringReader(sData);

            dsData = new DataSet();

            // The schema is optional. It is loaded only when a name is given and the file exists
            // in the schema directory. Without it, XmlReadMode.Auto infers the tables from the
            // data; with it, the data is read into the loaded schema. Only the OB resource passes
            // a schema name.
            if (!String.IsNullOrEmpty(callaza_a_sSchemaName))
            {
              if (File.Exists(CALLAZA_p_SchemaDirectoryPath + callaza_a_sSchemaName))
              {
                dsData.ReadXmlSchema(CALLAZA_p_SchemaDirectoryPath + callaza_a_sSchemaName);
              }
            }

            dsData.ReadXml(clsStringReader, XmlReadMode.Auto);

            clsStringReader.Close();
          }
          else
          {
            // This branch mirrors the decrypting one but parses the resource stream directly.
            dsData = new DataSet();

            if (!String.IsNullOrEmpty(callaza_a_sSchemaName))
            {
              if (File.Exists(CALLAZA_p_SchemaDirectoryPath + callaza_a_sSchemaName))
              {
                dsData.ReadXmlSchema(CALLAZA_p_SchemaDirectoryPath + callaza_a_sSchemaName);
              }
            }

            dsData.ReadXml(str, XmlReadMode.Auto);

            str.Close();
          }
        }
      }
      catch (Exception clsException)
      {
        throw clsException;
      }
      finally
      {
      }

      // dsData is still null here when the resource was not found.
      return dsData;
    }

    //---------------------------------------------------------------------------------------------------------
    private void CALLAZA_m_GetAddOnInfo()
    {
      try
      {
        // The add-on resource is read unencrypted, because the business object that would decrypt
        // it does not exist yet at this point in the constructor.
        DataSet callaza_s_dsResource = null;

        callaza_s_dsResource = CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn, "", false);
        if (callaza_s_dsResource != null)
        {
          CALLAZA_p_AddOnDataset = callaza_s_dsResource;

          DataRow callaza_s_dr;

          // Only the first row of the "Addon" table is used. A missing table makes the indexer
          // return null, and an empty one makes Rows[0] throw, so either failure stops
          // construction.
          callaza_s_dr = callaza_s_dsResource.Tables["Addon"].Rows[0];

          // ToString turns a DBNull column into "", so missing values become empty strings.
          CALLAZA_p_AddOnOwner = callaza_s_dr["owner"].ToString();
          CALLAZA_p_AddOnOldPath = callaza_s_dr["oldpath"].ToString();
          CALLAZA_p_AddOnOldName = callaza_s_dr["oldname"].ToString();
          CALLAZA_p_AddOnVersion = callaza_s_dr["addonversion"].ToString();

          // CALLAZA_m_GetDBInfo compares these file versions with the values stored in the
          // company. An empty SP or OB version makes that test pass whatever the company holds.
          CALLAZA_p_CompanyFileVersion = callaza_s_dr["cmpversion"].ToString();
          CALLAZA_p_CompanySPFileVersion = callaza_s_dr["spversion"].ToString();
          CALLAZA_p_CompanyOBFileVersion = callaza_s_dr["obversion"].ToString();
          // The TDB file version is fixed at "H", so the TDB test in CALLAZA_m_GetDBInfo passes
          // only when the company's stored "tdb" value is also "H".
          CALLAZA_p_CompanyTDBFileVersion = "H";


          callaza_s_dsResource.Dispose();
        }
      }
      catch (Exception clsException)
      {
        throw clsException;
      }
    }

    //---------------------------------------------------------------------------------------------------------
    private void CALLAZA_m_GetDBInfo()
    {
      // Every result starts as false or empty. If neither version table is found, each
      // company-side version stays "" and the segment cannot become active.
      callaza_i_bExist88MainAddOn = false;
      callaza_i_bExist2007 = false;
      CALLAZA_p_AddonVersionChanged = false;

      CALLAZA_p_CompanyTestOK = false;
      CALLAZA_p_CompanySPTestOK = false;
      CALLAZA_p_CompanyOBTestOK = false;
      CALLAZA_p_CompanyCLTestOK = false;
      CALLAZA_p_CompanyCLVersionEx = "";
      CALLAZA_p_CompanyCLVersionReq = "";
      CALLAZA_p_CLCTestOK = false;
      CALLAZA_p_CLCEx = "";
      // CALLAZA_p_CLCReq is set here and later filters the report list in
      // CALLAZA_m_GeneralCompanyInfo, so this method must run before that one.
      CALLAZA_p_CLCReq = CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq;
      CALLAZA_p_CompanyTDBTestOK = false;
      CALLAZA_p_AddOnWasAllOK = false;
      CALLAZA_p_AddOnWasActive = false;
      CALLAZA_p_AddOnAllOK = false;
      CALLAZA_p_AddOnActive = false;

      try
      {
        string callaza_s_sVersionAddonCompany = "";
        string callaza_s_sVersionSPCompany = "";
        string callaza_s_sVersionOBCompany = "";
        string callaza_s_sVersionTDBCompany = "";

        DataSet callaza_s_dsResource = null;

        Hashtable callaza_s_htAnotherData = new Hashtable();

        // The newer table named by CALLAZA_p_TableSEGMXX is tried first. Only if it is not found
        // does the code fall back to CALLAZA_p_PrefixNamespace + "VER" with the older check, which
        // supplies no "tdb" value. On that path the TDB version stays "", so a fixed "H" file
        // version fails.
        callaza_i_sAddOnVersionTable = CALLAZA_p_TableSEGMXX;

        callaza_i_bExist88MainAddOn = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable88(callaza_i_sAddOnVersionTable, CALLAZA_p_AddOnCode, false, ref callaza_s_htAnotherData, true);

        if (callaza_i_bExist88MainAddOn)
        {
          // The hashtable indexer returns null for a missing key, so ToString would throw if a
          // check reports success without filling every key read here.
          callaza_s_sVersionAddonCompany = callaza_s_htAnotherData["ad"].ToString();
          callaza_s_sVersionSPCompany = callaza_s_htAnotherData["sp"].ToString();
          callaza_s_sVersionOBCompany = callaza_s_htAnotherData["ob"].ToString();
          callaza_s_sVersionTDBCompany = callaza_s_htAnotherData["tdb"].ToString();

          CALLAZA_p_CompanyCLVersionEx = callaza_s_htAnotherData["cl"].ToString();
          CALLAZA_p_CLCEx = callaza_s_htAnotherData["clc"].ToString();

          // Only an exact "Y" counts as active before; any other stored value, including "y",
          // counts as inactive.
          CALLAZA_p_AddOnWasActive = (callaza_s_htAnotherData["akt"].ToString() == "Y");
        }
        else
        {
          callaza_i_sAddOnVersionTable = CALLAZA_p_PrefixNamespace + "VER";
          callaza_i_bExist2007 = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable2007(callaza_i_sAddOnVersionTable, CALLAZA_p_AddOnCode, ref callaza_s_htAnotherData);
          if (callaza_i_bExist2007)
          {
            callaza_s_sVersionAddonCompany = callaza_s_htAnotherData["ad"].ToString();
            callaza_s_sVersionSPCompany = callaza_s_htAnotherData["sp"].ToString();
            callaza_s_sVersionOBCompany = callaza_s_htAnotherData["ob"].ToString();

            CALLAZA_p_CompanyCLVersionEx = callaza_s_htAnotherData["cl"].ToString();
            CALLAZA_p_CLCEx = callaza_s_htAnotherData["clc"].ToString();

            CALLAZA_p_AddOnWasActive = (callaza_s_htAnotherData["akt"].ToString() == "Y");
          }
        }

        // When neither table was found, the company version is "", which differs from any
        // non-empty add-on version. For example, a company value of "3.1" against a resource value
        // of "3.2" also sets the flag.
        CALLAZA_p_AddonVersionChanged = (callaza_s_sVersionAddonCompany != CALLAZA_p_AddOnVersion);

        //-------------------------------------------------------------------------
        callaza_s_dsResource = CALLAZA_m_GetResourceDataset(callaza_i_sResourceCompany, "", false);
        if (callaza_s_dsResource != null)
        {
          CALLAZA_p_CompanyDataset = callaza_s_dsResource;

          // If the version is unchanged, the company test passes without calling
          // CALLAZA_m_TestCompany. If the Company resource is missing, the test stays false.
          if (!CALLAZA_p_AddonVersionChanged)
          {
            CALLAZA_p_CompanyTestOK = true;
          }
          else
          {
            CALLAZA_p_CompanyTestOK = CALLAZA_m_TestCompany(callaza_s_dsResource);
          }
        }

        //-------------------------------------------------------------------------
        CALLAZA_p_CompanySPTestOK = ((CALLAZA_p_CompanySPFileVersion == "") || (callaza_s_sVersionSPCompany == CALLAZA_p_CompanySPFileVersion));

        callaza_s_dsResource = CALLAZA_m_GetResourceDataset(callaza_i_sResourceSP, "", true);
        if (callaza_s_dsResource != null)
        {
          CALLAZA_p_SPDataset = callaza_s_dsResource;
        }

        //-------------------------------------------------------------------------
        CALLAZA_p_CompanyOBTestOK = ((CALLAZA_p_CompanyOBFileVersion == "") || (callaza_s_sVersionOBCompany == CALLAZA_p_CompanyOBFileVersion));
        // OB is the only resource read with a schema file, and that file is used only if it exists
        // in the schema directory.
        callaza_s_dsResource = CALLAZA_m_GetResourceDataset(callaza_i_sResourceOB, "CALLAZA_OB.xsd", true);
        if (callaza_s_dsResource != null)
        {
          CALLAZA_p_OBDataset = callaza_s_dsResource;
        }

        // The add-on resource is read a second time just for its "clversion" rows. The first row
        // whose clspec equals the main add-on's CLCReq gives the required CL version. With no
        // match, the required version stays "" and the CL test passes.
        callaza_s_dsResource = CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn, "", false);
        if ((callaza_s_dsResource != null) && callaza_s_dsResource.Tables.Contains("clversion"))
        {
          foreach (DataRow callaza_s_drCL in callaza_s_dsResource.Tables["clversion"].Rows)
          {
            if (callaza_s_drCL["clspec"].ToString() == CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq)
            {
              CALLAZA_p_CompanyCLVersionReq = callaza_s_drCL["version"].ToString();
              break;
            }
          }
        }

        CALLAZA_p_CompanyCLTestOK = ((CALLAZA_p_CompanyCLVersionReq == "") || (CALLAZA_p_CompanyCLVersionEx == CALLAZA_p_CompanyCLVersionReq));
        // An empty stored CLC passes. Otherwise it must equal CALLAZA_p_CLCReq exactly.
        CALLAZA_p_CLCTestOK = ((CALLAZA_p_CLCEx == "") || (CALLAZA_p_CLCEx == CALLAZA_p_CLCReq));

        if (callaza_s_dsResource != null)
        {
          callaza_s_dsResource.Dispose();
        }

        //----------
        CALLAZA_p_AddOnAllOK = (CALLAZA_p_CompanyTestOK && CALLAZA_p_CompanySPTestOK && CALLAZA_p_CompanyOBTestOK && CALLAZA_p_CompanyCLTestOK && CALLAZA_p_CLCTestOK && !CALLAZA_p_AddonVersionChanged);
        // A file version of "" or "S" passes the test, "H" also needs company "H", and any other
        // value fails.
        CALLAZA_p_CompanyTDBTestOK = ((CALLAZA_p_CompanyTDBFileVersion == "") || (CALLAZA_p_CompanyTDBFileVersion == "S") || ((CALLAZA_p_CompanyTDBFileVersion == "H") && (callaza_s_sVersionTDBCompany == "H")));
        CALLAZA_p_AddOnAllOK &= CALLAZA_p_CompanyTDBTestOK;

        // With callaza_i_bCompanyForceGen set, a failed overall check also marks the company test
        // as failed, even when the company structures themselves matched.
        if (!CALLAZA_p_AddOnAllOK && CALLAZA_p_CompanyTestOK && callaza_i_bCompanyForceGen)
        {
          CALLAZA_p_CompanyTestOK = false;
        }

        CALLAZA_p_AddOnWasAllOK = CALLAZA_p_AddOnAllOK;
        // The segment is active only if it was active before and every test passed now.
        CALLAZA_p_AddOnActive = CALLAZA_p_AddOnWasActive && CALLAZA_p_AddOnAllOK;
        // The main add-on collects results from all segments: one failing segment clears
        // AllSegmentsUpgraded, and a segment that was active but now fails sets
        // UpgradeNotCompleted.
        CALLAZA_p_MainAddOn.CALLAZA_p_AllSegmentsUpgraded &= CALLAZA_p_AddOnAllOK;
        CALLAZA_p_MainAddOn.CALLAZA_p_UpgradeNotCompleted |= (CALLAZA_p_AddOnWasActive && !CALLAZA_p_AddOnAllOK);
      }
      catch (Exception clsException)
      {
        throw clsException;
      }
    }

    //---------------------------------------------------------------------------------------------------------
    private void CALLAZA_m_GeneralCompanyInfo()
    {
      // Builds the module and submodule tables for the current message language and the report
      // table for the required CLC. Each entry is a ";"-joined string, and each table replaces the
      // previous one.
      Hashtable callaza_s_htTmpModul = new Hashtable();
      Hashtable callaza_s_htTmpSubModul = new Hashtable();

      DataSet callaza_s_dsResource = CALLAZA_m_GetResourceDataset(callaza_i_sResourceModul, "", true);
      if (callaza_s_dsResource != null)
      {
        if (callaza_s_dsResource.Tables.Contains("modul"))
        {
          // Rows are filtered by the message language and sorted by id. Each module becomes code →
          // "free;demo;description". Hashtable.Add throws on a repeated key, so a code listed
          // twice for one language stops construction.
          foreach (DataRow callaza_s_drModul in callaza_s_dsResource.Tables["modul"].Select((@"lng='" + Base.CALLAZA_Lang.CALLAZA_p_MessagesLng + @"'"), "id"))
          {
            string callaza_s_sKey = callaza_s_drModul["code"].ToString();
            string callaza_s_sValues = callaza_s_drModul["free"].ToString() + ";" + callaza_s_drModul["demo"].ToString() + ";" + callaza_s_drModul["description"].ToString();

            callaza_s_htTmpModul.Add(callaza_s_sKey, callaza_s_sValues);

            if (callaza_s_dsResource.Tables.Contains("submodul"))
            {
              // Submodule keys are "code;subcode", so the same subcode under two modules gives two
              // separate entries.
              DataRow[] callaza_s_arSubModuls = callaza_s_dsResource.Tables["submodul"].Select((@"code='" + callaza_s_drModul["code"].ToString() + @"' AND lng='" + Base.CALLAZA_Lang.CALLAZA_p_MessagesLng + @"'"), "id");

              if (callaza_s_arSubModuls.Length != 0)
              {
                foreach (DataRow callaza_s_drSubModul in callaza_s_arSubModuls)
                {
                  callaza_s_sKey = callaza_s_drSubModul["code"].ToString() + ";" + callaza_s_drSubModul["subcode"].ToString();
                  callaza_s_sValues = callaza_s_drSubModul["free"].ToString() + ";" + callaza_s_drSubModul["demo"].ToString() + ";" + callaza_s_drSubModul["description"].ToString();

                  callaza_s_htTmpSubModul.Add(callaza_s_sKey, callaza_s_sValues);
                }
              }
              else
              {
                // A module without submodules still gets one entry keyed "code;", and its value
                // omits the description. For example, module "A1" with free "Y" and demo "N" gives
                // key "A1;" and value "Y;N;".
                callaza_s_sKey = callaza_s_drModul["code"].ToString() + ";";
                callaza_s_sValues = callaza_s_drModul["free"].ToString() + ";" + callaza_s_drModul["demo"].ToString() + ";";

                callaza_s_htTmpSubModul.Add(callaza_s_sKey, callaza_s_sValues);
              }
            }
            else
            {
              // This is the same placeholder entry as above, used when the resource has no
              // "submodul" table at all.
              callaza_s_sKey = callaza_s_drModul["code"].ToString() + ";";
              callaza_s_sValues = callaza_s_drModul["free"].ToString() + ";" + callaza_s_drModul["demo"].ToString() + ";";

              callaza_s_htTmpSubModul.Add(callaza_s_sKey, callaza_s_sValues);
            }
          }
        }

        callaza_s_dsResource.Dispose();
      }

      // If the Modul resource is missing, both properties are set to empty tables rather than left
      // as they were.
      CALLAZA_p_Moduls = callaza_s_htTmpModul;
      CALLAZA_p_SubModuls = callaza_s_htTmpSubModul;

      //--------
      Hashtable callaza_s_htTmpRpt = new Hashtable();

      callaza_s_dsResource = CALLAZA_m_GetResourceDataset(callaza_i_sResourceRpt, "", true);
      if (callaza_s_dsResource != null)
      {
        if (callaza_s_dsResource.Tables.Contains("rpt"))
        {
          // Only reports whose clc equals CALLAZA_p_CLCReq are kept, in no set order. The value
          // holds typecode, the three descriptions and version, in that order.
          foreach (DataRow callaza_s_drModul in callaza_s_dsResource.Tables["rpt"].Select((@"clc='" + CALLAZA_p_CLCReq + @"'")))
          {
            string callaza_s_sKey = callaza_s_drModul["code"].ToString();
            string callaza_s_sValues = callaza_s_drModul["typecode"].ToString() + ";" + callaza_s_drModul["descriptionSK"].ToString() + ";" + callaza_s_drModul["descriptionCZ"].ToString() + ";" + callaza_s_drModul["descriptionEN"].ToString() + ";" + callaza_s_drModul["version"].ToString();

            callaza_s_htTmpRpt.Add(callaza_s_sKey, callaza_s_sValues);
          }
        }

        callaza_s_dsResource.Dispose();
      }

      // As with the modules, a missing Rpt resource leaves an empty table.
      CALLAZA_p_Rpts = callaza_s_htTmpRpt;

      //--------
      callaza_i_bDirectRate = CALLAZA_p_MainAddOn.CALLAZA_p_DirectRate;
      // These copies back the read-only properties CALLAZA_p_LocalCurrency, CALLAZA_p_HomeCountry,
      // CALLAZA_p_DirectRate and CALLAZA_p_Functionality88.
      callaza_i_sLocalCurrency = CALLAZA_p_MainAddOn.CALLAZA_p_LocalCurrency;
      callaza_i_sHomeCountry = CALLAZA_p_MainAddOn.CALLAZA_p_HomeCountry;
      callaza_i_bFunctionality88 = CALLAZA_p_MainAddOn.CALLAZA_p_Functionality88;

      // This runs last and reads settings through the business object.
      CALLAZA_m_AddOnSpecific();
    }

    //---------------------------------------------------------------------------------------------------------
    public override void CALLAZA_m_UseDemoSetting()
    {
      // The || short-circuits: when CALLAZA_p_VerifyLicence is false, licences are never checked
      // and demo mode is switched off.
      if (!CALLAZA_p_VerifyLicence || CALLAZA_m_VerifyLicences())
      {
        CALLAZA_DEMO.CALLAZA_p_UseDemo = false;
      }
      else
      {
        CALLAZA_DEMO.CALLAZA_p_UseDemo = true;
      }
    }

    //---------------------------------------------------------------------------------------------------------
    public override void CALLAZA_m_UseDemoSettingT()
    {
      // Unlike CALLAZA_m_UseDemoSetting, no licence is checked; demo mode simply follows the
      // verification flag.
      CALLAZA_DEMO.CALLAZA_p_UseDemo = CALLAZA_p_VerifyLicence;
    }

    //---------------------------------------------------------------------------------------------------------
    public override void CALLAZA_m_UseDemoSettingF()
    {
      CALLAZA_DEMO.CALLAZA_p_UseDemo = false;
    }

    //---------------------------------------------------------------------------------------------------------
    public void CALLAZA_m_SetFormFocus(string callaza_a_sFormName, CALLAZA.Base.Form.CALLAZA_Item callaza_a_clsItem)
    {
      // The name is recorded before the click, so it stays set even if the click throws.
      CALLAZA_p_CurrentFormName = callaza_a_sFormName;

      try
      {
        // A regular cell click on the underlying UI item moves focus to it.
        callaza_a_clsItem.CALLAZA_p_SboItem.Click(SAPbouiCOM.BoCellClickType.ct_Regular);
      }
      catch (Exception clsException)
      {
        throw clsException;
      }
    }

    //---------------------------------------------------------------------------------------------------------
    protected override CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string callaza_a_sFormName, object callaza_a_ParentObject)
    {
      try
      {
        // Names are matched in upper case. An unknown name creates no form and returns whatever
        // CALLAZA_p_Form held before.
        switch (callaza_a_sFormName.ToUpper())
        {
          case @"CALLAZA_SAPFORM":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_SAPFORM(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FDSPPL":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FDSPPL(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FVPLN":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FVPLN(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FZPP":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FZPP(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FDPLN":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FDPLN(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FVPZP":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FVPZP(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FDPZP":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FDPZP(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FVPPLN":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FVPPLN(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FZPPLN":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FZPPLN(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FDPPLN":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FDPPLN(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FVPPL":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FVPPL(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FDPPL":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FDPPL(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FVPOKL":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FVPOKL(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FDPOKL":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FDPOKL(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FDZAP":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FDZAP(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FDGET":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FDGET(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FDPREC":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FDPREC(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FDCENS":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FDCENS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FDFAKT":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FDFAKT(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FVFAKT":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FVFAKT(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FDCIS":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FDCIS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FZCIS":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FZCIS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FDNAS":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FDNAS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FINDR":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FINDR(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FTLAC":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FTLAC(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FD996":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FD996(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FDBGND":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FDBGND(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FZCB":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FZCB(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FZPOB":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FZPOB(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FDSRTT":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FDSRTT(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FZOBU":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FZOBU(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          case @"CALLAZA_FZOP":
            CALLAZA_p_Form = new CALLAZA.BANKA.CALLAZA_FZOP(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          default:
            break;
        }
      }
      catch (Exception clsException)
      {
        throw clsException;
      }

      // Returns the form just created, or the previous value of CALLAZA_p_Form for an unknown
      // name.
      return CALLAZA_p_Form;
    }

    //---------------------------------------------------------------------------------------------------------
    protected override String CALLAZA_m_AssignSboFormEvent(string callaza_a_sFormSRF)
    {
      // Every "€€€" in the form text is replaced with the local currency. While the currency is
      // still empty, the placeholder is simply removed.
      return callaza_a_sFormSRF.Replace("€€€", callaza_i_sLocalCurrency);
    }

    //---------------------------------------------------------------------------------------------------------
    private void CALLAZA_m_AddOnSpecific()
    {
      string callaza_s_sValue = "";

      // A null or empty admin value falls back to a single space.
      CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("AccountSegmentsSeparator", ref callaza_i_sAccountSegmentsSeparator);
      callaza_i_sAccountSegmentsSeparator = String.IsNullOrEmpty(callaza_i_sAccountSegmentsSeparator) ? " " : callaza_i_sAccountSegmentsSeparator;

      CALLAZA_p_Bussiness.CALLAZA_m_GetCompanyInfo("EnableAccountSegmentation", ref callaza_s_sValue);
      // bool.Parse accepts only "True" or "False", ignoring case and surrounding spaces. If the
      // lookup leaves the value empty, this throws FormatException and the exception leaves the
      // constructor.
      callaza_i_bEnableAccountSegmentation = bool.Parse(callaza_s_sValue);
    }
  }
}
