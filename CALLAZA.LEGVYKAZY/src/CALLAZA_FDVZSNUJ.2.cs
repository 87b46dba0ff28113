/*
 * Shows and edits one report row that it takes from a parent CALLAZA_FDPVZS form. The constructor
 * creates the hashtable for first-page values and the Popisy table, then picks up the parent. The
 * load event copies the parent's settings, its first result row and several first-page values into
 * this form's items, and builds one description row per row key. The event handlers then write
 * user edits either into the hashtable or into the shared row, and edits to "CALLAZA_E0" items
 * trigger a recalculation driven by an ItemIN/ItemOUT dependency table. The buttons print from the
 * row, the hashtable and the descriptions, or save and load XML through CALLAZA_Vykazy, after
 * which the row is refreshed from the items.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.AddOn;

namespace CALLAZA.LEGVYKAZY
{
   public partial class CALLAZA_FDVZSNUJ:CALLAZA_Form
   {
      /// <summary>
      /// The base constructor runs first, so CALLAZA_p_ParentObject is already set when
      /// CALLAZA_m_SettingParentForms reads it. The fields are given empty values here and filled
      /// in during the load event.
      /// </summary>
      public CALLAZA_FDVZSNUJ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
         :base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
      {
         callaza_i_sErrMsg="";
         callaza_i_TemplateDir="";
         callaza_i_OutputDir="";
         // Keyed by item UID, holding string values for the first page. It is filled in
         // CALLAZA_m_LoadForm, updated by the validate, combo and click handlers, and passed whole
         // to the print class.
         callaza_i_htPrvaStrana=new Hashtable();
         callaza_i_clsAddOn=callaza_a_clsAddOn;
         CALLAZA_m_SettingParentForms();
         // One row per report row key, holding the label caption, the account caption and the
         // label item name. It is built in CALLAZA_m_LoadForm and handed to the print class.
         callaza_i_dtPopisy=new DataTable("Popisy");
         callaza_i_dtPopisy.Columns.Add("Riadok",typeof(string));
         callaza_i_dtPopisy.Columns.Add("Popis",typeof(string));
         callaza_i_dtPopisy.Columns.Add("Ucet",typeof(string));
         callaza_i_dtPopisy.Columns.Add("NazovItemu",typeof(string));
         // Riadok is the primary key, so adding a second row with the same Riadok value makes
         // Rows.Add throw.
         callaza_i_dtPopisy.PrimaryKey=new DataColumn[]{callaza_i_dtPopisy.Columns["Riadok"]};
      }

       #region --- CALLAZA_m_SettingParentForms ---
      /// <summary>
      /// Only a parent of type CALLAZA_FDPVZS is kept; with any other parent,
      /// CALLAZA_p_ParentFormFDPVZS stays null and the load step skips almost everything.
      /// </summary>
      private void CALLAZA_m_SettingParentForms()
      { 
         if(CALLAZA_p_ParentObject!=null)
         {
            // The match is made on the exact full type name, so a subclass of CALLAZA_FDPVZS has a
            // different name, falls to default and is not kept.
            string parentObj = ((object)CALLAZA_p_ParentObject).GetType().FullName;
            switch (parentObj)
            {
               case "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS":
                  callaza_i_clsFDPVZS=(CALLAZA_FDPVZS)CALLAZA_p_ParentObject;
                  break;

               default:
                  break;
            }
         } 
      }
      #endregion --- CALLAZA_m_SettingParentForms ---

      #region --- CALLAZA_p_AddOn ---
      /// <summary>
      /// Returns the add-on object passed to the constructor.
      /// </summary>
      public CALLAZA_AddOn CALLAZA_p_AddOn
      {
         get
         {
            return callaza_i_clsAddOn;
         }
      }
      #endregion --- CALLAZA_p_AddOn ---

      #region --- CALLAZA_p_Bussiness ---
      /// <summary>
      /// Read through from the add-on on every access, not cached here.
      /// </summary>
      public CALLAZA_Bussiness CALLAZA_p_Bussiness
      {get{return callaza_i_clsAddOn.CALLAZA_p_Bussiness;}}
      #endregion --- CALLAZA_p_Bussiness ---

      #region --- CALLAZA_p_ParentFormFDPVZS ---
      /// <summary>
      /// Null unless the parent was a CALLAZA_FDPVZS. CALLAZA_m_PrepocetHodnot and
      /// CALLAZA_m_LoadVykazZSVV dereference it without a check, so they assume it is set.
      /// </summary>
      public CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
      {get{return callaza_i_clsFDPVZS;}}
      #endregion --- CALLAZA_p_ParentFormFDPVZS ---

      #region --- CALLAZA_m_FormLoadEvent ---
      protected override void CALLAZA_m_FormLoadEvent()
      {
         // The items are filled before the base load handler runs, so the base sees the loaded
         // values.
         CALLAZA_m_LoadForm();
         base.CALLAZA_m_FormLoadEvent();
      }
      #endregion --- CALLAZA_m_FormLoadEvent ---

      #region --- CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE ---
      /// <summary>
      /// Folder tabs CALLAZA_FS1 to FS5 switch the visible pane. The base handler always runs in
      /// finally so that BubbleEvent is set.
      /// </summary>
      protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal,out bool BubbleEvent)
      {
         try
         {
            // A UID that matches none of the five tabs leaves PaneLevel unchanged.
            switch (pVal.ItemUID)
            {
               case "CALLAZA_FS1":
                  CALLAZA_p_SboForm.PaneLevel=1;
                  break;
               case "CALLAZA_FS2":
                  CALLAZA_p_SboForm.PaneLevel=2;
                  break;
               case "CALLAZA_FS3":
                  CALLAZA_p_SboForm.PaneLevel=3;
                  break;
               case "CALLAZA_FS4":
                  CALLAZA_p_SboForm.PaneLevel=4;
                  break;
               case "CALLAZA_FS5":
                  CALLAZA_p_SboForm.PaneLevel=5;
                  break;
            }
         }
         catch(Exception err)
         {
            // The error is shown and not rethrown, so the finally block still reaches the base
            // handler.
            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(err.Message,1,"","","");
         }
         finally
         {
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal,out BubbleEvent);
         }
      }
      #endregion --- CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE ---

      #region --- CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE ---
      protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal,out bool BubbleEvent)
      {
         switch (pVal.ItemUID)
         {
            case "CALLAZA_BPRNT":
               // The value 1 means print. When callaza_i_bZaokruhlovanie is true there is no
               // prompt and printing goes ahead. Otherwise the prompt's answer decides, and
               // MessageBox returns 1 when the first button, CALLAZA_p_MessageYes, is chosen.
               int msgPrint=1;
               if(!callaza_i_bZaokruhlovanie)
               {
                  callaza_i_sErrMsg=CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"CALLAZA_FDVZS","CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                  msgPrint=CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,2,CALLAZA_p_Bussiness.CALLAZA_p_MessageYes,CALLAZA_p_Bussiness.CALLAZA_p_MessageNo,"");
               }
               if(msgPrint==1) CALLAZA_m_PrintVykazZS();
               break;
            case "CALLAZA_BUS":
               CALLAZA_m_SaveVykazZS();
               break;
            case "CALLAZA_BNS":
               CALLAZA_m_LoadVykazZS();
               break;
            case "CALLAZA_BUPO":
               CALLAZA_m_SaveVykazZSVV();
               break;
         }

         // The base handler runs after the button action. If that action throws, the exception
         // leaves before this line.
         base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal,out BubbleEvent);
      }
      #endregion --- CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE ---

      #region --- CALLAZA_m_VALIDATE_BeforeActionFALSE ---
      /// <summary>
      /// Items whose UID contains "CALLAZA_E0" trigger a recalculation. Items on the first page
      /// only update the hashtable. Every other item is written straight into the result row, so
      /// its UID has to be a column of that row, or the write throws an exception.
      /// </summary>
      protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
      {
         // Only real changes are handled. The checks run in order: a "CALLAZA_E0" UID always goes
         // to recalculation, even if the hashtable also holds it.
         if(pVal.ItemChanged)
         {
            if(pVal.ItemUID.IndexOf("CALLAZA_E0",0)>-1)
               CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
            else if(callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                 callaza_i_htPrvaStrana[pVal.ItemUID]=CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;
            else
               callaza_i_drResultVykazZiSt[pVal.ItemUID]=CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;
         }
         base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal,out BubbleEvent);
      } 
      #endregion --- CALLAZA_m_VALIDATE_BeforeActionFALSE --- 	

      #region --- CALLAZA_m_COMBO_SELECT_BeforeActionFALSE ---
      /// <summary>
      /// Only combos already registered in the hashtable during load are tracked. Any other combo
      /// change is passed to the base unrecorded.
      /// </summary>
      protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
      {
         if(pVal.ItemChanged)
         {
            if(callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
            {
               switch (pVal.ItemUID)
               {
                  case "CALLAZA_CR"://rok
                     // The stored value joins the label caption without its first character to the
                     // combo value. A caption "x12" with value "34" stores "1234". Substring(1)
                     // needs a caption of at least one character.
                     callaza_i_htPrvaStrana["CALLAZA_CR"]=CALLAZA_p_Items.Item("CALLAZA_LR").CALLAZA_p_SboStaticText.Caption.Substring(1)+CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value;
                     break;
                  case "CALLAZA_CRZ"://rok2
                     callaza_i_htPrvaStrana["CALLAZA_CRZ"]=CALLAZA_p_Items.Item("CALLAZA_LRZ").CALLAZA_p_SboStaticText.Caption.Substring(1)+CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value;
                     break;
                  default:
                     // Combos other than the two special ones store the selected description, not
                     // the value.
                     callaza_i_htPrvaStrana[pVal.ItemUID]=CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ComboDescription;
                     break;
               }
            }
         }
         base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal,out BubbleEvent);
      }  
      #endregion --- CALLAZA_m_COMBO_SELECT_BeforeActionFALSE ---

      #region --- CALLAZA_m_CLICK_BeforeActionFALSE ---
      protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
      {
         // The three option buttons are mirrored as "1"/"0" flags, and exactly one is set to "1"
         // after a click. The keys exist only when the load found a parent, so without one clicks
         // are not recorded.
         if(callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
         {
            switch (pVal.ItemUID)
            {
               case "CALLAZA_OSPV1":
                  callaza_i_htPrvaStrana["CALLAZA_OSPV1"]="1";
                  callaza_i_htPrvaStrana["CALLAZA_OSPV2"]="0";
                  callaza_i_htPrvaStrana["CALLAZA_OSPV3"]="0";
                  break;
               case "CALLAZA_OSPV2":
                  callaza_i_htPrvaStrana["CALLAZA_OSPV1"]="0";
                  callaza_i_htPrvaStrana["CALLAZA_OSPV2"]="1";
                  callaza_i_htPrvaStrana["CALLAZA_OSPV3"]="0";
                  break;
               case "CALLAZA_OSPV3":
                  callaza_i_htPrvaStrana["CALLAZA_OSPV1"]="0";
                  callaza_i_htPrvaStrana["CALLAZA_OSPV2"]="0";
                  callaza_i_htPrvaStrana["CALLAZA_OSPV3"]="1";
                  break;
            }
         }
         base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
      }
      #endregion --- CALLAZA_m_CLICK_BeforeActionFALSE ---

      #region --- CALLAZA_m_LoadForm ---
      private void CALLAZA_m_LoadForm()
      {
         try
         {
            // All six toolbar icons are switched off for this form.
            CALLAZA_m_SwitchToolBarIcons(false,false,false,false,false,false);
            // The directories are read once here and reused by both save methods.
            callaza_i_TemplateDir=CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
            callaza_i_OutputDir=CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
            // Without a CALLAZA_FDPVZS parent, only the toolbar and directories are set. The
            // hashtable stays empty, the row stays null, and no descriptions are built.
            if(CALLAZA_p_ParentFormFDPVZS!=null)
            {
               //načítanie nastavení z CALLAZA_FDPVZS
               CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value=CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;
               // The template name comes from the parent and is locked. CALLAZA_m_LoadVykazZS
               // unlocks it only while it loads a file.
               CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled=false;
               // Copied once at load, so later changes on the parent form do not reach the print
               // prompt.
               callaza_i_bZaokruhlovanie=CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;
               //zaokruhlovanie
               if(!callaza_i_bZaokruhlovanie)
               {
                  // When callaza_i_bZaokruhlovanie is false, CALLAZA_EOM2 shows a fixed message
                  // and it and CALLAZA_EULC1 are disabled.
                  callaza_i_sErrMsg=CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"CALLAZA_FDVZS","CALLAZA_m_LoadForm_01");
                  CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value=callaza_i_sErrMsg;
                  CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2",false);
                  CALLAZA_m_SwitchItemEnable("CALLAZA_EULC1",false);
               }
               //MOO
               CALLAZA_p_Items.Item("CALLAZA_EMOO").CALLAZA_p_Value=CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CMOO").CALLAZA_p_Value;
               // Hashtable.Add throws on a duplicate key, so this block can run only once per form
               // instance. A second load event would fail here.
               callaza_i_htPrvaStrana.Add("CALLAZA_EMOO",CALLAZA_p_Items.Item("CALLAZA_EMOO").CALLAZA_p_Value);
               //ROO
               CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value=CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CROO").CALLAZA_p_Value;
               callaza_i_htPrvaStrana.Add("CALLAZA_EROO",CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value);
               //MOD
               CALLAZA_p_Items.Item("CALLAZA_EMOD").CALLAZA_p_Value=CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CMOD").CALLAZA_p_Value;
               callaza_i_htPrvaStrana.Add("CALLAZA_EMOD",CALLAZA_p_Items.Item("CALLAZA_EMOD").CALLAZA_p_Value);
               //ROD
               CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value=CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value;
               callaza_i_htPrvaStrana.Add("CALLAZA_EROD",CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value);
               // The option selection is stored as "1"/"0" strings, the same form the click
               // handler and CALLAZA_m_LoadVykazZS use.
               callaza_i_htPrvaStrana.Add("CALLAZA_OSPV1",CALLAZA_p_Items.Item("CALLAZA_OSPV1").CALLAZA_p_SboOptionButton.Selected?"1":"0");
               callaza_i_htPrvaStrana.Add("CALLAZA_OSPV2",CALLAZA_p_Items.Item("CALLAZA_OSPV2").CALLAZA_p_SboOptionButton.Selected?"1":"0");
               callaza_i_htPrvaStrana.Add("CALLAZA_OSPV3",CALLAZA_p_Items.Item("CALLAZA_OSPV3").CALLAZA_p_SboOptionButton.Selected?"1":"0");
               // The text of CALLAZA_EODD is the fetched message followed by the caption of the
               // parent option chosen by CALLAZA_p_iTypOdDo. For a value other than 1, 2 or 3, the
               // item keeps its current value.
               callaza_i_sErrMsg=CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"CALLAZA_FDVZS","CALLAZA_m_LoadForm_02");
               switch (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)
               {
                  case 1:
                     CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value=callaza_i_sErrMsg+CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption;
                     break;
                  case 2:
                     CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value=callaza_i_sErrMsg+CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption;
                     break;
                  case 3:
                     CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value=callaza_i_sErrMsg+CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption;
                     break;
               }
               // This is added after the switch, so the hashtable holds the composed text.
               callaza_i_htPrvaStrana.Add("CALLAZA_EODD",CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value);
               callaza_i_htPrvaStrana.Add("CALLAZA_CD",CALLAZA_p_Items.Item("CALLAZA_CD").CALLAZA_p_Value);
               callaza_i_htPrvaStrana.Add("CALLAZA_CM",CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value);
               // Built the same way as in the combo handler, so the stored year does not depend on
               // whether the combo has been touched yet.
               callaza_i_htPrvaStrana.Add("CALLAZA_CR",CALLAZA_p_Items.Item("CALLAZA_LR").CALLAZA_p_SboStaticText.Caption.Substring(1)+CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value);
               callaza_i_htPrvaStrana.Add("CALLAZA_EOM2",CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value);
               callaza_i_htPrvaStrana.Add("CALLAZA_CPF",CALLAZA_p_Items.Item("CALLAZA_CPF").CALLAZA_p_Value);
               callaza_i_htPrvaStrana.Add("CALLAZA_EULC2",CALLAZA_p_Items.Item("CALLAZA_EULC2").CALLAZA_p_Value);
               callaza_i_htPrvaStrana.Add("CALLAZA_EM",CALLAZA_p_Items.Item("CALLAZA_EM").CALLAZA_p_Value);
               callaza_i_htPrvaStrana.Add("CALLAZA_CDZ",CALLAZA_p_Items.Item("CALLAZA_CDZ").CALLAZA_p_Value);
               callaza_i_htPrvaStrana.Add("CALLAZA_CMZ",CALLAZA_p_Items.Item("CALLAZA_CMZ").CALLAZA_p_Value);
               callaza_i_htPrvaStrana.Add("CALLAZA_CRZ",CALLAZA_p_Items.Item("CALLAZA_LRZ").CALLAZA_p_SboStaticText.Caption.Substring(1)+CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value);
               //hláška o zakázaní zaokrúhľovania
               if(!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
               {
                  // Only the label caption changes here. The button states for this case are set
                  // further down.
                  CALLAZA_p_Items.Item("CALLAZA_LZAO").CALLAZA_p_SboStaticText.Caption=CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"CALLAZA_FDVZS","CALLAZA_m_LoadForm_05");
               }
               //prenos dát z CALLAZA_FDPVZS
               if(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS!=null && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count>0)
               {
                  // The dependency table is fetched here only when updating is allowed. If not,
                  // CALLAZA_m_PrepocetHodnot fetches it on the first recalculation.
                  if(!callaza_i_bValuesPVZS && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena) CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                  // This is the parent table's own row object, not a copy. Every write below and
                  // in the handlers changes the parent's data as well.
                  callaza_i_drResultVykazZiSt=CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];
                  // Only columns with an item of the same UID are shown. Other columns stay in the
                  // row untouched.
                  foreach(DataColumn callaza_loc_col in callaza_i_drResultVykazZiSt.Table.Columns)
                  {
                     if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_loc_col.ColumnName))
                     {
                        // Going through CALLAZA_p_ValueConverted, rather than CALLAZA_p_Value,
                        // applies that setter's conversion to the stored string.
                        CALLAZA_p_Items.Item(callaza_loc_col.ColumnName).CALLAZA_p_ValueConverted = callaza_i_drResultVykazZiSt[callaza_loc_col.ColumnName].ToString();
                        // Enabling, description rows and currency layout apply only to
                        // "CALLAZA_E0" and "CALLAZA_E9" columns.
                        if (callaza_loc_col.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || 
                            callaza_loc_col.ColumnName.IndexOf("CALLAZA_E9",0)>-1)
                        {
                           //aktualizácia
                           if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                           {
                              // With "Y", every such item is enabled. Otherwise an item is enabled
                              // only if its 12-character row key never appears as ItemOUT, so
                              // computed rows stay read-only. When the distinct table is null or
                              // empty, none are enabled. In this branch the assigned value is
                              // always true.
                              if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                 CALLAZA_p_Items.Item(callaza_loc_col.ColumnName).CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                              else
                              {
                                 if (callaza_i_dtDistinctPVZS != null && callaza_i_dtDistinctPVZS.Rows.Count > 0 && callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + callaza_loc_col.ColumnName.Substring(0, 12) + "'").Length == 0)
                                    CALLAZA_p_Items.Item(callaza_loc_col.ColumnName).CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                              }
                           }

                           //pridávanie do tabuľky
                           if (callaza_loc_col.ColumnName.Substring(callaza_loc_col.ColumnName.Length - 1, 1) == "1")
                           {
                              // One description row per row key, triggered by its column ending in
                              // "1". For "CALLAZA_E0121", Substring(9,3) gives "012", so Riadok is
                              // "012A" and the label item is "CALLAZA_LA012".
                              string itemUID = callaza_loc_col.ColumnName.Substring(9, 3);
                              DataRow callaza_loc_drPopis = callaza_i_dtPopisy.NewRow();
                              callaza_loc_drPopis["Riadok"] = itemUID + "A";
                              callaza_loc_drPopis["Popis"] = CALLAZA_p_Items.Item("CALLAZA_LA" + itemUID).CALLAZA_p_SboStaticText.Caption;
                              // For these six keys Ucet is left unset. For every other key a label
                              // item named with a trailing "U" is read.
                              if (itemUID != "036" && itemUID != "994" && itemUID != "072" && itemUID != "073" && itemUID != "076" && itemUID != "995")
                                 callaza_loc_drPopis["Ucet"] = CALLAZA_p_Items.Item("CALLAZA_LA" + itemUID + "U").CALLAZA_p_SboStaticText.Caption;
                              callaza_loc_drPopis["NazovItemu"] = "CALLAZA_LA" + itemUID;
                              // A second column ending in "1" with the same three middle
                              // characters would hit the Riadok primary key and throw.
                              callaza_i_dtPopisy.Rows.Add(callaza_loc_drPopis);
                           }

                           //firemná mena
                           if(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                           {
                              // When CALLAZA_p_FiremnaMena is set, columns ending in "3" or "4"
                              // are made visible. They are widened to 178 when
                              // CALLAZA_p_SystemovaMena is not also set.
                              string strItemSub3_4 = callaza_loc_col.ColumnName.Substring(callaza_loc_col.ColumnName.Length - 1, 1);
                              if (strItemSub3_4 == "3" || strItemSub3_4 == "4")
                              {
                                 CALLAZA_p_Items.Item(callaza_loc_col.ColumnName).CALLAZA_p_SboItem.Visible=true;
                                 if(!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena) CALLAZA_p_Items.Item(callaza_loc_col.ColumnName).CALLAZA_p_SboItem.Width=178;
                              }
                           }

                           //systémová mena
                           if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                           {
                              // When CALLAZA_p_SystemovaMena is set, columns ending in "9" or "A"
                              // are made visible. Without CALLAZA_p_FiremnaMena, they move 90 to
                              // the left and widen to 178, taking the space the "3"/"4" columns
                              // would use.
                              string strItemSub9_A = callaza_loc_col.ColumnName.Substring(callaza_loc_col.ColumnName.Length - 1, 1);
                              if (strItemSub9_A == "9" || strItemSub9_A == "A")
                              {
                                 CALLAZA_p_Items.Item(callaza_loc_col.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                 if (!CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                 {
                                    CALLAZA_p_Items.Item(callaza_loc_col.ColumnName).CALLAZA_p_SboItem.Left-=90;
                                    CALLAZA_p_Items.Item(callaza_loc_col.ColumnName).CALLAZA_p_SboItem.Width=178;
                                 }
                              }
                           }
                        }
                     }
                  }//iterácia cez stĺpce načítaných údajov

                  //zaokrúhlovanie
                  if(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena || !CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                  {
                     // The save, load and VV buttons are disabled when CALLAZA_p_SystemovaMena is
                     // set or CALLAZA_p_Zaokruhlovanie is off. Only printing may remain.
                     CALLAZA_p_Items.Item("CALLAZA_BUPO").CALLAZA_p_SboItem.Enabled=false;
                     CALLAZA_p_Items.Item("CALLAZA_BUS").CALLAZA_p_SboItem.Enabled=false;
                     CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled=false;
                  }

                  //systémová mena
                  if(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena) CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled=false;

                  //ak má firemná aj systémová mena
                  if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                  {
                     // CALLAZA_EM31 to CALLAZA_EM42 follow the same scheme as the row columns:
                     // 31/41 go with CALLAZA_p_FiremnaMena and 32/42 with CALLAZA_p_SystemovaMena.
                     // They are widened only when a single one of the two is in use.
                     CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
                     CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
                     CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true;
                     CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
                  }
                  else
                  {
                     if(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                     {
                        CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible=true;
                        CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible=true;
                     }
                     if(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                     {
                        CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible=true;
                        CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible=true;
                        CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Width = 178;
                        CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Width = 178;
                     }
                  }
                  // The "_VV" file is loaded only after the row has been assigned, because
                  // CALLAZA_m_LoadVykazZSVV writes its values back into that row.
                  if(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO=="3" && !CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(""))
                  {
                     CALLAZA_m_LoadVykazZSVV();
                  }
                  // The form opens on the first tab, whatever pane the loading clicks left active.
                  CALLAZA_p_SboForm.PaneLevel=1;
               }
            }
         }
         catch (Exception err)
         {
            throw err;
         }
      }
      #endregion --- CALLAZA_m_LoadForm ---

      #region --- CALLAZA_m_GetValuesPVZS ---
      /// <summary>
      /// Fills callaza_i_dtValuesPVZS, the dependency rows with ItemIN, ItemOUT and Operacia, and
      /// callaza_i_dtDistinctPVZS, the copy used by CALLAZA_m_LoadForm to decide which rows are
      /// computed.
      /// </summary>
      private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
      {
         try
         {
            ArrayList callaza_alParams=new ArrayList();
            callaza_alParams.Add(callaza_a_sTemplateVZS);
            // The procedure name is built from the add-on's namespace prefix and code, and the
            // template name is its only parameter.
            CALLAZA_ResultSP callaza_loc_rSpResult=CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_"+CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace+CALLAZA_p_AddOn.CALLAZA_p_AddOnCode+"_vykazZiSt2003sk_1_Ptab",callaza_alParams,false);
            if(!callaza_loc_rSpResult.CALLAZA_p_IsError)
            {
               callaza_i_dtValuesPVZS=callaza_loc_rSpResult.CALLAZA_p_ResultTable;
               // Clone copies only the schema, so the distinct table starts empty with the same
               // columns.
               callaza_i_dtDistinctPVZS=callaza_i_dtValuesPVZS.Clone();
               DataRow[] drr=callaza_i_dtValuesPVZS.Select();
               string strCompare="";
               for(int i=0;i<drr.Length;i++)
               {
                  // A row is imported whenever its third column differs from the last imported
                  // value, so runs of consecutive rows with equal values collapse to one. Values
                  // that recur later, after a different value in between, are imported again.
                  if(strCompare!=drr[i].ItemArray[2].ToString())
                  {
                     callaza_i_dtDistinctPVZS.ImportRow(drr[i]);
                     strCompare=drr[i].ItemArray[2].ToString();
                  }
               }
               // The flag is set only on success. After an error the user sees the message, the
               // flag stays false, and the next recalculation calls the procedure again.
               callaza_i_bValuesPVZS=true; 
            }
            else
            {
               this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_loc_rSpResult.CALLAZA_p_ErrorDescription,1,"","","");
            }
         }
         catch (Exception err)
         {
            throw err;
         }
      }
      #endregion --- CALLAZA_m_GetValuesPVZS ---
 
      #region --- CALLAZA_m_PrintVykazZS ---
      /// <summary>
      /// The print class works from the shared row, the hashtable and the Popisy table. All three
      /// must already have been filled by the load.
      /// </summary>
      private void CALLAZA_m_PrintVykazZS()
      {
         try
         {
            CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"CALLAZA_LOAD","CALLAZA_m_LoadingBegin_02"),BoMessageTime.bmt_Medium,BoStatusBarMessageType.smt_Warning);
            CALLAZA_TlacVykazZiStNUJ callaza_loc_clsTlacVykazZiSt=new CALLAZA_TlacVykazZiStNUJ(CALLAZA_p_Bussiness);
            callaza_loc_clsTlacVykazZiSt.CALLAZA_m_TlacVykazZiStNUJ(callaza_i_drResultVykazZiSt,callaza_i_htPrvaStrana,callaza_i_dtPopisy);
         }
          catch (Exception err)
          {
             throw err;
          }
          finally
          {
             // The status bar is cleared whether printing succeeded or threw.
             CALLAZA_p_SboApplication.StatusBar.SetText("",BoMessageTime.bmt_Short,BoStatusBarMessageType.smt_None);
          }
      }  
      #endregion --- CALLAZA_m_PrintVykazZS ---

      #region --- CALLAZA_m_SaveVykazZS ---
      /// <summary>
      /// Generates the XML report from this form's items, using the template name in CALLAZA_ESAB
      /// and the directories read at load.
      /// </summary>
      private void CALLAZA_m_SaveVykazZS()
      {
         try
         {
            CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"CALLAZA_FDVZS","CALLAZA_m_SaveVykazZS_01"),BoMessageTime.bmt_Medium,BoStatusBarMessageType.smt_Warning);
            new CALLAZA_Vykazy(CALLAZA_p_Bussiness).CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value , callaza_i_TemplateDir,callaza_i_OutputDir);
         }
         catch (Exception err)
         {
            throw err;
         }
         finally
         {
            // The status text set before generating is cleared even if generation throws.
            CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
         }
      }  
      #endregion --- CALLAZA_m_SaveVykazZS ---

      #region --- CALLAZA_m_SaveVykazZSVV ---
      /// <summary>
      /// Uses the CALLAZA_ESAB template name with "_VV" appended, so template "T" becomes "T_VV".
      /// No status text is shown.
      /// </summary>
      private void CALLAZA_m_SaveVykazZSVV()
      {
         //vytvorenie presmerovaného VV
         string strTemplateVV=CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value+"_VV";
         try
         {
            new CALLAZA_Vykazy(CALLAZA_p_Bussiness).CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml,this,strTemplateVV ,callaza_i_TemplateDir, callaza_i_OutputDir);
         }
         catch (Exception err)
         {
            throw err;
         }
      }  
      #endregion --- CALLAZA_m_SaveVykazZSVV ---
 
      #region --- CALLAZA_m_LoadVykazZS ---
      /// <summary>
      /// Lets the user pick an XML file, loads it into the items and copies the item values back
      /// into the shared row.
      /// </summary>
      private void CALLAZA_m_LoadVykazZS()
      {
         string strOutputDir=string.Empty;
         string strPathToFile=string.Empty;
         try
         {
            strOutputDir=CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
            // With no configured output directory, the dialog opens in the add-on reports
            // directory. A configured directory that exists is used with a trailing backslash. A
            // missing one only shows a message, with "%par1%" replaced by the path.
            if(strOutputDir.Equals(string.Empty)) strPathToFile=CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath,CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"FileDialog","CALLAZA_m_ThreadSetFile_01")+".xml" ,"xml",null);
            else if(CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(strOutputDir))
                      strPathToFile=CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(strOutputDir+"\\",CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"FileDialog","CALLAZA_m_ThreadSetFile_01")+".xml" ,"xml",null);
            else
            {
                callaza_i_sErrMsg=CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"FileDialog","CALLAZA_m_ThreadSetFile_02");
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%",strOutputDir),1,"","","");
            }
   
            // An empty path means no file was chosen or the directory was missing. The finally
            // block still runs.
            if(!strPathToFile.Equals(string.Empty))
            {
               //nastavenie zobrazenia a načítanie z xml
               CALLAZA_p_Items.Item("CALLAZA_FS1").CALLAZA_m_Click();
               CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled=true;
               CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();
               CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"CALLAZA_FDVZS","CALLAZA_m_LoadVykazZS_01"),BoMessageTime.bmt_Medium,BoStatusBarMessageType.smt_Warning);
               // The form stays frozen while the file fills many items, and the finally block
               // unfreezes it.
               CALLAZA_p_SboForm.Freeze(true);
               new CALLAZA_Vykazy(CALLAZA_p_Bussiness).CALLAZA_m_LoadVykaz(this,CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value,strPathToFile);
               // The option flags are read again from the buttons after loading, so the hashtable
               // matches what the file set.
               callaza_i_htPrvaStrana["CALLAZA_OSPV1"]=CALLAZA_p_Items.Item("CALLAZA_OSPV1").CALLAZA_p_SboOptionButton.Selected?"1":"0";
               callaza_i_htPrvaStrana["CALLAZA_OSPV2"]=CALLAZA_p_Items.Item("CALLAZA_OSPV2").CALLAZA_p_SboOptionButton.Selected?"1":"0";
               callaza_i_htPrvaStrana["CALLAZA_OSPV3"]=CALLAZA_p_Items.Item("CALLAZA_OSPV3").CALLAZA_p_SboOptionButton.Selected?"1":"0";
               //aktualizácia dátasetu
               foreach(CALLAZA_Item callaza_loc_itm in CALLAZA_p_Items)
               {
                  // Only items that have a column of the same UID are copied back. The loaded
                  // first-page values other than the option flags are not written into the
                  // hashtable here.
                  if(callaza_i_drResultVykazZiSt.Table.Columns.Contains(callaza_loc_itm.CALLAZA_p_ItemUID))
                     callaza_i_drResultVykazZiSt[callaza_loc_itm.CALLAZA_p_ItemUID]=callaza_loc_itm.CALLAZA_p_ValueConverted;
               }
            }
         }
         catch (Exception err)
         {
            throw err;
         }
         finally
         {
            // Runs after success, failure and cancel alike: unfreeze, click CALLAZA_EICO, lock
            // CALLAZA_ESAB and redraw.
            CALLAZA_p_SboForm.Freeze(false);
            CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();//ak sa načítava nový súbor pri nezatvorenej predošlej stránke
            CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled=false;
            CALLAZA_p_SboForm.Update();
            CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
         }
      }  
      #endregion --- CALLAZA_m_LoadVykazZS --- 

      #region --- CALLAZA_m_LoadVykazZSVV ---
      /// <summary>
      /// Loads the "_VV" variant of the template from the file path held by the parent, then copies
      /// the item values into the shared row. It is reached only from CALLAZA_m_LoadForm.
      /// </summary>
      private void CALLAZA_m_LoadVykazZSVV()
      {
         //načítanie opraveného výkazu
         string strTemplateVV=CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value+"_VV";
         try
         {
            // Unlike CALLAZA_m_LoadVykazZS, no dialog is shown and CALLAZA_ESAB is neither
            // unlocked nor clicked.
            string strPathToFile=CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File;
            CALLAZA_p_Items.Item("CALLAZA_FS1").CALLAZA_m_Click();
            CALLAZA_p_SboForm.Freeze(true);
            new CALLAZA_Vykazy(CALLAZA_p_Bussiness).CALLAZA_m_LoadVykaz(this,strTemplateVV,strPathToFile);
            //aktualizácia dátasetu
            foreach(CALLAZA_Item callaza_loc_itm in CALLAZA_p_Items)
            {
               if(callaza_i_drResultVykazZiSt.Table.Columns.Contains(callaza_loc_itm.CALLAZA_p_ItemUID))
                  callaza_i_drResultVykazZiSt[callaza_loc_itm.CALLAZA_p_ItemUID]=callaza_loc_itm.CALLAZA_p_ValueConverted;
            }
         }
         catch (Exception err)
         {
            throw err;
         }
         finally
         {
            // Unfreezes, clicks CALLAZA_EICO and redraws even when loading throws.
            CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();//ak sa načítava nový súbor pri nezatvorenej predošlej stránke
				CALLAZA_p_SboForm.Update();
         }      
      }
      #endregion --- CALLAZA_m_LoadVykazZSVV --- 

      #region --- CALLAZA_m_PrepocetHodnot ---
      /// <summary>
      /// Recalculates the report after an edit to a "CALLAZA_E0" item, by pushing the new value
      /// through the ItemIN/ItemOUT dependency rows until no dependent rows remain.
      /// </summary>
      private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
      {
         // callaza_loc_al_itemsInsert is the current set of changed row keys, and
         // callaza_loc_al_itemsTemp collects the keys that depend on them for the next pass.
         ArrayList callaza_loc_al_itemsInsert = new ArrayList();
         ArrayList callaza_loc_al_itemsTemp = new ArrayList();
         string callaza_loc_sItemZbernyOut = string.Empty;
         // The last character of the UID chooses the column; for "CALLAZA_E0121" it is "1", and
         // Substring(0,12) gives the row key "CALLAZA_E012".
         string callaza_loc_strItemSub3_4_A_9=callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length-1, 1);

         string callaza_loc_itmOutUID="";
         // callaza_loc_numValue sums one output in the edited column. callaza_loc_numValue2 sums
         // the same output in the collector column given by callaza_loc_sItemZbernyOut.
         double callaza_loc_numValue=0;
         double callaza_loc_numValue2=0;

         // Records whether this method froze the form, so that the finally block unfreezes only in
         // that case.
         bool callaza_loc_bFreeze = false;
         try
         {
				// The dependency table is fetched lazily if the load did not fetch it. The edited
				// value is then written into the shared row before anything is recalculated.
				if(!callaza_i_bValuesPVZS) CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
            //aktualizácia dátasetu
            callaza_i_drResultVykazZiSt[callaza_a_sItemUID]=CALLAZA_p_Items.Item(callaza_a_sItemUID).CALLAZA_p_ValueConverted;

            // Without dependency rows, only the edited cell reaches the row and nothing is
            // recomputed.
            if(callaza_i_dtValuesPVZS!=null && callaza_i_dtValuesPVZS.Rows.Count>0)
            {
               CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"CALLAZA_LOAD","CALLAZA_m_LoadingBegin_03"),BoMessageTime.bmt_Medium,BoStatusBarMessageType.smt_Warning);
               CALLAZA_p_SboForm.Freeze(true);
               callaza_loc_bFreeze = true;

               // Only the suffixes 1, 2, 3, 4, 9 and A take part. An edit to a column with any
               // other suffix only updates its own cell.
               if(callaza_loc_strItemSub3_4_A_9=="1" || callaza_loc_strItemSub3_4_A_9=="2" ||
                  callaza_loc_strItemSub3_4_A_9=="3" || callaza_loc_strItemSub3_4_A_9=="4" ||
                  callaza_loc_strItemSub3_4_A_9=="9" || callaza_loc_strItemSub3_4_A_9=="A")
               {
                  // Row keys are the first twelve characters of the UID, which is how ItemIN and
                  // ItemOUT are matched in the dependency table.
                  callaza_loc_al_itemsInsert.Add(callaza_a_sItemUID.Substring(0,12));
                  //súčtové hodnoty
                  if(callaza_loc_strItemSub3_4_A_9=="1" || callaza_loc_strItemSub3_4_A_9=="2")
                  {
                     // This applies only to a row key that is never an ItemOUT, meaning an input
                     // row. There, columns 1 and 2 are summed into column 3 or column 9. For
                     // example, CALLAZA_E0121=100 and CALLAZA_E0122=50 give CALLAZA_E0123=150 when
                     // CALLAZA_p_FiremnaMena is set.
                     if(callaza_i_dtValuesPVZS.Select("ItemOUT='"+callaza_loc_al_itemsInsert[0].ToString()+"'").Length==0)
                     {
                        if(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                        {
                           callaza_loc_numValue=CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0,12)+"1").CALLAZA_p_ValueConverted)+CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0,12)+"2").CALLAZA_p_ValueConverted);
                           CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0,12)+"3").CALLAZA_p_ValueConverted=callaza_loc_numValue.ToString();
                           callaza_i_drResultVykazZiSt[callaza_a_sItemUID.Substring(0,12)+"3"]=callaza_loc_numValue;
                        }
                        else
                        {
                           callaza_loc_numValue=CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0,12)+"1").CALLAZA_p_ValueConverted)+CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0,12)+"2").CALLAZA_p_ValueConverted);
                           CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0,12)+"9").CALLAZA_p_ValueConverted=callaza_loc_numValue.ToString();
                           callaza_i_drResultVykazZiSt[callaza_a_sItemUID.Substring(0,12)+"9"]=callaza_loc_numValue;
                        }
                     }
                  }

                  //kontrola firemná mena
                  if((callaza_loc_strItemSub3_4_A_9=="1" || callaza_loc_strItemSub3_4_A_9=="2" || callaza_loc_strItemSub3_4_A_9=="3") && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                     callaza_loc_sItemZbernyOut="3";
                  //kontrola systémová mena
                  else if((callaza_loc_strItemSub3_4_A_9=="1" || callaza_loc_strItemSub3_4_A_9=="2" || callaza_loc_strItemSub3_4_A_9=="9") && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                     callaza_loc_sItemZbernyOut="9";
                  else if(callaza_loc_strItemSub3_4_A_9=="4") callaza_loc_sItemZbernyOut="4";
                  else if(callaza_loc_strItemSub3_4_A_9=="A") callaza_loc_sItemZbernyOut="A";

                  // Breadth-first propagation. Each pass recomputes every ItemOUT fed by the
                  // current keys and queues those outputs for the next pass. The loop ends only
                  // when no output is queued, so it relies on the dependency rows containing no
                  // cycle.
                  while(callaza_loc_al_itemsInsert.Count>0)
                  {
                     foreach(object callaza_loc_itm in callaza_loc_al_itemsInsert)
                     {
                        foreach(DataRow callaza_loc_drItem in callaza_i_dtValuesPVZS.Select("ItemIN='"+callaza_loc_itm.ToString()+"'"))
                        {
                           // CALLAZA_E994 and CALLAZA_E995 are recomputed but never queued, so
                           // nothing is propagated from them.
                           if(callaza_loc_drItem["ItemOUT"].ToString()!="CALLAZA_E994" && callaza_loc_drItem["ItemOUT"].ToString()!="CALLAZA_E995")
                              callaza_loc_al_itemsTemp.Add(callaza_loc_drItem["ItemOUT"]);
                           // The output cell is in the same column as the edit. Editing
                           // "CALLAZA_E0121" with ItemOUT "CALLAZA_E050" updates "CALLAZA_E0501".
                           callaza_loc_itmOutUID=callaza_loc_drItem["ItemOUT"].ToString()+callaza_loc_strItemSub3_4_A_9;
                           callaza_loc_numValue=0;
                           // Each output is rebuilt from all of its inputs, not only the one that
                           // changed, so repeated passes give the same result.
                           foreach(DataRow callaza_loc_drItem2 in callaza_i_dtValuesPVZS.Select("ItemOUT='"+callaza_loc_drItem["ItemOUT"].ToString()+"'"))
                           {
                              //vstupná hodnota
                              if(callaza_loc_drItem2["Operacia"].ToString()=="+")
                              {
                                 // For CALLAZA_E994 and CALLAZA_E995, "+" inputs add absolute
                                 // values. Inputs of -30 and 20 give 50.
                                 if(callaza_loc_drItem["ItemOUT"].ToString()=="CALLAZA_E994" || callaza_loc_drItem["ItemOUT"].ToString()=="CALLAZA_E995")
                                 {
                                    callaza_loc_numValue+=Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_loc_drItem2["ItemIN"].ToString()+callaza_loc_strItemSub3_4_A_9).CALLAZA_p_ValueConverted));
                                    callaza_loc_numValue2+=Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_loc_drItem2["ItemIN"].ToString()+callaza_loc_sItemZbernyOut).CALLAZA_p_ValueConverted));
                                 }
                                 else
                                 {
                                    callaza_loc_numValue+=CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_loc_drItem2["ItemIN"].ToString()+callaza_loc_strItemSub3_4_A_9).CALLAZA_p_ValueConverted);
                                    callaza_loc_numValue2+=CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_loc_drItem2["ItemIN"].ToString()+callaza_loc_sItemZbernyOut).CALLAZA_p_ValueConverted);
                                 }
                              }

                              //subtrakcia
                              else if(callaza_loc_drItem2["Operacia"].ToString()=="-")
                              {
                                 // Subtraction uses signed values, even for CALLAZA_E994 and
                                 // CALLAZA_E995. An Operacia other than "+" or "-" adds nothing.
                                 callaza_loc_numValue-=CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_loc_drItem2["ItemIN"].ToString()+callaza_loc_strItemSub3_4_A_9).CALLAZA_p_ValueConverted);
                                 callaza_loc_numValue2-=CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_loc_drItem2["ItemIN"].ToString()+callaza_loc_sItemZbernyOut).CALLAZA_p_ValueConverted);
                              }
                           }
                           // The item receives the sum as a string, while the row receives it as a
                           // double.
                           CALLAZA_p_Items.Item(callaza_loc_itmOutUID).CALLAZA_p_ValueConverted=callaza_loc_numValue.ToString();
                           callaza_i_drResultVykazZiSt[callaza_loc_itmOutUID]=callaza_loc_numValue;
                           callaza_loc_numValue=0;

                           // The collector column is written as well when it differs from the
                           // edited one. For an edit in column 1 with CALLAZA_p_FiremnaMena set,
                           // both column 1 and column 3 of each output change. When the two
                           // columns match, callaza_loc_numValue2 is neither written nor reset
                           // here.
                           if(callaza_loc_strItemSub3_4_A_9!=callaza_loc_sItemZbernyOut)
                           {
                              CALLAZA_p_Items.Item(callaza_loc_drItem["ItemOUT"].ToString()+callaza_loc_sItemZbernyOut).CALLAZA_p_ValueConverted=callaza_loc_numValue2.ToString();
                              callaza_i_drResultVykazZiSt[callaza_loc_drItem["ItemOUT"].ToString()+callaza_loc_sItemZbernyOut]=callaza_loc_numValue2;
                              callaza_loc_numValue2=0;
                           }
                        }
                     }

                     // The collected outputs become the next pass's keys. An output reached by
                     // several keys appears more than once and is recomputed each time.
                     callaza_loc_al_itemsInsert.Clear();
                     callaza_loc_al_itemsInsert=(ArrayList)callaza_loc_al_itemsTemp.Clone();
                     callaza_loc_al_itemsTemp.Clear();
                  }
               }

               // If an exception is thrown after Freeze(true), the finally block releases
               // the freeze.
               CALLAZA_p_SboForm.Freeze(false);
               callaza_loc_bFreeze = false;
					// The redraw comes after unfreezing, so all recalculated values appear
					// together.
					CALLAZA_p_SboForm.Update();
               CALLAZA_p_SboApplication.StatusBar.SetText("",BoMessageTime.bmt_Short,BoStatusBarMessageType.smt_None);
            }
         }
         catch (Exception err)
         {
            throw err;
         }
         finally
         {
            // The flag was cleared after the normal unfreeze, so this block acts only when an
            // exception left the form frozen.
            if (callaza_loc_bFreeze)
            {
               CALLAZA_p_SboForm.Freeze(false);
            }
         }
      }
      #endregion --- CALLAZA_m_PrepocetHodnot ---
   } 
}
