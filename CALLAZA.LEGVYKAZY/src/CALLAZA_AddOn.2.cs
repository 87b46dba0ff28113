/*
 * Sets up one add-on segment on top of the shared base add-on class. The constructor reads
 * embedded XML resources and compares the versions they carry with those stored in the company's
 * version table. From that it decides whether the segment is fully upgraded and active, and only
 * then refreshes its menu, opens its main form and registers for events. The main add-on object
 * supplies the application mode, the required CLC value, currency and country data, and receives
 * this segment's upgrade result back. Afterwards the overridden loaders build the menu and form
 * objects by name, and the SRF hook puts the local currency into form definitions.
 */
using System;
using System.IO;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Reflection;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.MainAddOn;
using CALLAZA.Base.Menu;


namespace CALLAZA.LEGVYKAZY
{
  /// <summary>
  /// Segment class built on the shared CALLAZA_AddOn base. It fills the base's version, dataset and
  /// module properties during construction and overrides the menu loader, the form loader, the
  /// demo-licence switches and the SRF hook.
  /// </summary>
  public class CALLAZA_AddOn:CALLAZA.Base.AddOn.CALLAZA_AddOn
  {
    #region Deklarácia inštančných premenných.
    /// <summary>
    /// Created in the constructor only after CALLAZA_m_GetAddOnInfo and CALLAZA_m_SetSecurity have
    /// run. Until then CALLAZA_p_Bussiness returns null, so no earlier step may reach it.
    /// </summary>
    private CALLAZA_Bussiness callaza_i_clsBussiness;
    //
    private string callaza_i_sProjectNamespace;
    /// <summary>
    /// Only ever set to an empty string in the shown code.
    /// </summary>
    private string callaza_i_sErrMsg;
    //
    private string callaza_i_sResourceCompany;
    /// <summary>
    /// The SP, OB and Modul resources are requested with the crypted flag set. The Company, Addon
    /// and Permission resources are read as plain XML.
    /// </summary>
    private string callaza_i_sResourceSP;
    private string callaza_i_sResourceOB;
    private string callaza_i_sResourceAddOn;
    private string callaza_i_sResourceModul;
    private string callaza_i_sResourcePermission;
    //
    private string callaza_i_sCurrentFormName; 
    /// <summary>
    /// Empty until CALLAZA_m_GetDBInfo picks either CALLAZA_p_TableSEGMXX or the prefix-plus-"VER"
    /// table, depending on which version table check succeeds.
    /// </summary>
    private string callaza_i_sAddOnVersionTable;
    //
    private string callaza_i_sLocalCurrency;
    private string callaza_i_sHomeCountry;
    private string callaza_i_sSystemCurrency;
    //
    private string callaza_i_sVyberCislaUctov;
    /// <summary>
    /// Both lists start empty. The public setters can swap in a different list object, so holders
    /// of an older reference keep the old list.
    /// </summary>
    private ArrayList callaza_i_alPlatneICDPH;
    private ArrayList callaza_i_alNEPlatneICDPH;
    // E118503 - 18.09.2017 - komunikácia s daňovým portálom
	private string callaza_i_sKontrolaOpravneni;
    #endregion

    #region Konštruktor triedy CALLAZA_AddOn.
    /// <summary>
    /// Construction order matters. Add-on info comes first because it supplies the versions
    /// GetDBInfo compares. Security next, because the Sec flag controls decryption. The business
    /// object must exist before standard messages, DB checks and encrypted resources are used.
    /// Licence and demo mode follow, then module data, and finally the menu, main form and event
    /// registration.
    /// </summary>
    public CALLAZA_AddOn(string callaza_a_sMainCode
                    ,CALLAZA_MainAddOn callaza_a_clsMainAddOn
                    ,string callaza_a_sAddOnName
                    ,string callaza_a_sAddOnPrefix
                    ,string callaza_a_sConnectMode
                    ,string callaza_a_sApplicationStartUpPath
                    ,string callaza_a_sFormsDirectory
                    ,string callaza_a_sMenuDirectory
                    ,string callaza_a_sCodeListDirectory
                    ,string callaza_a_sHelpDirectory
                    ,string callaza_a_sMessagesDirectory
                    ,string callaza_a_sReportsDirectory
                    ,string callaza_a_sRptDirectory
                    ,string callaza_a_sSchemaDirectory
                    ,string callaza_a_sSqlSourceDirectory
                    ,string callaza_a_sImagesDirectory
                    ,string callaza_a_sTemplatesDirectory
                    ,string callaza_a_sPrefixNamespace2
                    ,string callaza_a_sAddOnCode
                    ,int    callaza_a_iTablePrefix
                    ):base(callaza_a_sMainCode
                          ,callaza_a_clsMainAddOn
                          ,callaza_a_sAddOnName
                          ,callaza_a_sAddOnPrefix
                          ,callaza_a_sConnectMode
                          ,callaza_a_sApplicationStartUpPath
                          ,callaza_a_sFormsDirectory
                          ,callaza_a_sMenuDirectory
                          ,callaza_a_sCodeListDirectory
                          ,callaza_a_sHelpDirectory
                          ,callaza_a_sMessagesDirectory
                          ,callaza_a_sReportsDirectory
                          ,callaza_a_sRptDirectory
                          ,callaza_a_sSchemaDirectory
                          ,callaza_a_sSqlSourceDirectory
                          ,callaza_a_sImagesDirectory
                          ,callaza_a_sTemplatesDirectory
                          ,callaza_a_sPrefixNamespace2
                          ,callaza_a_sAddOnCode
                          ,callaza_a_iTablePrefix
                          )
    {
      // The trailing dot is required because resource names are joined to it by plain
      // concatenation. For example, "Resources.CALLAZA_Addon.xml" becomes
      // "CALLAZA.LEGVYKAZY.Resources.CALLAZA_Addon.xml".
      callaza_i_sProjectNamespace = "CALLAZA.LEGVYKAZY.";
      callaza_i_sErrMsg = string.Empty;
      //
      callaza_i_sResourceCompany = "Resources.CALLAZA_Company_H.xml";
      // These names must match the embedded resource names exactly. A mismatch makes
      // CALLAZA_m_GetResourceDataset return null instead of throwing.
      callaza_i_sResourceSP = "Resources.CALLAZA_SP_H.xml";
      callaza_i_sResourceOB = "Resources.CALLAZA_OB.xml";
      callaza_i_sResourceAddOn = "Resources.CALLAZA_Addon.xml";
      callaza_i_sResourceModul = "Resources.CALLAZA_Modul.xml";
      callaza_i_sResourcePermission = "Resources.CALLAZA_Permission.xml";
      //
      callaza_i_sCurrentFormName = string.Empty;
      // Filled in CALLAZA_m_GetDBInfo with the name of whichever version table was checked.
      callaza_i_sAddOnVersionTable = string.Empty;
      //
      callaza_i_sLocalCurrency = "";
      callaza_i_sHomeCountry = "";
      callaza_i_sSystemCurrency = "";
      //
      callaza_i_sVyberCislaUctov = "1";
      // Valid and invalid ID list holders. They start empty so callers can add to them without a
      // null check.
      callaza_i_alPlatneICDPH = new ArrayList();
      callaza_i_alNEPlatneICDPH = new ArrayList();
      // E118503 - 18.09.2017 - komunikácia s daňovým portálom
      callaza_i_sKontrolaOpravneni = "N";

      //
      base.CALLAZA_p_ProjectNamespace = callaza_i_sProjectNamespace;

      // Runs before the business object exists. This works because CALLAZA_m_GetAddOnInfo asks for
      // the Addon resource with crypted false, so the decrypt branch that dereferences
      // CALLAZA_p_Bussiness is never reached.
      CALLAZA_m_GetAddOnInfo();
      // Passing false means CALLAZA_p_Sec is turned on only when the application mode is
      // "RELEASE". This decides whether encrypted resources are decrypted later in
      // CALLAZA_m_GetDBInfo and CALLAZA_m_GeneralCompanyInfo.
      CALLAZA_m_SetSecurity(false);
      CALLAZA_m_HandleUserForms(true);
      //
      callaza_i_clsBussiness = new CALLAZA_Bussiness(this);
      //
      CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML = true;
      //
      CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();
      //
      CALLAZA_m_GetDBInfo();
      //
      CALLAZA_p_VerifyLicence = true;
      // CALLAZA_p_VerifyLicence is set just above, so this call actually runs licence
      // verification. The demo flag is switched off only when the licences verify.
      CALLAZA_m_UseDemoSetting();
      //
      CALLAZA_m_GeneralCompanyInfo();
      //
      base.CALLAZA_p_RegisteredAppEvent = true;
      // The six registration flags are stored on the base. Only app, menu and item events are
      // enabled for this segment.
      base.CALLAZA_p_RegisteredMenuEvent = true;
      base.CALLAZA_p_RegisteredItemEvent = true;
      base.CALLAZA_p_RegisteredFormDataEvent = false;
      base.CALLAZA_p_RegisteredRightClickEvent = false;
      base.CALLAZA_p_RegisteredToolBarEventForSAPFORM = false;
      //
      if (callaza_a_clsMainAddOn.CALLAZA_p_AddOnAllOK && CALLAZA_p_AddOnActive)
      {
        // Reached only when the main add-on reports all OK and this segment is active, meaning it
        // was active before and every version test passed. Otherwise no menu, form or event
        // registration happens for the segment.
        base.CALLAZA_m_RefreshMenu();

        // The name "CALLAZA_SAPFORM" matches the first case in CALLAZA_m_LoaderCallazaForms.
        CALLAZA_m_CreateForm("CALLAZA_SAPFORM",this);

        // Only five of the flags are passed. The toolbar flag set above is not part of this call.
        CALLAZA_m_RegistryEvents(base.CALLAZA_p_RegisteredAppEvent
                            ,base.CALLAZA_p_RegisteredMenuEvent
                            ,base.CALLAZA_p_RegisteredItemEvent
                            ,base.CALLAZA_p_RegisteredFormDataEvent
                            ,base.CALLAZA_p_RegisteredRightClickEvent
                            );
      }

    }
    #endregion
    #region Deklarácia a inicializácia vlastnosti triedy.
    //
    public CALLAZA_Bussiness CALLAZA_p_Bussiness
    {
      // Null until the constructor creates the business object.
      get{return callaza_i_clsBussiness;}
    }
    //
    public string CALLAZA_p_CurrentFormName
    {
      // Also written by CALLAZA_m_SetFormFocus before it clicks the target item.
      set{callaza_i_sCurrentFormName = value;}
      get{return callaza_i_sCurrentFormName;}
    }
    //
    public string CALLAZA_p_LocalCurrency
    {
      // The read-only currency, country and functionality properties return values copied from the
      // main add-on in CALLAZA_m_GeneralCompanyInfo.
      get{return callaza_i_sLocalCurrency;}
    }
    public string CALLAZA_p_HomeCountry
    {
      get{return callaza_i_sHomeCountry;}
    }
    public bool CALLAZA_p_DirectRate
    {
      get{return callaza_i_bDirectRate;}
    }
    public bool CALLAZA_p_Functionality88
    {
      get{return callaza_i_bFunctionality88;}
    }
    public string CALLAZA_p_SystemCurrency
    {
      get{return callaza_i_sSystemCurrency;}
    }
    //
    public string CALLAZA_p_VyberCislaUctov
    {
      // Holds whatever string the setter or the stored add-on setting supplies. No validation is
      // applied here.
      set{callaza_i_sVyberCislaUctov = value;}
      get{return callaza_i_sVyberCislaUctov;}
    }
    public ArrayList CALLAZA_p_PlatneICDPH
    {
      // The setters replace the list reference instead of copying the list's contents.
      set{callaza_i_alPlatneICDPH = value;}
      get{return callaza_i_alPlatneICDPH;}
    }
    public ArrayList CALLAZA_p_NEPlatneICDPH
    {
      set{callaza_i_alNEPlatneICDPH = value;}
      get{return callaza_i_alNEPlatneICDPH;}
    }
	// E118503 - 18.09.2017 - komunikácia s daňovým portálom
    public string CALLAZA_p_KontrolaOpravneni
    {
      // Starts as "N" and is overwritten from the add-on settings when the company test passed.
      set{callaza_i_sKontrolaOpravneni = value;}
      get{return callaza_i_sKontrolaOpravneni;}
	}
#endregion
    #region Funkcie pre prácu s objektom CALLAZA_MENU.
    //
    protected override CALLAZA_Menu CALLAZA_m_LoaderCallazaMenu(string callaza_a_sMenuName)
    {
      // Stores the new menu in CALLAZA_p_Menu as well as returning it.
      // CALLAZA_m_LanguageChangedSegment relies on that stored reference to reload the menu text
      // after a language switch.
      CALLAZA_p_Menu = new CALLAZA_SAPMENU(this,callaza_a_sMenuName);

      return CALLAZA_p_Menu;
    }
    //
    public override void CALLAZA_m_LanguageChangedSegment()
    {
      //
      base.CALLAZA_m_LanguageChanged();
      //
      if (CALLAZA_p_Menu != null) CALLAZA_p_Menu.CALLAZA_m_LoadCallazaMenu();
      //
      CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();
    }
    #endregion
    #region Funkcie pre prácu s bezpečnosťou.
    //
    private void CALLAZA_m_SetSecurity(bool callaza_a_bSecurity)
    {
      // Application mode is inherited from the main add-on. Every mode check below uses exact
      // string equality, so case matters.
      CALLAZA_p_ApplicationMode = CALLAZA_p_MainAddOn.CALLAZA_p_ApplicationMode;
      //
      if (CALLAZA_p_ApplicationMode == "DEBUGDF")
      {
        // In "DEBUGDF" mode this segment writes to the main add-on's log writer instead of opening
        // its own.
        CALLAZA_p_LogDEBUGDF = CALLAZA_p_MainAddOn.CALLAZA_p_LogDEBUGDF;
        
        // Each line holds an invariant-culture timestamp in yyyy.MM.dd HH:mm:ss form, a tab, the
        // add-on code, a tab, "Start segment" padded to 16 characters, a tab and twenty '='
        // characters.
        CALLAZA_p_LogDEBUGDF.WriteLine(DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss",DateTimeFormatInfo.InvariantInfo)+"\t"+CALLAZA_p_AddOnCode+"\t"+"Start segment".PadRight(16)+"\t"+"".PadRight(20,'='));
        // Flushing pushes the start marker out of the writer's buffer immediately, rather than
        // leaving it until a later write or close.
        CALLAZA_p_LogDEBUGDF.Flush();
      }
      //
      if (callaza_a_bSecurity || (CALLAZA_p_ApplicationMode == "RELEASE"))
      {
        // CALLAZA_p_Sec is only ever set to true here, never cleared. Once on, it stays on for
        // later resource reads.
        CALLAZA_p_Sec = true;
      }
      //
    }
    #endregion
    #region Metódy pre prácu s resource data setom.
    //
    private DataSet CALLAZA_m_GetResourceDataset(string callaza_a_sResourceName
                                            ,bool   callaza_a_bCrypted
                                            )
    {
      // Returns null when no manifest resource has the composed name. Callers treat null as "leave
      // the current property as is". Any read or parse error is thrown on to the caller, which
      // aborts construction.
      string callaza_vl_sResourceName = string.Empty;

      DataSet callaza_vl_dtsDataset = null;
      Stream callaza_vl_strDataset = null;
      //
  		try 
      {
        // Resources are looked up in the assembly containing this class, so they must be embedded
        // in this segment's project.
        Assembly callaza_vl_asmExecuting = Assembly.GetExecutingAssembly();
        //
        callaza_vl_sResourceName = callaza_i_sProjectNamespace + callaza_a_sResourceName;
        //
        callaza_vl_strDataset = callaza_vl_asmExecuting.GetManifestResourceStream(callaza_vl_sResourceName);
        //
        if (callaza_vl_strDataset != null)
        {
          // Decryption needs both conditions. For example, the SP resource is requested with
          // crypted true, but in "DEBUGDF" mode CALLAZA_p_Sec is false, so its bytes are parsed
          // directly as XML. This means the embedded content must match the mode that reads it.
          if (callaza_a_bCrypted && CALLAZA_p_Sec)
          {
            // The business object's global crypting decrypts the whole stream into one XML string.
            // This is why the business object must already exist whenever an encrypted resource is
            // read with security on.
            string callaza_vl_sDataset = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A",callaza_vl_strDataset);

            // The resource stream is closed right after decryption because the string now holds
            // the entire content.
            callaza_vl_strDataset.Close();

            StringReader callaza_vl_strDecryptDataset = new StringReader(callaza_vl_sDataset);

            callaza_vl_dtsDataset = new DataSet();

            // XmlReadMode.Auto lets the DataSet use an inline schema if one is present, or infer
            // tables and columns from the elements otherwise.
            callaza_vl_dtsDataset.ReadXml(callaza_vl_strDecryptDataset,XmlReadMode.Auto);

            callaza_vl_strDecryptDataset.Close();
          }
          else
          {
            callaza_vl_dtsDataset = new DataSet();
        
            // Plain path: the stream is parsed as XML as is and closed afterwards.
            callaza_vl_dtsDataset.ReadXml(callaza_vl_strDataset,XmlReadMode.Auto);
        
            callaza_vl_strDataset.Close();
          }
        }
  		}
  		catch(Exception callaza_fvl_ex) 
  		{
        throw callaza_fvl_ex;
  		}
      finally
      {
      }
      //
      return callaza_vl_dtsDataset;
    }
    #endregion
    #region Metódy pre prácu s projektom.
    //
    private void CALLAZA_m_GetAddOnInfo()
    {
      // Reads the plain Addon resource and copies the first row of its "Addon" table into the
      // base's owner, old path, old name and version properties. If the resource is missing, all
      // of these keep their previous values.
      try
      {
        DataSet callaza_vl_dtsAddOnDataset = CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn,false);
        //
        if (callaza_vl_dtsAddOnDataset != null)
        {
          //
          CALLAZA_p_AddOnDataset = callaza_vl_dtsAddOnDataset;
          //
          DataRow callaza_vl_drwRow = callaza_vl_dtsAddOnDataset.Tables["Addon"].Rows[0];
          //
          CALLAZA_p_AddOnOwner       = callaza_vl_drwRow["owner"].ToString()        ;
          // Each named column must exist in the resource, or the indexer throws and the exception
          // is rethrown out of the constructor.
          CALLAZA_p_AddOnOldPath     = callaza_vl_drwRow["oldpath"].ToString()      ;
          CALLAZA_p_AddOnOldName     = callaza_vl_drwRow["oldname"].ToString()      ;
          CALLAZA_p_AddOnVersion     = callaza_vl_drwRow["addonversion"].ToString() ;
          CALLAZA_p_CompanyFileVersion = callaza_vl_drwRow["cmpversion"].ToString()   ;
          CALLAZA_p_CompanySPFileVersion = callaza_vl_drwRow["spversion"].ToString()    ;
          CALLAZA_p_CompanyOBFileVersion = callaza_vl_drwRow["obversion"].ToString()    ;
          CALLAZA_p_CompanyUPFileVersion = callaza_vl_drwRow["upversion"].ToString()    ;
          // The TDB version is fixed to "H" rather than read from the resource. As a result, the
          // TDB test in CALLAZA_m_GetDBInfo passes only when the stored value is also "H".
          CALLAZA_p_CompanyTDBFileVersion = "H";
          //
          callaza_vl_dtsAddOnDataset.Dispose();
        }
      }
      catch(Exception callaza_fvl_ex) 
      {
        throw callaza_fvl_ex;
      }
    }
    #endregion
    
    /// <summary>
    /// Compares what the company database records for this add-on with what the embedded resources
    /// require, and derives the test flags and the overall OK and active state. Every flag is reset
    /// first, so a resource that is absent leaves its flag false unless a rule below treats an
    /// empty version as a pass.
    /// </summary>
    private void CALLAZA_m_GetDBInfo()
    {
      callaza_i_bExist88MainAddOn = false;
      callaza_i_bExist2007 = false;
      //
      CALLAZA_p_AddonVersionChanged = false;
      CALLAZA_p_CompanyTestOK = false;
      CALLAZA_p_CompanySPTestOK = false;
      CALLAZA_p_CompanyOBTestOK = false;
      CALLAZA_p_CompanyCLTestOK = false;
      CALLAZA_p_CompanyCLVersionEx = "";
      CALLAZA_p_CompanyCLVersionReq = "";
      CALLAZA_p_CLCTestOK = false;
      CALLAZA_p_CLCEx = "";
      // The required CLC value always comes from the main add-on. The existing value comes from
      // the stored version table below.
      CALLAZA_p_CLCReq = CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq;
      CALLAZA_p_CompanyUPTestOK = false;
      CALLAZA_p_CompanyTDBTestOK = false;
      //
      CALLAZA_p_AddOnWasAllOK = false;
      CALLAZA_p_AddOnWasActive = false;
      CALLAZA_p_AddOnAllOK = false;
      CALLAZA_p_AddOnActive = false;

      try
      {
        //
        string callaza_vl_sOldVersion = "";
        string callaza_vl_sOldSPFileVersion = "";
        string callaza_vl_sOldOBFileVersion = "";
        string callaza_vl_sOldUPFileVersion = "";
        string callaza_vl_sOldTDBFileVersion = "";
        //
        DataSet callaza_vl_dtsCompanyDataset = null;
        // Filled by reference by whichever version table check succeeds. It is read only when that
        // check returns true.
        Hashtable callaza_vl_hshOldValues = new Hashtable();
        //
        callaza_i_sAddOnVersionTable = CALLAZA_p_TableSEGMXX;
        //
        callaza_i_bExist88MainAddOn = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable88(callaza_i_sAddOnVersionTable
                                                                           ,CALLAZA_p_AddOnCode
                                                                           ,false
                                                                           ,ref callaza_vl_hshOldValues
                                                                           ,true
                                                                           );
        //
        if (callaza_i_bExist88MainAddOn)
        {
          // The CALLAZA_p_TableSEGMXX table path supplies all stored values, including "up" and
          // "tdb". Each key must be present, because ToString on a missing key's null value
          // throws.
          callaza_vl_sOldVersion = callaza_vl_hshOldValues["ad"].ToString();
          callaza_vl_sOldSPFileVersion = callaza_vl_hshOldValues["sp"].ToString();
          callaza_vl_sOldOBFileVersion = callaza_vl_hshOldValues["ob"].ToString();
          callaza_vl_sOldUPFileVersion = callaza_vl_hshOldValues["up"].ToString();
          callaza_vl_sOldTDBFileVersion = callaza_vl_hshOldValues["tdb"].ToString();
          //
          CALLAZA_p_CompanyCLVersionEx = callaza_vl_hshOldValues["cl"].ToString();
          CALLAZA_p_CLCEx = callaza_vl_hshOldValues["clc"].ToString();
          // Toto je E112638
          CALLAZA_p_AddOnWasActive = (callaza_vl_hshOldValues["akt"].ToString() == "Y");
        }
        //
        if (!callaza_i_bExist88MainAddOn)
        {
          // Fallback table name built from the namespace prefix. For example, a prefix "XY" gives
          // "XYVER".
          callaza_i_sAddOnVersionTable = string.Concat(CALLAZA_p_PrefixNamespace,"VER");
          //
          callaza_i_bExist2007 = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable2007(callaza_i_sAddOnVersionTable
                                                                        ,CALLAZA_p_AddOnCode
                                                                        ,ref callaza_vl_hshOldValues
                                                                        );
          //
          if (callaza_i_bExist2007)
          {
            // The fallback table provides no "up" or "tdb" values. Both stored versions stay "",
            // so the UP test passes only when no UP version is required, and the TDB test fails
            // because "H" is required.
            callaza_vl_sOldVersion = callaza_vl_hshOldValues["ad"].ToString();
            callaza_vl_sOldSPFileVersion = callaza_vl_hshOldValues["sp"].ToString();
            callaza_vl_sOldOBFileVersion = callaza_vl_hshOldValues["ob"].ToString();
            //
            CALLAZA_p_CompanyCLVersionEx = callaza_vl_hshOldValues["cl"].ToString();
            CALLAZA_p_CLCEx = callaza_vl_hshOldValues["clc"].ToString();
            // Toto je E112638
            CALLAZA_p_AddOnWasActive = (callaza_vl_hshOldValues["akt"].ToString() == "Y");
          }
        }
        //
        CALLAZA_p_AddonVersionChanged = (callaza_vl_sOldVersion != CALLAZA_p_AddOnVersion);
        //
        callaza_vl_dtsCompanyDataset = CALLAZA_m_GetResourceDataset(callaza_i_sResourceCompany,false);
        //
        if (callaza_vl_dtsCompanyDataset != null)
        {
          // The company test runs only after an add-on version change. For example, if stored "ad"
          // equals CALLAZA_p_AddOnVersion, the test is skipped and counted as passed. If neither
          // version table exists, the stored version is "", so any non-empty add-on version counts
          // as changed.
          CALLAZA_p_CompanyDataset = callaza_vl_dtsCompanyDataset;
          //
          if (!CALLAZA_p_AddonVersionChanged)
          {
            CALLAZA_p_CompanyTestOK = true;
          }
          else
          {
            CALLAZA_p_CompanyTestOK = CALLAZA_m_TestCompany(callaza_vl_dtsCompanyDataset);
          }
        }
        //
        CALLAZA_p_CompanySPTestOK = ((CALLAZA_p_CompanySPFileVersion == "") || (callaza_vl_sOldSPFileVersion == CALLAZA_p_CompanySPFileVersion));
        //
        callaza_vl_dtsCompanyDataset = CALLAZA_m_GetResourceDataset(callaza_i_sResourceSP,true);
        //
        if (callaza_vl_dtsCompanyDataset != null)
        {
          // Kept for later use. Just above, the SP test passes when the required SP version is
          // empty or equals the stored one. For example, required "3" with stored "3" passes, but
          // required "3" with stored "" fails.
          CALLAZA_p_SPDataset = callaza_vl_dtsCompanyDataset;
        }
        //
        CALLAZA_p_CompanyOBTestOK = ((CALLAZA_p_CompanyOBFileVersion == "") || (callaza_vl_sOldOBFileVersion == CALLAZA_p_CompanyOBFileVersion));
        //
        callaza_vl_dtsCompanyDataset = CALLAZA_m_GetResourceDataset(callaza_i_sResourceOB,true);
        //
        if (callaza_vl_dtsCompanyDataset != null)
        {
          // OB data follows the same rule as SP: an empty required OB version, or one matching the
          // stored value, passes.
          CALLAZA_p_OBDataset = callaza_vl_dtsCompanyDataset;
        }
        //
        callaza_vl_dtsCompanyDataset = CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn,false);
        //
        if (callaza_vl_dtsCompanyDataset != null)
        {
          // Looks for the first "clversion" row whose clspec equals the main add-on's CLC
          // requirement, and takes its version as the required CL version. If there is no such
          // table or no matching row, the requirement stays "" and the CL test below passes.
          if (callaza_vl_dtsCompanyDataset.Tables.Contains("clversion"))
          {
            foreach (DataRow callaza_vl_drwRow in callaza_vl_dtsCompanyDataset.Tables["clversion"].Rows)
            {
              if (callaza_vl_drwRow["clspec"].ToString() == CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq)
              {
                CALLAZA_p_CompanyCLVersionReq = callaza_vl_drwRow["version"].ToString();
                // Stops at the first match, so later rows with the same clspec are ignored.
                break;
              }
            }
          }
        }
        //
        CALLAZA_p_CompanyCLTestOK = ((CALLAZA_p_CompanyCLVersionReq == "") || (CALLAZA_p_CompanyCLVersionEx == CALLAZA_p_CompanyCLVersionReq));
        //
        CALLAZA_p_CLCTestOK = ((CALLAZA_p_CLCEx == "") || (CALLAZA_p_CLCEx == CALLAZA_p_CLCReq));
        //
        CALLAZA_p_CompanyUPTestOK = ((CALLAZA_p_CompanyUPFileVersion == "") || (callaza_vl_sOldUPFileVersion == CALLAZA_p_CompanyUPFileVersion));
        //
        callaza_vl_dtsCompanyDataset = CALLAZA_m_GetResourceDataset(callaza_i_sResourcePermission,false);
        //
        if (callaza_vl_dtsCompanyDataset != null)
        {
          // Permission data is stored as the UP dataset. Its test, computed just above, compares
          // the required UP version with the stored "up" value.
          CALLAZA_p_UPDataset = callaza_vl_dtsCompanyDataset;
        }
        //
        if (callaza_vl_dtsCompanyDataset != null)
        {
          callaza_vl_dtsCompanyDataset.Dispose();
        }
        //
        CALLAZA_p_AddOnAllOK = CALLAZA_p_CompanyTestOK
                          && CALLAZA_p_CompanySPTestOK
                          && CALLAZA_p_CompanyOBTestOK
                          && CALLAZA_p_CompanyCLTestOK
                          && CALLAZA_p_CLCTestOK
                          && (!CALLAZA_p_AddonVersionChanged)
                          && CALLAZA_p_CompanyUPTestOK
                          ;
        //
        CALLAZA_p_CompanyTDBTestOK = ((CALLAZA_p_CompanyTDBFileVersion == "") || (CALLAZA_p_CompanyTDBFileVersion == "S") ||
                                  (CALLAZA_p_CompanyTDBFileVersion == "H") && (callaza_vl_sOldTDBFileVersion == "H"));
        //
        CALLAZA_p_AddOnAllOK = CALLAZA_p_AddOnAllOK && CALLAZA_p_CompanyTDBTestOK;
        //
        if (!CALLAZA_p_AddOnAllOK && CALLAZA_p_CompanyTestOK && callaza_i_bCompanyForceGen)
        {
          // Reached after the overall result has folded in the TDB test. In that test && binds
          // before ||, so it passes for a required TDB of "" or "S", or when both required and
          // stored values are "H". If the overall check failed, the company test had passed and
          // the force-generation flag is set, the company test is cleared so the company part is
          // treated as not done.
          CALLAZA_p_CompanyTestOK = false;
        }
        //
        CALLAZA_p_AddOnWasAllOK = CALLAZA_p_AddOnAllOK;
        // A segment becomes active only if it was marked active ("akt" = "Y") before and passes
        // every check now. A newly installed segment stays inactive.
        CALLAZA_p_AddOnActive = CALLAZA_p_AddOnWasActive && CALLAZA_p_AddOnAllOK;
        //
        CALLAZA_p_MainAddOn.CALLAZA_p_AllSegmentsUpgraded &= CALLAZA_p_AddOnAllOK;
        // The main add-on accumulates results across segments. AllSegmentsUpgraded turns false if
        // any segment fails, and UpgradeNotCompleted turns true if a previously active segment now
        // fails.
        CALLAZA_p_MainAddOn.CALLAZA_p_UpgradeNotCompleted |= (CALLAZA_p_AddOnWasActive && (!CALLAZA_p_AddOnAllOK));
      }
      catch(Exception callaza_fvl_ex) 
      {
        throw callaza_fvl_ex;
      }
    }
    //
    private void CALLAZA_m_GeneralCompanyInfo()
    {
      //
      Hashtable callaza_vl_hashModuls = new Hashtable();
      // Builds the module and submodule lookup tables from the encrypted Modul resource, filtered
      // to the current messages language. If the resource is missing, both tables are assigned
      // empty.
      Hashtable callaza_vl_hashSubModuls = new Hashtable();
      DataSet callaza_vl_dataSet = CALLAZA_m_GetResourceDataset(callaza_i_sResourceModul,true);
      //
      if (callaza_vl_dataSet != null)
      {
        DataRow[] callaza_vl_drwArray;
        //
        string callaza_vl_sRow = "";
        //
        if (callaza_vl_dataSet.Tables.Contains("modul"))
        {
          // Rows are filtered by language and sorted by "id". The language value is placed inside
          // quotes in the filter expression, so a quote character in it would break the filter.
          foreach (DataRow callaza_vl_drwRow in callaza_vl_dataSet.Tables["modul"].Select("lng='"+CALLAZA_Lang.CALLAZA_p_MessagesLng+"'","id"))
          {
            //E108355
            if (callaza_vl_dataSet.Tables["modul"].Columns.Contains("clfree"))
            {
              // When CALLAZA_p_CLCEx is "" and clfree is "", the first branch wins, so the module
              // is marked free ("Y").
              if (callaza_vl_drwRow["clfree"].ToString() == CALLAZA_p_CLCEx)
              {
                callaza_vl_sRow = "Y";
              }
              else if (callaza_vl_drwRow["clfree"].ToString() == "")
              {
                // A blank clfree falls back to the row's own "free" column. Any other non-matching
                // clfree forces "N".
                callaza_vl_sRow = callaza_vl_drwRow["free"].ToString();
              }
              else
              {
                callaza_vl_sRow = "N";
              }
            }
            else
            {
              // Without a clfree column, the free flag is taken straight from the "free" column.
              callaza_vl_sRow = callaza_vl_drwRow["free"].ToString();
            }
            //
            callaza_vl_hashModuls.Add(callaza_vl_drwRow["code"].ToString()
                                 ,callaza_vl_sRow+";"+callaza_vl_drwRow["demo"].ToString()+";"+callaza_vl_drwRow["description"].ToString()
                                 );
            //
            if (callaza_vl_dataSet.Tables.Contains("submodul"))
            {
              //
              callaza_vl_drwArray = callaza_vl_dataSet.Tables["submodul"].Select("code='"+callaza_vl_drwRow["code"].ToString()+"' AND lng='"+CALLAZA_Lang.CALLAZA_p_MessagesLng+"'","id");
              //
              if (callaza_vl_drwArray.Length != 0)
              {
                // Each submodule is keyed "code;subcode". Its value is built from the submodule
                // row's own free, demo and description columns, in the form
                // "free;demo;description".
                foreach (DataRow callaza_fvl_drwRow in callaza_vl_drwArray)
                {
                  if (callaza_vl_dataSet.Tables["submodul"].Columns.Contains("clfree"))
                  {
                    if (callaza_vl_drwRow["clfree"].ToString() == CALLAZA_p_CLCEx)
                    {
                      callaza_vl_sRow = "Y";
                    }
                    else if (callaza_vl_drwRow["clfree"].ToString() == "")
                    {
                      callaza_vl_sRow = callaza_vl_drwRow["free"].ToString();
                    }
                    else
                    {
                      callaza_vl_sRow = "N";
                    }
                  }
                  else
                  {
                    callaza_vl_sRow = callaza_vl_drwRow["free"].ToString();
                  }
                  //
                  callaza_vl_hashSubModuls.Add(callaza_fvl_drwRow["code"].ToString()+";"+callaza_fvl_drwRow["subcode"].ToString()
                                          ,callaza_fvl_drwRow["free"].ToString()+";"+callaza_fvl_drwRow["demo"].ToString()+";"+callaza_fvl_drwRow["description"].ToString()
                                          );
                }
              }
              else
              {
                // A module without submodule rows still gets a submodule entry keyed "code;" with
                // a trailing semicolon. The value is "free;demo;" with an empty description, so
                // lookups by "code;" find it.
                callaza_vl_hashSubModuls.Add(callaza_vl_drwRow["code"].ToString()+";"
                                        ,callaza_vl_sRow+";"+callaza_vl_drwRow["demo"].ToString()+";"
                                        );
              }
            }
            else
            {
              // Same placeholder entry as when no submodule rows match, used when the resource has
              // no "submodul" table at all. Hashtable.Add throws on duplicate keys, so a module
              // code repeated within one language aborts construction.
              callaza_vl_hashSubModuls.Add(callaza_vl_drwRow["code"].ToString()+";"
                                      ,callaza_vl_sRow+";"+callaza_vl_drwRow["demo"].ToString()+";"
                                      );
            }
          }
        }
        //
        callaza_vl_dataSet.Dispose();
      }
      //
      CALLAZA_p_Moduls = callaza_vl_hashModuls;
      // Both tables are replaced here, even when they are empty.
      CALLAZA_p_SubModuls = callaza_vl_hashSubModuls;
      //
      callaza_i_bDirectRate = CALLAZA_p_MainAddOn.CALLAZA_p_DirectRate;
      callaza_i_sLocalCurrency = CALLAZA_p_MainAddOn.CALLAZA_p_LocalCurrency;
      callaza_i_sHomeCountry = CALLAZA_p_MainAddOn.CALLAZA_p_HomeCountry;
      callaza_i_bFunctionality88 = CALLAZA_p_MainAddOn.CALLAZA_p_Functionality88;
      // These values are copied from the main add-on after the module tables are built. The call
      // to CALLAZA_m_AddOnSpecific that follows reads stored add-on settings only when
      // CALLAZA_p_CompanyTestOK, set earlier by CALLAZA_m_GetDBInfo, is true.
      callaza_i_sSystemCurrency = CALLAZA_p_MainAddOn.CALLAZA_p_SystemCurrency;
      //
      CALLAZA_m_AddOnSpecific();
    }
    
    #region Funkcie pre prácu s demo licenciami.
    //
    public override void CALLAZA_m_UseDemoSetting()
    {
      //
      if (!CALLAZA_p_VerifyLicence || CALLAZA_m_VerifyLicences())
      {
        // Short-circuit evaluation means CALLAZA_m_VerifyLicences runs only when verification is
        // enabled. Demo mode is turned off when verification is disabled or passes, and turned on
        // only when it runs and fails.
        CALLAZA_DEMO.CALLAZA_p_UseDemo = false;
      }
      else
      {
        CALLAZA_DEMO.CALLAZA_p_UseDemo = true;
      }
    }
    //
    public override void CALLAZA_m_UseDemoSettingT()
    {
      //
      CALLAZA_DEMO.CALLAZA_p_UseDemo = CALLAZA_p_VerifyLicence;
    }
    //
    public override void CALLAZA_m_UseDemoSettingF()
    {
      //
      CALLAZA_DEMO.CALLAZA_p_UseDemo = false;
    }
    #endregion
    //
    #region Funkcie pre prácu s formulármi.
    //
    public void CALLAZA_m_SetFormFocus(string callaza_a_sFormName
                                  ,CALLAZA_Item callaza_a_clsItem
                                  )
    {
      //
      CALLAZA_p_CurrentFormName = callaza_a_sFormName;
      //
      try 
      {
        // The form name is recorded before the click, so it stays set even if the click throws. A
        // regular cell click on the underlying SBO item moves focus to it.
        callaza_a_clsItem.CALLAZA_p_SboItem.Click(SAPbouiCOM.BoCellClickType.ct_Regular);
      }
      catch(Exception callaza_fvl_ex) 
      {
        throw callaza_fvl_ex;
      }
    }
    #endregion
    //
    #region Funkcie podlahy pre prácu s formami.
    //
    protected override CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string callaza_a_sFormName
                                                    ,object callaza_a_ParentObject
                                                    )
    {
  		try 
  		{
        // Matching uses the upper-cased name, so "callaza_fvu" selects the same form as
        // "CALLAZA_FVU". An unrecognised name leaves CALLAZA_p_Form unchanged, and the method
        // returns whatever form object it last held.
        switch(callaza_a_sFormName.ToUpper())
        {
          //SAPFORM
          case "CALLAZA_SAPFORM":
            // Every case passes the same three arguments: this segment, the requested name as
            // given (not upper-cased), and the parent object.
            CALLAZA_p_Form = new CALLAZA_SAPFORM(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDLVNAS
          case "CALLAZA_FDLVNAS":
            CALLAZA_p_Form = new CALLAZA_FDLVNAS(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FPASS
          case "CALLAZA_FPASS":
            CALLAZA_p_Form = new CALLAZA_FPASS(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FPASSR
          case "CALLAZA_FPASSR":
            CALLAZA_p_Form = new CALLAZA_FPASSR(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDPDPH
          case "CALLAZA_FDPDPH":
            CALLAZA_p_Form = new CALLAZA_FDPDPH(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPH
          case "CALLAZA_FDDPH":
            CALLAZA_p_Form = new CALLAZA_FDDPH(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FHK
          case "CALLAZA_FHK":
            CALLAZA_p_Form = new CALLAZA_FHK(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FS
          case "CALLAZA_FS":
            CALLAZA_p_Form = new CALLAZA_FS(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDPSUV
          case "CALLAZA_FDPSUV":
            CALLAZA_p_Form = new CALLAZA_FDPSUV(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSUV
          case "CALLAZA_FDSUV":
            CALLAZA_p_Form = new CALLAZA_FDSUV(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDPVZS
          case "CALLAZA_FDPVZS":
            CALLAZA_p_Form = new CALLAZA_FDPVZS(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDVZS
          case "CALLAZA_FDVZS":
            CALLAZA_p_Form = new CALLAZA_FDVZS(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDDPH
          case "CALLAZA_FDDDPH":
            CALLAZA_p_Form = new CALLAZA_FDDDPH(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FZDDPH
          case "CALLAZA_FZDDPH":
            CALLAZA_p_Form = new CALLAZA_FZDDPH(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDVZSE
          case "CALLAZA_FDVZSE":
            CALLAZA_p_Form = new CALLAZA_FDVZSE(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FVZ
          case "CALLAZA_FVZ":
            CALLAZA_p_Form = new CALLAZA_FVZ(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSUVE
          case "CALLAZA_FDSUVE":
            CALLAZA_p_Form = new CALLAZA_FDSUVE(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSUVE1
          case "CALLAZA_FDSUVE1":
            CALLAZA_p_Form = new CALLAZA_FDSUVE1(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDVZS7
          case "CALLAZA_FDVZS7":
            CALLAZA_p_Form = new CALLAZA_FDVZS7(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSUV7
          case "CALLAZA_FDSUV7":
            CALLAZA_p_Form = new CALLAZA_FDSUV7(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSUVRP
          case "CALLAZA_FDSUVRP":
            CALLAZA_p_Form = new CALLAZA_FDSUVRP(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDVZSRP
          case "CALLAZA_FDVZSRP":
            CALLAZA_p_Form = new CALLAZA_FDVZSRP(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDPSVDPH
          case "CALLAZA_FDPSVDPH":
            CALLAZA_p_Form = new CALLAZA_FDPSVDPH(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSVDPH
          case "CALLAZA_FDSVDPH":
            CALLAZA_p_Form = new CALLAZA_FDSVDPH(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FZDSVDPH
          case "CALLAZA_FZDSVDPH":
            CALLAZA_p_Form = new CALLAZA_FZDSVDPH(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSUVNUJ
          case "CALLAZA_FDSUVNUJ":
            CALLAZA_p_Form = new CALLAZA_FDSUVNUJ(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDVZSNUJ
          case "CALLAZA_FDVZSNUJ":
            CALLAZA_p_Form = new CALLAZA_FDVZSNUJ(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDNSDPH
          case "CALLAZA_FDNSDPH":
            CALLAZA_p_Form = new CALLAZA_FDNSDPH(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPH7
          case "CALLAZA_FDDPH7":
            CALLAZA_p_Form = new CALLAZA_FDDPH7(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSUVNUJ8
          case "CALLAZA_FDSUVNUJ8":
            CALLAZA_p_Form = new CALLAZA_FDSUVNUJ8(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDVZSNUJ8
          case "CALLAZA_FDVZSNUJ8":
            CALLAZA_p_Form = new CALLAZA_FDVZSNUJ8(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDVZSNUJ84
          case "CALLAZA_FDVZSNUJ84":
            CALLAZA_p_Form = new CALLAZA_FDVZSNUJ84(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FVPD
          case "CALLAZA_FVPD":
            CALLAZA_p_Form = new CALLAZA_FVPD(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FVSK2007
          case "CALLAZA_FVSK2007":
            CALLAZA_p_Form = new CALLAZA_FVSK2007(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FSK2007
          case "CALLAZA_FSK2007":
            CALLAZA_p_Form = new CALLAZA_FSK2007(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPH9
          case "CALLAZA_FDDPH9":
            CALLAZA_p_Form = new CALLAZA_FDDPH9(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSVDPH9
          case "CALLAZA_FDSVDPH9":
            CALLAZA_p_Form = new CALLAZA_FDSVDPH9(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDVZS9
          case "CALLAZA_FDVZS9":
            CALLAZA_p_Form = new CALLAZA_FDVZS9(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSUV9
          case "CALLAZA_FDSUV9":
            CALLAZA_p_Form = new CALLAZA_FDSUV9(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDVZSRP7
          case "CALLAZA_FDVZSRP7":
            CALLAZA_p_Form = new CALLAZA_FDVZSRP7(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSUVRP7
          case "CALLAZA_FDSUVRP7":
            CALLAZA_p_Form = new CALLAZA_FDSUVRP7(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FVU
          case "CALLAZA_FVU":
            CALLAZA_p_Form = new CALLAZA_FVU(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPH10
          case "CALLAZA_FDDPH10":
            CALLAZA_p_Form = new CALLAZA_FDDPH10(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSVDPH10
          case "CALLAZA_FDSVDPH10":
            CALLAZA_p_Form = new CALLAZA_FDSVDPH10(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPHCZ
          case "CALLAZA_FDDPHCZ":
            CALLAZA_p_Form = new CALLAZA_FDDPHCZ(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPH11
          case "CALLAZA_FDDPH11":
            CALLAZA_p_Form = new CALLAZA_FDDPH11(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPHPL
          case "CALLAZA_FDDPHPL":
            CALLAZA_p_Form = new CALLAZA_FDDPHPL(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSUV11
          case "CALLAZA_FDSUV11":
            CALLAZA_p_Form = new CALLAZA_FDSUV11(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDVZS11
          case "CALLAZA_FDVZS11":
            CALLAZA_p_Form = new CALLAZA_FDVZS11(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPHCZ11
          case "CALLAZA_FDDPHCZ11":
            CALLAZA_p_Form = new CALLAZA_FDDPHCZ11(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSVDPHCZ
          case "CALLAZA_FDSVDPHCZ":
            CALLAZA_p_Form = new CALLAZA_FDSVDPHCZ(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPH12
          case "CALLAZA_FDDPH12":
            CALLAZA_p_Form = new CALLAZA_FDDPH12(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPHCZ13
          case "CALLAZA_FDDPHCZ13":
            CALLAZA_p_Form = new CALLAZA_FDDPHCZ13(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSVDPHCZ13
          case "CALLAZA_FDSVDPHCZ13":
            CALLAZA_p_Form = new CALLAZA_FDSVDPHCZ13(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDVZSE1
          case "CALLAZA_FDVZSE1":
            CALLAZA_p_Form = new CALLAZA_FDVZSE1(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDKVDPH
          case "CALLAZA_FDKVDPH":
            CALLAZA_p_Form = new CALLAZA_FDKVDPH(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDHLP
          case "CALLAZA_FDHLP":
            CALLAZA_p_Form = new CALLAZA_FDHLP(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPHPL14
          case "CALLAZA_FDDPHPL14":
            CALLAZA_p_Form = new CALLAZA_FDDPHPL14(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDUZPOD14
          case "CALLAZA_FDUZPOD14":
            CALLAZA_p_Form = new CALLAZA_FDUZPOD14(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDPUZPOD
          case "CALLAZA_FDPUZPOD":
            CALLAZA_p_Form = new CALLAZA_FDPUZPOD(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FVU2
          case "CALLAZA_FVU2":
            CALLAZA_p_Form = new CALLAZA_FVU2(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDPVPU
          case "CALLAZA_FDPVPU":
            CALLAZA_p_Form = new CALLAZA_FDPVPU(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDVPU
          case "CALLAZA_FDVPU":
            CALLAZA_p_Form = new CALLAZA_FDVPU(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDKHDPHCZ
          case "CALLAZA_FDKHDPHCZ":
            CALLAZA_p_Form = new CALLAZA_FDKHDPHCZ(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDKVDPH16
          case "CALLAZA_FDKVDPH16":
            CALLAZA_p_Form = new CALLAZA_FDKVDPH16(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FZPOB
          case "CALLAZA_FZPOB":
            CALLAZA_p_Form = new CALLAZA_FZPOB(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDKVDPH17
          case "CALLAZA_FDKVDPH17":
            CALLAZA_p_Form = new CALLAZA_FDKVDPH17(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPH18
          case "CALLAZA_FDDPH18":
            CALLAZA_p_Form = new CALLAZA_FDDPH18(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPHCZ19
          case "CALLAZA_FDDPHCZ19":
            CALLAZA_p_Form = new CALLAZA_FDDPHCZ19(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDKHDPHCZ19
          case "CALLAZA_FDKHDPHCZ19":
            CALLAZA_p_Form = new CALLAZA_FDKHDPHCZ19(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPH20
          case "CALLAZA_FDDPH20":
            CALLAZA_p_Form = new CALLAZA_FDDPH20(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSVDPH20
          case "CALLAZA_FDSVDPH20":
            CALLAZA_p_Form = new CALLAZA_FDSVDPH20(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSVDPHCZ20
          case "CALLAZA_FDSVDPHCZ20":
            CALLAZA_p_Form = new CALLAZA_FDSVDPHCZ20(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPH21
          case "CALLAZA_FDDPH21":
            CALLAZA_p_Form = new CALLAZA_FDDPH21(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDKVDPH21
          case "CALLAZA_FDKVDPH21":
            CALLAZA_p_Form = new CALLAZA_FDKVDPH21(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FVBV
          case "CALLAZA_FVBV":
            CALLAZA_p_Form = new CALLAZA_FVBV(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDUZMUJ14
          case "CALLAZA_FDUZMUJ14":
            CALLAZA_p_Form = new CALLAZA_FDUZMUJ14(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDPOSS
          case "CALLAZA_FDPOSS":
            CALLAZA_p_Form = new CALLAZA_FDPOSS(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDOSSCZ21
          case "CALLAZA_FDOSSCZ21":
            CALLAZA_p_Form = new CALLAZA_FDOSSCZ21(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDOSSSK21
          case "CALLAZA_FDOSSSK21":
            CALLAZA_p_Form = new CALLAZA_FDOSSSK21(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FZDOSS
          case "CALLAZA_FZDOSS":
            CALLAZA_p_Form = new CALLAZA_FZDOSS(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FZOSSPU
          case "CALLAZA_FZOSSPU":
            CALLAZA_p_Form = new CALLAZA_FZOSSPU(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDPROZCZ
          case "CALLAZA_FDPROZCZ":
            CALLAZA_p_Form = new CALLAZA_FDPROZCZ(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDPVZSCZ
          case "CALLAZA_FDPVZSCZ":
            CALLAZA_p_Form = new CALLAZA_FDPVZSCZ(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDROZCZ18
          case "CALLAZA_FDROZCZ18":
            CALLAZA_p_Form = new CALLAZA_FDROZCZ18(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDVZSCZ18
          case "CALLAZA_FDVZSCZ18":
            CALLAZA_p_Form = new CALLAZA_FDVZSCZ18(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FZOBU
          case "CALLAZA_FZOBU":
            CALLAZA_p_Form = new CALLAZA_FZOBU(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FVPNPSK
          case "CALLAZA_FVPNPSK":
            CALLAZA_p_Form = new CALLAZA_FVPNPSK(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FZPNPSK
          case "CALLAZA_FZPNPSK":
            CALLAZA_p_Form = new CALLAZA_FZPNPSK(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDKVDPH23
          case "CALLAZA_FDKVDPH23":
            CALLAZA_p_Form = new CALLAZA_FDKVDPH23(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FVKF
          case "CALLAZA_FVKF":
            CALLAZA_p_Form = new CALLAZA_FVKF(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FZKF
          case "CALLAZA_FZKF":
            CALLAZA_p_Form = new CALLAZA_FZKF(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDKVDPH25
          case "CALLAZA_FDKVDPH25":
            CALLAZA_p_Form = new CALLAZA_FDKVDPH25(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPHCZ25
          case "CALLAZA_FDDPHCZ25":
            CALLAZA_p_Form = new CALLAZA_FDDPHCZ25(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDKHDPHCZ25
          case "CALLAZA_FDKHDPHCZ25":
            CALLAZA_p_Form = new CALLAZA_FDKHDPHCZ25(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDSVDPHCZ25
          case "CALLAZA_FDSVDPHCZ25":
            CALLAZA_p_Form = new CALLAZA_FDSVDPHCZ25(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
          //CALLAZA_FDDPH25
          case "CALLAZA_FDDPH25":
            CALLAZA_p_Form = new CALLAZA_FDDPH25(this,callaza_a_sFormName,callaza_a_ParentObject);
            break;
        }
  		}
  		catch(Exception callaza_fvl_ex) 
  		{
        throw callaza_fvl_ex;
  		}
      //
      return CALLAZA_p_Form;
    }
    #endregion
    //
    #region Funkcie pre prácu s udalosťami pre formuláre.
    //
    protected override string CALLAZA_m_AssignSboFormEvent(string callaza_a_sFormSRF)
    {
      //
      string callaza_vl_sSRF = "";
      //
      callaza_vl_sSRF = callaza_a_sFormSRF.Replace("€€€",callaza_i_sLocalCurrency);

      // Every "€€€" token in the form definition becomes the local currency code. For example,
      // "Sum €€€" becomes "Sum EUR" when the local currency is EUR. If the currency has not been
      // loaded yet, it is "" and the token is simply removed.
      return callaza_vl_sSRF;
    }
    #endregion

    #region Metódy pre prácu s informáciámi závislými na špecifických nastaveniach projektu.
    //
    private void CALLAZA_m_AddOnSpecific()
    {
      //
      if (CALLAZA_p_CompanyTestOK)
      {
       //EBV00129
		callaza_i_sVyberCislaUctov = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaAddonu("VyberCislaUctov");
        //
        // E118503 - 18.09.2017 - komunikácia s daňovým portálom
        callaza_i_sKontrolaOpravneni = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaAddonu("KontrolaOpravneni");
      }
    }
    #endregion
  }
}
