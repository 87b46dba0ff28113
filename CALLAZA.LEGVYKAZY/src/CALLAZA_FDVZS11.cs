/*
 * Shows one financial statement form, filled from the result table of a parent conversion form,
 * and lets the user edit cells whose IDs contain "CALLAZA_E0". Editing a cell recalculates the
 * dependent sum cells from a rule table returned by a stored procedure. The constructor keeps the
 * parent only when it is a CALLAZA_FDPVZS, and the form-load event then copies the first result
 * row into matching items and sets which cells are enabled and visible from the parent's currency
 * and rounding flags. Print runs on the UI thread. Save, load and XML export run on STA worker
 * threads that set callaza_i_bThread, and the form refuses to close while that flag is set.
 */
using System;
using System.Threading;
using System.Collections;
using System.Data;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;


namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Form class built on CALLAZA_Form; all statement data it shows comes from the parent form
	/// stored in callaza_i_clsFDPVZS.
	/// </summary>
	public class CALLAZA_FDVZS11 : CALLAZA_Form
	{
		#region Construct
		private CALLAZA_AddOn callaza_i_clsAddOn;
		/// <summary>
		/// Set to true only after the rule stored procedure succeeds; LoadForm and
		/// CALLAZA_m_PrepocetHodnot check it so the procedure runs once per successful load.
		/// </summary>
		private bool callaza_i_bValuesPVZS = false;						//priznak naplnenia polí formulára hodnotami
		/// <summary>
		/// Copied from the parent in LoadForm; while it is false, printing first asks the user to
		/// confirm.
		/// </summary>
		private bool callaza_i_bZaokruhlovanie;							//priznak zaokrúhľovania právnej formy
		/// <summary>
		/// Rule rows used by index: ItemArray[2] is the destination (sum) ID, ItemArray[3] the sign
		/// "+" or "-", ItemArray[4] the source ID, all without the trailing column-type character.
		/// </summary>
		private DataTable callaza_i_dtValuesPVZS;							//Tabuľka hodnôt, ktoré sa dopočítavajú
		/// <summary>
		/// Same schema as the rule table, holding one row per run of equal destination IDs;
		/// LoadForm uses it to keep sum cells disabled.
		/// </summary>
		private DataTable callaza_i_dtDistinctPVZS;						//Tabuľka zoznamu súčtových riadkov, ktoré sa dopočítavajú
		private CALLAZA_FDPVZS callaza_i_clsFDPVZS;							//Formulár Prevodu na XBRL
		/// <summary>
		/// Set to true by each worker thread and cleared in its finally block; FORM_CLOSE checks
		/// it.
		/// </summary>
		private bool callaza_i_bThread = false;							//Príznak spustenia v threade
		private string callaza_i_sErrMsg = String.Empty;
		/// <summary>
		/// Filled in LoadForm from the add-on paths and passed to every statement generation call.
		/// </summary>
		private string callaza_i_TemplateDir = "";
		private string callaza_i_OutputDir = "";
		/// <summary>
		/// Passed as the encoding to the XML export generator in CALLAZA_m_ThreadSaveToXML.
		/// </summary>
		private string callaza_i_sTypVystupu = "";

		/// <summary>
		/// The base constructor stores the parent object, so CALLAZA_m_SettingParentForms must run
		/// after it to read CALLAZA_p_ParentObject.
		/// </summary>
		public CALLAZA_FDVZS11(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_clsAddOn = callaza_a_clsAddOn;																		//Definícia Add-On
			CALLAZA_m_SettingParentForms();																			//Zadefinovanie rodičovských formulárov
		}

		/// <summary>
		/// Matches the parent by its full type name; any other parent type, or no parent, leaves
		/// callaza_i_clsFDPVZS null and LoadForm then fills nothing.
		/// </summary>
		private void CALLAZA_m_SettingParentForms()
		{
			if (CALLAZA_p_ParentObject != null)																	//ak má formulár nejakého rodiča
			{
				string callaza_l_sParentFormName = CALLAZA_p_ParentObject.GetType().FullName;			//Načítanie názvu rodičovsého formulára
				if (callaza_l_sParentFormName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS")									//ak je to formulár prevodu výkazu
				{
					callaza_i_clsFDPVZS = (CALLAZA_FDPVZS)CALLAZA_p_ParentObject;										//uloženie rodičovského formulára
				}
			}
		}
		#endregion

		#region Parameters
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return callaza_i_clsAddOn;
			}
		}

		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
			}
		}

		/// <summary>
		/// Null when the form was opened without a CALLAZA_FDPVZS parent.
		/// </summary>
		public CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
		{
			get
			{
				return callaza_i_clsFDPVZS;
			}
		}
		#endregion

		#region Interface Methods
		/// <summary>
		/// The form is filled before the base load event runs.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()	//Udalosť načítania formulára
		{
			CALLAZA_m_LoadForm();															//Zobrazenie záznamov prvého formulára zo zoznamu formulárov
			base.CALLAZA_m_FormLoadEvent();
		}
		#endregion

		#region Item Events Methods
		#region Item PRESSED
		/// <summary>
		/// Switches the visible pane for the four folder items; the finally block always calls the
		/// base handler, so BubbleEvent is always assigned even after an error.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					case "CALLAZA_FS1":
						CALLAZA_p_SboForm.PaneLevel = 1;			//Zobrazenie 1.panela s tlačidlami
						break;

					case "CALLAZA_FS2":
						CALLAZA_p_SboForm.PaneLevel = 2;			//Zobrazenie 2.panela s tlačidlami
						break;

					case "CALLAZA_FS3":
						CALLAZA_p_SboForm.PaneLevel = 3;			//Zobrazenie 3.panela 
						break;

					case "CALLAZA_FS4":
						CALLAZA_p_SboForm.PaneLevel = 4;			//Zobrazenie 4.panela s tlačidlami
						break;

				}
			}

			catch (Exception ex)
			{
				// Errors are shown in a message box and not passed on to the caller.
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}

			finally
			{
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}

		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			// Starts at 1 so printing goes ahead directly when rounding is allowed; when rounding
			// is off, the user's answer replaces it and only the first button (Yes) prints.
			int callaza_l_iResult = 1;										//Výsledok binárneho dotazu
			switch (pVal.ItemUID)
			{

				case "CALLAZA_BPRNT":												//Tlačidlo tlače výkazu
					if (!callaza_i_bZaokruhlovanie)
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
						callaza_l_iResult = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
					}
					if (callaza_l_iResult == 1)									//ak volba prebehla
					{
						CALLAZA_m_PrintVykazZSFDF();				//Tlač výkazu
					}
				break;

				// Unlike the save and load buttons, XML export does not freeze the form.
				case "CALLAZA_BXML":												//Tlačidlo uloženia reportu do XBRL
					CALLAZA_m_SaveToXML();				//Uloženie do XML
				break;

				case "CALLAZA_BUS":												//Tlačidlo uloženia výkazu
					CALLAZA_m_SaveVykazZS();				//Uloženie výkazu
				break;

				case "CALLAZA_BNS":												//Tlačidlo načítania výkazu
					CALLAZA_m_LoadVykazZS();				//Načítanie výkazu
				break;

				case "CALLAZA_BUPO":												//Tlačidlo uloženia výkazu VV
					CALLAZA_m_SaveVykazZSVV();				//Uloženie výkazu VV
				break;
			}

			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region Item VALIDATE
		/// <summary>
		/// Recalculates sums after an edited statement cell loses focus with a changed value.
		/// </summary>
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			// Only items whose ID contains "CALLAZA_E0" are editable statement cells that feed the
			// sum recalculation.
			if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1)  //prajce s textovými políčkami
			{
				if (pVal.ItemChanged)					//ak bola zmenená hodnota
				{
					// The full item ID is passed on; its last character selects the column whose
					// sums are recalculated.
					CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
				}
			}

			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion
		#endregion

		#region Form Event Methods
		#region Beginning
		/// <summary>
		/// Vetoes closing the form while a worker thread is running.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			try
			{
				if (callaza_i_bThread)
				{
					// The form stays open until the thread's finally block clears the flag.
					BubbleEvent = false;
				}
			}
			catch
			{ }

			// The base close handler runs only when the close was not vetoed.
			if (BubbleEvent)
			{
				base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}
		#endregion
		#endregion
		#region Private methods
		#region Form Methods
		/// <summary>
		/// Fills the form from the parent's first result row, then sets enabled, visible and width
		/// per cell from the parent's update, currency and rounding settings.
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false); //Vypnutie toolbar ikoniek

				callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				// Without an FDPVZS parent none of the setup below runs, and the form stays empty
				// apart from the toolbar state.
				if (CALLAZA_p_ParentFormFDPVZS != null)					//ak má formulár rodičovský formulár
				{
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;		//Doplnenie prehľadu súvahy / VZS

					// The statement type is fixed by the parent, so the radio button is locked.
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;									//Políčko je rádio button

					callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;			//priznak zaokrúhľovania


					// When rounding is not allowed, a localized message is placed in EOM2, and
					// EOM2 and EUL are locked.
					if (!callaza_i_bZaokruhlovanie)
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_01");
						CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = callaza_i_sErrMsg;
						CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
						CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
					}

					// This text is the prefix; the switch below appends the caption of the
					// parent's option button.
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_02");


					// Values 1, 2 and 3 pick the parent's OUCT, ODOK or ODPH caption; any other
					// value leaves EODD unchanged.
					switch (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)												//Vyplnenie polohy názvov jednotlvých účtovných obdbí
					{
						case 1: CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
							break;

						case 2: CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
							break;

						case 3: CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
							break;
					}

					if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)											//Ak nie je povolené zaokrúhľovanie
					{
						CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_04");
					}

					// Nothing is filled when the parent has no result table or the table has no
					// rows.
					if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)				//ak má tabuľka nejaké dáta
					{
						if (!callaza_i_bValuesPVZS)							//ak nie sú nahraté hodnoty
						{
							// The rule tables are loaded only when cell updates are allowed;
							// otherwise callaza_i_dtDistinctPVZS stays null and the sum-cell check
							// below is skipped.
							if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)	//Ak je povolené doplnanie buniek
							{
								CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);		//Načítanie hodnôt, ktoré sa dopočítavajú
							}
						}
						
						// Only the first row is used; each column name is taken as a form item ID.
						DataRow callaza_l_drFill = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];									//načítanie riadku tabuľky

						foreach (DataColumn callaza_l_dcField in callaza_l_drFill.Table.Columns)							//cyklus polí ziskaných z tabuľky
						{
							// Columns that have no form item with the same ID are skipped.
							if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dcField.ColumnName))							//ak sa v názovov položiek dá pole nájsť
							{
								CALLAZA_p_Items[callaza_l_dcField.ColumnName].CALLAZA_p_ValueConverted = callaza_l_drFill[callaza_l_dcField.ColumnName].ToString();			//doplnenie formulára

								if (callaza_l_dcField.ColumnName.IndexOf("CALLAZA_E0", 0) > -1)						//ak je bunka typu zmeniteľná
								{
									if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)					//Ak je povolené doplnanie buniek
									{
										// With "Y", every editable cell is enabled. Otherwise a
										// cell is enabled only when the first 12 characters of its
										// ID are not a destination in the distinct list, so sum
										// cells stay locked. Such IDs must therefore have at least
										// 12 characters, or Substring throws and LoadForm
										// rethrows.
										if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")		//Ak je povolené automatické dopočítanie súčtovcých riadkov
										{
											CALLAZA_p_Items[callaza_l_dcField.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
										}
										else
										{
											if (callaza_i_dtDistinctPVZS != null)
											{
												if (callaza_i_dtDistinctPVZS.Rows.Count > 0)
												{
													if (callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + callaza_l_dcField.ColumnName.Substring(0, 12) + "'").Length == 0)
													{
														CALLAZA_p_Items[callaza_l_dcField.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
													}
												}
											}
										}
									}

									// The last character of a cell ID is its column type: "1" and
									// "2" are company-currency columns, "3" and "4"
									// system-currency columns.
									if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)				//ak je nastavená firemná mena
									{
										string callaza_l_sTyp = callaza_l_dcField.ColumnName.Substring(callaza_l_dcField.ColumnName.Length - 1, 1);	//načítanie typu poľa (firemná alebo systémová mena)
										if (callaza_l_sTyp == "1" || callaza_l_sTyp == "2")									//Ak je to firemná mena
										{
											CALLAZA_p_Items[callaza_l_dcField.ColumnName].CALLAZA_p_SboItem.Visible = true;	//Zobrazenie stĺpcov firemnej meny
											if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
											{
												// When only company currency is shown, its columns
												// are widened to 180.
												CALLAZA_p_Items[callaza_l_dcField.ColumnName].CALLAZA_p_SboItem.Width = 180;
											}
										}
									}

									if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)				//ak je nastavená systemovová mena
									{
										string callaza_l_sTyp = callaza_l_dcField.ColumnName.Substring(callaza_l_dcField.ColumnName.Length - 1, 1);	//načítanie typu poľa (firemná alebo systémová mena)
										if (callaza_l_sTyp == "3" || callaza_l_sTyp == "4")									//Ak je to systémová mena
										{
											CALLAZA_p_Items[callaza_l_dcField.ColumnName].CALLAZA_p_SboItem.Visible = true;	//Zobrazenie systemových stĺpcov
											if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
											{
												// When only system currency is shown, its columns
												// are moved 93 units left and widened to 180.
												CALLAZA_p_Items[callaza_l_dcField.ColumnName].CALLAZA_p_SboItem.Left = CALLAZA_p_Items[callaza_l_dcField.ColumnName].CALLAZA_p_SboItem.Left - 93;
												CALLAZA_p_Items[callaza_l_dcField.ColumnName].CALLAZA_p_SboItem.Width = 180;
											}
										}
									}


								}
							}
						}

						//Vypnutie povolenia policok ak je systemova mena alebo neni povoleny prepocet
						if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena || !CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
						{
							CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;									//Uloženie údajov do výkazu Po
							CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;									//Uloženie údajov do výkazu SZ
							CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;									//Načítanie údajov z výkazu SZ
							// XML export is locked in the same cases as saving and loading.
							CALLAZA_m_SwitchItemEnable("CALLAZA_BXML", false);
						}

						if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)												//pre systemovovú menu nie je povolená tlač sprava
						{
							// Printing is disabled whenever system currency is shown, even
							// together with company currency.
							CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
						}

						// Both currencies show all four EM items. With a single currency, only its
						// pair is shown, and the company pair is widened to 180.
						if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)				//ak je nastavená firemná mena aj systemovová mena
						{
							CALLAZA_p_Items["CALLAZA_EM11"].CALLAZA_p_SboItem.Visible = true;	
							CALLAZA_p_Items["CALLAZA_EM12"].CALLAZA_p_SboItem.Visible = true;
							CALLAZA_p_Items["CALLAZA_EM21"].CALLAZA_p_SboItem.Visible = true;
							CALLAZA_p_Items["CALLAZA_EM22"].CALLAZA_p_SboItem.Visible = true;
						}
						else
						{
							if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
							{
								CALLAZA_p_Items["CALLAZA_EM12"].CALLAZA_p_SboItem.Visible = true;
								CALLAZA_p_Items["CALLAZA_EM22"].CALLAZA_p_SboItem.Visible = true;
							}
							if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
							{
								CALLAZA_p_Items["CALLAZA_EM11"].CALLAZA_p_SboItem.Visible = true;
								CALLAZA_p_Items["CALLAZA_EM21"].CALLAZA_p_SboItem.Visible = true;
								CALLAZA_p_Items["CALLAZA_EM11"].CALLAZA_p_SboItem.Width = 180;
								CALLAZA_p_Items["CALLAZA_EM21"].CALLAZA_p_SboItem.Width = 180;
							}
						}

						// When the parent header value is "3" and the parent has a file, the "_VV"
						// statement is loaded from that file at once.
						if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3" && !CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(String.Empty))	//ak je v hlavičke nastavené vypĺňanie výkazu Po a je nanačítaný výkaz Po
						{
							CALLAZA_m_LoadVykazZSVV();
						}

						CALLAZA_p_SboForm.PaneLevel = 1;			//Zobrazenie 1.panela s tlačidlami
					}

				}
			}
			catch (Exception ex)
			{
				// Only the message text is carried into the new exception, prefixed with the form
				// and method name.
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
			}
		}

		/// <summary>
		/// Runs the rule stored procedure for the given template and builds both rule tables from
		/// its result.
		/// </summary>
		private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
		{
			try
			{
				ArrayList callaza_l_alParams = new ArrayList();
				DataRow[] callaza_l_drDistinct;
				string callaza_l_sItemUID = "";

				callaza_l_alParams.Add(callaza_a_sTemplateVZS);

				// The procedure name is built from the add-on prefix and code; the template is its
				// only parameter.
				CALLAZA_ResultSP callaza_l_rsResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_vykazZiSt2003sk_1_Ptab", callaza_l_alParams, false);		//Procedúra na výpočet hodnôt tých položiek, ktoré sa nevypĺňajú

				if (!callaza_l_rsResultSP.CALLAZA_p_IsError)								//Ak nenastala chyba
				{
					callaza_i_dtValuesPVZS = callaza_l_rsResultSP.CALLAZA_p_ResultTable;			//uloženie výsledku

					// Clone copies only the schema, so the distinct table starts empty.
					callaza_i_dtDistinctPVZS = callaza_i_dtValuesPVZS.Clone();

					// Select() with no filter returns every row in table order. Deduplication
					// compares each row only with the previous destination, so it relies on equal
					// destinations being adjacent. For destinations A, A, B, A the distinct table
					// gets A, B, A.
					callaza_l_drDistinct = callaza_i_dtValuesPVZS.Select();

					for (int i = 0; i < callaza_l_drDistinct.Length; i++)
					{
						if (callaza_l_sItemUID != callaza_l_drDistinct[i].ItemArray[2].ToString())
						{
							callaza_i_dtDistinctPVZS.ImportRow(callaza_l_drDistinct[i]);
							callaza_l_sItemUID = callaza_l_drDistinct[i].ItemArray[2].ToString();
						}
					}

					// On an error the flag stays false and a message is shown, so the next
					// recalculation calls the procedure again.
					callaza_i_bValuesPVZS = true;
				}
				else
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
				}

			}
			catch (Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPVZS :: " + ex.Message);
			}
		}

		/// <summary>
		/// Generates the FDF print synchronously on the UI thread; the status bar is cleared in
		/// finally even on error.
		/// </summary>
		private void CALLAZA_m_PrintVykazZSFDF()
		{
			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
				CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				callaza_l_clsVykaz.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save;
				// The statement type comes from ESAB and the last argument from CTVJ.
				callaza_l_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, CALLAZA_p_Items["CALLAZA_CTVJ"].CALLAZA_p_Value);
			}
			catch (Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintVykazZSFDF :: " + ex.Message);
			}
			finally
			{
				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Freezes the form here and starts an STA thread; the thread's finally block unfreezes it.
		/// SetApartmentState must be called before Start.
		/// </summary>
		private void CALLAZA_m_SaveVykazZS()
		{
			try
			{
				CALLAZA_p_SboForm.Freeze(true);
				Thread callaza_l_thCALLAZA_SaveVykazZS = new Thread(CALLAZA_m_ThreadSaveVykazZS);
				callaza_l_thCALLAZA_SaveVykazZS.SetApartmentState(ApartmentState.STA);
				callaza_l_thCALLAZA_SaveVykazZS.Start();
			}
			catch (Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZS :: " + ex.Message);
			}
		}

		/// <summary>
		/// Errors are shown in a message box, because this runs on a worker thread where nothing
		/// on the UI side would catch them.
		/// </summary>
		private void CALLAZA_m_ThreadSaveVykazZS()
		{
			try
			{
				callaza_i_bThread = true;

				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_SaveVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
				CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

				// Writes the statement as XML under the type held in ESAB.
				callaza_l_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
			}
			catch (Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZS :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				callaza_i_bThread = false;
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		private void CALLAZA_m_SaveVykazZSVV()
		{
			try
			{
				CALLAZA_p_SboForm.Freeze(true);
				Thread callaza_l_thCALLAZA_SaveVykazZS = new Thread(CALLAZA_m_ThreadSaveVykazZSVV);
				callaza_l_thCALLAZA_SaveVykazZS.SetApartmentState(ApartmentState.STA);
				callaza_l_thCALLAZA_SaveVykazZS.Start();
			}
			catch (Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZSVV :: " + ex.Message);
			}
		}

		/// <summary>
		/// Same flow as CALLAZA_m_ThreadSaveVykazZS but with the "_VV" file type, and it leaves the
		/// status bar untouched.
		/// </summary>
		private void CALLAZA_m_ThreadSaveVykazZSVV()
		{
			// Read before the try block, so a failure here is not caught by this method's handler.
			string callaza_l_sFileType = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

			try
			{
				callaza_i_bThread = true;
				CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

				callaza_l_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_l_sFileType, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
			}
			catch (Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZSVV :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				callaza_i_bThread = false;
				CALLAZA_p_SboForm.Freeze(false);
			}
		}

		/// <summary>
		/// Freezes the form and starts an STA loader thread; the thread's finally block unfreezes
		/// it.
		/// </summary>
		private void CALLAZA_m_LoadVykazZS()
		{
			try
			{
				CALLAZA_p_SboForm.Freeze(true);
				Thread callaza_l_thCALLAZA_LoadVykazZS = new Thread(CALLAZA_m_ThreadLoadVykazZS);
				callaza_l_thCALLAZA_LoadVykazZS.SetApartmentState(ApartmentState.STA);
				callaza_l_thCALLAZA_LoadVykazZS.Start();
			}
			catch (Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZS :: " + ex.Message);
			}
		}

		/// <summary>
		/// Picks an XML file and loads its values into the form. An empty output directory falls
		/// back to the reports path, and a directory that does not exist only shows a message, with
		/// %par1% replaced by the path, and loads nothing.
		/// </summary>
		private void CALLAZA_m_ThreadLoadVykazZS()
		{
			string callaza_l_sDir = String.Empty;
			string callaza_l_sFile = String.Empty;


			try
			{
				callaza_i_bThread = true;

				callaza_l_sDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

				if (callaza_l_sDir.Equals(String.Empty))
				{
					callaza_l_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else
				{
					if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sDir))
					{
						callaza_l_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
					}
					else
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sDir), 1, "", "", "");
					}
				}

				// Loading happens only when a file was chosen; a cancelled dialog leaves the file
				// name empty.
				if (!callaza_l_sFile.Equals(String.Empty))
				{
					CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();												//Zmena na 1.panel
					
					// ESAB is enabled for a moment so the click registers; the finally block locks
					// it again.
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;								//Nastavenie iného výkazu 
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();												//Kliknutie na radio button

					CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
					CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
					callaza_l_clsVykaz.CALLAZA_m_LoadVykaz(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_l_sFile);
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadVykazZS :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				// Runs whether or not a file was loaded: clears the flag, unfreezes, clicks EICO,
				// locks ESAB, refreshes and clears the status bar.
				callaza_i_bThread = false;
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
				CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;								//Nastavenie iného výkazu 
				CALLAZA_p_SboForm.Update();
				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Loads the "_VV" statement from the parent's file. LoadForm calls it on the UI thread, so
		/// errors are rethrown; the finally block still unfreezes the form and refreshes it.
		/// </summary>
		private void CALLAZA_m_LoadVykazZSVV()
		{
			string callaza_l_sFileType = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

			try
			{
				string callaza_l_sFile = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File; 
				// The pane switch is made before the form is frozen.
				CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();												//Zmena na 1.panel
				CALLAZA_p_SboForm.Freeze(true);
				CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				callaza_l_clsVykaz.CALLAZA_m_LoadVykaz(this, callaza_l_sFileType, callaza_l_sFile);
			}
			catch (Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZSVV :: " + ex.Message);
			}
			finally
			{
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
				CALLAZA_p_SboForm.Update();
			}
		}

		/// <summary>
		/// Procedúra prepočíta hodnoty, pripočítavanie, odpočítavanie
		/// </summary>
		/// <param name="callaza_a_sItemUID"></param>
		private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
		{
			ArrayList callaza_l_alLevel1 = new ArrayList();			//Aktuálny level
			ArrayList callaza_l_alLevel2 = new ArrayList();			//Noví level
			
			// The suffix is kept for all computed IDs, so each recalculation stays within one
			// column.
			string callaza_l_sPostfix = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);		//Načítava typ stĺpca, na ktorý sa to vzťahuje

			string callaza_l_sDstItem = "";														//Cieľový stĺpec
			string callaza_l_sAscItem = "";														//Zdrojový stĺpec
			double callaza_l_dSumValue = 0;														//načítaná hodnota
			string callaza_l_sDstItemOld = "";													//stará hodnota cieľového stĺpca
			bool callaza_l_bFreeze = false;
			try
			{
				if (!callaza_i_bValuesPVZS)										//ak nie sú nahraté hodnoty
				{
					// Loads the rules on first use when LoadForm did not load them.
					CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);			//Načítanie hodnôt, ktoré sa dopočítavajú
				}

				if (callaza_i_dtValuesPVZS != null)
				{
					if (callaza_i_dtValuesPVZS.Rows.Count > 0)
					{
						CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
						// The form stays frozen while many cells are rewritten. The finally block
						// releases it if the recalculation throws.
						CALLAZA_p_SboForm.Freeze(true);
						callaza_l_bFreeze = true;

						callaza_l_alLevel1.Add(callaza_a_sItemUID);

						while (callaza_l_alLevel1.Count > 0)
						{
							callaza_l_alLevel2.Clear();

							foreach (string callaza_l_sItems in callaza_l_alLevel1)
							{
								callaza_l_sDstItemOld = "";

								foreach (DataRow callaza_l_drValues in callaza_i_dtValuesPVZS.Rows)
								{
									// Matching uses IndexOf, so the source ID without a suffix is
									// found inside an item ID that has one. callaza_l_sDstItemOld
									// only skips a destination repeated in consecutive rows, so
									// the same destination can still be added to the next level
									// more than once.
									if (callaza_l_sItems.IndexOf(callaza_l_drValues.ItemArray[4].ToString()) > -1 && callaza_l_drValues.ItemArray[2].ToString() != callaza_l_sDstItemOld)		//ak bol zmenený položka a ak cieľový stĺpec už nebol vypočítaný
									{
										callaza_l_sDstItemOld = callaza_l_drValues.ItemArray[2].ToString();

										callaza_l_sDstItem = callaza_l_drValues.ItemArray[2].ToString() + callaza_l_sPostfix;			//Create new Dst Item ID

										// The next level stores the destination without its
										// suffix; IndexOf still matches it against source IDs.
										callaza_l_alLevel2.Add(callaza_l_drValues.ItemArray[2].ToString());				//pridanie ID bunky do novho levelu 

										callaza_l_dSumValue = 0;											//Vyčistenie hodnoty cieľového poľa

										// Example: rules (S, +, A) and (S, -, B) with A1 = 100 and
										// B1 = 30; editing A1 sets S1 to 100 - 30 = 70.
										foreach (DataRow callaza_l_drValuesPriebezne in callaza_i_dtValuesPVZS.Rows)
										{
											if (callaza_l_drValuesPriebezne.ItemArray[2].ToString() == callaza_l_drValues.ItemArray[2].ToString())		//Ak sa prebieha cyklus a rovná sa cieľová hodnú perpoťou
											{
												callaza_l_sAscItem = callaza_l_drValuesPriebezne.ItemArray[4].ToString() + callaza_l_sPostfix;		//Create new Dst Item ID
												switch (callaza_l_drValuesPriebezne.ItemArray[3].ToString())									//Výppočet hodnôt podľa toho, či sa jedná o pripočítanie alebo odpočítanie
												{
													// Values are parsed through CALLAZA_m_ParseDouble;
													// rows with any sign other than "+" or "-" add
													// nothing.
													case "+": callaza_l_dSumValue = callaza_l_dSumValue + CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sAscItem].CALLAZA_p_ValueConverted);
														break;

													case "-": callaza_l_dSumValue = callaza_l_dSumValue - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sAscItem].CALLAZA_p_ValueConverted);
														break;
												}
											}
										}

										// double.ToString() formats with the current culture
										// before the value is converted into the item.
										CALLAZA_p_Items[callaza_l_sDstItem].CALLAZA_p_ValueConverted = callaza_l_dSumValue.ToString();		//naplnenie cieľového poľa
										callaza_l_dSumValue = 0;
									}
								}
							}

							callaza_l_alLevel1.Clear();
							// The next level must be a copy, because callaza_l_alLevel2 is cleared
							// at the start of each pass.
							callaza_l_alLevel1 = (ArrayList)callaza_l_alLevel2.Clone();
						}

						CALLAZA_p_SboForm.Freeze(false);
						callaza_l_bFreeze = false;
						CALLAZA_p_SboForm.Update();
						CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
			}
			finally
			{
				// Unfreezes only when the normal path did not already do it.
				if (callaza_l_bFreeze)
				{
					CALLAZA_p_SboForm.Freeze(false);
				}
			}
		}

		/// <summary>
		/// Starts an STA export thread without freezing the form.
		/// </summary>
		private void CALLAZA_m_SaveToXML()
		{
			try
			{
				Thread callaza_l_thCALLAZA_SaveToXML = new Thread(CALLAZA_m_ThreadSaveToXML);
				callaza_l_thCALLAZA_SaveToXML.SetApartmentState(ApartmentState.STA);
				callaza_l_thCALLAZA_SaveToXML.Start();
			}
			catch (Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
			}
		}

		private void CALLAZA_m_ThreadSaveToXML()
		{
			try
			{
				callaza_i_bThread = true;

				CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				callaza_l_clsVykaz.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

				// Exports with the xml1 generator under the ESAB type suffixed with "_E".
				callaza_l_clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_E", callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
			}
			catch (Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				// Only the thread flag is reset; this export sets no freeze or status bar text to
				// undo.
				callaza_i_bThread = false;
			}
		}
		#endregion
		#endregion

	}
}
