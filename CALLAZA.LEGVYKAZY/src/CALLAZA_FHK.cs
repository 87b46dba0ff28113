using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using SAPbobsCOM;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
	public partial class CALLAZA_FHK: CALLAZA_Form
	{
		// Fields of the form; the constructor gives each its start value.
		private CALLAZA_AddOn callaza_i_clsAddOn;
		private CALLAZA_FVU callaza_i_clsFVU;
		private CALLAZA_Matrix callaza_i_clsMatrix;
		private DataSet callaza_i_dsHlavnaKniha;
		private DataTable callaza_i_dtUrovneUctov, callaza_i_dtVsetkyUcty, callaza_i_dtUctyMatrixu;
		private bool _bActiveFZPOB, callaza_i_bCSTRLoad, callaza_i_bCPRJLoad;
		private string callaza_i_sErrMsg, callaza_i_sSelectNastavenia, callaza_i_sSelectVsetkyUcty, callaza_i_sSelectUrovneUctov, callaza_i_sSelectVsetkyUctyRamcova,
			callaza_i_sSelectUrovneUctovRamcova, callaza_i_sSelectPopisy, callaza_i_sSelectOBPL, callaza_i_sSelectNazvyVybranychPobociek, callaza_i_sSelectOPRC,
			callaza_i_sSelectOPRJ, callaza_i_sSelectObdobie, callaza_i_sUrovenUctovMax, callaza_i_sUroven, callaza_i_sUcetOd, callaza_i_sUcetDo, callaza_i_sVyberCislaUctov,
			callaza_i_sZnakStlpecX, callaza_i_sPociatocnyStav, callaza_i_sTypVystupu, callaza_i_sUctovaOsnova, callaza_i_sUctovaOsnovaUcty, callaza_i_sMenaZostavy,
			callaza_i_sNameRpt, callaza_i_sLocation;
		private string[] callaza_i_aVybraneUcty;
		private Hashtable callaza_i_htParams, _htFParamsFZPOB, _htPob, callaza_i_htValueOld;

		#region Constructor
		public CALLAZA_FHK(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
			: base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_sErrMsg = string.Empty;

			// ------ Inicializacia SQL
			callaza_i_sSelectNastavenia = "";
			callaza_i_sSelectVsetkyUcty = "";
			callaza_i_sSelectUrovneUctov = "";
			callaza_i_sSelectVsetkyUctyRamcova = "";
			callaza_i_sSelectUrovneUctovRamcova = "";
			callaza_i_sSelectPopisy = "";
			callaza_i_sSelectOBPL = "";
			callaza_i_sSelectNazvyVybranychPobociek = "";
			callaza_i_sSelectOPRC = "";
			callaza_i_sSelectOPRJ = "";
			callaza_i_sSelectObdobie = "";

			// ------ Inicializacia
			callaza_i_sUrovenUctovMax = "";
			callaza_i_sUroven = string.Empty;
			// Three slots for marked account codes, matching the three report parameters
			// @SkupinyUctov1–3.
			callaza_i_aVybraneUcty = new string[3];
			callaza_i_sUcetOd = "";
			callaza_i_sUcetDo = "";
			callaza_i_sVyberCislaUctov = "1";        // Implicitne hodnoty SintetickyUcet
			callaza_i_sZnakStlpecX = "x";
			callaza_i_sPociatocnyStav = "";
			callaza_i_sTypVystupu = "";
			callaza_i_sUctovaOsnova = "";
			callaza_i_sUctovaOsnovaUcty = "";
			callaza_i_sMenaZostavy = "";
			callaza_i_sNameRpt = "";
			callaza_i_sLocation = "";
			callaza_i_htParams = new Hashtable();
			_htFParamsFZPOB = new Hashtable();
			_htPob = new Hashtable();

			//-------Premenne
			callaza_i_htValueOld = new Hashtable();

			// ------ Prenesenie parametrov
			this.callaza_i_clsAddOn = callaza_a_clsAddOn;

			// ------ Nastavenie sql prikazov
			CALLAZA_m_SettingFormSelects();

			// The first chart of accounts is the default.
			callaza_i_sUctovaOsnova = "1";
		}
		#endregion

		#region Metody
		private void CALLAZA_m_SettingFormSelects()
		{
			// Select na nastavenia
			callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 0);

			// Select pre kniznicu callaza_t_UctovaOsaUcty
			callaza_i_sSelectVsetkyUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);

			// Select pre kniznicu callaza_t_UctovaOsaUcty - najnizsi uroven
			callaza_i_sSelectUrovneUctov = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);

			// Select pre kniznicu callaza_t_UctovaOsaUcty
			callaza_i_sSelectVsetkyUctyRamcova = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);

			// Select pre kniznicu callaza_t_UctovaOsaUcty - najnizsi uroven
			callaza_i_sSelectUrovneUctovRamcova = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);

			// Select na popisy
			callaza_i_sSelectPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);

			//Select na pobocky
			callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
			callaza_i_sSelectNazvyVybranychPobociek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);

			// Select cenove strediska
			callaza_i_sSelectOPRC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);

			// Select projekty
			callaza_i_sSelectOPRJ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);

			// Select datumy
			callaza_i_sSelectObdobie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 10);
		}
		#endregion

		#region Properties
		// Get CALLAZA_AddOn (Cast)
		public new CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return callaza_i_clsAddOn;
			}
		}

		// Get CALLAZA_Bussiness (Cast)
		public new CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
			}
		}

		//Hodnota CB polozkova/ucetna
		public string CALLAZA_p_Polozkova
		{
			get
			{
				return CALLAZA_p_Items.Item("CALLAZA_HPOL").CALLAZA_p_ValueConverted;
			}
		}

		//Hodnota CB celkove sucty
		public bool CALLAZA_p_ZobrazitCelkoveSucty
		{
			get
			{
				return CALLAZA_p_Items.Item("CALLAZA_HCSHK").CALLAZA_p_ValueConverted == "Y" ? true : false;
			}
		}

		//Hodnota CB - zobraz obrat MD, DAL
		public bool CALLAZA_p_ZobrazMaDatDal
		{
			get
			{
				if (CALLAZA_p_Items.Item("CALLAZA_HMDD").CALLAZA_p_ValueConverted == "Y")
					return true;
				else
					return false;
			}
		}

		// Hodnota CB ignorovanie uprav
		public string CALLAZA_p_IgnorovanieUprav
		{
			get
			{
				if (CALLAZA_p_Items.Item("CALLAZA_HIU").CALLAZA_p_ValueConverted == "Y")
					return "Y";
				else
					return "N";
			}
		}

		// Hodnota CB Nazov cudzieho jazyka na HL
		public string CALLAZA_p_NazovCudziJazyk
		{
			get
			{
				if (CALLAZA_p_Items.Item("CALLAZA_HNCJ").CALLAZA_p_ValueConverted == "Y")
					return "Y";
				else
					return "N";
			}
		}

		// Vyber cisla uctov
		public string CALLAZA_p_VyberCislaUctov
		{
			set
			{
				callaza_i_sVyberCislaUctov = value;
			}
			get
			{
				return callaza_i_sVyberCislaUctov;
			}
		}

		// Get FParamsFZPOB
		public Hashtable CALLAZA_p_FParamsFZPOB
		{
			get
			{
				return _htFParamsFZPOB;
			}
		}

		// Set ActivFZPOB
		public bool CALLAZA_p_ActiveFZPOB
		{
			set
			{
				_bActiveFZPOB = value;
			}
		}
		#endregion

		#region Handlery
		protected override void CALLAZA_m_FormLoadEvent()
		{
			CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();  // Event form
		}

		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_CM":
				case "CALLAZA_CY":
					CALLAZA_m_SetYear();
					break;
				case "CALLAZA_CUR":
					callaza_i_sUroven = CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value; // Urovne sa napln po znova len uroven sa neskor vyuzije
					CALLAZA_m_NaplnMatrixMUCT(callaza_i_sUroven, false); // Napln matrix uctov pre novu uroven
					break;
				case "CALLAZA_CSTR":
					if (pVal.ItemChanged)
					{
						// Ak som si stredisko nevybral povol zobrazit vsetky stredisky ak som stredisko vybral zakaz zobranie vsetkych stredisiek
						if (CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value == "")
						{
							CALLAZA_m_SwitchItemEnable("CALLAZA_HZSTR", true);
						}
						else
						{
							CALLAZA_p_Items.Item("CALLAZA_HZSTR").CALLAZA_p_Value = "N";
							CALLAZA_m_SwitchItemEnable("CALLAZA_HZSTR", false);
						}
					}
					break;
				default:
					break;
			}
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_BPRNT":

					CALLAZA_m_GenerujCryslatR();
					break;
				case "CALLAZA_HUCT":
					// Uz sa fixne nastavuje uroven uctov
					CALLAZA_m_HandleHUCT(false);
					break;
				case "CALLAZA_BHL":
					callaza_i_clsFVU = (CALLAZA_FVU)CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVU", this, true);
					callaza_i_clsFVU.CALLAZA_p_UcetOd = callaza_i_sUcetOd;
					callaza_i_clsFVU.CALLAZA_p_UcetDo = callaza_i_sUcetDo;
					break;
				case "CALLAZA_OPSUO": // Počiatočný stav v ročnom období
					callaza_i_sPociatocnyStav = "1";
					break;
				case "CALLAZA_OPSSO": // Počiatočný stav v skutočnom období
					callaza_i_sPociatocnyStav = "2";
					break;
				case "CALLAZA_OTVNV": // Typ výstupu štandardný
					callaza_i_sTypVystupu = "";
					break;
				case "CALLAZA_OTVNS": // Typ výstupu v nadväznosti prenesieme počiatočný stav
					callaza_i_sTypVystupu = "_S";
					break;
				case "CALLAZA_OTVE": // Typ výstupu v nadväznosti prenesieme počiatočný stav a nezobrazuju sa nulove ucty
					callaza_i_sTypVystupu = "_E";
					break;
				case "CALLAZA_OUOU": // Účtovná osnova účtovná
					callaza_i_sUctovaOsnova = "1";
					// The level list and accounts are reloaded only when specific accounts are
					// being picked; otherwise the new chart is just remembered.
					if (CALLAZA_p_Items.Item("CALLAZA_HUCT").CALLAZA_p_Value == "Y") // Ak je zaznaceny checkbox vyber konkretnych uctov
					{
						CALLAZA_m_NaplUrovneUctov();
						CALLAZA_m_NacitajUcty();
					}
					break;
				case "CALLAZA_OUOR": // Účtovná osnova rámcová
					callaza_i_sUctovaOsnova = "2";
					if (CALLAZA_p_Items.Item("CALLAZA_HUCT").CALLAZA_p_Value == "Y") // Ak je zaznaceny checkbox vyber konkretnych uctov
					{
						CALLAZA_m_NaplUrovneUctov();
						CALLAZA_m_NacitajUcty();
					}
					break;
				case "CALLAZA_OFM": // Mena zostavy - miestna
					callaza_i_sMenaZostavy = "1";
					break;
				case "CALLAZA_OSM": // Mena zostavy - systemova
					callaza_i_sMenaZostavy = "2";
					break;
				case "CALLAZA_BPob":
					m_GetFZPOB();
					break;
				case "CALLAZA_HPob":
					if (CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_SboCheckBox.Checked)
						m_GetFZPOB();
					// Ak skontrolujem fpob a necham v tom stave vymazem hash tabulku 
					else
						_htPob.Clear();
					break;
				default:
					break;
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_EDT":
				case "CALLAZA_EDF":
					if (pVal.ItemChanged)
					{
						// An invalid date puts back the last valid value stored in
						// callaza_i_htValueOld; a valid one is stored there and disables year and
						// month, so a hand-edited date is not overwritten by them.
						if (!CALLAZA_p_Bussiness.m_VerifySqlDateTime(CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted, out callaza_i_sErrMsg))
						{
							if (callaza_i_sErrMsg != "")
							{
								CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
							}
							CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted = callaza_i_htValueOld[pVal.ItemUID].ToString();
						}
						else
						{
							CALLAZA_p_Items.Item("CALLAZA_CY").CALLAZA_p_SboItem.Enabled = false;
							CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_SboItem.Enabled = false;

							callaza_i_htValueOld[pVal.ItemUID] = CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted;
						}
					}
					break;
				default:
					break;

			}
			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					case "CALLAZA_CSTR":
						// The cost-centre list is read from the database only on the first click;
						// later clicks reuse the loaded values.
						if (callaza_i_bCSTRLoad) break;
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_CLICK_BeforeActionTRUE_01");
						CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);
						CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CSTR").CALLAZA_p_SboComboBox, callaza_i_sSelectOPRC);
						callaza_i_bCSTRLoad = true;
						break;
					case "CALLAZA_CPRJ":
						if (!callaza_i_bCPRJLoad)
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_CLICK_BeforeActionTRUE_01");
							CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);
							CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CPRJ").CALLAZA_p_SboComboBox, callaza_i_sSelectOPRJ);
							callaza_i_bCPRJLoad = true;
						}
						break;
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				// Runs even when the combo was already loaded, so CALLAZA_m_LoadingEnd is called
				// on every click of these items.
				CALLAZA_m_LoadingEnd();
			}
			base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_MUCT":
					if (pVal.ColUID == "Col1" && pVal.Row > 0)
					{
						// Ak som nekliklol ani na znak tyko na item nastav x alebo ""
						callaza_i_sZnakStlpecX = "";
						// Clicking an unmarked row marks it and all its descendants; clicking a
						// marked row clears its descendants and also its ancestors.
						if (callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row) != "x")
						{
							CALLAZA_m_ZnaceniePodradenychUctov(pVal.Row, "x");
						}
						else
						{
							CALLAZA_m_ZnaceniePodradenychUctov(pVal.Row, "");
							CALLAZA_m_OdznacenieNadradenychUctov(pVal.Row, "");
						}
					}
					else if (pVal.ColUID == "Col1" && pVal.Row == 0)
					{
						CALLAZA_m_OznacenieVsetkychUctov();
					}
					break;
			}
			base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// Set by the branch-selection form when it closes; the flag is cleared first so
				// later activations do not reread the same data.
				if (_bActiveFZPOB)
				{
					//Reset parameters
					_bActiveFZPOB = false;
					CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_ValueConverted = "N";
					CALLAZA_p_Items.Item("CALLAZA_EPob").CALLAZA_p_ValueConverted = "";

					//Input data
					Hashtable htTmp = (Hashtable)_htFParamsFZPOB["DATA"];
					// Branch keys are sorted and shown joined with "|", for example "01|02|05";
					// with no branch picked the checkbox stays unchecked.
					if (htTmp.Count > 0)
					{
						//Sort pobocku
						ArrayList Keys = new ArrayList(htTmp.Keys);
						Keys.Sort();

						int i = 0;
						string Value = "";
						foreach (string key in Keys)
						{
							i++;
							Value += key + "|";
						}
						if (Value != "")
							Value = Value.Substring(0, Value.Length - 1);
						CALLAZA_p_Items.Item("CALLAZA_EPob").CALLAZA_p_ValueConverted = Value;
						CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_ValueConverted = "Y";
					}

				}
			}
			catch { }
			base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region Metody

		private void CALLAZA_m_LoadForm()
		{
			string sDay = "";
			string sYear = "";
			try
			{
				// Nastavenie toolbaru
				CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

				// Nastav matrix uctov
				callaza_i_clsMatrix = CALLAZA_p_Matrixes.Item("CALLAZA_MUCT");

				// Načist nastavenia
				CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);
				CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

				sDay = DateTime.Today.Month.ToString();
				sYear = DateTime.Today.Year.ToString();
				// Month is padded to two digits, for example 3 becomes "03", so year plus month
				// forms a YYYYMM value such as "202403".
				if (sDay.Length == 1)
					sDay = "0" + sDay;
				CALLAZA_p_Items.Item("CALLAZA_CY").CALLAZA_p_Value = sYear;
				CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value = sDay;
				CALLAZA_m_SetYear();

				// Nastav prazdnu hodnotu pre comboBox stredisko a projekt
				CALLAZA_p_Items.Item("CALLAZA_CSTR").CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));
				CALLAZA_p_Items.Item("CALLAZA_CPRJ").CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));

				// Vyber prvu polozku v combobox CALLAZA_CTU
				CALLAZA_p_Items.Item("CALLAZA_CTU").CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);

				//Handle checkbox
				CALLAZA_m_HandleHUCT(true);

				// ------ Zapnutie volby systemovej meny
				if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != CALLAZA_p_AddOn.CALLAZA_p_SystemCurrency)
					CALLAZA_p_Items.Item("CALLAZA_OSM").CALLAZA_p_SboItem.Enabled = true;

				//Check existenciu pobocke
				if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
				{
					CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_SboItem.Visible = true;
					CALLAZA_p_Items.Item("CALLAZA_BPob").CALLAZA_p_SboItem.Visible = true;
				}
				else
				{
					CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_SboItem.Visible = false;
					CALLAZA_p_Items.Item("CALLAZA_BPob").CALLAZA_p_SboItem.Visible = false;
				}

				// Musim ulozit hodnoty pre validate a neskor ich reslovat pre item od do datuma
				callaza_i_htValueOld.Add("CALLAZA_EDF", CALLAZA_p_Items.Item("CALLAZA_EDF").CALLAZA_p_ValueConverted);
				callaza_i_htValueOld.Add("CALLAZA_EDT", CALLAZA_p_Items.Item("CALLAZA_EDT").CALLAZA_p_ValueConverted);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		private void CALLAZA_m_HandleHUCT(bool callaza_a_bLoad)
		{
			try
			{
				// Moves the focus to the month combo when the user clicks the checkbox, but not
				// while the form is loading.
				if (!callaza_a_bLoad) CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CM";        // Focus na item

				if (CALLAZA_p_Items.Item("CALLAZA_HUCT").CALLAZA_p_Value == "Y")
				{
					// Ak sa zmenil ucot osnova pri ostatnych krokoch ale stale je vyplneny checkbox tak nacitam ucty pre novu osnovu
					if (callaza_i_sUctovaOsnovaUcty != callaza_i_sUctovaOsnova)
					{
						CALLAZA_m_NaplUrovneUctov();
						CALLAZA_m_NacitajUcty();
					}
					callaza_i_clsMatrix.CALLAZA_p_SboItem.Visible = true;
					CALLAZA_p_Items.Item("CALLAZA_CUR").CALLAZA_p_SboItem.Visible = true;   //Uroven
					CALLAZA_p_Items.Item("CALLAZA_BHL").CALLAZA_p_SboItem.Visible = true;   //Vyber ucotv
				}
				else
				{
					callaza_i_clsMatrix.CALLAZA_p_SboItem.Visible = false;
					CALLAZA_p_Items.Item("CALLAZA_CUR").CALLAZA_p_SboItem.Visible = false;   //Uroven
					CALLAZA_p_Items.Item("CALLAZA_BHL").CALLAZA_p_SboItem.Visible = false;   //Vyber ucotv
				}
			}
			catch (Exception e)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_HandleHUCT :: " + e.Message);
			}
		}

		// Nastavi value pre item CALLAZA_EDF a CALLAZA_EDT pri zmene CALLAZA_CY alebo CALLAZA_CM
		private void CALLAZA_m_SetYear()
		{
			// Datum od
			try
			{
				//Zisti ci uzivatel nema nejake pociatocne obdobie ak ano score obdobie inak je to 0101 daneho roku
				string sDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectObdobie.Replace("callaza_RokMesiac", CALLAZA_p_Items.Item("CALLAZA_CY").CALLAZA_p_Value + CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value)));

				if (sDate == "")
					sDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items.Item("CALLAZA_CY").CALLAZA_p_Value + "0101");

				CALLAZA_p_Items.Item("CALLAZA_EDF").CALLAZA_p_Value = sDate;

				CALLAZA_m_SetMonth();
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		// Nastavi value pre item CALLAZA_EDT podla CALLAZA_CY a CALLAZA_CM
		private void CALLAZA_m_SetMonth()
		{
			try
			{
				// Test na priestupny rok
				int iDaysInMonth = DateTime.DaysInMonth(Int32.Parse(CALLAZA_p_Items.Item("CALLAZA_CY").CALLAZA_p_Value), Int32.Parse(CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value));

				// ------ Nastav pre datumy "MM/DD/YYYY formatu"
				CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

				// ------ Nastav valuev datum HL do (medzi dvoma datami)
				String sDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items.Item("CALLAZA_CY").CALLAZA_p_Value + CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value + iDaysInMonth.ToString());
				CALLAZA_p_Items.Item("CALLAZA_EDT").CALLAZA_p_Value = sDate;
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		private void CALLAZA_m_NaplnMatrixMUCT(string callaza_a_sUroven, bool callaza_a_bLoadForm)
		{
			// Parsed before the try so a level that is not a number throws without the form-name
			// prefix; the value itself is not used further.
			int iUroventInt = Int32.Parse(callaza_a_sUroven);
			try
			{
				if (!callaza_a_bLoadForm)
				{
					CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
				}

				// Kopirovanie datatable kde sa budu mazat urovne ktore sa nemaju zobrazit v matrixi
				callaza_i_dtUctyMatrixu = callaza_i_dtVsetkyUcty.Copy();
				// Rows of the deeper levels are removed from the copy, so the matrix is filled
				// from the copy without the deeper levels.
				DataRow[] dr = callaza_i_dtUctyMatrixu.Select(String.Concat("Levels>", callaza_a_sUroven));

				foreach (DataRow row in dr)
				{
					row.Delete();
				}
				callaza_i_dtUctyMatrixu.AcceptChanges();

				// The form stays frozen while the matrix is rebuilt so it is redrawn once; if the
				// rebuild throws it is not unfrozen here.
				CALLAZA_p_SboForm.Freeze(true);
				callaza_i_clsMatrix.CALLAZA_m_Clear();
				callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataTable(callaza_i_dtUctyMatrixu);
				callaza_i_clsMatrix.CALLAZA_m_Update();
				CALLAZA_p_SboForm.Freeze(false);

				if (!callaza_a_bLoadForm)
					CALLAZA_m_LoadingEnd();
			}
			catch (Exception e)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplnMatrixMUCT :: " + e.Message);
			}
			finally
			{
				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		private void CALLAZA_m_NaplUrovneUctov()
		{
			try
			{
				switch (callaza_i_sUctovaOsnova)
				{
					case "1":
						callaza_i_dtUrovneUctov = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectUrovneUctov);
						break;
					case "2":
						callaza_i_dtUrovneUctov = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectUrovneUctovRamcova);
						break;
					default:
						break;
				}

				// Clears the level combo entries one by one from index 0 before refilling, so
				// levels from the other chart do not remain.
				while (CALLAZA_p_Items.Item("CALLAZA_CUR").CALLAZA_p_SboComboBox.ValidValues.Count > 0)
				{
					CALLAZA_p_Items.Item("CALLAZA_CUR").CALLAZA_p_SboComboBox.ValidValues.Remove(0, BoSearchKey.psk_Index);
				}

				if (callaza_i_dtUrovneUctov.Rows.Count > 0)
				{
					string sTmp;

					foreach (DataRow row in callaza_i_dtUrovneUctov.Rows)
					{
						sTmp = row[0].ToString();
						CALLAZA_p_Items.Item("CALLAZA_CUR").CALLAZA_p_SboComboBox.ValidValues.Add(sTmp, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_02"));
					}

					//Mysli sa na to naprogramvane, pridanim prveho tak sa pri najdenom combo nastavi zobrazenie na prvy parameter.
					CALLAZA_p_Items.Item("CALLAZA_CUR").CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_CUR").CALLAZA_p_SboComboBox.ValidValues.Item(0).Value;
					// The highest level is taken from the last row, assuming the select returns
					// levels in ascending order; it is used when a From–To range is marked so
					// every account is visible.
					callaza_i_sUrovenUctovMax = callaza_i_dtUrovneUctov.Rows[callaza_i_dtUrovneUctov.Rows.Count - 1]["Levels"].ToString();
				}
			}
			catch (Exception e)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplUrovneUctov :: " + e.Message);
			}
		}

		private void CALLAZA_m_NacitajUcty()
		{
			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

				//Kkopirovanie uctov do pomocnej tablicky a pridanie hodnot ktore budeme updatovat pri caze
				callaza_i_sVyberCislaUctov = CALLAZA_p_AddOn.CALLAZA_p_VyberCislaUctov;
				// Remembers which chart of accounts the loaded accounts belong to, so
				// CALLAZA_m_HandleHUCT reloads only when the chart has changed.
				callaza_i_sUctovaOsnovaUcty = callaza_i_sUctovaOsnova;

				switch (callaza_i_sUctovaOsnova)
				{
					case "1":
						callaza_i_dtVsetkyUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectVsetkyUcty);
						break;
					case "2":
						callaza_i_dtVsetkyUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectVsetkyUctyRamcova);
						break;
				}

				//Nastav pocitadlo riadku do pcomocnej datatable kvoli spatnamu najdeniu row v matrixi
				for (int i = 0; i < callaza_i_dtVsetkyUcty.Rows.Count; i++)
				{
					// S_Row is a 1-based position stored on each row; the matrix and the marking
					// code use it to find their way back to the same row in this table.
					callaza_i_dtVsetkyUcty.Rows[i]["S_Row"] = i + 1;
				}

				// When levels exist the matrix starts at the first (lowest) level listed;
				// otherwise level 1 is used.
				if (callaza_i_dtUrovneUctov.Rows.Count > 0)
				{
					CALLAZA_m_NaplnMatrixMUCT(callaza_i_dtUrovneUctov.Rows[0]["Levels"].ToString(), true);
				}
				else
				{
					CALLAZA_m_NaplnMatrixMUCT("1", true);
				}
			}
			catch (Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NacitajUcty :: " + ex.Message);
			}
			finally
			{
				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		// Matrix metody - Ak najdem nejaky Row v matrixi s takym codom v datatable s kniznicou vsetkych uctov tak ho oznacknem x
		private void CALLAZA_m_ZnaceniePodradenychUctov(int callaza_a_iRowMatrix, string callaza_a_sZnak)
		{
			String sFatherAccCode = string.Empty;
			DataTable dtTabulkaUctov = callaza_i_dtVsetkyUcty.Clone();
			DataTable dtUctyPodradene = callaza_i_dtVsetkyUcty.Clone();
			DataRow rowTemp;

			// Col0 of the matrix holds S_Row, which is the 1-based position in
			// callaza_i_dtVsetkyUcty, so subtracting 1 gives the row index there.
			int iVsetkyRowUcty = Int32.Parse(callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col0", callaza_a_iRowMatrix)) - 1;
			callaza_i_dtVsetkyUcty.Rows[iVsetkyRowUcty]["S_Mark"] = callaza_a_sZnak;
			callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", callaza_a_iRowMatrix, callaza_a_sZnak);

			// Cyklus na nahadzovanie hodnot do hlady Sync podradenych uctov
			sFatherAccCode = callaza_i_dtVsetkyUcty.Rows[iVsetkyRowUcty]["AcctCode_Account"].ToString();
			dtTabulkaUctov.Rows.Clear();
			foreach (DataRow rowTabulkaUctov in callaza_i_dtVsetkyUcty.Select(String.Concat("FatherNum='", sFatherAccCode, "'")))
			{
				rowTemp = dtTabulkaUctov.NewRow();
				foreach (DataColumn col in dtTabulkaUctov.Columns)
				{
					rowTemp[col.ColumnName] = rowTabulkaUctov[col.ColumnName];
				}
				dtTabulkaUctov.Rows.Add(rowTemp);
			}

			//Rekurzivna metoda prech tento datatable az  kym nenajde Items v datatable
			while (dtTabulkaUctov.Rows.Count > 0)
			{
				dtUctyPodradene.Rows.Clear();
				foreach (DataRow rowDtSyncUcty in dtTabulkaUctov.Rows)
				{
					sFatherAccCode = rowDtSyncUcty["AcctCode_Account"].ToString();
					callaza_i_dtVsetkyUcty.Rows[Int32.Parse(rowDtSyncUcty["S_Row"].ToString()) - 1]["S_Mark"] = callaza_a_sZnak;
					// Only matrix rows below the clicked row are searched, because child accounts
					// are listed after their parent; matrix row i matches row i-1 of
					// callaza_i_dtUctyMatrixu.
					for (int i = callaza_a_iRowMatrix + 1; i <= (callaza_i_dtUctyMatrixu.Rows.Count); i++)
					{
						if (callaza_i_dtUctyMatrixu.Rows[i - 1]["AcctCode_Account"].ToString() == sFatherAccCode)
						{
							callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", i, callaza_a_sZnak);
						}
					}

					foreach (DataRow rowDtSyncUctyPodradene in callaza_i_dtVsetkyUcty.Select(String.Concat("FatherNum='", sFatherAccCode, "'")))
					{
						rowTemp = dtUctyPodradene.NewRow();
						foreach (DataColumn col in dtUctyPodradene.Columns)
						{
							rowTemp[col.ColumnName] = rowDtSyncUctyPodradene[col.ColumnName];
						}
						dtUctyPodradene.Rows.Add(rowTemp);
					}
				}
				dtTabulkaUctov.Rows.Clear();
				// A copy is taken because dtUctyPodradene is cleared at the start of the next
				// pass.
				dtTabulkaUctov = dtUctyPodradene.Copy();
			}
		}

		// metoda na odznacovanie nadradenych uctov
		private void CALLAZA_m_OdznacenieNadradenychUctov(int callaza_a_iRowMatrix, string callaza_a_sZnak)
		{
			string sFatherAccCode = string.Empty;
			DataRow rowUctyNadradene = null;
			DataRow rowUctyNadradeneTmp = null;

			int iVsetkyRowUcty = Int32.Parse(callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col0", callaza_a_iRowMatrix)) - 1;

			// cyklus na najdenie nadradenych uctov pridanim do hladnej tabulky
			sFatherAccCode = callaza_i_dtVsetkyUcty.Rows[iVsetkyRowUcty]["FatherNum"].ToString();

			// If several rows match, the last one is used; if none match there is no parent and
			// the loop does not run.
			foreach (DataRow rowTabulkaUctov in callaza_i_dtVsetkyUcty.Select(String.Concat("AcctCode_Account='", sFatherAccCode, "'")))
			{
				rowUctyNadradene = rowTabulkaUctov;
			}

			// Climbs from the clicked account to the root through FatherNum, clearing the mark of
			// every ancestor, so a parent never stays marked while one of its children is
			// unmarked.
			while (rowUctyNadradene != null)
			{
				rowUctyNadradeneTmp = null;
				callaza_i_dtVsetkyUcty.Rows[Int32.Parse(rowUctyNadradene["S_Row"].ToString()) - 1]["S_Mark"] = callaza_a_sZnak;
				// Parents come before their children in the matrix, so only rows above the clicked
				// row are searched.
				for (int i = callaza_a_iRowMatrix - 1; i >= 1; i--)
				{
					if (callaza_i_dtUctyMatrixu.Rows[i - 1]["AcctCode_Account"].ToString() == sFatherAccCode)
					{
						callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", i, callaza_a_sZnak);
					}
				}

				sFatherAccCode = callaza_i_dtVsetkyUcty.Rows[Int32.Parse(rowUctyNadradene["S_Row"].ToString()) - 1]["FatherNum"].ToString();
				foreach (DataRow rowTabulkaUctov in callaza_i_dtVsetkyUcty.Select(String.Concat("AcctCode_Account='", sFatherAccCode, "'")))
				{
					rowUctyNadradeneTmp = rowTabulkaUctov;
				}

				rowUctyNadradene = rowUctyNadradeneTmp;
			}
		}

		// Metoda pre oznacnie vsetkych uctov
		private void CALLAZA_m_OznacenieVsetkychUctov()
		{
			try
			{
				CALLAZA_p_SboForm.Freeze(true);

				// The column-header click toggles: the current character is applied and the
				// opposite one is stored for the next click. Because it starts as "x", the first
				// header click marks everything.
				string sZnak = callaza_i_sZnakStlpecX;
				callaza_i_sZnakStlpecX = (callaza_i_sZnakStlpecX == "") ? "x" : "";
				foreach (DataRow row in callaza_i_dtVsetkyUcty.Rows)
				{
					row["S_Mark"] = sZnak;
				}

				for (int i = 1; i <= callaza_i_clsMatrix.CALLAZA_m_RowsCount(); i++)
				{
					callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", i, sZnak);
				}

				callaza_i_clsMatrix.CALLAZA_m_Update();

				CALLAZA_p_SboForm.Freeze(false);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		// Metoda naplni pole oznacenymi uctami - ak vratim true pokracujem s tlacou Hlavnej knihy
		private bool CALLAZA_m_VyberUctov(string callaza_a_sZnaky)
		{
			bool Return = false;
			string sTmp = string.Empty;
			string sZatvorky = string.Empty;

			int i = 0;

			callaza_i_sErrMsg = string.Empty;

			// Vynulovanie
			for (int j = 0; j < callaza_i_aVybraneUcty.Length; j++)
			{
				callaza_i_aVybraneUcty[j] = string.Empty;
			}

			// Priradenie označených účtov 
			foreach (DataRow row in callaza_i_dtVsetkyUcty.Select("S_Mark='x'"))
			{
				sTmp = String.Concat(sZatvorky, "N", callaza_a_sZnaky, row["AcctCode_Account"].ToString(), callaza_a_sZnaky);
				// Each report parameter holds under 3000 characters of quoted account codes; when
				// the next code does not fit it starts the next of the three slots. With code
				// "501" and quote "'" the first piece is "N'501'" (6 characters) and each later
				// one ",N'502'" (7 characters).
				if ((callaza_i_aVybraneUcty[i].Length + sTmp.Length) < 3000)    // Kontrola na max dlzku stringu na prenasanie uctov do parametra zostavy
				{
					callaza_i_aVybraneUcty[i] += sTmp;
				}
				else
				{
					i++;
					// ak prejdem array kym naplnim vsety techo 3 arrayov tak error
					if (i.Equals(callaza_i_aVybraneUcty.Length))
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_VyberUctov_01");
						break;
					}
					// The first code in a new slot gets no leading comma, so each slot is a
					// complete list by itself.
					sZatvorky = string.Empty;
					sTmp = String.Concat(sZatvorky, "N", callaza_a_sZnaky, row["AcctCode_Account"].ToString(), callaza_a_sZnaky);
					callaza_i_aVybraneUcty[i] += sTmp;
				}
				sZatvorky = ",";
			}

			// True only when all marked accounts fit into the three slots; with no account marked
			// it stays at slot 0 and returns true with all slots empty.
			if (i < callaza_i_aVybraneUcty.Length)
				Return = true;

			return Return;
		}

		private void CALLAZA_m_GenerujCryslatR()
		{
			bool bPokracovat = true;
			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
				//Vynuluj pole selected ramcovych uctov
				for (int j = 0; j < callaza_i_aVybraneUcty.Length; j++)
				{
					callaza_i_aVybraneUcty[j] = string.Empty;
				}

				//Vyber/nacitaj z matrixu ucty 
				if (CALLAZA_p_Items.Item("CALLAZA_HUCT").CALLAZA_p_Value == "Y")
					bPokracovat = CALLAZA_m_VyberUctov("'");

				if (bPokracovat)
				{
					//HashTable pre tlacovu procedura
					Hashtable htParams = new Hashtable();

					htParams.Add("Schema@", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
					htParams.Add("@CurrentSchema", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
					htParams.Add("@DateFrom", CALLAZA_p_Items.Item("CALLAZA_EDF").CALLAZA_p_ValueConverted);
					htParams.Add("@DateTo", CALLAZA_p_Items.Item("CALLAZA_EDT").CALLAZA_p_ValueConverted);
					htParams.Add("@NulRiadok", CALLAZA_p_Items.Item("CALLAZA_HNUL").CALLAZA_p_Value);
					htParams.Add("@Stredisko", CALLAZA_p_Items.Item("CALLAZA_CSTR").CALLAZA_p_Value);
					htParams.Add("@Projekt", CALLAZA_p_Items.Item("CALLAZA_CPRJ").CALLAZA_p_Value);
					// Empty slots are still passed, so the report always receives all three
					// parameters.
					htParams.Add("@SkupinyUctov1", callaza_i_aVybraneUcty[0]);
					htParams.Add("@SkupinyUctov2", callaza_i_aVybraneUcty[1]);
					htParams.Add("@SkupinyUctov3", callaza_i_aVybraneUcty[2]);
					htParams.Add("@PociatocneStavy", callaza_i_sPociatocnyStav);
					htParams.Add("@IgnorovanieUprav", CALLAZA_p_IgnorovanieUprav);
					htParams.Add("@NazovCudziJazyk", CALLAZA_p_NazovCudziJazyk);
					htParams.Add("@SyntetickeUcty", callaza_i_sUctovaOsnova);
					htParams.Add("@p_Ucty", CALLAZA_p_Items.Item("CALLAZA_CTU").CALLAZA_p_Value);
					htParams.Add("@p_Lng", CALLAZA_Lang.CALLAZA_p_MessagesLng);
					htParams.Add("@MenaZostavy", callaza_i_sMenaZostavy);
					if (CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_ValueConverted == "Y")
					{
						htParams.Add("@p_Pobocky", m_SetValueFZPOB(_htPob));
					}
					else
					{
						htParams.Add("@p_Pobocky", "");
					}

					htParams.Add("@p_PoStrediskach", CALLAZA_p_Items.Item("CALLAZA_HZSTR").CALLAZA_p_Value);

					DataRow row = null;

					// Dataset pre zostavu datum od do + Polozkova/Ucetni zostava ?
					callaza_i_dsHlavnaKniha = CALLAZA_p_Bussiness.CALLAZA_m_CreateDataSetFromXSDSchema(String.Concat(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath, (CALLAZA_p_Polozkova == "Y") ? "CALLAZA_HlavnaKnihaPolozkova" : "CALLAZA_HlavnaKniha", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension));

					// Data do premennych
					string sNamePrintingHeader = "";
					string sAdress = "";
					string sDecimal = "";
					CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref sNamePrintingHeader);
					CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref sAdress);
					CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sDecimal);
					// Data do SQL formatu
					row = callaza_i_dsHlavnaKniha.Tables["HlavnaKniha"].NewRow();
					row["UctoJedn"] = sNamePrintingHeader;
					// Line breaks in the company address are turned into commas so it fits on one
					// line.
					row["Sidlo"] = sAdress.Replace("\r", ", ");
					row["DateYearFrom"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Items.Item("CALLAZA_EDF").CALLAZA_p_Value, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
					row["DateYearTo"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Items.Item("CALLAZA_EDT").CALLAZA_p_Value, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
					// The code is joined to its description with " - " unless the description is
					// the localized text used for the empty choice.
					row["Stredisko"] = CALLAZA_p_Items.Item("CALLAZA_CSTR").CALLAZA_p_Value + (
						CALLAZA_p_Items.Item("CALLAZA_CSTR").CALLAZA_p_ComboDescription.Equals(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacHlavnaKniha", "CALLAZA_m_TlacHlavnaKniha_01")) ?
							"" : " - ") + CALLAZA_p_Items.Item("CALLAZA_CSTR").CALLAZA_p_ComboDescription;
					row["Projekt"] = CALLAZA_p_Items.Item("CALLAZA_CPRJ").CALLAZA_p_Value + (
						CALLAZA_p_Items.Item("CALLAZA_CPRJ").CALLAZA_p_ComboDescription.Equals(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacHlavnaKniha", "CALLAZA_m_TlacHlavnaKniha_01")) ?
							"" : " - ") + CALLAZA_p_Items.Item("CALLAZA_CPRJ").CALLAZA_p_ComboDescription;
					// The accounts label uses one message text when no account is selected and
					// another when a selection exists.
					row["Ucty"] = callaza_i_aVybraneUcty[0].Equals(string.Empty) ?
								  CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacHlavnaKniha", "CALLAZA_m_TlacHlavnaKniha_01") :
								  CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacHlavnaKniha", "CALLAZA_m_TlacHlavnaKniha_02");
					// Throws if the decimal-places setting is not a whole number.
					row["SumDec"] = Int32.Parse(sDecimal);
					row["ZobrazSpolu"] = CALLAZA_p_ZobrazitCelkoveSucty;
					row["ZobrazMaDatDal"] = CALLAZA_p_ZobrazMaDatDal;
					row["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
					row["Mena"] = (callaza_i_sMenaZostavy == "2" ? CALLAZA_p_AddOn.CALLAZA_p_SystemCurrency : CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

					if (CALLAZA_p_Items.Item("CALLAZA_HPob").CALLAZA_p_ValueConverted == "Y")
					{
						DataTable dtPobocky = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectNazvyVybranychPobociek.Replace("callaza_parameter", m_SetValueFZPOB(_htPob)));
						if (dtPobocky.Rows.Count > 0)
						{
							string sTmp = "";
							foreach (DataRow rowPobocky in dtPobocky.Rows)
							{
								sTmp = sTmp + ((sTmp != "") ? ", " : "") + rowPobocky["BPLName"].ToString();
							}
							row["Pobocka"] = sTmp;
						}
					}
					else
						row["Pobocka"] = "";

					callaza_i_dsHlavnaKniha.Tables["HlavnaKniha"].Rows.Add(row);


					// READ DATA - Popisy pre zostavu
					string sSqlPopisy;
					DataTable dt = null;
					sSqlPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
					dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSqlPopisy);


					// Datatable popisy
					if (dt.Rows.Count > 0)
					{
						row = callaza_i_dsHlavnaKniha.Tables["Popisy"].NewRow();

						// Naplnenie stringov
						foreach (DataColumn col in callaza_i_dsHlavnaKniha.Tables["Popisy"].Columns)
						{
							// Each column of the descriptions table gets the text whose
							// U_CALLAZA_ITM equals the column name; "|" in the text becomes a line
							// break.
							foreach (DataRow rowPopisy in dt.Select(String.Concat("U_CALLAZA_ITM='", col.ColumnName, "'")))
							{
								row[col.ColumnName] = rowPopisy["U_CALLAZA_OBS"].ToString().Replace("|", "\r\n");
							}
						}
						callaza_i_dsHlavnaKniha.Tables["Popisy"].Rows.Add(row);
						// Links the single descriptions row to the single header row, as the
						// dataset schema expects.
						callaza_i_dsHlavnaKniha.Tables["Popisy"].Rows[0].SetParentRow(callaza_i_dsHlavnaKniha.Tables["HlavnaKniha"].Rows[0]);
					}

					// Report file name is built from three parts: base name by posting mode, the
					// output-type suffix, and "_MD" only for the "_E" output with debit/credit
					// turnover shown. Example: itemised, "_E", turnover on gives
					// "CALLAZA_HlavnaKnihaPolozkova_E_MD"; standard output with turnover on gives
					// just "CALLAZA_HlavnaKniha".
					callaza_i_sNameRpt = (CALLAZA_p_Polozkova == "Y" ? "CALLAZA_HlavnaKnihaPolozkova" : "CALLAZA_HlavnaKniha") + callaza_i_sTypVystupu + (CALLAZA_p_ZobrazMaDatDal && callaza_i_sTypVystupu == "_E" ? "_MD" : "");
					callaza_i_sLocation = "HlavnaKniha";
					callaza_i_htParams = htParams;
					Thread ThreadForShowReport = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
					// The report viewer is a Windows Forms window, which needs a single-threaded
					// apartment; starting the thread in the default MTA state would fail when the
					// viewer is created.
					ThreadForShowReport.SetApartmentState(ApartmentState.STA);
					ThreadForShowReport.Start();
				}
				else
				{
					// Shown when the selected accounts do not fit into the three parameters.
					CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
				}
			}
			catch (Exception e)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujCryslatR :: " + e.Message);
			}
			finally
			{
				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		private void CALLAZA_m_ThreadTlac()
		{
			try
			{
				CALLAZA_ReportView clsReportView = new CALLAZA_ReportView(this.CALLAZA_p_AddOn);
				// Runs on a separate STA thread started by the print button; it reads the report
				// name, location, parameters and dataset from fields set just before the thread
				// starts, so a second print started before this one reads them can replace them.
				clsReportView.CALLAZA_m_ShowReport(callaza_i_sNameRpt, callaza_i_sLocation, callaza_i_htParams, callaza_i_dsHlavnaKniha, true, false);
			}
			catch (Exception e)
			{
				// Errors on the report thread are shown here, because throwing them would not
				// reach the form's handlers.
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + e.Message);
			}
		}

		//Load FZPOB 
		private void m_GetFZPOB()
		{
			try
			{
				//Parameters for FZPOB
				if (_htFParamsFZPOB.Count == 0)
				{
					_htFParamsFZPOB.Add("DATA", "");
					_htFParamsFZPOB.Add("SELECT", "");
				}

				_htFParamsFZPOB["DATA"] = _htPob;
				// Single quotes in the user name are doubled before it goes into the SQL text.
				_htFParamsFZPOB["SELECT"] = callaza_i_sSelectOBPL.Replace("callaza_parameter", (CALLAZA_p_SboCompany.UserName ?? "").Replace("'", "''"));

				//False active from this form
				_bActiveFZPOB = false;

				//Set this form
				CALLAZA_p_CallerForm = this;

				//Open fzpob
				CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
			}
			catch (Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(ex.Message);
			}
		}

		//Set FZPOB from hashtable to string
		private string m_SetValueFZPOB(Hashtable a_htTmp)
		{
			string result = "";

			try
			{
				if (a_htTmp.Count > 0)
				{
					string text;
					// Produces a comma list of branch keys such as "1,3,4"; Hashtable order is not
					// defined, so the order in the list may vary.
					foreach (DictionaryEntry entry in a_htTmp)
					{
						text = entry.Key.ToString();
						text += ",";
						result += text;
					}
					if (result != "")
						result = result.Substring(0, result.Length - 1);
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(ex.Message);
			}

			return result;
		}

		public void CALLAZA_m_OznacenieUctov(string callaza_a_sUcetOd, string callaza_a_sUcetDo, string callaza_a_sZnak)
		{
			try
			{
				callaza_i_sZnakStlpecX = "";
				// Metoda oznaci zadaný interval z datatable a jeho položky...
				callaza_i_sUcetOd = callaza_a_sUcetOd;
				callaza_i_sUcetDo = callaza_a_sUcetDo;

				if (callaza_a_sUcetOd != "" && callaza_a_sUcetDo != "")
				{
					// Both limits must be filled in; with either one empty only the stored limits
					// change.
					CALLAZA_p_Items.Item("CALLAZA_CUR").CALLAZA_p_Value = callaza_i_sUrovenUctovMax;
					CALLAZA_m_NaplnMatrixMUCT(callaza_i_sUrovenUctovMax, false);
					int rowTempUsk = 1;
					// Vyfilterovanie z Datatable

					foreach (DataRow row in callaza_i_dtVsetkyUcty.Select(String.Concat("S_Code >= '", callaza_a_sUcetOd, "' AND S_Code <= '", callaza_a_sUcetDo, "' AND Postable='Y'")))
					{
						rowTempUsk = Int32.Parse(row["S_Row"].ToString());
						row["S_Mark"] = callaza_a_sZnak;
						callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", rowTempUsk, callaza_a_sZnak);
					}

					// Margo Matrixu posledny riadok vyzadny update vsetky ostatene len refrsne kvoli nejakemu zobarzeniu
					callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(rowTempUsk, true, false);
					callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(rowTempUsk, false, false);
				}
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#endregion
	}
}
