/*
 * Drives one SAP Business One form that shows VAT report columns, recalculates them and prints,
 * exports or regenerates them through stored procedures. It is opened by a parent CALLAZA_FDPDPH
 * form. At load it copies dates, template, flags, header values and column values from that parent
 * into its items and into private fields. It also fills the placeholders of the SQL templates read
 * in the constructor, so those templates are only complete after the form has loaded. The later
 * button, validate and close handlers all read these fields and the snapshot table
 * callaza_i_dtValuesItemsOld, which every recalculation rewrites. The XML export and the file
 * dialog run on their own threads and set callaza_i_bThread, and the close handler checks that
 * flag before letting the form close.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;

using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;
using DataRow = System.Data.DataRow;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Form handler built on CALLAZA_Form. The overridden event methods below call back into the
	/// base versions, and the item collection, the SBO form and the company object are reached
	/// through inherited members.
	/// </summary>
	public class CALLAZA_FDDPH25 : CALLAZA_Form
	{
		#region Konstanty
		private const string callaza_c_ItemUIDMesiac = "CALLAZA_EZOM";
		/// <summary>
		/// callaza_c_ItemUIDPeriod further down holds the same UID string, so both constants
		/// address one item.
		/// </summary>
		private const string callaza_c_ItemUIDKvartal = "CALLAZA_EZOS";
		private const string callaza_c_ItemUIDRok = "CALLAZA_EZOR";
		private const string callaza_c_ItemUIDCompanyName = "CALLAZA_ECN";
		private const string callaza_c_ItemUIDStreet = "CALLAZA_EUL";
		private const string callaza_c_ItemUIDStreetCo = "CALLAZA_ECUL";
		private const string callaza_c_ItemUIDZipCode = "CALLAZA_EPSC";
		private const string callaza_c_ItemUIDCity = "CALLAZA_EMES";
		private const string callaza_c_ItemUIDTemplateDPH = "CALLAZA_ESAB";
		/// <summary>
		/// Button UIDs; each is routed to its action in CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE.
		/// </summary>
		private const string callaza_c_ItemUIDPrintDPH = "CALLAZA_BNH";
		private const string callaza_c_ItemUIDPrintZD = "CALLAZA_BZD";
		private const string callaza_c_ItemUIDPrintZPD = "CALLAZA_BZPD";
		private const string callaza_c_ItemUIDPrintPotvrd = "CALLAZA_BNHP";
		private const string callaza_c_ItemUIDCreateXML = "CALLAZA_BXML";
		private const string callaza_c_ItemUIDGenerovatKV = "CALLAZA_BFKV";
		private const string callaza_c_ItemUIDOpenForm = "CALLAZA_BOKV";
		/// <summary>
		/// Option items for the output type. Only the value of the Print option is read; when it
		/// equals callaza_c_callaza_TypeImport the form works in import mode.
		/// </summary>
		private const string callaza_c_ItemUIDOutputTypePrint = "CALLAZA_ODPR";
		private const string callaza_c_ItemUIDOutputTypeOpen = "CALLAZA_ODPO";
		private const string callaza_c_ItemUIDOutputTypeData = "CALLAZA_ODPD";
		private const string callaza_c_ItemUIDBFRKV = "CALLAZA_BFRKV";
		private const string callaza_c_ItemUIDFileKV = "CALLAZA_EFRKV";
		/// <summary>
		/// Checkbox whose value "Y" makes KV generation run on a background thread.
		/// </summary>
		private const string callaza_c_ItemUIDGenerovatVPozadi = "CALLAZA_HGKV";
		private const string callaza_c_ItemUIDGroupVat = "CALLAZA_HSKDPH";
		private const string callaza_c_ItemUIDCompanyDB = "CALLAZA_CSKDB";
		private const string callaza_c_ItemUIDCompanyDBLabel = "CALLAZA_LSKDB";
		private const string callaza_c_ItemUIDCompanyIC = "CALLAZA_EIC";
		private const string callaza_c_ItemUIDCompanyTIN = "CALLAZA_ERC";
		/// <summary>
		/// Any item whose UID contains this prefix is a report column. It is snapshotted,
		/// recalculated and formatted. A trailing "Z" marks the sign item that belongs to a column.
		/// </summary>
		private const string callaza_c_ItemUIDKolonkaPrefix = "CALLAZA_EK";
		private const string callaza_c_ItemUIDListTypeInclude = "CALLAZA_OZDTV1";
		private const string callaza_c_ItemUIDListTypeIncludeLabel = "CALLAZA_LZDTV";
		private const string callaza_c_ItemUIDPotvrdStreet = "CALLAZA_EULC";
		private const string callaza_c_ItemUIDPotvrdIC = "CALLAZA_EICO";
		private const string callaza_c_ItemUIDPickUpDate = "CALLAZA_EDDDP";
		private const string callaza_c_ItemUIDCreateDate = "CALLAZA_EDV";
		private const string callaza_c_ItemUIDPeriod = "CALLAZA_EZOS";
		private const string callaza_c_ItemUIDPeriodRom = "CALLAZA_EZOSR";
		private const string callaza_c_ItemUIDOPD = "CALLAZA_OPD";
		/// <summary>
		/// Form IDs passed to CALLAZA_m_CreateForm and to the language lookup for loading messages.
		/// </summary>
		private const string callaza_c_FormID_FZD = "CALLAZA_FZDDPH";
		private const string callaza_c_FormID_FDKVDPH = "CALLAZA_FDKVDPH25";
		private const string callaza_c_FormID_LOAD = "CALLAZA_LOAD";
		/// <summary>
		/// Tak and Ano hold the same "Y" value, so comparisons against either behave alike.
		/// </summary>
		private const string callaza_c_ValTak = "Y";
		private const string callaza_c_ValAno = "Y";
		private const string callaza_c_ValNie = "N";
		private const string callaza_c_sCarka = ",";
		private const string callaza_c_SpecialDecimalSeparator = ",";
		/// <summary>
		/// Placeholder tokens replaced inside the SQL template strings by the timestamp, form
		/// number, procedure name and template code.
		/// </summary>
		private const string callaza_c_callaza_Znacka = "callaza_Znacka";
		private const string callaza_c_callaza_FormNumber = "callaza_FormNumber";
		private const string callaza_c_callaza_ProcName = "callazaProcName";
		private const string callaza_c_callaza_Sablona = "callaza_Sablona";
		/// <summary>
		/// Value of the Print output option that selects importing an extra KV file; it requires a
		/// chosen file and switches the stored procedure action to "10".
		/// </summary>
		private const string callaza_c_callaza_TypeImport = "3";
		/// <summary>
		/// Stored procedure names are put together as "sp_" + prefix namespace + add-on code + "_"
		/// + a suffix such as DPH_KV, DPHCM_KV or DPH_Ptab.
		/// </summary>
		private const string callaza_c_SP_DPH_KV = "DPH_KV";
		private const string callaza_c_SP_DPHCM_KV = "DPHCM_KV";
		private const string callaza_c_SP_PrefixCALLAZA = "sp_";
		private const string callaza_c_PodtrzitkoPrefixCALLAZA = "_";
		private const string callaza_c_FileDialogKeyGroup = "FileDialog";
		private const string callaza_c_callaza_xml = ".xml";
		private const string callaza_c_callaza_xml2 = "xml";
		#endregion

		private CALLAZA_AddOn callaza_i_clsAddOn;
		private string callaza_i_sTemplateDPHNazovProc;
		/// <summary>
		/// Number of fraction digits kept when the columns are split for printing. It is 2 when
		/// rounding is on, otherwise the TotalsAccuracy admin setting.
		/// </summary>
		private int callaza_i_iTotalsAccuracy;
		private int callaza_i_iFormNumber;
		/// <summary>
		/// True while the XML export or file dialog thread runs;
		/// CALLAZA_m_FORM_CLOSE_BeforeActionTRUE refuses to close the form meanwhile.
		/// </summary>
		private bool callaza_i_bThread;
		private string callaza_i_sErrMsg = string.Empty;

		// Spolocne hodnoty
		private string callaza_i_TemplateDphDir = "";
		private string callaza_i_OutputFdfDir = "";
		/// <summary>
		/// When non-empty, it is used as the encoding for the XML export and is appended after "_"
		/// to the template name.
		/// </summary>
		private string callaza_i_sTypVystupu = "";
		private string callaza_i_sCasovaZnacka = "";
		private string callaza_i_sMenaSablony = "";
		private string callaza_i_sStatSablony = "";
		private string callaza_i_sDatabazaSKUP = "";
		private bool callaza_i_bZaokruhlovanie;
		private bool callaza_i_bSkupinovaDPH;
		private bool callaza_i_bDodatocnyKV;
		/// <summary>
		/// Start date after conversion to the SQL form and parsing to int; it is passed as the last
		/// stored procedure parameter and used for the callaza_DatumOd token.
		/// </summary>
		private int callaza_i_iDatumOd;
		private string callaza_i_sInputDir = "";
		/// <summary>
		/// Path of the KV file to import, set either by the file dialog thread or by typing into
		/// the file edit text (see the validate handler).
		/// </summary>
		private string callaza_i_sFile = "";
		private string callaza_i_sDatumOd = "";
		private string callaza_i_sDatumDo = "";
		/// <summary>
		/// Row suffix taken from a pressed CALLAZA_BK button, exposed through CALLAZA_p_Riadok for
		/// the form opened with this form as parent.
		/// </summary>
		private string callaza_i_sRiadok = "";
		private string callaza_i_sPrepocetCM = "";
		private string callaza_i_sZdanObdob = "";
		/// <summary>
		/// Result of the last KV generation; the foreground path only opens the KV form when it is
		/// still true.
		/// </summary>
		private bool callaza_i_bReturn = true;
		/// <summary>
		/// Snapshot of every column item, with columns ItemUID and Value. Sign items are stored as
		/// -1 or 1. Validation and recalculation read earlier values from it.
		/// </summary>
		private DataTable callaza_i_dtValuesItemsOld;
		/// <summary>
		/// The formula table from the DPH_Ptab procedure is loaded once; the flag stays false after
		/// a failed load so that the next use retries.
		/// </summary>
		private bool callaza_i_bValuesPtab;
		private DataTable callaza_i_dtValuesPtab;
		private bool callaza_i_bGenerovatVPozadi;
		private bool callaza_i_bSQLClient;

		private CALLAZA_FDPDPH			callaza_i_clsFDPDPH;
		/// <summary>
		/// SQL template 1 from the form's SQL source file. Its placeholders are filled partly in
		/// the constructor and at load, and the rest at close time.
		/// </summary>
		private string				callaza_i_sSelectExecDPHCM = "";
		/// <summary>
		/// SQL template 2, used only for the group VAT pre-check; it is filled anew on each
		/// generation.
		/// </summary>
		private string				callaza_i_sSelectExecSPDPHKV = "";
		/// <summary>
		/// Insert statement (template 3 or 4, chosen by currency) that receives the imported XML
		/// text in place of callaza_FileXMLContent.
		/// </summary>
		private string				callaza_i_sInsertIntoXMLTable = "";

		/// <summary>
		/// The base constructor runs first. The parent reference and SQL templates are set here,
		/// but the template tokens that need parent data are replaced only in CALLAZA_m_LoadForm.
		/// </summary>
		public CALLAZA_FDDPH25(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
			: base (callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			this.callaza_i_clsAddOn = callaza_a_clsAddOn;

			this.CALLAZA_m_SettingParentForms();
			this.CALLAZA_m_SettingFormSelects();
		}

		/// <summary>
		/// Metoda nastavi pomocne premenne pre rodicovske formulare
		/// </summary>
		private void CALLAZA_m_SettingParentForms()
		{
			// The parent is kept only when its runtime type's full name matches CALLAZA_FDPDPH;
			// any other or null parent leaves callaza_i_clsFDPDPH null.
			if (this.CALLAZA_p_ParentObject != null)
			{
				String strClassName = this.CALLAZA_p_ParentObject.GetType().FullName;

				switch (strClassName)
				{
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH":
						this.callaza_i_clsFDPDPH = (CALLAZA_FDPDPH) this.CALLAZA_p_ParentObject;
						break;
				}
			}
		}

		/// <summary>
		/// Metoda nastavi selecty, ktore sa pouzivaju na formulari
		/// </summary>
		private void CALLAZA_m_SettingFormSelects()
		{
			// Statement 1 gets the PrefixNamespaceAddOnCode token replaced by the add-on prefix
			// plus code; statement 2 is kept raw and filled per call.
			this.callaza_i_sSelectExecDPHCM = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
			this.callaza_i_sSelectExecSPDPHKV = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
		}

		/// <summary>
		/// Metoda vracia objekt addonu
		/// </summary>
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return this.callaza_i_clsAddOn;
			}
		}

		/// <summary>
		/// Metoda vracia objekt Bussiness vrstvy
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
			}
		}

		/// <summary>
		/// Metoda vracia objekt rodicovskeho formulara
		/// </summary>
		public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
		{
			get
			{
				return this.callaza_i_clsFDPDPH;
			}
		}

		/// <summary>
		/// Metoda vracia hodnotu datumu "Odo"
		/// </summary>
		public string CALLAZA_p_DatumOd
		{
			get
			{
				return this.callaza_i_sDatumOd;
			}
		}

		/// <summary>
		/// Metoda vracia hodnotu datumu "Do"
		/// </summary>
		public string CALLAZA_p_DatumDo
		{
			get
			{
				return this.callaza_i_sDatumDo;
			}
		}

		/// <summary>
		/// Metoda vracia hodnotu volaneho riadka
		/// </summary>
		public string CALLAZA_p_Riadok
		{
			get
			{
				return this.callaza_i_sRiadok;
			}
		}
        
		/// <summary>
		/// Metoda vracia hodnotu preceta cudzej meny "PrepocetCM"
		/// </summary>
		public string CALLAZA_p_PrepocetCM
		{
			get
			{
				return this.callaza_i_sPrepocetCM;
			}
		}

		/// <summary>
		/// Metoda vracia hodnotu zdanovacieho objobia
		/// </summary>
		public string CALLAZA_p_ZdanObdobie
		{
			get
			{
				return this.callaza_i_sZdanObdob;
			}
		}

		/// <summary>
		/// Metoda vracia hodnotu Mesiac
		/// </summary>
		public string CALLAZA_p_Mesiac
		{
			get
			{
				return this.CALLAZA_p_Items[callaza_c_ItemUIDMesiac].CALLAZA_p_ValueConverted;
			}
		}

		/// <summary>
		/// Metoda vracia hodnotu Kvartal
		/// </summary>
		public string CALLAZA_p_Kvartal
		{
			get
			{
				return this.CALLAZA_p_Items[callaza_c_ItemUIDKvartal].CALLAZA_p_ValueConverted;
			}
		}

		/// <summary>
		/// Metoda vracia hodnotu Rok
		/// </summary>
		public string CALLAZA_p_Rok
		{
			get
			{
				return this.CALLAZA_p_Items[callaza_c_ItemUIDRok].CALLAZA_p_ValueConverted;
			}
		}

		/// <summary>
		/// Metoda vracia hodnotu Nazvu firmy
		/// </summary>
		public string CALLAZA_p_NazovFirmy
		{
			get
			{
				return this.CALLAZA_p_Items[callaza_c_ItemUIDCompanyName].CALLAZA_p_Value;
			}
		}

		/// <summary>
		/// Metoda vracia hodnotu Adresy firmy
		/// </summary>
		public string CALLAZA_p_Adresa
		{
			get
			{
				// Joins street, street number, a comma, ZIP and city. For example, street "Main
				// 1", number "B", ZIP "81101" and city "Town" give "Main 1 B, 81101 Town".
				return (this.CALLAZA_p_Items[callaza_c_ItemUIDStreet].CALLAZA_p_Value + " " + this.CALLAZA_p_Items[callaza_c_ItemUIDStreetCo].CALLAZA_p_Value + callaza_c_sCarka + " " + this.CALLAZA_p_Items[callaza_c_ItemUIDZipCode].CALLAZA_p_Value) +
					   (" " + this.CALLAZA_p_Items[callaza_c_ItemUIDCity].CALLAZA_p_Value);
			}
		}

		/// <summary>
		/// Metoda vracia hodnotu casovej znacky formulara
		/// </summary>
		public string CALLAZA_p_CasovaZnacka
		{
			get
			{
				return this.callaza_i_sCasovaZnacka;
			}
		}

		/// <summary>
		/// Metoda vracia hodnotu "FormNumber"
		/// </summary>
		public int CALLAZA_p_FormNumber
		{
			get
			{
				return this.callaza_i_iFormNumber;
			}
		}

		/// <summary>
		/// Metoda vracia hodnotu meny sablony
		/// </summary>
		public string CALLAZA_p_MenaSablony
		{
			get
			{
				return this.callaza_i_sMenaSablony;
			}
		}

		/// <summary>
		/// Metoda vracia hodnotu DPH
		/// </summary>
		public string CALLAZA_p_TemplateDPH
		{
			get
			{
				return this.CALLAZA_p_Items[callaza_c_ItemUIDTemplateDPH].CALLAZA_p_Value;
			}
		}

		/// <summary>
		/// Metoda vracia hodnotu Statu sablony
		/// </summary>
		public string CALLAZA_p_StatSablony
		{
			get
			{
				return this.callaza_i_sStatSablony;
			}
		}

		/// <summary>
		/// Metoda vracia priznak pre zaokruhlovanie
		/// </summary>
		public bool CALLAZA_p_Zaokruhlovanie
		{
			get
			{
				return this.callaza_i_bZaokruhlovanie;
			}
		}

		/// <summary>
		/// Metoda vracia hodnotu priznaku pre skupinove DPH
		/// </summary>
		public bool CALLAZA_p_SkupinovaDPH
		{
			get
			{
				return this.callaza_i_bSkupinovaDPH;
			}
		}

		/// <summary>
		/// Metoda vracia hodnotu databaze skuminoveho DPH
		/// </summary>
		public string CALLAZA_p_DatabazaSKUP
		{
			get
			{
				return this.callaza_i_sDatabazaSKUP;
			}
		}

		/// <summary>
		/// Metoda vracia priznak dodatocneho KV
		/// </summary>
		public bool CALLAZA_p_DodatocnyKV
		{
			get
			{
				return this.callaza_i_bDodatocnyKV;
			}
		}
		
		/// <summary>
		/// Metoda je volana po odchyteni FormLoad udalosti
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			// Items are filled from the parent before the base load handling runs.
			this.CALLAZA_m_LoadForm();

			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// Metoda je volana po odchyteni FormClose udalosti pri zrusenej defaultnej akcii
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// On close, template 1 runs with action "3" for the company database. The second
			// database token gets the company DB only when group VAT is on. With group VAT, a
			// second run uses the group database in both tokens. The returned tables are not read.
			string sSelect = this.callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1", this.CALLAZA_p_SboCompany.CompanyDB);
			sSelect = sSelect.Replace("callaza_DatabazaSKUP2", this.callaza_i_bSkupinovaDPH ? this.CALLAZA_p_SboCompany.CompanyDB : "");
			this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect.Replace("callaza_Akcia", "3"));
			
			if (callaza_i_bSkupinovaDPH)
			{
				sSelect = this.callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
				sSelect = sSelect.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);
				this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect.Replace("callaza_Akcia", "3"));
			}

			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Metoda je volana po odchyteni ITEM_PRESSED udalosti pred defaultnou akciou
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					#region Prepinanie paneov
					// Tab buttons switch the visible pane level; pane 3 has no button here.
					case "CALLAZA_FDPH1":
						this.CALLAZA_p_SboForm.PaneLevel = 1;
						break;
					case "CALLAZA_FDPH2":
						this.CALLAZA_p_SboForm.PaneLevel = 2;
						break;
					case "CALLAZA_FDPH4":
						this.CALLAZA_p_SboForm.PaneLevel = 4;
						break;
					#endregion
				}

				// The length check keeps Substring(0, 10) from throwing on shorter UIDs. For
				// example, "CALLAZA_BK12" yields row "12" and opens the FZD form. Other UIDs of 10
				// or more characters clear the row, and shorter ones leave it unchanged.
				if (pVal.ItemUID.Length >= 10)
				{
					if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BK")
					{
						this.callaza_i_sRiadok = pVal.ItemUID.Replace("CALLAZA_BK", "");
						
						this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_c_FormID_FZD, this, true);
					}
					else
						this.callaza_i_sRiadok = "";
				}
			}
			catch (Exception e)
			{
				// Errors are only shown in a message box; the finally block still hands the event
				// to the base, which sets BubbleEvent.
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
			}
			finally
			{
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		/// <summary>
		/// Metoda je volana po odchyteni ITEM_PRESSED udalosti po vykonani defaultnej akcie
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				#region Tlac DPH
                case callaza_c_ItemUIDPrintDPH:
                    // Printing is skipped when the mandatory OPD item is empty. Otherwise the
                    // split fields are refreshed from the current column values before the FDF is
                    // generated.
                    if (!this.CALLAZA_m_KontrolaHodnot()) break;

                    this.CALLAZA_m_NaplnItemsLevel3();
                    this.CALLAZA_m_PrintDPH();
                    break;
				#endregion

				#region Tlac zoznamu dokladov
				case callaza_c_ItemUIDPrintZD:
					this.CALLAZA_m_PrintZoznamDokladov();
					break;
				#endregion

				#region Tlac zoznamu prepoctov
				case callaza_c_ItemUIDPrintZPD:
					this.CALLAZA_m_PrintZoznamPrepocDokladov();
					break;
				#endregion

				#region Tlac Potvrdenia
				case callaza_c_ItemUIDPrintPotvrd:
					// Order matters: the confirmation address and IC fields and the rows 32–35
					// fields must be filled before the confirmation FDF reads them.
					this.CALLAZA_m_NastaveniePrePotvrdenie();
					this.CALLAZA_m_NaplnItemsLevel3Potvrdenie();
					this.CALLAZA_m_PrintPotvrdenie();
					break;
				#endregion

				#region Generovanie XML KV
				case callaza_c_ItemUIDCreateXML:

					if (!this.CALLAZA_m_KontrolaHodnot()) break;

					// Starts the XML export on its own thread and returns at once.
					this.CALLAZA_m_SaveToXML();
					break;
				#endregion

				#region Generovat KV
				case callaza_c_ItemUIDGenerovatKV:

					// In import mode a file must have been chosen; otherwise an error message is
					// shown and generation stops.
					int iReturn = 1;
					if (this.CALLAZA_p_Items[callaza_c_ItemUIDOutputTypePrint].CALLAZA_p_Value == callaza_c_callaza_TypeImport && this.callaza_i_sFile == "")
					{
						iReturn = 0;
						this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
						this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
					}
				
					if (iReturn != 1) break;

					// In background mode the stored procedure runs on a new thread and the KV form
					// is not opened automatically. In the foreground the KV form opens only when
					// generation succeeded.
					this.callaza_i_bGenerovatVPozadi = (this.CALLAZA_p_Items[callaza_c_ItemUIDGenerovatVPozadi].CALLAZA_p_Value == callaza_c_ValTak);
					if (this.callaza_i_bGenerovatVPozadi)
						this.CALLAZA_m_GetValuesDphKV0();
					else
					{
						this.CALLAZA_m_GetValuesDphKV();
						if (!this.callaza_i_bReturn) break;

						this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_c_FormID_FDKVDPH, this, false);
					}
					break;
				#endregion
				#region Otvorit KV
				case callaza_c_ItemUIDOpenForm:

					this.CALLAZA_m_OpenForm();

					break;
				#endregion

				#region Nastavenie pre spravu grafickeho rozhrania
				// Pressing any of the three output-type options re-evaluates the file controls.
				case callaza_c_ItemUIDOutputTypePrint:
				case callaza_c_ItemUIDOutputTypeOpen:
				case callaza_c_ItemUIDOutputTypeData:

					this.CALLAZA_m_HandleODPR();
					break;
				#endregion

				#region Set file
				case callaza_c_ItemUIDBFRKV:
					this.CALLAZA_m_SetFile();

					break;
				#endregion
                default:
		            break;
			}

			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Metoda je volana po odchyteni VALIDATE udalosti po vykonani defaultnej akcie
		/// </summary>
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// The item is marked as changed for every validated item, before the change checks
			// below.
			this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

			#region Kontrolky EK* - Zmena znamienka pre EK*Z
			if (pVal.ItemUID.IndexOf(callaza_c_ItemUIDKolonkaPrefix, 0) > -1 && pVal.ItemChanged == true)
			{
				// A sign item whose new value is neither "+" nor "-" is reset from the snapshot: a
				// stored -1 gives "-", anything else gives "+". Its changed flag is then cleared.
				// For example, typing "x" into a sign item stored as -1 restores "-". Valid signs
				// and numeric columns trigger recalculation of the dependent columns.
				if (pVal.ItemUID.IndexOf("Z", (pVal.ItemUID.Length - 1), 1) > -1 && !this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("+") && !this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("-"))
				{
					this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1" ? "-" : "+";
					this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = false;
				}
				else
					this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
			}
			#endregion
			#region Ostatne kontrolky
			else if (pVal.ItemChanged == true)
			{
				switch (pVal.ItemUID)
				{
					// Keeps the typed path in callaza_i_sFile so a hand-entered file works like
					// one picked in the dialog.
					case callaza_c_ItemUIDFileKV:
						this.callaza_i_sFile = this.CALLAZA_p_Items[callaza_c_ItemUIDFileKV].CALLAZA_p_Value;
						break;
				}
			}
			#endregion

			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Metoda je volana po odchyteni FormClose udalosti pri defaultnej akcii
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Closing is cancelled while a worker thread is marked as running. The base close
			// handling runs only when closing is allowed.
			BubbleEvent = true;
			try
			{
				if (this.callaza_i_bThread)
					BubbleEvent = false;
			}
			catch
			{
			}

			if (BubbleEvent) base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}
		
		/// <summary>
		/// Metoda nacita inicializacne hodnoty formulara
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				// All six toolbar icons are switched off for this form.
				this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

				// Form number, timestamp, template currency, template country and rounding flag
				// are copied from the parent. These values feed the SQL tokens below and the
				// stored procedure parameters later.
				this.callaza_i_iFormNumber = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;

				this.callaza_i_sCasovaZnacka = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;

				this.callaza_i_sMenaSablony = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;

				this.callaza_i_sStatSablony = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_StatSablony;

				this.callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie;
				
				this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace(callaza_c_callaza_Znacka, this.callaza_i_sCasovaZnacka);
				this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace(callaza_c_callaza_FormNumber, this.callaza_i_iFormNumber.ToString());

				#region Nastavenie InsertIntoXML pre naplnenie hodnot do DB z XML
				// The template currency chooses the insert statement: statement 3 for local
				// currency, statement 4 otherwise.
				if (this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == this.callaza_i_sMenaSablony)
				{
					this.callaza_i_sInsertIntoXMLTable = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
				}
				else
				{
					this.callaza_i_sInsertIntoXMLTable = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
				}
				this.callaza_i_sInsertIntoXMLTable = this.callaza_i_sInsertIntoXMLTable.Replace(callaza_c_callaza_Znacka, this.callaza_i_sCasovaZnacka);
				this.callaza_i_sInsertIntoXMLTable = this.callaza_i_sInsertIntoXMLTable.Replace(callaza_c_callaza_FormNumber, this.callaza_i_iFormNumber.ToString());
				#endregion

				#region CALLAZA_HSKDPH - skupinove DPH
				// The group VAT item mirrors the parent's item, and the flag is true only for "Y".
				this.CALLAZA_p_Items[callaza_c_ItemUIDGroupVat].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Items[callaza_c_ItemUIDGroupVat].CALLAZA_p_Value;
				this.callaza_i_bSkupinovaDPH = (this.CALLAZA_p_Items[callaza_c_ItemUIDGroupVat].CALLAZA_p_Value == callaza_c_ValTak);
				this.callaza_i_sDatabazaSKUP = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatabazaSKUP;

				if (this.callaza_i_sMenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
				{
					// Local currency uses the DPH_1 procedure name. With group VAT, the company
					// combo is filled with the own database and the group database, and index 0
					// (the own database) is selected.
					this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace(callaza_c_callaza_ProcName, "DPH_1");

					if (this.callaza_i_bSkupinovaDPH)
					{
						this.CALLAZA_p_Items[callaza_c_ItemUIDCompanyDB].CALLAZA_p_SboComboBox.ValidValues.Add(this.CALLAZA_p_SboCompany.CompanyDB, this.CALLAZA_p_SboCompany.CompanyDB);
						this.CALLAZA_p_Items[callaza_c_ItemUIDCompanyDB].CALLAZA_p_SboComboBox.ValidValues.Add(this.callaza_i_sDatabazaSKUP, this.callaza_i_sDatabazaSKUP);
						this.CALLAZA_p_Items[callaza_c_ItemUIDCompanyDB].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);
					}
					else
					{
						// The group VAT item is hidden only when the parent supplies no group
						// database.
						if (this.callaza_i_sDatabazaSKUP == "")
							this.CALLAZA_p_Items[callaza_c_ItemUIDGroupVat].CALLAZA_p_SboItem.Visible = false;

						this.CALLAZA_p_Items[callaza_c_ItemUIDCompanyDBLabel].CALLAZA_p_SboItem.Visible = false;
						// Focus moves to the IC item before the combo is hidden, because the UI
						// API does not allow hiding the item that has focus.
						this.CALLAZA_p_Items[callaza_c_ItemUIDCompanyIC].CALLAZA_m_Click();
						this.CALLAZA_p_Items[callaza_c_ItemUIDCompanyDB].CALLAZA_p_SboItem.Visible = false;
					}
				}
				else
				{
					// Foreign currency uses the DPHCM_1 procedure name. It hides and disables the
					// exchange-rate list button and all group VAT controls.
					this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace(callaza_c_callaza_ProcName, "DPHCM_1");

					this.CALLAZA_p_Items[callaza_c_ItemUIDPrintZPD].CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_m_SwitchItemEnable(callaza_c_ItemUIDPrintZPD, false);

					this.CALLAZA_p_Items[callaza_c_ItemUIDGroupVat].CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_p_Items[callaza_c_ItemUIDCompanyDBLabel].CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_p_Items[callaza_c_ItemUIDCompanyIC].CALLAZA_m_Click();
					this.CALLAZA_p_Items[callaza_c_ItemUIDCompanyDB].CALLAZA_p_SboItem.Visible = false;
				}
				#endregion

				DataRow dataRow = null;
				
				#region Nastavenie adresarov pre templates a generovanie FDF suborov
				this.callaza_i_TemplateDphDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				this.callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath; ;
				#endregion

				#region Nastavenie objektu
				if (this.CALLAZA_p_ParentFormFDPDPH != null)
				{
					#region Zaokruhlovanie
					// Without rounding, the fraction precision comes from the TotalsAccuracy admin
					// setting and the XML export button is disabled. With rounding it is fixed at
					// 2. A non-numeric setting makes int.Parse throw, and the error is re-thrown
					// with the method name.
					if (!this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
					{
						String sTotalsAccuracy = "";
						this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sTotalsAccuracy);
						this.callaza_i_iTotalsAccuracy = int.Parse(sTotalsAccuracy);

						this.CALLAZA_p_Items[callaza_c_ItemUIDCreateXML].CALLAZA_p_SboItem.Enabled = false;
					}
					else
					{
						this.callaza_i_iTotalsAccuracy = 2;
					}
					#endregion

					#region Prepocet cudzej meny
					// The foreign currency recalculation flag becomes "Y" or "N" for the stored
					// procedure parameters. When it is off, the exchange-rate list button is
					// disabled.
					if (!this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
					{
						this.CALLAZA_p_Items[callaza_c_ItemUIDPrintZPD].CALLAZA_p_SboItem.Enabled = false;
						this.callaza_i_sPrepocetCM = callaza_c_ValNie;
					}
					else
					{
						this.callaza_i_sPrepocetCM = callaza_c_ValAno;
					}
					#endregion

					#region Datumy
					this.callaza_i_sDatumOd = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
					this.callaza_i_sDatumDo = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
					// The converted start date must consist only of digits, or int.Parse throws
					// and loading fails.
					this.callaza_i_iDatumOd = int.Parse(this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(this.callaza_i_sDatumOd, "", this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
					#endregion

					#region Naplnenie zdanovacieho obdobia
					this.CALLAZA_p_Items[callaza_c_ItemUIDTemplateDPH].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
					this.callaza_i_sTemplateDPHNazovProc = this.CALLAZA_p_Items[callaza_c_ItemUIDTemplateDPH].CALLAZA_p_Value;
					this.callaza_i_sZdanObdob = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;
					// The template code also fills the template token of SQL template 1.
					this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace(callaza_c_callaza_Sablona, this.callaza_i_sTemplateDPHNazovProc);
					#endregion

					#region Prenesenie hlavickovych udajov z parent FDPDPH, nastavenych v metode FDPDPH.CALLAZA_m_PrepocetDPH
					// Only the parent's first header row is used. Each column whose name equals an
					// item UID on this form is copied into that item.
					if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
					{
						dataRow = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];

						foreach (DataColumn dataColumn in dataRow.Table.Columns)
						{
							if (this.CALLAZA_p_Items.CALLAZA_m_Contains(dataColumn.ColumnName))
								this.CALLAZA_p_Items[dataColumn.ColumnName].CALLAZA_p_ValueConverted = dataRow[dataColumn.ColumnName].ToString();
						}
					}
					#endregion
				}
				#endregion

				#region Nacitanie hodnot pre porovnavanie zmeny hodnot
				// The snapshot table is built before the column values from the parent's second
				// result are applied below.
				this.callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
				this.callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
				this.callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));
				this.CALLAZA_m_NacitanieHodnot();
				#endregion

				#region Nacitanie tabulky css.tab pre edituj_vypocet_formular
				// The formula table is loaded here unless an earlier call already cached it.
				if (!this.callaza_i_bValuesPtab)
					this.CALLAZA_m_GetValuesPtab(this.callaza_i_sTemplateDPHNazovProc);
				#endregion

				#region Prenesenie hodnot kolonok z parent FDDPH, nastavenych v metode FDDDPH.CALLAZA_m_PrepocetDPH
				// Every row of the parent's second result maps its "Kolonka" value, uppercased and
				// prefixed, to an item. For example, "05a" becomes CALLAZA_EK05A and receives
				// "Hodnota". Rows without a matching item are skipped.
				if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null && this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
				{
					dataRow = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];

					foreach (DataRow dataR in dataRow.Table.Rows)
					{
						if (this.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_c_ItemUIDKolonkaPrefix + dataR["Kolonka"].ToString().ToUpper()))
							this.CALLAZA_p_Items[callaza_c_ItemUIDKolonkaPrefix + dataR["Kolonka"].ToString().ToUpper()].CALLAZA_p_ValueConverted = dataR["Hodnota"].ToString();
					}
				}
				#endregion

				#region Nastavenie import/exportneho adresa
				this.callaza_i_sInputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				// Sets the initial state of the file controls from the current output option.
				this.CALLAZA_m_HandleODPR();

				#endregion
			}
			catch (Exception e)
			{
				// Any load error is re-thrown with the form name and method prefixed to the
				// message.
				throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + e.Message);
			}
		}

		/// <summary>
		/// Metoda nacitava hodnoty pre jednotlive kolonky DPH
		/// </summary>
		/// <param name="callaza_a_sTemplateDPH">Kod sablony DPH</param>
		private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
		{
			try
			{
				ArrayList arrParams = new ArrayList();
				arrParams.Add(callaza_a_sTemplateDPH);

				// Calls sp_{namespace}{code}_DPH_Ptab with the template code. Its rows are read
				// later by ItemIN, ItemOUT, Vzorec, IDRiadku and Subst1 to Subst10.
				CALLAZA_ResultSP res = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure(callaza_c_SP_PrefixCALLAZA + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + callaza_c_PodtrzitkoPrefixCALLAZA + "DPH_Ptab", arrParams, false);

				if (!res.CALLAZA_p_IsError)
				{
					this.callaza_i_dtValuesPtab = res.CALLAZA_p_ResultTable;
					this.callaza_i_bValuesPtab = true;
				}
				else
				{
						// On error the message is shown and the cache flag stays false.
						this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(res.CALLAZA_p_ErrorDescription, 1, "", "", "");
				}
			}
			catch (Exception e)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + e.Message);
			}
		}

		/// <summary>
		/// Metoda nacitava hodnoty do kolonok DPH na pozadi
		/// </summary>
		private void CALLAZA_m_GetValuesDphKV0()
		{
			try
			{
				// Runs the full generation on an STA thread and returns at once. Unlike the XML
				// and file dialog threads, this path does not set callaza_i_bThread.
				Thread thr = new Thread(new ThreadStart(this.CALLAZA_m_GetValuesDphKV));
				thr.SetApartmentState(ApartmentState.STA);
				thr.Start();
			}
			catch (Exception e)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV0 :: " + e.Message);
			}
		}

		/// <summary>
		/// Metoda nacitava hodnoty pre jednotlive kolonky DPH
		/// </summary>
		private void CALLAZA_m_GetValuesDphKV()
		{
			// Local copy, because the finally block resets the field before later calls could read
			// it.
			bool bGenerovatVPozadi = callaza_i_bGenerovatVPozadi;
			DataTable dtValues = null;
			this.callaza_i_bDodatocnyKV = false;
			
			try
			{
				string sTemplateDPH = this.CALLAZA_p_Items[callaza_c_ItemUIDTemplateDPH].CALLAZA_p_Value;
				// Action "1" is a normal generation. Import mode with a chosen file switches it to
				// "10" and marks the run as an additional KV.
				string sAkcia = "1";

				if (this.CALLAZA_p_Items[callaza_c_ItemUIDOutputTypePrint].CALLAZA_p_Value == callaza_c_callaza_TypeImport && this.callaza_i_sFile != "")
				{
					this.callaza_i_bDodatocnyKV = true;
					sAkcia = "10";
				}

				this.callaza_i_bReturn = true;
				// In background mode the open, generate, print and XML buttons are disabled until
				// the run ends.
				if (bGenerovatVPozadi)
				{
					this.CALLAZA_p_Items[callaza_c_ItemUIDOpenForm].CALLAZA_p_SboItem.Enabled = false;
					this.CALLAZA_p_Items[callaza_c_ItemUIDGenerovatKV].CALLAZA_p_SboItem.Enabled = false;
					this.CALLAZA_p_Items[callaza_c_ItemUIDPrintDPH].CALLAZA_p_SboItem.Enabled = false;
					this.CALLAZA_p_Items[callaza_c_ItemUIDCreateXML].CALLAZA_p_SboItem.Enabled = false;
				}
				#region Kontrola zablokovania sablony, ak je povolene skupinove DPH
				if (this.callaza_i_bSkupinovaDPH)
				{
					// Group VAT pre-check: template 2 is filled for the group database. The form
					// number token receives "formnumber:username", the same form used for the
					// procedure parameter below.
					string sSelect1 = this.callaza_i_sSelectExecSPDPHKV.Replace("callaza_DatabazaSKUP", this.callaza_i_sDatabazaSKUP);
					sSelect1 = sSelect1.Replace(callaza_c_callaza_Sablona, sTemplateDPH);
					sSelect1 = sSelect1.Replace(callaza_c_callaza_Znacka, this.callaza_i_sCasovaZnacka);
					sSelect1 = sSelect1.Replace(callaza_c_callaza_FormNumber, this.callaza_i_iFormNumber.ToString() + ":" + this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
					sSelect1 = sSelect1.Replace("callaza_Akcia", sAkcia);
					sSelect1 = sSelect1.Replace("callaza_Sekcia", "");
					sSelect1 = sSelect1.Replace("callaza_ZaokSucty", (this.callaza_i_bZaokruhlovanie == true ? callaza_c_ValAno : callaza_c_ValNie));
					sSelect1 = sSelect1.Replace("callaza_PrepocetFC", this.callaza_i_sPrepocetCM);
					sSelect1 = sSelect1.Replace("callaza_DatumOd", this.callaza_i_iDatumOd.ToString());

					DataTable dtControl = null;
					this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect1, ref dtControl, false, this.CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

					// A first cell of "0" means the check passed. The run is then blocked only
					// when a row has VYPOCET_BLOKOVANY=1, and that row's user code and the group
					// database name go into the message. Any other first cell is treated as
					// failure, and the second column is shown as its text.
					if (dtControl.Rows.Count > 0 )
					{
						if (dtControl.Rows[0][0].ToString() == "0")
						{
							if (dtControl.Columns.Contains("VYPOCET_BLOKOVANY"))
							{
								if (dtControl.Rows.Count > 0 && dtControl.Select("VYPOCET_BLOKOVANY=1").Length > 0)
								{
									this.callaza_i_bReturn = false;

									this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01");
									this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", dtControl.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + " (" + this.callaza_i_sDatabazaSKUP + ")");

									this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
								}
							}
						}
						else
						{
							this.callaza_i_bReturn = false;
							this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtControl.Rows[0][1].ToString(), 1, "", "", "");
						}
					}
				}
				#endregion

				if (this.callaza_i_bReturn)
				{
					// Parameter order for the KV procedure: template, timestamp, form number and
					// user, action, empty section, rounding Y/N, foreign currency flag, company DB
					// (only with group VAT, else empty), numeric start date.
					ArrayList arrParams = new ArrayList();
					arrParams.Add(sTemplateDPH);

					ArrayList arrParams2 = new ArrayList();
					arrParams2 = (ArrayList) arrParams.Clone();
					arrParams2.Add(this.callaza_i_sCasovaZnacka);
					arrParams2.Add(this.callaza_i_iFormNumber.ToString() + ":" + this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
					arrParams2.Add(sAkcia);
					arrParams2.Add("");
					arrParams2.Add(this.callaza_i_bZaokruhlovanie == true ? callaza_c_ValAno : callaza_c_ValNie);
					arrParams2.Add(this.callaza_i_sPrepocetCM);
					arrParams2.Add(this.callaza_i_bSkupinovaDPH == true ? this.CALLAZA_p_SboCompany.CompanyDB : "");
					arrParams2.Add(this.callaza_i_iDatumOd.ToString());

					// From here sTemplateDPH holds the procedure suffix, not the template code:
					// DPH_KV for local currency, DPHCM_KV otherwise.
					if (this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == this.callaza_i_sMenaSablony)
						sTemplateDPH = callaza_c_SP_DPH_KV;
					else
						sTemplateDPH = callaza_c_SP_DPHCM_KV;

					#region V zavislosti od typu datasource, vysledok KV ulozim do Rows a alebo do objektu DataTable
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);

					// The SQLClient module parameter "Active" set to "1" selects the SQL client
					// call, which reports errors as text. Any other value uses the business-layer
					// procedure call, which returns an error flag.
					this.callaza_i_bSQLClient = (this.CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1" ? true : false);
					if (!callaza_i_bSQLClient)
					{
						CALLAZA_ResultSP res = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure(callaza_c_SP_PrefixCALLAZA + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + callaza_c_PodtrzitkoPrefixCALLAZA + sTemplateDPH, arrParams2, false);
						if (!res.CALLAZA_p_IsError)
						{
							// In both paths a result row with VYPOCET_BLOKOVANY=1 stops the run.
							// The message names the blocking user code and, with group VAT, the
							// company database.
							if (res.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY"))
							{
								if (res.CALLAZA_p_ResultTable.Rows.Count > 0 && res.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
								{
									this.callaza_i_bReturn = false;

									this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01");
									this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", res.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + (this.callaza_i_bSkupinovaDPH == true ? " (" + this.CALLAZA_p_SboCompany.CompanyDB + ")" : ""));
									this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
								}
							}
						}
						else
						{
							this.callaza_i_bReturn = false;
							this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(res.CALLAZA_p_ErrorDescription, 1, "", "", "");
						}
					}
					else
					{
						dtValues = this.CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP(callaza_c_SP_PrefixCALLAZA + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + callaza_c_PodtrzitkoPrefixCALLAZA + sTemplateDPH, arrParams2, out this.callaza_i_sErrMsg, false);

						if (this.callaza_i_sErrMsg != "")
						{
							this.callaza_i_bReturn = false;
							this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
						}
						else if (dtValues.Columns.Contains("VYPOCET_BLOKOVANY"))
						{
							if (dtValues.Rows.Count > 0 && dtValues.Select("VYPOCET_BLOKOVANY=1").Length > 0)
							{
								this.callaza_i_bReturn = false;

								this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01");
								this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", dtValues.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + (this.callaza_i_bSkupinovaDPH == true ? " (" + this.CALLAZA_p_SboCompany.CompanyDB + ")" : ""));
								this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
							}
						}
					}
					#endregion

					#region Import dodatocneho KV souboru do databazovej tabulky
					// The file is imported only after the procedure succeeded.
					if (this.callaza_i_bDodatocnyKV && this.callaza_i_bReturn)
					{
						// Before the XML text goes into the insert template, three schema
						// namespace declarations and the XML declaration are removed, and single
						// quotes are doubled so the text can sit inside a quoted SQL literal.
						string sFileContent = new System.IO.StreamReader(this.callaza_i_sFile).ReadToEnd();
						sFileContent = sFileContent.Replace(@" xmlns=""https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2021.xsd""", "");
						sFileContent = sFileContent.Replace(@" xmlns=""https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2023.xsd""", "");
						sFileContent = sFileContent.Replace(@" xmlns=""https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2025.xsd""", "");
						sFileContent = sFileContent.Replace(@"<?xml version=""1.0"" encoding=""utf-8""?>", "");
						sFileContent = sFileContent.Replace(@"""", @"""");
						sFileContent = sFileContent.Replace("'", "''");
						string sInsertIntoXMLTable = this.callaza_i_sInsertIntoXMLTable.Replace("callaza_FileXMLContent", sFileContent);

						this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sInsertIntoXMLTable);
					}
					#endregion

					// After a background run the buttons are enabled again, with XML export only
					// when rounding is on, and a completion message is shown.
					if (bGenerovatVPozadi)
					{
						this.CALLAZA_p_Items[callaza_c_ItemUIDOpenForm].CALLAZA_p_SboItem.Enabled = true;
						this.CALLAZA_p_Items[callaza_c_ItemUIDGenerovatKV].CALLAZA_p_SboItem.Enabled = true;
						this.CALLAZA_p_Items[callaza_c_ItemUIDPrintDPH].CALLAZA_p_SboItem.Enabled = true;
						this.CALLAZA_p_Items[callaza_c_ItemUIDCreateXML].CALLAZA_p_SboItem.Enabled = this.callaza_i_bZaokruhlovanie;
						this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_03"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
					}
				}

			}
			catch (Exception e)
			{
				this.callaza_i_bReturn = false;
				// When a background run fails with an "Invalid Form" error, the form reference is
				// cleared instead of showing a message. Foreground errors and other errors are
				// always shown.
				if (e.Message.IndexOf("Invalid Form") < 0 || !bGenerovatVPozadi)
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV: " + e.Message, 1, "", "", "");
				else
					this.CALLAZA_p_Bussiness.CALLAZA_m_FormNull(this.CALLAZA_p_SboForm);
			}
			finally
			{
				// Always resets the background flag and clears the status bar, whether the run
				// succeeded or not.
				this.callaza_i_bGenerovatVPozadi = false;
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Success);
			}
		}

		/// <summary>
		/// Metoda otvara formular KV
		/// </summary>
		private void CALLAZA_m_OpenForm()
		{
			try
			{
				// Opens the KV form with this form as parent and the same false flag used after
				// foreground generation.
				this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_c_FormID_FDKVDPH, this, false);
			}
			catch (Exception e)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + e.Message);
			}
		}

		/// <summary>
		/// Metoda chystajuca data pre tlac DPH
		/// </summary>
		private void CALLAZA_m_PrintDPH()
		{
			try
			{
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_c_FormID_LOAD, "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
				
				// Generates an FDF report in save1 mode from the template in the template item,
				// reading values from this form, into the reports directory.
				CALLAZA_Vykazy objVypisVykazu = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
				objVypisVykazu.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;
				objVypisVykazu.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.CALLAZA_p_Items[callaza_c_ItemUIDTemplateDPH].CALLAZA_p_Value, this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir);
			}
			catch (Exception e)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadPrintDPH :: " + e.Message);
			}
			finally
			{
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Success);
			}
		}

		/// <summary>
		/// Metoda chystajuca data pre tlac zdaneni DPH
		/// </summary>
		private void CALLAZA_m_PrintZoznamDokladov()
		{
			try
			{
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_c_FormID_LOAD, "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
				
				CALLAZA_TlacDPHZoznamDokladov objTlacDPHZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(this.CALLAZA_p_Bussiness);
				objTlacDPHZoznamDokladov.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items[callaza_c_ItemUIDTemplateDPH].CALLAZA_p_Value;
				objTlacDPHZoznamDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
				objTlacDPHZoznamDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
				// The country "SK" and the currency "EUR" passed below are fixed literals, not the
				// template's own values.
				objTlacDPHZoznamDokladov.CALLAZA_p_StatSablony = "SK";

				objTlacDPHZoznamDokladov.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
				objTlacDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;

				// List type "2" sets the actions to " " and "E", and "3" sets them to " " and "R".
				// Any other value leaves the printer object's own defaults.
				if (this.CALLAZA_p_Items[callaza_c_ItemUIDListTypeInclude].CALLAZA_p_Value == "2")
				{
					objTlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = " ";
					objTlacDPHZoznamDokladov.CALLAZA_p_Akcia3 = "E";
				}
				else if (this.CALLAZA_p_Items[callaza_c_ItemUIDListTypeInclude].CALLAZA_p_Value == "3")
				{
					objTlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = " ";
					objTlacDPHZoznamDokladov.CALLAZA_p_Akcia3 = "R";
				}

				// The last argument is the database selected in the company combo, which stays
				// empty when the combo was hidden and never filled.
				objTlacDPHZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladov(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, this.callaza_i_sTemplateDPHNazovProc, this.callaza_i_sPrepocetCM, this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac, this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, "EUR", this.CALLAZA_p_Items[callaza_c_ItemUIDCompanyDB].CALLAZA_p_Value);
			}
			catch (Exception e)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + e.Message);
			}
			finally
			{
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Success);
			}
		}

		/// <summary>
		/// Metoda chystajuca data pre tlac zoznamu prepoctov dokladov pre zmenu kurzu
		/// </summary>
		private void CALLAZA_m_PrintZoznamPrepocDokladov()
		{
			try
			{
				// List type "3" is refused for this list. The message is built from the caption of
				// the list type label and of this button.
				if (this.CALLAZA_p_Items[callaza_c_ItemUIDListTypeInclude].CALLAZA_p_Value == "3")
				{
					this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_PrintZoznamDokladov_01");
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", this.CALLAZA_p_Items[callaza_c_ItemUIDListTypeIncludeLabel].CALLAZA_p_SboStaticText.Caption).Replace("%par2%", this.CALLAZA_p_Items[callaza_c_ItemUIDPrintZPD].CALLAZA_p_SboButton.Caption), 1, "", "", "");
				}
				else
				{
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_c_FormID_LOAD, "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
				
					CALLAZA_TlacDPHZoznamPrepocDokladov objTlacDPHZoznamPrepocDokladov = new CALLAZA_TlacDPHZoznamPrepocDokladov(this.CALLAZA_p_Bussiness);
					objTlacDPHZoznamPrepocDokladov.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items[callaza_c_ItemUIDTemplateDPH].CALLAZA_p_Value;
					objTlacDPHZoznamPrepocDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
					objTlacDPHZoznamPrepocDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
					objTlacDPHZoznamPrepocDokladov.CALLAZA_p_StatSablony = "SK";

					objTlacDPHZoznamPrepocDokladov.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
					objTlacDPHZoznamPrepocDokladov.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;

					// Only list type "2" changes the actions here; other values keep the defaults.
					if (this.CALLAZA_p_Items[callaza_c_ItemUIDListTypeInclude].CALLAZA_p_Value == "2")
					{
						objTlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia2 = " ";
						objTlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia3 = "E";
					}

					objTlacDPHZoznamPrepocDokladov.CALLAZA_m_TlacDPHZoznamPrepocDokladov(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, this.callaza_i_sTemplateDPHNazovProc, this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac, this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, "EUR", this.CALLAZA_p_Items[callaza_c_ItemUIDCompanyDB].CALLAZA_p_Value);
				}
			}
			catch (Exception e)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + e.Message);
			}
			finally
			{
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Success);
			}
		}

		/// <summary>
		/// Metoda chystajuca data pre tlac Potvrdenia
		/// </summary>
		private void CALLAZA_m_PrintPotvrdenie()
		{
			try
			{
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_c_FormID_LOAD, "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
				
				CALLAZA_Vykazy objVypisVykazu = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
				objVypisVykazu.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;
				// The confirmation uses the template code with "_Potvrdenie" appended as its FDF
				// template name.
				objVypisVykazu.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.callaza_i_sTemplateDPHNazovProc + "_Potvrdenie", this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir);
			}
			catch (Exception e)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintPotvrdenie :: " + e.Message);
			}
			finally
			{
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Success);
			}
		}

		/// <summary>
		/// Metoda nastavuje hodnoty pred tlacou Potvrdenia
		/// </summary>
		private void CALLAZA_m_NastaveniePrePotvrdenie()
		{
			try
			{
				this.CALLAZA_p_Items[callaza_c_ItemUIDPotvrdStreet].CALLAZA_p_Value = string.Empty;
				// The confirmation street is street plus a space plus the street number.
				this.CALLAZA_p_Items[callaza_c_ItemUIDPotvrdStreet].CALLAZA_p_Value = (this.CALLAZA_p_Items[callaza_c_ItemUIDStreet].CALLAZA_p_Value + " " + this.CALLAZA_p_Items[callaza_c_ItemUIDStreetCo].CALLAZA_p_Value);
					
				this.CALLAZA_p_Items[callaza_c_ItemUIDPotvrdIC].CALLAZA_p_Value = string.Empty;
				// The IC is preferred; when it is empty, the TIN is used instead.
				if (!(this.CALLAZA_p_Items[callaza_c_ItemUIDCompanyIC].CALLAZA_p_Value).Equals(string.Empty))
				{
					this.CALLAZA_p_Items[callaza_c_ItemUIDPotvrdIC].CALLAZA_p_Value = this.CALLAZA_p_Items[callaza_c_ItemUIDCompanyIC].CALLAZA_p_Value;
				}
				else
				{
					this.CALLAZA_p_Items[callaza_c_ItemUIDPotvrdIC].CALLAZA_p_Value = this.CALLAZA_p_Items[callaza_c_ItemUIDCompanyTIN].CALLAZA_p_Value;
				}
			}
			catch (Exception e)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NastaveniePrePotvrdenie :: " + e.Message);
			}
		}

		/// <summary>
		/// Metoda nacita hodnoty pred zmenou
		/// </summary>
		private void CALLAZA_m_NacitanieHodnot()
		{
			DataRow dataRow;

			try
			{
				// The snapshot is rebuilt from scratch each time, so it always matches the item
				// values at the moment of the call.
				this.callaza_i_dtValuesItemsOld.Clear();

				// US culture is set before the converted values are read, so the stored strings
				// use one fixed format.
				this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				foreach (CALLAZA_Item callazaItem in this.CALLAZA_p_Items)
				{
					if (callazaItem.CALLAZA_p_SboItem.UniqueID.IndexOf(callaza_c_ItemUIDKolonkaPrefix) > -1)
					{
						dataRow = this.callaza_i_dtValuesItemsOld.NewRow();
						dataRow["ItemUID"] = callazaItem.CALLAZA_p_SboItem.UniqueID;
						// Sign items are stored as -1 for "-" and 1 for anything else. For
						// example, a sign item showing "-" is stored as "-1" in the string column,
						// which the validate handler compares against.
						if (callazaItem.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
							dataRow["Value"] = callazaItem.CALLAZA_p_ValueConverted == "-" ? -1 : 1;
						else
							dataRow["Value"] = callazaItem.CALLAZA_p_ValueConverted;
						this.callaza_i_dtValuesItemsOld.Rows.Add(dataRow);
					}
				}
			}
			catch (Exception e)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + e.Message);
			}
		}

		/// <summary>
		/// Metoda prepocita hodnoty
		/// </summary>
		/// <param name="callaza_a_sItemUID">ID itemu</param>
		private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
		{
			// Propagates a change through the formula table in waves. Each wave holds items whose
			// value changed, and the rows with a matching ItemIN compute new ItemOUT values in
			// SQL.
			ArrayList arrItems = new ArrayList();
			ArrayList arrItemsOUT = new ArrayList();
			string sItemOUT = "";
			string sVzorec = string.Empty;
			string sItemINold = string.Empty;
			string sItemOUTold = string.Empty;
			string sItemINZold = string.Empty;
			string sItemOUTnew = string.Empty;
			double sItemINnew;
			bool bEnd = false;
			bool bZmrazeny = false;

			try
			{
				// Loads the formula table on demand. If it is still empty afterwards, nothing is
				// recalculated, but the snapshot is still refreshed.
				if (!this.callaza_i_bValuesPtab)
					this.CALLAZA_m_GetValuesPtab(this.callaza_i_sTemplateDPHNazovProc);

				if (this.callaza_i_dtValuesPtab != null && this.callaza_i_dtValuesPtab.Rows.Count > 0)
				{
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_c_FormID_LOAD, "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
					// The form is frozen during the updates and unfrozen on both the normal and
					// the error path.
					this.CALLAZA_p_SboForm.Freeze(true);
					bZmrazeny = true;

					arrItems.Add(callaza_a_sItemUID);

					// The loop ends when a wave produces no changed outputs. It also ends after
					// the wave that processed the empty ItemIN key.
					while (arrItems.Count > 0 && !bEnd)
					{
						arrItemsOUT.Clear();

						foreach (object objItem in arrItems)
						{
							// The empty key stands for rows that apply without an input item.
							// Handling it sets bEnd, so that wave is the last.
							if (objItem.ToString().Equals(string.Empty))
							{
								bEnd = true;
							}

							// Rows for the current input are processed in IDRiadku order; rows
							// with an empty Vzorec are skipped.
							foreach (DataRow dataR in this.callaza_i_dtValuesPtab.Select("ItemIN='" + objItem.ToString() + "'", "IDRiadku"))
							{
								sItemOUT = dataR["ItemOUT"].ToString();
								if (!dataR["Vzorec"].ToString().Equals(string.Empty))
								{
									sItemINold = string.Empty;
									sItemOUTold = string.Empty;
									sItemINZold = string.Empty;
									sItemOUTnew = string.Empty;

									if (!objItem.ToString().Equals(string.Empty))
									{
										#region Tiez mu musim nastavit predchadzajuce hodnoty z kolonky, od ktoreho sa odvijaju dalsie
										// The earlier input value comes from the snapshot, which
										// still holds the values from before this change.
										sItemINold = this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + objItem.ToString() + "'")[0]["Value"].ToString();
										#endregion
									}
									sItemOUTold = this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + sItemOUT + "'")[0]["Value"].ToString();

									#region Vzorec
									sVzorec = dataR["Vzorec"].ToString();

									if (!objItem.ToString().Equals(string.Empty))
									{
										if (sVzorec.IndexOf("ItemINZold") > -1)
										{
											// The sign item of the input is the input itself when
											// it already ends with "Z", otherwise the input UID
											// plus "Z".
											sItemINZold = this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + objItem.ToString() + (objItem.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
											sVzorec = sVzorec.Replace("ItemINZold", sItemINZold);
										}

										// Longer tokens are replaced before shorter ones that are
										// contained in them. For example, replacing "ItemIN" first
										// would break "ItemINold" and "ItemINZ".
										sVzorec = sVzorec.Replace("ItemINold", sItemINold);


										if (sVzorec.IndexOf("ItemINZ") > -1)
										{
											sVzorec = sVzorec.Replace("ItemINZ", this.CALLAZA_p_Items[objItem.ToString() + (objItem.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted);
										}
										sVzorec = sVzorec.Replace("ItemIN", this.CALLAZA_p_Items[objItem.ToString()].CALLAZA_p_ValueConverted);
									}

									// ItemOUTold is likewise replaced before ItemOUT.
									sVzorec = sVzorec.Replace("ItemOUTold", sItemOUTold);

									sVzorec = sVzorec.Replace("ItemOUT", this.CALLAZA_p_Items[sItemOUT].CALLAZA_p_ValueConverted);

									// Up to ten substitution columns name other items. A name
									// followed by "Z" becomes that sign item's value plus "1", so
									// "-" gives "-1". The bare name then becomes the item's
									// current value.
									for (int i = 1; i <= 10; i++)
									{
										if (!dataR["Subst" + i.ToString()].ToString().Equals(string.Empty))
										{
											if (sVzorec.IndexOf(dataR["Subst" + i.ToString()].ToString() + "Z") > -1)
											{
												sVzorec = sVzorec.Replace(dataR["Subst" + i.ToString()].ToString() + "Z", this.CALLAZA_p_Items[dataR["Subst" + i.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted + "1");
											}
											sVzorec = sVzorec.Replace(dataR["Subst" + i.ToString()].ToString(), this.CALLAZA_p_Items[dataR["Subst" + i.ToString()].ToString()].CALLAZA_p_ValueConverted);
										}
									}
									#endregion
									// The finished text is run as a query. Its first row may carry
									// OutValue, Message and Znamienko.
									DataTable dT = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sVzorec);

									// Captures the output's value before it is overwritten,
									// normalised through double. For example, "100.00" becomes
									// "100".
									sItemOUTnew = double.Parse(this.CALLAZA_p_Items[sItemOUT].CALLAZA_p_ValueConverted).ToString();
									// With no result row, the output is treated as unchanged.
									sItemINnew = dT.Rows.Count > 0 ? double.Parse(dT.Rows[0]["OutValue"].ToString()) : double.Parse(sItemOUTnew);

									string sZnamienko = string.Empty;
									if (dT.Rows.Count > 0)
									{
										if (!dT.Rows[0]["Message"].ToString().Equals(string.Empty))
										{
											this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dT.Rows[0]["Message"].ToString(), 1, "", "", "");
										}

										// A non-empty Message is shown. OutValue is written to the
										// output item, and a non-empty Znamienko overwrites its
										// sign item, keeping the earlier sign for comparison.
										this.CALLAZA_p_Items[sItemOUT].CALLAZA_p_ValueConverted = dT.Rows[0]["OutValue"].ToString();
										if (!dT.Rows[0]["Znamienko"].ToString().Equals(string.Empty))
										{
											sZnamienko = this.CALLAZA_p_Items[sItemOUT + "Z"].CALLAZA_p_ValueConverted;
											this.CALLAZA_p_Items[sItemOUT + "Z"].CALLAZA_p_ValueConverted = dT.Rows[0]["Znamienko"].ToString();
										}
									}

									// A numeric change queues the output for the next wave. For
									// example, an earlier value of 100 and an OutValue of 120
									// differ, so the output is queued. If only the sign changed,
									// the sign item is queued instead.
									if (sItemOUTnew != sItemINnew.ToString())
									{
										arrItemsOUT.Add(sItemOUT);
									}
									else if (dT.Rows.Count > 0 && !dT.Rows[0]["Znamienko"].ToString().Equals(string.Empty) && sZnamienko != this.CALLAZA_p_Items[sItemOUT + "Z"].CALLAZA_p_ValueConverted)
									{
										arrItemsOUT.Add(sItemOUT + "Z");
									}
								}
							}
						}
						#region Priradenie vystupnych poloziek ako vstupny
						arrItems.Clear();
						arrItems = (ArrayList) arrItemsOUT.Clone();

						// Once nothing changed, one extra wave runs rows with an empty ItemIN, if
						// any exist and that wave has not run yet.
						if (arrItems.Count == 0 && !bEnd &&  this.callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
						{
							arrItems.Add("");
						}
						#endregion
					}
					this.CALLAZA_p_SboForm.Freeze(false);
					bZmrazeny = false;
					this.CALLAZA_p_SboForm.Update();
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Success);
				}

				// Refreshes the snapshot so the next edit compares against the recalculated
				// values.
				this.CALLAZA_m_NacitanieHodnot();
			}
			catch (Exception e)
			{
				if (bZmrazeny) this.CALLAZA_p_SboForm.Freeze(false);
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + e.Message);
			}
		}

		/// <summary>
		/// Metoda nastavi hodnoty pre polia v potvrdeni pre Level3
		/// </summary>
		private void CALLAZA_m_NaplnItemsLevel3()
		{
			string sFormatWhole;
			string sFormatFraction;
			string sMinus;

			try
			{
				string sRiadok;
				string[] arr = new string[] {"", "A", "B", "C", "D", "E"};
				// Walks row keys j = 1..37 formatted by CALLAZA_m_DoplnNaPocetZnakov(j, 2), each
				// with suffixes "", A to E.
				for (int j = 1; j <= 37; j++)
				{
					for (int i = 0; i < arr.Length; i++)
					{
						sRiadok = this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(j,2) + arr[i];

						// The first missing suffix ends the inner loop. A row without the base
						// column is skipped entirely, and a gap hides all later suffixes of that
						// row.
						if (!this.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_c_ItemUIDKolonkaPrefix + sRiadok))
							break;
						
						// Splits the column value into a whole part and a fraction part.
						this.CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(this.CALLAZA_p_Items[callaza_c_ItemUIDKolonkaPrefix + sRiadok].CALLAZA_p_ValueConverted, out sFormatWhole, out sFormatFraction);

						#region Riadky s odcitavanim (znamienko)

						sMinus = "";
						// When the row has a sign item, it gets "-" for a negative value, "+" for
						// a nonzero value and "" for zero. The sign is then removed from the whole
						// part.
						if (this.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_c_ItemUIDKolonkaPrefix + sRiadok + "Z"))
						{
							if (sFormatWhole.IndexOf("-") > -1)
								sMinus = "-";
							else if (!(sFormatWhole == "0" && sFormatFraction == "0"))
								sMinus = "+";

							this.CALLAZA_p_Items[callaza_c_ItemUIDKolonkaPrefix + sRiadok + "Z"].CALLAZA_p_ValueConverted = sMinus;

							if (sMinus != "")
								sFormatWhole = sFormatWhole.Replace(sMinus, "");
						}

						// An empty whole part, or one that is only "-", is completed with "0".
						sFormatWhole = (sFormatWhole == "" || sFormatWhole == "-") ? sFormatWhole + "0" : sFormatWhole;
						
						#endregion

						// Nonzero values go into two fields, CALLAZA_E{row}1 for the whole part
						// and CALLAZA_E{row}2 for the fraction cut to TotalsAccuracy digits. For
						// example, whole "-1234", fraction "567" and accuracy 2 give sign "-",
						// "1234" and "56". Zero values clear both fields.
						if (!(sFormatWhole == "0" && sFormatFraction == "0"))
						{
							this.CALLAZA_p_Items["CALLAZA_E" + sRiadok + "1"].CALLAZA_p_ValueConverted = sFormatWhole;
							this.CALLAZA_p_Items["CALLAZA_E" + sRiadok + "2"].CALLAZA_p_ValueConverted = sFormatFraction.Substring(0, sFormatFraction.Length < this.callaza_i_iTotalsAccuracy ? sFormatFraction.Length : this.callaza_i_iTotalsAccuracy);
						}
						else
						{
							this.CALLAZA_p_Items["CALLAZA_E" + sRiadok + "1"].CALLAZA_p_ValueConverted = "";
							this.CALLAZA_p_Items["CALLAZA_E" + sRiadok + "2"].CALLAZA_p_ValueConverted = "";
						}
					}
				}
			}
			catch (Exception e)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3 :: " + e.Message);
			}
		}

		/// <summary>
		/// Metoda nastavi hodnoty pre polia v potvrdeni pre Level3
		/// </summary>
		private void CALLAZA_m_NaplnItemsLevel3Potvrdenie()
		{
			string sFormatWhole;
			string sFormatFraction;

			try
			{
				string sRiadok;
				// Only rows 32 to 35 are used, with no padding, and the sign stays inside the
				// number.
				for (int j = 32; j <= 35; j++)
				{
					sRiadok = j.ToString();
					this.CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(this.CALLAZA_p_Items[callaza_c_ItemUIDKolonkaPrefix + sRiadok].CALLAZA_p_ValueConverted, out sFormatWhole, out sFormatFraction);

					sFormatWhole = (sFormatWhole == "" || sFormatWhole == "-") ? sFormatWhole + "0" : sFormatWhole;
						
					// Nonzero values go into one field as whole + "," + the cut fraction. For
					// example, "1500" and "5" give "1500,5". Zero values leave the field empty.
					if (!(sFormatWhole == "0" && sFormatFraction == "0"))
					{
						this.CALLAZA_p_Items["CALLAZA_E" + sRiadok + "1"].CALLAZA_p_ValueConverted = sFormatWhole + callaza_c_SpecialDecimalSeparator + sFormatFraction.Substring(0, sFormatFraction.Length < this.callaza_i_iTotalsAccuracy ? sFormatFraction.Length : this.callaza_i_iTotalsAccuracy);
					}
					else
					{
						this.CALLAZA_p_Items["CALLAZA_E" + sRiadok + "1"].CALLAZA_p_ValueConverted = "";
					}
				}
			}
			catch (Exception e)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3Potvrdenie :: " + e.Message);
			}
		}

		/// <summary>
		/// Metoda vytvori paralelny proces a pustam ho
		/// </summary>
		private void CALLAZA_m_SaveToXML()
		{
			try
			{
				// Runs the export on an STA thread, so the button handler returns at once.
				Thread thr = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveToXML));
				thr.SetApartmentState(ApartmentState.STA);
				thr.Start();
			}
			catch (Exception e)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + e.Message);
			}
		}

		/// <summary>
		/// Metoda chystajuca data pre paralelny proces
		/// </summary>
		private void CALLAZA_m_ThreadSaveToXML()
		{
			try
			{
				// Set first so the form cannot be closed while the export runs; the finally block
				// clears it.
				this.callaza_i_bThread = true;
				#region Nastavenie hodnot pre odosielane lehoty
				// Builds the delivery date as day.month.year from three items. It is cleared when
				// the day is empty (leading ".") or the year is empty (trailing ".").
				string sDatumDorucenia = this.CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value + "." +  this.CALLAZA_p_Items["CALLAZA_EMD"].CALLAZA_p_Value + "." + this.CALLAZA_p_Items["CALLAZA_ERD"].CALLAZA_p_Value;
				if (sDatumDorucenia.IndexOf(".") == 0 || sDatumDorucenia.LastIndexOf(".") == (sDatumDorucenia.Length-1))
				{
					sDatumDorucenia = sDatumDorucenia = "";
				}

				this.CALLAZA_p_Items[callaza_c_ItemUIDPickUpDate].CALLAZA_p_Value = sDatumDorucenia;

				// The creation date follows the same rule, built from the day, month and year
				// items.
				string sPD = this.CALLAZA_p_Items["CALLAZA_ED"].CALLAZA_p_Value + "." +  this.CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value + "." + this.CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value;
				if (sPD.IndexOf(".") == 0 || sPD.LastIndexOf(".") == (sPD.Length-1))
				{
					sPD = sPD = "";
				}

				this.CALLAZA_p_Items[callaza_c_ItemUIDCreateDate].CALLAZA_p_Value = sPD;
				#endregion

				#region Nastavenie rimskych cisiel
				string sProperty = this.CALLAZA_p_Items[callaza_c_ItemUIDPeriod].CALLAZA_p_Value;

				// Quarter values "1" to "3" become that many "I" characters, so "2" gives "II",
				// and "4" gives "IV". Other values leave the Roman numeral item unchanged.
				switch (sProperty)
				{
					case "1":
					case "2":
					case "3":
						this.CALLAZA_p_Items[callaza_c_ItemUIDPeriodRom].CALLAZA_p_Value = "".PadLeft(int.Parse(sProperty), 'I');
						break;
					case "4":
						this.CALLAZA_p_Items[callaza_c_ItemUIDPeriodRom].CALLAZA_p_Value = "IV";
						break;
                    default:
		                break;
				}
				#endregion

				CALLAZA_Vykazy objVypisVykazu = new CALLAZA_Vykazy(this.callaza_i_clsAddOn.CALLAZA_p_Bussiness);
				
				objVypisVykazu.CALLAZA_p_Encoding = this.callaza_i_sTypVystupu;
				// Exports XML in xml1 mode from this form's values. The template name gets "_"
				// plus the output type appended only when the output type is non-empty.
				objVypisVykazu.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, this.CALLAZA_p_Items[callaza_c_ItemUIDTemplateDPH].CALLAZA_p_Value + (this.callaza_i_sTypVystupu != "" ? "_" : "") + this.callaza_i_sTypVystupu, this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir, "", true, false);
			}
			catch (Exception e)
			{
				// Errors on this thread cannot reach the button handler, so they are only shown in
				// a message box.
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + e.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				this.callaza_i_bThread = false;
			}
		}

		/// <summary>
		/// Metoda kontroluje vyplnenost hodnot
		/// </summary>
		private bool CALLAZA_m_KontrolaHodnot()
		{
			bool bReturn = true;

			try
			{
				// The OPD item is the only mandatory check. An empty value shows the localized
				// text followed by the item's own mandatory message and returns false.
				if (this.CALLAZA_p_Items[callaza_c_ItemUIDOPD].CALLAZA_p_Value == "")
				{
					bReturn = false;
					this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
					this.callaza_i_sErrMsg += this.CALLAZA_p_Items[callaza_c_ItemUIDOPD].CALLAZA_p_MandatoryErrMsg;
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
				}
			}
			catch (Exception e)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + e.Message);
			}

			return bReturn;
		}

		private void CALLAZA_m_HandleODPR()
		{
			bool isBFOEditTextDisabled = false;
			// The flag passed to CALLAZA_m_SwitchItemEnable for the file edit text and its browse
			// button is true only when the Print option holds the import value "3".
			if (this.CALLAZA_p_Items[callaza_c_ItemUIDOutputTypePrint].CALLAZA_p_Value == callaza_c_callaza_TypeImport)
			{
				isBFOEditTextDisabled = true;
			}
			else
			{
				isBFOEditTextDisabled = false;
			}
			this.CALLAZA_m_SwitchItemEnable(callaza_c_ItemUIDFileKV, isBFOEditTextDisabled);
			this.CALLAZA_m_SwitchItemEnable(callaza_c_ItemUIDBFRKV, isBFOEditTextDisabled);
		}

		/// <summary>
		/// Metoda vytvori paralelny proces a pustam ho
		/// </summary>
		private void CALLAZA_m_SetFile()
		{
			try
			{
				// Opens the file dialog on an STA thread, so the button handler returns at once.
				Thread thr = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSetFile));
				thr.SetApartmentState(ApartmentState.STA);
				thr.Start();
			}
			catch (Exception e)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + e.Message);
			}
		}

		/// <summary>
		/// Metoda otvori FileDialog a umozni uzivatelovi vybrat subor
		/// </summary>
		private void CALLAZA_m_ThreadSetFile()
		{
			string sDirOUT = string.Empty;

			try
			{
				this.callaza_i_bThread = true;
				#region FileDialog - Subor na import KV

				// An empty output directory falls back to the reports directory stored at load. An
				// existing directory is used as the start folder. A missing directory only shows a
				// message naming it, and no dialog opens.
				sDirOUT = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
					
				if (sDirOUT.Equals(string.Empty))
				{
					// The filter text is a localized label followed by ".xml", and "xml" is passed
					// as the extension.
					this.callaza_i_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_c_FileDialogKeyGroup, "CALLAZA_m_ThreadSetFile_01") + callaza_c_callaza_xml,  callaza_c_callaza_xml2);
				}
				else if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sDirOUT))
				{
					this.callaza_i_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sDirOUT, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_c_FileDialogKeyGroup, "CALLAZA_m_ThreadSetFile_01") + callaza_c_callaza_xml,  callaza_c_callaza_xml2);
				}
				else
				{
					this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_c_FileDialogKeyGroup, "CALLAZA_m_ThreadSetFile_02");
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", sDirOUT), 1, "", "", "");
				}
					
				// Writes callaza_i_sFile into the file edit text. When no dialog opened, this
				// writes back the previously chosen path.
				this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, callaza_c_ItemUIDFileKV, this.callaza_i_sFile);
				#endregion

			}
			catch (Exception e)
			{
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + e.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				// Cleared in finally so the form can be closed again even after a dialog error.
				this.callaza_i_bThread = false;
			}
		}
	}
}
