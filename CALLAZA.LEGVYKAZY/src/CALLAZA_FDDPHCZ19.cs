using System;
using System.Data;
using System.Collections;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_FDDPHCZ19 : Base.Form.CALLAZA_Form
    {
        #region Private and Protected Data Members

        private CALLAZA_AddOn callaza_i_clsAddOn = null;

        private string callaza_i_TemplateDphDir = "";
        private string callaza_i_OutputFdfDir = "";
        private string callaza_i_sTemplateDPHNazovProc = "";
        private string callaza_i_sTypVystupu = "UTF8";
        private string callaza_i_sCasovaZnacka = "";
        private string callaza_i_sMenaSablony = "";
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        private string callaza_i_sRiadok = "";
        private string callaza_i_sPrepocetCM = "";
        private string callaza_i_sZdanObdob = "";

        private int callaza_i_iTotalsAccuracy = 0;
        private int callaza_i_iFormNumber = 0;

        private string callaza_i_sErrMsg = string.Empty;
        private bool callaza_i_bReturn = true;
        private bool callaza_i_bThread = false;
        private DataTable callaza_i_dtValuesItemsOld = null;
        private bool callaza_i_bValuesPtab = false;
        private DataTable callaza_i_dtValuesPtab = null;
        private bool callaza_i_bZaokruhlovanie = false;
        private bool callaza_i_bGenerovatVPozadi = false;

        private string callaza_i_sSelectExecDPHCM = "";
        private string callaza_i_sSelectKonstanty = "";

        private CALLAZA_FDPDPH callaza_i_clsFDPDPH = null;
        #endregion //Private and Protected Data Members

        #region Constructors and Destructors
        public CALLAZA_FDDPHCZ19(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }

        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                string clsName = CALLAZA_p_ParentObject.GetType().FullName;
                if (clsName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
                {
                    callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
                }
            }
        }

        #endregion Constructors and Destructors

        #region Methods

        private void CALLAZA_m_SettingFormSelects()
        {
            callaza_i_sSelectExecDPHCM = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            // The object-name prefix is substituted at construction. The remaining placeholders
            // are filled in during load.
            callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", (CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode));
            callaza_i_sSelectKonstanty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        }

        /// <summary>
        /// Skontroluje validitu zadaných údajov
        /// Prevzatie hodnôt z <see cref="CALLAZA_FDPDPH"/>
        /// Formát záznamu (ukážka z DPHCZ19-130828)
        /// ALTER PROCEDURE [dbo].[DPH_Ptab](@Sablona1 nvarchar(18))
        /// 1           2   3   4   5  6  7   8    9
        /// ('BO3.1R','ER7','ER8','ER23','ER3','C2','C4','A','OR3'
        /// 10     11
        /// ,'F101','')
        /// Všetky hodnoty dĺžky string sú konštanty platné pre oblasť DPH
        /// 1. Šablona
        /// 2. Výstupná hodnota 1
        /// 3. Výstupná hodnota 2
        /// 5. Výstupná hodnota 3
        /// 6. Vstupná hodnota 1
        /// 7. Vstupná hodnota 2
        /// 8. Konštanta - typ operácie (A, jediný počet znakov v premennej: Sčítať, M, jediný počet znakov v premennej: Násobiť, D, jediný počet znakov v premennej: Deliť, S, jediný počet znakov v premennej: Odčítať (resp. nastaviť 0))
        /// 9. Konštanta v spojitosti s 8. Pre viac operácií sa do premennej ukladá jedna z hodnôt A, M, D alebo S, s tým že hodnoty sú oddelené znakom ";" (bodkočiarka).
        /// 10. Označenie políčka na XFDF šablóne
        /// 11. Počet desatinných miest
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie;

                // The placeholders are replaced in the stored template itself, so the values from
                // the first load stay fixed for the form's lifetime.
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // A template in the local currency uses DPH_1 and shows the document-conversion
                // list button. Any other currency uses DPHCM_1 and hides that button.
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    //je pouzita lokalna mena
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                }

                System.Data.DataRow dr = null;

                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        string sValue = "";
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sValue);
                        // TotalsAccuracy is read from the company settings with int.Parse, so a
                        // non-numeric setting fails the load.
                        callaza_i_iTotalsAccuracy = int.Parse(sValue);
                        // Without rounding, the XML export button is disabled.
                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                        callaza_i_iTotalsAccuracy = 2; //v tomto formáte je zaokruhlena hodnota, pretoze v tlaci to tak ide, ked sa to posiela do XML-ka je potrebne uz zaokruhlit, aby sme to celkovo nepokazili

                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
                        callaza_i_sPrepocetCM = "N";
                    else
                        callaza_i_sPrepocetCM = "Y";

                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;

                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

                    // The template name is substituted last, after it has been taken from the
                    // parent form.
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);

                    if ((CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null) && (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0))
                    {
                        dr = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                        // Each column of the parent's first result row is copied into the item
                        // with the same UID. Columns that have no matching item are ignored.
                        foreach (System.Data.DataColumn dc in dr.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(dc.ColumnName))
                                CALLAZA_p_Items[dc.ColumnName].CALLAZA_p_ValueConverted = dr[dc.ColumnName].ToString();
                        }
                    }

                    CALLAZA_m_NastavHodnoty("CALLAZA_ODPR", CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DruhVykazu);
                }

                callaza_i_dtValuesItemsOld = new System.Data.DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));

                // The rule table is fetched only once per form, and later calls reuse
                // callaza_i_dtValuesPtab.
                if (!callaza_i_bValuesPtab)
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);

                if ((CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null) && (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0))
                {
                    dr = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
                    // dr is only used to reach the table, and every row is applied. The Kolonka
                    // column names the item "CALLAZA_E" + Kolonka, and Hodnota supplies its value.
                    foreach (System.Data.DataRow drKol in dr.Table.Rows)
                    {
                        if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + drKol["Kolonka"].ToString()))
                            CALLAZA_p_Items["CALLAZA_E" + drKol["Kolonka"].ToString()].CALLAZA_p_ValueConverted = drKol["Hodnota"].ToString();
                    }
                }

                //Nacitanie do dataTable podla aktu stavu
                CALLAZA_m_NacitanieHodnot();

                // When ODPR is "2", all row buttons whose UID starts with CALLAZA_BR1 to
                // CALLAZA_BR9 are disabled.
                if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                {
                    foreach (Base.Form.CALLAZA_Item itm in CALLAZA_p_Items)
                    {
                        if (itm.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR1") || itm.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR2") || itm.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR3") ||
                            itm.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR4") || itm.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR5") || itm.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR6") ||
                            itm.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR7") || itm.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR8") || itm.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR9"))
                        {
                            CALLAZA_m_SwitchItemEnable(itm.CALLAZA_p_ItemUID, false);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }

        /// <summary>
        /// Volanie procedury Sp_DPH_Ptab, ktorá vracia prepojenie políčok na report a ich výpočty
        /// Dáta sa nacitavajú do lokálnej dataTable callaza_i_dtValuesPtab
        /// </summary>
        /// <param name="callaza_a_sTemplateDPH">Názov šablóny DPH</param>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                System.Collections.ArrayList arrParam = new System.Collections.ArrayList();
                arrParam.Add(callaza_a_sTemplateDPH);
                // The procedure name is "sp_" + prefix + add-on code + "_DPH_Ptab". On error only
                // a message is shown, and the flag stays false so a later call retries.
                Base.StoredProcs.CALLAZA_ResultSP rsValuesPtab = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure(("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + "DPH_Ptab"), arrParam, false);
                if (!rsValuesPtab.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPtab = rsValuesPtab.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rsValuesPtab.CALLAZA_p_ErrorDescription);
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + ex.Message);
            }
        }

        #region Events
        /// <summary>
        /// Nacitanie formulara pred tym, ako bude vytvoreny
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Action "3" is substituted into a copy, so the stored template keeps its
            // "callaza_Akcia" placeholder.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectExecDPHCM.Replace("callaza_Akcia", "3"));
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// <p>
        /// V závislosti na stlačení toolbarového tlačidla spraví akciu <br />
        /// a) clickedButton = "CALLAZA_FDPH1" - Hlavné - nastavenie sekcie na 1 <br />
        /// b) clickedButton = "CALLAZA_FDPH2" - Prídavné - nastavenie sekcie na 2<br />
        /// c) clickedButton = "CALLAZA_FDPH3" - Vystavené Faktúry - nastavenie sekcie na 3
        /// </p>
        /// <code>
        /// <![CDATA[
        /// case "CALLAZA_FDPH1":
        ///   CALLAZA_p_SboForm.PaneLevel = 1;
        ///   break;
        /// case "CALLAZA_FDPH2":
        ///   CALLAZA_p_SboForm.PaneLevel = 2;
        ///   break;
        /// case "CALLAZA_FDPH3":
        ///   CALLAZA_p_SboForm.PaneLevel = 3;
        ///   break;
        /// ]]>
        /// </code>
        /// d) Ak ItemUID začína na "CALLAZA_BR", uloží sa podreťazec od [9] po koniec a otvorí sa formulár CALLAZA_FZDDPH
        /// <code>
        /// <![CDATA[
        /// if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BR")
        ///   callaza_i_sRiadok = pVal.ItemUID.Substring(9, pVal.ItemUID.Length - 9);
        /// else
        ///   callaza_i_sRiadok = "";
        /// ]]>
        /// </code>
        /// </summary>
        /// <param name="pVal">Informácia o Item, ktorý vyvolal event</param>
        /// <param name="BubbleEvent">Predáva informácie o eventoch</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        {
                            CALLAZA_p_SboForm.PaneLevel = 1;
                            break;
                        }
                    case "CALLAZA_FDPH2":
                        {
                            CALLAZA_p_SboForm.PaneLevel = 2;
                            break;
                        }
                    case "CALLAZA_FDPH3":
                        {
                            CALLAZA_p_SboForm.PaneLevel = 3;
                            break;
                        }
                }

                // Only UIDs of at least ten characters are tested for a row button.
                // callaza_i_sRiadok is read through CALLAZA_p_Riadok by the opened form.
                if (pVal.ItemUID.Length >= 10)
                {
                    if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BR")
                    {
                        callaza_i_sRiadok = pVal.ItemUID.Substring(9, pVal.ItemUID.Length - 9);
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                        callaza_i_sRiadok = "";
                }
            }
            catch (System.Exception e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// <p>
        /// V závislosti na stlačení toolbarového tlačidla spraví akciu<br />
        /// a) clickedButton = "CALLAZA_BNH" - tlačidlo Nový - vynuluje niektoré hodnoty a spustí akciu CALLAZA_m_PrintDPH()<br />
        /// b) clickedButton = "CALLAZA_BZD" - tlačidlo Zoznam dokladov - spustí CALLAZA_m_PrintZoznamDokladov()
        /// c) clickedButton = "CALLAZA_BZPD" - tlačidlo Zoznam prepočtu dokladov - spustí CALLAZA_m_PrintZoznamPrepocDokladov()
        /// d) clickedButton = "CALLAZA_BXML" - tlačidlo XML - nastaví hodnotu pre údaj Druh vykazu spustí CALLAZA_m_SaveToXML()
        /// e) clickedButton = "CALLAZA_HNDP" - Nulovanie dani z priznania
        /// f) clickedButton = "CALLAZA_BFKH" - tlačidlo Naplniť - spustí CALLAZA_m_GetValuesDphKH0()
        /// g) clickedButton = "CALLAZA_BOKH" - tlačidlo Odoslané zmluvy - spustí CALLAZA_m_OpenForm()
        /// </p>
        /// <code>
        /// <![CDATA[
        /// switch (pVal.ItemUID)
        /// {
        ///   case "CALLAZA_BNH":
        ///     CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
        ///     CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");
        ///     CALLAZA_m_NastavHodnoty("CALLAZA_EZNMP", "");
        ///     CALLAZA_m_NastavHodnoty("CALLAZA_EZICDE", "");
        ///     CALLAZA_m_PrintDPH();
        ///     break;
        ///   case "CALLAZA_BZD":
        ///     CALLAZA_m_PrintZoznamDokladov();
        ///     break;
        ///   case "CALLAZA_BZPD":
        ///     CALLAZA_m_PrintZoznamPrepocDokladov();
        ///     break;
        ///   case "CALLAZA_BXML":
        ///     CALLAZA_m_NastavHodnoty("CALLAZA_ODPRR", "");
        ///     CALLAZA_m_SaveToXML();
        ///     break;
        ///   case "CALLAZA_HNDP":
        ///     if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value == "Y")
        ///     {
        ///       if (CALLAZA_p_Bussiness.CALLAZA_p_ApplicationSBO.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
        ///         CALLAZA_m_VynulujUdaje();
        ///       else
        ///       {
        ///         CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = "N";
        ///       }
        ///     }
        ///     break;
        ///   case "CALLAZA_BFKH":
        ///     if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("KHDPHCZ", false, true))
        ///     {
        ///       callaza_i_bGenerovatVPozadi = (CALLAZA_p_Items["CALLAZA_HGKH"].CALLAZA_p_Value == "Y");
        ///       if (callaza_i_bGenerovatVPozadi)
        ///         CALLAZA_m_GetValuesDphKH0();
        ///       else
        ///       {
        ///         CALLAZA_m_GetValuesDphKH();
        ///         if (callaza_i_bReturn)
        ///           CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKHDPHCZ19", this, false);
        ///       }
        ///     }
        ///     break;
        ///   case "CALLAZA_BOKH":
        ///     CALLAZA_m_OpenForm();
        ///     break;
        /// }
        /// ]]>
        /// </code>
        /// </summary>
        /// <param name="pVal">Informácia o stlačenom tlačidle, ktorý vyvolal event</param>
        /// <param name="BubbleEvent">Predáva informácie o eventoch</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNH":
                    // The composed fields are rebuilt before printing, so the print uses the
                    // current inputs.
                    CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EZNMP", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EZICDE", "");
                    CALLAZA_m_PrintDPH();
                    break;
                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;
                case "CALLAZA_BXML":
                    // The report type is derived first, because the XML export reads
                    // CALLAZA_ODPRR.
                    CALLAZA_m_NastavHodnoty("CALLAZA_ODPRR", "");
                    CALLAZA_m_SaveToXML();
                    break;
                case "CALLAZA_HNDP":
                    // The zeroing only runs on a change to "Y" and after the user confirms.
                    // Declining resets the box to "N".
                    if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value == "Y")
                    {
                        if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                            CALLAZA_m_VynulujUdaje();
                        else
                        {
                            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = "N";
                        }
                    }
                    break;
                case "CALLAZA_BFKH":
                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("KHDPHCZ", false, true))
                    {
                        // The "Y" checkbox selects the background run. Otherwise the run is
                        // synchronous, and the control-statement form opens only if it succeeded.
                        callaza_i_bGenerovatVPozadi = (CALLAZA_p_Items["CALLAZA_HGKH"].CALLAZA_p_Value == "Y");
                        if (callaza_i_bGenerovatVPozadi)
                            CALLAZA_m_GetValuesDphKH0();
                        else
                        {
                            CALLAZA_m_GetValuesDphKH();
                            if (callaza_i_bReturn)
                                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKHDPHCZ19", this, false);
                        }
                    }
                    break;
                case "CALLAZA_BOKH":
                    CALLAZA_m_OpenForm();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Manažuje akcie, ktoré vzniknú po validácii požadovaného pola
        /// </summary>
        /// <param name="pVal">Informácia o Item, ktorý vyvolal event</param>
        /// <param name="BubbleEvent">Predáva informácie o eventoch</param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Every validated item is marked as changed, but recalculation runs only for
            // "CALLAZA_ER" items whose value really changed.
            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            if (pVal.ItemUID.IndexOf("CALLAZA_ER", 0) > -1)
            {
                if (pVal.ItemChanged)
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Manažuje akciu v prípade uzatvorenia okna.
        /// </summary>
        /// <param name="pVal">Informácia o Item, ktorý vyvolal event</param>
        /// <param name="BubbleEvent">Predáva informácie o eventoch</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                // Closing is refused while the XML export thread has callaza_i_bThread set.
                if (callaza_i_bThread)
                    BubbleEvent = false; //zrusit ukoncenie okna ak sa spusta thread
            }
            catch { }
            // The base close handler runs only when closing is allowed, so a refused close is not
            // overridden.
            if (BubbleEvent) base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion Events

        /// <summary>
        /// This function is used for fill DataTable callaza_i_dtValuesItemsOld with valid data
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                callaza_i_dtValuesItemsOld.Clear();
                // The culture is switched to US before reading ValueConverted, so the snapshot
                // holds dot-decimal strings that match the invariant parsing in
                // CALLAZA_m_CiselnaHodnota.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                foreach (Base.Form.CALLAZA_Item itm in CALLAZA_p_Items)
                {
                    // Only items whose UID contains "CALLAZA_ER" are snapshotted. These are the
                    // same items whose validation triggers recalculation.
                    if (itm.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_ER") > -1)
                    {
                        DataRow dr = callaza_i_dtValuesItemsOld.NewRow();
                        dr["ItemUID"] = itm.CALLAZA_p_SboItem.UniqueID;
                        dr["Value"] = itm.CALLAZA_p_ValueConverted;
                        callaza_i_dtValuesItemsOld.Rows.Add(dr);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + ex.Message);
            }
        }

        /// <summary>
        /// Overuje jednotlivé riadky v callaza_i_dtValuesPtab  (vypocitanie vzorca bude vzdy v ItemOUT) a validuje zadané údaje
        /// Toto sa deje na základe volanej akcie v podmienke, kde v ItemIN musia byť rovnaké ItemUID
        /// 1] Premenná pre spracovanie načítava v callaza_i_dtValuesPtab vo where podmienke načítava "ItemIN='" + p + "'" kde p je ItemUID z arrItems ktoré sa tu plnia zo String v ktorom sú
        /// col0 ItemBRN je načítaný z Sablona ktorá je posielaný Procedúre DPH_Ptab kde hodnoty v týchto stĺpcoch sú tam priradené, čiže col0 = pValItem v metóde  CALLAZA_m_PrepocetHodnot()
        /// col1 je napĺňaný pri načítaní z DataTable callaza_i_dtValuesPtab hodnotou IDRiadku
        /// </summary>
        /// <param name="callaza_a_sItemUID">ItemUID - callaza_FDDPHCZ19(půlka)</param>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            System.Collections.ArrayList arrItems = new System.Collections.ArrayList();
            System.Collections.ArrayList arrItemsNext = new System.Collections.ArrayList();

            string callaza_l_sItemOUT = "";
            string callaza_l_sVzorec = string.Empty;
            string callaza_l_sValueIN = string.Empty;
            string callaza_l_sValueOUTold = string.Empty;
            string callaza_l_sValueINZold = string.Empty;
            double callaza_l_dValueOUTcalc;
            bool callaza_l_bError = false;
            bool callaza_l_bFrozen = false;

            try
            {
                if (!callaza_i_bValuesPtab)
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);

                if ((callaza_i_dtValuesPtab != null) && (callaza_i_dtValuesPtab.Rows.Count > 0))
                {
                    CALLAZA_p_Bussiness.CALLAZA_p_ApplicationSBO.StatusBar.SetText(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    // The form stays frozen during the chain of updates and is thawed and redrawn
                    // once at the end.
                    this.CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;

                    arrItems.Add(callaza_a_sItemUID);

                    // Recalculation spreads outward from the edited item in rounds. arrItems holds
                    // the items whose rules run this round, and the loop stops when a round
                    // changes nothing or the empty item has been processed.
                    while ((arrItems.Count > 0) && (!callaza_l_bError))
                    {
                        arrItemsNext.Clear();
                        foreach (object p in arrItems)
                        {
                            // The empty item is used on purpose to end the loop, not as a failure.
                            // Its own rules still run in this pass.
                            if (p.ToString().Equals(string.Empty))
                                callaza_l_bError = true;

                            // Only rules whose input is the current item are applied, sorted by
                            // IDRiadku, so a later rule in one round sees outputs already written
                            // by earlier ones.
                            foreach (DataRow dtRows in callaza_i_dtValuesPtab.Select("ItemIN='" + p.ToString() + "'", "IDRiadku"))
                            {
                                callaza_l_sItemOUT = dtRows["ItemOUT"].ToString();
                                if (!dtRows["Vzorec"].ToString().Equals(string.Empty))
                                {
                                    callaza_l_sValueIN = string.Empty;
                                    callaza_l_sValueOUTold = string.Empty;
                                    callaza_l_sValueINZold = string.Empty;
                                    callaza_l_sVzorec = string.Empty;

                                    if (!p.ToString().Equals(string.Empty))
                                        callaza_l_sValueIN = CALLAZA_m_CiselnaHodnota(callaza_i_dtValuesItemsOld.Select("ItemUID='" + p.ToString() + "'")[0]["Value"].ToString());
                                    // The old value comes from the snapshot taken by
                                    // CALLAZA_m_NacitanieHodnot, and [0] needs the output item in
                                    // that snapshot, so only items whose UID contains "CALLAZA_ER"
                                    // can be the ItemOUT of a formula.
                                    callaza_l_sValueOUTold = CALLAZA_m_CiselnaHodnota(callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sItemOUT + "'")[0]["Value"].ToString());

                                    callaza_l_sVzorec = dtRows["Vzorec"].ToString();

                                    if (!p.ToString().Equals(string.Empty))
                                    {
                                        // "ItemINZold" is replaced first, because the shorter
                                        // tokens "ItemINold" and "ItemIN" are substrings of it.
                                        if (callaza_l_sVzorec.IndexOf("ItemINZold") > -1)
                                        {
                                            // The companion item is the input UID with "Z"
                                            // appended. If the UID already ends with a "Z", the UID
                                            // itself is used.
                                            callaza_l_sValueINZold = CALLAZA_m_CiselnaHodnota(callaza_i_dtValuesItemsOld.Select("ItemUID='" + p + ((p.ToString().EndsWith("Z") == false) ? "Z" : "") + "'")[0]["Value"].ToString());
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZold", callaza_l_sValueINZold);
                                        }

                                        // "ItemINold" must be replaced before "ItemIN", because
                                        // "ItemIN" is a prefix of it and would otherwise leave
                                        // "old" behind the substituted number.
                                        callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINold", callaza_l_sValueIN);

                                        if (callaza_l_sVzorec.IndexOf("ItemINZ") > -1)
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZ", CALLAZA_m_CiselnaHodnota(this.CALLAZA_p_Items[p + ((p.ToString().EndsWith("Z") == false) ? "Z" : "")].CALLAZA_p_ValueConverted));
                                        callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemIN", CALLAZA_m_CiselnaHodnota(this.CALLAZA_p_Items[p.ToString()].CALLAZA_p_ValueConverted));
                                    }

                                    // "ItemOUTold" must be replaced before "ItemOUT", for the same
                                    // prefix reason as the input tokens.
                                    callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUTold", callaza_l_sValueOUTold);
                                    callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUT", CALLAZA_m_CiselnaHodnota(this.CALLAZA_p_Items[callaza_l_sItemOUT].CALLAZA_p_ValueConverted));

                                    // A rule can name up to five further items in the columns
                                    // Subst1 to Subst5. Each non-empty one is replaced by that
                                    // item's current value.
                                    for (int i = 1; i <= 5; ++i)
                                    {
                                        if (!dtRows["Subst" + i.ToString()].ToString().Equals(string.Empty))
                                        {
                                            // The name with "Z" is replaced before the bare name,
                                            // so the bare replacement on the next line does not
                                            // consume the prefix of the Z variant.
                                            if (callaza_l_sVzorec.IndexOf(dtRows["Subst" + i.ToString()].ToString() + "Z") > -1)
                                                callaza_l_sVzorec = callaza_l_sVzorec.Replace(dtRows["Subst" + i.ToString()].ToString() + "Z", CALLAZA_m_CiselnaHodnota(this.CALLAZA_p_Items[dtRows["Subst" + i.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted));

                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace(dtRows["Subst" + i.ToString()].ToString(), CALLAZA_m_CiselnaHodnota(this.CALLAZA_p_Items[dtRows["Subst" + i.ToString()].ToString()].CALLAZA_p_ValueConverted));
                                        }
                                    }

                                    // After substitution, the formula text is run as a SQL query.
                                    // The first row must hold OutValue (a number parsed with the
                                    // current culture) and Message (shown to the user when it is
                                    // non-empty).
                                    DataTable dtDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sVzorec);
                                    // The output's value as shown before this rule ran. It is compared
                                    // with the computed value to decide whether the output needs
                                    // another round.
                                    double callaza_l_dValueOUT = double.Parse(this.CALLAZA_p_Items[callaza_l_sItemOUT].CALLAZA_p_ValueConverted);

                                    callaza_l_dValueOUTcalc = dtDPH.Rows.Count > 0 ? double.Parse(dtDPH.Rows[0]["OutValue"].ToString()) : callaza_l_dValueOUT;

                                    if (dtDPH.Rows.Count > 0)
                                    {
                                        if (!dtDPH.Rows[0]["Message"].ToString().Equals(string.Empty))
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtDPH.Rows[0]["Message"].ToString());

                                        this.CALLAZA_p_Items[callaza_l_sItemOUT].CALLAZA_p_ValueConverted = dtDPH.Rows[0]["OutValue"].ToString();
                                    }

                                    // ak je staronova hodnota rozdielna, bude nutne pre nej opakovat vypocet, ak rovnaka tak nie...
                                    if (callaza_l_dValueOUT != callaza_l_dValueOUTcalc)
                                    {
                                        // Only an output whose value actually changed is queued
                                        // for the next round, and an unchanged result ends that
                                        // branch. For example, if editing ER1 moves ER5 from 100
                                        // to 120, ER5 is queued and the rules with ItemIN = ER5
                                        // run next.
                                        arrItemsNext.Add(callaza_l_sItemOUT);
                                    }

                                }
                            }
                        }

                        arrItems.Clear();
                        arrItems = (System.Collections.ArrayList)arrItemsNext.Clone();

                        // After the chain settles, rules with an empty ItemIN run once as a final
                        // round. The empty item sets callaza_l_bError at the top of that round,
                        // which ends the loop after it.
                        if ((arrItems.Count == 0) && (!callaza_l_bError) && (callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0))
                            arrItems.Add("");
                    }

                    this.CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bFrozen = false;
                    this.CALLAZA_p_SboForm.Update();
                    this.CALLAZA_p_Bussiness.CALLAZA_p_ApplicationSBO.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                }

                // The snapshot is refreshed after every recalculation, so the next edit's "old"
                // values are the ones just computed.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (System.Exception ex)
            {
                if (callaza_l_bFrozen)
                    this.CALLAZA_p_SboForm.Freeze(false);
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
            }
        }

        /// <summary>
        /// Overí, že hodnota dosadzovaná do vzorca je číslo
        /// </summary>
        /// <param name="callaza_a_sHodnota">Hodnota políčka</param>
        private static string CALLAZA_m_CiselnaHodnota(string callaza_a_sHodnota)
        {
            double callaza_l_dHodnota;
            if (string.IsNullOrEmpty(callaza_a_sHodnota) ||
                double.TryParse(callaza_a_sHodnota, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out callaza_l_dHodnota))
                return callaza_a_sHodnota;
            throw new FormatException("Invalid numeric value: " + callaza_a_sHodnota);
        }



        #endregion //Methods

        #region Events

        /// <summary>
        /// Funkcia pre vytvorenie XML-ka, pre odoslanie na danovy urad
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The export runs on its own STA thread so the UI stays responsive. Errors are
                // reported inside the thread, not thrown to the caller.
                System.Threading.Thread thr = new System.Threading.Thread(CALLAZA_m_ThreadSaveToXML);
                thr.SetApartmentState(System.Threading.ApartmentState.STA);
                thr.Start();
            }
            catch (System.Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
        }

        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                callaza_i_bThread = true;
                System.Data.DataTable dtKonstanty = null;
                System.Data.DataSet dsXMLSchema = new System.Data.DataSet();
                CALLAZA_Vykazy clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                clsVykaz.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                string callaza_l_sTemplateDPH = "";

                dtKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);
                callaza_l_sTemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                // The schema file name is built from the schema directory, the prefix, the
                // template name and the schema extension.
                dsXMLSchema.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_l_sTemplateDPH + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                clsVykaz.CALLAZA_m_GenerujXMLFromDataSet(this, callaza_l_sTemplateDPH, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, dsXMLSchema, dtKonstanty, false);
            }
            catch (System.Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The flag is cleared in finally, so a failed export does not block closing the
                // form for good.
                callaza_i_bThread = false;
            }
        }

        private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
        {
            string callaza_l_sDen = "";
            try
            {
                switch (callaza_a_sNastavit)
                {
                    case "CALLAZA_EIC2":
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LIC"].CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                        break;
                    case "CALLAZA_EDP2":
                        callaza_l_sDen = CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_ValueConverted;
                        if (callaza_l_sDen != "")
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = callaza_l_sDen.Substring(6, 2) + callaza_l_sDen.Substring(4, 2) + callaza_l_sDen.Substring(0, 4);
                        else
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                        break;
                    // The mapping from ODPR and HDPO to CALLAZA_ODPRR is: without HDPO, 1 becomes
                    // 1 and 2 becomes 3; with HDPO = "Y", 1 becomes 2 and 2 becomes 4. Any other
                    // ODPR leaves CALLAZA_ODPRR unchanged.
                    case "CALLAZA_ODPRR":
                        callaza_l_sDen = CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value;
                        if (callaza_l_sDen != "Y")
                        {
                            if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
                                CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "1";

                            if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                                CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "3";
                        }
                        else
                        {
                            if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
                                CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "2";

                            if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                                CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "4";
                        }
                        break;
                    case "CALLAZA_ODPR":
                    case "CALLAZA_HDPO":
                        // Codes B and O set ODPR to 1, and D and E set ODPD to 1. O and E also set
                        // HDPO to "Y", and any other code changes nothing.
                        switch (callaza_a_sHodnota)
                        {
                            case "B":
                                CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = "1";
                                break;
                            case "O":
                                CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = "1";
                                CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = "Y";
                                break;
                            case "D":
                                CALLAZA_p_Items["CALLAZA_ODPD"].CALLAZA_p_Value = "1";
                                break;
                            case "E":
                                CALLAZA_p_Items["CALLAZA_ODPD"].CALLAZA_p_Value = "1";
                                CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = "Y";
                                break;
                        }
                        break;
                    case "CALLAZA_EZNMP":
                        // The composed name depends on CZT: "F" joins EZM and EZP with a space,
                        // "P" takes EZN, and anything else clears it.
                        if (CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "F")
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EZM"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EZP"].CALLAZA_p_Value;
                        else if (CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "P")
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EZN"].CALLAZA_p_Value;
                        else
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                        break;
                    case "CALLAZA_EZICDE":
                        if (CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "F")
                        {
                            callaza_l_sDen = CALLAZA_p_Items["CALLAZA_EZDN"].CALLAZA_p_ValueConverted;
                            if (callaza_l_sDen != "")
                            {
                                CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = callaza_l_sDen.Substring(6, 2) + callaza_l_sDen.Substring(4, 2) + callaza_l_sDen.Substring(0, 4);
                                // For "F", the date is rewritten as DDMMYYYY and EZEC is appended
                                // to it.
                                CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_EZEC"].CALLAZA_p_Value;
                            }
                            else
                                CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                        }
                        else if (CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "P")
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EZIC"].CALLAZA_p_Value;
                        else
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + ex.Message);
            }
        }

        private void CALLAZA_m_VynulujUdaje()
        {
            try
            {
                CALLAZA_p_SboForm.Freeze(true);
                foreach (Base.Form.CALLAZA_Item itm in CALLAZA_p_Items)
                {
                    // Only items whose UID starts with "CALLAZA_ER" are set to "0". The snapshot
                    // is not refreshed here.
                    if (itm.CALLAZA_p_ItemUID.IndexOf("CALLAZA_ER", 0) == 0) itm.CALLAZA_p_ValueConverted = "0";
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_VynulujUdaje :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);
            }
        }

        private void CALLAZA_m_GetValuesDphKH0()
        {
            try
            {
                // This is the background variant of CALLAZA_m_GetValuesDphKH and runs on its own
                // STA thread.
                System.Threading.Thread thr = new System.Threading.Thread(CALLAZA_m_GetValuesDphKH);
                thr.SetApartmentState(System.Threading.ApartmentState.STA);
                thr.Start();
            }
            catch (System.Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKH0 :: " + ex.Message);
            }
        }

        private void CALLAZA_m_GetValuesDphKH()
        {
            // The flag is captured at the start, because the finally block resets
            // callaza_i_bGenerovatVPozadi before the caller could see it.
            bool callaza_l_bExstedParentForm = callaza_i_bGenerovatVPozadi;
            try
            {
                string callaza_l_sSablona = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                string callaza_l_sPreddefinovany = "1";

                callaza_i_bReturn = true;

                if (callaza_l_bExstedParentForm)
                {
                    // In the background variant the buttons that would start conflicting work are
                    // disabled until the run ends.
                    CALLAZA_p_Items["CALLAZA_BOKH"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                }

                if (callaza_i_bReturn)
                {
                    System.Collections.ArrayList arrParameters = new System.Collections.ArrayList();

                    // parametre pre sp_callaza_loc_DPH_KH  (DPH_KH.sql)
                    arrParameters.Add(callaza_l_sSablona);
                    System.Collections.ArrayList arrDFArgs = new System.Collections.ArrayList();

                    // The argument order is: template, timestamp, form number, "1", "", rounding
                    // Y/N, currency-conversion flag, "".
                    arrDFArgs = (System.Collections.ArrayList)arrParameters.Clone();

                    arrDFArgs.Add(callaza_i_sCasovaZnacka);
                    arrDFArgs.Add(callaza_i_iFormNumber);
                    arrDFArgs.Add(callaza_l_sPreddefinovany);
                    arrDFArgs.Add("");
                    arrDFArgs.Add((callaza_i_bZaokruhlovanie) ? "Y" : "N");
                    arrDFArgs.Add(callaza_i_sPrepocetCM);
                    arrDFArgs.Add("");

                    // The template name has already been passed as the first argument, and the
                    // variable is then reused for the procedure name: DPH_KH for the local
                    // currency, DPHCM_KH otherwise.
                    if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                        callaza_l_sSablona = "DPH_KH";
                    else
                        callaza_l_sSablona = "DPHCM_KH";

                    CALLAZA_p_Bussiness.CALLAZA_p_ApplicationSBO.StatusBar.SetText(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_02"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                    Base.StoredProcs.CALLAZA_ResultSP spRs = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure(("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_l_sSablona), arrDFArgs, false);
                    if (!spRs.CALLAZA_p_IsError)
                    {
                        if (spRs.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY"))
                        {
                            if (spRs.CALLAZA_p_ResultTable.Rows.Count > 0)
                            {
                                // Any result row with VYPOCET_BLOKOVANY = 1 marks the run as
                                // failed and shows the blocking message.
                                if (spRs.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                                {
                                    callaza_i_bReturn = false;
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_01_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                                }
                            }
                        }
                    }
                    else
                    {
                        callaza_i_bReturn = false;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(spRs.CALLAZA_p_ErrorDescription);
                    }

                    // In the background variant the buttons are re-enabled and a completion
                    // message is shown, even if the procedure failed.
                    if (callaza_l_bExstedParentForm)
                    {
                        CALLAZA_p_Items["CALLAZA_BOKH"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_BFKH"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;
                        this.CALLAZA_p_SboApplication.MessageBox(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_03"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                }
            }
            catch (System.Exception ex)
            {
                callaza_i_bReturn = false;
                // In the background variant, an "Invalid Form" error means the form is gone, so
                // the form is released instead of reporting the error.
                if ((ex.Message.IndexOf("Invalid Form") > -1) && (callaza_l_bExstedParentForm))
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(this.CALLAZA_p_SboForm);
                }
                else
                {
                    this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKH: " + ex.Message);
                }
            }
            finally
            {
                // The background flag is always cleared, so the next click starts from the
                // checkbox again.
                callaza_i_bGenerovatVPozadi = false;
                CALLAZA_p_Bussiness.CALLAZA_p_ApplicationSBO.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }

        }

        private void CALLAZA_m_OpenForm()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKHDPHCZ19", this, false);
            }
            catch (System.Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + ex.Message);
            }
        }

        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                clsVykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save2;
                clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, "", false, false, true);
            }
            catch (System.Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintDPH :: " + ex.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamDokladov clsTlacDPHZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);

                clsTlacDPHZoznamDokladov.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                clsTlacDPHZoznamDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                clsTlacDPHZoznamDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                clsTlacDPHZoznamDokladov.CALLAZA_p_StatSablony = "CZ";
                clsTlacDPHZoznamDokladov.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
                clsTlacDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;

                // Pane 4 sends "E". Panes 1 to 3 send values based on OZDTV1 and ODPR, where ODPR
                // "2" overrides with "0". Any other pane sends an empty value.
                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case 4:
                        clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = "E";
                        break;
                    default:
                        clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = "";
                        break;
                    case 1:
                    case 2:
                    case 3:
                        if (this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                        {
                            clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = " ";
                            clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia3 = "E";
                        }
                        if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                            clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = "0";
                        break;
                }

                clsTlacDPHZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac, this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, "CZK", "");

            }
            catch (System.Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamPrepocDokladov clsTlacDPHZoznamPrepocDokladov = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);

                clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_StatSablony = "CZ";
                clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
                clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;

                // This uses the same pane mapping as the document list. The currency-conversion
                // flag is not passed here.
                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case 4:
                        clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia2 = "E";
                        break;
                    default:
                        clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia2 = "";
                        break;
                    case 1:
                    case 2:
                    case 3:
                        if (this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                        {
                            clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia2 = " ";
                            clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia3 = "E";
                        }
                        if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                            clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia2 = "0";
                        break;
                }

                clsTlacDPHZoznamPrepocDokladov.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac, this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, "CZK", "");

            }
            catch (System.Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + ex.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        #endregion Events

        #region Properties

        /// <summary>
        /// Obsahuje objekt triedy
        /// <see cref="CALLAZA_AddOn"/>
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Obsahuje objekt triedy
        /// <see cref="CALLAZA_Bussiness"/>
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get { return callaza_i_clsFDPDPH; }
        }

        /// <summary>Obsahuje datum od</summary>
        public string CALLAZA_p_DatumOd
        {
            get { return callaza_i_sDatumOd; }
        }

        /// <summary>Obsahuje datum do</summary>
        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }

        /// <summary>Obsahuje riadiaky</summary>
        public string CALLAZA_p_Riadok
        {
            get { return callaza_i_sRiadok; }
        }

        /// <summary>Obsahuje prepocet CM</summary>
        public string CALLAZA_p_PrepocetCM
        {
            get { return callaza_i_sPrepocetCM; }
        }

        /// <summary>Obsahuje zdanovacie obdobie</summary>
        public string CALLAZA_p_ZdanObdobie
        {
            get { return callaza_i_sZdanObdob; }
        }

        /// <summary>
        /// <p>
        /// Vráti hodnotu v zátvorke po CALLAZA_m_Items["_"]
        /// Okrem toho ešte vráti ValueConverted.
        /// Pričom nič sa neukladá do pamäti lok. premennej ale len vráti zobrazenú hodnotu
        /// </p>
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted; }
        }

        /// <summary>
        /// <p>
        /// Vráti hodnotu v zátvorke po CALLAZA_m_Items["_"]
        /// Okrem toho ešte vráti ValueConverted.
        /// Pričom nič sa neukladá do pamäti lok. premennej ale len vráti zobrazenú hodnotu
        /// </p>
        /// </summary>
        public string CALLAZA_p_Kvartal
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted; }
        }

        /// <summary>
        /// <p>
        /// Vráti hodnotu v zátvorke po CALLAZA_m_Items["_"]
        /// Okrem toho ešte vráti ValueConverted.
        /// Pričom nič sa neukladá do pamäti lok. premennej ale len vráti zobrazenú hodnotu
        /// </p>
        /// </summary>
        public string CALLAZA_p_Rok
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted; }
        }

        /// <summary>
        /// <p>
        /// Vráti hodnotu v zátvorke po CALLAZA_m_Items["_"]
        /// Okrem toho ešte vráti Value.
        /// Pričom nič sa neukladá do pamäti lok. premennej ale len vráti zobrazenú hodnotu
        /// </p>
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }

        /// <summary>Vráti hodnotu adresy bez uloženia do lokálnej premennej, hodnota je zobrazená</summary>
        public string CALLAZA_p_Adresa
        {
            // The address is built as street, house number, a comma, then postcode and town.
            get { return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ", " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
        }

        /// <summary>Obsahuje casovu znacku</summary>
        public string CALLAZA_p_CasovaZnacka
        {
            get { return callaza_i_sCasovaZnacka; }
        }

        /// <summary>Obsahuje cislo formulara</summary>
        public int CALLAZA_p_FormNumber
        {
            get { return callaza_i_iFormNumber; }
        }

        /// <summary>Obsahuje menu sablony</summary>
        public string CALLAZA_p_MenaSablony
        {
            get { return callaza_i_sMenaSablony; }
        }

        /// <summary>
        /// <p>
        /// Vráti hodnotu v zátvorke po CALLAZA_m_Items["_"]
        /// Okrem toho ešte vráti Value.
        /// Pričom nič sa neukladá do pamäti lok. premennej ale len vráti zobrazenú hodnotu
        /// </p>
        /// </summary>
        public string CALLAZA_p_TemplateDPH
        {
            get { return CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value; }
        }

        /// <summary>Obsahuje informaciu či sa má zaokrúhlovať</summary>
        public bool CALLAZA_p_Zaokruhlovanie
        {
            get { return callaza_i_bZaokruhlovanie; }
        }

        #endregion //Properties
    }
}
