/*
 * Runs the dialog that collects filters for continuing with payments and hands them to the next
 * form. When the payment method combo changes, the method's sub-module is looked up and the
 * permission result is cached in callaza_i_bPermission. Pressing item 3 then checks that at least
 * one filter is filled and that the cached permission holds, and only then lets the press through.
 * After the press, the filter values are copied into callaza_i_htFormParams, which
 * CALLAZA_p_FormParams exposes, and form CALLAZA_FZPPLN is created with this form as its parent.
 */
using System;
using System.Collections;
using System.Xml.XPath;
using System.Windows.Forms;
using CALLAZA.Base;
using SAPbouiCOM;
using CALLAZA.BANKA;

namespace CALLAZA.BANKA
{
	#region CALLAZA_FVPPLN class
	/// <summary>
	/// Formular Vyvolanie platieb <seealso cref="CALLAZA.Base.Form.CALLAZA_Form"/>
	/// </summary>
	public partial class CALLAZA_FVPPLN : CALLAZA.Base.Form.CALLAZA_Form
	{
		// Fields of the form (the state its constructor and event handlers keep).
		private CALLAZA_AddOn callaza_i_clsAddOn;
		/// <summary>
		/// Filled by CALLAZA_m_SetFormParams just before the next form is created; its keys are the
		/// item UIDs of the filter fields.
		/// </summary>
		private Hashtable callaza_i_htFormParams;
		/// <summary>
		/// Result of the last permission check for the chosen payment method; it is read only when
		/// item 3 is pressed.
		/// </summary>
		private bool callaza_i_bPermission;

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
			get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
		}
   
		/// <summary>
		/// Form params
		/// </summary>
		public Hashtable CALLAZA_p_FormParams
		{
			get { return callaza_i_htFormParams; }
		}
		#endregion VARNING class
   
		#region CREATING Section
  
		/// <summary>
		/// Constructor
		/// </summary>
      public CALLAZA_FVPPLN(CALLAZA.BANKA.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_sFormName = "CALLAZA_FVPPLN";
			callaza_i_sErrMsg = string.Empty;
			callaza_i_htFormParams = new Hashtable();
			callaza_i_clsAddOn = callaza_a_clsAddOn;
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

		#region COMBO Event 
      
      #region COMBO_SELECT Events

		/// <summary>
		/// COMBO SELECT Section... Volany pred vychodzim action
		/// </summary>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
         try
			{
				if (pVal.ItemUID == "CALLAZA_CMET")
				{
					// Defaults to allowed, so a method whose code maps to no sub-module (an empty
					// string) is never blocked.
					callaza_i_bPermission = true;
					string sModulPlatba = CALLAZA_p_Bussiness.CALLAZA_m_GetSubModulFromPayMethCod(CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted);
               if (sModulPlatba != "")
               {
	               // Only a non-empty sub-module is checked against the PLPR module permissions,
	               // and that result replaces the default.
	               callaza_i_bPermission = CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", sModulPlatba, CALLAZA_DEMO.CALLAZA_p_UseDemo, true);
               }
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
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;
			try
			{
				if (pVal.ItemUID == "3") //Pokracovat v platbách
				{
					// Blocks the press only when all four filters (output file, series, date,
					// method) are empty; filling any one of them is enough to go on.
					if (CALLAZA_p_Items.Item("CALLAZA_EOUTF").CALLAZA_p_ValueConverted == "" && CALLAZA_p_Items.Item("CALLAZA_ESER").CALLAZA_p_ValueConverted == "" && CALLAZA_p_Items.Item("CALLAZA_EDAT").CALLAZA_p_ValueConverted == "" && CALLAZA_p_Items.Item("CALLAZA_CMET").CALLAZA_p_ValueConverted == "")
					{
						BubbleEvent = false;
						callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
	  	      	CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
					}
               else if (CALLAZA_p_Items.Item("CALLAZA_CMET").CALLAZA_p_ValueConverted == "")
					{
						// With no method chosen, a denied result left over from an earlier method
						// selection is cleared so it cannot block the press.
						callaza_i_bPermission = true;
					}
					else if (!callaza_i_bPermission)
					{
						// The press is cancelled here without a message of its own; the permission
						// was computed in the combo handler.
						BubbleEvent = false;
					}
				}
			}
			catch {}
			
			// Base handling runs only when the press is allowed, so a cancelled press never
			// reaches it.
			if (BubbleEvent)
			{
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}
   
		/// <summary>
		/// ItemPressed Section  ... Volany pred vychodzim action
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if (pVal.ItemUID == "3") //Pokracovat v platbách
				{
               // Parameters are refreshed before CALLAZA_FZPPLN is created; if collecting them
               // throws, the catch below skips creating the form.
               CALLAZA_m_SetFormParams();
					CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPPLN", this);
				}
			}
			catch {}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
      #endregion ITEM_PRESSED Events
		#endregion ITEM_EVENT 
   
  
		
		#region FORM RELATION System Functions
		private void CALLAZA_m_LoadForm()
		{
			CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
		}

		private void CALLAZA_m_SetFormParams()
		{
			try
			{
				// Clearing first lets a second press reuse the table, because Hashtable.Add throws
				// on a key that already exists.
				callaza_i_htFormParams.Clear();
				callaza_i_htFormParams.Add("CALLAZA_EOUTF", CALLAZA_p_Items.Item("CALLAZA_EOUTF").CALLAZA_p_ValueConverted);
				callaza_i_htFormParams.Add("CALLAZA_ESER", CALLAZA_p_Items.Item("CALLAZA_ESER").CALLAZA_p_ValueConverted);
				callaza_i_htFormParams.Add("CALLAZA_EDAT", CALLAZA_p_Items.Item("CALLAZA_EDAT").CALLAZA_p_ValueConverted);
				callaza_i_htFormParams.Add("CALLAZA_CMET", CALLAZA_p_Items.Item("CALLAZA_CMET").CALLAZA_p_ValueConverted);
				// The three option flags are normalized: only an exact "N" stays "N", and any
				// other value, including an empty one, becomes "Y".
				callaza_i_htFormParams.Add("CALLAZA_O", CALLAZA_p_Items.Item("CALLAZA_O").CALLAZA_p_ValueConverted == "N" ? "N" : "Y");
				callaza_i_htFormParams.Add("CALLAZA_OS", CALLAZA_p_Items.Item("CALLAZA_OS").CALLAZA_p_ValueConverted == "N" ? "N" : "Y");
				callaza_i_htFormParams.Add("CALLAZA_OP", CALLAZA_p_Items.Item("CALLAZA_OP").CALLAZA_p_ValueConverted == "N" ? "N" : "Y");
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		#endregion FORM RELATION System Functions
	}
	#endregion CALLAZA_FVPPLN class
}
