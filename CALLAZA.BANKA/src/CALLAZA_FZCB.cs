/*
 * Runs a dialog in which the user ticks codes in a matrix, and the ticked set is handed back to a
 * parent form of type CALLAZA_FVPLN. The constructor takes the parent's CALLAZA_p_FParamsFZCB
 * table, whose SELECT, DATA and TITLE entries drive loading. SELECT fills matrix CALLAZA_M, TITLE
 * becomes the form title, and each row whose Col1 code is a key of DATA gets its Col3 box ticked.
 * In update mode, item 1 rewrites DATA from the ticked rows, sets the parent's
 * CALLAZA_p_ActiveFZCB to true and closes the form, while item 2 sets that flag to false.
 * CALLAZA_BALL and CALLAZA_BNON tick or clear every row.
 */
using System;
using System.Linq;
using System.Collections;
using CALLAZA.Base;
using SAPbouiCOM;
using CALLAZA.BANKA;

namespace CALLAZA.BANKA
{
	#region CALLAZA_FZCB class
	/// <summary>
	/// Formular vyberu spôsobu úhrady z UCB konta <seealso cref="CALLAZA.Base.Form.CALLAZA_Form"/>
	/// </summary>
	public partial class CALLAZA_FZCB : CALLAZA.Base.Form.CALLAZA_Form
	{
		// Fields of the form (the state its constructor and event handlers keep).
		private CALLAZA_AddOn callaza_i_clsAddOn;
		private CALLAZA_FVPLN _clsFVPLN;
		private CheckBox _sboCheckBox;
		private EditText _sboEditKod;
		/// <summary>
		/// _htData is the very DATA object held in the parent's table, so rewriting it here changes
		/// what the parent holds; _htFVPLN_FZCB is the parent's whole parameter table.
		/// </summary>
		private Hashtable _htData, _htFVPLN_FZCB;
		private Matrix _sboMatrix;

		#region Variables and Members section
		/// <summary>
		/// Form params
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
		#endregion Variables and Members section
      
		#region CREATING Section
  		/// <summary>
		/// Constructor
		/// </summary>
      public CALLAZA_FZCB(CALLAZA.BANKA.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_sErrMsg = string.Empty;
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			// Only a parent of type CALLAZA_FVPLN supplies the shared parameter table; for any
			// other parent it stays unset and loading the form fails with a message.
			if (callaza_a_ParentObject != null)
			{
				if (base.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_FVPLN")
				{
					_clsFVPLN = (CALLAZA_FVPLN) base.CALLAZA_p_ParentObject;
					_htFVPLN_FZCB = _clsFVPLN.CALLAZA_p_FParamsFZCB;
				}
			}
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
		
		
		#region ITEM_PRESSED Events
		/// <summary>
		/// ItemPressed Section  ... Volany pred vychodzim action
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
      	try
			{
			   switch (pVal.ItemUID)
				{
					case "1":
						{
							// Ticks are copied back only in update mode, that is after the user
							// changed something; otherwise item 1 leaves DATA and the flag
							// untouched.
							if (CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
							{
	                     // DATA is rewritten before the flag is set and the form is closed; if
	                     // m_GetMatrix throws, the catch below skips both steps.
	                     m_GetMatrix();
								_clsFVPLN.CALLAZA_p_ActiveFZCB = true;
								CALLAZA_p_SboForm.Close();
							}
						}
						break;
							
					case "2":
						{
							if (CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
							{
	                     _clsFVPLN.CALLAZA_p_ActiveFZCB = false;
							}
						}
						break;
            }
	   	}
			catch{}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}
		
		/// <summary>
		/// ItemPressed Section  ... Volany pred vychodzim action
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
         bool bFreeze = false;
			try
			{
				switch(pVal.ItemUID)
				{
					case "CALLAZA_BALL":
					case "CALLAZA_BNON":
					{
						// With no rows the form is not frozen, and bFreeze stays false so the
						// finally block does not unfreeze it.
						if (_sboMatrix.RowCount > 0)
						{
						    CALLAZA_p_SboForm.Freeze(true);
						    bFreeze = true;
						    
							 // Each Col3 box is changed only when its state differs from the
							 // target state of the pressed button.
							 foreach(Cell selected in _sboMatrix.Columns.Item("Col3").Cells)
				            {
				    	      _sboCheckBox = (CheckBox) selected.Specific;
						       if	(pVal.ItemUID == "CALLAZA_BALL")
						       {
							    	   if (!_sboCheckBox.Checked)
							    	   {
							    		   _sboCheckBox.Checked = true;
								    	}
							    	}
							    	else
							    	{
							    		if (_sboCheckBox.Checked)
							    		{
							    			_sboCheckBox.Checked = false;
							    		}
							    	}
								 }
  						}
						break;
					}
				}
			}
			catch {}
			finally
			{
				// Freezing is undone in finally so that an exception in the loop does not leave
				// the form frozen; Update then redraws it.
				if (bFreeze)
				{
				    CALLAZA_p_SboForm.Freeze(false);
				    CALLAZA_p_SboForm.Update();
				}
			}
						
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion ITEM_PRESSED Events
		#endregion ITEM_EVENT 
		
		#region FORM RELATION System Functions
		private void CALLAZA_m_LoadForm()
		{
			try
         {
            CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
            
            string sSelect = _htFVPLN_FZCB["SELECT"].ToString();
            _htData = (Hashtable) _htFVPLN_FZCB["DATA"];
            CALLAZA_p_SboForm.Title = _htFVPLN_FZCB["TITLE"].ToString();
            _sboMatrix = (Matrix) CALLAZA_p_SboForm.Items.Item("CALLAZA_M").Specific;
            // The matrix is filled before m_SetMatrix runs, because the ticking depends on the
            // rows loaded here.
            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_M", sSelect);
            m_SetMatrix();
            if (!CALLAZA_p_SboForm.Selected)
            {
               CALLAZA_p_SboForm.Select();
            }
            CALLAZA_m_ModeOk();
         }
         catch (Exception e)
         {
            CALLAZA_p_SboApplication.MessageBox(e.Message);
         }
		}
		
      private void m_SetMatrix()
      {
         try
         {
            // An empty DATA leaves every box as it was loaded; this method only ever ticks boxes
            // and never clears them.
            if (_htData.Count > 0)
            {
	            string sKod = "";
               // Matrix rows are numbered from 1 to RowCount.
               for (int i = 1; i <= _sboMatrix.RowCount; i++)
  	            {
  	               _sboEditKod = (EditText) _sboMatrix.Columns.Item("Col1").Cells.Item(i).Specific;
   	            sKod = _sboEditKod.Value;
               	if (_htData.ContainsKey(sKod))
		            {
	   	         	_sboCheckBox = (CheckBox) _sboMatrix.Columns.Item("Col3").Cells.Item(i).Specific;
	   	            _sboCheckBox.Checked = true;
		            }
  	            }
            }
         }
         catch (Exception e)
         {
            throw e;
         }
      }            
      
      private void m_GetMatrix()
      {
         try
         {
            // DATA is cleared and then refilled with the Col1 codes of the ticked rows, each
            // stored with an empty string as its value. A code that appears on two ticked rows
            // makes Add throw, and DATA then keeps only the codes added so far.
            _htData.Clear();
            string sKod = "";
            for (int i = 1; i <= _sboMatrix.RowCount; i++)
            {
	            _sboCheckBox = (CheckBox) _sboMatrix.Columns.Item("Col3").Cells.Item(i).Specific;
               if (_sboCheckBox.Checked)
               {
   	            _sboEditKod = (EditText) _sboMatrix.Columns.Item("Col1").Cells.Item(i).Specific;
					sKod = _sboEditKod.Value;
				   _htData.Add(sKod,"");
		         }
	         }
         }
         catch (Exception e)
         {
            throw e;
         }
      }            
		#endregion FORM RELATION System Functions
	}
	#endregion CALLAZA_FZCB class  
}
