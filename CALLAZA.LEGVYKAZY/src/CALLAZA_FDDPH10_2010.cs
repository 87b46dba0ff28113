/*
 * Form logic for an SAP Business One add-on screen that shows the values handed over by a
 * CALLAZA_FDPDPH parent, recalculates dependent items when the user edits one, and produces FDF
 * prints, document lists and an XML export. The constructor finds the parent. On form load
 * CALLAZA_m_LoadForm copies the parent's dates, template name and first result row into the items,
 * snapshots every "CALLAZA_EK" item into callaza_i_dtValuesItemsOld, and loads the Ptab rule
 * table. Validating a changed "CALLAZA_EK" item runs CALLAZA_m_PrepocetHodnot, which fills in the
 * rule formulas, writes the results and refreshes the snapshot. Buttons fill helper items and then
 * hand the form to the report classes.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDDPH10 : CALLAZA_Form
    {
        #region Konstruktory
        /// <summary>
        /// The constructor clears the string fields, keeps the add-on object that CALLAZA_p_AddOn
        /// and CALLAZA_p_Bussiness read, and then looks for the parent. This body reads no item
        /// values; they are first copied in CALLAZA_m_LoadForm during the form load event.
        /// </summary>
        public CALLAZA_FDDPH10(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = string.Empty;

            callaza_i_TemplateDphDir = "";
            callaza_i_OutputFdfDir = "";
            callaza_i_sTypVystupu = "";
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sRiadok = ""; 
            callaza_i_sPrepocetCM = "";
            callaza_i_sZdanObdob = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingParentForms();
        }
        #endregion

        #region Metody
        private void CALLAZA_m_SettingParentForms()
        {
            // Values, dates and the template are taken only from a CALLAZA_FDPDPH parent. With any
            // other parent CALLAZA_p_ParentFormFDPDPH stays null and CALLAZA_m_LoadForm skips that
            // part.
            if (CALLAZA_p_ParentObject != null)
            {
                // The parent is matched by its exact full type name, so an object of a type
                // derived from CALLAZA_FDPDPH is not taken.
                if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
                {
                    callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
                }
            }
        }

        #endregion

         #region Properties
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Resolved through CALLAZA_p_AddOn on each call, so it depends on callaza_i_clsAddOn,
        /// which the constructor sets.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get
            {
                return callaza_i_clsFDPDPH;
            }
        }

        /// <summary>
        /// The dates, the CM flag and the period are plain copies taken from the parent in
        /// CALLAZA_m_LoadForm. They stay empty strings when no CALLAZA_FDPDPH parent was found.
        /// </summary>
        public string CALLAZA_p_DatumOd
        {
            get
            {
                return callaza_i_sDatumOd;
            }
        }

        public string CALLAZA_p_DatumDo
        {
            get
            {
                return callaza_i_sDatumDo;
            }
        }

        /// <summary>
        /// Holds the two characters cut from the last pressed CALLAZA_BK button. Pressing any other
        /// item whose UID has at least six characters resets it to an empty string.
        /// </summary>
        public string CALLAZA_p_Riadok
        {
            get
            {
                return callaza_i_sRiadok;
            }
        }

        /// <summary>
        /// Holds "Y" or "N" according to the parent's CALLAZA_p_PrepocetCM. Only the documents list
        /// print receives it.
        /// </summary>
        public string CALLAZA_p_PrepocetCM
        {
            get
            {
                return callaza_i_sPrepocetCM;
            }
        }

        public string CALLAZA_p_ZdanObdobie
        {
            get
            {
                return callaza_i_sZdanObdob;
            }
        }

        /// <summary>
        /// Month, quarter and year are read from the items at the moment of each call, so they
        /// reflect edits the user made after loading.
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_Kvartal
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_Rok
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted;
            }
        }

        /// <summary>
        /// Unlike the period properties, the company name uses the raw CALLAZA_p_Value and not the
        /// converted value.
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
            }
        }

        public string CALLAZA_p_Adresa
        {
            get
            {
                // Produces "EUL ECUL, EPSC EMES". With the values A, B, C and D the result is "A
                // B, C D". When all four items are empty the separators remain: a space, a comma
                // and two spaces.
                return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ","
                    + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
            }
        }
        #endregion

        #region Udalosti pre joined form
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // CALLAZA_m_LoadForm runs before the base load handler. The item values, the snapshot
            // and the Ptab table are therefore in place before the base code continues.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion

        #region Udalosti

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing adds no behaviour of its own here; it only forwards to the base handler.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {               
                // The two pane buttons change the visible pane. Their UIDs are also longer than
                // six characters, so the check below resets callaza_i_sRiadok for them as well.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1": CALLAZA_p_SboForm.PaneLevel = 1; break;
                    case "CALLAZA_FDPH2": CALLAZA_p_SboForm.PaneLevel = 2; break;
                }

                // A UID shorter than six characters leaves callaza_i_sRiadok as it was.
                if (pVal.ItemUID.Length >= 6)
                {
                    // Example: "CALLAZA_BK07" is twelve characters long, and Substring(10, 2)
                    // gives "07". "CALLAZA_BK7" is too short, so it takes the else branch and
                    // clears the value.
                    if (pVal.ItemUID.StartsWith("CALLAZA_BK") && pVal.ItemUID.Length >= 12) // rozpad
                    {
                        // The two characters after the prefix are the return line number, which
                        // the CALLAZA_FZDDPH form reads through CALLAZA_p_Riadok.
                        callaza_i_sRiadok = pVal.ItemUID.Substring(10, 2);
                        // The value is stored before CALLAZA_m_CreateForm receives this form as
                        // the parent. It can therefore already be read while the new form is
                        // created.
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this);    
                    }
                    else
                    {
                        callaza_i_sRiadok = "";
                    }
                }
            }
            catch (System.Exception e)
            {
                // An exception here is shown in a message box and not passed on, so a failed pane
                // switch or form creation does not reach the caller.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
            finally
            {
                // The base call sits in finally so that the out parameter BubbleEvent is assigned
                // on every path, including after an exception.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);   
            }            
        }

        /// <summary>
        /// Stalcenie na polozku 
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The print button runs the check, splits the EK values into the level-3 items and
            // then prints. The XML path runs only the check before exporting. The confirmation
            // path runs no check, but it prepares its own items first.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNH": // tlac DPH
                    if (CALLAZA_m_KontrolaHodnot() == false) { break; }
                    CALLAZA_m_NaplnItemsLevel3();
                    CALLAZA_m_PrintDPH();
                    break;
                case "CALLAZA_BZD": // Zoznam dokladov
                    CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BZPD": // Zoznam prepocitanych dokladov
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;
                case "CALLAZA_BNHP": // tlac Potvrdenia
                    CALLAZA_m_NastaveniePrePotvrdenie();
                    CALLAZA_m_NaplnItemsLevel3Potvrdenie();
                    CALLAZA_m_PrintPotvrdenie();
                    break;
                case "CALLAZA_BXML": // Export do XML
                    if (CALLAZA_m_KontrolaHodnot() == false) { break; }
                    CALLAZA_m_SaveToXML();
                    break;
                case "CALLAZA_OUTF8":
                    // The empty output type means the default encoding. "ANSI" is added to the XML
                    // template name in CALLAZA_m_SaveToXML.
                    callaza_i_sTypVystupu = "";
                    break;
                case "CALLAZA_OANSI":
                    callaza_i_sTypVystupu = "ANSI";
                    break;
                default:
                    break;
                    
            }

            // No try block surrounds the switch. An exception from a print or export method
            // therefore leaves this method before the base call.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        ///  validacia zadanych hodnot
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Every validated item is flagged as changed. Recalculation happens only for
            // return-line items ("CALLAZA_EK") whose value the user actually changed.
            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            // The match is IndexOf, so "CALLAZA_EK" may appear anywhere in the UID. An item whose
            // value did not change is only flagged; nothing is recalculated.
            if (pVal.ItemUID.IndexOf("CALLAZA_EK", 0) > -1)
            {
                if (pVal.ItemChanged == true)
                {
                    // This tests only the last character, the same rule as EndsWith("Z") in
                    // CALLAZA_m_NacitanieHodnot, which stores these items as -1 or 1.
                    if (pVal.ItemUID.IndexOf("Z", pVal.ItemUID.Length - 1, 1) > -1) // ak sa jedna o znamienko 
                    {
                        // A sign item accepts only "+" or "-". Any other text is replaced by the
                        // sign from the snapshot, where "-1" maps back to "-" and every other
                        // stored value to "+". The changed flag is then cleared, so no
                        // recalculation runs.
                        if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("+") == false && CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("-") == false)
                        {
                            // A snapshot row must exist for the UID. Select returns an empty array
                            // for an unknown UID, and indexing it with [0] then throws.
                            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1" ? "-" : "+";
                            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = false;
                        }
                        else
                        {
                            // A valid sign change starts the recalculation from the sign item
                            // itself, so Ptab rules keyed on the "Z" UID fire.
                            CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                        }
                    }
                    else
                    {
                        // A value change starts the recalculation from the edited item.
                        CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                    }
                }
            }
            
            // nakoniec zavolame hlavnu metodu
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region Metody pre spracovanie dat
        /// <summary>
        /// Naplni zakladne udaje formulara
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar flags are passed as false for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // When the parent does not request rounding, the number of decimal places
                    // comes from the admin value "TotalsAccuracy" and XML export is disabled.
                    // Otherwise two places are used. int.Parse throws for text that is not an
                    // integer, and the catch passes that on.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie == false)
                    {
                        string sValue = "";
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", out sValue);
                        callaza_i_iTotalsAccuracy = int.Parse(sValue);
                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    else { callaza_i_iTotalsAccuracy = 2; }
                    // When the parent's CALLAZA_p_PrepocetCM is off, the CALLAZA_BZPD button is
                    // disabled and "N" is stored; otherwise "Y" is stored.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM == false)
                    {
                        CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
                        callaza_i_sPrepocetCM = "N";
                    }
                    else { callaza_i_sPrepocetCM = "Y"; }
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
                    // The template name goes into CALLAZA_ESAB and is also kept in
                    // callaza_i_sTemplateDPHNazovProc. Later edits to CALLAZA_ESAB change the
                    // template used by the print and list calls. The Ptab load, the list procedure
                    // argument and the confirmation print keep using the stored copy.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null)
                    {
                        if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                        {
                            DataRow drow = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                            // Only the first result row is used. Each column whose name equals an
                            // item UID sets that item's converted value; for example, a column
                            // "CALLAZA_EK05" fills item CALLAZA_EK05. Columns with no matching
                            // item are ignored.
                            foreach (DataColumn dc in drow.Table.Columns)
                            {
                                if (CALLAZA_p_Items.CALLAZA_m_Contains(dc.ColumnName))
                                {
                                    CALLAZA_p_Items[dc.ColumnName].CALLAZA_p_ValueConverted = drow[dc.ColumnName].ToString();
                                }
                            }
                        }                       
                    }   
                }

                // Pre prepocet hodnot (hodnoty z formulara)
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));

                // The snapshot is taken after the parent values are copied in. The loaded values
                // therefore serve as the "old" values for the first formula run.
                CALLAZA_m_NacitanieHodnot();

                if (callaza_i_bValuesPtab == false)
                {
                    // Ptab is loaded only once. If the procedure reports an error, the flag stays
                    // false and CALLAZA_m_PrepocetHodnot tries again at the next recalculation.
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }
            }
            catch (System.Exception es)
            {
                throw es;
            }
        }

        /// <summary>
        /// Precita aktualne dane z PTAB pre pozadovany sablonu DPH
        /// </summary>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                // The procedure receives one parameter, the template name.
                ArrayList parameterList = new ArrayList();
                parameterList.Add(callaza_a_sTemplateDPH);

                // The procedure name is built as "sp_" + prefix namespace + add-on code +
                // "_DPH_Ptab". Its result table must supply the ItemIN, ItemOUT, Vzorec, IDRiadku
                // and Subst1 to Subst5 columns that CALLAZA_m_PrepocetHodnot reads.
                CALLAZA_ResultSP result = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", parameterList, false);
                if (result.CALLAZA_p_IsError == false)
                {
                    callaza_i_dtValuesPtab = result.CALLAZA_p_ResultTable;
                    // The flag is set only on success. It is what stops CALLAZA_m_LoadForm and
                    // CALLAZA_m_PrepocetHodnot from calling the procedure again.
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(result.CALLAZA_p_ErrorDescription);
                }
            }
            catch (System.Exception ef)
            {
                throw ef;
            }
        }

        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                // The status text is shown before generation and cleared in finally, whether
                // generation succeeded or threw.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The FDF print uses the template currently named in CALLAZA_ESAB and passes this
                // form along with the template and output directories taken at load.
                vykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this
                                , CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
                 
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacDPHZoznamDokladov tlacZoznam = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
                // The template from CALLAZA_ESAB is given as a property, while the stored template
                // name goes in as a separate argument. The two can differ once the user edits
                // CALLAZA_ESAB.
                tlacZoznam.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                tlacZoznam.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                tlacZoznam.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                // This list is the only one that receives callaza_i_sPrepocetCM. The period values
                // are read from the items at call time.
                tlacZoznam.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacDPHZoznamPrepocDokladov tlacPrepocet = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                tlacPrepocet.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                tlacPrepocet.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                tlacPrepocet.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                // The same inputs as the documents list, except that no CM flag argument is
                // passed.
                tlacPrepocet.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok);

            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintPotvrdenie()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The confirmation template is the stored template name with "_Potvrdenie"
                // appended; template "T" gives "T_Potvrdenie".
                vykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this
                                , callaza_i_sTemplateDPHNazovProc + "_Potvrdenie", callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_NastaveniePrePotvrdenie()
        {
            try
            {
                CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = string.Empty;
                // CALLAZA_EULC is cleared and then set to CALLAZA_EUL and CALLAZA_ECUL joined by a
                // space.
                CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = string.Empty;
                // CALLAZA_EZOB becomes the month followed by "/" and CALLAZA_EZOR when a month is
                // set. Otherwise it becomes a Roman quarter followed by the same suffix; for
                // example, an empty month with quarter "3" gives "III/" followed by CALLAZA_EZOR.
                string sDatum = "/" + CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                if (CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value.Equals(string.Empty) == false)
                {
                    CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value + sDatum;
                }
                else
                {
                    // A quarter value outside "1" to "4" matches no case, so CALLAZA_EZOB stays
                    // empty.
                    switch (CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value)
                    {
                        case "1": CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = "I" + sDatum; break;
                        case "2": CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = "II" + sDatum; break;
                        case "3": CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = "III" + sDatum; break;
                        case "4": CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = "IV" + sDatum; break;
                    }
                }
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = string.Empty;
                // CALLAZA_EICO takes CALLAZA_EIC when it is not empty, and CALLAZA_ERC otherwise.
                if (CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value.Equals(string.Empty) == false)
                {
                    CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_ERC"].CALLAZA_p_Value;
                }

            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Precitane hodnoty do DataTable (podla nastavenia)
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                // The snapshot is rebuilt from scratch on each call. After the call its rows match
                // the current item values exactly.
                callaza_i_dtValuesItemsOld.Clear();
                // The US culture is set before the values are read, so numeric strings in the
                // snapshot parse the same way in CALLAZA_m_PrepocetHodnot.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                foreach (CALLAZA_Item callaza_i_Item in this.CALLAZA_p_Items)
                {
                    // Only items whose UID contains "CALLAZA_EK" are return lines taking part in
                    // the recalculation. Sign items among them, the ones ending in "Z", are
                    // stored as -1 or 1 instead of "+" or "-".
                    if (callaza_i_Item.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1)
                    {
                        DataRow drValue = callaza_i_dtValuesItemsOld.NewRow();
                        drValue["ItemUID"] = callaza_i_Item.CALLAZA_p_SboItem.UniqueID;
                        if (callaza_i_Item.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
                        {
                            // A sign is stored as the integer -1 or 1, which the string column
                            // holds as "-1" or "1". "+" and any other text become 1. The validate
                            // handler maps these back.
                            drValue["Value"] = (callaza_i_Item.CALLAZA_p_ValueConverted == "-") ? -1 : 1;
                        }
                        else
                        {
                            // Other EK items store their converted text unchanged.
                            // CALLAZA_m_PrepocetHodnot later parses it with double.Parse, so an
                            // empty or non-numeric value fails there.
                            drValue["Value"] = callaza_i_Item.CALLAZA_p_ValueConverted;
                        }
                        callaza_i_dtValuesItemsOld.Rows.Add(drValue);
                    }
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Vykona prepocet hodnot na zaklade Ptab schemy
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // The recalculation runs as rounds over a worklist of item UIDs. Each round applies
            // the Ptab rows whose ItemIN is in the list and writes their results to ItemOUT. Every
            // output whose value or sign moved away from the snapshot goes into the next round.
            // When a round produces nothing, the rules with an empty ItemIN run once more.
            ArrayList alItems = new ArrayList();
            ArrayList alItemsByValues = new ArrayList();
            string callaza_i_sItemOUT = "";
            string callaza_i_sVzorec = string.Empty;
            string callaza_i_sValueIN = string.Empty;
            string callaza_i_sValueOUT = string.Empty;
            string callaza_i_sValueINZ = string.Empty;
            double callaza_i_dValueOUT;
            bool callaza_i_bDisableNullItem = false;
            bool callaza_i_bFrozen = false;

            try
            {
                // ak nie su nacitane hodnoty, vykona sa jeho nacitanie
                if (callaza_i_bValuesPtab == false)
                {
                    // The load is retried here when an earlier attempt at load time failed.
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                if (callaza_i_dtValuesPtab != null)
                {
                    if (callaza_i_dtValuesPtab.Rows.Count > 0)
                    {                        
                        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                        
                        // The form stays frozen while items are written. callaza_i_bFrozen tells
                        // the catch block whether it must unfreeze.
                        CALLAZA_p_SboForm.Freeze(true);
                        callaza_i_bFrozen = true;

                        // do zoznamu vstupu pridaj vstupnu polozku
                        alItems.Add(callaza_a_sItemUID);

                        // The loop ends when a round yields no changed outputs, or after the round
                        // that processed the empty input.
                        while (alItems.Count > 0 && callaza_i_bDisableNullItem == false)
                        {
                            alItemsByValues.Clear();
                            foreach (object sItemUID in alItems)
                            {
                                // Meeting the empty input sets the flag, so the while loop stops
                                // after the current round even if that round queued new outputs.
                                if (sItemUID.ToString().Equals(string.Empty) == true) { callaza_i_bDisableNullItem = true; }
                                // Rules fire in IDRiadku order within each input. Rows with an
                                // empty Vzorec are skipped entirely.
                                foreach (DataRow dr in callaza_i_dtValuesPtab.Select("ItemIN='" + sItemUID.ToString() + "'", "IDRiadku"))
                                {
                                    // hodnoty 
                                    callaza_i_sItemOUT = dr["ItemOUT"].ToString();
                                    if (dr["Vzorec"].ToString().Equals(string.Empty) == false)
                                    {
                                        callaza_i_sValueIN = string.Empty;
                                        callaza_i_sValueOUT = string.Empty;
                                        callaza_i_sValueINZ = string.Empty;
                                        if (sItemUID.ToString().Equals(string.Empty) == false) 
                                        {
                                            // Old values come from the snapshot, which is not
                                            // updated inside the loop. For the edited item this is
                                            // its value before the edit; for an output it is the
                                            // value before this whole recalculation.
                                            callaza_i_sValueIN = callaza_i_dtValuesItemsOld.Select("ItemUID='" + sItemUID.ToString() + "'")[0]["Value"].ToString();
                                        }
                                        callaza_i_sValueOUT = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_i_sItemOUT + "'")[0]["Value"].ToString();

                                        // vzorec podla ktoreho sa bude vykonavat vypocet
                                        callaza_i_sVzorec = dr["Vzorec"].ToString();

                                        if (sItemUID.ToString().Equals(string.Empty) == false)
                                        {
                                            // pre aktualnu znamienkovu hodnotu
                                            if (callaza_i_sVzorec.IndexOf("ItemINZold") > -1)
                                            {
                                                // The old sign belongs to the input itself when it
                                                // ends in "Z", and otherwise to the input UID plus
                                                // "Z"; for example, CALLAZA_EK05 looks up
                                                // CALLAZA_EK05Z.
                                                callaza_i_sValueINZ = callaza_i_dtValuesItemsOld.Select("ItemUID='" + sItemUID.ToString() + ((sItemUID.ToString().EndsWith("Z") == false) ? "Z" : "") + "'")[0]["Value"].ToString();
                                                callaza_i_sVzorec = callaza_i_sVzorec.Replace("ItemINZold", CALLAZA_m_HodnotaPreVzorec(callaza_i_sValueINZ));
                                            }

                                            // Longer placeholders are replaced before their
                                            // prefixes: "ItemINZold", then "ItemINold", "ItemINZ"
                                            // and "ItemIN". Replacing "ItemIN" first would turn
                                            // "ItemINold" into the value followed by "old". For
                                            // the empty input all of these placeholders are left
                                            // as they are.
                                            callaza_i_sVzorec = callaza_i_sVzorec.Replace("ItemINold", CALLAZA_m_HodnotaPreVzorec(callaza_i_sValueIN));
                                            if (callaza_i_sVzorec.IndexOf("ItemINZ") > -1)
                                            {
                                                callaza_i_sVzorec = callaza_i_sVzorec.Replace("ItemINZ", CALLAZA_m_HodnotaPreVzorec(CALLAZA_p_Items[sItemUID.ToString() + ((sItemUID.ToString().EndsWith("Z") == false) ? "Z" : "")].CALLAZA_p_ValueConverted));                                                
                                            }
                                            callaza_i_sVzorec = callaza_i_sVzorec.Replace("ItemIN", CALLAZA_m_HodnotaPreVzorec(CALLAZA_p_Items[sItemUID.ToString()].CALLAZA_p_ValueConverted));
                                        }

                                        // "ItemOUTold" is replaced before "ItemOUT" for the same
                                        // reason. The old output comes from the snapshot, and the
                                        // current output from the item.
                                        callaza_i_sVzorec = callaza_i_sVzorec.Replace("ItemOUTold", CALLAZA_m_HodnotaPreVzorec(callaza_i_sValueOUT));
                                        callaza_i_sVzorec = callaza_i_sVzorec.Replace("ItemOUT", CALLAZA_m_HodnotaPreVzorec(CALLAZA_p_Items[callaza_i_sItemOUT].CALLAZA_p_ValueConverted));

                                        // aktualne substitucie v pripade vacsieho poctu v uzivatelskej tabulke
                                        for (int i = 1; i <= 5; i++)
                                        {
                                            // Each of Subst1 to Subst5 names another item. If that
                                            // name followed by "Z" occurs in the formula, it is
                                            // replaced first by the item's sign plus "1". The
                                            // plain name is then replaced by the item's value.
                                            // Example: with Subst1 "CALLAZA_EK05", sign "-" and
                                            // value "100", "CALLAZA_EK05Z*CALLAZA_EK05" becomes
                                            // "-1*100".
                                            if (dr["Subst" + i.ToString()].ToString().Equals(string.Empty) == false)
                                            {
                                                if (callaza_i_sVzorec.IndexOf(dr["Subst" + i.ToString()].ToString() + "Z") > -1)
                                                {
                                                    callaza_i_sVzorec = callaza_i_sVzorec.Replace(dr["Subst" + i.ToString()] + "Z", CALLAZA_m_HodnotaPreVzorec(CALLAZA_p_Items[dr["Subst" + i.ToString()] + "Z"].CALLAZA_p_ValueConverted) + "1");
                                                }

                                                callaza_i_sVzorec = callaza_i_sVzorec.Replace(dr["Subst" + i.ToString()].ToString(), CALLAZA_m_HodnotaPreVzorec(CALLAZA_p_Items[dr["Subst" + i.ToString()].ToString()].CALLAZA_p_ValueConverted));
                                            }
                                        }
                                        // The filled-in formula text is passed to
                                        // CALLAZA_m_GetDataTable. The first result row supplies
                                        // OutValue, Message and Znamienko. With no row, the output
                                        // keeps its snapshot value and nothing is queued.
                                        DataTable dtValues = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sVzorec);
                                        // uloz si povodnu hodnotu
                                        double callaza_i_dValueINOLD = double.Parse(callaza_i_sValueOUT);
                                        // ziskanie vypocitanej hodnoty
                                        callaza_i_dValueOUT = dtValues.Rows.Count > 0 ? double.Parse(dtValues.Rows[0]["OutValue"].ToString()) : callaza_i_dValueINOLD;

                                        string sValueOUTZOLD = string.Empty;
                                        if (dtValues.Rows.Count > 0)
                                        {
                                            if (dtValues.Rows[0]["Message"].ToString().Equals(string.Empty) == false)
                                            {
                                                // A non-empty Message is shown to the user, but it
                                                // does not stop the recalculation.
                                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtValues.Rows[0]["Message"].ToString());    
                                            }
                                            // OutValue is written whenever a row exists, even when
                                            // the value is unchanged.
                                            CALLAZA_p_Items[callaza_i_sItemOUT].CALLAZA_p_ValueConverted =  dtValues.Rows[0]["OutValue"].ToString();
                                            // znamienko 
                                            if (dtValues.Rows[0]["Znamienko"].ToString().Equals(string.Empty) == false)
                                            {
                                                // The previous sign is kept so that a change of sign
                                                // alone can be detected below.
                                                sValueOUTZOLD = CALLAZA_p_Items[callaza_i_sItemOUT + "Z"].CALLAZA_p_ValueConverted;
                                                CALLAZA_p_Items[callaza_i_sItemOUT + "Z"].CALLAZA_p_ValueConverted = dtValues.Rows[0]["Znamienko"].ToString();
                                            }
                                        }

                                        // The new value is compared with the snapshot value, not
                                        // the form value. Example: a snapshot value of 100 and a
                                        // result of 120 queue the output. A result of 100 with
                                        // Znamienko turning "+" into "-" queues the output's "Z"
                                        // item instead, so rules keyed on the sign fire next
                                        // round.
                                        if (callaza_i_dValueINOLD != callaza_i_dValueOUT) { alItemsByValues.Add(callaza_i_sItemOUT); }
                                        else if (dtValues.Rows.Count > 0 && dtValues.Rows[0]["Znamienko"].ToString().Equals(string.Empty) == false && sValueOUTZOLD != CALLAZA_p_Items[callaza_i_sItemOUT + "Z"].CALLAZA_p_ValueConverted)
                                        {
                                            alItemsByValues.Add(callaza_i_sItemOUT + "Z"); 
                                        }
                                    }
                                     
                                }
                            }
                            alItems.Clear();
                            // The next round's inputs are a copy of the collected outputs. An
                            // output reached from two inputs appears twice, and its rules then run
                            // twice in the next round.
                            alItems = (ArrayList)alItemsByValues.Clone();
                            // The empty input is added only once, and only when rules with an
                            // empty ItemIN exist.
                            if ((alItems.Count == 0) && (callaza_i_bDisableNullItem == false) && callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0) { alItems.Add(""); } 
                        }

                        // The form is unfrozen and updated once after all rounds, so the changed
                        // items are redrawn together.
                        CALLAZA_p_SboForm.Freeze(false);
                        callaza_i_bFrozen = false;
                        CALLAZA_p_SboForm.Update();
                        CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                    }
                    // The snapshot is refreshed whenever the Ptab table exists, even an empty one.
                    // The current values then become the "old" values for the next edit.
                    CALLAZA_m_NacitanieHodnot();
                }
            }
            catch (System.Exception e)
            {
                // The form is unfrozen only when this method froze it; the exception is then
                // passed on.
                if (callaza_i_bFrozen) { CALLAZA_p_SboForm.Freeze(false); }
                throw e;
            }

        }

        /// <summary>
        /// Hodnota dosadzovana do vzorca musi byt cislo alebo znamienko
        /// </summary>
        private static string CALLAZA_m_HodnotaPreVzorec(string callaza_a_sValue)
        {
            // A value put into a formula must be empty, null, a sign, or a number in invariant
            // culture, and it is returned unchanged. "1,234.50" passes, because thousands
            // separators are allowed, and keeps its comma. "12a" throws a FormatException carrying
            // the value.
            if (callaza_a_sValue == null || callaza_a_sValue == string.Empty || callaza_a_sValue == "+" || callaza_a_sValue == "-")
            {
                return callaza_a_sValue;
            }
            double callaza_i_dValue;
            if (double.TryParse(callaza_a_sValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out callaza_i_dValue))
            {
                return callaza_a_sValue;
            }
            throw new FormatException(callaza_a_sValue);
        }

        private void CALLAZA_m_NaplnItemsLevel3()
        {
            string callaza_i_sValue1;
            string callaza_i_sValue2;

            try
            {
                string sV;
                string sZ = "";

                // The loop covers items 01 to 37. Each CALLAZA_EK item is split by
                // CALLAZA_m_RozdelCisloDecimal into two texts, written to CALLAZA_E<sV>1 and
                // CALLAZA_E<sV>2.
                for (int i = 1; i <= 37; i++)
                {
                    sV = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(i, 2);
                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items["CALLAZA_EK" + sV].CALLAZA_p_ValueConverted, out callaza_i_sValue1, out callaza_i_sValue2);
                    sZ = "";
                    // An empty first part becomes "0" and a bare "-" becomes "-0". Because "-0" is
                    // not equal to "0", such a value is still written out below.
                    callaza_i_sValue1 = (callaza_i_sValue1 == "" || callaza_i_sValue1 == "-") ? callaza_i_sValue1 + "0" : callaza_i_sValue1;                                        
                    // When both parts are zero, the print fields are cleared.
                    if (callaza_i_sValue1 != "0" || callaza_i_sValue2 != "0") 
                    {
                        CALLAZA_p_Items["CALLAZA_E" + sV + "1"].CALLAZA_p_ValueConverted = sZ + callaza_i_sValue1;
                        // The second part is cut to callaza_i_iTotalsAccuracy characters: "4567"
                        // with accuracy 2 gives "45", while "4" stays "4".
                        CALLAZA_p_Items["CALLAZA_E" + sV + "2"].CALLAZA_p_ValueConverted = callaza_i_sValue2.Substring(0, (callaza_i_sValue2.Length < callaza_i_iTotalsAccuracy) ? callaza_i_sValue2.Length : callaza_i_iTotalsAccuracy);
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_E" + sV + "1"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_E" + sV + "2"].CALLAZA_p_ValueConverted = "";
                    }
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        private void CALLAZA_m_NaplnItemsLevel3Potvrdenie()
        {
            string callaza_i_sValue1;
            string callaza_i_sValue2;

            try
            {
                string sV;
                // Only items 28 to 33 are used. Both parts are joined with a comma into the single
                // "1" item; for example, "120" and "456" with accuracy 2 give "120,45".
                for (int i = 28; i <= 33; i++)
                {
                    sV = i.ToString();
                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items["CALLAZA_EK" + sV].CALLAZA_p_ValueConverted, out callaza_i_sValue1, out callaza_i_sValue2);
                    callaza_i_sValue1 = (callaza_i_sValue1 == "" || callaza_i_sValue1 == "-") ? callaza_i_sValue1 + "0" : callaza_i_sValue1;
                    if (callaza_i_sValue1 != "0" || callaza_i_sValue2 != "0")
                    {
                        CALLAZA_p_Items["CALLAZA_E" + sV + "1"].CALLAZA_p_ValueConverted = callaza_i_sValue1 + "," + callaza_i_sValue2.Substring(0, (callaza_i_sValue2.Length < callaza_i_iTotalsAccuracy) ? callaza_i_sValue2.Length : callaza_i_iTotalsAccuracy);
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_E" + sV + "1"].CALLAZA_p_ValueConverted = "";
                    }
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // CALLAZA_EZOSR gets the quarter as a Roman numeral. PadLeft on an empty string
                // repeats "I" one to three times, and "4" is set to "IV" directly. Any other value
                // leaves CALLAZA_EZOSR as it was.
                string sPeriod = CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                switch (sPeriod)
                {
                    case "1":
                    case "2":
                    case "3":
                        CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "".PadLeft(int.Parse(sPeriod), 'I');
                        break;
                    case "4":
                        CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "IV";
                        break;
                }


                CALLAZA_Vykazy vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The chosen encoding is passed to the generator. With "ANSI" the template name
                // becomes the CALLAZA_ESAB value plus "_ANSI"; with the empty default no suffix is
                // added.
                vykaz.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                vykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this
                            , CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value
                            + ((callaza_i_sTypVystupu != "") ? "_" : "") + callaza_i_sTypVystupu, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        private bool CALLAZA_m_KontrolaHodnot()
        {
            // Returns true when the values pass the check. A missing CALLAZA_OPD value shows the
            // mandatory message and returns false.
            bool callaza_i_bError = true;

            try
            {
                // Only CALLAZA_OPD is checked, and only for an empty value.
                if (CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_Value == "")
                {
                    callaza_i_bError = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                    // The message joins the form's text for this check with the item's own
                    // mandatory message.
                    callaza_i_sErrMsg += CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_MandatoryErrMsg;
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the check is rethrown with the form name and method name placed
                // before its message.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + ex.Message);
            }
            return callaza_i_bError;
        }

        #endregion
    }
}
