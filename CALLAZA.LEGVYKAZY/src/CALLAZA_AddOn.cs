using System;
using System.Reflection;
using System.Data;
using System.IO;
using SAPbouiCOM;
using CALLAZA.Base.Form;

namespace CALLAZA.LEGVYKAZY
{
  /// <summary>
  /// Doplnok pre kreovanie legislativnych vykazov 2024
  /// </summary>
  public class CALLAZA_AddOn : CALLAZA.Base.AddOn.CALLAZA_AddOn
  {
    #region Definícia konštant a premenných triedy

    // definia lokálnych premenných
    bool callaza_i_bExist88MainAddOn;
    bool callaza_i_bExist2007;
    bool callaza_i_bDirectRate;
    bool callaza_i_bFunctionality88;
    CALLAZA_Bussiness callaza_i_clsBussiness;

    // nazov projektu...na zaklade mena projektu (nazov projektu <> nazov zdroja) sa vyhodnocuje cesta k zdrojom
    string callaza_i_sProjectNamespace = "CALLAZA.LEGVYKAZY.";

    // prechodny retazec pre spravu chyby
    string callaza_i_sErrMsg = string.Empty;

    // nazov databazoveho suboru
    string callaza_i_sResourceCompany = "Resources.CALLAZA_Company.xml";
    // nazov script databazoveho suboru
    string callaza_i_sResourceSP = "Resources.CALLAZA_SP.xml";
    // nazov mnozina databazoveho suboru
    string callaza_i_sResourceOB = "Resources.CALLAZA_OB.xml";

    // nazov databazoveho suboru
    string callaza_i_sResourceAddOn = "Resources.CALLAZA_Addon.xml";
    // nazov modul databazoveho suboru
    string callaza_i_sResourceModul = "Resources.CALLAZA_Modul.xml";
    // nazov databazoveho suboru s pemissiami
    string callaza_i_sResourcePermission = "Resources.CALLAZA_Permission.xml";

    // aktualny nazov formulara
    string callaza_i_sCurrentFormName = string.Empty;

    // nazov tabulky s verziou 
    string callaza_i_sAddOnVersionTable = string.Empty;

    // flag pre vynutenie generovania
    bool callaza_i_bCompanyForceGen = true;
    string callaza_i_sLocalCurrency = "";       // local currency
    string callaza_i_sHomeCountry = "";       // home country
    string callaza_i_sSystemCurrency = "";       // system currency
    string callaza_i_sVyberCislaUctov = "1";    // 0 - detail, 1 - otac

    // sadzby DPH (zoznam)
    System.Collections.ArrayList callaza_i_alPlatneICDPH = new System.Collections.ArrayList();
    System.Collections.ArrayList callaza_i_alNEPlatneICDPH = new System.Collections.ArrayList();
    string callaza_i_sKontrolaOpravneni = "N";

    #endregion

    #region Konštruktor triedy
    /// <summary>
    /// Vytvorenie objektu doplnku AddOn
    /// </summary>
    public CALLAZA_AddOn(string callaza_a_sMainCode,
                     CALLAZA.Base.MainAddOn.CALLAZA_MainAddOn callaza_a_clsMainAddOn,
                     string callaza_a_sAddOnName,
                     string callaza_a_sAddOnPrefix,
                     string callaza_a_sConnectMode,
                     string callaza_a_sApplicationStartUpPath,
                     string callaza_a_sFormsDirectory,
                     string callaza_a_sMenuDirectory,
                     string callaza_a_sCodeListDirectory,
                     string callaza_a_sHelpDirectory,
                     string callaza_a_sMessagesDirectory,
                     string callaza_a_sReportsDirectory,
                     string callaza_a_sRptDirectory,
                     string callaza_a_sSchemaDirectory,
                     string callaza_a_sSqlSourceDirectory,
                     string callaza_a_sImagesDirectory,
                     string callaza_a_sTemplatesDirectory,
                     string callaza_a_sPrefixNamespace2,
                     string callaza_a_sAddOnCode,
                     int callaza_a_iTablePrefix)
      : base(callaza_a_sMainCode, callaza_a_clsMainAddOn, callaza_a_sAddOnName, callaza_a_sAddOnPrefix, callaza_a_sConnectMode, callaza_a_sApplicationStartUpPath, callaza_a_sFormsDirectory, callaza_a_sMenuDirectory, callaza_a_sCodeListDirectory, callaza_a_sHelpDirectory, callaza_a_sMessagesDirectory, callaza_a_sReportsDirectory, callaza_a_sRptDirectory, callaza_a_sSchemaDirectory, callaza_a_sSqlSourceDirectory, callaza_a_sImagesDirectory, callaza_a_sTemplatesDirectory, callaza_a_sPrefixNamespace2, callaza_a_sAddOnCode, callaza_a_iTablePrefix)
    {
      // project namespace
      base.CALLAZA_p_ProjectNamespace = callaza_i_sProjectNamespace;

      // nacitanie informacii o doplnku (verzie, ...)
      CALLAZA_m_GetAddOnInfo();

      // spristupnenie doplnku
      CALLAZA_m_SetSecurity(false);

      // nacitanie objektov s menami
      base.CALLAZA_m_HandleUserForms(true);

      // objekty doplnku AddOn
      callaza_i_clsBussiness = new CALLAZA_Bussiness(this);
      // Tables read through this business object are returned as XML; set it right after
      // construction so later reads in this constructor already use that mode.
      callaza_i_clsBussiness.CALLAZA_p_GetDataTableAsXML = true;
      // nacitanie sprav
      CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();

      // nacitanie informacii o databaze (tabulky, fieldy, licencia, verzia, udaje o firme)
      CALLAZA_m_GetDBInfo();

      // kontrola licencikych kluci
      base.CALLAZA_p_VerifyLicence = true;

      // je doplnok v demo verzii?  ostatné moduly sa nastavujú pomocou CALLAZA_m_UseDemoSettingN
      CALLAZA_m_UseDemoSetting();

      // aktualizácia informácií o spoločnosti
      CALLAZA_m_GeneralCompanyInfo();

      // registracia eventov kvoli formularom a menu
      base.CALLAZA_p_RegisteredAppEvent = true;
      base.CALLAZA_p_RegisteredMenuEvent = true;
      base.CALLAZA_p_RegisteredItemEvent = true;
      base.CALLAZA_p_RegisteredFormDataEvent = false;
      base.CALLAZA_p_RegisteredRightClickEvent = false;
      base.CALLAZA_p_RegisteredToolBarEventForSAPFORM = false;

      // The form and events are set up only when the main add-on reports every check passed and
      // this add-on was both active before and passed its own checks in CALLAZA_m_GetDBInfo.
      if (callaza_a_clsMainAddOn.CALLAZA_p_AddOnAllOK)
      {
        if (base.CALLAZA_p_AddOnActive)
        {
          // obnovenie menu (pokial to treba)
          base.CALLAZA_m_RefreshMenu();

          // vytvorenie hlavneho dialogoveho okna (pre vstup do funkcii)
          base.CALLAZA_m_CreateForm("CALLAZA_SAPFORM", this);

          // z dovodu volania CALLAZA_m_RefreshMenu je volanie metody az na konci...volanie CALLAZA_m_RegistryEvents
          base.CALLAZA_m_RegistryEvents(base.CALLAZA_p_RegisteredAppEvent,
                                    base.CALLAZA_p_RegisteredMenuEvent,
                                    base.CALLAZA_p_RegisteredItemEvent,
                                    base.CALLAZA_p_RegisteredFormDataEvent,
                                    base.CALLAZA_p_RegisteredRightClickEvent);
        }
      }

    }
    #endregion

    #region Pomocné metódy triedy pre Objekt CALLAZA_Bussiness

    /// <summary>
    /// Properta pre prácu s objektom CALLAZA_Bussiness
    /// </summary>
    public CALLAZA_Bussiness CALLAZA_p_Bussiness
    {
      get
      {
        return callaza_i_clsBussiness;
      }
    }

    #endregion

    #region Pomocné metódy pre manipuláciu s formulármi

    /// <summary>
    /// Properta pre prácu s menom aktívneho formulára
    /// </summary>
    public string CALLAZA_p_CurrentFormName
    {
      get
      {
        return callaza_i_sCurrentFormName;
      }
      set
      {
        callaza_i_sCurrentFormName = value;
      }
    }

    #endregion

    #region Pomocné metódy doplnku AddOn CALLAZA_AddOn

    /// <summary>
    /// Properta vracia domaciu menu
    /// </summary>
    public string CALLAZA_p_LocalCurrency
    {
      get
      {
        return callaza_i_sLocalCurrency;
      }
    }

    /// <summary>
    /// Properta vracia domacu krajinu
    /// </summary>
    public string CALLAZA_p_HomeCountry
    {
      get
      {
        return callaza_i_sHomeCountry;
      }
    }

    /// <summary>
    /// Properta vracia priamy/neprimy kurz 
    /// </summary>
    public bool CALLAZA_p_DirectRate
    {
      get
      {
        return callaza_i_bDirectRate;
      }
    }

    /// <summary>
    /// Properta indikujuca, ci na pouziva funcionalitu 88
    /// </summary>
    public bool CALLAZA_p_Functionality88
    {
      get
      {
        return callaza_i_bFunctionality88;
      }
    }

    /// <summary>
    /// Properta vracia systemovu menu
    /// </summary>
    public string CALLAZA_p_SystemCurrency
    {
      get
      {
        return callaza_i_sSystemCurrency;
      }
    }

    /// <summary>
    /// Properta nastaveni zobrazenia cisiel uctu (1 - otac; 0 - detail)
    /// </summary>
    public string CALLAZA_p_VyberCislaUctov
    {
      get
      {
        return callaza_i_sVyberCislaUctov;
      }
      set
      {
        callaza_i_sVyberCislaUctov = value;
      }
    }

    /// <summary>
    /// Properta vracia zoznam platnych sadzieb DPH
    /// </summary>
    public System.Collections.ArrayList CALLAZA_p_PlatneICDPH
    {
      get
      {
        return callaza_i_alPlatneICDPH;
      }
      set
      {
        callaza_i_alPlatneICDPH = value;
      }
    }

    /// <summary>
    /// Properta vracia zoznam neplatnych sadzieb DPH
    /// </summary>
    public System.Collections.ArrayList CALLAZA_p_NEPlatneICDPH
    {
      get
      {
        return callaza_i_alNEPlatneICDPH;
      }
      set
      {
        callaza_i_alNEPlatneICDPH = value;
      }
    }

    /// <summary>
    /// Properta pre Nastavenie kontroly opravneni v agende manualy (N;Y)
    /// </summary>
    public string CALLAZA_p_KontrolaOpravneni
    {
      get
      {
        return callaza_i_sKontrolaOpravneni;
      }
      set
      {
        callaza_i_sKontrolaOpravneni = value;
      }
    }

    #endregion

    #region Metódy pre prepis

    /// <summary>
    /// Metóda pre načítanie menu daného doplnku
    /// </summary>
    protected override CALLAZA.Base.Menu.CALLAZA_Menu CALLAZA_m_LoaderCallazaMenu(string callaza_a_sMenuName)
    {
      // kreovanie objektu menu daneho doplnku
      base.CALLAZA_p_Menu = new CALLAZA_SAPMENU(this, callaza_a_sMenuName);
      return base.CALLAZA_p_Menu;
    }

    /// <summary>
    /// Metóda pre spracovanie zmeny jazyka: volá CALLAZA_m_LanguageChanged, znovu načíta menu a správy.
    /// </summary>
    public override void CALLAZA_m_LanguageChangedSegment()
    {
      // volania z parenta = zakladna trieda CALLAZA_AddOn
      base.CALLAZA_m_LanguageChanged();

      // nacitanie menu
      if (base.CALLAZA_p_Menu != null)
        base.CALLAZA_p_Menu.CALLAZA_m_LoadCallazaMenu();

      // nacitanie sprav
      CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();
    }
    #endregion

    #region Pomocné metódy pre načítavania resources súborov

    /// <summary>
    /// Metóda nastaví režim aplikácie, pri DEBUGDF zapíše log a nastaví security
    /// </summary>
    /// <param name="callaza_a_bSecurity">security</param>
    private void CALLAZA_m_SetSecurity(bool callaza_a_bSecurity)
    {
      // odblokovanie DEBUG robenim CALLAZA_DEBUGDF
      base.CALLAZA_p_ApplicationMode = CALLAZA_p_MainAddOn.CALLAZA_p_ApplicationMode;
      // In DEBUGDF mode the segment writes a start line to the log shared with the main add-on and
      // flushes it, so the line survives a crash later in startup.
      if (base.CALLAZA_p_ApplicationMode == "DEBUGDF")
      {
        // odkaz na logovaci resource
        base.CALLAZA_p_LogDEBUGDF = CALLAZA_p_MainAddOn.CALLAZA_p_LogDEBUGDF;

        // The invariant date format keeps log lines identical on every locale, for example
        // "2024.01.31 14:05:09".
        string callaza_l_sLogRow = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo) +
                               "\t" + base.CALLAZA_p_AddOnCode +
                               "\t" + "Start segment".PadRight(16) +
                               "\t" + "".PadRight(20, '=');

        base.CALLAZA_p_LogDEBUGDF.WriteLine(callaza_l_sLogRow);
        base.CALLAZA_p_LogDEBUGDF.Flush();
      }

      // sprisupnenie bezpecnosti pre RELEASE
      if (callaza_a_bSecurity || (base.CALLAZA_p_ApplicationMode == "RELEASE"))
      {
        base.CALLAZA_p_Sec = true;
      }
    }

    /// <summary>
    /// Nacitanie DataSetu z resource suboru
    /// </summary>
    /// <param name="callaza_a_sResourceName">Nazov zdrojoveho xml suboru</param>
    /// <param name="callaza_a_bCrypted">Ake je nastavenie bezpecnosti pre resource xml subor</param>
    private DataSet CALLAZA_m_GetResourceDataset(string callaza_a_sResourceName, bool callaza_a_bCrypted)
    {
      // prechodny subor
      string callaza_l_sResourceFile = string.Empty;

      // inicializacia premennych
      DataSet callaza_l_dsResource = null;
      Stream callaza_l_sResource = null;

      try
      {
        Assembly callaza_l_PackageAssembly = Assembly.GetExecutingAssembly();
        // The manifest resource name is the project namespace followed by the file name, for
        // example "CALLAZA.LEGVYKAZY.Resources.CALLAZA_SP.xml"; renaming the namespace breaks
        // every lookup.
        callaza_l_sResourceFile = callaza_i_sProjectNamespace + callaza_a_sResourceName;

        // nacitanie pod obaluku
        callaza_l_sResource = callaza_l_PackageAssembly.GetManifestResourceStream(callaza_l_sResourceFile);
        // A missing resource returns null instead of throwing, so callers must check for null.
        if (callaza_l_sResource != null)
        {
          // With security off, resources flagged as encrypted are read as plain XML.
          if (callaza_a_bCrypted && base.CALLAZA_p_Sec)
          {
            string callaza_l_sDocXml = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", callaza_l_sResource);

            callaza_l_sResource.Close();

            StringReader dfc_l_trdr = new StringReader(callaza_l_sDocXml);
            callaza_l_dsResource = new DataSet();
            callaza_l_dsResource.ReadXml(dfc_l_trdr, XmlReadMode.Auto);

            dfc_l_trdr.Close();
          }
          else
          {
            callaza_l_dsResource = new DataSet();
            callaza_l_dsResource.ReadXml(callaza_l_sResource, XmlReadMode.Auto);
            callaza_l_sResource.Close();
          }
        }
      }
      catch (Exception e)
      {
        // vyvolanie vyhodenie vynimky
        throw e;
      }
      finally
      {
      }

      return callaza_l_dsResource;

    }

    /// <summary>
    /// Načítanie informácií o doplnku (vlastník, verzie) z resource súboru
    /// </summary>
    private void CALLAZA_m_GetAddOnInfo()
    {
      // nacitat datasety
      try
      {
        DataSet callaza_l_dsResource = CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn, false);
        if (callaza_l_dsResource != null)
        {
          base.CALLAZA_p_AddOnDataset = callaza_l_dsResource;

          // The Addon table must hold at least one row; only the first row is used.
          DataRow callaza_l_drTable = callaza_l_dsResource.Tables["Addon"].Rows[0];

          // sucasti doplnku
          base.CALLAZA_p_AddOnOwner = callaza_l_drTable["owner"].ToString();
          base.CALLAZA_p_AddOnOldPath = callaza_l_drTable["oldpath"].ToString();
          base.CALLAZA_p_AddOnOldName = callaza_l_drTable["oldname"].ToString();
          base.CALLAZA_p_AddOnVersion = callaza_l_drTable["addonversion"].ToString();
          base.CALLAZA_p_CompanyFileVersion = callaza_l_drTable["cmpversion"].ToString();
          base.CALLAZA_p_CompanySPFileVersion = callaza_l_drTable["spversion"].ToString();
          base.CALLAZA_p_CompanyOBFileVersion = callaza_l_drTable["obversion"].ToString();
          base.CALLAZA_p_CompanyUPFileVersion = callaza_l_drTable["upversion"].ToString();
          // Hard-coded to "S", which makes the tdb test in CALLAZA_m_GetDBInfo pass.
          base.CALLAZA_p_CompanyTDBFileVersion = "S"; // S/H

          callaza_l_dsResource.Dispose();
        }

      }
      catch (Exception e)
      {
        // vyvolanie vyhodenie vynimky
        throw e;
      }
    }

    #endregion

    #region Kontrola verzie a modulov AddOnu

    /// <summary>
    /// Overenie existencie v databáze systému
    /// </summary>
    private void CALLAZA_m_GetDBInfo()
    {
      // za "true" sa povazuje ak v zozname je/maju dany parameter (licencie, verzie, atd)

      callaza_i_bExist88MainAddOn = false;
      callaza_i_bExist2007 = false;

      base.CALLAZA_p_AddonVersionChanged = false;

      base.CALLAZA_p_CompanyTestOK = false;

      base.CALLAZA_p_CompanySPTestOK = false;

      base.CALLAZA_p_CompanyOBTestOK = false;
      base.CALLAZA_p_CompanyCLTestOK = false;
      base.CALLAZA_p_CompanyCLVersionEx = "";
      base.CALLAZA_p_CompanyCLVersionReq = "";
      base.CALLAZA_p_CLCTestOK = false;
      base.CALLAZA_p_CLCEx = "";
      // The required licence key always comes from the main add-on, so all segments compare
      // against the same key.
      base.CALLAZA_p_CLCReq = base.CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq; 

      base.CALLAZA_p_CompanyUPTestOK = false;      

      base.CALLAZA_p_CompanyTDBTestOK = false;

      base.CALLAZA_p_AddOnWasAllOK = false;
      base.CALLAZA_p_AddOnWasActive = false;

      base.CALLAZA_p_AddOnAllOK = false;
      base.CALLAZA_p_AddOnActive = false;    

      try
      {
        #region Pre moduly v databáze

        string callaza_l_sAddOnVersion = "";
        string callaza_l_sAddOnCompanySPVersion = "";
        string callaza_l_sAddOnCompanyOBVersion = "";
        string callaza_l_sAddOnCompanyUPVersion = "";
        string callaza_l_sAddOnCompanyTDBVersion = "";
        DataSet callaza_l_ds = null;

        // kontrola v databaze, ci sa nachadza v tabulke ^_SEGM a teda nema len demo verzia
        System.Collections.Hashtable callaza_l_shValueVersion = new System.Collections.Hashtable();

        // The newer per-segment version table is tried first; the older VER table is used only as
        // a fallback.
        callaza_i_sAddOnVersionTable = base.CALLAZA_p_TableSEGMXX;
        callaza_i_bExist88MainAddOn = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable88(callaza_i_sAddOnVersionTable, base.CALLAZA_p_AddOnCode, false, ref callaza_l_shValueVersion, true);
        if (callaza_i_bExist88MainAddOn)
        {
          callaza_l_sAddOnVersion = callaza_l_shValueVersion["ad"].ToString();
          callaza_l_sAddOnCompanySPVersion = callaza_l_shValueVersion["sp"].ToString();
          callaza_l_sAddOnCompanyOBVersion = callaza_l_shValueVersion["ob"].ToString();
          callaza_l_sAddOnCompanyUPVersion = callaza_l_shValueVersion["up"].ToString();
          callaza_l_sAddOnCompanyTDBVersion = callaza_l_shValueVersion["tdb"].ToString();
          base.CALLAZA_p_CompanyCLVersionEx = callaza_l_shValueVersion["cl"].ToString();
          base.CALLAZA_p_CLCEx = callaza_l_shValueVersion["clc"].ToString();
          base.CALLAZA_p_AddOnWasActive = callaza_l_shValueVersion["akt"].ToString() == "Y";

        }
        else
        {
          // kontrola v databaze, ci sa nachadza v tabulke ^_VER z 2007 a teda nema len demo verzia
          callaza_i_sAddOnVersionTable = base.CALLAZA_p_PrefixNamespace + "VER";
          // The older table has no up or tdb values, so those stay empty, and a non-empty UP file
          // version then fails its test.
          callaza_i_bExist2007 = CALLAZA_p_Bussiness.CALLAZA_m_CheckVersionTable2007(callaza_i_sAddOnVersionTable, base.CALLAZA_p_AddOnCode, ref callaza_l_shValueVersion);

          if (callaza_i_bExist2007)
          {
            callaza_l_sAddOnVersion = callaza_l_shValueVersion["ad"].ToString();
            callaza_l_sAddOnCompanySPVersion = callaza_l_shValueVersion["sp"].ToString();
            callaza_l_sAddOnCompanyOBVersion = callaza_l_shValueVersion["ob"].ToString();
            base.CALLAZA_p_CompanyCLVersionEx = callaza_l_shValueVersion["cl"].ToString();
            base.CALLAZA_p_CLCEx = callaza_l_shValueVersion["clc"].ToString();
            base.CALLAZA_p_AddOnWasActive = callaza_l_shValueVersion["akt"].ToString() == "Y";
          }
        }

        // Any difference between the version stored in the database and the resource version marks
        // the add-on as changed; when no version row exists the stored value stays empty, so a
        // fresh database always counts as changed.
        base.CALLAZA_p_AddonVersionChanged = (callaza_l_sAddOnVersion != base.CALLAZA_p_AddOnVersion);

        #endregion

        #region Kontrola firmy v xml

        // firma
        callaza_l_ds = CALLAZA_m_GetResourceDataset(callaza_i_sResourceCompany, false);
        if (callaza_l_ds != null)
        {
          base.CALLAZA_p_CompanyDataset = callaza_l_ds;

          // With an unchanged version the company structure is taken as already valid and the
          // slower comparison in CALLAZA_m_TestCompany is skipped.
          if (!base.CALLAZA_p_AddonVersionChanged)
          {
            base.CALLAZA_p_CompanyTestOK = true;
          }
          else
          {
            base.CALLAZA_p_CompanyTestOK = base.CALLAZA_m_TestCompany(callaza_l_ds);
          }
        }

        // subor aplikacii - stored procedures SP
        base.CALLAZA_p_CompanySPTestOK = (base.CALLAZA_p_CompanySPFileVersion == "") || (callaza_l_sAddOnCompanySPVersion == base.CALLAZA_p_CompanySPFileVersion);
        callaza_l_ds = CALLAZA_m_GetResourceDataset(callaza_i_sResourceSP, true);
        if (callaza_l_ds != null)
          base.CALLAZA_p_SPDataset = callaza_l_ds;

        // subor aplikacii - object mapping OB
        base.CALLAZA_p_CompanyOBTestOK = (base.CALLAZA_p_CompanyOBFileVersion == "") || (callaza_l_sAddOnCompanyOBVersion == base.CALLAZA_p_CompanyOBFileVersion);
        callaza_l_ds = CALLAZA_m_GetResourceDataset(callaza_i_sResourceOB, true);
        if (callaza_l_ds != null)
          base.CALLAZA_p_OBDataset = callaza_l_ds;

        // subor aplikacii - klient licenser CL
        callaza_l_ds = CALLAZA_m_GetResourceDataset(callaza_i_sResourceAddOn, false);
        // The client licenser version required is taken from the first clversion row whose clspec
        // matches the required key; when no row matches, the requirement stays empty and the test
        // passes.
        if (callaza_l_ds != null && callaza_l_ds.Tables.Contains("clversion"))
        {
          foreach (DataRow dr in callaza_l_ds.Tables["clversion"].Rows)
          {
            if (dr["clspec"].ToString() == base.CALLAZA_p_MainAddOn.CALLAZA_p_CLCReq)
            {
              base.CALLAZA_p_CompanyCLVersionReq = dr["version"].ToString();
              break;
            }
          }
        }
        // An empty required client licenser version means the add-on resource sets no requirement,
        // so the test passes whatever version is stored.
        base.CALLAZA_p_CompanyCLTestOK = (base.CALLAZA_p_CompanyCLVersionReq == "") || (base.CALLAZA_p_CompanyCLVersionEx == base.CALLAZA_p_CompanyCLVersionReq);

        // subor aplikacii - licencne kluce CLC
        base.CALLAZA_p_CLCTestOK = (base.CALLAZA_p_CLCEx == "") || (base.CALLAZA_p_CLCEx == base.CALLAZA_p_CLCReq);

        base.CALLAZA_p_CompanyUPTestOK = (base.CALLAZA_p_CompanyUPFileVersion == "") || (callaza_l_sAddOnCompanyUPVersion == base.CALLAZA_p_CompanyUPFileVersion);

        callaza_l_ds = CALLAZA_m_GetResourceDataset(callaza_i_sResourcePermission, false);
        if (callaza_l_ds != null)
          base.CALLAZA_p_UPDataset = callaza_l_ds;

        // The permission dataset was just handed to the base property, so disposing it here also
        // disposes the object that CALLAZA_p_UPDataset holds.
        if (callaza_l_ds != null)
          callaza_l_ds.Dispose();

        // dohromady
        base.CALLAZA_p_AddOnAllOK = base.CALLAZA_p_CompanyTestOK && base.CALLAZA_p_CompanySPTestOK && base.CALLAZA_p_CompanyOBTestOK && base.CALLAZA_p_CompanyCLTestOK && base.CALLAZA_p_CLCTestOK && !base.CALLAZA_p_AddonVersionChanged && base.CALLAZA_p_CompanyUPTestOK;

        // subor aplikacii - tdb
        base.CALLAZA_p_CompanyTDBTestOK = (base.CALLAZA_p_CompanyTDBFileVersion == "") || (base.CALLAZA_p_CompanyTDBFileVersion == "S") || ((base.CALLAZA_p_CompanyTDBFileVersion == "H") && (callaza_l_sAddOnCompanyTDBVersion == "H"));
        // dohromady
        base.CALLAZA_p_AddOnAllOK = base.CALLAZA_p_AddOnAllOK && base.CALLAZA_p_CompanyTDBTestOK;

        if (!base.CALLAZA_p_AddOnAllOK)
        {
          // When the company part passed but the whole check failed, the company test is reset so
          // the base class regenerates the company structures as well.
          if (base.CALLAZA_p_CompanyTestOK && callaza_i_bCompanyForceGen) // vynutenie testu pri novom AddOne
            base.CALLAZA_p_CompanyTestOK = false;
        }

        #endregion

        base.CALLAZA_p_AddOnWasAllOK = base.CALLAZA_p_AddOnAllOK;
        // The add-on runs only if it was active in the database before and everything matches now;
        // a first install therefore stays inactive until it is activated.
        base.CALLAZA_p_AddOnActive = (base.CALLAZA_p_AddOnWasActive && base.CALLAZA_p_AddOnAllOK);

        // základ pre overovanie upgradu (segmetácie) objektu MAIN
        base.CALLAZA_p_MainAddOn.CALLAZA_p_AllSegmentsUpgraded = base.CALLAZA_p_MainAddOn.CALLAZA_p_AllSegmentsUpgraded && base.CALLAZA_p_AddOnAllOK;
        // Only segments that were active before count toward an incomplete upgrade; an inactive
        // segment that fails its checks does not block the others.
        base.CALLAZA_p_MainAddOn.CALLAZA_p_UpgradeNotCompleted = base.CALLAZA_p_MainAddOn.CALLAZA_p_UpgradeNotCompleted || (base.CALLAZA_p_AddOnWasActive && !base.CALLAZA_p_AddOnAllOK);
      }

      catch (Exception e)
      {
        // ukoncenie s chybu
        throw e;
      }
    }

    /// <summary>
    /// Nastavenie hodnôt o moduloch a údajov o firme získaných z hlavného doplnku
    /// </summary>
    private void CALLAZA_m_GeneralCompanyInfo()
    {
      System.Collections.Hashtable callaza_l_shValue = new System.Collections.Hashtable();
      System.Collections.Hashtable callaza_l_shValue1 = new System.Collections.Hashtable();

      // modul
      DataSet callaza_l_dsCompany = CALLAZA_m_GetResourceDataset(callaza_i_sResourceModul, true);
      if (callaza_l_dsCompany != null)
      {
        #region Modul

        if (callaza_l_dsCompany.Tables.Contains("modul"))
        {
          string callaza_l_sFree;
          DataRow[] callaza_l_drSUBs;
          // Only rows in the current message language are read, in id order; a duplicate module
          // code in that language throws on Hashtable.Add.
          foreach (DataRow dr in callaza_l_dsCompany.Tables["modul"].Select("lng='" + CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng + "'", "id"))
          {
            // vyhodnotenie login
            if (callaza_l_dsCompany.Tables["modul"].Columns.Contains("clfree"))
            {
              // A module whose clfree equals the stored licence key is free; a row with a
              // different non-empty clfree is not free; an empty clfree falls back to the free
              // column.
              if (dr["clfree"].ToString() == base.CALLAZA_p_CLCEx)
              {
                callaza_l_sFree = "Y";
              }
              else
              {
                if (dr["clfree"].ToString() == "")
                {
                  callaza_l_sFree = dr["free"].ToString();
                }
                else
                {
                  callaza_l_sFree = "N";
                }
              }
            }
            else
            {
              callaza_l_sFree = dr["free"].ToString();
            }

            // pridanie frejovosti
            // free;demo;pop
            callaza_l_shValue.Add(dr["code"].ToString(), callaza_l_sFree + ";" + dr["demo"].ToString() + ";" + dr["description"].ToString());

            // pridanie subModulov
            if (callaza_l_dsCompany.Tables.Contains("submodul"))
            {
              callaza_l_drSUBs = callaza_l_dsCompany.Tables["submodul"].Select("code='" + dr["code"].ToString() + "' AND lng='" + CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng + "'", "id");
              if (callaza_l_drSUBs.Length > 0)
              {
                foreach (DataRow dr1 in callaza_l_drSUBs)
                {
                  // vyhodnotenie login
                  if (callaza_l_dsCompany.Tables["submodul"].Columns.Contains("clfree"))
                  {
                    // The licence decision here reads the parent module row dr, not the submodule
                    // row dr1.
                    if (dr["clfree"].ToString() == base.CALLAZA_p_CLCEx)
                    {
                      callaza_l_sFree = "Y";
                    }
                    else
                    {
                      if (dr["clfree"].ToString() == "")
                      {
                        callaza_l_sFree = dr["free"].ToString();
                      }
                      else
                      {
                        callaza_l_sFree = "N";
                      }
                    }
                  }
                  else
                  {
                    callaza_l_sFree = dr["free"].ToString();
                  }

                  // free;demo;pop
                  callaza_l_shValue1.Add(dr1["code"].ToString() + ";" + dr1["subcode"].ToString(),
                    dr1["free"].ToString() + ";" + dr1["demo"].ToString() + ";" + dr1["description"].ToString()
                    );
                }
              }
              else
              {
                // A module without submodules is stored under "code;" so that lookups with an
                // empty subcode still find it.
                callaza_l_shValue1.Add(dr["code"].ToString() + ";" ?? "", callaza_l_sFree + ";" + dr["demo"].ToString() + ";" ?? "");
              }
            }
            else
            {
              callaza_l_shValue1.Add(dr["code"].ToString() + ";" ?? "", callaza_l_sFree + ";" + dr["demo"].ToString() + ";" ?? "");
            }
          }
        }

        callaza_l_dsCompany.Dispose();

        #endregion
      }

      // vloz do core
      base.CALLAZA_p_Moduls = callaza_l_shValue;
      base.CALLAZA_p_SubModuls = callaza_l_shValue1;

      // udaje v DB
      callaza_i_bDirectRate = base.CALLAZA_p_MainAddOn.CALLAZA_p_DirectRate;  // priamy/neprimy
      callaza_i_sLocalCurrency = base.CALLAZA_p_MainAddOn.CALLAZA_p_LocalCurrency;       // local currency
      callaza_i_sHomeCountry = base.CALLAZA_p_MainAddOn.CALLAZA_p_HomeCountry;           // home country
      callaza_i_bFunctionality88 = base.CALLAZA_p_MainAddOn.CALLAZA_p_Functionality88;     // funcionality 88 (T/F)
      callaza_i_sSystemCurrency = base.CALLAZA_p_MainAddOn.CALLAZA_p_SystemCurrency;     // system currency

      // doplnok AddOn Specific
      CALLAZA_m_AddOnSpecific();
    }

    /// <summary>
    /// Usage of demo setting depends on "base.CALLAZA_p_VerifyLicence" property
    /// </summary>
    public override void CALLAZA_m_UseDemoSetting()
    {
      // doplnok Main vyzaduje kontrolu demo verzie
      if (base.CALLAZA_p_VerifyLicence)
      {
        // pri neplatnej licencii je doplnok v DEMO rezime
        CALLAZA_DEMO.CALLAZA_p_UseDemo = !base.CALLAZA_m_VerifyLicences();
      }
      else
      {
        // pre db system nastavit DEMO na false
        CALLAZA_DEMO.CALLAZA_p_UseDemo = false;
      }
    }

    /// <summary>
    /// Usage of demo setting depends on "True" overriding of "VerifyLicence" property
    /// </summary>
    public override void CALLAZA_m_UseDemoSettingT()
    {
      // set demo
      CALLAZA_DEMO.CALLAZA_p_UseDemo = base.CALLAZA_p_VerifyLicence;
    }

    /// <summary>
    /// Usage of demo setting depends on "False" overriding of "VerifyLicence" property
    /// </summary>
    public override void CALLAZA_m_UseDemoSettingF()
    {
      // set demo
      CALLAZA_DEMO.CALLAZA_p_UseDemo = false;
    }

    #endregion

    #region Metódy pre base event

    /// <summary>
    /// Metóda nastaví aktuálny formulár a objekt
    /// </summary>
    /// <param name="callaza_a_sFormName">názov formulára</param>
    /// <param name="callaza_a_clsItem">názov položky</param>
    public void CALLAZA_m_SetFormFocus(string callaza_a_sFormName, CALLAZA_Item callaza_a_clsItem)
    {
      // nastavenie aktualneho formulara
      CALLAZA_p_CurrentFormName = callaza_a_sFormName;

      // ziskanie referencie na vstupny objekt/textbox a metoda klik
      try
      {
        // A regular click moves input focus to the item; any failure reaches the caller.
        callaza_a_clsItem.CALLAZA_p_SboItem.Click(SAPbouiCOM.BoCellClickType.ct_Regular);
      }
      catch (Exception e)
      {
        // vyvolanie vyhodenie vynimky
        throw e;
      }
    }

    /// <summary>
    /// Metóda na vyvolanie kreovania formulárov prenesením parametrov
    /// </summary>
    /// <param name="callaza_a_sFormName">názov formulára</param>
    /// <param name="callaza_a_ParentObject">odkaz na parent objekt</param>
    protected override CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string callaza_a_sFormName, object callaza_a_ParentObject)
    {
      try
      {
        // Matching ignores case; an unknown name leaves the previously created form in
        // CALLAZA_p_Form and returns it.
        switch (callaza_a_sFormName.ToUpper())
        {
          // hlavny formular
          case "CALLAZA_SAPFORM":
            base.CALLAZA_p_Form = new CALLAZA_SAPFORM(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DLVNAS
          case "CALLAZA_FDLVNAS":
            base.CALLAZA_p_Form = new CALLAZA_FDLVNAS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy PASS
          case "CALLAZA_FPASS":
            base.CALLAZA_p_Form = new CALLAZA_FPASS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy PASSR
          case "CALLAZA_FPASSR":
            base.CALLAZA_p_Form = new CALLAZA_FPASSR(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DPDPH
          case "CALLAZA_FDPDPH":
            base.CALLAZA_p_Form = new CALLAZA_FDPDPH(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPH
          case "CALLAZA_FDDPH":
            base.CALLAZA_p_Form = new CALLAZA_FDDPH(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy HK
          case "CALLAZA_FHK":
            base.CALLAZA_p_Form = new CALLAZA_FHK(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy S
          case "CALLAZA_FS":
            base.CALLAZA_p_Form = new CALLAZA_FS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DPSUV
          case "CALLAZA_FDPSUV":
            base.CALLAZA_p_Form = new CALLAZA_FDPSUV(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSUV
          case "CALLAZA_FDSUV":
            base.CALLAZA_p_Form = new CALLAZA_FDSUV(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DPVZS
          case "CALLAZA_FDPVZS":
            base.CALLAZA_p_Form = new CALLAZA_FDPVZS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DVZS
          case "CALLAZA_FDVZS":
            base.CALLAZA_p_Form = new CALLAZA_FDVZS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDDPH
          case "CALLAZA_FDDDPH":
            base.CALLAZA_p_Form = new CALLAZA_FDDDPH(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy ZDDPH
          case "CALLAZA_FZDDPH":
            base.CALLAZA_p_Form = new CALLAZA_FZDDPH(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DVZSE
          case "CALLAZA_FDVZSE":
            base.CALLAZA_p_Form = new CALLAZA_FDVZSE(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy VZ
          case "CALLAZA_FVZ":
            base.CALLAZA_p_Form = new CALLAZA_FVZ(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSUVE
          case "CALLAZA_FDSUVE":
            base.CALLAZA_p_Form = new CALLAZA_FDSUVE(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSUVE1
          case "CALLAZA_FDSUVE1":
            base.CALLAZA_p_Form = new CALLAZA_FDSUVE1(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DVZS7
          case "CALLAZA_FDVZS7":
            base.CALLAZA_p_Form = new CALLAZA_FDVZS7(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSUV7
          case "CALLAZA_FDSUV7":
            base.CALLAZA_p_Form = new CALLAZA_FDSUV7(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSUVRP
          case "CALLAZA_FDSUVRP":
            base.CALLAZA_p_Form = new CALLAZA_FDSUVRP(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

         // vstup do agendy DVZSRP
          case "CALLAZA_FDVZSRP":
            base.CALLAZA_p_Form = new CALLAZA_FDVZSRP(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DPSVDPH
          case "CALLAZA_FDPSVDPH":
            base.CALLAZA_p_Form = new CALLAZA_FDPSVDPH(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSVDPH
          case "CALLAZA_FDSVDPH":
            base.CALLAZA_p_Form = new CALLAZA_FDSVDPH(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy ZDSVDPH
          case "CALLAZA_FZDSVDPH":
            base.CALLAZA_p_Form = new CALLAZA_FZDSVDPH(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSUVNUJ
          case "CALLAZA_FDSUVNUJ":
            base.CALLAZA_p_Form = new CALLAZA_FDSUVNUJ(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DVZSNUJ
          case "CALLAZA_FDVZSNUJ":
            base.CALLAZA_p_Form = new CALLAZA_FDVZSNUJ(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DNSDPH
          case "CALLAZA_FDNSDPH":
            base.CALLAZA_p_Form = new CALLAZA_FDNSDPH(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPH7
          case "CALLAZA_FDDPH7":
            base.CALLAZA_p_Form = new CALLAZA_FDDPH7(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSUVNUJ8
          case "CALLAZA_FDSUVNUJ8":
            base.CALLAZA_p_Form = new CALLAZA_FDSUVNUJ8(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DVZSNUJ8
          case "CALLAZA_FDVZSNUJ8":
            base.CALLAZA_p_Form = new CALLAZA_FDVZSNUJ8(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DVZSNUJ84
          case "CALLAZA_FDVZSNUJ84":
            base.CALLAZA_p_Form = new CALLAZA_FDVZSNUJ84(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy VPD
          case "CALLAZA_FVPD":
            base.CALLAZA_p_Form = new CALLAZA_FVPD(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy VSK 2007
          case "CALLAZA_FVSK2007":
            base.CALLAZA_p_Form = new CALLAZA_FVSK2007(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy SK
          case "CALLAZA_FSK2007":
            base.CALLAZA_p_Form = new CALLAZA_FSK2007(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPH9
          case "CALLAZA_FDDPH9":
            base.CALLAZA_p_Form = new CALLAZA_FDDPH9(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSVDPH9
          case "CALLAZA_FDSVDPH9":
            base.CALLAZA_p_Form = new CALLAZA_FDSVDPH9(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DVZS9
          case "CALLAZA_FDVZS9":
            base.CALLAZA_p_Form = new CALLAZA_FDVZS9(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSUV9
          case "CALLAZA_FDSUV9":
            base.CALLAZA_p_Form = new CALLAZA_FDSUV9(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DVZSRP7
          case "CALLAZA_FDVZSRP7":
            base.CALLAZA_p_Form = new CALLAZA_FDVZSRP7(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSUVRP7
          case "CALLAZA_FDSUVRP7":
            base.CALLAZA_p_Form = new CALLAZA_FDSUVRP7(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy VU
          case "CALLAZA_FVU":
            base.CALLAZA_p_Form = new CALLAZA_FVU(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPH10
          case "CALLAZA_FDDPH10":
            base.CALLAZA_p_Form = new CALLAZA_FDDPH10(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSVDPH10
          case "CALLAZA_FDSVDPH10":
            base.CALLAZA_p_Form = new CALLAZA_FDSVDPH10(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPHCZ
          case "CALLAZA_FDDPHCZ":
            base.CALLAZA_p_Form = new CALLAZA_FDDPHCZ(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPH11
          case "CALLAZA_FDDPH11":
            base.CALLAZA_p_Form = new CALLAZA_FDDPH11(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPHPL
          case "CALLAZA_FDDPHPL":
            base.CALLAZA_p_Form = new CALLAZA_FDDPHPL(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSUV11
          case "CALLAZA_FDSUV11":
            base.CALLAZA_p_Form = new CALLAZA_FDSUV11(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DVZS11
          case "CALLAZA_FDVZS11":
            base.CALLAZA_p_Form = new CALLAZA_FDVZS11(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPHCZ11
          case "CALLAZA_FDDPHCZ11":
            base.CALLAZA_p_Form = new CALLAZA_FDDPHCZ11(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSVDPHCZ
          case "CALLAZA_FDSVDPHCZ":
            base.CALLAZA_p_Form = new CALLAZA_FDSVDPHCZ(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPH12
          case "CALLAZA_FDDPH12":
            base.CALLAZA_p_Form = new CALLAZA_FDDPH12(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPHCZ13
          case "CALLAZA_FDDPHCZ13":
            base.CALLAZA_p_Form = new CALLAZA_FDDPHCZ13(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSVDPHCZ13
          case "CALLAZA_FDSVDPHCZ13":
            base.CALLAZA_p_Form = new CALLAZA_FDSVDPHCZ13(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DVZSE1
          case "CALLAZA_FDVZSE1":
            base.CALLAZA_p_Form = new CALLAZA_FDVZSE1(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DKVDPH
          case "CALLAZA_FDKVDPH":
            base.CALLAZA_p_Form = new CALLAZA_FDKVDPH(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DHLP
          case "CALLAZA_FDHLP":
            base.CALLAZA_p_Form = new CALLAZA_FDHLP(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPHPL14
          case "CALLAZA_FDDPHPL14":
            base.CALLAZA_p_Form = new CALLAZA_FDDPHPL14(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DUZPOD14
          case "CALLAZA_FDUZPOD14":
            base.CALLAZA_p_Form = new CALLAZA_FDUZPOD14(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DPUZPOD
          case "CALLAZA_FDPUZPOD":
            base.CALLAZA_p_Form = new CALLAZA_FDPUZPOD(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy VU2 2014
          case "CALLAZA_FVU2":
            base.CALLAZA_p_Form = new CALLAZA_FVU2(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DPVPU
          case "CALLAZA_FDPVPU":
            base.CALLAZA_p_Form = new CALLAZA_FDPVPU(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DVPU
          case "CALLAZA_FDVPU":
            base.CALLAZA_p_Form = new CALLAZA_FDVPU(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DKHDPHCZ
          case "CALLAZA_FDKHDPHCZ":
            base.CALLAZA_p_Form = new CALLAZA_FDKHDPHCZ(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DKVDPH16
          case "CALLAZA_FDKVDPH16":
            base.CALLAZA_p_Form = new CALLAZA_FDKVDPH16(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy ZPOB
          case "CALLAZA_FZPOB":
            base.CALLAZA_p_Form = new CALLAZA_FZPOB(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DKVDPH17
          case "CALLAZA_FDKVDPH17":
            base.CALLAZA_p_Form = new CALLAZA_FDKVDPH17(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPH18
          case "CALLAZA_FDDPH18":
            base.CALLAZA_p_Form = new CALLAZA_FDDPH18(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPHCZ19
          case "CALLAZA_FDDPHCZ19":
            base.CALLAZA_p_Form = new CALLAZA_FDDPHCZ19(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DKHDPHCZ19
          case "CALLAZA_FDKHDPHCZ19":
            base.CALLAZA_p_Form = new CALLAZA_FDKHDPHCZ19(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPH20
          case "CALLAZA_FDDPH20":
            base.CALLAZA_p_Form = new CALLAZA_FDDPH20(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSVDPH20
          case "CALLAZA_FDSVDPH20":
            base.CALLAZA_p_Form = new CALLAZA_FDSVDPH20(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSVDPHCZ20
          case "CALLAZA_FDSVDPHCZ20":
            base.CALLAZA_p_Form = new CALLAZA_FDSVDPHCZ20(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPH21
          case "CALLAZA_FDDPH21":
            base.CALLAZA_p_Form = new CALLAZA_FDDPH21(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DKVDPH21
          case "CALLAZA_FDKVDPH21":
            base.CALLAZA_p_Form = new CALLAZA_FDKVDPH21(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy VBV
          case "CALLAZA_FVBV":
            base.CALLAZA_p_Form = new CALLAZA_FVBV(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DUZMUJ14
          case "CALLAZA_FDUZMUJ14":
            base.CALLAZA_p_Form = new CALLAZA_FDUZMUJ14(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DPOSS
          case "CALLAZA_FDPOSS":
            base.CALLAZA_p_Form = new CALLAZA_FDPOSS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy CZ21
          case "CALLAZA_FDOSSCZ21":
            base.CALLAZA_p_Form = new CALLAZA_FDOSSCZ21(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy SK21
          case "CALLAZA_FDOSSSK21":
            base.CALLAZA_p_Form = new CALLAZA_FDOSSSK21(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy ZDOSS
          case "CALLAZA_FZDOSS":
            base.CALLAZA_p_Form = new CALLAZA_FZDOSS(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy ZOSSPU
          case "CALLAZA_FZOSSPU":
            base.CALLAZA_p_Form = new CALLAZA_FZOSSPU(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DPROZCZ
          case "CALLAZA_FDPROZCZ":
            base.CALLAZA_p_Form = new CALLAZA_FDPROZCZ(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DPVZSCZ
          case "CALLAZA_FDPVZSCZ":
            base.CALLAZA_p_Form = new CALLAZA_FDPVZSCZ(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DROZCZ18
          case "CALLAZA_FDROZCZ18":
            base.CALLAZA_p_Form = new CALLAZA_FDROZCZ18(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DVZSCZ18
          case "CALLAZA_FDVZSCZ18":
            base.CALLAZA_p_Form = new CALLAZA_FDVZSCZ18(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy ZOBU
          case "CALLAZA_FZOBU":
            base.CALLAZA_p_Form = new CALLAZA_FZOBU(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy VPNPSK
          case "CALLAZA_FVPNPSK":
            base.CALLAZA_p_Form = new CALLAZA_FVPNPSK(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy ZPNPSK
          case "CALLAZA_FZPNPSK":
            base.CALLAZA_p_Form = new CALLAZA_FZPNPSK(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DKVDPH23
          case "CALLAZA_FDKVDPH23":
            base.CALLAZA_p_Form = new CALLAZA_FDKVDPH23(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy VKF
          case "CALLAZA_FVKF":
            base.CALLAZA_p_Form = new CALLAZA_FVKF(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy ZKF
          case "CALLAZA_FZKF":
            base.CALLAZA_p_Form = new CALLAZA_FZKF(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DKVDPH25
          case "CALLAZA_FDKVDPH25":
            base.CALLAZA_p_Form = new CALLAZA_FDKVDPH25(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPHCZ25
          case "CALLAZA_FDDPHCZ25":
            base.CALLAZA_p_Form = new CALLAZA_FDDPHCZ25(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DKHDPHCZ25
          case "CALLAZA_FDKHDPHCZ25":
            base.CALLAZA_p_Form = new CALLAZA_FDKHDPHCZ25(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DSVDPHCZ25
          case "CALLAZA_FDSVDPHCZ25":
            base.CALLAZA_p_Form = new CALLAZA_FDSVDPHCZ25(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;

          // vstup do agendy DDPH25
          case "CALLAZA_FDDPH25":
            base.CALLAZA_p_Form = new CALLAZA_FDDPH25(this, callaza_a_sFormName, callaza_a_ParentObject);
            break;
        }
      }
      catch (Exception e)
      {
        // vyvolanie vyhodenie vynimky
        throw e;
      }

      return base.CALLAZA_p_Form;
    }
    #endregion

    #region Metódy pre Assign multi language parametrov

    /// <summary>
    /// Zavedenie lokalnych premennych, ktore sa uvadzaju v texte formularov
    /// </summary>
    protected override string CALLAZA_m_AssignSboFormEvent(string callaza_a_sFormSRF)
    {
      // Every "€€€" placeholder in the form definition becomes the local currency code, for
      // example "EUR".
      return callaza_a_sFormSRF.Replace("€€€", callaza_i_sLocalCurrency); // local currency
    }
    #endregion

    #region Metody pre AddOn Specific parametre

    /// <summary>
    /// Metoda nacita nastavenia doplnku (vyber cisla uctov, kontrola opravneni), ak je test firmy v poriadku
    /// </summary>
    private void CALLAZA_m_AddOnSpecific()
    {
      // Settings are read from the database only when the company structure passed its test;
      // otherwise the field defaults "1" and "N" stay in effect.
      if (base.CALLAZA_p_CompanyTestOK)
      {
        callaza_i_sVyberCislaUctov = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaAddonu("VyberCislaUctov");
        callaza_i_sKontrolaOpravneni = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaAddonu("KontrolaOpravneni");
      }
    }
    #endregion
  }
}
