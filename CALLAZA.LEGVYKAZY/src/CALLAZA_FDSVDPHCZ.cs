/*
 * Shows a VAT summary variant copied from its CALLAZA_FDPSVDPH opener and drives its print,
 * document-list and XML outputs. The constructor reads two SQL statements from the form's XML
 * source and fills one placeholder. The load event copies values from the opener, fills three more
 * placeholders, and loads the header items, the current user's name and the CALLAZA_MS2 matrix.
 * Buttons recompute four derived fields before printing an FDF, open the detail form, print a
 * document list, or export XML on a background thread whose running flag blocks closing. After the
 * form closes, the prepared statement runs once more with its action placeholder set to 3.
 */
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using System;
using SBO = SAPbouiCOM;
using SBOOb = SAPbobsCOM;
using System.Data;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Threading;

namespace CALLAZA.LEGVYKAZY
{
  public class CALLAZA_FDSVDPHCZ : CALLAZA_Form
  {
    /// <summary>
    /// Template value captured at load and passed as the procedure name to the document-list print.
    /// </summary>
    private string callaza_i_sTemplateDPHNazovProc;
    private string callaza_i_sErrMsg = string.Empty;
    private CALLAZA_AddOn callaza_i_clsAddOn;
    /// <summary>
    /// True while the XML export thread runs; the close handler reads it to cancel closing.
    /// </summary>
    private bool callaza_i_bThread;
    /// <summary>
    /// Copied from the opener at load, substituted into the exec statement and handed to the
    /// document-list print, like the timestamp below.
    /// </summary>
    private int callaza_i_iFormNumber;
    private CALLAZA_FDPSVDPH callaza_i_clsFDPSVDPH;
    private string callaza_i_TemplateSVDPHDir = "";
    private string callaza_i_OutputFdfDir = "";
    private string callaza_i_sDatumOd = "";
    private string callaza_i_sDatumDo = "";
    private string callaza_i_sICDPH = "";
    /// <summary>
    /// Encoding name handed to CALLAZA_Vykazy for the XML export.
    /// </summary>
    private string callaza_i_sTypVystupu = "UTF8";
    private string callaza_i_sCasovaZnacka = "";
    private string callaza_i_sMenaSablony = "";

    /// <summary>
    /// Row limit for printing and split point for the two sums. Rows 1 to 20 feed CALLAZA_EKSM21
    /// and rows 21 to 40 feed CALLAZA_EKSM22, and more than 40 rows blocks the print.
    /// </summary>
    private int callaza_i_iRowsCount = 40;

    /// <summary>
    /// Exec statement built in stages: the prefix placeholder in the constructor; the timestamp,
    /// form number and procedure name at load; the action number at close.
    /// </summary>
    private string callaza_i_sSelectExecSVDPH = "";
    private string callaza_i_sSelectKonstanty = "";

    public CALLAZA_FDSVDPHCZ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
      : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
    {
      this.callaza_i_clsAddOn = callaza_a_clsAddOn;
      CALLAZA_m_SettingParentForms();
      CALLAZA_m_SettingFormSelects();
    }

    private void CALLAZA_m_SettingParentForms()
    {
      if(CALLAZA_p_ParentObject != null)
      {
        var callaza_f_sTypeName = CALLAZA_p_ParentObject.GetType().FullName;
        if(callaza_f_sTypeName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH")
          this.callaza_i_clsFDPSVDPH = (CALLAZA_FDPSVDPH)CALLAZA_p_ParentObject;

      }
    }

    private void CALLAZA_m_SettingFormSelects()
    {
      // Statements 1 and 2 of the form's SQL source file; only statement 1 has placeholders
      // replaced.
      callaza_i_sSelectExecSVDPH = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
      // Replace returns a new string, so the result is stored back. A prefix P_ and code X turn
      // every PrefixNamespaceAddOnCode into P_X.
      callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
      callaza_i_sSelectKonstanty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
    }

    #region Properties

    public CALLAZA_AddOn CALLAZA_p_AddOn
    {
      get
      {
        return this.callaza_i_clsAddOn;
      }
    }

    public CALLAZA_Bussiness CALLAZA_p_Bussiness
    {
      get
      {
        return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
      }
    }

    public CALLAZA_FDPSVDPH CALLAZA_p_ParentFormFDPSVDPH
    {
      get
      {
        return this.callaza_i_clsFDPSVDPH;
      }
    }

    public string CALLAZA_p_DatumOd
    {
      get
      {
        return this.callaza_i_sDatumOd;
      }
    }
    public string CALLAZA_p_DatumDo
    {
      get
      {
        return this.callaza_i_sDatumDo;
      }
    }
    public string CALLAZA_p_Mesiac
    {
      get
      {
        return this.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted;
      }
    }
    public string CALLAZA_p_Kvartal
    {
      get
      {
        return this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted;
      }
    }
    public string CALLAZA_p_Rok
    {
      get
      {
        return this.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted;
      }
    }
    public string CALLAZA_p_ICDPH
    {
      get
      {
        return this.callaza_i_sICDPH;
      }
    }

    public string CALLAZA_p_NazovFirmy
    {
      get
      {
        return this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
      }
    }

    public string CALLAZA_p_Adresa
    {
      get
      {
        // Joins five items as "A B/C, D E". Empty items keep their separators, so with B and C
        // empty the result is "A /, D E".
        return  this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_ECULP"].CALLAZA_p_Value + "/" + this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ", " +
                this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
      }
    }

    public string CALLAZA_p_CasovaZnacka
    {
      get
      {
        return this.callaza_i_sCasovaZnacka;
      }
    }
    public int CALLAZA_p_FormNumber
    {
      get
      {
        return this.callaza_i_iFormNumber;
      }
    }
    public string CALLAZA_p_MenaSablony
    {
      get
      {
        return this.callaza_i_sMenaSablony;
      }
    }

    #endregion


    protected override void CALLAZA_m_FormLoadEvent()
    {
      this.CALLAZA_m_LoadForm();
      base.CALLAZA_m_FormLoadEvent();
    }

    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SBO.ItemEvent pVal, out bool BubbleEvent)
    {
      BubbleEvent = true;
      try
      {
        // While the export thread runs, BubbleEvent false cancels the close and the base handler
        // is skipped. Once the flag drops, closing proceeds normally.
        if(this.callaza_i_bThread) BubbleEvent = false;
      }
      catch
      {
      }

      if(BubbleEvent) base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }

    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SBO.ItemEvent pVal, out bool BubbleEvent)
    {
      // Runs the prepared statement with the action placeholder set to 3 and discards the returned
      // table. It relies on the placeholders filled in the constructor and at load.
      CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectExecSVDPH.Replace("callaza_Akcia", "3"));
      base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SBO.ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Only the two pane buttons are handled before the action; the other buttons wait for the
        // after-action handler below.
        switch(pVal.ItemUID)
        {
          case "CALLAZA_FDPH1":
            CALLAZA_p_SboForm.PaneLevel = 1;
            break;
          case "CALLAZA_FDPH2":
            CALLAZA_p_SboForm.PaneLevel = 2;
            break;
        }
      }
      catch(Exception excp)
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(excp.Message, 1, "", "", "");
      }
      finally{
        base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }
    }
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SBO.ItemEvent pVal, out bool BubbleEvent)
    {
      switch(pVal.ItemUID)
      {
        case "CALLAZA_BNH":
          // The four derived fields are recomputed on every print, so the FDF sees current item
          // and matrix values.
          this.CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
          this.CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");
          this.CALLAZA_m_NastavHodnoty("CALLAZA_EKSM21", "");
          this.CALLAZA_m_NastavHodnoty("CALLAZA_EKSM22", "");
          this.CALLAZA_m_PrintSVDPH();
          break;

        case "CALLAZA_BD":
          // Cleared before creation, so the detail form gets no partner code left over from an
          // earlier double-click.
          callaza_i_sICDPH = "";
          CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this, true);
          break;

        case "CALLAZA_BZD":
          this.CALLAZA_m_PrintZoznamDokladov();
          break;

        case "CALLAZA_BXML":
          // Returns as soon as the thread starts, while the export keeps running in the
          // background.
          this.CALLAZA_m_SaveToXML();
          break;

      }
      base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SBO.ItemEvent pVal, out bool BubbleEvent)
    {
      if (pVal.ItemUID == "CALLAZA_MS2"  &&  pVal.Row > 0 ) {
        CALLAZA.Base.Form.CALLAZA_Matrix callaza_l_clsMatrix = CALLAZA_p_Matrixes["CALLAZA_MS2"];

        // Must be set before CALLAZA_m_CreateForm, which opens the detail form with this form as
        // parent.
        callaza_i_sICDPH = callaza_l_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row) + callaza_l_clsMatrix.CALLAZA_m_GetCellValue("Col2", pVal.Row);

        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
      }

      base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

	private void CALLAZA_m_LoadForm()
    {
      try
      {
        CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

        // These reads come before the null check below, so loading requires a CALLAZA_FDPSVDPH
        // opener. Without one, the exception is rethrown with the form name.
        callaza_i_iFormNumber = this.CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_FormNumber;
        callaza_i_sCasovaZnacka = this.CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_CasovaZnacka;
        callaza_i_sMenaSablony = this.CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_MenaSablony;

        callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
        callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
        // callazaProcName is replaced only when the template currency equals the local currency;
        // otherwise the placeholder stays in the statement.
        if(callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
          callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPH_1");

		callaza_i_TemplateSVDPHDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
        callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

        if(CALLAZA_p_ParentFormFDPSVDPH != null)
        {
          callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumOd;
          callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumDo;
          CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_TemplateSVDPH;

          // Captured after the item is set, so it holds the opener's template name.
          callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

          if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH != null && CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows.Count > 0)
          {
            var callaza_l_Row = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows[0];

            foreach(DataColumn col in CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Columns)
            {
              // Only row 0 is copied, and only into items whose UID matches a column name.
              if(CALLAZA_p_Items.CALLAZA_m_Contains(col.ColumnName))
                CALLAZA_p_Items[col.ColumnName].CALLAZA_p_ValueConverted = callaza_l_Row[col.ColumnName].ToString();
            }

            // The user name is filled only when the permission check on oUsers passes. This block
            // sits inside the row check, so it also needs a non-empty result.
            if(CALLAZA_p_Bussiness.CALLAZA_m_ObjectPermission("oUsers", true)){
              string callaza_l_sFullName = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentUserName();
              // Splits at the first space. "First Last" puts First in CALLAZA_EZSM and Last in
              // CALLAZA_EZSP. "First " leaves CALLAZA_EZSP unchanged, and a name with no space
              // goes whole into CALLAZA_EZSM.
              int callaza_l_index = callaza_l_sFullName.IndexOf(" ");
              if(callaza_l_index > -1)
              {
                CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value = callaza_l_sFullName.Substring(0, callaza_l_index);
                if(callaza_l_sFullName.Length > callaza_l_index + 1)
                {
                  CALLAZA_p_Items["CALLAZA_EZSP"].CALLAZA_p_Value = callaza_l_sFullName.Substring(callaza_l_index + 1, callaza_l_sFullName.Length - (callaza_l_index + 1));
                }
              }
              else
              {
                CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value = callaza_l_sFullName;
              }
            }

            var callaza_l_clsSVDPH_2 = CALLAZA_p_Matrixes["CALLAZA_MS2"];

            CALLAZA_p_SboForm.Freeze(true);
            callaza_l_clsSVDPH_2.CALLAZA_m_Clear();
            // The matrix uses the opener's second result table, while the header items above came
            // from the first.
            callaza_l_clsSVDPH_2.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH2, true);
            callaza_l_clsSVDPH_2.CALLAZA_m_SelectionModeAuto();
            callaza_l_clsSVDPH_2.CALLAZA_m_Update();
            CALLAZA_p_SboForm.Freeze(false);

          }
        }
      }
      catch(Exception ex)
      {
        // Rethrows as a plain Exception whose message is prefixed, as in
        // "FormName.CALLAZA_m_LoadForm :: message".
        throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
      }
    }

    /// <summary>
    /// Nastav Hodnoty nastavuje predovsetkym agregovane polia.
    /// </summary>
    /// <param name="callaza_a_sNastavit">Text nesie informaciu o nastavovanom poli</param>
    private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
    {
      string callaza_l_sCaption = "";
      decimal callaza_l_cSumaZakladOsvobModZdPlnenie = 0M;
      try
      {
        switch(callaza_a_sNastavit)
        {
        	case "CALLAZA_EIC2" :
         		// Label caption joined to the item value, so caption A and value 123 give A123.
         		CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LIC"].CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
        		break;
        	case "CALLAZA_EDP2" :
         		callaza_l_sCaption = CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_ValueConverted;
         		// Reorders an eight-character YYYYMMDD value into DDMMYYYY by taking positions
         		// 6–7, 4–5 and 0–3. A shorter value makes Substring throw, and the exception is
         		// rethrown with the method name.
         		CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = callaza_l_sCaption.Substring(6,2) + callaza_l_sCaption.Substring(4,2) + callaza_l_sCaption.Substring(0,4);
        		break;
            //Vystup_1 - Za zdanitelne plnenie celkom: Nastavujem hodnotu do headera podla tabulky
        	case "CALLAZA_EKSM21" :
        	    // Sums Col3 over rows 1 to 20, or up to the matrix row count if that is smaller.
        	    // Each cell passes through ConvertNumberSapToSql and then ParseDecimal.
        	    for(int i = 1; i <= CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount() && i <= callaza_i_iRowsCount / 2; i++)
        	    {
        	      callaza_l_cSumaZakladOsvobModZdPlnenie = callaza_l_cSumaZakladOsvobModZdPlnenie + base.CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_GetCellValue("Col3", i)));
        	    }
				// decimal.ToString formats the sum in the current culture before the converted
				// setter receives it.
				CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_ValueConverted = callaza_l_cSumaZakladOsvobModZdPlnenie.ToString();
        		break;
            //Vystup_2 - Za zdanitelne plnenie celkom: Nastavujem hodnotu do headera podla tabulky
        	case "CALLAZA_EKSM22" :
        	    // Starts at row 21 and stops at 40 or at the row count. With 25 rows it sums rows
        	    // 21–25; with 15 rows the loop does not run and the field gets 0.
        	    for(int i = 1 + (callaza_i_iRowsCount / 2); i <= CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount() && i <= callaza_i_iRowsCount; i++)
        	    {
        	      callaza_l_cSumaZakladOsvobModZdPlnenie = callaza_l_cSumaZakladOsvobModZdPlnenie + base.CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_GetCellValue("Col3", i)));
        	    }
				CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_ValueConverted = callaza_l_cSumaZakladOsvobModZdPlnenie.ToString();
        		break;

		}
      }
      catch(Exception ex)
      {
        throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + ex.Message);
      }
    }

    private void CALLAZA_m_PrintSVDPH()
    {
      try
      {
        // More than 40 rows shows a message with %par1% replaced by 40 and prints nothing; exactly
        // 40 rows are allowed.
        if(CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount() > callaza_i_iRowsCount){
          CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_PrintSVDPH_01").Replace("%par1%", callaza_i_iRowsCount.ToString()), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
          return;
        }

        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SBO.BoMessageTime.bmt_Short,
            SBO.BoStatusBarMessageType.smt_Warning);

        CALLAZA_Vykazy callaza_l_clsTlacVykazyDPH = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

						// Unlike the other summary form, only one output is generated, named by
						// the template value with no suffix.
						callaza_l_clsTlacVykazyDPH.CALLAZA_m_GenerujVykazZMatrixu(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir,  callaza_i_iRowsCount, "", false);
      }
      catch (Exception e)
      {
        throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintSVDPH :: " + e.Message);
      }
      finally
      {
        CALLAZA_p_SboApplication.StatusBar.SetText("", SBO.BoMessageTime.bmt_Short,
            SBO.BoStatusBarMessageType.smt_None);
      }
    }


    private void CALLAZA_m_SaveToXML()
    {
      try
      {
        System.Threading.Thread callaza_l_Thread = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_ThreadSaveToXML));
        // The new thread is STA. Exceptions thrown inside it never reach the catch below, which
        // covers only creating and starting the thread.
        callaza_l_Thread.SetApartmentState(System.Threading.ApartmentState.STA);

        callaza_l_Thread.Start();
      }
      catch(Exception ex)
      {
        throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
      }

    }

    private void CALLAZA_m_ThreadSaveToXML()
    {
      try
      {
        // Set first, so the close handler blocks closing while the export runs.
        this.callaza_i_bThread = true;

        var callaza_l_dtKonstant = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectKonstanty);

        DataSet callaza_l_Ds = new DataSet();

        // The schema path is plain concatenation with no separator inserted. Folder D, prefix P_,
        // template T and extension .xsd give DP_T.xsd.
        callaza_l_Ds.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath +
                               CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace +
                               this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value +
                               CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

        CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

        callaza_l_clsVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

        callaza_l_clsVykazy.CALLAZA_m_GenerujXMLFromDataSet2(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir,
                                                     callaza_l_Ds, callaza_l_dtKonstant, false, "");

        return;

      }
      catch(Exception ex)
      {
        // Errors are shown from this background thread rather than rethrown, since no caller waits
        // on it.
        CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
      }
      finally{
        // Cleared on both success and failure, so the form can close again.
        this.callaza_i_bThread = false;
      }

    }

    private void CALLAZA_m_PrintZoznamDokladov()
    {
      try
      {
        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SBO.BoMessageTime.bmt_Short,
            SBO.BoStatusBarMessageType.smt_Warning);

        CALLAZA_TlacSVDPHZoznamDokladov callaza_l_clsTlac = new CALLAZA_TlacSVDPHZoznamDokladov(CALLAZA_p_Bussiness);
        callaza_l_clsTlac.CALLAZA_p_Template = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
        callaza_l_clsTlac.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
        callaza_l_clsTlac.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
        // Reads the opener field directly, so this print also needs a kept CALLAZA_FDPSVDPH
        // parent.
        callaza_l_clsTlac.CALLAZA_p_StatSablony = this.callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
        callaza_l_clsTlac.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
        callaza_l_clsTlac.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;
        callaza_l_clsTlac.CALLAZA_p_MenaSablony = this.callaza_i_sMenaSablony;
        // Uses the date range and template captured at load, while CALLAZA_p_Template above reads
        // the item's current value.
        callaza_l_clsTlac.CALLAZA_m_TlacZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, "", "");

        return;
      }
      catch(Exception ex)
      {
        throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
      }
      finally{
        // Clears the status-bar warning on both success and failure.
        CALLAZA_p_SboApplication.StatusBar.SetText("", SBO.BoMessageTime.bmt_Short,
            SBO.BoStatusBarMessageType.smt_None);
      }
    }


  }
}
