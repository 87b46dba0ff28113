/*
 * Runs the dialog for creating manual payments: the user picks a payment method, currency and due
 * date, and the dialog then opens CALLAZA_FDPZP. The constructor loads query 1 of the form's SQL
 * source file, which is used later to find the account for a chosen method. On load, the method
 * and currency combos are filled from queries 92 and 95 and defaults are set. Selecting a method
 * caches its permission in callaza_i_bPermission, fills CALLAZA_EUCET and enables or disables
 * CALLAZA_HOkaP. Pressing item 3 validates method, permission, due date and currency, then copies
 * the field values into callaza_i_htFormParams and creates the next form with this one as its
 * parent.
 */
using System;
using System.Linq;
using System.Collections;
using System.Windows.Forms;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.BANKA;

namespace CALLAZA.BANKA
{
	#region CALLAZA_FVPZP class
	/// <summary>
	/// Formular vytvorenia Rucnych platieb.<seealso cref="CALLAZA.Base.Form.CALLAZA_Form"/>
	/// </summary>
	public partial class CALLAZA_FVPZP : CALLAZA.Base.Form.CALLAZA_Form
	{
		// Fields of the form (the state its constructor and event handlers keep).
		private CALLAZA_AddOn callaza_i_clsAddOn;
		private Hashtable callaza_i_htFormParams;
		private bool callaza_i_bPermission;
		/// <summary>
		/// SQL text of query 1; it contains the placeholder callaza_parameter, which the combo
		/// handler replaces with the chosen method code.
		/// </summary>
		private string callaza_i_sSelectUcet;

		#region VARNING class
		/// <summary>
		/// AddOn
		/// </summary>
		public CALLAZA.BANKA.CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get { return callaza_i_clsAddOn; }
		}

		/// <summary>
		/// Form params
		/// </summary>
		public CALLAZA.BANKA.CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
		}
		
		/// <summary>
		/// Form params
		/// </summary>
		public System.Collections.Hashtable CALLAZA_p_FormParams
		{
			get { return callaza_i_htFormParams; }
		}
		#endregion VARNING class
      
      /// <summary>
      /// Holds the value of m_GetDatumIBAN, read once at the end of form loading and exposed
      /// read-only through p_DatumIBAN; it stays empty if loading fails before that step.
      /// </summary>
      private string _sDatumIBAN;
      public string p_DatumIBAN
		{
			get { return _sDatumIBAN; }
		}
   
		#region CREATING Section
  		/// <summary>
		/// Constructor
		/// </summary>
      public CALLAZA_FVPZP(CALLAZA.BANKA.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_sFormName = "CALLAZA_FVPZP";
			callaza_i_sErrMsg = string.Empty;
			callaza_i_htFormParams = new Hashtable();
         
         _sDatumIBAN = "";
         callaza_i_sSelectUcet = "";
			callaza_i_clsAddOn = callaza_a_clsAddOn;
         
         // CALLAZA_p_Bussiness reads through callaza_i_clsAddOn, so this call needs the add-on
         // assigned on the line above.
         callaza_i_sSelectUcet = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
		}
		#endregion CREATING Section 
   
		#region AFTER FORM LOADED Event Section
		/// <summary>
		/// Section volany po natvoreni formuláru
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}   
		#endregion AFTER FORM LOADED Event Section
		
		#region ITEM_EVENT
		#region CHOOSE FROM LIST Events
		/// <summary>
		/// Choose from List Section
		/// </summary>
		protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
         try
			{
				// The item event is cast to the choose-from-list event to get the list UID and the
				// rows the user picked.
				IChooseFromListEvent oCFLEventSB = ((SAPbouiCOM.IChooseFromListEvent)(pVal));
            string sUID = oCFLEventSB.ChooseFromListUID;
            ChooseFromList oCFLSB = CALLAZA_p_SboForm.ChooseFromLists.Item(sUID);
			   DataTable oDataTableSB = oCFLEventSB.SelectedObjects; 
            if (oDataTableSB != null)
            {
               try
               {
                  // The edit field is located by naming convention: a list UID containing "_CFL_"
                  // fills the item whose UID has "_E" in its place, for example "CALLAZA_CFL_X"
                  // fills "CALLAZA_EX".
                  string sUIDEdit = oCFLSB.UniqueID.Replace("_CFL_", "_E");
                  // Only the CardCode of the first selected row (index 0) is written; any further
                  // selected rows are ignored.
                  CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, sUIDEdit, oDataTableSB.GetValue("CardCode", 0).ToString());
               }
               catch{}
            }
			}
			catch{}
         base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion CHOOSE FROM LIST Events
		
		#region COMBO Event 
      
      #region COMBO_SELECT Events
/// <summary>
		/// COMBO SELECT Section... Volany pred vychodzim action
		/// </summary>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
         try
			{
				switch (pVal.ItemUID)
            {
               case "CALLAZA_CMET":
               {
				      // Starts as denied, so a method that maps to no sub-module stays denied, and
				      // pressing item 3 then does nothing and shows no message.
				      callaza_i_bPermission = false;
					   string sModulPlatba = CALLAZA_p_Bussiness.CALLAZA_m_GetSubModulFromPayMethCod(CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted);
               if (sModulPlatba != "")
               {
	               callaza_i_bPermission = CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", sModulPlatba, CALLAZA_DEMO.CALLAZA_p_UseDemo, true);
               }
               // Single quotes in the method code are doubled before the code replaces the
               // placeholder, so a code such as A'B is inserted as A''B.
               string sSelect = callaza_i_sSelectUcet.Replace("callaza_parameter", CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted.Replace("'", "''"));
               // The value returned for this query is written to CALLAZA_EUCET as the account for
               // the chosen method.
               string sUcet = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
               CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EUCET", sUcet);
               
               // CALLAZA_HOkaP is reset to N on every method change before its editability is
               // decided, so a Y set for an earlier method never carries over.
               CALLAZA_p_Items.Item("CALLAZA_HOkaP").CALLAZA_p_ValueConverted = "N";
               // Only sub-modules S01 to S04 let the user edit CALLAZA_HOkaP; for any other
               // sub-module, including none, it stays N and disabled.
               if (sModulPlatba == "S01" || sModulPlatba == "S02" || sModulPlatba == "S03" || sModulPlatba == "S04")
               {
                  CALLAZA_p_Items.Item("CALLAZA_HOkaP").CALLAZA_p_SboItem.Enabled = true;
               }
               else
               {
                  if (CALLAZA_p_Items.Item("CALLAZA_HOkaP").CALLAZA_p_SboItem.Enabled)
                  {
                     CALLAZA_p_Items.Item("CALLAZA_HOkaP").CALLAZA_p_SboItem.Enabled = false;
                  
                  }
               }
               
               }
               break;
               
               case "CALLAZA_CMEN":
               {
                  // The returned ISO code is discarded here; the call serves only as a check, and
                  // any non-empty error text is shown to the user.
                  CALLAZA_p_Bussiness.CALLAZA_m_GetISOCurrCod(CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted, out callaza_i_sErrMsg);
                  if (callaza_i_sErrMsg != "")
                  {
                     CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                  }
               }
               break;
            }
			}
			catch{}
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
      #endregion COMBO_SELECT Events
		#endregion COMBO Event 
   
		#region ITEM_PRESSED Events
		/// <summary>
		/// ItemPressed Section  ... Volany pred vychodzim action
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
         try
			{
            if (pVal.ItemUID == "3")
            {
               // With no method chosen, a message is shown and nothing else happens.
               if (CALLAZA_p_Items.Item("CALLAZA_CMET").CALLAZA_p_ValueConverted == "")
               {
                  callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
	  	      	   CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
               }
               else
               {
                  // A denied permission stops the process here with no message.
                  if (callaza_i_bPermission)
                  {
                     // bLogico records whether the checks so far have passed; each failing check
                     // clears it and shows its own message.
                     bool bLogico = true;
                     if (bLogico)
                     {
                        string sDatumSplatnost = CALLAZA_p_Items.Item("CALLAZA_EDSPL").CALLAZA_p_ValueConverted;
                        string sAktualnyDatum = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
  	               	     // Both dates are compared as integers from CALLAZA_m_ParseInt, so a due
  	               	     // date earlier than the current date stops the press, while an equal date
  	               	     // passes.
  	               	     if (CALLAZA_m_ParseInt(sAktualnyDatum) > CALLAZA_m_ParseInt(sDatumSplatnost))
                        {   
                           bLogico = false;
                           callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
                           CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
	                     }
                     }
                     if (bLogico)
                     {
                        // The currency is checked again at the press, because the combo handler
                        // only reported an error and left the value in place.
                        CALLAZA_p_Bussiness.CALLAZA_m_GetISOCurrCod(CALLAZA_p_Items.Item("CALLAZA_CMEN").CALLAZA_p_ValueConverted, out callaza_i_sErrMsg);
                        if (callaza_i_sErrMsg != "")
                        {
                           CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                        else
                        {
                           // CALLAZA_m_Continue runs only when the method, permission, due date
                           // and currency checks have all passed.
                           CALLAZA_m_Continue();
                        }
                     }
                  }
               }
            }
			}
			catch{}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
      #endregion ITEM_PRESSED Events
		#endregion ITEM_EVENT 
		
		#region FORM RELATION System Functions
		/// <summary>
		/// Naplnenie formularu
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			try
         {
            CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
            
            // the company's outgoing payment methods and its currencies
            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CMET").CALLAZA_p_SboComboBox, CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 92), false);
            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items.Item("CALLAZA_CMEN").CALLAZA_p_SboComboBox, CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 95), false);
            // The currency defaults to the add-on's local currency.
            CALLAZA_p_Items.Item("CALLAZA_CMEN").CALLAZA_p_ValueConverted = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
            CALLAZA_p_Items.Item("CALLAZA_HPRP").CALLAZA_p_ValueConverted = "Y";
            CALLAZA_p_Items.Item("CALLAZA_HPA").CALLAZA_p_ValueConverted = "N";          
            // When setting U_WELRILIO_PPDS is Y, the due date is prefilled with the current date,
            // which also passes the due-date check at the press.
            if (CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_PPDS"].ToString() == "Y")
            {
               CALLAZA_p_Items.Item("CALLAZA_EDSPL").CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
            }
            CALLAZA_p_Bussiness.CALLAZA_m_CorrectNegativeValues_BAmP("PZP");
            if (!CALLAZA_p_SboForm.Selected)
            {
               CALLAZA_p_SboForm.Select();
            }
            CALLAZA_m_ModeOk();
            
            _sDatumIBAN = CALLAZA_p_Bussiness.m_GetDatumIBAN();
         }
         catch (Exception e)
         {
            // Any exception during loading is shown in a message box, and the steps after the
            // failing one do not run.
            CALLAZA_p_SboApplication.MessageBox(e.Message);
         }
      }
      
      private void CALLAZA_m_Continue()
      {
         try
         {
            // The first call adds the seven keys and later calls overwrite them, because Add would
            // throw on a key that already exists.
            if (callaza_i_htFormParams.Count == 0)
            {
				   callaza_i_htFormParams.Add("CALLAZA_CMET",CALLAZA_p_Items.Item("CALLAZA_CMET").CALLAZA_p_ValueConverted);
				   callaza_i_htFormParams.Add("CALLAZA_CMEN",CALLAZA_p_Items.Item("CALLAZA_CMEN").CALLAZA_p_ValueConverted);
				   callaza_i_htFormParams.Add("CALLAZA_EDSPL",CALLAZA_p_Items.Item("CALLAZA_EDSPL").CALLAZA_p_ValueConverted);
				   callaza_i_htFormParams.Add("CALLAZA_HGRP",CALLAZA_p_Items.Item("CALLAZA_HGRP").CALLAZA_p_ValueConverted);
				   callaza_i_htFormParams.Add("CALLAZA_HPRP",CALLAZA_p_Items.Item("CALLAZA_HPRP").CALLAZA_p_ValueConverted);
				   callaza_i_htFormParams.Add("CALLAZA_HPA",CALLAZA_p_Items.Item("CALLAZA_HPA").CALLAZA_p_ValueConverted);
				   callaza_i_htFormParams.Add("CALLAZA_HOkaP",CALLAZA_p_Items.Item("CALLAZA_HOkaP").CALLAZA_p_ValueConverted);
			   }
            else
            {			   
				   callaza_i_htFormParams["CALLAZA_CMET"] = CALLAZA_p_Items.Item("CALLAZA_CMET").CALLAZA_p_ValueConverted;
				   callaza_i_htFormParams["CALLAZA_CMEN"] = CALLAZA_p_Items.Item("CALLAZA_CMEN").CALLAZA_p_ValueConverted;
				   callaza_i_htFormParams["CALLAZA_EDSPL"] = CALLAZA_p_Items.Item("CALLAZA_EDSPL").CALLAZA_p_ValueConverted;
				   callaza_i_htFormParams["CALLAZA_HGRP"] = CALLAZA_p_Items.Item("CALLAZA_HGRP").CALLAZA_p_ValueConverted;
				   callaza_i_htFormParams["CALLAZA_HPRP"] = CALLAZA_p_Items.Item("CALLAZA_HPRP").CALLAZA_p_ValueConverted;
				   callaza_i_htFormParams["CALLAZA_HPA"] = CALLAZA_p_Items.Item("CALLAZA_HPA").CALLAZA_p_ValueConverted;
				   callaza_i_htFormParams["CALLAZA_HOkaP"] = CALLAZA_p_Items.Item("CALLAZA_HOkaP").CALLAZA_p_ValueConverted;
			   }
            // The caller form is set to this form before CALLAZA_FDPZP is created, and this form
            // is also passed as its parent.
            CALLAZA_p_CallerForm = this;
				CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDPZP", this);
			}
         catch (Exception e)
         {
            CALLAZA_p_SboApplication.MessageBox(e.Message);
         }
      }
		#endregion FORM RELATION System Functions
	}
	#endregion CALLAZA_FVPZP class
}
