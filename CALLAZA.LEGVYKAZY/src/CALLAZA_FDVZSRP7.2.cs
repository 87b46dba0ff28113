/*
 * Shows one result row produced by a calling form of type CALLAZA_FDPVZS, lets the user edit it,
 * and prints it or exchanges it with XML files. On load, every column of the row is copied into
 * the form item with the same UID. Cells are unlocked, shown or widened according to the parent's
 * flags, and account and description labels are read from an XML file in the templates directory.
 * Header items are collected into a hashtable. A changed figure cell is written back into the
 * shared row, and the sum rows that depend on it are recomputed from a relation table returned by
 * a stored procedure. Printing runs on the UI thread; saving and loading run on STA worker
 * threads, and a flag they set stops the form from closing while they work.
 */
using System;
using System.Collections;
using System.Threading;
using CALLAZA.LEGVYKAZY;
using CALLAZA.Base;
using CALLAZA.Base.Functions;
using CALLAZA.Base.Form;
using System.Data;
using STD=System.Drawing;
using SAPbobsCOM;
using SAPbouiCOM;


namespace CALLAZA.LEGVYKAZY
{
  public partial class CALLAZA_FDVZSRP7:CALLAZA_Form
  {
#region " Atributy "

    /// <summary>
    /// Holds the most recent localized text fetched for this form. It serves as the prefix of the
    /// EODD caption and as the missing-directory message in the load thread.
    /// </summary>
    private string                    callaza_i_sErrMsg;
    /// <summary>
    /// Set in CALLAZA_m_LoadForm from the add-on's templates path and handed to report generation
    /// by both save threads.
    /// </summary>
    private string                    callaza_i_TemplateDir;
    /// <summary>
    /// Set in CALLAZA_m_LoadForm from the add-on's reports path; the save threads pass it as the
    /// output directory.
    /// </summary>
    private string                    callaza_i_OutputDir;
    /// <summary>
    /// Copied from item CALLAZA_ESAB by CALLAZA_m_PrvaStrana(true). It builds the description file
    /// name, goes to the printer, and decides whether the CALLAZA_EM key is kept.
    /// </summary>
    private string                    callaza_i_sTemplateVZS;
    /// <summary>
    /// Maps header item UIDs to their current text. Its keys also tell the VALIDATE, COMBO_SELECT
    /// and CLICK handlers which items are header fields, so it stays empty, and matches nothing,
    /// until CALLAZA_m_PrvaStrana(true) has run.
    /// </summary>
    private Hashtable                 callaza_i_htPrvaStrana;
    /// <summary>
    /// Filled from the "&lt;template&gt;_p.xml" file during load. Its "Popisy" table labels the
    /// items and is passed to the printer.
    /// </summary>
    private DataSet                   callaza_i_dsUctyPopisy;

#endregion

#region " Konstruktory a destruktory "

    /// <summary>
    /// Fields start empty, and the parent is resolved here so that CALLAZA_p_ParentFormFDPVZS
    /// already holds a value when the form-load event calls CALLAZA_m_LoadForm.
    /// </summary>
    public CALLAZA_FDVZSRP7(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
    {
      this.callaza_i_sErrMsg          = string.Empty;
      this.callaza_i_TemplateDir      = "";
      this.callaza_i_OutputDir        = "";
      this.callaza_i_sTemplateVZS     = "";
      this.callaza_i_htPrvaStrana     = new Hashtable();
      this.callaza_i_dsUctyPopisy     = new DataSet();
      this.callaza_i_clsAddOn         = callaza_a_clsAddOn;

      this.CALLAZA_m_SettingParentForms();
    }

    /// <summary>
    /// The parent is matched by full type name string, so an object of a class derived from
    /// CALLAZA_FDPVZS does not match and leaves callaza_i_clsFDPVZS unset.
    /// </summary>
    private void CALLAZA_m_SettingParentForms()
    {
      if (this.CALLAZA_p_ParentObject != null)
      {
        if (this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS") { this.callaza_i_clsFDPVZS = (CALLAZA_FDPVZS)this.CALLAZA_p_ParentObject; }

      }
    }

    #endregion

#region " Properties "

    /// <summary>
    /// Exposes the add-on object passed to the constructor.
    /// </summary>
    public CALLAZA_AddOn                            CALLAZA_p_AddOn             { get{ return this.callaza_i_clsAddOn;}                         }
    /// <summary>
    /// Business layer of the add-on; stored procedures, the output directory and message texts come
    /// from it.
    /// </summary>
    public CALLAZA_Bussiness                        CALLAZA_p_Bussiness         { get{ return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness;}         }
    /// <summary>
    /// Holds the calling form only when it matched CALLAZA_FDPVZS in CALLAZA_m_SettingParentForms;
    /// otherwise it stays unset.
    /// </summary>
    public CALLAZA_FDPVZS                           CALLAZA_p_ParentFormFDPVZS  { get{ return this.callaza_i_clsFDPVZS;}                        }

#endregion

#region " Obsluha eventov formularov "

    /// <summary>
    /// The items are filled and configured first, and the base load handling runs afterwards.
    /// </summary>
    protected override void CALLAZA_m_FormLoadEvent()
    {
      this.CALLAZA_m_LoadForm();
      base.CALLAZA_m_FormLoadEvent();
    }

    /// <summary>
    /// Tab items switch the pane: FS1 to 1, FS21 to 2, FS22 to 3, FS3 to 4, FS4 to 5, FS5 to 6 and
    /// FS6 to 7. BubbleEvent is assigned only by the base call in the finally block, so that call
    /// has to stay on every path.
    /// </summary>
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        switch (pVal.ItemUID)
        {
          case "CALLAZA_FS1":
            base.CALLAZA_p_SboForm.PaneLevel = 1;
            break;
          case "CALLAZA_FS21":
            base.CALLAZA_p_SboForm.PaneLevel = 2;
            break;
          case "CALLAZA_FS22":
            base.CALLAZA_p_SboForm.PaneLevel = 3;
            break;
          case "CALLAZA_FS3":
            base.CALLAZA_p_SboForm.PaneLevel = 4;
            break;
          case "CALLAZA_FS4":
            base.CALLAZA_p_SboForm.PaneLevel = 5;
            break;
          case "CALLAZA_FS5":
            base.CALLAZA_p_SboForm.PaneLevel = 6;
            break;
          case "CALLAZA_FS6":
            base.CALLAZA_p_SboForm.PaneLevel = 7;
              break;
        }
      }
      catch (Exception exc)
      {
        // An error while switching panes is shown to the user rather than passed on.
        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message);
      }
      finally
      {
        base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }
      
    }

    /// <summary>
    /// Printing finishes before this handler returns. The save, load and PO-save buttons only start
    /// a worker thread and return at once.
    /// </summary>
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      switch (pVal.ItemUID)
      {
        case "CALLAZA_BPRNT":   // Tlac vykazu
          this.CALLAZA_m_PrintVykazZS();
          break;
        case "CALLAZA_BUS":     // Odoslanie na server
          this.CALLAZA_m_SaveVykazZS();
          break;
        case "CALLAZA_BNS":     // Nacitanie zo suboru
          this.CALLAZA_m_LoadVykazZS();
          break;
        case "CALLAZA_BUPO":     // Odoslanie PO na server
          this.CALLAZA_m_SaveVykazZSVV();
          break;
      }
      base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Runs only for changed items. Figure cells whose UID contains "CALLAZA_E0" or "CALLAZA_E1"
    /// start recomputation, which also stores the edited value. Cells containing "CALLAZA_E9" are
    /// not matched here, so they reach the last branch and are stored without recomputation.
    /// </summary>
    protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      if (pVal.ItemChanged)
      {
        if ((pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1) || (pVal.ItemUID.IndexOf("CALLAZA_E1", 0) > -1))
        {
          this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
        }
        else if (this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
        {
          // Header fields keep the raw item value, while row columns get the converted value.
          this.callaza_i_htPrvaStrana[pVal.ItemUID] = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;
        }
        else
        {
          // DataRow's string indexer throws when no column has the given name, so every changed
          // item that is neither a header field nor a recomputed cell must be a column of the row.
          this.callaza_i_drResultVykazZiSt[pVal.ItemUID] = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted;
        }        
      }
      base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// For a header combo the displayed description is stored rather than the key, so the print
    /// receives the visible text.
    /// </summary>
    protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      if (pVal.ItemChanged)
      {
        if (this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
        {
          this.callaza_i_htPrvaStrana[pVal.ItemUID] = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ComboDescription;
        }
      }
      base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// The two option buttons are kept mutually exclusive in the hashtable as "1" and "0". This
    /// runs on every click, not only on changes, and only after the keys have been added.
    /// </summary>
    protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      if (this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
      {
        switch (pVal.ItemUID)
        {
          case "CALLAZA_OUZR":
            this.callaza_i_htPrvaStrana["CALLAZA_OUZR"]= "1";
            this.callaza_i_htPrvaStrana["CALLAZA_OUZM"] = "0";
            break;
          case "CALLAZA_OUZM":
            this.callaza_i_htPrvaStrana["CALLAZA_OUZR"] = "0";
            this.callaza_i_htPrvaStrana["CALLAZA_OUZM"] = "1";
            break;
        }
      }
      base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }
    
    /// <summary>
    /// While a worker thread has callaza_i_bThread set, the close is cancelled by returning
    /// BubbleEvent false. The base handler runs only when closing is allowed.
    /// </summary>
    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      BubbleEvent = true;
      try
      { 
        if (this.callaza_i_bThread)
        {
          BubbleEvent = false;
        }
      }
      catch
      { }

      if (BubbleEvent)
      {
        base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }      
    }
    #endregion

#region " Metody a funkcie "

    /// <summary>
    /// Fills the form from the calling form. Nothing is loaded when there is no calling form of
    /// type CALLAZA_FDPVZS. The header is captured first with CALLAZA_m_PrvaStrana(true) and
    /// captured again with false at the end, after the account and description texts and the
    /// cost-centre suffix have been written into the items.
    /// </summary>
    private void CALLAZA_m_LoadForm()
    {

      try
      { 
        // All six toolbar switches are passed false.
        this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

        // The paths are copied here because the save threads read these fields rather than the
        // add-on.
        this.callaza_i_TemplateDir        = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
        this.callaza_i_OutputDir          = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

        // The parent is set in the constructor only when the calling object's full type name
        // matches CALLAZA_FDPVZS. Every other caller leaves it null, and this block is skipped.
        if (this.CALLAZA_p_ParentFormFDPVZS != null)
        {
          // This must run before the description file is read. It sets callaza_i_sTemplateVZS, and
          // that value builds the file name further down.
          this.CALLAZA_m_PrvaStrana(true);

          // Only the first row of the parent's result table is shown. With no table or no rows the
          // items stay unfilled, but the description labels below are still loaded.
          if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null)
          {
            if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)
            {
              // The sum-row relations are loaded once per form, and only when the parent allows
              // editing. CALLAZA_m_PrepocetHodnot loads them later if they are still missing.
              if ((!this.callaza_i_bValuesPVZS) && (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena))
              {
                // The template comes from the parent's property, whereas callaza_i_sTemplateVZS
                // was taken from item CALLAZA_ESAB; both hold the same value after
                // CALLAZA_m_PrvaStrana(true).
                this.CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
              }
              
              // A DataRow is a reference, so every later write into this row changes the parent's
              // result table directly, and printing and saving see the edits.
              this.callaza_i_drResultVykazZiSt = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];                

              // Columns without an item of the same UID are skipped.
              foreach (DataColumn dc in this.callaza_i_drResultVykazZiSt.Table.Columns)
              {
                if (CALLAZA_p_Items.CALLAZA_m_Contains(dc.ColumnName))
                {
                  this.CALLAZA_p_Items.Item(dc.ColumnName).CALLAZA_p_ValueConverted = this.callaza_i_drResultVykazZiSt[dc.ColumnName].ToString();

                  // Only figure cells, named with E0, E1 or E9, have their enabled state and
                  // visibility set here.
                  if ((dc.ColumnName.IndexOf("CALLAZA_E0", 0) > -1) || (dc.ColumnName.IndexOf("CALLAZA_E1", 0) > -1) || (dc.ColumnName.IndexOf("CALLAZA_E9", 0) > -1))
                  {
                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                    {
                      // With "Y", every figure cell is editable, sum rows included. Otherwise a
                      // cell stays as the form defines it when its first twelve characters appear
                      // as an ItemOUT, so computed rows are not unlocked for typing.
                      if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                      {
                        this.CALLAZA_p_Items.Item(dc.ColumnName).CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                      }
                      else
                      {
                        // When the relation table is missing or empty, for example because the
                        // stored procedure failed, no cell is unlocked on this path.
                        if ((this.callaza_i_dtDistinctPVZS != null) && (this.callaza_i_dtDistinctPVZS.Rows.Count > 0))
                        {
                          // For a UID such as "CALLAZA_E0011", Substring(0, 12) gives
                          // "CALLAZA_E001", the row key that the relation table uses, and the last
                          // character "1" names the column.
                          if (this.callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + dc.ColumnName.Substring(0, 12) + "'").Length == 0)
                          { 
                            this.CALLAZA_p_Items.Item(dc.ColumnName).CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;                        
                          }
                        }
                      }                      
                    }

                    // With the company-currency flag, cells ending in "3" or "4" are shown. They
                    // are widened to 178 only when the system-currency cells are hidden.
                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                    {
                      string sMeana = dc.ColumnName.Substring(dc.ColumnName.Length - 1, 1);
                      if ((sMeana == "3") || (sMeana == "4"))
                      {
                        this.CALLAZA_p_Items.Item(dc.ColumnName).CALLAZA_p_SboItem.Visible = true;
                        if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                          this.CALLAZA_p_Items.Item(dc.ColumnName).CALLAZA_p_SboItem.Width = 178;
                        }
                      }
                    }

                    // With the system-currency flag, cells ending in "9" or "A" are shown. When
                    // the company-currency cells are hidden, they are moved 90 to the left and
                    // widened to 178.
                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                    {
                      string sMeana = dc.ColumnName.Substring(dc.ColumnName.Length - 1, 1);
                      if ((sMeana == "9") || (sMeana == "A"))
                      {
                        this.CALLAZA_p_Items.Item(dc.ColumnName).CALLAZA_p_SboItem.Visible = true;
                        if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                        {
                          this.CALLAZA_p_Items.Item(dc.ColumnName).CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items.Item(dc.ColumnName).CALLAZA_p_SboItem.Left - 90;
                          this.CALLAZA_p_Items.Item(dc.ColumnName).CALLAZA_p_SboItem.Width = 178;
                        }
                      }                      
                    }
                  }
                }

              }

              // With the system-currency flag, the server, file-load and PO buttons are disabled,
              // and the next block disables printing too, so no button action stays enabled.
              if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
              {
                this.CALLAZA_p_Items.Item("CALLAZA_BUPO").CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_Items.Item("CALLAZA_BUS").CALLAZA_p_SboItem.Enabled  = false;
                this.CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled  = false;
              }

              if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
              {
                this.CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled  = false;
              }
              
              // Items EM31 and EM41 follow the company-currency flag, and EM32 and EM42 follow the
              // system-currency flag. Only when EM31 and EM41 are shown alone are they widened.
              if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
              {
                this.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
                this.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
                this.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true;
                this.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
              }
              else
              {
                if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                {
                  this.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
                  this.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
                }
                if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                {
                  this.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
                  this.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true;
                  this.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Width = 178;
                  this.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Width = 178;
                }
              }                            
              
              // When the parent gives source "3" and a file name, values are loaded from that file
              // at once. This relies on CALLAZA_ESAB and the rounding flag, which
              // CALLAZA_m_PrvaStrana(true) has already set.
              if ((this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3") && (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(String.Empty)))
              {
                this.CALLAZA_m_LoadVykazZSVV();
              }

              this.CALLAZA_p_SboForm.PaneLevel = 1;
            }
          }



          // The templates path is joined without a separator, so it must end with one. For a
          // template named "vykazZiStROPO2009sk_1" the file read is "vykazZiStROPO2007sk_1_p.xml".
          this.callaza_i_dsUctyPopisy.ReadXml(this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath + this.callaza_i_sTemplateVZS.Replace("2009","2007") + "_p.xml");     
          
          // Each label row names up to two items; an empty item name skips that assignment.
          foreach (DataRow dr in this.callaza_i_dsUctyPopisy.Tables["Popisy"].Rows)
          {
            string sUcetItem    = dr["UcetItem"].ToString();
            string sPopisItem   = dr["PopisItem"].ToString();

            if (sUcetItem != "")
            {
                this.CALLAZA_p_Items.Item(sUcetItem).CALLAZA_p_Value = dr["Ucet"].ToString();
            }
            if (sPopisItem != "")
            {
                this.CALLAZA_p_Items.Item(sPopisItem).CALLAZA_p_Value = dr["Popis"].ToString();
            }              
          }

          // The cost-centre text is appended to CALLAZA_EOM1 before the header is refreshed, so
          // the hashtable and the print receive the suffixed title.
          if (this.callaza_i_clsFDPVZS.CALLAZA_p_Stredisko != "")
          {
            this.CALLAZA_p_Items.Item("CALLAZA_EOM1").CALLAZA_p_Value = this.CALLAZA_p_Items.Item("CALLAZA_EOM1").CALLAZA_p_Value + " - Stredisko: " + this.callaza_i_clsFDPVZS.CALLAZA_p_StrediskoPopis;
          }

          // The refresh uses the indexer, so keys added by the call with true are overwritten and
          // none is added twice.
          this.CALLAZA_m_PrvaStrana(false);
          this.CALLAZA_p_SboForm.PaneLevel = 1;
        }
      }
      catch (Exception e)
      {
        // Any failure during loading is passed to the caller of the form-load event.
        throw e;
      }
    }

    /// <summary>
    /// Runs the stored procedure that returns the sum-row relations (ItemIN, ItemOUT, Operacia) for
    /// the template. On success it sets callaza_i_bValuesPVZS. On a procedure error it shows the
    /// message and leaves the flag false, so the next edit tries again.
    /// </summary>
    private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
    {
      try
      {
        ArrayList alSP = new ArrayList();
        alSP.Add(callaza_a_sTemplateVZS);
        // The procedure name is "sp_" followed by the add-on's namespace prefix, its code and a
        // fixed suffix; the template name is its only argument.
        CALLAZA.Base.StoredProcs.CALLAZA_ResultSP r = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_vykazZiSt2003sk_1_Ptab", alSP, false);

        if (!r.CALLAZA_p_IsError)
        {
          this.callaza_i_dtValuesPVZS = r.CALLAZA_p_ResultTable;

          // DataTable.Clone copies the columns and no rows, so the distinct table starts empty
          // with the same schema.
          this.callaza_i_dtDistinctPVZS = this.callaza_i_dtValuesPVZS.Clone();
          
          string       callaza_l_sItemOUT   = "";
          DataRow[]    callaza_l_aUctovnyRadok;

          callaza_l_aUctovnyRadok = this.callaza_i_dtValuesPVZS.Select();
          // Only adjacent rows are compared on the third column, so a value is kept once per
          // unbroken run. For values A, A, B, A the kept rows are A, B, A.
          for(int n = 0; n < callaza_l_aUctovnyRadok.Length; n++)
          {
            if (callaza_l_sItemOUT != callaza_l_aUctovnyRadok[n].ItemArray[2].ToString())
            {
              this.callaza_i_dtDistinctPVZS.ImportRow(callaza_l_aUctovnyRadok[n]);
              callaza_l_sItemOUT = callaza_l_aUctovnyRadok[n].ItemArray[2].ToString();            
            }
          }
          // The flag is set only after both tables are built, so a failed call leaves it false and
          // both callers try again.
          this.callaza_i_bValuesPVZS = true;
        }
        else
        {
          // The error text is shown, and both tables keep whatever they held before.
          this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(r.CALLAZA_p_ErrorDescription);
        }
        
      }
      catch (Exception e)
      {
        throw e;
      }
    }

    /// <summary>
    /// Copies the header fields into callaza_i_htPrvaStrana, which goes to the print. With true it
    /// reads the parent form and uses Hashtable.Add, which throws on a key that is already present,
    /// so true may run only once per form. With false it overwrites the existing keys from the
    /// current item values.
    /// </summary>
    private void CALLAZA_m_PrvaStrana(bool callaza_a_bLoadForm)
    {

      if (callaza_a_bLoadForm)
      {
        // The template item is locked, so the user cannot change which template the printing and
        // saving use.
        this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value         = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;
        this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
        this.callaza_i_sTemplateVZS                               = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
        this.callaza_i_bZaokruhlovanie                            = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;
        // bool.ToString().ToUpper() stores "TRUE" or "FALSE" in the hidden item.
        this.CALLAZA_p_Items.Item("CALLAZA_HZAO").CALLAZA_p_Value         = this.callaza_i_bZaokruhlovanie.ToString().ToUpper();
        // The four combo values are copied from the parent's items of the same UID, then recorded
        // in the hashtable.
        this.CALLAZA_p_Items.Item("CALLAZA_CMOO").CALLAZA_p_Value         = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CMOO").CALLAZA_p_Value;
        this.CALLAZA_p_Items.Item("CALLAZA_CROO").CALLAZA_p_Value         = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CROO").CALLAZA_p_Value;
        this.CALLAZA_p_Items.Item("CALLAZA_CMOD").CALLAZA_p_Value         = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CMOD").CALLAZA_p_Value;
        this.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value         = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value;
        this.callaza_i_htPrvaStrana.Add("CALLAZA_CMOO", this.CALLAZA_p_Items.Item("CALLAZA_CMOO").CALLAZA_p_Value);
        this.callaza_i_htPrvaStrana.Add("CALLAZA_CROO", this.CALLAZA_p_Items.Item("CALLAZA_CROO").CALLAZA_p_Value);
        this.callaza_i_htPrvaStrana.Add("CALLAZA_CMOD", this.CALLAZA_p_Items.Item("CALLAZA_CMOD").CALLAZA_p_Value);
        this.callaza_i_htPrvaStrana.Add("CALLAZA_CROD", this.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value);
      }
      else            
      {
        // The flag becomes true only when the item holds exactly "Y"; any other text gives false.
        this.callaza_i_bZaokruhlovanie                            = this.CALLAZA_p_Items.Item("CALLAZA_HZAO").CALLAZA_p_Value == "Y" ? true : false;	
        this.callaza_i_htPrvaStrana["CALLAZA_CMOO"]                   = this.CALLAZA_p_Items.Item("CALLAZA_CMOO").CALLAZA_p_Value;
        this.callaza_i_htPrvaStrana["CALLAZA_CROO"]                   = this.CALLAZA_p_Items.Item("CALLAZA_CROO").CALLAZA_p_Value;   
        this.callaza_i_htPrvaStrana["CALLAZA_CMOD"]                   = this.CALLAZA_p_Items.Item("CALLAZA_CMOD").CALLAZA_p_Value;
        this.callaza_i_htPrvaStrana["CALLAZA_CROD"]                   = this.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value; 
      }

      if (callaza_a_bLoadForm)
      {
        // The parent's value "2" selects CALLAZA_OUZM; any other value, empty included, selects
        // CALLAZA_OUZR.
        if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CUZ").CALLAZA_p_Value == "2")
        {
              this.CALLAZA_p_Items.Item("CALLAZA_OUZM").CALLAZA_p_SboOptionButton.Selected = true;
        }
        else
        {
              this.CALLAZA_p_Items.Item("CALLAZA_OUZR").CALLAZA_p_SboOptionButton.Selected = true;
        }
        
        // The flags are recorded after the selection above, so exactly one of the two is "1".
        this.callaza_i_htPrvaStrana.Add("CALLAZA_OUZR", this.CALLAZA_p_Items.Item("CALLAZA_OUZR").CALLAZA_p_SboOptionButton.Selected ? "1":"0");
        this.callaza_i_htPrvaStrana.Add("CALLAZA_OUZM", this.CALLAZA_p_Items.Item("CALLAZA_OUZM").CALLAZA_p_SboOptionButton.Selected ? "1":"0");
      }
      else
      {
        this.callaza_i_htPrvaStrana["CALLAZA_OUZR"]                   = this.CALLAZA_p_Items.Item("CALLAZA_OUZR").CALLAZA_p_SboOptionButton.Selected ? "1":"0";
        this.callaza_i_htPrvaStrana["CALLAZA_OUZM"]                   = this.CALLAZA_p_Items.Item("CALLAZA_OUZM").CALLAZA_p_SboOptionButton.Selected ? "1":"0";
      }
      

      if (callaza_a_bLoadForm)
      {
        // The fetched text becomes the prefix of the EODD value, followed by the caption of one of
        // the parent's option buttons.
        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_02");
        
        // Type 1, 2 and 3 take the caption of CALLAZA_OUCT, CALLAZA_ODOK and CALLAZA_ODPH. Any
        // other type leaves CALLAZA_EODD as the form defines it, and that value is still added.
        switch (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)
        {
          case 1:
            this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = this.callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption;
            break;
          case 2:
            this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = this.callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption;
            break;
          case 3:
            this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = this.callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption;
            break;
        }            
              
        this.callaza_i_htPrvaStrana.Add("CALLAZA_EODD", this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value);
      }
      else
      {
        this.callaza_i_htPrvaStrana["CALLAZA_EODD"]                     = this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value;
      }
      
      if (callaza_a_bLoadForm)
      {
        this.callaza_i_htPrvaStrana.Add("CALLAZA_CD", this.CALLAZA_p_Items.Item("CALLAZA_CD").CALLAZA_p_Value);
        this.callaza_i_htPrvaStrana.Add("CALLAZA_CM", this.CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value);
        this.callaza_i_htPrvaStrana.Add("CALLAZA_CR", this.CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value);

        this.callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", this.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value);
        // The CALLAZA_EM key exists only for this exact template name; the refresh branch checks
        // the same name, so it never writes the key for other templates.
        if (callaza_i_sTemplateVZS == "vykazZiStROPO2007sk_1")
        {
          this.callaza_i_htPrvaStrana.Add("CALLAZA_EM", this.CALLAZA_p_Items.Item("CALLAZA_EM").CALLAZA_p_Value);
        }
        
        this.callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", this.CALLAZA_p_Items.Item("CALLAZA_CDZ").CALLAZA_p_Value);
        this.callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", this.CALLAZA_p_Items.Item("CALLAZA_CMZ").CALLAZA_p_Value);
        this.callaza_i_htPrvaStrana.Add("CALLAZA_CRZ", this.CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value);
      }
      else
      {
        this.callaza_i_htPrvaStrana["CALLAZA_CD"]  = this.CALLAZA_p_Items.Item("CALLAZA_CD").CALLAZA_p_Value;
        this.callaza_i_htPrvaStrana["CALLAZA_CM"]  = this.CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value;
        this.callaza_i_htPrvaStrana["CALLAZA_CR"]  = this.CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value;

        this.callaza_i_htPrvaStrana["CALLAZA_EOM2"]= this.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value;
        if (callaza_i_sTemplateVZS == "vykazZiStROPO2007sk_1")
        {
          this.callaza_i_htPrvaStrana["CALLAZA_EM"]= this.CALLAZA_p_Items.Item("CALLAZA_EM").CALLAZA_p_Value;
        }
        this.callaza_i_htPrvaStrana["CALLAZA_CDZ"]  = this.CALLAZA_p_Items.Item("CALLAZA_CDZ").CALLAZA_p_Value;
        this.callaza_i_htPrvaStrana["CALLAZA_CMZ"]  = this.CALLAZA_p_Items.Item("CALLAZA_CMZ").CALLAZA_p_Value;
        this.callaza_i_htPrvaStrana["CALLAZA_CRZ"]  = this.CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value;
      }

      

      if (callaza_a_bLoadForm)
      {
        // The rounding text is picked from a first pair of messages. A template name containing
        // "2009" then replaces it with a text from a second pair.
        if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
        {
          this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_06");                              
        }
        else
        {
          this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_05");
        }

        if (this.callaza_i_sTemplateVZS.IndexOf("2009") > -1)
        {       
          if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
          {
            this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_07");                              
          }
          else
          {
            this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_04");
          }
        }
      
        this.callaza_i_htPrvaStrana.Add("CALLAZA_EZAO", this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value);
      }
      else
      {
        this.callaza_i_htPrvaStrana["CALLAZA_EZAO"] = this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value;
      }

      // The indexer adds the key on the first call and overwrites it later, so this line needs no
      // separate first-call branch.
      this.callaza_i_htPrvaStrana["CALLAZA_EOM1"] = this.CALLAZA_p_Items.Item("CALLAZA_EOM1").CALLAZA_p_Value;

    }
    	
    /// <summary>
    /// Tlac vykazu
    /// </summary>
    private void CALLAZA_m_PrintVykazZS()
    {
      try
      {
        // A warning is shown while printing runs and cleared in the finally block, even when
        // printing fails.
        this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
        CALLAZA_TlacVykazZiStROPO7 clsTlacVykazZiStROPO7 = new CALLAZA_TlacVykazZiStROPO7(CALLAZA_p_Bussiness);
        clsTlacVykazZiStROPO7.CALLAZA_p_TemplateVZS     = this.callaza_i_sTemplateVZS;
        clsTlacVykazZiStROPO7.CALLAZA_p_Zaokruhlovanie  = this.callaza_i_bZaokruhlovanie;
        // The printer receives the shared row, the header hashtable and the label table. The label
        // table is null when the description file was never read.
        clsTlacVykazZiStROPO7.CALLAZA_m_TlacVykazZiStROPO7(this.callaza_i_drResultVykazZiSt, this.callaza_i_htPrvaStrana, this.callaza_i_dsUctyPopisy.Tables["Popisy"]);
      }
      catch(Exception e)
      {
        throw e;
      }
      finally
      {
          this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
      }
    }

    /// <summary>
    /// Odoslanie vykazu zo suboru na server
    /// </summary>
    private void CALLAZA_m_SaveVykazZS()
    {
      try
      {
        // Starts the save on a worker thread and returns. The catch only covers creating and
        // starting the thread; errors inside the thread are shown by the thread itself.
        Thread thSaveVykazZS = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveVykazZS));
        // SetApartmentState has to be called before Start, so this order must stay.
        thSaveVykazZS.SetApartmentState(ApartmentState.STA);
        thSaveVykazZS.Start();
      }
      catch (Exception exc)
      {
        throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZS :: " + exc.Message);
      }
    }

    /// <summary>
    /// Thread - Odoslanie vykazu zo suboru na server
    /// </summary>
    private void CALLAZA_m_ThreadSaveVykazZS()
    {
      try
      {
          // The flag is set before any work so that closing the form is blocked for the whole
          // save.
          this.callaza_i_bThread = true;
          this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_SaveVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
          CALLAZA_Vykazy clsVykazy  = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
          // The file is generated from this form's items, with the template name read from
          // CALLAZA_ESAB.
          clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, this.callaza_i_TemplateDir, this.callaza_i_OutputDir, "", true, false);
          this.callaza_i_bThread    = false;
          this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
      }
      catch(Exception exc)
      {
        // The flag is cleared on failure too; otherwise the form could never be closed again.
        this.callaza_i_bThread      = false;
        this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
        this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZS :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
      }
    }

    /// <summary>
    /// Odoslanie vykazu zo suboru na server
    /// </summary>
    private void CALLAZA_m_SaveVykazZSVV()
    {
      try
      {
        // Same pattern as CALLAZA_m_SaveVykazZS, starting the PO save thread.
        Thread thSaveVykazZSVV = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveVykazZSVV));
        thSaveVykazZSVV.SetApartmentState(ApartmentState.STA);
        thSaveVykazZSVV.Start();
      }
      catch (Exception exc)
      {
        throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZSVV :: " + exc.Message);
      }
    }

    /// <summary>
    /// Thread - Odoslanie vykazu zo suboru na server
    /// </summary>
    private void CALLAZA_m_ThreadSaveVykazZSVV()
    {
      // The PO variant uses the template name from CALLAZA_ESAB with "_VV" appended. Unlike the
      // main save, no status text is shown.
      string sTempVV = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
      try
      {
          this.callaza_i_bThread = true;
          CALLAZA_Vykazy clsVykazy  = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
          // Generation reads this form's items, so the output reflects the values currently shown.
          clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, sTempVV, this.callaza_i_TemplateDir, this.callaza_i_OutputDir, "", true, false);
          this.callaza_i_bThread    = false;
      }
      catch (Exception exc)
      {
        // Clearing the flag here lets the form close again after a failed save.
        this.callaza_i_bThread      = false;
        this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZSVV :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
      }
    }

    /// <summary>
    /// Nacitanie vykazu zo suboru
    /// </summary>
    private void CALLAZA_m_LoadVykazZS()
    {
      try
      {
        // Starts the file load on an STA worker thread and returns immediately.
        Thread thLoadVykazZS = new Thread(new ThreadStart(this.CALLAZA_m_ThreadLoadVykazZS));
        thLoadVykazZS.SetApartmentState(ApartmentState.STA);
        thLoadVykazZS.Start();
      }
      catch (Exception exc)
      {
        throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZS :: " + exc.Message);
      }
    }

    /// <summary>
    /// Thread - Nacitanie vykazu zo suboru
    /// </summary>
    private void CALLAZA_m_ThreadLoadVykazZS()
    {
      string v_sOutputDir = string.Empty;
      string sFileLoad    = string.Empty;
      try
      {
        // Closing the form is blocked until the load ends.
        this.callaza_i_bThread = true;
        
        // With no configured output directory, the file dialog opens in the reports directory.
        // With a configured directory that exists, it opens there. With a missing directory, a
        // message names it and nothing is loaded.
        v_sOutputDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
        if (v_sOutputDir.Equals(string.Empty))
        {
          sFileLoad = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
        }
        else                                               
        {
          if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(v_sOutputDir))
          {
            sFileLoad = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(v_sOutputDir + @"\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
          }
          else
          {
            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");                    
            // The placeholder "%par1%" in the message text is replaced with the configured
            // directory.
            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%",v_sOutputDir));
          }
        }
        
        // An empty result means the dialog was cancelled or not opened; then only the flag and the
        // finally block run.
        if (!sFileLoad.Equals(string.Empty))
        {                                                
          // Pane 1 is shown and CALLAZA_ESAB is enabled and clicked before loading. The finally
          // block moves the click to CALLAZA_EICO and locks CALLAZA_ESAB again on every path.
          this.CALLAZA_p_Items.Item("CALLAZA_FS1").CALLAZA_m_Click();
          this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
          this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();
          this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
          CALLAZA_Vykazy clsVykazy                  = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
          // The current rounding flag is passed, and the loader is asked to check rounding.
          clsVykazy.CALLAZA_p_Zaokruhlovanie        = this.callaza_i_bZaokruhlovanie;
          clsVykazy.CALLAZA_p_ZaokruhlovanieKontrola= true;
          clsVykazy.CALLAZA_m_LoadVykaz(this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, sFileLoad);
          // The header hashtable is refreshed from the items the loader filled.
          this.CALLAZA_m_PrvaStrana(false);          
          
          // Loaded values are copied into the shared row for every item named like a column. No
          // recomputation runs, so sum rows keep the values taken from the file.
          foreach (CALLAZA_Item item in this.CALLAZA_p_Items)
          {            
            if (this.callaza_i_drResultVykazZiSt.Table.Columns.Contains(item.CALLAZA_p_ItemUID))
            {
              this.callaza_i_drResultVykazZiSt[item.CALLAZA_p_ItemUID] = item.CALLAZA_p_ValueConverted;    
            }              
          }
        }
        // Reached only after a successful or cancelled load; the catch block clears the flag on
        // failure.
        this.callaza_i_bThread = false;
      }
      catch (Exception exc)
      {
        this.callaza_i_bThread  = false;
        this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadVykazZS :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
      }
      finally
      {
        // These steps run on success, cancel and failure alike, so the template item never stays
        // unlocked.
        this.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
        this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
        this.CALLAZA_p_SboForm.Update();
                    
        this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
      }  
    }

    /// <summary>
    /// Nacitanie vykazu zo suboru
    /// </summary>
    private void CALLAZA_m_LoadVykazZSVV()
    {
      // The file comes from the parent, and the template name is CALLAZA_ESAB with "_VV" appended.
      // This method runs synchronously from CALLAZA_m_LoadForm.
      string         sTempVV   =  this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
      try
      {
        string sFileLoad        = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File;

        this.CALLAZA_p_Items.Item("CALLAZA_FS1").CALLAZA_m_Click();
        // The form is frozen during loading, and the finally block unfreezes it on every path.
        this.CALLAZA_p_SboForm.Freeze(true);

        CALLAZA_Vykazy clsVykazy                  = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
        clsVykazy.CALLAZA_p_Zaokruhlovanie        = this.callaza_i_bZaokruhlovanie;
        clsVykazy.CALLAZA_p_ZaokruhlovanieKontrola= true;

        clsVykazy.CALLAZA_m_LoadVykaz(this, sTempVV, sFileLoad);
        // The hidden rounding item is rewritten from the field after loading, in the same
        // "TRUE"/"FALSE" form used at load.
        this.CALLAZA_p_Items.Item("CALLAZA_HZAO").CALLAZA_p_Value         = this.callaza_i_bZaokruhlovanie.ToString().ToUpper();

        // As in the threaded load, values go into the shared row without recomputing sum rows.
        foreach (CALLAZA_Item item in this.CALLAZA_p_Items)
        {            
          if (this.callaza_i_drResultVykazZiSt.Table.Columns.Contains(item.CALLAZA_p_ItemUID))
          {
                this.callaza_i_drResultVykazZiSt[item.CALLAZA_p_ItemUID] = item.CALLAZA_p_ValueConverted;    
          }              
        }
      }
      catch (Exception exc)
      {
        // Errors go to CALLAZA_m_LoadForm, which passes them on as well.
        throw exc;
      }
      finally
      {
        this.CALLAZA_p_SboForm.Freeze(false);
        this.CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
        this.CALLAZA_p_SboForm.Update();
      }
    }

    /// <summary>
    /// Recomputes the dependent sum rows after a figure is edited. The last character of the item
    /// UID names the currency column, and the first twelve characters name the row key used in the
    /// relation table. Rows are processed level by level. Each pass finds the rows that use the
    /// current keys as ItemIN, recomputes them from all their inputs, and queues them as the next
    /// keys. The loop ends when no row depends on the current level.
    /// </summary>
    private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
    {
      ArrayList callaza_l_alItemIN      = new ArrayList();
      ArrayList callaza_l_alItemINTemp  = new ArrayList();
      // The last UID character names the column to recompute; row keys are the first twelve
      // characters.
      string    callaza_l_sMena         = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
      string    callaza_l_sItemOUT      = "";
      double    callaza_l_iSuma         = 0;
      double    callaza_l_iSumaOpp      = 0;
      string    callaza_l_sMenaOpp      = string.Empty;

      // Records whether this call froze the form, so that the finally block unfreezes only in that
      // case.
      bool callaza_l_bFreeze = false;
      try
      {
        // The relation table is loaded here the first time a figure is edited; this covers load
        // runs where editing was off or the procedure failed.
        if (!this.callaza_i_bValuesPVZS)
        {
          this.CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
        }

        // The edited value is stored first, so the row holds it even when no relations exist.
        this.callaza_i_drResultVykazZiSt[callaza_a_sItemUID] = this.CALLAZA_p_Items.Item(callaza_a_sItemUID).CALLAZA_p_ValueConverted;

        // With no relation rows, nothing beyond storing the edited value happens.
        if (this.callaza_i_dtValuesPVZS != null)
        {
          if (this.callaza_i_dtValuesPVZS.Rows.Count > 0)
          {
            this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
            this.CALLAZA_p_SboForm.Freeze(true);               
            callaza_l_bFreeze = true;

            // Only suffixes 1, 2, 3, 4, 9 and A start propagation. With any other suffix the level
            // list stays empty, and the loop below does not run.
            if ((callaza_l_sMena == "1") || (callaza_l_sMena == "2") || (callaza_l_sMena == "3") || (callaza_l_sMena == "4") || (callaza_l_sMena == "9") || (callaza_l_sMena == "A"))
            {
              callaza_l_alItemIN.Add(callaza_a_sItemUID.Substring(0, 12));
            
              if ((callaza_l_sMena == "1") || (callaza_l_sMena == "2"))
              {
                // When the edited row is not itself an output, its columns 1 and 2 are added into
                // column 3 with the company-currency flag, or into column 9 otherwise. For
                // example, 100 in "...1" and 50 in "...2" write 150 into "...3".
                if (this.callaza_i_dtValuesPVZS.Select("ItemOUT='" + callaza_l_alItemIN[0].ToString() + "'").Length == 0)
                {
                  if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                  {
                    callaza_l_iSuma = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0,12) + "1").CALLAZA_p_ValueConverted) + this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0,12) + "2").CALLAZA_p_ValueConverted);
                    this.CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0,12) + "3").CALLAZA_p_ValueConverted = callaza_l_iSuma.ToString();
                    this.callaza_i_drResultVykazZiSt[callaza_a_sItemUID.Substring(0,12) + "3"] = (double) callaza_l_iSuma;
                  }
                  else 
                  {
                    callaza_l_iSuma = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0,12) + "1").CALLAZA_p_ValueConverted) + this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0,12) + "2").CALLAZA_p_ValueConverted);
                    this.CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0,12) + "9").CALLAZA_p_ValueConverted = callaza_l_iSuma.ToString();
                    this.callaza_i_drResultVykazZiSt[callaza_a_sItemUID.Substring(0,12) + "9"] = (double) callaza_l_iSuma;
                  }
                }
              }

              // The second column to recompute is 3 for suffixes 1, 2 or 3 with the
              // company-currency flag, and 9 for 1, 2 or 9 with the system-currency flag. Suffix 4
              // maps to 4 and A maps to A; any other case leaves it empty.
              if (((callaza_l_sMena == "1") || (callaza_l_sMena == "2") || (callaza_l_sMena == "3")) && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
              {
                callaza_l_sMenaOpp = "3";                    
              }
              else if (((callaza_l_sMena == "1") || (callaza_l_sMena == "2") || (callaza_l_sMena == "9")) && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
              {
                callaza_l_sMenaOpp = "9";                    
              }
              else if (callaza_l_sMena == "4")
              {
                callaza_l_sMenaOpp = "4";                    
              }
              else if (callaza_l_sMena == "A")
              {
                callaza_l_sMenaOpp = "A";                    
              }
            }
            
            // Each pass handles one level of keys and builds the next level from the outputs it
            // recomputed.
            while (callaza_l_alItemIN.Count > 0)
            {   

              foreach (object item in callaza_l_alItemIN)
              {
                foreach (DataRow dr in this.callaza_i_dtValuesPVZS.Select("ItemIN='" + item.ToString() + "'"))
                {
                  // Outputs CALLAZA_E994 and CALLAZA_E995 are recomputed but not queued, so
                  // propagation stops at them.
                  if ((dr["ItemOUT"].ToString() != "CALLAZA_E994") && (dr["ItemOUT"].ToString() != "CALLAZA_E995"))
                  {
                    callaza_l_alItemINTemp.Add(dr["ItemOUT"]);
                  }
                  
                  // The output cell is the output row key plus the edited column, for example
                  // "CALLAZA_E002" with "1" giving "CALLAZA_E0021".
                  callaza_l_sItemOUT        = dr["ItemOUT"].ToString() + callaza_l_sMena;
                  callaza_l_iSuma           = 0;
                  
                  // Every input of the output is read again from the items, so the result is
                  // rebuilt in full rather than adjusted by the change. An output reached from two
                  // keys in one level is computed twice with the same result.
                  foreach (DataRow drsking in this.callaza_i_dtValuesPVZS.Select("ItemOUT='" + dr["ItemOUT"].ToString() + "'"))
                  {
                    // "+" adds and "-" subtracts the input; any other operation value leaves the
                    // sums unchanged. With inputs A "+" 200 and B "-" 30, the output becomes 170.
                    switch (drsking["Operacia"].ToString())
                    {
                      case "+":
                        // For these two outputs, inputs marked "+" are added as absolute values,
                        // so an input of -40 contributes 40.
                        if ((dr["ItemOUT"].ToString() == "CALLAZA_E994") || (dr["ItemOUT"].ToString() == "CALLAZA_E995"))
                        {                                                  
                            callaza_l_iSuma += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(drsking["ItemIN"].ToString() + callaza_l_sMena).CALLAZA_p_ValueConverted));
                            callaza_l_iSumaOpp += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(drsking["ItemIN"].ToString() + callaza_l_sMenaOpp).CALLAZA_p_ValueConverted));
                        }
                        else
                        {
                          callaza_l_iSuma += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(drsking["ItemIN"].ToString() + callaza_l_sMena).CALLAZA_p_ValueConverted);
                          callaza_l_iSumaOpp += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(drsking["ItemIN"].ToString() + callaza_l_sMenaOpp).CALLAZA_p_ValueConverted);
                        }                          
                        break;
                      case "-":
                        callaza_l_iSuma -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(drsking["ItemIN"].ToString() + callaza_l_sMena).CALLAZA_p_ValueConverted);
                        callaza_l_iSumaOpp -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(drsking["ItemIN"].ToString() + callaza_l_sMenaOpp).CALLAZA_p_ValueConverted);
                        break;
                    }
                  }
                
                  // The result is written both to the item and to the shared row, so the next
                  // level reads the new value from the item.
                  this.CALLAZA_p_Items.Item(callaza_l_sItemOUT).CALLAZA_p_ValueConverted = callaza_l_iSuma.ToString(); 
                  this.callaza_i_drResultVykazZiSt[callaza_l_sItemOUT] = (double) callaza_l_iSuma;
                  // callaza_l_iSumaOpp is reset only when the second column differs. When both
                  // columns are the same, the second sum is neither written nor reset here.
                  callaza_l_iSuma = 0;

                  if (callaza_l_sMena != callaza_l_sMenaOpp)
                  {
                    // The second column is written only when it differs from the edited one, and
                    // its sum is reset for the next output.
                    this.CALLAZA_p_Items.Item(dr["ItemOUT"].ToString() + callaza_l_sMenaOpp).CALLAZA_p_ValueConverted = callaza_l_iSumaOpp.ToString();
                    this.callaza_i_drResultVykazZiSt[dr["ItemOUT"].ToString() + callaza_l_sMenaOpp] = (double) callaza_l_iSumaOpp;
                    callaza_l_iSumaOpp = 0;
                  }
                }
              }
              // The queued outputs become the next level, and the temporary list is emptied for
              // that pass.
              callaza_l_alItemIN.Clear();
              callaza_l_alItemIN = (ArrayList)callaza_l_alItemINTemp.Clone();
              callaza_l_alItemINTemp.Clear();
            } 
            
            // On success the form is unfrozen here and the flag is cleared, so the finally block
            // does not unfreeze it a second time.
            this.CALLAZA_p_SboForm.Freeze(false);
            callaza_l_bFreeze = false;
            this.CALLAZA_p_SboForm.Update();

            this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);        
          }
        }

      }
      catch (Exception e)
      {
        // Errors are passed to the validate handler after the finally block has unfrozen the form.
        throw e;
      }
      finally
      {
        // Unfreezes the form only when this call froze it.
        if (callaza_l_bFreeze)
        {
          this.CALLAZA_p_SboForm.Freeze(false);
        }
      }
      

    }


#endregion


  }
}
