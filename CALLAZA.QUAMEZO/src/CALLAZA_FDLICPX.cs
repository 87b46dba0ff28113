/*
 * Shows the licence request letter for review inside a CALLAZA_FDLICRX parent and returns the
 * user's choice to it. On load it reads a template file named in the parent's
 * CALLAZA_p_ParamsForFDLICPX and fills its %par(…)% placeholders from this add-on and those
 * parameters. Each segment in "SGWORK", numbered from 1, then fills its own placeholders, and its
 * marked blocks are kept or cut through CALLAZA_m_Replace. Segment blocks numbered after the last
 * segment, up to 6, are cut. The text goes to CALLAZA_TTXT and to the parent's CALLAZA_p_TextOBJ.
 * If building the text fails, a message names the file and both answer buttons are disabled.
 */
using System;
using System.IO;
using System.Collections;
using System.Linq;
using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;
using CALLAZA.Base.Matrix;
using CALLAZA.Base.MainAddOn;


namespace CALLAZA.QUAMEZO
{
  public partial class CALLAZA_FDLICPX : CALLAZA_Form
  {
    // Fields of this class (callaza_i_clsAddOn with this add-on's type).
    private CALLAZA_AddOn callaza_i_clsAddOn;
    /// <summary>
    /// Set only from a CALLAZA_FDLICRX parent, from that parent's add-on.
    /// </summary>
    private CALLAZA_MainAddOn callaza_i_clsMainAddOn;
    /// <summary>
    /// The parent form. It supplies the letter parameters and segment data and receives the accept
    /// choice and final text.
    /// </summary>
    private CALLAZA_FDLICRX callaza_i_clsFDLICRX;

    /// <summary>
    /// Preview of the licence request letter. Accepting or declining it sets flags on the parent
    /// CALLAZA_FDLICRX form.
    /// </summary>
    public CALLAZA_FDLICPX(CALLAZA_AddOn callaza_a_clsAddOn, String callaza_a_sFormName, Object callaza_a_ParentObject)
      : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
    {
      // This name is used for the error message lookup when the letter cannot be built.
      callaza_i_sFormName = "CALLAZA_FDLICPX";
      callaza_i_sErrMsg = String.Empty;

      callaza_i_clsAddOn = callaza_a_clsAddOn;

      if ((callaza_a_ParentObject != null) && (callaza_a_ParentObject.GetType().FullName == callaza_i_clsAddOn.CALLAZA_p_ProjectNamespace + "CALLAZA_FDLICRX"))
      {
        callaza_i_clsFDLICRX = (CALLAZA_FDLICRX)callaza_a_ParentObject;
        callaza_i_clsMainAddOn = (CALLAZA_MainAddOn)callaza_i_clsFDLICRX.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn;
      }
    }


    public CALLAZA_MainAddOn CALLAZA_p_MainAddOn
    { get { return callaza_i_clsMainAddOn; } }


    public CALLAZA_AddOn CALLAZA_p_AddOn
    { get { return callaza_i_clsAddOn; } }


    public CALLAZA_Bussiness CALLAZA_p_Bussiness
    { get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }


    protected override void CALLAZA_m_FormLoadEvent()
    {
      CALLAZA_m_LoadForm();

      base.CALLAZA_m_FormLoadEvent();
    }


    protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out Boolean BubbleEvent)
    {
      try
      {
        // The text item fills the form and leaves a margin. For example, a client area of 600 by
        // 400 gives a 590 by 360 item.
        CALLAZA_p_Items.Item("CALLAZA_TTXT").CALLAZA_p_SboItem.Width = CALLAZA_p_SboForm.ClientWidth - 10;
        CALLAZA_p_Items.Item("CALLAZA_TTXT").CALLAZA_p_SboItem.Height = CALLAZA_p_SboForm.ClientHeight - 40;
      }
      catch { }

      base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }


    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
    {
      try
      {
        switch (pVal.ItemUID)
        {
          // Both buttons share one path, and the pressed item decides the accept value.
          case "CALLAZA_BYES":
          case "CALLAZA_BNO":
            Boolean callaza_l_bAccept = (pVal.ItemUID == "CALLAZA_BYES");

            // The choice is written to the parent, and CALLAZA_BDFLR there is enabled only on
            // acceptance. Update is called before this form closes.
            callaza_i_clsFDLICRX.CALLAZA_p_Accept = callaza_l_bAccept;
            // CALLAZA_HYES is enabled before its value is written, and it receives "Y" or "N".
            callaza_i_clsFDLICRX.CALLAZA_p_Items.Item("CALLAZA_HYES").CALLAZA_p_SboItem.Enabled = true;
            callaza_i_clsFDLICRX.CALLAZA_p_Items.Item("CALLAZA_HYES").CALLAZA_p_ValueConverted = callaza_l_bAccept ? "Y" : "N";
            callaza_i_clsFDLICRX.CALLAZA_p_Items.Item("CALLAZA_BDFLR").CALLAZA_p_SboItem.Enabled = callaza_l_bAccept;

            callaza_i_clsFDLICRX.CALLAZA_p_SboForm.Update();

            CALLAZA_p_SboForm.Close();
            break;
        }
      }
      catch { }

      base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }


    private void CALLAZA_m_LoadForm()
    {
      try
      {
        // All six toolbar icons are turned off for this form.
        CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

        // This is read outside the inner try block. A missing "File" entry is therefore rethrown
        // rather than reported in the message box.
        String callaza_l_sFile = callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICPX["File"].ToString();
        String callaza_l_sText = "";

        try
        {
          callaza_l_sText = CALLAZA_p_Bussiness.CALLAZA_m_GetTextFileContent(callaza_l_sFile, true, "G");
          callaza_l_sText = callaza_l_sText.Replace("%par(AddOnName)%", CALLAZA_p_AddOn.CALLAZA_p_AddOnName);
          callaza_l_sText = callaza_l_sText.Replace("%par(ClientName)%", callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICPX["ClientName"].ToString());
          callaza_l_sText = callaza_l_sText.Replace("%par(PartnerN)%", callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICPX["PartnerN"].ToString());
          callaza_l_sText = callaza_l_sText.Replace("%par(SenderN)%", callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICPX["SenderN"].ToString());
          callaza_l_sText = callaza_l_sText.Replace("%par(SenderE)%", callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICPX["SenderE"].ToString());
          callaza_l_sText = callaza_l_sText.Replace("%par(SenderT)%", callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICPX["SenderT"].ToString());

          // "LicenciaG" must hold a boxed Boolean. It decides the letter-wide L block at the end.
          Boolean callaza_l_bParamL = (Boolean)callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICPX["LicenciaG"];

          // As used here, the returned list holds "segment;count" strings followed by one Boolean
          // as its last element.
          ArrayList callaza_l_alPam = (ArrayList)callaza_i_clsFDLICRX.CALLAZA_m_ModulCount("REQ_NOT_FREE");

          // The trailing Boolean decides the letter-wide M block.
          Boolean callaza_l_bParamM = (Boolean)callaza_l_alPam[callaza_l_alPam.Count - 1];

          // Removing the Boolean leaves only the strings, which the loop below splits.
          callaza_l_alPam.RemoveAt(callaza_l_alPam.Count - 1);

          ArrayList callaza_l_clsWork = (ArrayList)callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICPX["SGWORK"];

          Int32 callaza_l_iCount = 0;
          // Segment slots from the segment count plus one up to this value have their blocks cut
          // below.
          Int32 callaza_l_iVer = 6;

          // Each entry must be a Hashtable with "SegmentName", "LStop" and a boxed Boolean
          // "Licencia".
          foreach (Hashtable dah in callaza_l_clsWork)
          {
            callaza_l_iCount++;
            String callaza_l_s = callaza_l_iCount.ToString();
            String callaza_l_sSegment = dah["SegmentName"].ToString();

            // The first segment fills %par(SegmentName1)%, the second fills %par(SegmentName2)%,
            // and so on.
            callaza_l_sText = callaza_l_sText.Replace("%par(SegmentName" + callaza_l_s + ")%", callaza_l_sSegment);
            callaza_l_sText = callaza_l_sText.Replace("%par(LStop" + callaza_l_s + ")%", dah["LStop"].ToString());

            // The %delL1S%…%delL1E% block for segment 1 is kept, without its markers, only when
            // that segment's "Licencia" is true.
            CALLAZA_m_Replace(ref callaza_l_sText, "%delL" + callaza_l_s + "S%", "%delL" + callaza_l_s + "E%", (Boolean)dah["Licencia"]);

            Int32 callaza_l_iMod = 0;

            // The first string naming this segment supplies its module count. If the segment is
            // missing, the count stays 0 and its M block is cut.
            foreach (Object ob in callaza_l_alPam)
            {
              String[] callaza_l_s2 = ((String)ob).Split(';');

              if (callaza_l_s2[0] == callaza_l_sSegment)
              { callaza_l_iMod = base.CALLAZA_m_ParseInt(callaza_l_s2[1]); break; }
            }

            CALLAZA_m_Replace(ref callaza_l_sText, "%delM" + callaza_l_s + "S%", "%delM" + callaza_l_s + "E%", (callaza_l_iMod > 0));
            // The U block is always kept, and only its markers are removed.
            CALLAZA_m_Replace(ref callaza_l_sText, "%delU" + callaza_l_s + "S%", "%delU" + callaza_l_s + "E%", true);
            // The X block is kept for every segment except the last. For example, three segments
            // keep X1 and X2 and cut X3.
            CALLAZA_m_Replace(ref callaza_l_sText, "%delX" + callaza_l_s + "S%", "%delX" + callaza_l_s + "E%", callaza_l_iCount < callaza_l_clsWork.Count);
          }

          // For example, with three segments, slots 4 to 6 have their L, M, U and X blocks cut
          // entirely.
          if (callaza_l_iCount < callaza_l_iVer)
          {
            for (Int32 i = callaza_l_iCount + 1; i <= callaza_l_iVer; i++)
            {
              String callaza_l_s = i.ToString();

              CALLAZA_m_Replace(ref callaza_l_sText, "%delL" + callaza_l_s + "S%", "%delL" + callaza_l_s + "E%", false);
              CALLAZA_m_Replace(ref callaza_l_sText, "%delM" + callaza_l_s + "S%", "%delM" + callaza_l_s + "E%", false);
              CALLAZA_m_Replace(ref callaza_l_sText, "%delU" + callaza_l_s + "S%", "%delU" + callaza_l_s + "E%", false);
              CALLAZA_m_Replace(ref callaza_l_sText, "%delX" + callaza_l_s + "S%", "%delX" + callaza_l_s + "E%", false);
            }
          }

          CALLAZA_m_Replace(ref callaza_l_sText, "%delLS%", "%delLE%", callaza_l_bParamL);
          CALLAZA_m_Replace(ref callaza_l_sText, "%delMS%", "%delME%", callaza_l_bParamM);

          CALLAZA_p_Items.Item("CALLAZA_TTXT").CALLAZA_p_ValueConverted = callaza_l_sText;
          // The parent receives the same final text that is shown.
          callaza_i_clsFDLICRX.CALLAZA_p_TextOBJ = callaza_l_sText;
        }
        catch
        {
          // Any failure while reading or filling the template lands here, including a missing key
          // or a failed cast.
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
          // The message's %par1% placeholder is replaced with the template file name.
          callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sFile);
          CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

          // Without either button, this form cannot write an accept choice to the parent.
          CALLAZA_p_Items.Item("CALLAZA_BYES").CALLAZA_p_SboItem.Enabled = false;
          CALLAZA_p_Items.Item("CALLAZA_BNO").CALLAZA_p_SboItem.Enabled = false;
        }
      }
      catch (Exception ex)
      { throw ex; }
    }


    /// <summary>
    /// When the condition is true, only the marker strings are removed and the text between them
    /// stays. When it is false, each start-to-end span is removed, markers included. For example,
    /// "a%S%b%E%c" gives "abc" when true and "ac" when false.
    /// </summary>
    private void CALLAZA_m_Replace(ref String callaza_a_sTxt, String callaza_a_sDeleteStart, String callaza_a_sDeleteEnd, Boolean callaza_a_bCondition)
    {
      try
      {
        if (callaza_a_bCondition)
        {
          // String.Replace removes every occurrence, so repeated blocks with the same markers are
          // all opened.
          callaza_a_sTxt = callaza_a_sTxt.Replace(callaza_a_sDeleteStart, "");
          callaza_a_sTxt = callaza_a_sTxt.Replace(callaza_a_sDeleteEnd, "");
        }
        else
        {
          while (true)
          {
            // Each pass takes the first remaining start marker and the first remaining end marker.
            Int32 callaza_l_iDST = callaza_a_sTxt.IndexOf(callaza_a_sDeleteStart);
            Int32 callaza_l_iDEN = callaza_a_sTxt.IndexOf(callaza_a_sDeleteEnd);

            // The loop ends once no start or end marker remains.
            if ((callaza_l_iDST < 0) && (callaza_l_iDEN < 0))
            { break; }

            // Text before the start marker is joined to the text after the end marker. When the
            // end marker closes the string, nothing follows it, so "ab%S%x%E%" gives "ab".
            callaza_a_sTxt = callaza_a_sTxt.Substring(0, callaza_l_iDST) + ((callaza_a_sTxt.Length > callaza_l_iDEN + callaza_a_sDeleteEnd.Length) ? callaza_a_sTxt.Substring(callaza_l_iDEN + callaza_a_sDeleteEnd.Length) : "");
          }
        }
      }
      catch (Exception ex)
      { throw ex; }
    }
  }
}
