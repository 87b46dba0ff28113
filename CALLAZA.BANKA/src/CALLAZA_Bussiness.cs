/*
 * Business layer of the bank add-on. The constructor loads dozens of SQL statements by numeric
 * index from one SQL source file named after the form and keeps them in fields. Later calls fill
 * placeholders in those statements and run them against the company database. Other methods read
 * company data through the SAP Business One DI API, such as admin info and address lines split out
 * of one text, and drive the UI API to open a document form and look up a record. Localized texts
 * come from CALLAZA_Lang and stay empty until CALLAZA_m_ReadStandardMessages runs. Several methods
 * catch and rethrow, so failures reach the caller.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using CALLAZA.Base;
using SAPbobsCOM;
using SAPbouiCOM;

namespace CALLAZA.BANKA
{
   #region CALLAZA_Bussiness
   public partial class CALLAZA_Bussiness : Base.Bussiness.CALLAZA_Bussiness
   {
      // State of the business object: the add-on, the settings row, the SQL statements read in the
      // constructor and the bulk-reconciliation progress.
      private CALLAZA.BANKA.CALLAZA_AddOn callaza_i_clsAddOn;
      /// <summary>
      /// Settings row returned by p_Nastavenia. No assignment to it appears among these members, so
      /// it is null until something sets it.
      /// </summary>
      private DataRow _drNastavenia;
      /// <summary>
      /// _sAddonVersionNum holds the add-on version with its dots removed; _sAKTD starts as "Y";
      /// the two IBAN fields hold statements 24 and 25 of the SQL source.
      /// </summary>
      private string _sAddonVersionNum, _sAKTD, _sSelectDatumIBAN, _sSelectValidIBAN;
      private string callaza_i_sSelectUpdateBAmP, callaza_i_sSelectCurrType, callaza_i_sSelectMyBankInfo, callaza_i_sSelectAccountNumber, callaza_i_sSelectGetSubmodulPLPR,
         callaza_i_sSelectAccountNumber239, callaza_i_sSelectOutputDir, callaza_i_sSelectBankAccountCurr, callaza_i_sSelectDeleteBABO1, callaza_i_sSelectInitPPL,
         callaza_i_sSelectMyBankInfo239, callaza_i_sSelectUpdateDoc, callaza_i_sSelectUpdateBABO1, callaza_i_sSelectBPBankInfo, callaza_i_sSelectBPInfo,
         callaza_i_sSelectUpdateJDT1, callaza_i_sSelectUpdatePayment, callaza_i_sSelecISOCurrCod, callaza_i_sSelectUpdateDoc6, callaza_i_sSelectUpdatePPL,
         callaza_i_sSelectPLPR_01, callaza_i_sSelectSepa_01, callaza_i_sSelectSepa_02, callaza_i_sSelectPLPR_01X, callaza_i_sSelectKM_03, callaza_i_sSelectCiti_01,
         callaza_i_sSelectMC3_2_03, callaza_i_sSelectMC3_2_04, callaza_i_sSelectMC3_2_05, callaza_i_sSelectMC3_2_06, callaza_i_sSelectABO_03, callaza_i_sSelectABO2,
         callaza_i_sSelectOption, callaza_i_sSelectColumnDescr, callaza_i_sSelectMultiDim, callaza_i_sSelectActiveDim, callaza_i_sSelectTableDescr,
         callaza_i_sSelectDuplOSCN, callaza_i_sSelectExistOCRN, callaza_i_sSelectUpdateBLK, callaza_i_sSelectBLK, callaza_i_sSelectDodavatelia, callaza_i_sUpdateOVBU,
         callaza_i_sDeleteIBAN, callaza_i_sDeleteOUD, callaza_i_sInsertIBAN, callaza_i_sInsertOUD, callaza_i_sSelectOCRB, callaza_i_sUpdateOCRB,
         callaza_i_sSelectDodavateliaBUNeoverene, callaza_i_sSelectXXFSOUD, callaza_i_sSelectCUFDKELAROutFile, callaza_i_sSelectCompanyAddresse;
      /// <summary>
      /// _bDlhyVarSym is set to true in the constructor and only read through p_DlhyVarSym.
      /// </summary>
      private bool _bDlhyVarSym, callaza_i_bFHIVCanceled;
      /// <summary>
      /// callaza_i_iCUFDKELAROutFileSize is parsed from statement 105's first value in the
      /// constructor and stays 0 if that value is empty.
      /// </summary>
      private int callaza_i_iCUFDKELAROutFileSize, callaza_i_iFHIVCount, callaza_i_iFHIVCounter;
      /// <summary>
      /// Log list shared through CALLAZA_p_FDLOG. Its setter can swap in another list, so holders
      /// of the old reference stop seeing new entries.
      /// </summary>
      private ArrayList callaza_i_alFDLOG;
      /// <summary>
      /// Parameter table created once in the constructor. CALLAZA_p_FHIVParams exposes this same
      /// instance, so callers change its content rather than replace it.
      /// </summary>
      private Hashtable callaza_i_htFHIVParams;
      /// <summary>
      /// Set only through the write-only CALLAZA_p_FDBGND property and never read by these members.
      /// </summary>
      private CALLAZA.BANKA.CALLAZA_FDBGND callaza_i_clsFDBGND;
      private System.Threading.Thread callaza_i_tFHIVThread;

      #region Constructors
         /// <summary>
         /// Passes the add-on to the base class, resets every message and statement field to an
         /// empty string, then fills the statements from the SQL source and reads the settings and
         /// the output file size. Any failure in the reads propagates out of the constructor, and
         /// no object is created.
         /// </summary>
         public CALLAZA_Bussiness( CALLAZA.BANKA.CALLAZA_AddOn callaza_a_clsAddOn )
            : base( callaza_a_clsAddOn )
         {
            // The form name is used both to build the SQL source file name and as the lookup key
            // for language texts, so changing it changes both.
            this.callaza_i_sFormName = "CALLAZA_Bussiness";
            this.callaza_i_sErrMsg = String.Empty;
            this._sAddonVersionNum = "";
            this.callaza_i_sMessageBOF = "";
            this.callaza_i_sMessageEOF = "";
            this.callaza_i_sMessageYes = "";
            this.callaza_i_sMessageNo = "";
            this.callaza_i_sMessageOK = "";
            this.callaza_i_sMessageCancel = "";
            this.callaza_i_sMessageContinue = "";
            // Collections are created here so the FDLOG and FHIVParams properties never return
            // null before a caller sets them.
            this.callaza_i_alFDLOG = new ArrayList();
            this._bDlhyVarSym = true;
            this.callaza_i_htFHIVParams  = new Hashtable();
            this._sAKTD = "Y";
            this.callaza_i_sSelectUpdateBAmP = "";
            this.callaza_i_sSelectCurrType = "";
            this.callaza_i_sSelectMyBankInfo = "";
            this.callaza_i_sSelectAccountNumber = "";
            this.callaza_i_sSelectGetSubmodulPLPR = "";
            this.callaza_i_sSelectAccountNumber239 = "";
            this.callaza_i_sSelectOutputDir = "";
            this.callaza_i_sSelectBankAccountCurr = "";
            this.callaza_i_sSelectDeleteBABO1 = "";
            this.callaza_i_sSelectInitPPL = "";
            this.callaza_i_sSelectMyBankInfo239 = "";
            this.callaza_i_sSelectUpdateDoc = "";
            this.callaza_i_sSelectUpdateBABO1 = "";
            this.callaza_i_sSelectBPBankInfo = "";
            this.callaza_i_sSelectBPInfo = "";
            this.callaza_i_sSelectUpdateJDT1 = "";
            this.callaza_i_sSelectUpdatePayment = "";
            this.callaza_i_sSelecISOCurrCod = "";
            this.callaza_i_sSelectUpdateDoc6 = "";
            this.callaza_i_sSelectUpdatePPL = "";
            this._sSelectDatumIBAN = "";
            this._sSelectValidIBAN = "";
            this.callaza_i_sSelectPLPR_01 = "";
            this.callaza_i_sSelectSepa_01 = "";
            this.callaza_i_sSelectSepa_02 = "";
            this.callaza_i_sSelectPLPR_01X = "";
            this.callaza_i_sSelectKM_03 = "";
            this.callaza_i_sSelectCiti_01 = "";
            this.callaza_i_sSelectMC3_2_03 = "";
            this.callaza_i_sSelectMC3_2_04 = "";
            this.callaza_i_sSelectMC3_2_05 = "";
            this.callaza_i_sSelectMC3_2_06 = "";
            this.callaza_i_sSelectABO_03 = "";
            this.callaza_i_sSelectABO2 = "";
            this.callaza_i_sSelectOption = "";
            this.callaza_i_sSelectColumnDescr = "";
            this.callaza_i_sSelectMultiDim = "";
            this.callaza_i_sSelectActiveDim = "";
            this.callaza_i_sSelectTableDescr = "";
            this.callaza_i_sSelectDuplOSCN = "";
            this.callaza_i_sSelectExistOCRN = "";
            this.callaza_i_sSelectUpdateBLK = "";
            this.callaza_i_sSelectBLK = "";
            this.callaza_i_sSelectDodavatelia = "";
            this.callaza_i_sUpdateOVBU = "";
            this.callaza_i_sDeleteIBAN = "";
            this.callaza_i_sDeleteOUD = "";
            this.callaza_i_sInsertIBAN = "";
            this.callaza_i_sInsertOUD = "";
            this.callaza_i_sSelectOCRB = "";
            this.callaza_i_sUpdateOCRB = "";
            this.callaza_i_sSelectDodavateliaBUNeoverene = "";
            this.callaza_i_sSelectXXFSOUD = "";
            this.callaza_i_sSelectCUFDKELAROutFile = "";
            this.callaza_i_sSelectCompanyAddresse = "";

            // The field must be set before any statement is read, because those reads go through
            // CALLAZA_p_AddOn, which returns this field.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Strips every dot from the version, for example "1.2.3" becomes "123".
            this._sAddonVersionNum = this.callaza_i_clsAddOn.CALLAZA_p_AddOnVersion.Replace( ".", "" );

        // Select statements
            this.callaza_i_sSelectUpdateBAmP = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 1 );
			// Each number picks one statement from the same SQL source file, built from the source
			// directory, the form name and the extension. Index 2 is the currency-type query that
			// CALLAZA_m_GetCurrType fills in. Changing a number reads a different statement into
			// the field.
			this.callaza_i_sSelectCurrType = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 2 );
			// Indices 3 to 16 are read one after another into the account, bank info, update and
			// business partner statements. Each field keeps whatever text the loader returns for
			// its index.
			this.callaza_i_sSelectMyBankInfo = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 3 );
			this.callaza_i_sSelectAccountNumber = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 4 );
			this.callaza_i_sSelectGetSubmodulPLPR = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 5 );
			this.callaza_i_sSelectAccountNumber239 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 6 );
			this.callaza_i_sSelectOutputDir = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 7 );
			this.callaza_i_sSelectBankAccountCurr = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 8 );
			this.callaza_i_sSelectDeleteBABO1 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9 );
			this.callaza_i_sSelectInitPPL = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 10 );
			this.callaza_i_sSelectMyBankInfo239 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 11 );
			this.callaza_i_sSelectUpdateDoc = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 12 );
			this.callaza_i_sSelectUpdateBABO1 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 13 );
			this.callaza_i_sSelectBPBankInfo = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 14 );
			this.callaza_i_sSelectBPInfo = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 15 );
			this.callaza_i_sSelectUpdateJDT1 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 16 );
			// Indices 17 to 19 are not read here; the payment, ISO currency, document and IBAN
			// statements use 20 to 25.
			this.callaza_i_sSelectUpdatePayment = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 20 );
			this.callaza_i_sSelecISOCurrCod = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 21 );
            this.callaza_i_sSelectUpdateDoc6 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 22 );
			this.callaza_i_sSelectUpdatePPL = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 23 );
            this._sSelectDatumIBAN = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 24 );
            this._sSelectValidIBAN = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 25 );
			// From index 100 onward the numbers are not in field order, for example 104 is read
			// after 153. Each field depends only on its own number.
			this.callaza_i_sSelectPLPR_01 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 100 );
			this.callaza_i_sSelectSepa_01 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 101 );
			this.callaza_i_sSelectSepa_02 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 102 );
			this.callaza_i_sSelectPLPR_01X = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 103 );
			this.callaza_i_sSelectKM_03 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 113 );
			this.callaza_i_sSelectCiti_01 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 121 );
			this.callaza_i_sSelectMC3_2_03 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 143 );
			this.callaza_i_sSelectMC3_2_04 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 144 );
			this.callaza_i_sSelectMC3_2_05 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 145 );
			this.callaza_i_sSelectMC3_2_06 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 146 );
			this.callaza_i_sSelectABO_03 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 153 );
			this.callaza_i_sSelectABO2 = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 104 );
			// Indices 41 to 44 and 51 fill the option, column, dimension and table description
			// statements.
			this.callaza_i_sSelectOption = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 41 );
			this.callaza_i_sSelectColumnDescr = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 42 );
			this.callaza_i_sSelectMultiDim = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 43 );
			this.callaza_i_sSelectActiveDim = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 44 );
            this.callaza_i_sSelectTableDescr = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 51 );
			// Indices 61 to 99 fill the duplicate, existence, block, supplier, IBAN and OUD
			// insert, delete and update statements, one number per field.
			this.callaza_i_sSelectDuplOSCN = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 61 );
			this.callaza_i_sSelectExistOCRN = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 71 );
			this.callaza_i_sSelectUpdateBLK = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 81 );
			this.callaza_i_sSelectBLK = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 82 );
			this.callaza_i_sSelectDodavatelia = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 90 );
			this.callaza_i_sUpdateOVBU = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 91 );
			this.callaza_i_sDeleteIBAN = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 92 );
			this.callaza_i_sDeleteOUD = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 93 );
			this.callaza_i_sInsertIBAN = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 94 );
			this.callaza_i_sInsertOUD = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 95 );
			this.callaza_i_sSelectOCRB = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 96 );
			this.callaza_i_sUpdateOCRB = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 97 );
			this.callaza_i_sSelectDodavateliaBUNeoverene = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 98 );
			this.callaza_i_sSelectXXFSOUD = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 99 );
			this.callaza_i_sSelectCUFDKELAROutFile = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 105 );
			this.callaza_i_sSelectCompanyAddresse = CALLAZA_m_GetSelectFromXml( CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 106 );

            // Runs only after every statement field is filled.
            m_GetAddOnSettings();

            // Statement 105 gives the output file size. An empty result leaves the field at its
            // default 0, and a non-numeric one makes int.Parse throw out of the constructor.
            string sCUFDKELAROutFile = CALLAZA_m_GetFirstValueFromRecord( this.callaza_i_sSelectCUFDKELAROutFile );
            if( sCUFDKELAROutFile != "" )
            {
               this.callaza_i_iCUFDKELAROutFileSize = int.Parse(sCUFDKELAROutFile);
            }
         }
      #endregion ;


      #region Properties
         /// <summary>
         /// Pripojenie AddOn-u
         /// </summary>
         public CALLAZA.BANKA.CALLAZA_AddOn CALLAZA_p_AddOn
         {
            // Returns the add-on passed to the constructor. The constructor itself uses this
            // property to locate the SQL source.
            get
            {
               return this.callaza_i_clsAddOn;
            }
         }

         /// <summary>
         /// Nastavenia adddonu
         /// </summary>
         public DataRow p_Nastavenia
         {
            // Returns the stored settings row without loading anything, so it may be null.
            get
            {
               return this._drNastavenia;
            }
         }

         /// <summary>
         /// Text v chybovej sprave ohladne nebolo najdene zadavacie pole
         /// </summary>
         public string CALLAZA_p_MessageBOF
         {
            // CALLAZA_m_ReadStandardMessages does not set this text, so it stays empty unless
            // assigned by other code.
            get
            {
               return this.callaza_i_sMessageBOF;
            }
         }

         /// <summary>
         /// Text v chybovej sprave ohladne nebolo najdene zadavacie pole
         /// </summary>
         public string CALLAZA_p_MessageEOF
         {
            // Filled from key "_02" by CALLAZA_m_ReadStandardMessages and empty before that call.
            get
            {
               return this.callaza_i_sMessageEOF;
            }
         }

         /// <summary>
         /// Localized button texts, filled by CALLAZA_m_ReadStandardMessages. They are empty
         /// strings until it runs.
         /// </summary>
         public string CALLAZA_p_MessageYes
         {
            get
            {
               return this.callaza_i_sMessageYes;
            }
         }
         /// <summary>
         /// Each of these getters returns the stored text as is. Until
         /// CALLAZA_m_ReadStandardMessages runs, all of them return an empty string.
         /// </summary>
         public string CALLAZA_p_MessageNo
         {
            get
            {
               return this.callaza_i_sMessageNo;
            }
         }

         public string CALLAZA_p_MessageOK
         {
            get
            {
               return this.callaza_i_sMessageOK;
            }
         }
         public string CALLAZA_p_MessageCancel
         {
            get
            {
               return this.callaza_i_sMessageCancel;
            }
         }
         public string CALLAZA_p_MessageContinue
         {
            get
            {
               return this.callaza_i_sMessageContinue;
            }
         }

         /// <summary>
         /// The getter returns the live list, so entries a caller adds are seen by everyone sharing
         /// this object. The setter accepts any value, including null.
         /// </summary>
         public ArrayList CALLAZA_p_FDLOG
         {
            set
            {
               this.callaza_i_alFDLOG = value;
            }
            get
            {
               return this.callaza_i_alFDLOG;
            }
         }
         /// <summary>
         /// Get-only, but the table itself can be changed, and every caller shares the one instance
         /// made in the constructor.
         /// </summary>
         public Hashtable CALLAZA_p_FHIVParams
         {
            get
            {
               return this.callaza_i_htFHIVParams;
            }
         }

         /// <summary>
         /// Write-only. Callers hand over the background object here and cannot read it back
         /// through this class.
         /// </summary>
         public CALLAZA.BANKA.CALLAZA_FDBGND CALLAZA_p_FDBGND
         {
            set
            {
               this.callaza_i_clsFDBGND = value;
            }
         }

         /// <summary>
         /// Read-only flag. The constructor sets it to true, and no member here changes it.
         /// </summary>
         public bool p_DlhyVarSym
         {
            get
            {
               return this._bDlhyVarSym;
            }
         }
      #endregion ;


      #region Public Methods
         /// <summary>
         /// Returns the keyword of the requested minor
         /// </summary>
         /// <param name="callaza_a_sCode">minor ID-Admin Info</param>
         /// <param name="callaza_a_sValue">KeyWord of the requested minor</param>
         /// <returns>true/false</returns>
         public override bool CALLAZA_m_GetAdminInfo(string callaza_a_sCode, ref string callaza_a_sValue)
         {
            // Stays true when the base class already knows the code. Only the switch below sets it
            // to false.
            bool bOk = true;

            // The base class is asked first. When it answers, its value is returned unchanged and
            // the company service is never queried.
            if (!base.CALLAZA_m_GetAdminInfo(callaza_a_sCode, ref callaza_a_sValue))
            {
               try
               {
                  // Fetches the admin info from the company service on every call that falls
                  // through, with no caching.
                  AdminInfo oAdmInf = CALLAZA_p_SboCompany.GetCompanyService().GetAdminInfo();
                  switch (callaza_a_sCode)
                  {
                     case "Address":
                        callaza_a_sValue = oAdmInf.Address;
                        break;
                     case "AccountSegmentsSeparator":
                        callaza_a_sValue = oAdmInf.AccountSegmentsSeparator;
                        break;
                     case "DisplayCurrencyontheRight":
                        // The enum is turned into "True" or "False", the strings produced by
                        // bool.ToString.
                        if (oAdmInf.DisplayCurrencyontheRight == SAPbobsCOM.BoYesNoEnum.tYES)
                           callaza_a_sValue = true.ToString();
                        else
                           callaza_a_sValue = false.ToString();
                        break;
                     // Any code the base class does not know and this switch does not list, for
                     // example "Country", ends with an empty value and false.
                     default:
                        callaza_a_sValue = "";
                        bOk = false;
                        break;
                  }
               }
               catch (Exception e)
               {
                  // The value is cleared before the exception is thrown again, so a caller that
                  // catches it sees an empty string. It never receives false from this path.
                  callaza_a_sValue = "";
                  bOk = false;
                  throw e;
               }
            }
            return bOk;
         }

         /// <summary>
         /// Loads the localized texts for keys "_02" to "_07" of this form. Key "_01" is not read,
         /// and the BOF text is not set here.
         /// </summary>
         public override void CALLAZA_m_ReadStandardMessages()
         {
            // Each text is looked up by the add-on code, the form name and a fixed key. The lookup
            // runs again on every call, so calling this again reloads the current language.
            this.callaza_i_sMessageEOF = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness( this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_02" );
            this.callaza_i_sMessageYes = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness( this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_03" );
            this.callaza_i_sMessageNo = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness( this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_04" );
            this.callaza_i_sMessageOK = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness( this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_05" );
            this.callaza_i_sMessageCancel = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness( this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_06" );
            this.callaza_i_sMessageContinue = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness( this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_07" );
         }

         /// <summary>
         /// Looks up the text on every call, without caching, from the same language source as the
         /// standard messages.
         /// </summary>
         public string CALLAZA_m_ManualSeriesName()
         {
            return CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness( this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ManualSeriesName_01" );
         }

         /// <summary>
         /// Splits the company address on "\r" into up to three lines, optionally removes the line
         /// equal to the country name, and shifts empty lines up. The returned value is the country
         /// code, not the name.
         /// </summary>
         public string CALLAZA_m_GetCompanyAddresses( out string callaza_a_sAddress1, out string callaza_a_sAddress2, out string callaza_a_sAddress3, bool a_bCountry )
         {
            string sCountry = "";
            callaza_a_sAddress1 = "";
            callaza_a_sAddress2 = "";
            callaza_a_sAddress3 = "";

            try
            {
               string sTmp = "";
               int iPos = 0;

               // "Address" is handled by this class's own override. "Country" is not in its
               // switch, so sCountry holds a value only if the base class supplies it, otherwise
               // it ends as "".
               this.CALLAZA_m_GetAdminInfo( "Address", ref sTmp );
               this.CALLAZA_m_GetAdminInfo( "Country", ref sCountry );
               // Each of the three blocks takes the text before the next "\r" as one line and
               // keeps the rest. Example: "Street 1\rTown\rLand" gives Street 1, Town and Land.
               // Text after a third "\r" is dropped.
               iPos = sTmp.IndexOf( "\r" );
               if( iPos > -1 )
               {
                  // A "\r" at position 0 means an empty line. The line is set to "" and the rest
                  // after the "\r" is kept.
                  if ( iPos > 0)
                  {
                     callaza_a_sAddress1 = sTmp.Substring( 0, iPos );
                     if( sTmp.Length > iPos )
                     {
                        sTmp = sTmp.Substring(iPos + 1 );
                     }
                     else
                     {
                        sTmp = "";
                     }
                  }
                  else
                  {
                     callaza_a_sAddress1 = "";
                     sTmp = sTmp.Substring(iPos + 1 );
                  }
               }
               else
               {
                  // With no "\r" left, the whole remainder becomes this line and the later lines
                  // get "".
                  callaza_a_sAddress1 = sTmp;
                  sTmp = "";
               }
               // Same split for the second line, working on what the first block left.
               iPos = sTmp.IndexOf( "\r" );
               if( iPos > -1 )
               {
                  if ( iPos > 0)
                  {
                     callaza_a_sAddress2 = sTmp.Substring( 0, iPos );
                     if( sTmp.Length > iPos )
                     {
                        sTmp = sTmp.Substring(iPos + 1 );
                     }
                     else
                     {
                        sTmp = "";
                     }
                  }
                  else
                  {
                     callaza_a_sAddress2 = "";
                     sTmp = sTmp.Substring(iPos + 1 );
                  }
               }
               else
               {
                  callaza_a_sAddress2 = sTmp;
                  sTmp = "";
               }
               // Same split for the third and last line. Whatever remains after this is discarded.
               iPos = sTmp.IndexOf( "\r" );
               if( iPos > -1 )
               {
                  if ( iPos > 0)
                  {
                     callaza_a_sAddress3 = sTmp.Substring( 0, iPos );
                     if( sTmp.Length > iPos )
                     {
                        sTmp = sTmp.Substring(iPos + 1 );
                     }
                     else
                     {
                        sTmp = "";
                     }
                  }
                  else
                  {
                     callaza_a_sAddress3 = "";
                     sTmp = sTmp.Substring(iPos + 1 );
                  }
               }
               else
               {
                  callaza_a_sAddress3 = sTmp;
                  sTmp = "";
               }

               if( a_bCountry )
               {
                  string sCountryName;
                  // Single quotes in the code are doubled and a null code becomes "", so the value
                  // sits inside the SQL string literal.
                  string sSQLCommand = "SELECT \"Name\" FROM \"OCRY\" WHERE \"Code\"='" + ( sCountry ?? "" ).Replace( "'", "''" ) + "'";
                  sCountryName = this.CALLAZA_m_GetFirstValueFromRecord( sSQLCommand );
                  if( callaza_a_sAddress3.ToUpper() == sCountryName.ToUpper() )
                  {
                     callaza_a_sAddress3 = "";
                  }
                  else if( callaza_a_sAddress2.ToUpper() == sCountryName.ToUpper() )
                  {
                     callaza_a_sAddress2 = "";
                  }
                  else if( callaza_a_sAddress1.ToUpper() == sCountryName.ToUpper() )
                  {
                     callaza_a_sAddress1 = "";
                  }
               }
               if( callaza_a_sAddress1 == "" )
               {
                  callaza_a_sAddress1 = callaza_a_sAddress2;
                  callaza_a_sAddress2 = callaza_a_sAddress3;
                  callaza_a_sAddress3 = "";
               }
               if (callaza_a_sAddress2 == "")
               {
                  callaza_a_sAddress2 = callaza_a_sAddress3;
                  callaza_a_sAddress3 = "";
               }
            }
            catch( Exception excp )
            {
               throw excp;
            }

            // Returns the code passed to the OCRY lookup, or "" if none was found.
            return sCountry;
         }

         /// <summary>
         /// Runs a stored statement chosen by payment type: "PLN" runs statement 1 and "PPL" runs
         /// statement 10. Any other value, including null, runs nothing.
         /// </summary>
         public void CALLAZA_m_CorrectNegativeValues_BAmP( string a_sTypPlatby )
         {
            try
            {
               string sCmd;

               if (a_sTypPlatby == "PLN")
               {
                  sCmd = callaza_i_sSelectUpdateBAmP;
                  this.CALLAZA_m_ExecSQLCommand(sCmd);
               }
               else if (a_sTypPlatby == "PPL")
               {
                  sCmd = this.callaza_i_sSelectInitPPL;
                  this.CALLAZA_m_ExecSQLCommand(sCmd);
               }
            }
            catch( Exception excp )
            {
               throw excp;
            }
         }

         /// <summary>
         /// Expects "TT?NNN": two type characters, one separator at index 2 that is skipped, and
         /// the document number after it. Example: "ZP-123" gives type "ZP" and number "123". Input
         /// shorter than 3 characters makes Substring throw.
         /// </summary>
         public void CALLAZA_m_LinkToDocumentsSpec( string callaza_a_sTypeAndDocNum )
         {
            string sForm = "";
            string sMenuItem = "";
            try
            {
               string sType = callaza_a_sTypeAndDocNum.Substring( 0, 2 );
               string sDocNum = callaza_a_sTypeAndDocNum.Substring( 3 );

               // Only type "ZP" sets the form type and menu item. For any other type both stay "",
               // and the calls below get empty values.
               if( sType == "ZP" ) // povinna zmluva
               {
                  sForm = "65309";
                  sMenuItem = "2330";
               }

               // Opens the form through its menu item and then activates menu item "1281" on it
               // before the number is entered.
               CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem( sMenuItem );
               CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem( "1281" );

               // iMax stays 0 when no open form has the wanted type. Otherwise it becomes the
               // highest TypeCount of that type.
               int iMax = 0;
               int iForm = this.CALLAZA_m_ParseInt( sForm );
               // Looks through every open form and keeps the highest TypeCount for the wanted
               // type, which picks out one instance among several open copies.
               foreach ( SAPbouiCOM.Form boItems in this.CALLAZA_p_SboApplication.Forms )
               {
                  if( boItems.TypeEx == sForm && boItems.TypeCount > iMax )
                  {
                     iMax = boItems.TypeCount;
                  }
          }
               // Writes the document number into item "8" of that form instance. The call goes
               // through the add-on's business object, not necessarily this instance.
               this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(iForm, iMax, "8", sDocNum );
               // Clicks item "1" on the same form type and count that was just filled.
               CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.GetFormByTypeAndCount( iForm, iMax ).Items.Item("1").Click( BoCellClickType.ct_Regular );
}
            catch( Exception excp )
            {
               throw excp;
            }
         }

         /// <summary>
         /// Returns the currency type of a series by running the stored query with the series
         /// filled in. If the query returns nothing, the result is whatever
         /// CALLAZA_m_GetFirstValueFromRecord returns for no rows.
         /// </summary>
         public string CALLAZA_m_GetCurrType(string callaza_a_sSeries )
         {
            string sCurrType = "";
            string sSQLCommand = "";
            try
            {
               // Every "callaza_parameter" in the stored statement is replaced by the series
               // value. Single quotes in it are doubled, and a null series becomes an empty
               // string.
               sSQLCommand = callaza_i_sSelectCurrType.Replace("callaza_parameter", ( callaza_a_sSeries ?? "" ).Replace( "'", "''" ));
               // Runs the filled statement and returns its first value as the currency type.
               sCurrType = this.CALLAZA_m_GetFirstValueFromRecord(sSQLCommand);
            }
            catch( Exception excp )
            {
               throw excp;
            }
            return sCurrType;
         }
      #endregion;
   }
   #endregion ;
}
