/*
 * Edits the add-on's settings in a SAP Business One form: one main record in user table
 * CALLAZA_VNAS and up to three country records (CZ, SK, PL) in CALLAZA_VNIC. CALLAZA_m_LoadForm
 * reads each record, or creates an empty one when none exists, and hides the panes and folders of
 * countries whose modules are not permitted. The event handlers flag edited items as changed,
 * check template permissions, switch panes, fill some combos on their first click, and open a
 * folder dialog on a separate thread. Pressing button "1" runs CALLAZA_m_AktualizujNastavenie,
 * which writes the changed items to the main record and then, split by pane, to each country
 * record. Records created on load but never saved are deleted when the form closes.
 */
using System;
using System.Collections;
using System.Data;
using System.Resources;
using System.Threading;
using SAPbobsCOM;
using SAPbouiCOM;

using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;

namespace CALLAZA.LEGVYKAZY
{
	#region IMPLEMENTATION


	public class CALLAZA_FDLVNAS : Base.Form.CALLAZA_Form
	{
		#region DECLARATIONS


		#region CALLAZA_c_PROPERTIES

		/// <summary>
		/// Add-on object passed to the constructor; the CALLAZA_p_AddOn and CALLAZA_p_Bussiness
		/// properties read through it.
		/// </summary>
		private CALLAZA_AddOn		callaza_i_clsAddOn;
		#endregion


		#region CALLAZA_c_VARIABLES

		/// <summary>
		/// True while the CALLAZA_VNAS record was created by CALLAZA_m_LoadForm and has not yet
		/// been saved; the close handler then deletes that record, and a successful save clears the
		/// flag.
		/// </summary>
		private bool			callaza_i_bRecordOnlyEstablished = false;
		/// <summary>
		/// True while CALLAZA_m_ThreadSetFolder runs; CALLAZA_m_FORM_CLOSE_BeforeActionTRUE checks
		/// it.
		/// </summary>
		private bool			callaza_i_bThread = false;
		/// <summary>
		/// Table name passed to the record establish, update and delete calls for the main settings
		/// record.
		/// </summary>
		private string			callaza_i_sUserTableName = "CALLAZA_VNAS";
		private string			callaza_i_sErrMsg = string.Empty;
		/// <summary>
		/// Exposed read-only through callaza_p_bNoveHeslo; nothing in this class assigns it after
		/// initialization, so it reads true.
		/// </summary>
		private bool			callaza_i_bNoveHeslo = true;
		/// <summary>
		/// Path last returned by the folder dialog; CALLAZA_m_ThreadSetFolder writes it into item
		/// CALLAZA_EOUT.
		/// </summary>
		private string			callaza_i_sOutFolder = "";
		/// <summary>
		/// Template list loaded at the end of CALLAZA_m_LoadForm; the combo handlers filter it by
		/// the columns Kod, Tlacovka and Stat.
		/// </summary>
		private System.Data.DataTable	callaza_i_dtZoznamSablon;
		/// <summary>
		/// Template combo value captured before a selection, so a rejected selection can be put
		/// back; the FALSE combo handler clears it in its finally block.
		/// </summary>
		private string			callaza_i_sSablonaOld = "";

		/// <summary>
		/// One table holds all three country records, and they are told apart only by the primary
		/// keys below and by the U_CALLAZA_KRAJ value written on save.
		/// </summary>
		private string			callaza_i_sUserTableNameNIC = "CALLAZA_VNIC";
		/// <summary>
		/// For each country the flag marks a record that was created on load and not yet saved, and
		/// the key is that record's primary key, used by update and delete.
		/// </summary>
		private bool			callaza_i_bRecordOnlyEstablishedCZ = false;		
		private string			callaza_i_sUserTablePrimaryKeyCZ = "";
		private bool			callaza_i_bRecordOnlyEstablishedPL = false;		
		private string			callaza_i_sUserTablePrimaryKeyPL = "";
		private bool			callaza_i_bRecordOnlyEstablishedSK = false;		
		private string			callaza_i_sUserTablePrimaryKeySK = "";

		/// <summary>
		/// Maps a combo UID to whether its valid values are already loaded; every entry starts as
		/// false, and CALLAZA_m_CLICK_BeforeActionTRUE sets it to true after the first fill, so the
		/// list loads only once.
		/// </summary>
		private Hashtable		callaza_i_htItemComboLoad = new Hashtable();

		/// <summary>
		/// SQL texts read once in the constructor; each field matches a fixed index in the XML
		/// source.
		/// </summary>
		private string			callaza_i_sSelectNastavenia = "";
		private string			callaza_i_sSelectOverenieZaznamu = "";
		private string			callaza_i_sSelectNastaveniaDPHCZ = "";
		private string			callaza_i_sSelectNastaveniaDPHPL = "";
		private string			callaza_i_sSelectNastaveniaDPHSK = "";
		private string			callaza_i_sSelectZoznamSablon = "";
		private string			callaza_i_sSelectDocFieldNameC = "";
		private string			callaza_i_sSelectOJDTFieldNameC = "";
		private string			callaza_i_sSelectDocFieldNameDT = "";
		private string			callaza_i_sSelectOJDTFieldNameDT = "";
		private string			callaza_i_sSelectVCZEC = "";
		private string			callaza_i_sSelectFieldExist = "";
		#endregion
		#endregion



		/// <summary>
		/// Konštruktor formulára pre dodatok.
		/// </summary>
		/// <param name="callaza_a_clsAddOn">Objekt doplnku.</param>
		/// <param name="callaza_a_sFormName">Názov formulára.</param>
		/// <param name="callaza_a_ParentObject">Otvárajúci prvok.</param>
		public CALLAZA_FDLVNAS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
			: base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			// The field must be set first, because CALLAZA_p_Bussiness, used on the next lines,
			// reads the add-on through it.
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			// The index order is fixed: 0 main settings, 1 record check, 2 CZ, 3 PL, 4 templates,
			// 5 to 8 field lists for combos, 9 SK, 10 the CZ list for CALLAZA_CCHEC, 11 the
			// field-existence check.
			callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 0);
			callaza_i_sSelectOverenieZaznamu = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_sSelectNastaveniaDPHCZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
			callaza_i_sSelectNastaveniaDPHPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			callaza_i_sSelectZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
			callaza_i_sSelectDocFieldNameC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
			callaza_i_sSelectOJDTFieldNameC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
			callaza_i_sSelectDocFieldNameDT = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
			callaza_i_sSelectOJDTFieldNameDT = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
			callaza_i_sSelectNastaveniaDPHSK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
			callaza_i_sSelectVCZEC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 10);
			callaza_i_sSelectFieldExist = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);

			// Each combo listed here gets its valid values lazily on first click rather than on
			// load; adding a combo here also needs a case in the click handler.
			callaza_i_htItemComboLoad.Add("CALLAZA_CKVDDD", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKVDOD", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKVDUZ", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKVCF", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKVOF", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKVCFO", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKVOFO", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKVCUZ", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKVOUZ", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKVPUZ", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKVIPU", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKHDDD", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKHDOD", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKHDUZ", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKHCF", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKHOF", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKHCUZ", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKHPUZ", false);
			callaza_i_htItemComboLoad.Add("CALLAZA_CKHIPU", false);
		}



		#region CALLAZA_c_PROPERTIES

		#region Addon
		/// <summary>
		/// Drželec doplnku
		/// </summary>
		public CALLAZA_AddOn CALLAZA_p_AddOn	{ get { return callaza_i_clsAddOn; } }
		#endregion

		#region Bussiness
		/// <summary>
		/// Service SAP B1.
		/// </summary>
		public CALLAZA_Bussiness		CALLAZA_p_Bussiness				{ get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }
		#endregion

		#region callaza_p_bNoveHeslo
		/// <summary>
		/// Príznak, že sa dodáva nové heslo
		/// </summary>
		public bool callaza_p_bNoveHeslo
		{
			get
			{
				return this.callaza_i_bNoveHeslo;
			}
		}
		#endregion
		#endregion



		#region CALLAZA_c_EVENTS

		#region CALLAZA_m_FormLoadEvent
		/// <summary>
		/// Metoda vykonávajúca reakciu na udalosť SAP: FormLoad
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			// The form is filled and its panes set up before the base load handling runs.
			this.CALLAZA_m_LoadForm();

			base.CALLAZA_m_FormLoadEvent();
		}
		#endregion

		#region CALLAZA_m_COMBO_SELECT_BeforeActionTRUE
		/// <summary>
		/// Metóda vykonávajúca reakciu na udalosť SAP [COMBO_SELECT] a [BeforeAction = TRUE].
		/// </summary>
		/// <param name="callaza_a_pVal">SAP argumenty udalosti.</param>
		/// <param name="callaza_a_bBubbleEvent">Odfiltrovanie udalosti.</param>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref ItemEvent callaza_a_pVal, out bool callaza_a_bBubbleEvent)
		{
			// This runs before SAP applies the new selection, so the item still holds the previous
			// template code, which is kept for a possible revert.
			switch (callaza_a_pVal.ItemUID)
			{
				case "CALLAZA_CSAB1":
					callaza_i_sSablonaOld = CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_Value;
					break;
				case "CALLAZA_CSAB4":
					callaza_i_sSablonaOld = CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_Value;
					break;
				case "CALLAZA_CSAB6":
					callaza_i_sSablonaOld = CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_Value;
					break;
				case "CALLAZA_CSAB8":
					callaza_i_sSablonaOld = CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_Value;
					break;
			}

			// Every combo touched is flagged as changed here, because only flagged items are
			// written by CALLAZA_m_RecordUpdate.
			CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_ValueChanged = true;

			#region void base.CALLAZA_m_COMBO_SELECT_BeforeAction(ref pVal, ref BubbleEvent)
			// The base handler assigns callaza_a_bBubbleEvent.
			base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref callaza_a_pVal, out callaza_a_bBubbleEvent);
			#endregion
		}
		#endregion

		#region CALLAZA_m_COMBO_SELECT_BeforeActionFALSE
		/// <summary>
		/// Metóda vykonávajúca reakciu na udalosť SAP [COMBO_SELECT] a [BeforeAction = FALSE].
		/// </summary>
		/// <param name="callaza_a_pVal">SAP argumenty udalosti.</param>
		/// <param name="callaza_a_bBubbleEvent">Odfiltrovanie udalosti.</param>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent callaza_a_pVal, out bool callaza_a_bBubbleEvent)
		{
			// The event passes by default; only a rejected template selection sets this to false.
			callaza_a_bBubbleEvent = true;

			try
			{
				// Only a real change of selection is processed; choosing the same entry again does
				// nothing here.
				if (callaza_a_pVal.ItemChanged == true)
				{
					string callaza_l_sItemUID = callaza_a_pVal.ItemUID;

					switch (callaza_l_sItemUID)
					{
						// A template code is accepted when its Stat matches the add-on's country
						// or the module "DPH"+Stat is permitted. For example, with country SK and
						// a row with Stat "CZ", "DPHCZ" must be permitted, or the old value is
						// restored. A code with no matching row with Tlacovka=1 skips the check.
						case "CALLAZA_CSAB1":
							if (callaza_i_dtZoznamSablon.Rows.Count > 0 && callaza_i_dtZoznamSablon.Select("Kod='" + CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_Value + "' AND Tlacovka=1").Length > 0)
							{
								string callaza_l_sStat = callaza_i_dtZoznamSablon.Select("Kod='" + CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_Value + "' AND Tlacovka=1")[0]["Stat"].ToString();

								// CALLAZA_m_IsPermittedModul is called with its third argument
								// true here, while CALLAZA_m_LoadForm passes false.
								if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx != callaza_l_sStat && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + callaza_l_sStat, false, true))
								{
									callaza_a_bBubbleEvent = false;
									CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_Value = callaza_i_sSablonaOld;
								}
								else
									CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_ValueChanged = true;
							}
							break;
						//CALLAZA_CCFU=CALLAZA_ECFUP
						case "CALLAZA_CCFU":
							CALLAZA_p_Items["CALLAZA_ECFUP"].CALLAZA_p_Value =
								CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_SboComboBox.Selected.Description;
							CALLAZA_p_Items["CALLAZA_ECFUP"].CALLAZA_p_ValueChanged = true;
							CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_ValueChanged = true;
							break;
						//CALLAZA_CCPFU=CALLAZA_ECPFUP
						case "CALLAZA_CCPFU":
							CALLAZA_p_Items["CALLAZA_ECPFUP"].CALLAZA_p_Value =
								CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_SboComboBox.Selected.Description;
							CALLAZA_p_Items["CALLAZA_ECPFUP"].CALLAZA_p_ValueChanged = true;
							CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_ValueChanged = true;
							break;
						// Same check as CALLAZA_CSAB1, but against template rows with Tlacovka=4.
						case "CALLAZA_CSAB4":
							if (callaza_i_dtZoznamSablon.Rows.Count > 0 && callaza_i_dtZoznamSablon.Select("Kod='" + CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_Value + "' AND Tlacovka=4").Length > 0)
							{
								string callaza_l_sStat = callaza_i_dtZoznamSablon.Select("Kod='" + CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_Value + "' AND Tlacovka=4")[0]["Stat"].ToString();

								if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx != callaza_l_sStat && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + callaza_l_sStat, false, true))
								{
									callaza_a_bBubbleEvent = false;
									CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_Value = callaza_i_sSablonaOld;
								}
								else
									CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_ValueChanged = true;
							}
							break;
						//CALLAZA_CCHEC=CALLAZA_ECHEC
						case "CALLAZA_CCHEC":
							// The code and description go into CALLAZA_ECHEC and CALLAZA_ECHECP,
							// which are the values that are saved; the combo only serves for
							// picking.
							CALLAZA_p_Items["CALLAZA_ECHEC"].CALLAZA_p_Value = CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_Value;
							CALLAZA_p_Items["CALLAZA_ECHECP"].CALLAZA_p_Value =
								CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_SboComboBox.Selected.Description;
							CALLAZA_p_Items["CALLAZA_ECHEC"].CALLAZA_p_ValueChanged = true;
							CALLAZA_p_Items["CALLAZA_ECHECP"].CALLAZA_p_ValueChanged = true;
							break;
						// CALLAZA_m_HandleCSAB6 returns false when a code starting with "uzmuj" is
						// not permitted or its check throws.
						case "CALLAZA_CSAB6":
							// CALLAZA_m_HandleCSAB6 itself restores the previous value when it
							// rejects the template.
							if (!CALLAZA_m_HandleCSAB6())
								callaza_a_bBubbleEvent = false;
							else
								CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_ValueChanged = true;
							break;
						// Rows with Tlacovka=8 are checked against module "OSS"+Stat, and unlike
						// the DPH combos the add-on's own country gets no exception. For example,
						// with country CZ and Stat "CZ", "OSSCZ" must still be permitted.
						case "CALLAZA_CSAB8":
							if (callaza_i_dtZoznamSablon.Rows.Count > 0 && callaza_i_dtZoznamSablon.Select("Kod='" + CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_Value + "' AND Tlacovka=8").Length > 0)
							{
								string callaza_l_sStat = callaza_i_dtZoznamSablon.Select("Kod='" + CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_Value + "' AND Tlacovka=8")[0]["Stat"].ToString();

								if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("OSS" + callaza_l_sStat, false, true))
								{
									callaza_a_bBubbleEvent = false;
									CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_Value = callaza_i_sSablonaOld;
								}
								else
									CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_ValueChanged = true;
							}
							break;
						// Any other combo is simply flagged so its new value is saved.
						default:
							CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_ValueChanged = true;
							break;
					}
				}
			}
			catch { }
			finally
			{
				// Clearing here means every revert uses only the value captured right before the
				// same selection.
				callaza_i_sSablonaOld = "";
			}

			#region void base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref callaza_a_pVal, out callaza_a_bBubbleEvent)
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref callaza_a_pVal, out callaza_a_bBubbleEvent);
			#endregion
		}
		#endregion

		#region CALLAZA_VALIDATE_BeforeActionFALSE
		/// <summary>
		/// Metóda vykonávajúca reakciu na udalosť SAP [CALLAZA_VALIDATE] a [BeforeAction = FALSE].
		/// </summary>
		/// <param name="callaza_a_pVal">SAP argumenty udalosti.</param>
		/// <param name="callaza_a_bBubbleEvent">Odfiltrovanie udalosti.</param>
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent callaza_a_pVal, out bool callaza_a_bBubbleEvent)
		{
			try
			{
				// Edit fields are flagged only when SAP reports a real change, which keeps
				// untouched fields out of CALLAZA_p_ItemsChanged.
				if (callaza_a_pVal.ItemChanged == true)
					CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_ValueChanged = true;
			}
			catch { }

			#region void base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, ref BubbleEvent)
			// The base handler assigns callaza_a_bBubbleEvent.
			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref callaza_a_pVal, out callaza_a_bBubbleEvent);
			#endregion
		}
		#endregion

		#region CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE
		/// <summary>
		/// Metóda vykonávajúca reakciu na udalosť SAP [ITEM_PRESSED] a [BeforeAction = TRUE].
		/// </summary>
		/// <param name="callaza_a_pVal">SAP argumenty udalosti.</param>
		/// <param name="callaza_a_bBubbleEvent">Odfiltrovanie udalosti.</param>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent callaza_a_pVal, out bool callaza_a_bBubbleEvent)
		{
			// Only a save through button "1" stops the event; folder clicks and the password
			// button let it pass.
			callaza_a_bBubbleEvent = true;

			try
			{
				// Each folder button shows its own pane: 1 CALLAZA_FVYK, 2 SK, 3 CZ, 4 PL, 5 SKKV,
				// 6 CZKH, 7 CZOSS, 8 SKOSS. The save code later uses the same numbers to split
				// items among the country records.
				switch (callaza_a_pVal.ItemUID)
				{
					//CALLAZA_FVYK
					case "CALLAZA_FVYK":
						this.CALLAZA_p_SboForm.PaneLevel = 1;
						break;
					//CALLAZA_FSK
					case "CALLAZA_FSK":
						this.CALLAZA_p_SboForm.PaneLevel = 2;
						break;
					//CALLAZA_FCZ
					case "CALLAZA_FCZ":
						// For a CZ add-on the value is picked from combo CALLAZA_CCHEC and the
						// plain field CALLAZA_ECHEC is hidden; for others the combo is hidden and
						// the field is used.
						this.CALLAZA_p_SboForm.PaneLevel = 3;
						if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "CZ")
							CALLAZA_p_Items["CALLAZA_ECHEC"].CALLAZA_p_SboItem.Visible = false;
						else
							CALLAZA_p_Items["CALLAZA_CCHEC"].CALLAZA_p_SboItem.Visible = false;
						break;
					//CALLAZA_FPL
					case "CALLAZA_FPL":
						this.CALLAZA_p_SboForm.PaneLevel = 4;
						break;
					//CALLAZA_FSKKV
					case "CALLAZA_FSKKV":
						this.CALLAZA_p_SboForm.PaneLevel = 5;
						break;
					//CALLAZA_FCZKH
					case "CALLAZA_FCZKH":
						this.CALLAZA_p_SboForm.PaneLevel = 6;
						break;
					//CALLAZA_FCZOSS
					case "CALLAZA_FCZOSS":
						this.CALLAZA_p_SboForm.PaneLevel = 7;
						break;
					//CALLAZA_FSKOSS
					case "CALLAZA_FSKOSS":
						this.CALLAZA_p_SboForm.PaneLevel = 8;
						break;
					// In add or update mode, button "1" saves through
					// CALLAZA_m_AktualizujNastavenie, and the event is stopped so the base and SAP
					// do no save of their own; in other modes the button goes on normally.
					case "1":
						if (callaza_a_pVal.FormMode == (int)BoFormMode.fm_ADD_MODE || callaza_a_pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
						{
							this.CALLAZA_m_AktualizujNastavenie();

							callaza_a_bBubbleEvent = false;
						}
						break;
					//CALLAZA_BPASS
					case "CALLAZA_BPASS":
						this.CALLAZA_m_AktivujHeslo();
						break;
				}
			}
			catch (Exception callaza_a_ex)
			{
				// The error is shown and the event keeps its bubble value, so the base handler may
				// still run.
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_ex.Message, 1, "", "", "");
			}

			// The base handler is skipped once this handler has cancelled the event.
			if (callaza_a_bBubbleEvent == true)
			{
				#region void base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, ref BubbleEvent)
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref callaza_a_pVal, out callaza_a_bBubbleEvent);
				#endregion
			}
		}
		#endregion

		#region CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE
		/// <summary>
		/// Metóda vykonávajúca reakciu na udalosť SAP [ITEM_PRESSED] a [BeforeAction = FALSE].
		/// </summary>
		/// <param name="callaza_a_pVal">SAP argumenty udalosti.</param>
		/// <param name="callaza_a_bBubbleEvent">Odfiltrovanie udalosti.</param>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent callaza_a_pVal, out bool callaza_a_bBubbleEvent)
		{
			// These actions run after SAP has applied the click, so CALLAZA_HSKDPH already holds
			// its new value when it is read.
			try
			{
				switch (callaza_a_pVal.ItemUID)
				{
					//CALLAZA_BOUT
					case "CALLAZA_BOUT":
						// Starts the folder dialog thread and returns at once; the path arrives in
						// CALLAZA_EOUT later.
						this.CALLAZA_m_SetFolder();
						break;
					//CALLAZA_HSKDPH=CALLAZA_CSKDB;CALLAZA_HSKOSS
					case "CALLAZA_HSKDPH":
						this.CALLAZA_m_HandleHSKDPH(callaza_a_pVal.ItemUID);
						break;
				}
			}
			catch { }	

			#region void base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, ref BubbleEvent)
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref callaza_a_pVal, out callaza_a_bBubbleEvent);
			#endregion
		}
		#endregion

		#region CALLAZA_m_FORM_CLOSE_BeforeActionFALSE
		/// <summary>
		/// Metóda vykonávajúca reakciu na udalosť SAP [FORM_CLOSE] a [BeforeAction = FALSE].
		/// </summary>
		/// <param name="callaza_a_pVal">SAP argumenty udalosti.</param>
		/// <param name="callaza_a_bBubbleEvent">Odfiltrovanie udalosti.</param>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent callaza_a_pVal, out bool callaza_a_bBubbleEvent)
		{
			// Deletes only records that were created on load and never saved, so opening and
			// closing the form without saving leaves no empty settings rows. A record that was
			// saved has its flag cleared and is kept.
			try
			{
				// The main record's key is read from the primary key item, which
				// CALLAZA_m_LoadForm filled when it created the record.
				if (callaza_i_bRecordOnlyEstablished == true)
					this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);

				if (callaza_i_bRecordOnlyEstablishedCZ == true)
					this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableNameNIC, callaza_i_sUserTablePrimaryKeyCZ);

				if (callaza_i_bRecordOnlyEstablishedPL == true)
					this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableNameNIC, callaza_i_sUserTablePrimaryKeyPL);

				if (callaza_i_bRecordOnlyEstablishedSK == true)
					this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableNameNIC, callaza_i_sUserTablePrimaryKeySK);
			}
			catch { }

			#region void base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, ref BubbleEvent)
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref callaza_a_pVal, out callaza_a_bBubbleEvent);
			#endregion
		}
		#endregion

		#region CALLAZA_m_CLICK_BeforeActionFALSE()
		/// <summary>
		/// Metóda vykonávajúca reakciu na udalosť SAP [CLICK] a [BeforeAction = FALSE]
		/// </summary>
		/// <param name="callaza_a_pVal">SAP argumenty udalosti.</param>
		/// <param name="callaza_a_bBubbleEvent">Odfiltrovanie udalosti.</param>
		protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent callaza_a_pVal, out bool callaza_a_bBubbleEvent)
		{
			// These items are flagged on click, not through the validate handler, so a click alone
			// marks them for saving.
			switch (callaza_a_pVal.ItemUID)
			{
				case "CALLAZA_HPUNS":
				case "CALLAZA_HVSTD":
				case "CALLAZA_HSKDPH":
				case "CALLAZA_HSKOSS":
				case "CALLAZA_HZPKS":
				case "CALLAZA_HKVZR":
				case "CALLAZA_HKHZR":
				case "CALLAZA_HPCM":
				case "CALLAZA_HCSHK":
				case "CALLAZA_HBPOR":
				case "CALLAZA_HKUP":
					CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_ValueChanged = true;
					break;
			}

			#region void base.CALLAZA_m_CLICK_BeforeActionFALSE(ref callaza_a_pVal, out callaza_a_bBubbleEvent)
			base.CALLAZA_m_CLICK_BeforeActionFALSE(ref callaza_a_pVal, out callaza_a_bBubbleEvent);
			#endregion
		}
		#endregion

		#region CALLAZA_m_FORM_CLOSE_BeforeActionTRUE()
		/// <summary>
		/// Metóda vykonávajúca reakciu na udalosť SAP [FORM_CLOSE] a [BeforeAction = TRUE].
		/// </summary>
		/// <param name="callaza_a_pVal">SAP argumenty udalosti.</param>
		/// <param name="callaza_a_bBubbleEvent">Odfiltrovanie udalosti.</param>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent callaza_a_pVal, out bool callaza_a_bBubbleEvent)
		{
			// The event passes unless the folder thread is running.
			callaza_a_bBubbleEvent = true;

			try
			{
				// A close is refused while the output folder dialog thread runs, because that
				// thread still writes into CALLAZA_EOUT on this form.
				if (callaza_i_bThread == true)
					callaza_a_bBubbleEvent = false;
			}
			catch { }
					
			// The base close handler runs only when the close is allowed.
			if (callaza_a_bBubbleEvent == true)
			{
				#region void base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, ref BubbleEvent)
				base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref callaza_a_pVal, out callaza_a_bBubbleEvent);
				#endregion
			}
		}
		#endregion

		#region CALLAZA_m_CLICK_BeforeActionTRUE()
		/// <summary>
		/// Metóda vykonávajúca reakciu na udalosť SAP [CLICK] a [BeforeAction = TRUE]
		/// </summary>
		/// <param name="callaza_a_pVal">SAP argumenty udalosti.</param>
		/// <param name="callaza_a_bBubbleEvent">Odfiltrovanie udalosti.</param>
		protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent callaza_a_pVal, out bool callaza_a_bBubbleEvent)
		{
			// Kept outside the try so the finally block can dispose the query result made for
			// CALLAZA_CKHDDD or CALLAZA_CKHDOD.
			CALLAZA_DataSupply callaza_l_clsDataSupply = null;

			try
			{
				// The table stores boxed bools, and the value is read back through ToString and
				// bool.Parse; UIDs not in the table are ignored.
				if (callaza_i_htItemComboLoad.ContainsKey(callaza_a_pVal.ItemUID) && !bool.Parse(callaza_i_htItemComboLoad[callaza_a_pVal.ItemUID].ToString()))
				{
					switch (callaza_a_pVal.ItemUID)
					{
						// Each group of combos gets its list from one of four queries:
						// callaza_i_sSelectDocFieldNameDT, callaza_i_sSelectOJDTFieldNameDT,
						// callaza_i_sSelectDocFieldNameC or callaza_i_sSelectOJDTFieldNameC.
						case "CALLAZA_CKVDDD":
						case "CALLAZA_CKVDOD":
							CALLAZA_m_SetItemValidValuesDB((ComboBox)this.CALLAZA_p_SboForm.Items.Item(callaza_a_pVal.ItemUID).Specific, callaza_i_sSelectDocFieldNameDT, false);
							callaza_i_htItemComboLoad[callaza_a_pVal.ItemUID] = true;
							break;
						case "CALLAZA_CKVDUZ":
							CALLAZA_m_SetItemValidValuesDB((ComboBox)this.CALLAZA_p_SboForm.Items.Item(callaza_a_pVal.ItemUID).Specific, callaza_i_sSelectOJDTFieldNameDT, false);
							callaza_i_htItemComboLoad[callaza_a_pVal.ItemUID] = true;
							break;
						case "CALLAZA_CKVCF":
						case "CALLAZA_CKVOF":
						case "CALLAZA_CKVCFO":
						case "CALLAZA_CKVOFO":
							CALLAZA_m_SetItemValidValuesDB((ComboBox)this.CALLAZA_p_SboForm.Items.Item(callaza_a_pVal.ItemUID).Specific, callaza_i_sSelectDocFieldNameC, false);
							callaza_i_htItemComboLoad[callaza_a_pVal.ItemUID] = true;
							break;
						case "CALLAZA_CKVCUZ":
						case "CALLAZA_CKVOUZ":
						case "CALLAZA_CKVPUZ":
						case "CALLAZA_CKVIPU":
							CALLAZA_m_SetItemValidValuesDB((ComboBox)this.CALLAZA_p_SboForm.Items.Item(callaza_a_pVal.ItemUID).Specific, callaza_i_sSelectOJDTFieldNameC, false);
							callaza_i_htItemComboLoad[callaza_a_pVal.ItemUID] = true;
							break;
						// For these two combos, DateReport stays only when the add-on country is
						// CZ and the field check returns countDateReport of 1 or more; otherwise
						// Remove is called for DateReport. The combo is marked loaded before that
						// step, so it is not filled again even if the step throws.
						case "CALLAZA_CKHDDD":
						case "CALLAZA_CKHDOD":
							CALLAZA_m_SetItemValidValuesDB((ComboBox)this.CALLAZA_p_SboForm.Items.Item(callaza_a_pVal.ItemUID).Specific, callaza_i_sSelectDocFieldNameDT, false);
							callaza_i_htItemComboLoad[callaza_a_pVal.ItemUID] = true;
							if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "CZ")
							{
								callaza_l_clsDataSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectFieldExist);

								if (CALLAZA_m_ParseInt(callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["countDateReport"].CALLAZA_p_Value) < 1)
									CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_SboComboBox.ValidValues.Remove("DateReport", BoSearchKey.psk_Index);
							}
							else
								CALLAZA_p_Items[callaza_a_pVal.ItemUID].CALLAZA_p_SboComboBox.ValidValues.Remove("DateReport", BoSearchKey.psk_Index);
							break;
						case "CALLAZA_CKHDUZ":
							CALLAZA_m_SetItemValidValuesDB((ComboBox)this.CALLAZA_p_SboForm.Items.Item(callaza_a_pVal.ItemUID).Specific, callaza_i_sSelectOJDTFieldNameDT, false);
							callaza_i_htItemComboLoad[callaza_a_pVal.ItemUID] = true;
							break;
						case "CALLAZA_CKHCF":
						case "CALLAZA_CKHOF":
							CALLAZA_m_SetItemValidValuesDB((ComboBox)this.CALLAZA_p_SboForm.Items.Item(callaza_a_pVal.ItemUID).Specific, callaza_i_sSelectDocFieldNameC, false);
							callaza_i_htItemComboLoad[callaza_a_pVal.ItemUID] = true;
							break;			
						case "CALLAZA_CKHCUZ":
						case "CALLAZA_CKHPUZ":
						case "CALLAZA_CKHIPU":
							CALLAZA_m_SetItemValidValuesDB((ComboBox)this.CALLAZA_p_SboForm.Items.Item(callaza_a_pVal.ItemUID).Specific, callaza_i_sSelectOJDTFieldNameC, false);
							callaza_i_htItemComboLoad[callaza_a_pVal.ItemUID] = true;
							break;
					}
				}
			}
			catch (Exception callaza_a_ex)
			{
				// Errors are passed on to the caller, and the base click handler is then not
				// reached.
				throw callaza_a_ex;
			}
			finally
			{ 
				// Only the query result from the CALLAZA_CKHDDD or CALLAZA_CKHDOD branch is set
				// here.
				if(callaza_l_clsDataSupply != null)
					callaza_l_clsDataSupply.Dispose();
			}

			#region void base.CALLAZA_m_CLICK_BeforeAction(ref pVal, ref BubbleEvent)
			base.CALLAZA_m_CLICK_BeforeActionTRUE(ref callaza_a_pVal, out callaza_a_bBubbleEvent);
			#endregion
		}
		#endregion

		#endregion



		#region CALLAZA_c_METHODS

		#region CALLAZA_m_LoadForm()
		/// <summary>
		/// Murtóda na inicializáciu formulára.
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			// Reused for several queries below; the finally block disposes the last one assigned.
			CALLAZA_DataSupply callaza_l_clsDataSupply = null;

			try
			{
				// All six toolbar switches are turned off, because this form is saved only through
				// button "1".
				base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

				// Binds the form's data supply to the main settings query; the refresh and
				// SetItemsValuesFromRecord calls below rely on this binding.
				this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);

				// The first column of the check query is read as a count: 0 means no main record
				// exists yet.
				callaza_l_clsDataSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectOverenieZaznamu);

				if (callaza_l_clsDataSupply.CALLAZA_p_Rows.Count > 0)
				{
					// With no record, an empty one is created, its key goes into the primary key
					// item, and the form opens in add mode; the record is deleted on close unless
					// saved. If the check query returns no rows, neither branch runs.
					if (this.CALLAZA_m_ParseInt(callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value) == 0)
					{
						string callaza_l_sUserTablePrimaryKey = "";
						CALLAZA_RecordResult callaza_l_clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, out callaza_l_sUserTablePrimaryKey);

						if (callaza_l_clsRecordResult.CALLAZA_p_IsError == false)
						{
							callaza_i_bRecordOnlyEstablished = true;

							this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_l_sUserTablePrimaryKey;

							this.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectNastavenia);

							this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_ADD_MODE;
						}
						else
							this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
					}
					else
					{
						// An existing record is shown from the data supply, and the form opens in
						// OK mode.
						this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

						this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;
					}
				}


				// For an SK add-on, CALLAZA_EDU and CALLAZA_EIC are locked and the SK-only items
				// stay in use.
				if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "SK")
				{
					CALLAZA_m_SwitchItemEnable("CALLAZA_EDU", false);
					CALLAZA_m_SwitchItemEnable("CALLAZA_EIC", false);


					try
					{
						// Fills CALLAZA_CSKDB from the company list, adding only companies whose
						// third column equals this company's Version; column 0 is the value and
						// column 1 the description. With Version 1000190, a listed company showing
						// 930000 is skipped.
						SAPbobsCOM.Recordset callaza_l_recSapRs;
						callaza_l_recSapRs = CALLAZA_p_SboCompany.GetCompanyList();

						if (callaza_l_recSapRs.RecordCount > 0)
						{
							do
							{							
								int callaza_l_iDB = CALLAZA_p_SboCompany.Version;

								if (callaza_l_iDB.ToString() == callaza_l_recSapRs.Fields.Item(2).Value.ToString())
									this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_recSapRs.Fields.Item(0).Value.ToString(), callaza_l_recSapRs.Fields.Item(1).Value.ToString());

								callaza_l_recSapRs.MoveNext();

							} while (callaza_l_recSapRs.EoF == false);
						}
					}
					catch
					{
						// If the company list cannot be read, the SK database option is switched
						// off and locked, and CALLAZA_HSKOSS, which depends on it, is switched off
						// and locked as well.
						this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = false.ToString();
						this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value = "";
						CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
						CALLAZA_m_SwitchItemEnable("CALLAZA_CSKDB", false);

						this.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value = false.ToString();
						CALLAZA_m_SwitchItemEnable("CALLAZA_HSKOSS", false);
					}
							
					// Clears a saved template code starting with "uzmuj" when UZMUJ is not
					// permitted; callaza_i_sSablonaOld is still empty here, so the item ends up
					// empty either way.
					if(!CALLAZA_m_HandleCSAB6())
						this.CALLAZA_p_Items["CALLAZA_CSAB6"].CALLAZA_p_Value = "";
				}
				else
				{
					// For non-SK add-ons, CALLAZA_EDU and CALLAZA_EIC are editable, and each
					// SK-only item is disabled and hidden together with its label.
					CALLAZA_m_SwitchItemEnable("CALLAZA_EDU", true);
					CALLAZA_m_SwitchItemEnable("CALLAZA_EIC", true);

					CALLAZA_m_SwitchItemEnable("CALLAZA_ESKN", false);
					this.CALLAZA_p_Items["CALLAZA_ESKN"].CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_p_Items["CALLAZA_LSKN"].CALLAZA_p_SboItem.Visible = false;

					CALLAZA_m_SwitchItemEnable("CALLAZA_CSAB6", false);
					this.CALLAZA_p_Items["CALLAZA_CSAB6"].CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_p_Items["CALLAZA_LSAB6"].CALLAZA_p_SboItem.Visible = false;

					CALLAZA_m_SwitchItemEnable("CALLAZA_EOR", false);
					this.CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_p_Items["CALLAZA_LOR"].CALLAZA_p_SboItem.Visible = false;

					CALLAZA_m_SwitchItemEnable("CALLAZA_CUJ", false);
					this.CALLAZA_p_Items["CALLAZA_CUJ"].CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_p_Items["CALLAZA_LUJ"].CALLAZA_p_SboItem.Visible = false;

					CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
					this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
					CALLAZA_m_SwitchItemEnable("CALLAZA_CSKDB", false);
					this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
				}

				// The SK panes 2 and 5 are hidden unless the add-on is SK or module DPHSK is
				// permitted. Their items are made optional so that CALLAZA_m_TestMandatoryItems
				// does not block saving because of hidden fields.
				if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx != "SK" && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPHSK", false, false))
				{
					this.CALLAZA_p_Items["CALLAZA_FSK"].CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_p_Items["CALLAZA_FSKKV"].CALLAZA_p_SboItem.Visible = false;

					foreach (Base.Form.CALLAZA_Item callaza_l_clsItem in this.CALLAZA_p_Items)
					{
						if (callaza_l_clsItem.CALLAZA_p_SboItem.FromPane == 2 || callaza_l_clsItem.CALLAZA_p_SboItem.FromPane == 5)
							callaza_l_clsItem.CALLAZA_p_Mandatory = false;
					}
				}
				else
				{	
					// A value of -1 in CALLAZA_ESNIC@ means no SK record exists; otherwise the
					// form is filled from the record and its key is kept for saving.
					callaza_l_clsDataSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastaveniaDPHSK);

					if (this.CALLAZA_m_ParseInt(callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["CALLAZA_ESNIC@"].CALLAZA_p_Value) != -1)
					{
						this.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectNastaveniaDPHSK);

						callaza_i_sUserTablePrimaryKeySK = this.CALLAZA_p_Items["CALLAZA_ESNIC@"].CALLAZA_p_Value;

						this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;
					}
					else
					{
						// A missing SK record is created at once, so a later save can update it by
						// key; if it is never saved, the close handler deletes it.
						CALLAZA_RecordResult callaza_l_clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableNameNIC, out callaza_i_sUserTablePrimaryKeySK);

						if (callaza_l_clsRecordResult.CALLAZA_p_IsError == false)
						{
							callaza_i_bRecordOnlyEstablishedSK = true;

							this.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectNastaveniaDPHSK);

							this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_ADD_MODE;
						}
						else
							this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
					}
				}

				// The CZ panes 3 and 6 follow the same rule as SK, with module DPHCZ.
				if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx != "CZ" && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPHCZ", false, false))
				{
					this.CALLAZA_p_Items["CALLAZA_FCZ"].CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_p_Items["CALLAZA_FCZKH"].CALLAZA_p_SboItem.Visible = false;

					foreach (Base.Form.CALLAZA_Item callaza_l_clsItem in this.CALLAZA_p_Items)
					{
						if (callaza_l_clsItem.CALLAZA_p_SboItem.FromPane == 3 || callaza_l_clsItem.CALLAZA_p_SboItem.FromPane == 6)
							callaza_l_clsItem.CALLAZA_p_Mandatory = false;
					}
				}
				else
				{
					// Inside the CZ branch, pane 6 also needs module KHDPHCZ; without it only that
					// folder is hidden, and its items are made optional.
					if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("KHDPHCZ", false, false))
					{
						this.CALLAZA_p_Items["CALLAZA_FCZKH"].CALLAZA_p_SboItem.Visible = false;

						foreach (Base.Form.CALLAZA_Item callaza_l_clsItem in this.CALLAZA_p_Items)
						{
							if (callaza_l_clsItem.CALLAZA_p_SboItem.FromPane == 6)
								callaza_l_clsItem.CALLAZA_p_Mandatory = false;
						}
					}


					callaza_l_clsDataSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastaveniaDPHCZ);

					if (this.CALLAZA_m_ParseInt(callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["CALLAZA_ECNIC@"].CALLAZA_p_Value) != -1)
					{
						this.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectNastaveniaDPHCZ);

						callaza_i_sUserTablePrimaryKeyCZ = this.CALLAZA_p_Items["CALLAZA_ECNIC@"].CALLAZA_p_Value;

						this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;
					}
					else
					{
						// When the CZ record is created, U_CALLAZA_DDIN, U_CALLAZA_DDOUT and
						// U_CALLAZA_DDUZ are given TaxDate, DocDate and RefDate as additive
						// values; the SK and PL records are created without any.
						this.CALLAZA_p_AdditiveValues.Clear();

						this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_DDIN", callaza_i_sUserTableNameNIC, "U_CALLAZA_DDIN", "TaxDate");
						this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_DDOUT", callaza_i_sUserTableNameNIC, "U_CALLAZA_DDOUT", "DocDate");
						this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_DDUZ", callaza_i_sUserTableNameNIC, "U_CALLAZA_DDUZ", "RefDate");

						CALLAZA_RecordResult callaza_l_clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableNameNIC, out callaza_i_sUserTablePrimaryKeyCZ, null, this.CALLAZA_p_AdditiveValues);

						if (callaza_l_clsRecordResult.CALLAZA_p_IsError == false)
						{
							callaza_i_bRecordOnlyEstablishedCZ = true;

							this.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectNastaveniaDPHCZ);

							this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_ADD_MODE;
						}
						else
							this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
					}
				}
	

				// For a CZ add-on, CALLAZA_ECIC is locked and the CALLAZA_CCHEC combo is filled
				// from callaza_i_sSelectVCZEC. Its selection is then set from the value stored in
				// CALLAZA_ECHEC, and selecting an entry copies the value back.
				if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "CZ")
				{
					CALLAZA_m_SwitchItemEnable("CALLAZA_ECIC", false);
					CALLAZA_m_SetItemValidValuesDB((ComboBox)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_CCHEC").Specific, callaza_i_sSelectVCZEC, false);
					this.CALLAZA_p_Items["CALLAZA_CCHEC"].CALLAZA_p_SboComboBox.Select(this.CALLAZA_p_Items["CALLAZA_ECHEC"].CALLAZA_p_Value, BoSearchKey.psk_Index);
				}
				else
					CALLAZA_m_SwitchItemEnable("CALLAZA_ECIC", true);
				

				// The PL pane 4 depends only on module DPHPL; being a PL add-on does not exempt
				// it.
				if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPHPL", false, false))
				{
					this.CALLAZA_p_Items["CALLAZA_FPL"].CALLAZA_p_SboItem.Visible = false;

					foreach (Base.Form.CALLAZA_Item callaza_l_clsItem in this.CALLAZA_p_Items)
					{
						if (callaza_l_clsItem.CALLAZA_p_SboItem.FromPane == 4)
							callaza_l_clsItem.CALLAZA_p_Mandatory = false;
					}
				}
				else
				{
					callaza_l_clsDataSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastaveniaDPHPL);

					// The PL record follows the same find-or-create rule as SK and CZ, with -1 in
					// CALLAZA_EPNIC@ meaning no record.
					if (this.CALLAZA_m_ParseInt(callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["CALLAZA_EPNIC@"].CALLAZA_p_Value) != -1)
					{
						this.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectNastaveniaDPHPL);

						callaza_i_sUserTablePrimaryKeyPL = this.CALLAZA_p_Items["CALLAZA_EPNIC@"].CALLAZA_p_Value;

						this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;
					}
					else
					{
						CALLAZA_RecordResult callaza_l_clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableNameNIC, out callaza_i_sUserTablePrimaryKeyPL);

						if (callaza_l_clsRecordResult.CALLAZA_p_IsError == false)
						{
							callaza_i_bRecordOnlyEstablishedPL = true;

							this.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectNastaveniaDPHPL);

							this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_ADD_MODE;
						}
						else
							this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
					}
				}


				// When OSSCZ is not permitted, the pane 7 folder is hidden and its items are made
				// optional.
				if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("OSSCZ", false, false))
				{
					this.CALLAZA_p_Items["CALLAZA_FCZOSS"].CALLAZA_p_SboItem.Visible = false;

					foreach (Base.Form.CALLAZA_Item callaza_l_clsItem in this.CALLAZA_p_Items)
					{
						if (callaza_l_clsItem.CALLAZA_p_SboItem.FromPane == 7)
							callaza_l_clsItem.CALLAZA_p_Mandatory = false;
					}
				}
				else
				{
					// When OSSCZ is permitted, these three items are flagged at load, so they are
					// written to the CZ record on every save even when not edited.
					this.CALLAZA_p_Items["CALLAZA_ECOSSN"].CALLAZA_p_ValueChanged = true;
					this.CALLAZA_p_Items["CALLAZA_ECOSSD"].CALLAZA_p_ValueChanged = true;
					this.CALLAZA_p_Items["CALLAZA_ECOSSS"].CALLAZA_p_ValueChanged = true;
				}


				// The same applies to pane 8 and module OSSSK, which also applies the current
				// CALLAZA_HSKDPH state to the mandatory and enabled settings.
				if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("OSSSK", false, false))
				{
					this.CALLAZA_p_Items["CALLAZA_FSKOSS"].CALLAZA_p_SboItem.Visible = false;

					foreach (Base.Form.CALLAZA_Item callaza_l_clsItem in this.CALLAZA_p_Items)
					{
						if (callaza_l_clsItem.CALLAZA_p_SboItem.FromPane == 8)
							callaza_l_clsItem.CALLAZA_p_Mandatory = false;
					}
				}
				else
				{
					this.CALLAZA_p_Items["CALLAZA_ESOSSN"].CALLAZA_p_ValueChanged = true;
					this.CALLAZA_p_Items["CALLAZA_ESOSSD"].CALLAZA_p_ValueChanged = true;
					this.CALLAZA_p_Items["CALLAZA_ESOSSS"].CALLAZA_p_ValueChanged = true;

					this.CALLAZA_m_HandleHSKDPH("CALLAZA_HSKDPH");
				}

				// The combo handlers read this table, so template checks in the combo handlers
				// depend on it being loaded here.
				callaza_i_dtZoznamSablon = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectZoznamSablon);
				// CALLAZA_HPUNS is shown only when the company setting UseMltDims is "N".
				if (CALLAZA_p_Bussiness.CALLAZA_m_GetOADM("UseMltDims") == "N")
					this.CALLAZA_p_Items["CALLAZA_HPUNS"].CALLAZA_p_SboItem.Visible = true;

				// Majetkova stredisko len pre 9xx a vyssie
				if (CALLAZA_p_SboCompany.Version >= 900000)
					this.CALLAZA_p_Items["CALLAZA_HVSTD"].CALLAZA_p_SboItem.Visible = true;

				// The form always opens on the first pane, whatever pane was shown at the end of
				// setup.
				this.CALLAZA_p_SboForm.PaneLevel = 1;
			}
			catch (Exception callaza_a_ex)
			{
				// Any setup error is thrown again with the form name and method added in front of
				// the message.
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_a_ex.Message);
			}
			finally
			{ 
				if(callaza_l_clsDataSupply != null)
					callaza_l_clsDataSupply.Dispose();
			}
		}
		#endregion

		#region CALLAZA_m_AktualizujNastavenie()
		/// <summary>
		/// Murtóda na aktualizovanie nastavenia.
		/// </summary>
		private void CALLAZA_m_AktualizujNastavenie()
		{
			// Saving runs in order: mandatory check, validation, main record, then the CZ, SK and
			// PL records, a refresh, and a reload of two add-on settings.
			string callaza_l_sValidationMessage = "";

			// Items made optional in CALLAZA_m_LoadForm are not checked here; a failed check only
			// shows the message, and nothing is written.
			if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_l_sValidationMessage) == true)
			{
				if (CALLAZA_m_ValidateNastavenie())
				{
					// The main record gets every item flagged as changed, including items on
					// country panes.
					CALLAZA_RecordResult callaza_l_clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, this.CALLAZA_p_ItemsChanged, null);

					if (callaza_l_clsRecordResult.CALLAZA_p_IsError == true)
						this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
					else
					{
						// Once saved, the main record is no longer deleted on close.
						callaza_i_bRecordOnlyEstablished = false;

						Base.Form.CALLAZA_Items callaza_l_clsItems;
						bool callaza_l_bDPHOK = true;

						// CZ is saved when the add-on is CZ or DPHCZ is permitted. Only changed
						// items lying entirely on pane 3, 6 or 7 are written, with U_CALLAZA_KRAJ
						// set to "CZ". An item with FromPane 3 and ToPane 3 is included; one
						// spanning panes 1 to 8 is left out.
						if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "CZ" || CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPHCZ", false, false))
						{
							this.CALLAZA_p_AdditiveValues.Clear();
							this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KRAJ", callaza_i_sUserTableNameNIC, "U_CALLAZA_KRAJ", "CZ");

							callaza_l_clsItems = new Base.Form.CALLAZA_Items(this);
							foreach (Base.Form.CALLAZA_Item callaza_l_clsItemChanged in this.CALLAZA_p_ItemsChanged)
							{
								if ((callaza_l_clsItemChanged.CALLAZA_p_SboItem.FromPane == 3 && callaza_l_clsItemChanged.CALLAZA_p_SboItem.ToPane == 3) ||
									(callaza_l_clsItemChanged.CALLAZA_p_SboItem.FromPane == 6 && callaza_l_clsItemChanged.CALLAZA_p_SboItem.ToPane == 6) ||
									(callaza_l_clsItemChanged.CALLAZA_p_SboItem.FromPane == 7 && callaza_l_clsItemChanged.CALLAZA_p_SboItem.ToPane == 7))
									callaza_l_clsItems.CALLAZA_m_Add(callaza_l_clsItemChanged);
							}

							callaza_l_clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameNIC, callaza_i_sUserTablePrimaryKeyCZ, callaza_l_clsItems, this.CALLAZA_p_AdditiveValues);

							// A failed country update keeps that record's delete-on-close flag and
							// keeps the form out of OK mode.
							if (callaza_l_clsRecordResult.CALLAZA_p_IsError == true)
							{
								callaza_l_bDPHOK = false;
								this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
							}
							else
								callaza_i_bRecordOnlyEstablishedCZ = false;

							// The shared additive values are cleared after each country, so the
							// next record does not get "CZ" as its U_CALLAZA_KRAJ.
							this.CALLAZA_p_AdditiveValues.Clear();
						}

						// SK follows the same pattern with panes 2, 5 and 8 and the value "SK".
						if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "SK" || CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPHSK", false, false))
						{
							this.CALLAZA_p_AdditiveValues.Clear();
							this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KRAJ", callaza_i_sUserTableNameNIC, "U_CALLAZA_KRAJ", "SK");

							callaza_l_clsItems = new Base.Form.CALLAZA_Items(this);
							foreach (Base.Form.CALLAZA_Item callaza_l_clsItemChanged in this.CALLAZA_p_ItemsChanged)
							{
								if ((callaza_l_clsItemChanged.CALLAZA_p_SboItem.FromPane == 2 && callaza_l_clsItemChanged.CALLAZA_p_SboItem.ToPane == 2) ||
									(callaza_l_clsItemChanged.CALLAZA_p_SboItem.FromPane == 5 && callaza_l_clsItemChanged.CALLAZA_p_SboItem.ToPane == 5) ||
									(callaza_l_clsItemChanged.CALLAZA_p_SboItem.FromPane == 8 && callaza_l_clsItemChanged.CALLAZA_p_SboItem.ToPane == 8))
									callaza_l_clsItems.CALLAZA_m_Add(callaza_l_clsItemChanged);
							}

							callaza_l_clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameNIC, callaza_i_sUserTablePrimaryKeySK, callaza_l_clsItems, this.CALLAZA_p_AdditiveValues);

							if (callaza_l_clsRecordResult.CALLAZA_p_IsError == true)
							{
								callaza_l_bDPHOK = false;
								this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
							}
							else
								callaza_i_bRecordOnlyEstablishedSK = false;

							this.CALLAZA_p_AdditiveValues.Clear();
						}

						// PL is written only when DPHPL is permitted, using pane 4 and the value
						// "PL".
						if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPHPL", false, false))
						{
							this.CALLAZA_p_AdditiveValues.Clear();
							this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KRAJ", callaza_i_sUserTableNameNIC, "U_CALLAZA_KRAJ", "PL");

							callaza_l_clsItems = new Base.Form.CALLAZA_Items(this);
							foreach (Base.Form.CALLAZA_Item callaza_l_clsItemChanged in this.CALLAZA_p_ItemsChanged)
							{
								if (callaza_l_clsItemChanged.CALLAZA_p_SboItem.FromPane == 4 && callaza_l_clsItemChanged.CALLAZA_p_SboItem.ToPane == 4)
									callaza_l_clsItems.CALLAZA_m_Add(callaza_l_clsItemChanged);
							}

							callaza_l_clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameNIC, callaza_i_sUserTablePrimaryKeyPL, callaza_l_clsItems, this.CALLAZA_p_AdditiveValues);

							if (callaza_l_clsRecordResult.CALLAZA_p_IsError == true)
							{
								callaza_l_bDPHOK = false;
								this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
							}
							else
								callaza_i_bRecordOnlyEstablishedPL = false;

							this.CALLAZA_p_AdditiveValues.Clear();
						}

						// The form goes to OK mode only if every country update tried succeeded;
						// after an error it stays in its current mode.
						if (callaza_l_bDPHOK == true)
							this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;

						// A changed output folder tells the add-on to handle its user reports
						// again.
						if (this.CALLAZA_p_Items["CALLAZA_EOUT"].CALLAZA_p_ValueChanged)
							this.CALLAZA_p_AddOn.CALLAZA_m_HandleUserReports();
					}

					// Reloads the data and item values, even after a failed save, so the form
					// shows what the database now holds.
					this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
					this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

					// The add-on's cached values for VyberCislaUctov and KontrolaOpravneni are
					// read again from the database.
					this.CALLAZA_p_AddOn.CALLAZA_p_VyberCislaUctov = this.CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaAddonu("VyberCislaUctov");
					this.CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni = this.CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaAddonu("KontrolaOpravneni");
				}
			}
			else
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sValidationMessage, 1, "", "", "");
		}
		#endregion

		#region CALLAZA_m_AktivujHeslo()
		/// <summary>
		/// Aktivowanie formulara zmeny hesla.
		/// </summary>
		private void CALLAZA_m_AktivujHeslo()
		{
			// Opens the password form with this form as its parent.
			CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FPASS", this);
		}
		#endregion

		#region CALLAZA_m_SetFolder()
		/// <summary>
		/// Metóda na nastavenie výstupného priečinka aplikácie v závislosti od aktuálnych nastavení.
		/// </summary>
		private void CALLAZA_m_SetFolder()
		{
			try
			{
				// The folder dialog runs on its own STA thread because a folder browser needs a
				// single-threaded apartment; while it is open callaza_i_bThread is true and
				// closing the form is refused.
				Thread callaza_l_clsThread = new Thread(new ThreadStart(CALLAZA_m_ThreadSetFolder));
				callaza_l_clsThread.SetApartmentState(ApartmentState.STA);
				// Start returns at once, so this handler ends before the user has picked a folder.
				callaza_l_clsThread.Start();
			}
			catch (Exception callaza_a_ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SetFolder :: " + callaza_a_ex.Message);
			}			
		}
		#endregion

		#region CALLAZA_m_ThreadSetFolder()
		/// <summary>
		/// Metóda nastavenie výstupného priečinka aplikácie v samostatnom vlákne.
		/// </summary>
		private void CALLAZA_m_ThreadSetFolder()
		{
			try
			{
				// Set before the dialog opens so that a close request arriving while the dialog is
				// shown is blocked in CALLAZA_m_FORM_CLOSE_BeforeActionTRUE.
				callaza_i_bThread = true;

				// The dialog starts at the desktop and uses the CALLAZA_LOUT caption as its title
				// text.
				callaza_i_sOutFolder = CALLAZA_p_AddOn.CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder.Desktop, this.CALLAZA_p_Items["CALLAZA_LOUT"].CALLAZA_p_SboStaticText.Caption);

				// The path is written through CALLAZA_m_SetItemValue from the dialog thread, not
				// from the event handler.
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EOUT", callaza_i_sOutFolder);
			}
			catch (Exception callaza_a_exc)
			{
				this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFolder :: " + callaza_a_exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				// Always reset, even when the dialog or the write throws, so that closing the form
				// is allowed again.
				callaza_i_bThread = false;
			}
		}
		#endregion

		#region CALLAZA_m_ValidateNastavenie()
		/// <summary>
		/// Metóda na validáciu existencie položiek pre aktialny formulár.
		/// </summary>
		/// <returns>
		/// 		true: v prípade že validácia prebehla bez chyby
		/// 		false: v prípade že validácia neprebehla bez chyby
		///		</returns>
		private bool CALLAZA_m_ValidateNastavenie()
		{
			// Returns true whenever the try block completes; the shown code makes no item checks.
			bool callaza_l_bValid = false;

			try
			{
				callaza_l_bValid = true;
			}
			catch (Exception callaza_a_ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_ValidateNastavenie :: " + callaza_a_ex.Message);
			}

			return callaza_l_bValid;
		}
		#endregion

		#region CALLAZA_m_IsValidField()
		/// <summary>
		/// Metóda na validáciu existencie zvoleného poľa v pre aktialny formulár.
		/// </summary>
		/// <returns>Výsledok validácie.</returns>
		private bool CALLAZA_m_IsValidField(ComboBox callaza_a_sboComboBox, ref string callaza_a_sSelectDocField)
		{
			bool callaza_l_bValid = false;

			try
			{
				// Reloads the combo's valid values from the given query, with the third argument
				// of CALLAZA_m_SetItemValidValuesDB set to true.
				CALLAZA_m_SetItemValidValuesDB(callaza_a_sboComboBox, callaza_a_sSelectDocField, true);
			}
			catch (Exception callaza_a_ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_IsValidField :: " + callaza_a_ex.Message);
			}

			return callaza_l_bValid;
		}
		#endregion

		#region CALLAZA_m_HandleHSKDPH()
		/// <summary>
		/// Metóda na spracovanie položky CALLAZA_HSKDPH.
		/// </summary>
		/// <param name="callaza_a_sItemUID">UID položky.</param>
		private void CALLAZA_m_HandleHSKDPH(string callaza_a_sItemUID)
		{
			// When CALLAZA_HSKDPH is "Y", CALLAZA_CSKDB becomes mandatory, with the CALLAZA_LSKDB
			// caption as its error text, and CALLAZA_HSKOSS is enabled. For any other value,
			// CALLAZA_CSKDB is optional and CALLAZA_HSKOSS is reset and locked.
			if (this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
			{
				this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_MandatoryErrMsg = this.CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboStaticText.Caption;
				this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Mandatory = true;

				CALLAZA_m_SwitchItemEnable("CALLAZA_HSKOSS", true);
			}
			else
			{
				this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Mandatory = false;

				this.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value = false.ToString();
				CALLAZA_m_SwitchItemEnable("CALLAZA_HSKOSS", false);
			}
		}
		#endregion

		#region CALLAZA_m_HandleCSAB6()
		/// <summary>
		/// Metóda na spracovanie položky CALLAZA_CSAB6 podľa povolenia uzaverky.
		/// </summary>
		/// <returns>
		/// CALLAZA_l_bRetValue == true: v prípade ak všetko prebehlo bez chyby.
		/// CALLAZA_l_bRetValue == false: v prípade ak pri kontrole nastala chyba, poprípade je zakázaná kontrola povolenia.
		///		</returns>
		private bool CALLAZA_m_HandleCSAB6()
		{
			bool callaza_l_bRetValue = true;

			try
			{
				// Only template codes starting with "uzmuj" are checked; they need module UZMUJ,
				// and any other code passes.
				if (CALLAZA_p_Items["CALLAZA_CSAB6"].CALLAZA_p_Value.StartsWith("uzmuj"))
				{
					if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("UZMUJ", false, true))
					{
						callaza_l_bRetValue = false;
						// Rejection restores the value captured before the selection; during
						// CALLAZA_m_LoadForm that value is empty, so the item is cleared.
						CALLAZA_p_Items["CALLAZA_CSAB6"].CALLAZA_p_Value = callaza_i_sSablonaOld;
					}
				}
			}
			catch (Exception callaza_a_ex)
			{
				// An error counts as a rejection and is shown in a message box; the message uses a
				// different method name than this method.
				callaza_l_bRetValue = false;
				this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_HandleCSABPermitted: " + callaza_a_ex.Message, 1, "", "", "");
			}

			return callaza_l_bRetValue;
		}
		#endregion

		#endregion

	}



	#endregion
}
