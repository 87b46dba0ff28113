using System;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;

using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
 	/// <summary>
	/// Formulár pre editovanie hesla pre "CALLAZA_FDLVNAS".
	/// </summary>
	public class CALLAZA_FPASS : CALLAZA_Form
	{
		/// <summary>
		/// Name of the user table whose single record holds the stored password; it is also passed
		/// to the record update as the target table.
		/// </summary>
		private string callaza_i_sUserTableName = "CALLAZA_VNAS";
		/// <summary>
		/// Set only when the load finds a non-empty stored password; it decides whether the old
		/// password must match before a new one is saved.
		/// </summary>
		private bool callaza_i_bHesloOld = false;
		private string callaza_i_sHesloOld = "";
		/// <summary>
		/// The three password fields are kept in memory, key by key, because the edit boxes are
		/// filled by the key handler rather than holding the typed text directly.
		/// </summary>
		private string callaza_i_sHeslo1 = "";
		private string callaza_i_sHeslo2 = "";
		private string callaza_i_sHeslo3 = "";
		private string callaza_i_sNM_SelectPassword = "";
		private CALLAZA_AddOn callaza_i_clsAddOn;
		private CALLAZA_FDLVNAS callaza_i_clsFDLVNAS;

		/// <summary>
		/// Konštuktor pre "CALLAZA_FPASS".
		/// </summary>
		/// <param name="callaza_a_clsAddOn">Hlavná trieda doplnku.</param>
		/// <param name="callaza_a_sFormName">Názov formulára z "*.srf" súboru.</param>
		/// <param name="callaza_a_ParentObject">Odkaz na rodičovský formulár.</param>
		public CALLAZA_FPASS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			// Nastavenie rodičovských formulárov.
			CALLAZA_m_SettingParentForms();
			// Nastavenie SELECT-ov formulárov.
			CALLAZA_m_SettingFormSelects();
		}

		/// <summary>
		/// Metóda nastavuje rodičovské formuláre daného formulára.
		/// </summary>
		private void CALLAZA_m_SettingParentForms()
		{
			// Null when the caller is not that report form, and the save then fails when it reads
			// the primary key from the parent.
			callaza_i_clsFDLVNAS = this.CALLAZA_p_ParentObject as CALLAZA_FDLVNAS;
		}

		/// <summary>
		/// Metóda nastavujúce formulárové SELECT-y.
		/// </summary>
		private void CALLAZA_m_SettingFormSelects()
		{
			callaza_i_sNM_SelectPassword = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 0);
		}

		#region Vlastnosti.
		/// <summary>
		/// Vlastnosť pre prístup k "CALLAZA_AddOn".
		/// </summary>
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return callaza_i_clsAddOn;
			}
		}

		/// <summary>
		/// Vlastnosť pre prístup k "CALLAZA_Bussiness".
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
			}
		}
		#endregion

		/// <summary>
		/// Metóda, ktorá sa zavolá po načítaní formuláru ("FormType = 0").
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			// Načítanie formulára.
			CALLAZA_m_LoadForm();

			// Volanie obsluhy predka.
			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// Metóda obsluhuje udalosti tlačidiel formulára.
		/// </summary>
		/// <param name="pVal">Udalosť.</param>
		/// <param name="BubbleEvent">Prepínač bubble udalosti.</param>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Konštanty pre obsluhu kliknutí na tlačidlá formulára.
			string CALLAZA_LP_OK = "1";

			// Parameter pre obsluhu kliknutí na tlačidlá formulára.
			string callaza_l_sItemUID = pVal.ItemUID;

			// The OK button is the item with the identifier "1"; when the update fails the form
			// stays open so the user can type again.
			if (callaza_l_sItemUID == CALLAZA_LP_OK)
			{
				if (CALLAZA_m_AktualizujHeslo())
				{
					this.CALLAZA_p_SboForm.Close();
				}
			}

			// Volanie obsluhy predka.
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Metóda, ktorá je volaná v prípade, že je stlačený klávesa.
		/// </summary>
		/// <param name="pVal">Udalosť.</param>
		/// <param name="BubbleEvent">Prepínač bubble udalosti.</param>
		protected override void CALLAZA_m_KEY_DOWN_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			string callaza_l_sItemUID = pVal.ItemUID;

			// Only the three password boxes are handled here; keys in any other item go straight
			// to the base handler.
			if (callaza_l_sItemUID == "CALLAZA_EPAS1" ||
				callaza_l_sItemUID == "CALLAZA_EPAS2" ||
				callaza_l_sItemUID == "CALLAZA_EPAS3")
			{
				CALLAZA_m_CitajHeslo(pVal);
			}

			// Volanie obsluhy predka.
			base.CALLAZA_m_KEY_DOWN_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Metóda, ktorá sa zavolá pri zatvorení formulára.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Metóda uskutoční načítanie formulára.
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			CALLAZA_DataSupply callaza_l_clsSupplyDataTable = null;
			try
			{
				// Vypnutie ikon panela nástrojov.
				CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

				// Načítanie uloženého hesla.
				callaza_l_clsSupplyDataTable = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sNM_SelectPassword);
				// An empty stored value counts as no password, so the first password can be set
				// without the old-password box.
				if (callaza_l_clsSupplyDataTable.CALLAZA_p_Rows.Count > 0 &&
					callaza_l_clsSupplyDataTable.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != "")
				{// Heslo je uložené v DB, je potrebné zadať pôvodné heslo.
					// Priradenie hesla.
					callaza_i_sHesloOld = callaza_l_clsSupplyDataTable.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value;
					callaza_i_bHesloOld = true;

					// Editacia "CALLAZA_EPAS3".
					this.CALLAZA_p_Items["CALLAZA_EPAS3"].CALLAZA_p_SboItem.Visible = true;
					this.CALLAZA_p_Items["CALLAZA_LPAS3"].CALLAZA_p_SboItem.Visible = true;
					// Focus goes to the old-password box so that typing starts there when it is
					// required.
					this.CALLAZA_p_Items["CALLAZA_EPAS3"].CALLAZA_m_Click();
				}

				// Nastavenie formulára na "Update".
				this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;
			}
			catch (Exception ex)
			{ // Chyba.
				// Rethrowing with "throw ex" resets the stack trace to this method.
				throw ex;
			}
			finally
			{ // Uvoľnenie pamäte.
				// The data supply is disposed even when the read or the UI setup throws.
				if (callaza_l_clsSupplyDataTable != null)
				{
					callaza_l_clsSupplyDataTable.Dispose();
				}
			}
		}

		/// <summary>
		/// Metóda uskutočňuje update hesla.
		/// </summary>
		/// <returns>Výsledok update.</returns>
		private bool CALLAZA_m_AktualizujHeslo()
		{
			bool callaza_l_bResult = true;
			string callaza_l_sErrMsg = "";

			// Aktualizacia údajov.
			if (callaza_i_sHeslo1.Length >= 4 &&
				callaza_i_sHeslo2.Length >= 4)
			{
				// The old entry is encrypted with the same key "A" as the stored value, so the
				// comparison is made between encrypted strings and never against plain text.
				int callaza_l_iRow = CALLAZA_m_PorovnajHesla(callaza_i_sHeslo1,
													callaza_i_sHeslo2,
													CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", callaza_i_sHeslo3));
				if (callaza_l_iRow == 0)
				{
					// Heslá sú zhodné.
					this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_PASS", this.callaza_i_sUserTableName, "U_CALLAZA_PASS",
        					           				   CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", callaza_i_sHeslo2));

					// The record key comes from the parent form's primary key item, so the
					// password is written to the record that the calling form shows.
					CALLAZA_RecordResult callaza_l_clsRecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName, this.callaza_i_clsFDLVNAS.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, null, this.CALLAZA_p_AdditiveValues);
					// A failed update only shows the error; the method still returns true and the
					// form closes.
					if (callaza_l_clsRecordResult.CALLAZA_p_IsError)
					{// Informačná hláška.
						this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecordResult.CALLAZA_p_ErrorDescription);
					}
				}
				else
				{
					// Heslá sú nezhodné.
					callaza_l_bResult = false;
					// Code 1 means the old password did not match; only that box is cleared, and
					// the new entries are kept.
					if (callaza_l_iRow == 1)
					{
						callaza_l_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_AktualizujHeslo_01");

						this.CALLAZA_p_Items["CALLAZA_EPAS3"].CALLAZA_p_Value = "";
						this.CALLAZA_p_Items["CALLAZA_EPAS3"].CALLAZA_m_Click();
						callaza_i_sHeslo3 = "";
					}
					else if (callaza_l_iRow == 2)
					{
						// Code 2 means the two new entries differ; both are cleared so they are
						// typed again together.
						callaza_l_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_AktualizujHeslo_02");

						this.CALLAZA_p_Items["CALLAZA_EPAS1"].CALLAZA_p_Value = "";
						this.CALLAZA_p_Items["CALLAZA_EPAS1"].CALLAZA_m_Click();
						callaza_i_sHeslo1 = "";

						this.CALLAZA_p_Items["CALLAZA_EPAS2"].CALLAZA_p_Value = "";
						callaza_i_sHeslo2 = "";
					}

					// Informačná hláška.
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg);
				}
			}
			else
			{ // Informačná hláška.
				callaza_l_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_AktualizujHeslo_03"); 
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg);
				callaza_l_bResult = false;
			}

			// Návratový parameter.
			return callaza_l_bResult;
		}

		/// <summary>
		/// Metóda vykoná načítanie hesla zadávaného do editu.
		/// </summary>
		/// <param name="pVal">Udalosť.</param>
		private void CALLAZA_m_CitajHeslo(ItemEvent pVal)
		{
			string callaza_l_sPassword = "";

			// Priradenie doterajšieho hesla.
			string callaza_l_sItemUID = pVal.ItemUID;
			switch (callaza_l_sItemUID)
			{
				// The stored buffer for the box that received the key is read, the key is applied
				// to it, and the result is written back to the same buffer.
				case "CALLAZA_EPAS1": callaza_l_sPassword = callaza_i_sHeslo1; break;
				case "CALLAZA_EPAS2": callaza_l_sPassword = callaza_i_sHeslo2; break;
				case "CALLAZA_EPAS3": callaza_l_sPassword = callaza_i_sHeslo3; break;
			}

			// This builds the password text from the pressed character and modifiers and updates
			// the displayed item; the plain text lives only in the fields.
			CALLAZA_p_Bussiness.CALLAZA_m_CitajHeslo(pVal.CharPressed,
											pVal.Modifiers,
											this.CALLAZA_p_Items[pVal.ItemUID],
											ref callaza_l_sPassword);

			// Priradenie hesla do privátnych premenných.
			callaza_l_sItemUID = pVal.ItemUID;
			switch (callaza_l_sItemUID)
			{
				case "CALLAZA_EPAS1": callaza_i_sHeslo1 = callaza_l_sPassword; break;
				case "CALLAZA_EPAS2": callaza_i_sHeslo2 = callaza_l_sPassword; break;
				case "CALLAZA_EPAS3": callaza_i_sHeslo3 = callaza_l_sPassword; break;
			}
		}

		/// <summary>
		/// Metóda vykonáva porovnanie hesiel.
		/// </summary>
		/// <param name="callaza_a_sPAS1">Heslo 1.</param>
		/// <param name="callaza_a_sPAS2">Heslo 2.</param>
		/// <param name="callaza_a_sPAS3">Heslo 3.</param>
		/// <returns>Index nezhody.</returns>
		private int CALLAZA_m_PorovnajHesla(string callaza_a_sPAS1, string callaza_a_sPAS2, string callaza_a_sPAS3)
		{
			int callaza_l_iResult = 0;

			// The old-password check runs first, so a wrong old password is reported even when the
			// new entries also differ.
			if (callaza_i_bHesloOld &&
				callaza_i_sHesloOld != callaza_a_sPAS3)
			{
				callaza_l_iResult = 1;
			}
			else if (callaza_a_sPAS1 != callaza_a_sPAS2)
			{
				callaza_l_iResult = 2;
			}

			// Návratový parameter.
			return callaza_l_iResult;
		}
	}
}
