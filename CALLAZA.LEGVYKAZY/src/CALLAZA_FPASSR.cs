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
	/// Formulár pre potvrdenie editovanie existujúceho dokladu.
	/// </summary>
	public class CALLAZA_FPASSR : CALLAZA_Form
	{
		/// <summary>
		/// Encrypted password read from the database; it stays empty when the query returns no
		/// rows.
		/// </summary>
		private string callaza_i_sHesloDB = "";
		/// <summary>
		/// Plain text typed by the user, collected key by key in the key handler.
		/// </summary>
		private string callaza_i_sHesloOver = "";
		private string callaza_i_sNM_SelectPassword = "";
		private CALLAZA_AddOn callaza_i_clsAddOn;
		private CALLAZA_FDPVZS callaza_i_clsFDPVZS = null;
		private CALLAZA_FDPSUV callaza_i_clsFDPSUV = null;
		private CALLAZA_FDPUZPOD callaza_i_clsFDPUZPOD = null;
		private CALLAZA_FDPROZCZ callaza_i_clsFDPROZCZ = null;
		private CALLAZA_FDPVZSCZ callaza_i_clsFDPVZSCZ = null;

		/// <summary>
		/// Konštuktor pre "CALLAZA_FPASSR".
		/// </summary>
		/// <param name="callaza_a_clsAddOn">Hlavná trieda doplnku.</param>
		/// <param name="callaza_a_sFormName">Názov formulára z "*.srf" súboru.</param>
		/// <param name="callaza_a_ParentObject">Odkaz na rodičovský formulár.</param>
		public CALLAZA_FPASSR(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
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
			// Only one of the five parent fields is set, chosen by the exact full type name; a
			// subclass or any other type leaves all five null.
			if (this.CALLAZA_p_ParentObject != null)
			{
				switch (this.CALLAZA_p_ParentObject.GetType().FullName)
				{
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS": callaza_i_clsFDPVZS = (CALLAZA_FDPVZS)this.CALLAZA_p_ParentObject; break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV": callaza_i_clsFDPSUV = (CALLAZA_FDPSUV)this.CALLAZA_p_ParentObject; break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDPUZPOD": callaza_i_clsFDPUZPOD = (CALLAZA_FDPUZPOD)this.CALLAZA_p_ParentObject; break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDPROZCZ": callaza_i_clsFDPROZCZ = (CALLAZA_FDPROZCZ)this.CALLAZA_p_ParentObject; break;
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZSCZ": callaza_i_clsFDPVZSCZ = (CALLAZA_FDPVZSCZ)this.CALLAZA_p_ParentObject; break;
				}
			}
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
			string CALLAZA_LP_OK = "3";

			// Parameter pre obsluhu kliknutí na tlačidlá formulára.
			string callaza_l_sItemUID = pVal.ItemUID;

			// On this form the OK button is the item with the identifier "3", and the dialog stays
			// open after a wrong password.
			if (callaza_l_sItemUID == CALLAZA_LP_OK)
			{
				if (CALLAZA_m_OverenieHesla())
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

			if (callaza_l_sItemUID == "CALLAZA_EPAS"  )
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
				// Unlike the password dialog, an empty stored value is not treated specially here;
				// it is copied as it stands and compared after encryption.
				if (callaza_l_clsSupplyDataTable.CALLAZA_p_Rows.Count > 0)
				{	// Priradenie hesla.
					callaza_i_sHesloDB = callaza_l_clsSupplyDataTable.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value;
				}
			}
			catch (Exception ex)
			{ // Chyba.
				// Rethrowing with "throw ex" resets the stack trace to this method.
				throw ex;
			}
			finally
			{ // Uvoľnenie pamäte.
				// The data supply is disposed even when the read throws.
				if (callaza_l_clsSupplyDataTable != null)
				{
					callaza_l_clsSupplyDataTable.Dispose();
				}
			}
		}

		/// <summary>
		/// Metóda uskutočňuje overenie zhody hesla pre editáciu záznamu.
		/// </summary>
		/// <returns>Výsledok overenia zhody.</returns>
		private bool CALLAZA_m_OverenieHesla()
		{
			string callaza_l_sErrMsg = "";
			bool callaza_l_bResult = true;

			// Overenie zhody hesla.
			if (callaza_i_sHesloDB != this.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", callaza_i_sHesloOver))
			{// Informačná hláška.
				callaza_l_bResult = false;
				// On a mismatch both the box and the buffer are cleared, so the next attempt
				// starts with empty input instead of appending to the wrong entry.
				this.CALLAZA_p_Items["CALLAZA_EPAS"].CALLAZA_p_Value = "";
				callaza_i_sHesloOver = "";
				callaza_l_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieHesla_01");
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg);
			}

			// The parent is notified on every attempt, whether it passes or fails, so a failed
			// check also locks editing that an earlier check had allowed.
			if (this.CALLAZA_p_ParentObject != null)
			{
				// The "is" checks match subclasses too, while the fields were filled only for
				// exact type names; a subclass parent therefore reaches a null field here.
				if (this.CALLAZA_p_ParentObject is CALLAZA_FDPVZS)
				{
					callaza_i_clsFDPVZS.CALLAZA_p_AktualizaciaPovolena = callaza_l_bResult;
					if (callaza_l_bResult)
					{
						// On success the hidden flag item is set to "Y" and the summary checkbox
						// is enabled.
						callaza_i_clsFDPVZS.CALLAZA_p_Items["CALLAZA_HPASS"].CALLAZA_p_Value = "Y";
						callaza_i_clsFDPVZS.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_SboItem.Enabled = true;
					}
					else
					{
						// On failure the summary checkbox is also reset to "N" before it is
						// disabled, so a value that has already been ticked does not stay set.
						callaza_i_clsFDPVZS.CALLAZA_p_Items["CALLAZA_HPASS"].CALLAZA_p_Value = "N";
						callaza_i_clsFDPVZS.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_Value = "N";
						callaza_i_clsFDPVZS.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_SboItem.Enabled = false;
					}
				}
				else if (this.CALLAZA_p_ParentObject is CALLAZA_FDPSUV)
				{
					callaza_i_clsFDPSUV.CALLAZA_p_AktualizaciaPovolena = callaza_l_bResult;
					if (callaza_l_bResult)
					{
						callaza_i_clsFDPSUV.CALLAZA_p_Items["CALLAZA_HPASS"].CALLAZA_p_Value = "Y";
						callaza_i_clsFDPSUV.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_SboItem.Enabled = true;
					}
					else
					{
						callaza_i_clsFDPSUV.CALLAZA_p_Items["CALLAZA_HPASS"].CALLAZA_p_Value = "N";
						callaza_i_clsFDPSUV.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_Value = "N";
						callaza_i_clsFDPSUV.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_SboItem.Enabled = false;
					}
				}
				else if (this.CALLAZA_p_ParentObject is CALLAZA_FDPUZPOD)
				{
					callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena = callaza_l_bResult;
					if (callaza_l_bResult)
					{
						callaza_i_clsFDPUZPOD.CALLAZA_p_Items["CALLAZA_HPASS"].CALLAZA_p_Value = "Y";
						callaza_i_clsFDPUZPOD.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_SboItem.Enabled = true;
					}
					else
					{
						callaza_i_clsFDPUZPOD.CALLAZA_p_Items["CALLAZA_HPASS"].CALLAZA_p_Value = "N";
						callaza_i_clsFDPUZPOD.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_Value = "N";
						callaza_i_clsFDPUZPOD.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_SboItem.Enabled = false;
					}
				}
				else if (this.CALLAZA_p_ParentObject is CALLAZA_FDPROZCZ)
				{
					callaza_i_clsFDPROZCZ.CALLAZA_p_AktualizaciaPovolena = callaza_l_bResult;
					if (callaza_l_bResult)
					{
						callaza_i_clsFDPROZCZ.CALLAZA_p_Items["CALLAZA_HPASS"].CALLAZA_p_Value = "Y";
						callaza_i_clsFDPROZCZ.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_SboItem.Enabled = true;
					}
					else
					{
						callaza_i_clsFDPROZCZ.CALLAZA_p_Items["CALLAZA_HPASS"].CALLAZA_p_Value = "N";
						callaza_i_clsFDPROZCZ.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_Value = "N";
						callaza_i_clsFDPROZCZ.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_SboItem.Enabled = false;
					}
				}
				else if (this.CALLAZA_p_ParentObject is CALLAZA_FDPVZSCZ)
				{
					callaza_i_clsFDPVZSCZ.CALLAZA_p_AktualizaciaPovolena = callaza_l_bResult;
					if (callaza_l_bResult)
					{
						callaza_i_clsFDPVZSCZ.CALLAZA_p_Items["CALLAZA_HPASS"].CALLAZA_p_Value = "Y";
						callaza_i_clsFDPVZSCZ.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_SboItem.Enabled = true;
					}
					else
					{
						callaza_i_clsFDPVZSCZ.CALLAZA_p_Items["CALLAZA_HPASS"].CALLAZA_p_Value = "N";
						callaza_i_clsFDPVZSCZ.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_Value = "N";
						callaza_i_clsFDPVZSCZ.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_SboItem.Enabled = false;
					}
				}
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
			// The key is applied to the current buffer, so each call extends or changes the text
			// typed so far.
			string callaza_l_sPassword = callaza_i_sHesloOver;

			// Spracovanie stlačenej klávesy.
			CALLAZA_p_Bussiness.CALLAZA_m_CitajHeslo(pVal.CharPressed,
											pVal.Modifiers,
											this.CALLAZA_p_Items[pVal.ItemUID],
											ref callaza_l_sPassword);

			// Priradenie hesla do privátnych premenných.
			callaza_i_sHesloOver = callaza_l_sPassword;
		}
	}
}
