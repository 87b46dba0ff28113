using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using SAPbouiCOM;

using CALLAZA.Base.MainAddOn;

namespace CALLAZA.Base.AddOn
{
    /// <summary>
    /// One add-on (the main one or a segment): its directories, client and company objects, forms,
    /// menu, event handlers, licence and modules. The add-on classes of the parts derive from it.
    /// </summary>
    public partial class CALLAZA_AddOn
    {
        #region Fields

        private CALLAZA_MainAddOn callaza_i_clsMainAddOnBase;
        private SAPbouiCOM.Application callaza_i_sboApplication;
        private SAPbobsCOM.Company callaza_i_sboCompany;
        private CALLAZA.Base.Bussiness.CALLAZA_Bussiness callaza_i_clsBussinessBase;
        private Hashtable callaza_i_htForms = new Hashtable();
        // the forms of every add-on: form UID -> add-on
        private static Hashtable callaza_s_htAllForms = new Hashtable();
        private static int callaza_s_iFormCounter;
        private CALLAZA.Base.Form.CALLAZA_Form callaza_i_clsSapForm;
        private bool callaza_i_bAppEvent, callaza_i_bMenuEvent, callaza_i_bItemEvent, callaza_i_bFormDataEvent, callaza_i_bRightClickEvent, callaza_i_bStatusBarEvent;
        private string callaza_i_sMenuName = "CALLAZA_Menu";

        // licence of the segment as read from the database or a licence file
        private string callaza_i_sLicenceKey = "";
        private string callaza_i_sLicenceHash = "";

        // the number separators of the client's general settings (read on first use)
        private string callaza_i_sDecimalSeparator;
        private string callaza_i_sThousandSeparator;

        // installation identifiers, the same for every add-on of the installation
        private static string callaza_s_sSBOInstallationNumber = "";
        private static string callaza_s_sSBOSystemNumber = "";
        private static string callaza_s_sSBOHardwareKeyNumber = "";

        #endregion

        #region Constructor

        /// <summary>
        /// Sets up an add-on: the directories below the start-up path (each directory argument is a
        /// folder name, e.g. "Forms"), the client and the company it is attached to, the message
        /// texts, and registers the add-on on the main add-on object (the first one is the main
        /// add-on, the others are segments).
        /// </summary>
        public CALLAZA_AddOn(string callaza_a_sMainCode, CALLAZA_MainAddOn callaza_a_clsMainAddOn, string callaza_a_sAddOnName, string callaza_a_sAddOnPrefix, string callaza_a_sConnectMode,
                             string callaza_a_sApplicationStartUpPath, string callaza_a_sFormsDirectory, string callaza_a_sMenuDirectory, string callaza_a_sCodeListDirectory,
                             string callaza_a_sHelpDirectory, string callaza_a_sMessagesDirectory, string callaza_a_sReportsDirectory, string callaza_a_sRptDirectory,
                             string callaza_a_sSchemaDirectory, string callaza_a_sSqlSourceDirectory, string callaza_a_sImagesDirectory, string callaza_a_sTemplatesDirectory,
                             string callaza_a_sPrefixNamespace2, string callaza_a_sAddOnCode, int callaza_a_iTablePrefix)
        {
            callaza_i_clsMainAddOnBase = callaza_a_clsMainAddOn;
            CALLAZA_p_AddOnName = callaza_a_sAddOnName;
            CALLAZA_p_AddOnPrefix = callaza_a_sAddOnPrefix;
            CALLAZA_p_ConnectMode = callaza_a_sConnectMode;
            CALLAZA_p_GlobalTablePrefix = callaza_a_sMainCode;
            CALLAZA_p_PrefixNamespace2 = callaza_a_sPrefixNamespace2 ?? "";
            CALLAZA_p_AddOnCode = callaza_a_sAddOnCode;
            CALLAZA_p_TablePrefix = callaza_a_iTablePrefix;
            CALLAZA_p_ApplicationMode = callaza_a_clsMainAddOn.CALLAZA_p_ApplicationMode;

            string callaza_l_sStartUp = string.IsNullOrEmpty(callaza_a_sApplicationStartUpPath) ? AppDomain.CurrentDomain.BaseDirectory : callaza_a_sApplicationStartUpPath;
            CALLAZA_p_AddOnStartUpPath = CALLAZA_m_DirectoryPath(callaza_l_sStartUp);
            CALLAZA_p_FormsDirectoryPath = CALLAZA_m_DirectoryPath(CALLAZA_p_AddOnStartUpPath, callaza_a_sFormsDirectory);
            CALLAZA_p_MenuDirectoryPath = CALLAZA_m_DirectoryPath(CALLAZA_p_AddOnStartUpPath, callaza_a_sMenuDirectory);
            CALLAZA_p_CodeListDirectoryPath = CALLAZA_m_DirectoryPath(CALLAZA_p_AddOnStartUpPath, callaza_a_sCodeListDirectory);
            CALLAZA_p_CodeListUdfDirectoryPath = CALLAZA_p_CodeListDirectoryPath;
            CALLAZA_p_HelpDirectoryPath = CALLAZA_m_DirectoryPath(CALLAZA_p_AddOnStartUpPath, callaza_a_sHelpDirectory);
            CALLAZA_p_MessagesDirectoryPath = CALLAZA_m_DirectoryPath(CALLAZA_p_AddOnStartUpPath, callaza_a_sMessagesDirectory);
            CALLAZA_p_ReportsDirectoryPath = CALLAZA_m_DirectoryPath(CALLAZA_p_AddOnStartUpPath, callaza_a_sReportsDirectory);
            CALLAZA_p_LogsDirectoryPath = CALLAZA_p_ReportsDirectoryPath;
            CALLAZA_p_RptDirectoryPath = CALLAZA_m_DirectoryPath(CALLAZA_p_AddOnStartUpPath, callaza_a_sRptDirectory);
            CALLAZA_p_SchemaDirectoryPath = CALLAZA_m_DirectoryPath(CALLAZA_p_AddOnStartUpPath, callaza_a_sSchemaDirectory);
            CALLAZA_p_SqlSourceDirectoryPath = CALLAZA_m_DirectoryPath(CALLAZA_p_AddOnStartUpPath, callaza_a_sSqlSourceDirectory);
            CALLAZA_p_ImagesDirectoryPath = CALLAZA_m_DirectoryPath(CALLAZA_p_AddOnStartUpPath, callaza_a_sImagesDirectory);
            CALLAZA_p_TemplatesDirectoryPath = CALLAZA_m_DirectoryPath(CALLAZA_p_AddOnStartUpPath, callaza_a_sTemplatesDirectory);
            if (!Directory.Exists(CALLAZA_p_ReportsDirectoryPath))
            {
                Directory.CreateDirectory(CALLAZA_p_ReportsDirectoryPath);
            }

            // the client the start attached, and the company attached to it
            callaza_i_sboApplication = callaza_a_clsMainAddOn.CALLAZA_p_SboApplication;
            if (callaza_i_sboApplication == null)
            {
                throw new InvalidOperationException("The add-on " + callaza_a_sAddOnName + " has no client: CALLAZA_MainAddOn.CALLAZA_p_SboApplication is not set.");
            }
            callaza_i_sboCompany = callaza_i_sboApplication.Company.GetDICompany();
            if (callaza_i_sboCompany == null)
            {
                throw new InvalidOperationException("The add-on " + callaza_a_sAddOnName + " has no company: the client has no company attached.");
            }

            CALLAZA_m_SetMessagesLanguage();
            CALLAZA_Lang.CALLAZA_m_LoadMessages(CALLAZA_p_AddOnCode, CALLAZA_p_MessagesDirectoryPath);

            callaza_a_clsMainAddOn.CALLAZA_m_RegisterAddOn(this);
            CALLAZA_m_ReadLicence();
        }

        private static string CALLAZA_m_DirectoryPath(string callaza_a_sPath)
        {
            string callaza_l_sPath = callaza_a_sPath.Replace('\\', Path.DirectorySeparatorChar);
            if (!callaza_l_sPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                callaza_l_sPath += Path.DirectorySeparatorChar;
            }
            return callaza_l_sPath;
        }

        private static string CALLAZA_m_DirectoryPath(string callaza_a_sStartUp, string callaza_a_sDirectory)
        {
            if (string.IsNullOrEmpty(callaza_a_sDirectory))
            {
                return callaza_a_sStartUp;
            }
            string callaza_l_sDirectory = callaza_a_sDirectory.Replace('\\', Path.DirectorySeparatorChar);
            return CALLAZA_m_DirectoryPath(Path.IsPathRooted(callaza_l_sDirectory) ? callaza_l_sDirectory : callaza_a_sStartUp + callaza_l_sDirectory);
        }

        #endregion

        #region Properties: add-on

        public CALLAZA_MainAddOn CALLAZA_p_MainAddOn { get { return callaza_i_clsMainAddOnBase; } }
        public string CALLAZA_p_AddOnCode { get; set; }
        public string CALLAZA_p_AddOnName { get; set; }
        public string CALLAZA_p_AddOnPrefix { get; set; }
        public string CALLAZA_p_ConnectMode { get; set; }
        public string CALLAZA_p_GlobalTablePrefix { get; set; }

        /// <summary>
        /// Prefix of the add-ons' database objects (user tables, procedures, menu ids).
        /// </summary>
        public string CALLAZA_p_PrefixNamespace { get; set; } = "CALLAZA_";
        public string CALLAZA_p_PrefixNamespace2 { get; set; }

        /// <summary>
        /// 2 (CALLAZA_e_TablePrefix.Addon): the add-on code prefixes its tables, else the add-on prefix.
        /// </summary>
        public int CALLAZA_p_TablePrefix { get; set; }

        /// <summary>
        /// Namespace of the part with its trailing dot, e.g. "CALLAZA.BANKA.": form classes and
        /// embedded resources are found under it.
        /// </summary>
        public string CALLAZA_p_ProjectNamespace { get; set; } = "";
        public string CALLAZA_p_ApplicationMode { get; set; }
        public bool CALLAZA_p_Sec { get; set; }
        public StreamWriter CALLAZA_p_LogDEBUGDF { get; set; }
        public string CALLAZA_p_AddOnOwner { get; set; } = "";
        public string CALLAZA_p_AddOnOldPath { get; set; } = "";
        public string CALLAZA_p_AddOnOldName { get; set; } = "";
        public string CALLAZA_p_AddOnVersion { get; set; } = "";
        public string CALLAZA_p_Message { get; set; } = "";

        public SAPbouiCOM.Application CALLAZA_p_SboApplication { get { return callaza_i_sboApplication; } }
        public SAPbobsCOM.Company CALLAZA_p_SboCompany { get { return callaza_i_sboCompany; } }

        /// <summary>
        /// The business object of the add-on (the first one created for it).
        /// </summary>
        public CALLAZA.Base.Bussiness.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBussinessBase; }
        }

        internal void CALLAZA_m_SetBussiness(CALLAZA.Base.Bussiness.CALLAZA_Bussiness callaza_a_clsBussiness)
        {
            if (callaza_i_clsBussinessBase == null)
            {
                callaza_i_clsBussinessBase = callaza_a_clsBussiness;
            }
        }

        #endregion

        #region Properties: directories

        public string CALLAZA_p_AddOnStartUpPath { get; set; }
        public string CALLAZA_p_FormsDirectoryPath { get; set; }
        public string CALLAZA_p_MenuDirectoryPath { get; set; }
        public string CALLAZA_p_CodeListDirectoryPath { get; set; }
        public string CALLAZA_p_CodeListUdfDirectoryPath { get; set; }
        public string CALLAZA_p_HelpDirectoryPath { get; set; }
        public string CALLAZA_p_MessagesDirectoryPath { get; set; }
        public string CALLAZA_p_ReportsDirectoryPath { get; set; }
        public string CALLAZA_p_LogsDirectoryPath { get; set; }
        public string CALLAZA_p_RptDirectoryPath { get; set; }
        public string CALLAZA_p_SchemaDirectoryPath { get; set; }
        public string CALLAZA_p_SqlSourceDirectoryPath { get; set; }
        public string CALLAZA_p_ImagesDirectoryPath { get; set; }
        public string CALLAZA_p_TemplatesDirectoryPath { get; set; }

        public string CALLAZA_p_FormExtension { get { return ".srf"; } }
        public string CALLAZA_p_FormDataSourceExtension { get { return ".xml"; } }
        public string CALLAZA_p_SqlSourceExtension { get { return ".xml"; } }
        public string CALLAZA_p_SchemaExtension { get { return ".xsd"; } }
        public string CALLAZA_p_RptExtension { get { return ".rpt"; } }
        public string CALLAZA_p_CodeListExtension { get { return ".xml"; } }

        #endregion

        #region Properties: tables

        /// <summary>Version rows of the main add-on (user table name, without "@").</summary>
        public string CALLAZA_p_TableVERXX { get { return CALLAZA_p_PrefixNamespace + "VERXX"; } }
        /// <summary>Version and activity rows of the segments.</summary>
        public string CALLAZA_p_TableSEGMXX { get { return CALLAZA_p_PrefixNamespace + "SEGMXX"; } }
        /// <summary>The modules of this add-on and their registration.</summary>
        public string CALLAZA_p_TableMODUL { get { return CALLAZA_p_TablePrefixNamespace + CALLAZA_p_AddOnPrefix + "MODUL"; } }
        /// <summary>The settings of this add-on.</summary>
        public string CALLAZA_p_TableNAS { get { return CALLAZA_p_TablePrefixNamespace + CALLAZA_p_AddOnPrefix + "NAS"; } }
        /// <summary>The valid values of the add-on's combo boxes.</summary>
        public string CALLAZA_p_TableVV { get { return CALLAZA_p_TablePrefixNamespace + CALLAZA_p_AddOnPrefix + "VV"; } }
        /// <summary>The saved sortings of the add-on's forms.</summary>
        public string CALLAZA_p_TableSRT { get { return CALLAZA_p_TablePrefixNamespace + CALLAZA_p_AddOnPrefix + "SRT"; } }
        /// <summary>The parameters of the add-on.</summary>
        public string CALLAZA_p_TablePAR { get { return CALLAZA_p_TablePrefixNamespace + CALLAZA_p_AddOnPrefix + "PAR"; } }
        /// <summary>
        /// Prefix of the add-on's own tables: its second namespace prefix when it has one (BANKA:
        /// "WELRILIO_"), else CALLAZA_p_PrefixNamespace; the main add-on's tables keep the latter.
        /// </summary>
        public string CALLAZA_p_TablePrefixNamespace { get { return CALLAZA_p_PrefixNamespace2 != "" ? CALLAZA_p_PrefixNamespace2 : CALLAZA_p_PrefixNamespace; } }
        /// <summary>The licences of the add-ons.</summary>
        public string CALLAZA_p_TableLIC { get { return CALLAZA_p_PrefixNamespace + "LICXX"; } }

        #endregion

        #region Properties: state of the database checks

        public DataSet CALLAZA_p_AddOnDataset { get; set; }
        public DataSet CALLAZA_p_CompanyDataset { get; set; }
        public DataSet CALLAZA_p_SPDataset { get; set; }
        public DataSet CALLAZA_p_OBDataset { get; set; }
        public DataSet CALLAZA_p_UPDataset { get; set; }
        public string CALLAZA_p_CompanyFileVersion { get; set; } = "";
        public string CALLAZA_p_CompanySPFileVersion { get; set; } = "";
        public string CALLAZA_p_CompanyOBFileVersion { get; set; } = "";
        public string CALLAZA_p_CompanyUPFileVersion { get; set; } = "";
        public string CALLAZA_p_CompanyTDBFileVersion { get; set; } = "";
        public string CALLAZA_p_CompanyCLVersionEx { get; set; } = "";
        public string CALLAZA_p_CompanyCLVersionReq { get; set; } = "";
        public bool CALLAZA_p_CompanyTestOK { get; set; }
        public bool CALLAZA_p_CompanySPTestOK { get; set; }
        public bool CALLAZA_p_CompanyOBTestOK { get; set; }
        public bool CALLAZA_p_CompanyUPTestOK { get; set; }
        public bool CALLAZA_p_CompanyCLTestOK { get; set; }
        public bool CALLAZA_p_CompanyTDBTestOK { get; set; }
        public bool CALLAZA_p_AddonVersionChanged { get; set; }
        public bool CALLAZA_p_AddOnAllOK { get; set; }
        public bool CALLAZA_p_AddOnWasAllOK { get; set; }
        public bool CALLAZA_p_AddOnActive { get; set; }
        public bool CALLAZA_p_AddOnWasActive { get; set; }
        public string CALLAZA_p_CLCReq { get; set; } = "";
        public string CALLAZA_p_CLCEx { get; set; } = "";
        public bool CALLAZA_p_CLCTestOK { get; set; }
        public Hashtable CALLAZA_p_Moduls { get; set; } = new Hashtable();
        public Hashtable CALLAZA_p_SubModuls { get; set; } = new Hashtable();
        public Hashtable CALLAZA_p_Rpts { get; set; } = new Hashtable();
        public bool CALLAZA_p_RptSAPMenu { get; set; }
        public Hashtable CALLAZA_p_RptSAPMenus { get; set; } = new Hashtable();

        public bool CALLAZA_p_RegisteredAppEvent { get; set; }
        public bool CALLAZA_p_RegisteredMenuEvent { get; set; }
        public bool CALLAZA_p_RegisteredItemEvent { get; set; }
        public bool CALLAZA_p_RegisteredFormDataEvent { get; set; }
        public bool CALLAZA_p_RegisteredRightClickEvent { get; set; }
        public bool CALLAZA_p_RegisteredToolBarEventForSAPFORM { get; set; }

        #endregion

        #region Properties: company

        public string CALLAZA_p_MessagesLng { get { return CALLAZA_Lang.CALLAZA_p_MessagesLng; } }

        public string CALLAZA_p_CompanyName
        {
            get { return callaza_i_sboCompany.CompanyName; }
        }

        /// <summary>
        /// Company identification number (the tax id of the administration data).
        /// </summary>
        public string CALLAZA_p_CompanyICO
        {
            get
            {
                string callaza_l_sValue = "";
                if (CALLAZA_p_Bussiness != null)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("FederalTaxID", ref callaza_l_sValue);
                }
                return callaza_l_sValue;
            }
        }

        public string CALLAZA_p_LocalCurrency { get { return CALLAZA_m_AdminValue("LocalCurrency"); } }
        public string CALLAZA_p_SystemCurrency { get { return CALLAZA_m_AdminValue("SystemCurrency"); } }
        public string CALLAZA_p_AccountSegmentsSeparator { get { return CALLAZA_m_AdminValue("AccountSegmentsSeparator"); } }
        public string CALLAZA_p_DecimalSeparator
        {
            get
            {
                if (callaza_i_sDecimalSeparator == null)
                {
                    CALLAZA_m_HandleVseobecneNastavenia();
                }
                return callaza_i_sDecimalSeparator;
            }
        }

        public string CALLAZA_p_ThousandSeparator
        {
            get
            {
                if (callaza_i_sThousandSeparator == null)
                {
                    CALLAZA_m_HandleVseobecneNastavenia();
                }
                return callaza_i_sThousandSeparator;
            }
        }

        /// <summary>
        /// Reads again what the add-on takes from the client's general settings (called when they
        /// are confirmed): the decimal and thousands separators of numbers, the administration's
        /// DecSep and ThousSep (the culture's when the company has none).
        /// </summary>
        public void CALLAZA_m_HandleVseobecneNastavenia()
        {
            callaza_i_sDecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            callaza_i_sThousandSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
            try
            {
                SAPbobsCOM.Recordset callaza_l_rs = (SAPbobsCOM.Recordset)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                callaza_l_rs.DoQuery("SELECT \"DecSep\", \"ThousSep\" FROM \"OADM\"");
                if (callaza_l_rs.RecordCount > 0)
                {
                    callaza_i_sDecimalSeparator = callaza_l_rs.Fields.Item(0).Value.ToString();
                    callaza_i_sThousandSeparator = callaza_l_rs.Fields.Item(1).Value.ToString();
                }
            }
            catch
            {
            }
        }

        private string CALLAZA_m_AdminValue(string callaza_a_sCode)
        {
            string callaza_l_sValue = "";
            if (CALLAZA_p_Bussiness != null)
            {
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo(callaza_a_sCode, ref callaza_l_sValue);
            }
            return callaza_l_sValue;
        }

        #endregion

        #region Language and culture

        private void CALLAZA_m_SetMessagesLanguage()
        {
            switch (callaza_i_sboApplication.Language)
            {
                case BoLanguages.ln_Slovak: CALLAZA_Lang.CALLAZA_p_MessagesLng = "SK"; break;
                case BoLanguages.ln_Czech: CALLAZA_Lang.CALLAZA_p_MessagesLng = "CZ"; break;
                default: CALLAZA_Lang.CALLAZA_p_MessagesLng = "EN"; break;
            }
        }

        /// <summary>
        /// Numbers and dates of the thread are written and parsed the US way (point as decimal
        /// separator).
        /// </summary>
        public void CALLAZA_m_SetCultureInfoUS()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        }

        /// <summary>
        /// The client's language changed: the texts are read in the new language.
        /// </summary>
        protected virtual void CALLAZA_m_LanguageChanged()
        {
            CALLAZA_m_SetMessagesLanguage();
            CALLAZA_Lang.CALLAZA_m_LoadMessages(CALLAZA_p_AddOnCode, CALLAZA_p_MessagesDirectoryPath);
        }

        /// <summary>
        /// Called by the main add-on on each segment after a language change.
        /// </summary>
        public virtual void CALLAZA_m_LanguageChangedSegment()
        {
            CALLAZA_m_LanguageChanged();
        }

        #endregion
    }
}
