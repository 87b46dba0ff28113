/*
 * Runs a licence-request form for an add-on and its segments. On load it takes a list of segment
 * entries from its parent form and fills the items from them, from company and user data, or from
 * values saved on an earlier close. Button presses open a module form or an order form, passing
 * data through two parameter Hashtables that this form exposes, or show the licence agreement PDF.
 * The request button starts a background STA thread. The thread picks an output folder, checks the
 * entered values, writes an XML request file and can send it by SMTP mail. The first work entry
 * holds the entered values across visits, and each entry's LIC flag, set when the order form is
 * opened, is copied into the file later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;
using System.Data;
using System.Threading;
using System.Diagnostics;

using SAPbouiCOM;
using DataTable = System.Data.DataTable;

using CALLAZA.Base;
using CALLAZA.Base.MainAddOn;
using CALLAZA.QUAMEZO;

namespace CALLAZA.QUAMEZO
{
    public partial class CALLAZA_FDLICRX : CALLAZA.Base.Form.CALLAZA_Form
    {
        // Fields of this class (callaza_i_clsAddOn with this add-on's type).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Assigned only in the constructor's parent check, so it stays null when the parent is not
        /// a CALLAZA_FDLICX, and CALLAZA_p_MainAddOn then returns null.
        /// </summary>
        private CALLAZA_MainAddOn callaza_i_clsMainAddOn;
        /// <summary>
        /// The parent form. Its CALLAZA_p_ParamsForFDLICRX table supplies the "WORK" list that
        /// every loop in this class walks.
        /// </summary>
        private CALLAZA_FDLICX callaza_i_clsFDLICX;
        /// <summary>
        /// Scratch reference that each loop over the work entries sets to that entry's CLASS
        /// object. After a loop it holds only the last TESTOK entry visited, so no method relies on
        /// its earlier value.
        /// </summary>
        private CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsSegment;
        /// <summary>
        /// callaza_i_alWork holds one Hashtable per segment. The keys read here are INDEX, ANAM,
        /// AVER, ACOD, DATE1, DATE2, TESTOK, CLASS, MODULS and LIC. callaza_i_alHighLight keeps the
        /// label UIDs last painted, so the next button press can paint those same labels back to
        /// normal.
        /// </summary>
        private ArrayList callaza_i_alWork, callaza_i_alHighLight;
        /// <summary>
        /// callaza_i_htWork0 is the same object as the first entry of callaza_i_alWork, not a copy,
        /// so values saved into it on close stay in the parent's list. The two parameter tables are
        /// rebuilt on every load.
        /// </summary>
        private Hashtable callaza_i_htWork0, callaza_i_htParamsForFDLICMX, callaza_i_htParamsForFDLICPX;
        /// <summary>
        /// Written by the CALLAZA_HYES checkbox handler and by the public setter. Within this form
        /// it only drives whether the request button is enabled.
        /// </summary>
        private bool callaza_i_bAccept;
        /// <summary>
        /// callaza_i_sPassword is a copy of the password field taken when the request button is
        /// pressed. The SMTP login and the close handler use this copy, not the live item.
        /// callaza_i_sTextOBJ becomes both the mail body and the TextOBJ element of the file, and
        /// stays empty until the setter is called.
        /// </summary>
        private string callaza_i_sDFLRVer, callaza_i_sPassword, callaza_i_sFileLP, callaza_i_sFileOBJ, callaza_i_sStartDate, callaza_i_sTextOBJ, callaza_i_sSelectParamA, callaza_i_sSelectParamS;
        /// <summary>
        /// Six optional per-segment query texts. A query is used for a segment only when its text
        /// holds the matching parameter token, as traced in CALLAZA_m_CreateLR_File.
        /// </summary>
        private string callaza_i_sSelectSpecificInfo1, callaza_i_sSelectSpecificInfo2, callaza_i_sSelectSpecificInfo3, callaza_i_sSelectSpecificInfo4, callaza_i_sSelectSpecificInfo5, callaza_i_sSelectSpecificInfo6;

        /// <summary>
        /// Constructor: sets per-form defaults and loads the SQL texts this form runs. The parent
        /// is cast to CALLAZA_FDLICX only when its full type name matches. With any other parent,
        /// callaza_i_clsFDLICX stays unset, and CALLAZA_m_LoadForm reads from it.
        /// </summary>
        public CALLAZA_FDLICRX(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
         {
            // The form name is also the key under which CALLAZA_m_GetErrMsgForm looks up this
            // form's localized messages, so it must match the message source.
            callaza_i_sFormName = "CALLAZA_FDLICRX";

            callaza_i_sErrMsg = string.Empty;
            // Written as the FileVersion element at the top of every request file this form
            // creates.
            callaza_i_sDFLRVer = "9.01.01X";
            callaza_i_sPassword = "";
            // Filled by the first resize event and read by each later one, as traced in the resize
            // handler.
            callaza_i_htResize = new Hashtable();

            // The %par% placeholder in both template file names is replaced in CALLAZA_m_LoadForm
            // by a language code, CZ or SK. It must stay in these strings until then.
            callaza_i_sFileLP = "LicencnaZmluva-EULA%par%.pdf";
            callaza_i_sFileOBJ = "Objednavka%par%.txt";
            // These empty tables are replaced by fresh instances in CALLAZA_m_LoadForm. A caller
            // that kept a reference from before the load will not see values written after it.
            callaza_i_htParamsForFDLICMX = new Hashtable();
            callaza_i_htParamsForFDLICPX = new Hashtable();
            callaza_i_sStartDate = "";
            callaza_i_sTextOBJ = "";

            callaza_i_alHighLight = new ArrayList();

            callaza_i_sSelectParamA = "";
            callaza_i_sSelectParamS = "";
            callaza_i_sSelectSpecificInfo1 = "";
            callaza_i_sSelectSpecificInfo2 = "";
            callaza_i_sSelectSpecificInfo3 = "";
            callaza_i_sSelectSpecificInfo4 = "";
            callaza_i_sSelectSpecificInfo5 = "";
            callaza_i_sSelectSpecificInfo6 = "";

            // Must be set before the SQL texts are read below. CALLAZA_p_Bussiness goes through
            // CALLAZA_p_AddOn, which returns this field, so reading earlier would dereference
            // null.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The full runtime type name must equal the project namespace text followed by the
            // class name exactly. A derived class or a different namespace prefix does not match,
            // and the cast is then skipped.
            if (callaza_a_ParentObject != null && callaza_a_ParentObject.GetType().FullName == callaza_i_clsAddOn.CALLAZA_p_ProjectNamespace + "CALLAZA_FDLICX")
            {
                callaza_i_clsFDLICX = (CALLAZA_FDLICX)callaza_a_ParentObject;
                // The main add-on is reached through the parent's add-on and cast to this
                // project's main add-on type. A different runtime type would throw here, inside
                // the constructor.
                callaza_i_clsMainAddOn = (CALLAZA_MainAddOn)callaza_i_clsFDLICX.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn;
            }
            // Query 1 gives the start date that CALLAZA_m_LoadForm reads once, and query 2 gives
            // the per-segment licence count used in CALLAZA_m_GetSegmentsInfo. Numbers 11 to 16
            // are the optional specific-info queries used while writing the file.
            callaza_i_sSelectParamA = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectParamS = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectSpecificInfo1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
            callaza_i_sSelectSpecificInfo2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 12);
            callaza_i_sSelectSpecificInfo3 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 13);
            callaza_i_sSelectSpecificInfo4 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 14);
            callaza_i_sSelectSpecificInfo5 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 15);
            callaza_i_sSelectSpecificInfo6 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 16);
        }

        /// <summary>
        /// Hides the base property with this project's type. It returns null when the parent check
        /// in the constructor failed.
        /// </summary>
        public new CALLAZA_MainAddOn CALLAZA_p_MainAddOn
        {
            get
            {
                return callaza_i_clsMainAddOn;
            }
        }

        public new CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Resolves through CALLAZA_p_AddOn on every call, so it depends on callaza_i_clsAddOn
        /// being set. That is why the constructor assigns the add-on before its first query read.
        /// </summary>
        public new CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Returns whichever table is current. CALLAZA_m_LoadForm swaps in a new instance, and the
        /// module form gets its SGWORK entry only after a segment button is pressed.
        /// </summary>
        public Hashtable CALLAZA_p_ParamsForFDLICMX
        {
            get
            {
                return callaza_i_htParamsForFDLICMX;
            }
        }

        /// <summary>
        /// After load this table holds File, ClientName, PartnerN, SenderN, SenderE, SenderT,
        /// SGWORK, LicenciaG and ModulsG. The order button fills most of them just before it opens
        /// the order form.
        /// </summary>
        public Hashtable CALLAZA_p_ParamsForFDLICPX
        {
            get
            {
                return callaza_i_htParamsForFDLICPX;
            }
        }

        /// <summary>
        /// Write-only. The CALLAZA_HYES handler also overwrites this value and uses it to enable
        /// the request button. Setting it through this property does not change any item by itself.
        /// </summary>
        public bool CALLAZA_p_Accept
        {
            set
            {
                callaza_i_bAccept = value;
            }
        }
        /// <summary>
        /// Write-only. Whatever text is set here is used unchanged as the mail body and as the
        /// TextOBJ column of the request file.
        /// </summary>
        public string CALLAZA_p_TextOBJ
        {
            set
            {
                callaza_i_sTextOBJ = value;
            }
        }
        /// <summary>
        /// The form's items and fields are filled before the base load handling runs. If
        /// CALLAZA_m_LoadForm throws, the base handler is not reached.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }
        //********************************************************************
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The first resize event runs before any sizes are saved. It only records the designed
            // heights and offsets and sets callaza_i_bResize. Every later resize lays the items
            // out again from those saved values.
            try
            {
                if (callaza_i_bResize)
                {
                    // Centers CALLAZA_R2 horizontally. For example, a client width of 600 and an
                    // item width of 200 give Left = 300 - 100 = 200.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Left = CALLAZA_p_SboForm.ClientWidth / 2 - CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Width / 2;
                    // Stretches CALLAZA_R2 down to one pixel below the bottom edge of
                    // CALLAZA_ES6N. For example, ES6N with Top 300 and Height 14, and R2 with Top
                    // 100, give a height of 300 + 14 + 1 - 100 = 215.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Height = CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6N").Top + CALLAZA_p_SboForm.Items.Item("CALLAZA_ES6N").Height + 1 - CALLAZA_p_SboForm.Items.Item("CALLAZA_R2").Top;

                    // The full-width frames keep a 10-pixel margin against the client width. Their
                    // heights are restored from the values saved on the first resize, so only
                    // their width follows the form.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Width = CALLAZA_p_SboForm.ClientWidth - 10;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Height = (int)callaza_i_htResize["CALLAZA_R1_H"];

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R3").Width = CALLAZA_p_SboForm.ClientWidth - 10;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R3").Height = (int)callaza_i_htResize["CALLAZA_R3_H"];

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R4").Width = CALLAZA_p_SboForm.ClientWidth - 10;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R4").Height = (int)callaza_i_htResize["CALLAZA_R4_H"];

                    // Anchors CALLAZA_R5 to the bottom edge using the saved distance. If R5
                    // started at Top 420 in a 500-high client, the saved value is 80, and at a
                    // height of 600 the new Top is 520.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R5").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_R5_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R5").Width = CALLAZA_p_SboForm.ClientWidth - 10;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_R5").Height = (int)callaza_i_htResize["CALLAZA_R5_H"];

                    // CALLAZA_EOD is placed on the same row as CALLAZA_LOD, directly to its right.
                    // Its width takes the rest of the client width, less the label width and a
                    // 10-pixel margin.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EOD").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_LOD").Top;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EOD").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LOD").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LOD").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EOD").Width = CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("CALLAZA_LOD").Width - 10;

                    // Keeps CALLAZA_L5 at the same vertical offset from R5 that it had on the
                    // first resize, so it moves together with the bottom-anchored frame.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_L5").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_R5").Top + (int)callaza_i_htResize["CALLAZA_L5_T"];

                    // CALLAZA_L51 follows CALLAZA_L5 onto the same row.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_L51").Top = CALLAZA_p_SboForm.Items.Item("CALLAZA_L5").Top;
                }
                else
                {
                    // Hashtable.Add throws on a duplicate key. This branch is safe only because
                    // callaza_i_bResize turns true right after it, so it runs once.
                    callaza_i_htResize.Add("CALLAZA_R1_H", CALLAZA_p_SboForm.Items.Item("CALLAZA_R1").Height);
                    callaza_i_htResize.Add("CALLAZA_R3_H", CALLAZA_p_SboForm.Items.Item("CALLAZA_R3").Height);
                    callaza_i_htResize.Add("CALLAZA_R4_H", CALLAZA_p_SboForm.Items.Item("CALLAZA_R4").Height);
                    // Stores the distance from R5's top to the bottom of the client area, not R5's
                    // top itself. This distance is what lets later resizes anchor R5 to the
                    // bottom.
                    callaza_i_htResize.Add("CALLAZA_R5_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_R5").Top);
                    callaza_i_htResize.Add("CALLAZA_R5_H", CALLAZA_p_SboForm.Items.Item("CALLAZA_R5").Height);
                    // Stores L5's offset relative to R5's top, which is later added to R5's new
                    // top.
                    callaza_i_htResize.Add("CALLAZA_L5_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_L5").Top - CALLAZA_p_SboForm.Items.Item("CALLAZA_R5").Top);

                    callaza_i_bResize = true;
                }
            }
            catch
            { }

            // The base handler runs even when a lookup above threw and its exception was
            // swallowed.
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Items whose UID contains "CALLAZA_M" are never recorded as the focused item. Any
                // lookup failure is swallowed by the empty catch.
                if (CALLAZA_p_Items.Count > 0 && pVal.ItemUID.IndexOf("CALLAZA_M") < 0)
                {
                    // The focused item is looked up by UID in CALLAZA_p_Items. An unknown UID
                    // fails the lookup, and that failure is swallowed below.
                    CALLAZA_p_FocusedItem = CALLAZA_p_Items[pVal.ItemUID];
                }
            }
            catch
            { }

            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Dispatches presses by item UID. Each branch reads values from the form at the moment of
        /// the press, any exception is swallowed, and the base handler always runs afterward.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                bool bTemp;
                string sTemp;
                string sIndex;
                // One list is reused for each group of UIDs and cleared before it is refilled.
                // CALLAZA_m_SwitchItemsEnable gets the group and a single enabled flag.
                ArrayList alTemp = new ArrayList();

                switch (pVal.ItemUID)
                {
                    case "CALLAZA_HSMYN":
                        // When mail sending is ticked, host, port, SSL and the credentials
                        // checkbox are enabled. User, password and domain follow the credentials
                        // checkbox, so they stay disabled until it is ticked too.
                        if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HSMYN"))
                        {
                            alTemp.Clear();
                            alTemp.Add("CALLAZA_ESMHO");
                            alTemp.Add("CALLAZA_ESMPO");
                            alTemp.Add("CALLAZA_HSMSS");
                            alTemp.Add("CALLAZA_HSMDC");
                            CALLAZA_m_SwitchItemsEnable(alTemp, true);

                            bTemp = (bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HSMDC");

                            alTemp.Clear();
                            alTemp.Add("CALLAZA_ESMUS");
                            alTemp.Add("CALLAZA_ESMPA");
                            alTemp.Add("CALLAZA_ESMDO");
                            CALLAZA_m_SwitchItemsEnable(alTemp, bTemp);
                        }
                        else
                        {
                            // When mail sending is unticked, all seven mail items are disabled.
                            // Their values and checkbox states are left as they are.
                            alTemp.Clear();
                            alTemp.Add("CALLAZA_ESMHO");
                            alTemp.Add("CALLAZA_ESMPO");
                            alTemp.Add("CALLAZA_HSMSS");
                            alTemp.Add("CALLAZA_HSMDC");
                            alTemp.Add("CALLAZA_ESMUS");
                            alTemp.Add("CALLAZA_ESMPA");
                            alTemp.Add("CALLAZA_ESMDO");
                            CALLAZA_m_SwitchItemsEnable(alTemp, false);
                        }
                        break;

                    case "CALLAZA_HSMDC":
                        // The credentials checkbox alone decides whether user, password and domain
                        // are editable. This handler does not look at the mail checkbox.
                        bTemp = (bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HSMDC");

                        alTemp.Clear();
                        alTemp.Add("CALLAZA_ESMUS");
                        alTemp.Add("CALLAZA_ESMPA");
                        alTemp.Add("CALLAZA_ESMDO");
                        CALLAZA_m_SwitchItemsEnable(alTemp, bTemp);
                        break;

                    case "CALLAZA_BS1M":
                    case "CALLAZA_BS2M":
                    case "CALLAZA_BS3M":
                    case "CALLAZA_BS4M":
                    case "CALLAZA_BS5M":
                    case "CALLAZA_BS6M":
                        // Labels painted red by an earlier failed check are reset first, using the
                        // list kept from that check.
                        CALLAZA_m_HighlightItems(ref callaza_i_alHighLight, "normal");

                        // The character at index 10 of the pressed UID (the digit of "CALLAZA_BS3M")
                        // is compared with each work entry's INDEX to pick the segment whose
                        // module form is opened.
                        sIndex = pVal.ItemUID.Substring(10, 1);
                        // The loop stops at the first entry with a matching INDEX. If no entry
                        // matches, no form opens and no parameter changes.
                        foreach (Hashtable htTemp in callaza_i_alWork)
                        {
                            if (htTemp["INDEX"].ToString() == sIndex)
                            {
                                // The work entry itself is handed over, so changes the module form
                                // makes to it, such as its MODULS table, are seen by later counts
                                // and by the file writer.
                                callaza_i_htParamsForFDLICMX["SGWORK"] = htTemp;

                                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDLICMX", this, true);
                                break;
                            }
                        }
                        break;

                    case "CALLAZA_BLP":
                        CALLAZA_m_HighlightItems(ref callaza_i_alHighLight, "normal");

                        // The file name already carries the language code set during load. A
                        // missing file shows nothing, because CALLAZA_m_ShowPDF only acts when the
                        // file exists.
                        CALLAZA_m_ShowPDF(CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath + callaza_i_sFileLP);
                        break;

                    case "CALLAZA_BOBJ":
                        CALLAZA_m_HighlightItems(ref callaza_i_alHighLight, "normal");

                        // The order check requires client name, partner, sender name, sender
                        // e-mail and sender phone. The request check in
                        // CALLAZA_m_SendLicenceRequest requires a different set, including company
                        // phone and recipient e-mail.
                        if (CALLAZA_p_Items["CALLAZA_EICON"].CALLAZA_p_ValueConverted != "" && CALLAZA_p_Items["CALLAZA_EPARN"].CALLAZA_p_ValueConverted != "" &&
                            CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_ValueConverted != "" && CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted != "" &&
                            CALLAZA_p_Items["CALLAZA_ETELO"].CALLAZA_p_ValueConverted != "")
                        {
                            bTemp = true; //true znamena: moznost poslat ziadost o licenciu aj ked niekt. modul je naozaj uz licencovany
                            // In REQ mode the result is a list of segment names, each preceded by
                            // a line break. An empty result means no segment needs confirmation,
                            // and bTemp stays true.
                            sTemp = (string)CALLAZA_m_ModulCount("REQ");
                            if (sTemp != "")
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_02");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", sTemp + "\r\n");
                                // MessageBox returns 1 for the first button, which is the Yes text
                                // here. Any other answer leaves bTemp false, and the order form
                                // does not open.
                                bTemp = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1;
                            }
                            if (bTemp)
                            {
                                callaza_i_htParamsForFDLICPX["ClientName"] = CALLAZA_p_Items["CALLAZA_EICON"].CALLAZA_p_ValueConverted;
                                callaza_i_htParamsForFDLICPX["PartnerN"] = CALLAZA_p_Items["CALLAZA_EPARN"].CALLAZA_p_ValueConverted;
                                callaza_i_htParamsForFDLICPX["SenderN"] = CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_ValueConverted;
                                callaza_i_htParamsForFDLICPX["SenderE"] = CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted;
                                callaza_i_htParamsForFDLICPX["SenderT"] = CALLAZA_p_Items["CALLAZA_ETELO"].CALLAZA_p_ValueConverted;
                                // Besides building the list of segment rows for the order form,
                                // this call also sets each entry's LIC value and the LicenciaG
                                // flag in this same table.
                                callaza_i_htParamsForFDLICPX["SGWORK"] = CALLAZA_m_GetSegmentsInfo();

                                // The order form is created with this form as its parent, so it
                                // can reach the parameter table and the public setters.
                                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDLICPX", this, true);
                            }
                        }
                        else
                        {
                            // Only labels of empty fields are collected. For example, an empty
                            // client name and an empty e-mail paint CALLAZA_LICON and
                            // CALLAZA_LEMO, and the other labels keep their color.
                            callaza_i_alHighLight.Clear();

                            if (CALLAZA_p_Items["CALLAZA_EICON"].CALLAZA_p_ValueConverted == "")
                                callaza_i_alHighLight.Add("CALLAZA_LICON");
                            if (CALLAZA_p_Items["CALLAZA_EPARN"].CALLAZA_p_ValueConverted == "")
                                callaza_i_alHighLight.Add("CALLAZA_LPARN");
                            if (CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_ValueConverted == "")
                                callaza_i_alHighLight.Add("CALLAZA_LODO");
                            if (CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted == "")
                                callaza_i_alHighLight.Add("CALLAZA_LEMO");
                            if (CALLAZA_p_Items["CALLAZA_ETELO"].CALLAZA_p_ValueConverted == "")
                                callaza_i_alHighLight.Add("CALLAZA_LTELO");

                            CALLAZA_m_HighlightItems(ref callaza_i_alHighLight, "error");

                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
                        }
                        break;

                    case "CALLAZA_HYES":
                        // The request button stays disabled until this checkbox is ticked, unless
                        // load already enabled it because no order template exists.
                        callaza_i_bAccept = (bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HYES");
                        CALLAZA_p_Items["CALLAZA_BDFLR"].CALLAZA_p_SboItem.Enabled = callaza_i_bAccept;
                        break;

                    case "CALLAZA_BDFLR":
                        // The password is captured here, before the thread starts. Edits made to
                        // the field after the press are not used by that send.
                        callaza_i_sPassword = CALLAZA_p_Items["CALLAZA_ESMPA"].CALLAZA_p_ValueConverted;

                        // Red labels from an earlier failed check are reset before a new attempt.
                        // The thread repaints any fields that are still missing.
                        CALLAZA_m_HighlightItems(ref callaza_i_alHighLight, "normal");

                        // Returns as soon as the thread starts. The press handler and its base
                        // call finish while the folder choice and the send continue on that
                        // thread.
                        CALLAZA_m_SetFolder();
                        break;
                }
            }
            catch
            { }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Set first so that the out parameter is assigned on every path, including when an
            // exception is swallowed below.
            BubbleEvent = true;
            try
            {
                // While the request thread runs, the close is refused. The values below are still
                // saved, so a refused close also saves the current input.
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
                // A Tab key is sent to the application before the item values below are read.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SendKeys("{TAB}");

                // Saving the entered values into the first work entry with FDLICX = true makes the
                // next CALLAZA_m_LoadForm restore them instead of filling the defaults again.
                callaza_i_htWork0["FDLICX"] = true;
                callaza_i_htWork0["CALLAZA_EPARN"] = CALLAZA_p_Items["CALLAZA_EPARN"].CALLAZA_p_ValueConverted;
                callaza_i_htWork0["CALLAZA_ETELF"] = CALLAZA_p_Items["CALLAZA_ETELF"].CALLAZA_p_ValueConverted;
                callaza_i_htWork0["CALLAZA_EODO"] = CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_ValueConverted;
                callaza_i_htWork0["CALLAZA_ETELO"] = CALLAZA_p_Items["CALLAZA_ETELO"].CALLAZA_p_ValueConverted;
                callaza_i_htWork0["CALLAZA_EEMO"] = CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted;
                callaza_i_htWork0["CALLAZA_EEMP"] = CALLAZA_p_Items["CALLAZA_EEMP"].CALLAZA_p_ValueConverted;
                callaza_i_htWork0["CALLAZA_HSMYN"] = CALLAZA_p_Items["CALLAZA_HSMYN"].CALLAZA_p_ValueConverted;
                callaza_i_htWork0["CALLAZA_ESMHO"] = CALLAZA_p_Items["CALLAZA_ESMHO"].CALLAZA_p_ValueConverted;
                // An empty port is saved as "25", so a restored form never shows an empty port
                // field.
                if (CALLAZA_p_Items["CALLAZA_ESMPO"].CALLAZA_p_ValueConverted == "")
                    callaza_i_htWork0["CALLAZA_ESMPO"] = "25";
                else
                    callaza_i_htWork0["CALLAZA_ESMPO"] = CALLAZA_p_Items["CALLAZA_ESMPO"].CALLAZA_p_ValueConverted;
                callaza_i_htWork0["CALLAZA_HSMSS"] = CALLAZA_p_Items["CALLAZA_HSMSS"].CALLAZA_p_ValueConverted;
                callaza_i_htWork0["CALLAZA_HSMDC"] = CALLAZA_p_Items["CALLAZA_HSMDC"].CALLAZA_p_ValueConverted;
                callaza_i_htWork0["CALLAZA_ESMUS"] = CALLAZA_p_Items["CALLAZA_ESMUS"].CALLAZA_p_ValueConverted;
                callaza_i_htWork0["CALLAZA_ESMPA"] = CALLAZA_p_Items["CALLAZA_ESMPA"].CALLAZA_p_ValueConverted;
                callaza_i_htWork0["CALLAZA_ESMDO"] = CALLAZA_p_Items["CALLAZA_ESMDO"].CALLAZA_p_ValueConverted;
                callaza_i_htWork0["CALLAZA_EOD"] = CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted;

                // The password is kept under a key without the CALLAZA_ prefix. The restore loop
                // in CALLAZA_m_LoadForm therefore skips it, and it is only copied back into
                // callaza_i_sPassword, not into the item.
                callaza_i_htWork0["ESMPA"] = callaza_i_sPassword;
            }
            catch
            { }
            // Only an allowed close reaches the base handler. A refused close keeps BubbleEvent
            // false and the form stays open.
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        //********************************************************************
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icon flags are turned off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The ArrayList is the parent's own object, so LIC values and saved field values
                // written through its entries stay visible through the parent's table.
                callaza_i_alWork = (ArrayList)callaza_i_clsFDLICX.CALLAZA_p_ParamsForFDLICRX["WORK"];

                // Rebuilt on each load with default values. File is filled by CALLAZA_m_EnableOBJ
                // further down, so this must come before that call, or the path would be lost.
                callaza_i_htParamsForFDLICPX = new Hashtable();
                callaza_i_htParamsForFDLICPX.Add("File", "");
                callaza_i_htParamsForFDLICPX.Add("ClientName", "");
                callaza_i_htParamsForFDLICPX.Add("PartnerN", "");
                callaza_i_htParamsForFDLICPX.Add("SenderN", "");
                callaza_i_htParamsForFDLICPX.Add("SenderE", "");
                callaza_i_htParamsForFDLICPX.Add("SenderT", "");
                callaza_i_htParamsForFDLICPX.Add("SGWORK", "");
                callaza_i_htParamsForFDLICPX.Add("LicenciaG", false);
                callaza_i_htParamsForFDLICPX.Add("ModulsG", false);

                callaza_i_htParamsForFDLICMX = new Hashtable();
                // SGWORK stays null until a segment button press stores the chosen entry.
                callaza_i_htParamsForFDLICMX.Add("SGWORK", null);


                string sTemp = "";

                // The add-on's name and version are shown on the form. The name also starts the
                // request file name.
                CALLAZA_p_Items["CALLAZA_EAD"].CALLAZA_p_ValueConverted = CALLAZA_p_AddOn.CALLAZA_p_AddOnName;
                CALLAZA_p_Items["CALLAZA_EVAD"].CALLAZA_p_ValueConverted = CALLAZA_p_AddOn.CALLAZA_p_AddOnVersion;

                string sIndex = "";
                // Item UIDs are built from each entry's INDEX. For example, INDEX 3 fills
                // CALLAZA_ES3N, CALLAZA_ES3L1 and CALLAZA_ES3L2, and enables CALLAZA_BS3M. An
                // INDEX with no matching item throws.
                foreach (Hashtable htTemp in callaza_i_alWork)
                {
                    sIndex = htTemp["INDEX"].ToString();
                    CALLAZA_p_Items["CALLAZA_ES" + sIndex + "N"].CALLAZA_p_ValueConverted = htTemp["ANAM"].ToString();
                    CALLAZA_p_Items["CALLAZA_ES" + sIndex + "L1"].CALLAZA_p_ValueConverted = htTemp["DATE1"].ToString();
                    CALLAZA_p_Items["CALLAZA_ES" + sIndex + "L2"].CALLAZA_p_ValueConverted = htTemp["DATE2"].ToString();
                    // Only entries that passed their test have their module button set. Buttons of
                    // other entries keep their designed state, and their name and date fields are
                    // filled all the same.
                    if ((bool)htTemp["TESTOK"])
                    {
                        callaza_i_clsSegment = (CALLAZA.Base.AddOn.CALLAZA_AddOn)htTemp["CLASS"];
                        // A segment button is enabled only when that segment's add-on has at least
                        // one module. For example, a count of 0 leaves CALLAZA_BS<INDEX>M
                        // disabled.
                        CALLAZA_p_Items["CALLAZA_BS" + sIndex + "M"].CALLAZA_p_SboItem.Enabled = (callaza_i_clsSegment.CALLAZA_p_Moduls.Count > 0);
                    }
                }

                // The printing header is preferred for the client name. The company name is used
                // only when the header is empty.
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref sTemp);
                if (sTemp == "")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("CompanyName", ref sTemp);
                }

                // The ID shown here is later put into the file name and the ClientID element.
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_ValueConverted = CALLAZA_p_AddOn.CALLAZA_p_CompanyICO;
                CALLAZA_p_Items["CALLAZA_EICON"].CALLAZA_p_ValueConverted = sTemp;

                // The list must have at least one entry. Otherwise indexing throws, and the catch
                // below rethrows the exception to the load event.
                callaza_i_htWork0 = (Hashtable)callaza_i_alWork[0];
                // On a return visit, every saved key starting with CALLAZA_ is written back to the
                // item with that UID. Each saved key must therefore be a UID on this form.
                if ((bool)callaza_i_htWork0["FDLICX"])
                {
                    foreach (DictionaryEntry deTemp in callaza_i_htWork0)
                    {
                        if (deTemp.Key.ToString().StartsWith("CALLAZA_"))
                        {
                            CALLAZA_p_Items[deTemp.Key.ToString()].CALLAZA_p_ValueConverted = deTemp.Value.ToString();
                        }
                    }
                    // The ESMPA key always exists when FDLICX is true, because the close handler
                    // writes both in the same step.
                    callaza_i_sPassword = callaza_i_htWork0["ESMPA"].ToString();
                }
                else
                {
                    // First-visit path. CALLAZA_m_GetSboLicence is called on the first entry's
                    // CLASS object before the defaults are filled.
                    callaza_i_clsSegment = (CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_i_htWork0["CLASS"];
                    callaza_i_clsSegment.CALLAZA_m_GetSboLicence(false, true);

                    // Every key the code below reads is preset to an empty string. A key the
                    // lookup leaves unset then gives "" from ToString and does not throw.
                    Hashtable htTempInfo = new Hashtable();
                    htTempInfo.Add("FIRSTNAME", "");
                    htTempInfo.Add("LASTNAME", "");
                    htTempInfo.Add("OFFICETEL", "");
                    htTempInfo.Add("MOBILE", "");
                    htTempInfo.Add("EMAIL", "");
                    CALLAZA_p_Bussiness.CALLAZA_m_GetEmployeeInfo(CALLAZA_p_SboCompany.UserSignature, ref htTempInfo);
                    // Employee data is used for name, phone and e-mail only when a last name was
                    // found. Otherwise each field goes straight to its fallback.
                    bool bLastNameExist = htTempInfo["LASTNAME"].ToString() != "";

                    // The user-contact table is the fallback for phone and e-mail. Its
                    // MobilePhoneNumber and eMail keys must be present, or ToString below throws.
                    Hashtable htTemp = CALLAZA_p_Bussiness.CALLAZA_m_GetUserContact(CALLAZA_p_SboCompany.UserSignature);

                    sTemp = "";
                    // For example, first name A and last name B give "A B", a blank first name
                    // gives just "B", and with no last name the user name lookup below fills the
                    // field.
                    if (bLastNameExist)
                    {
                        if (htTempInfo["FIRSTNAME"].ToString().Trim() == "")
                        {
                            sTemp = htTempInfo["LASTNAME"].ToString().Trim();
                        }
                        else
                        {
                            sTemp = htTempInfo["FIRSTNAME"].ToString().Trim() + " " + htTempInfo["LASTNAME"].ToString().Trim();
                        }
                    }
                    if (sTemp == "")
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_GetUserName(CALLAZA_p_SboCompany.UserSignature, ref sTemp);
                    }
                    CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_ValueConverted = sTemp;

                    sTemp = "";
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PhoneNumber1", ref sTemp);
                    CALLAZA_p_Items["CALLAZA_ETELF"].CALLAZA_p_ValueConverted = sTemp;

                    sTemp = "";
                    // The phone is the employee's office number, then the employee's mobile, then
                    // the user contact's mobile, in that order of preference.
                    if (bLastNameExist)
                    {
                        if (htTempInfo["OFFICETEL"].ToString() != "")
                        {
                            sTemp = htTempInfo["OFFICETEL"].ToString();
                        }
                        else
                        {
                            sTemp = htTempInfo["MOBILE"].ToString();
                        }
                    }
                    if (sTemp == "")
                    {
                        sTemp = htTemp["MobilePhoneNumber"].ToString();
                    }
                    CALLAZA_p_Items["CALLAZA_ETELO"].CALLAZA_p_ValueConverted = sTemp;

                    sTemp = "";
                    // The employee e-mail is used first, and the user contact's e-mail only when
                    // it is empty.
                    if (bLastNameExist)
                    {
                        sTemp = htTempInfo["EMAIL"].ToString();
                    }
                    if (sTemp == "")
                    {
                        sTemp = htTemp["eMail"].ToString();
                    }
                    CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted = sTemp;
                    
                    // The recipient e-mail for the request comes from the U_CALLAZA_SUPE setting.
                    CALLAZA_p_Items["CALLAZA_EEMP"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaMain("U_CALLAZA_SUPE");

                    // On a first visit the state of the mail checkbox as read from the form
                    // decides which mail items start enabled.
                    if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HSMYN"))
                    {
                        CALLAZA_p_Items["CALLAZA_ESMHO"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_ESMPO"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_HSMSS"].CALLAZA_p_SboItem.Enabled = true;
                        // First-visit defaults: port "25" and SSL unticked. The credentials
                        // checkbox is also unticked just before it is read on the next line.
                        CALLAZA_p_Items["CALLAZA_ESMPO"].CALLAZA_p_ValueConverted = "25";
                        CALLAZA_p_Items["CALLAZA_HSMSS"].CALLAZA_p_SboCheckBox.Checked = false;
                        CALLAZA_p_Items["CALLAZA_HSMDC"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_HSMDC"].CALLAZA_p_SboCheckBox.Checked = false;
                        if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HSMDC"))
                        {
                            CALLAZA_p_Items["CALLAZA_ESMUS"].CALLAZA_p_SboItem.Enabled = true;
                            CALLAZA_p_Items["CALLAZA_ESMPA"].CALLAZA_p_SboItem.Enabled = true;
                            CALLAZA_p_Items["CALLAZA_ESMDO"].CALLAZA_p_SboItem.Enabled = true;
                        }
                        else
                        {
                            CALLAZA_p_Items["CALLAZA_ESMUS"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_ESMPA"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_ESMDO"].CALLAZA_p_SboItem.Enabled = false;
                        }
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_ESMHO"].CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items["CALLAZA_ESMPO"].CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items["CALLAZA_HSMSS"].CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items["CALLAZA_HSMDC"].CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items["CALLAZA_ESMUS"].CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items["CALLAZA_ESMPA"].CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items["CALLAZA_ESMDO"].CALLAZA_p_SboItem.Enabled = false;
                        CALLAZA_p_Items["CALLAZA_HSMDC"].CALLAZA_p_SboCheckBox.Checked = false;
                    }
                    // The output folder starts empty on a first visit, so the first request press
                    // opens the folder dialog.
                    CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted = "";
                }

                // Any language other than CZ, including an empty value, selects the SK files. The
                // replacement runs once per load on the instance's file name fields.
                if (CALLAZA_p_AddOn.CALLAZA_p_MessagesLng == "CZ")
                {
                    callaza_i_sFileOBJ = callaza_i_sFileOBJ.Replace("%par%", "CZ");
                    callaza_i_sFileLP = callaza_i_sFileLP.Replace("%par%", "CZ");
                }
                else
                {
                    callaza_i_sFileOBJ = callaza_i_sFileOBJ.Replace("%par%", "SK");
                    callaza_i_sFileLP = callaza_i_sFileLP.Replace("%par%", "SK");
                }
                // Runs after the language replacement, so the existence check uses the final file
                // name.
                CALLAZA_p_Items["CALLAZA_BLP"].CALLAZA_p_SboItem.Enabled = CALLAZA_m_EnableLP();

                // Besides returning whether the order template exists, this call stores its full
                // path in the File parameter of the order form's table.
                CALLAZA_p_Items["CALLAZA_BOBJ"].CALLAZA_p_SboItem.Enabled = CALLAZA_m_EnableOBJ();

                // With an order template present, the request button starts disabled and waits for
                // the CALLAZA_HYES checkbox. Without one it is enabled at once.
                CALLAZA_p_Items["CALLAZA_BDFLR"].CALLAZA_p_SboItem.Enabled = !CALLAZA_p_Items["CALLAZA_BOBJ"].CALLAZA_p_SboItem.Enabled;

                // The first value of query 1 becomes the StartDate element of every request file
                // written from this form.
                callaza_i_sStartDate = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectParamA);

            }
            catch (Exception exc)
            {
                // The exception is passed on to the load event handler, which does not catch it.
                throw exc;
            }
        }

        /// <summary>
        /// Runs on the background thread started by the request button. Checks are nested: required
        /// fields first, then host when mail is on, then user and password when credentials are
        /// ticked, then module confirmation. The first failing check paints its labels and shows
        /// its own message.
        /// </summary>
        private void CALLAZA_m_SendLicenceRequest(Form callaza_a_sParentForm)
        {
            try
            {
                // Starts true, so a check that does not apply, such as the host check with mail
                // off, lets the next step run.
                bool bTemp = true;
                // Six fields are required here: partner, company phone, sender name, sender
                // e-mail, sender phone and recipient e-mail.
                if (CALLAZA_p_Items["CALLAZA_EPARN"].CALLAZA_p_ValueConverted != "" && CALLAZA_p_Items["CALLAZA_ETELF"].CALLAZA_p_ValueConverted != "" &&
                    CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_ValueConverted != "" && CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted != "" &&
                    CALLAZA_p_Items["CALLAZA_ETELO"].CALLAZA_p_ValueConverted != "" && CALLAZA_p_Items["CALLAZA_EEMP"].CALLAZA_p_ValueConverted != "")
                {
                    bool bHSMYN = (bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HSMYN");
                    if (bHSMYN)
                    {
                        bTemp = CALLAZA_p_Items["CALLAZA_ESMHO"].CALLAZA_p_ValueConverted != "";
                    }
                    if (bTemp)
                    {
                        // The credentials checkbox is read even when mail sending is off. If it is
                        // ticked, user and password are still required before the file is written.
                        bool bHSMDC = (bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HSMDC");
                        if (bHSMDC)
                        {
                            // Uses the password copy taken when the button was pressed, not the
                            // current field value.
                            bTemp = CALLAZA_p_Items["CALLAZA_ESMUS"].CALLAZA_p_ValueConverted != "" && callaza_i_sPassword != "";
                        }
                        if (bTemp)
                        {
                            string sTemp = (string)CALLAZA_m_ModulCount("REQ");
                            if (sTemp != "")
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SendLicenceRequest_09");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", sTemp + "\r\n");
                                // Only a Yes answer, which returns 1, lets the file be written. No
                                // ends the method without writing or closing.
                                bTemp = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1;
                            }
                            if (bTemp)
                            {
                                // The folder already ends with a backslash, because the thread
                                // appends one before calling this method.
                                string callaza_l_sPath = CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted;
                                // For example, add-on name X and client ID 123 give the file name
                                // X_123.dflr.
                                string callaza_l_sFile = CALLAZA_p_AddOn.CALLAZA_p_AddOnName + "_" + CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_ValueConverted + ".dflr";

                                if (CALLAZA_m_CreateLR_File(callaza_l_sPath, callaza_l_sFile, CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_ValueConverted))
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SendLicenceRequest_03");
                                    // The full path of the written file is shown before any mail
                                    // attempt.
                                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + callaza_l_sPath + callaza_l_sFile, 1);
                                    if (bHSMYN)
                                    {
                                        //CO POSLAT V MAILE
                                        string callaza_l_sMailSubject = "SAP-" + CALLAZA_p_AddOn.CALLAZA_p_AddOnOwner + "_Licence Request: " + CALLAZA_p_AddOn.CALLAZA_p_AddOnName;
                                        // The body is the text set through CALLAZA_p_TextOBJ, so
                                        // it is empty unless something set it before the send.
                                        string callaza_l_sMailBody = callaza_i_sTextOBJ;

                                        CALLAZA_EmailViaSMTP callaza_l_clsEmail = new CALLAZA_EmailViaSMTP();
                                        callaza_l_clsEmail.CALLAZA_p_From = CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted;
                                        callaza_l_clsEmail.CALLAZA_p_To = CALLAZA_p_Items["CALLAZA_EEMP"].CALLAZA_p_ValueConverted;
                                        callaza_l_clsEmail.CALLAZA_p_Subject = callaza_l_sMailSubject;
                                        callaza_l_clsEmail.CALLAZA_p_Body = callaza_l_sMailBody;
                                        // The file just written is attached by its full path.
                                        callaza_l_clsEmail.CALLAZA_p_AttachmentFile = callaza_l_sPath + callaza_l_sFile;

                                        callaza_l_clsEmail.CALLAZA_p_Host = CALLAZA_p_Items["CALLAZA_ESMHO"].CALLAZA_p_ValueConverted;
                                        callaza_l_clsEmail.CALLAZA_p_Port = CALLAZA_m_ParseInt(CALLAZA_p_Items["CALLAZA_ESMPO"].CALLAZA_p_ValueConverted);
                                        callaza_l_clsEmail.CALLAZA_p_EnableSsl = (bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_HSMSS");
                                        // Default credentials are used only when the credentials
                                        // checkbox is unticked. Otherwise user, the captured
                                        // password and domain are passed.
                                        callaza_l_clsEmail.CALLAZA_p_UseDefaultCredentials = !bHSMDC;
                                        if (bHSMDC)
                                        {
                                            callaza_l_clsEmail.CALLAZA_p_User = CALLAZA_p_Items["CALLAZA_ESMUS"].CALLAZA_p_ValueConverted;
                                            callaza_l_clsEmail.CALLAZA_p_Password = callaza_i_sPassword;
                                            callaza_l_clsEmail.CALLAZA_p_Domain = CALLAZA_p_Items["CALLAZA_ESMDO"].CALLAZA_p_ValueConverted;
                                        }

                                        // The out message is empty on success. Any other text is
                                        // treated as a failure and shown as it is.
                                        callaza_l_clsEmail.CALLAZA_m_SendEmail(out callaza_i_sErrMsg);
                                        if (callaza_i_sErrMsg == "")
                                        {
                                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SendLicenceRequest_04");
                                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + CALLAZA_p_Items["CALLAZA_EEMP"].CALLAZA_p_ValueConverted, 1);
                                        }
                                        else
                                        {
                                            // On failure, the error text is shown first, then
                                            // message 06 together with the recipient address.
                                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);

                                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SendLicenceRequest_06");
                                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + CALLAZA_p_Items["CALLAZA_EEMP"].CALLAZA_p_ValueConverted, 1);
                                        }
                                    }
                                    else
                                    {
                                        // With mail off, the same message 06 and recipient address
                                        // are shown as after a failed send.
                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SendLicenceRequest_06");
                                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + CALLAZA_p_Items["CALLAZA_EEMP"].CALLAZA_p_ValueConverted, 1);
                                    }
                                    // The form closes only after the file is written. If writing
                                    // fails, the form stays open so the user can retry. The thread's
                                    // work is done here, so its flag no longer refuses this close.
                                    callaza_i_bThread = false;
                                    // Closing runs the close handler, which saves the entered
                                    // values into the first work entry for the next load.
                                    CALLAZA_p_SboForm.Close();
                                }
                            }
                        }
                        else
                        {
                            // Only the missing credential parts are painted. For example, a filled
                            // user with an empty password paints CALLAZA_LSMPA alone.
                            callaza_i_alHighLight.Clear();
                            if (CALLAZA_p_Items["CALLAZA_ESMUS"].CALLAZA_p_ValueConverted == "")
                                callaza_i_alHighLight.Add("CALLAZA_LSMUS");
                            if (callaza_i_sPassword == "")
                                callaza_i_alHighLight.Add("CALLAZA_LSMPA");

                            CALLAZA_m_HighlightItems(ref callaza_i_alHighLight, "error");

                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SendLicenceRequest_08");
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
                        }
                    }
                    else
                    {
                        // Reached only when mail is on and the host is empty. The host label is
                        // the only one painted.
                        callaza_i_alHighLight.Clear();
                        callaza_i_alHighLight.Add("CALLAZA_LSMHO");
                        CALLAZA_m_HighlightItems(ref callaza_i_alHighLight, "error");

                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SendLicenceRequest_07");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
                    }
                }
                else
                {
                    // Each empty required field paints its own label. For example, an empty
                    // company phone and an empty recipient paint CALLAZA_LTELF and CALLAZA_LEMP.
                    callaza_i_alHighLight.Clear();
                    if (CALLAZA_p_Items["CALLAZA_EPARN"].CALLAZA_p_ValueConverted == "")
                        callaza_i_alHighLight.Add("CALLAZA_LPARN");
                    if (CALLAZA_p_Items["CALLAZA_ETELF"].CALLAZA_p_ValueConverted == "")
                        callaza_i_alHighLight.Add("CALLAZA_LTELF");
                    if (CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_ValueConverted == "")
                        callaza_i_alHighLight.Add("CALLAZA_LODO");
                    if (CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted == "")
                        callaza_i_alHighLight.Add("CALLAZA_LEMO");
                    if (CALLAZA_p_Items["CALLAZA_ETELO"].CALLAZA_p_ValueConverted == "")
                        callaza_i_alHighLight.Add("CALLAZA_LTELO");
                    if (CALLAZA_p_Items["CALLAZA_EEMP"].CALLAZA_p_ValueConverted == "")
                        callaza_i_alHighLight.Add("CALLAZA_LEMP");

                    CALLAZA_m_HighlightItems(ref callaza_i_alHighLight, "error");

                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SendLicenceRequest_01");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1);
                }
            }
            catch (Exception exc)
            {
                // An exception from any step, including the mail class, is shown in a message box
                // and the form stays open.
                CALLAZA_p_SboApplication.MessageBox(exc.Message, 1);
            }
        }

        /// <summary>
        /// Builds a DataSet of header, segment, module and optional specific-info tables, then
        /// writes it as indented UTF-8 XML. It returns true only after the write completes. Any
        /// exception is shown and gives false.
        /// </summary>
        private bool CALLAZA_m_CreateLR_File(string callaza_a_sPath, string callaza_a_sFile, string callaza_a_sUserName)
        {
            bool bReturn = false;

            try
            {
                // The DataSet name becomes the root element of the written XML.
                DataSet dsWork = new DataSet("LicenceRequest");

                // Holds exactly one row, the request header. Every column is a string, so values
                // from other types are stored as text.
                DataTable dtRowL = new DataTable("row");
                dtRowL.Columns.Add("FileVersion", Type.GetType("System.String"));
                dtRowL.Columns.Add("File", Type.GetType("System.String"));
                dtRowL.Columns.Add("Date", Type.GetType("System.String"));
                dtRowL.Columns.Add("StartDate", Type.GetType("System.String"));
                dtRowL.Columns.Add("AddOnOwner", Type.GetType("System.String"));
                dtRowL.Columns.Add("AddOnName", Type.GetType("System.String"));
                dtRowL.Columns.Add("AddOnVersion", Type.GetType("System.String"));
                dtRowL.Columns.Add("CLC", Type.GetType("System.String"));
                dtRowL.Columns.Add("LngSpec", Type.GetType("System.String"));

                dtRowL.Columns.Add("ClientID", Type.GetType("System.String"));
                dtRowL.Columns.Add("ClientName", Type.GetType("System.String"));
                dtRowL.Columns.Add("ClientTel", Type.GetType("System.String"));
                dtRowL.Columns.Add("ClientAddress", Type.GetType("System.String"));

                dtRowL.Columns.Add("InstNr", Type.GetType("System.String"));
                dtRowL.Columns.Add("SystemNr", Type.GetType("System.String"));
                dtRowL.Columns.Add("HWKey", Type.GetType("System.String"));
                dtRowL.Columns.Add("DBVersion", Type.GetType("System.String"));
                dtRowL.Columns.Add("DBPlatform", Type.GetType("System.String"));
                dtRowL.Columns.Add("PartnerN", Type.GetType("System.String"));
                dtRowL.Columns.Add("SenderN", Type.GetType("System.String"));
                dtRowL.Columns.Add("SenderE", Type.GetType("System.String"));
                dtRowL.Columns.Add("SenderT", Type.GetType("System.String"));
                dtRowL.Columns.Add("TextOBJ", Type.GetType("System.String"));
                dsWork.Tables.Add(dtRowL);


                // One row is added for each work entry that passed its test.
                DataTable dtSegmtL = new DataTable("segment");
                dtSegmtL.Columns.Add("SegmentName", Type.GetType("System.String"));
                dtSegmtL.Columns.Add("SegmentVersion", Type.GetType("System.String"));
                dtSegmtL.Columns.Add("LStart", Type.GetType("System.String"));
                dtSegmtL.Columns.Add("LStop", Type.GetType("System.String"));
                dtSegmtL.Columns.Add("Lic", Type.GetType("System.String"));
                dsWork.Tables.Add(dtSegmtL);

                // One row is added for each requested module. sgcode carries the segment's ACOD,
                // so modules can be matched to their segment.
                DataTable dtModulL = new DataTable("modul");
                dtModulL.Columns.Add("sgcode", Type.GetType("System.String"));
                dtModulL.Columns.Add("code", Type.GetType("System.String"));
                dtModulL.Columns.Add("subcode", Type.GetType("System.String"));
                dtModulL.Columns.Add("free", Type.GetType("System.String"));
                dsWork.Tables.Add(dtModulL);


                DataRow drWork = dtRowL.NewRow();
                drWork["FileVersion"] = callaza_i_sDFLRVer;
                drWork["File"] = callaza_a_sFile;
                // The date comes from the business helper in the form it prepares for SQL.
                drWork["Date"] = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                drWork["StartDate"] = callaza_i_sStartDate;
                drWork["AddOnOwner"] = CALLAZA_p_AddOn.CALLAZA_p_AddOnOwner;
                drWork["AddOnName"] = CALLAZA_p_AddOn.CALLAZA_p_AddOnName;
                drWork["AddOnVersion"] = CALLAZA_p_AddOn.CALLAZA_p_AddOnVersion;
                drWork["CLC"] = CALLAZA_p_AddOn.CALLAZA_p_CLCReq;
                drWork["LngSpec"] = CALLAZA_p_AddOn.CALLAZA_p_MessagesLng;

                // Client ID, name and phone are taken from the form items as they are at write
                // time.
                drWork["ClientID"] = CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_ValueConverted;
                drWork["ClientName"] = CALLAZA_p_Items["CALLAZA_EICON"].CALLAZA_p_ValueConverted;
                drWork["ClientTel"] = CALLAZA_p_Items["CALLAZA_ETELF"].CALLAZA_p_ValueConverted;
                string sTemp = "";
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref sTemp);
                drWork["ClientAddress"] = sTemp;

                // The installation number, system number and hardware key are copied from the
                // add-on object.
                drWork["InstNr"] = CALLAZA_p_AddOn.CALLAZA_p_SBOInstallationNumber;
                drWork["SystemNr"] = CALLAZA_p_AddOn.CALLAZA_p_SBOSystemNumber;
                drWork["HWKey"] = CALLAZA_p_AddOn.CALLAZA_p_SBOHardwareKeyNumber;
                drWork["DBVersion"] = CALLAZA_p_AddOn.CALLAZA_p_SboCompany.Version.ToString();
                // This column always holds the same literal, whatever database the company runs
                // on.
                drWork["DBPlatform"] = "HANA";
                drWork["PartnerN"] = CALLAZA_p_Items["CALLAZA_EPARN"].CALLAZA_p_ValueConverted;
                // The sender name comes from the caller, which passes the sender name field.
                drWork["SenderN"] = callaza_a_sUserName;
                drWork["SenderE"] = CALLAZA_p_Items["CALLAZA_EEMO"].CALLAZA_p_ValueConverted;
                drWork["SenderT"] = CALLAZA_p_Items["CALLAZA_ETELO"].CALLAZA_p_ValueConverted;
                drWork["TextOBJ"] = callaza_i_sTextOBJ;

                // The header row is added before the segment loop. Entries that did not pass their
                // test leave no trace in the file.
                dtRowL.Rows.Add(drWork);
                foreach (Hashtable htTemp in callaza_i_alWork)
                {
                    if ((bool)htTemp["TESTOK"])
                    {
                        drWork = dtSegmtL.NewRow();
                        drWork["SegmentName"] = htTemp["ANAM"];
                        drWork["SegmentVersion"] = htTemp["AVER"];
                        drWork["LStart"] = htTemp["DATE1"];
                        drWork["LStop"] = htTemp["DATE2"];
                        // LIC is set by CALLAZA_m_GetSegmentsInfo. If that has not run in this
                        // session, this value is whatever the work entry already holds.
                        drWork["Lic"] = htTemp["LIC"];
                        dtSegmtL.Rows.Add(drWork);

                        // MODULS is expected to be a DataTable with CALLAZA_REQ, CALLAZA_CODE,
                        // CALLAZA_SCODE and CALLAZA_FREE columns. A null or empty table adds no
                        // module rows.
                        DataTable dtTemp = (DataTable)htTemp["MODULS"];
                        if (dtTemp != null && dtTemp.Rows.Count > 0)
                        {
                            // Only modules marked CALLAZA_REQ='Y' go into the file.
                            DataRow[] drDFXs = dtTemp.Select("CALLAZA_REQ='Y'");
                            if (drDFXs.Length != 0)
                            {
                                foreach (DataRow drCALLAZA in drDFXs)
                                {
                                    drWork = dtModulL.NewRow();
                                    drWork["sgcode"] = htTemp["ACOD"];
                                    drWork["code"] = drCALLAZA["CALLAZA_CODE"];
                                    drWork["subcode"] = drCALLAZA["CALLAZA_SCODE"];
                                    drWork["free"] = drCALLAZA["CALLAZA_FREE"];
                                    dtModulL.Rows.Add(drWork);
                                }
                            }
                        }
                        // The six specific-info queries are checked in turn. A query is used for a
                        // segment only if its text contains "callaza_parameter" plus that
                        // segment's ACOD, and that token is replaced by the ACOD. If several
                        // queries match, the last one wins.
                        DataTable dtTemp1 = null;
                        if (callaza_i_sSelectSpecificInfo1 != "" && callaza_i_sSelectSpecificInfo1.IndexOf("callaza_parameter" + htTemp["ACOD"].ToString()) > -1)
                            dtTemp1 = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSpecificInfo1.Replace("callaza_parameter" + htTemp["ACOD"].ToString(), htTemp["ACOD"].ToString()));
                        if (callaza_i_sSelectSpecificInfo2 != "" && callaza_i_sSelectSpecificInfo2.IndexOf("callaza_parameter" + htTemp["ACOD"].ToString()) > -1)
                            dtTemp1 = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSpecificInfo2.Replace("callaza_parameter" + htTemp["ACOD"].ToString(), htTemp["ACOD"].ToString()));
                        if (callaza_i_sSelectSpecificInfo3 != "" && callaza_i_sSelectSpecificInfo3.IndexOf("callaza_parameter" + htTemp["ACOD"].ToString()) > -1)
                            dtTemp1 = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSpecificInfo3.Replace("callaza_parameter" + htTemp["ACOD"].ToString(), htTemp["ACOD"].ToString()));
                        if (callaza_i_sSelectSpecificInfo4 != "" && callaza_i_sSelectSpecificInfo4.IndexOf("callaza_parameter" + htTemp["ACOD"].ToString()) > -1)
                            dtTemp1 = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSpecificInfo4.Replace("callaza_parameter" + htTemp["ACOD"].ToString(), htTemp["ACOD"].ToString()));
                        if (callaza_i_sSelectSpecificInfo5 != "" && callaza_i_sSelectSpecificInfo5.IndexOf("callaza_parameter" + htTemp["ACOD"].ToString()) > -1)
                            dtTemp1 = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSpecificInfo5.Replace("callaza_parameter" + htTemp["ACOD"].ToString(), htTemp["ACOD"].ToString()));
                        if (callaza_i_sSelectSpecificInfo6 != "" && callaza_i_sSelectSpecificInfo6.IndexOf("callaza_parameter" + htTemp["ACOD"].ToString()) > -1)
                            dtTemp1 = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSpecificInfo6.Replace("callaza_parameter" + htTemp["ACOD"].ToString(), htTemp["ACOD"].ToString()));
                        // A specific-info table is added only when its query returned rows. An
                        // empty result adds nothing for that segment.
                        if (dtTemp1 != null && dtTemp1.Rows.Count > 0)
                        {
                            // The SGCODE column is dropped before writing, because the segment
                            // code is already part of the table name.
                            if (dtTemp1.Columns.Contains("SGCODE"))
                                dtTemp1.Columns.Remove("SGCODE");
                            // The table is named after the segment's ACOD. Two entries with the
                            // same ACOD would add a second table of the same name, which DataSet
                            // rejects with an exception, so no file is written.
                            dtTemp1.TableName = "specificinfo" + htTemp["ACOD"].ToString();
                            dsWork.Tables.Add(dtTemp1);
                        }
                    }
                }

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.Encoding = Encoding.UTF8;

                // The path must end with a separator. CALLAZA_m_ThreadSetFolder ensures that by
                // appending a backslash.
                using (XmlWriter writer = XmlWriter.Create(callaza_a_sPath + callaza_a_sFile, settings))
                {
                    // WriteXml writes each table row as an element named after its table, under
                    // the LicenceRequest root. XmlWriter.Create replaces a file of the same name.
                    dsWork.WriteXml(writer);
                }

                // Set only after the writer is disposed, so any failure during writing leaves the
                // result false.
                bReturn = true;
            }
            catch (Exception exc)
            {
                CALLAZA_p_SboApplication.MessageBox(exc.Message, 1);
            }
            return bReturn;
        }

        /// <summary>
        /// Enables the licence-agreement button only when the language-specific PDF exists in the
        /// templates directory.
        /// </summary>
        private bool CALLAZA_m_EnableLP()
        {
            bool bReturn = false;

            string callaza_l_sFilepath = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath + callaza_i_sFileLP;

            if (File.Exists(callaza_l_sFilepath))
            {
                bReturn = true;
            }

            return bReturn;
        }

        /// <summary>
        /// Besides the existence check, this stores the template path in the order form's File
        /// parameter. The table must therefore already be rebuilt when this runs.
        /// </summary>
        private bool CALLAZA_m_EnableOBJ()
        {
            bool bReturn = false;

            string callaza_l_sFilepath = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath + callaza_i_sFileOBJ;

            if (File.Exists(callaza_l_sFilepath))
            {
                callaza_i_htParamsForFDLICPX["File"] = callaza_l_sFilepath;
                bReturn = true;
            }

            return bReturn;
        }

        private void CALLAZA_m_ShowPDF(string callaza_a_sFilePath)
        {
            // A missing file does nothing and shows no message.
            if (File.Exists(callaza_a_sFilePath))
            {
                try
                {
                    // The path is quoted so that spaces in it survive as a single argument. If
                    // this executable cannot be started, the second name is tried.
                    Process.Start("AcroRd32.exe", "\"" + callaza_a_sFilePath + "\"");
                }
                catch
                {
                    try
                    {
                        Process.Start("Acrobat.exe", "\"" + callaza_a_sFilePath + "\"");
                    }
                    catch (Exception exc)
                    {
                        // Only a failure of the second attempt is reported, with the exception's
                        // message.
                        CALLAZA_p_SboApplication.MessageBox(exc.Message, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the background color of each UID in the list. The list itself is not changed, so
        /// callers keep it to repaint the same labels later.
        /// </summary>
        private void CALLAZA_m_HighlightItems(ref ArrayList callaza_a_alItems, string callaza_a_sMode)
        {
            if (callaza_a_alItems.Count > 0)
            {
                // -9 marks an unknown mode. A mode other than "normal" or "error" changes no
                // colors.
                int iColor = -9;
                switch (callaza_a_sMode)
                {
                    case "normal":
                        // "normal" passes -1 as the color value.
                        iColor = -1;
                        break;

                    case "error":
                        // "error" uses this fixed color value for every listed item.
                        iColor = 8421631;
                        break;
                }
                if (iColor > -9)
                {
                    foreach (string callaza_l_sItemName in callaza_a_alItems)
                    {
                        // Each name must be a key of CALLAZA_p_Items, or the lookup fails.
                        CALLAZA_p_Items[callaza_l_sItemName].CALLAZA_p_SboItem.BackColor = iColor;
                    }
                }
            }
        }

        /// <summary>
        /// For each entry that passed its test, this builds a row with the segment name, stop date
        /// and licence flag. It also writes the entry's LIC as Y or N and sets LicenciaG when any
        /// segment is flagged.
        /// </summary>
        private ArrayList CALLAZA_m_GetSegmentsInfo()
        {
            ArrayList callaza_l_alReturn = new ArrayList();
            try
            {
                string callaza_l_sYear = "";
                string sSelect = "";
                bool callaza_l_bLic = false;
                bool callaza_l_bLicOne = false;
                string callaza_l_sRequiredValue;
                DataTable dtTable = null;

                foreach (Hashtable htTemp in callaza_i_alWork)
                {
                    if ((bool)htTemp["TESTOK"])
                    {
                        callaza_i_clsSegment = (CALLAZA.Base.AddOn.CALLAZA_AddOn)htTemp["CLASS"];

                        Hashtable htRow = new Hashtable();
                        htRow.Add("SegmentName", htTemp["ANAM"].ToString());
                        callaza_l_sYear = htTemp["DATE2"].ToString();
                        // DATE2 is reordered from characters 0–3, 4–5 and 6–7 into 6–7.4–5.0–3. A
                        // value shorter than eight characters throws.
                        htRow.Add("LStop", callaza_l_sYear.Substring(6, 2) + "." + callaza_l_sYear.Substring(4, 2) + "." + callaza_l_sYear.Substring(0, 4));

                        callaza_l_bLic = false;
                        // When the query returns no rows, the count stays "0", and the segment is
                        // flagged.
                        callaza_l_sRequiredValue = "0";
                        // Both parameter tokens in query 2 are replaced with the segment's add-on
                        // code and table name before it runs.
                        sSelect = callaza_i_sSelectParamS.Replace("callaza_parameter(SGCODE)", callaza_i_clsSegment.CALLAZA_p_AddOnCode);
                        sSelect = sSelect.Replace("callaza_parameter(NAS)", callaza_i_clsSegment.CALLAZA_p_TableNAS);
                        dtTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
                        if (dtTable.Rows.Count > 0)
                        {
                            // Only LicCnt of the first row is used. A value that is not an integer
                            // makes int.Parse throw, and the exception is passed to the caller.
                            callaza_l_sRequiredValue = dtTable.Rows[0]["LicCnt"].ToString();
                        }
                        // The flag is true only for a count of exactly zero. For example, counts 2
                        // and 0 for two segments give false and true.
                        callaza_l_bLic = int.Parse(callaza_l_sRequiredValue) == 0;
                        htRow.Add("Licencia", callaza_l_bLic);
                        // LIC is stored on the work entry itself. CALLAZA_m_CreateLR_File later
                        // copies it into the segment's Lic column.
                        htTemp["LIC"] = callaza_l_bLic ? "Y" : "N";

                        // LicenciaG is true when at least one segment has a zero count. In the
                        // example above it is true.
                        callaza_l_bLicOne = callaza_l_bLicOne || callaza_l_bLic;

                        callaza_l_alReturn.Add(htRow);
                    }
                }
                // The flag is written into the order form's table, next to the SGWORK list this
                // method returns.
                callaza_i_htParamsForFDLICPX["LicenciaG"] = callaza_l_bLicOne;

            }
            catch (Exception exc)
            {
                throw exc;
            }
            return callaza_l_alReturn;
        }
        private void CALLAZA_m_SetFolder()
        {
            try
            {
                Thread UIT = new Thread(new ThreadStart(CALLAZA_m_ThreadSetFolder));
                // Windows Forms dialogs such as the folder browser need a single-threaded
                // apartment, so the thread is set to STA before it starts.
                UIT.SetApartmentState(ApartmentState.STA);
                // The thread is not joined. The press handler returns, and the form stays
                // responsive while the thread runs.
                UIT.Start();
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        private void CALLAZA_m_ThreadSetFolder()
        {
            try
            {
                // The flag keeps the form from closing until the thread finishes or closes the
                // form itself. The finally block always clears it.
                callaza_i_bThread = true;
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadSetFolder_01");
                string sTemp = CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_ValueConverted;
                // The dialog opens only when no folder is set. A folder chosen once stays in
                // CALLAZA_EOD and is reused on later attempts.
                if (sTemp == "")
                {
                    // The dialog starts at the desktop, and the localized message fetched above is
                    // passed as its text.
                    sTemp = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder.Desktop, callaza_i_sErrMsg);
                }
                // An empty result stops the request here. No file is written, and only the finally
                // block runs.
                if (sTemp != "")
                {
                    // A folder text without a trailing backslash gets one, so that joining it with
                    // the file name gives a valid path.
                    if (!sTemp.EndsWith("\\")) sTemp = sTemp + "\\";
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOD", sTemp);
                    CALLAZA_m_ModeUpdate();
                    // The send runs on this same background thread, with the folder now stored in
                    // the form item.
                    CALLAZA_m_SendLicenceRequest(CALLAZA_p_SboForm);
                }
            }
            catch (Exception exc)
            {
                CALLAZA_p_SboApplication.MessageBox(exc.Message, 1);
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// In REQ mode this returns a string of segment names with a count of 0, each preceded by a
        /// line break. In REQ_NOT_FREE mode it returns an ArrayList of "name;count" strings
        /// followed by one bool that is true when any count is above 0.
        /// </summary>
        public object CALLAZA_m_ModulCount(string callaza_a_sMode)
        {
            object oReturn = null;
            try
            {
                string sTemp = "";
                ArrayList alTemp = new ArrayList();
                DataTable dtTemp = null;
                DataRow[] drTemps = null;

                // Each counted segment sets this value before it is used. Segments without modules
                // are set to -1.
                int itmpCount = 0;
                bool bOk = false;
                foreach (Hashtable htTemp in callaza_i_alWork)
                {
                    if ((bool)htTemp["TESTOK"])
                    {
                        callaza_i_clsSegment = (CALLAZA.Base.AddOn.CALLAZA_AddOn)htTemp["CLASS"];
                        if (callaza_i_clsSegment.CALLAZA_p_Moduls.Count > 0)
                        {
                            dtTemp = (DataTable)htTemp["MODULS"];
                            // A segment that has modules but no rows in its MODULS table gets a
                            // count of 0. In REQ mode it is therefore listed.
                            if (dtTemp != null && dtTemp.Rows.Count > 0)
                            {
                                switch (callaza_a_sMode)
                                {
                                    case "REQ":
                                        // In REQ mode, a segment whose modules all have
                                        // CALLAZA_REG other than 'N' gets -1. Segments without
                                        // modules also get -1, so they are never listed. Only a
                                        // count of exactly 0 is reported.
                                        drTemps = dtTemp.Select("CALLAZA_REG='N'");
                                        if (drTemps.Length > 0)
                                        {
                                            drTemps = dtTemp.Select("CALLAZA_REQ='Y'");
                                            itmpCount = drTemps.Length;
                                        }
                                        else
                                        {
                                            itmpCount = -1; //ak nie su ziadne v rozpracovanosti, nezobr. ani v zozname
                                        }
                                        break;

                                    case "REQ_NOT_FREE":
                                        // Counts requested modules that are not marked free. For
                                        // example, three rows with REQ='Y', one of them FREE='Y',
                                        // give 2.
                                        drTemps = dtTemp.Select("CALLAZA_REQ='Y' AND CALLAZA_FREE='N'");
                                        itmpCount = drTemps.Length;
                                        break;

                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                itmpCount = 0;
                            }
                        }
                        else
                        {
                            itmpCount = -1;
                        }
                        // Any segment with a count above 0 sets bOk. Only the REQ_NOT_FREE result
                        // carries it.
                        bOk = bOk || itmpCount > 0;
                        // Each segment is recorded as its add-on name and count joined by a
                        // semicolon, and split again below.
                        alTemp.Add(callaza_i_clsSegment.CALLAZA_p_AddOnName + ";" + itmpCount.ToString());
                    }
                }
                if (callaza_a_sMode == "REQ")
                {
                    foreach (string sItem in alTemp)
                    {
                        string[] sTemps = sItem.Split(new char[] { ';' });
                        if (sTemps[1] == "0")
                        {
                            // For example, counts "A;0", "B;2" and "C;-1" give a line break
                            // followed by "A", so only A is listed in the confirmation message.
                            sTemp = sTemp + "\r\n" + sTemps[0];
                        }
                    }
                    oReturn = sTemp;
                }
                else
                {
                    // The bool is appended after all the name strings, so a caller reads it from
                    // the last position of the list.
                    alTemp.Add(bOk);
                    oReturn = alTemp;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return oReturn;
        }
    }
}
