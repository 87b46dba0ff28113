using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CALLAZA.BANKA;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Формуляр ЗАПОЧЕТ.
    /// </summary>
    public partial class CALLAZA_FDZAP : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        private CALLAZA_SAPFORM callaza_i_clsSPAFORM;
        private SAPbouiCOM.ChooseFromList callaza_i_sboCFL_OCRD1, callaza_i_sboCFL_OCRD2, callaza_i_sboCFL_OPDT1, callaza_i_sboCFL_OPDT2;
        private DBDataSource callaza_i_sboDBDataSourceOITR, callaza_i_sboDBDataSourceZAP;
        private Hashtable callaza_i_htRptParams;
        private bool callaza_i_bDataAddStart, callaza_i_bDataAdded, callaza_i_bEndCFL, callaza_i_bFindActivated, callaza_i_bFindCanceled, callaza_i_bFindSelected,
           callaza_i_bPrintForm, callaza_i_bPrintPreview, callaza_i_bUpdated;
        private string callaza_i_sDocCancel, callaza_i_sDocNum, callaza_i_sDocOpen, callaza_i_sFormSAPUID, callaza_i_sNumOsdh, callaza_i_sRptLocation,
           callaza_i_sRptName, callaza_i_sSelectAddedDoc, callaza_i_sSelectExistBZAPOCTY, callaza_i_sSelectExistOCRD, callaza_i_sSelectExistOITR,
           callaza_i_sSelectFirstITR1_BP, callaza_i_sSelectLastDoc, callaza_i_sSelectSeries;
        private string callaza_i_sUDO = "WELRILIO_BZAPOCTY";
        private const string CRLF = "\r\n";

        #region Конструктор
        /// <summary>
        /// Конструктор класса формуляра ЗАПОЧЕТ.
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Ссылка на класс CALLAZA_AddOn.</param>
        /// <param name="callaza_a_sFormName">Имя формуляра.</param>
        /// <param name="callaza_a_ParentObject">Объект - вызыватель данного формуляра.</param>
        public CALLAZA_FDZAP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
        : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_sFormName = "CALLAZA_FDZAP";
            this.callaza_i_sErrMsg = string.Empty;
            this.callaza_i_htResize = new Hashtable();
            this.callaza_i_sFormSAPUID = "";
            this.callaza_i_sNumOsdh = "";
            this.callaza_i_sDocNum = "";
            this.callaza_i_sDocOpen = "";
            this.callaza_i_sDocCancel = "";
            this.callaza_i_sRptName = "";
            this.callaza_i_sRptLocation = "";
            this.callaza_i_htRptParams = new Hashtable();
            this.callaza_i_sSelectExistOCRD = "";
            this.callaza_i_sSelectExistOITR = "";
            this.callaza_i_sSelectExistBZAPOCTY = "";
            this.callaza_i_sSelectFirstITR1_BP = "";
            this.callaza_i_sSelectLastDoc = "";
            this.callaza_i_sSelectAddedDoc = "";
            this.callaza_i_sSelectSeries = "";
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Only a CALLAZA_SAPFORM caller supplies FormSAPUID and NumOsdh. That caller opens the
            // form in ADD mode, prefilled for that reconciliation. Any other caller leaves both
            // values empty.
            if (callaza_a_ParentObject != null && this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_SAPFORM")
            {
                this.callaza_i_clsSPAFORM = (CALLAZA_SAPFORM)this.CALLAZA_p_ParentObject;
                this.callaza_i_sFormSAPUID = this.callaza_i_clsSPAFORM.CALLAZA_p_FormParamsZAP["FormSAPUID"].ToString();
                this.callaza_i_sNumOsdh = this.callaza_i_clsSPAFORM.CALLAZA_p_FormParamsZAP["NumOsdh"].ToString();
            }
            // The SQL templates are read by index from the XML source and filled later by
            // replacing their placeholder.
            this.callaza_i_sSelectExistOCRD = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
            this.callaza_i_sSelectExistOITR = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            this.callaza_i_sSelectExistBZAPOCTY = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            this.callaza_i_sSelectFirstITR1_BP = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
            this.callaza_i_sSelectLastDoc = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
            this.callaza_i_sSelectAddedDoc = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 7);
            this.callaza_i_sSelectSeries = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 10);
        }
        #endregion

        #region Свойства класса CALLAZA_FDZAP
        /// <summary>
        /// Свойство объекта CALLAZA_AddOn.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return this.callaza_i_clsAddOn; } }
        /// <summary>
        /// Свойство объекта CALLAZA_Bussiness.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }
        /// <summary>
        /// Активация формуляра в режиме поиска.
        /// </summary>
        public bool CALLAZA_p_FindActivated { set { callaza_i_bFindActivated = value; } get { return callaza_i_bFindActivated; } }
        /// <summary>
        /// Подтверждение результата поиска.
        /// </summary>
        public bool CALLAZA_p_FindSelected { set { callaza_i_bFindSelected = value; } }
        /// <summary>
        /// Неподтверждение результата поиска.
        /// </summary>
        public bool CALLAZA_p_FindCanceled { set { callaza_i_bFindCanceled = value; } }
        /// <summary>
        /// Окончание работы CFL.
        /// </summary>
        public bool CALLAZA_p_EndCFL { set { callaza_i_bEndCFL = value; } }
        /// <summary>
        /// Печать формуляра.
        /// </summary>
        public bool CALLAZA_p_PrintForm { set { callaza_i_bPrintForm = value; } get { return callaza_i_bPrintForm; } }
        /// <summary>
        /// Печать в режиме предпросмотра.
        /// </summary>
        public bool CALLAZA_p_PrintPreview { get { return callaza_i_bPrintPreview; } }
        #endregion

        #region Переопределенные основные методы класса CALLAZA_FDZAP
        /// <summary>
        /// Это событие возникает при загрузке формы ЗАПОЧЕТ. В коде формы
        /// первоначальная установка значений необходимых параметров и СВОЙСТВ
        /// объектов управляющей платформы SAP Business One.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Это событие возникает перед изменением положения на экране формы ЗАПОЧЕТ.
        /// В коде определяется действие при изменении размера формы. Метод вызывается,
        /// если свойство pVal.Action_Success = 0.
        /// </summary>
        /// <param name="pVal">Событие события (объект).</param>
        /// <param name="BubbleEvent">Определяет, перейдет ли действие по умолчанию
        /// (выполнится действие программистом или по умолчанию). Если значение равно
        /// true, то действие по умолчанию будет выполнено.</param>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // On the first resize event, the original positions are recorded. The gap below
                // CALLAZA_TDSRC is stored as TDSRC_B. Later events lay the form out from these
                // values. The Hashtable keys are added only once, because callaza_i_bResize then
                // stays true. Adding them twice would throw, and the empty catch would swallow the
                // error.
                if (this.callaza_i_bResize)
                {
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ECN").Top = (int)this.callaza_i_htResize["CALLAZA_ECN_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ECN").Width = this.CALLAZA_p_SboForm.ClientWidth - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LCN").Width - 10;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TADR").Top = (int)this.callaza_i_htResize["CALLAZA_TADR_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TADR").Width = this.CALLAZA_p_SboForm.ClientWidth - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LADR").Width - 10;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LHRDT").Top = (int)this.callaza_i_htResize["CALLAZA_LHRDT_T"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LHRDT").Left = (int)this.callaza_i_htResize["CALLAZA_LHRDT_L"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LHRDT").Top + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LHRDT").Height + 1;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT").Height = (this.CALLAZA_p_SboForm.ClientHeight - (int)this.callaza_i_htResize["CALLAZA_TDSRC_B"] - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT").Top - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSRC").Height - 2) / 2;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT").Width = this.CALLAZA_p_SboForm.ClientWidth - 10;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EHRDT").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LHRDT").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EHRDT").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT").Width - 25;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSRC").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT").Top + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT").Height + 1;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSRC").Left = (int)this.callaza_i_htResize["CALLAZA_LHRDT_L"];
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSRC").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSRC").Top + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSRC").Height + 1;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSRC").Height = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_THRDT").Height;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSRC").Width = this.CALLAZA_p_SboForm.ClientWidth - 10;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EDSRC").Top = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSRC").Top;
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EDSRC").Left = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSRC").Left + this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSRC").Width - 25;
                }
                else
                {
                    // These values are read before any layout change, so they are the designed
                    // positions.
                    this.callaza_i_htResize.Add("CALLAZA_ECN_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_ECN").Top);
                    this.callaza_i_htResize.Add("CALLAZA_TADR_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TADR").Top);
                    this.callaza_i_htResize.Add("CALLAZA_LHRDT_T", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LHRDT").Top);
                    this.callaza_i_htResize.Add("CALLAZA_LHRDT_L", this.CALLAZA_p_SboForm.Items.Item("CALLAZA_LHRDT").Left);
                    // TDSRC_B is the bottom margin. For example, with a ClientHeight of 500, a Top
                    // of 300 and a Height of 150, it is 50.
                    this.callaza_i_htResize.Add("CALLAZA_TDSRC_B", this.CALLAZA_p_SboForm.ClientHeight - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSRC").Top - this.CALLAZA_p_SboForm.Items.Item("CALLAZA_TDSRC").Height);
                    this.callaza_i_bResize = true;
                }
            }
            catch
            {
            }
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Это событие возникает после загрузки данных из базы данных формуляра ЗАПОЧЕТ
        /// в форму или компонент формы. В коде выполняются действия. На форме отображается
        /// соответствующая информация. Метод вызывается, если свойство
        /// BusinessObjectInfo.ActionSuccess = false.
        /// </summary>
        /// <param name="BusinessObjectInfo">Объект, который наследуется от базового объекта
        /// EventArg, которое возвращается событию.</param>
        /// <param name="BubbleEvent">Определяет, перейдет ли действие по умолчанию
        /// (выполнится действие программистом или по умолчанию).</param>
        protected override void CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            try
            {
                // OITR is reloaded for the browsed record by its reconciliation number, and then
                // the form is marked as loaded with code 2. A record without U_NumOsdh gets only a
                // message, and the form stays frozen from the code 1 navigation reset.
                if (BusinessObjectInfo.ActionSuccess)
                {
                    string s0 = this.callaza_i_sboDBDataSourceZAP.GetValue("U_NumOsdh", 0);
                    if (s0.Length > 0)
                    {
                        var sboCond = new Conditions();
                        sboCond.Add();
                        Condition sboCondElement = sboCond.Item(0);
                        sboCondElement.Alias = "ReconNum";
                        sboCondElement.Operation = BoConditionOperation.co_EQUAL;
                        sboCondElement.CondVal = s0;
                        this.callaza_i_sboDBDataSourceOITR.Query(sboCond);
                        this.CALLAZA_m_FindReset(2);
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE_01");
                        this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "OK", "", "");
            }
            base.CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
        }

        /// <summary>
        /// Это событие возникает после добавления данных формуляра ЗАПОЧЕТ в формуляр
        /// или компонент формуляра. Также возникает, когда данные удаления от имени
        /// соответствующего формуляра. В коде производится заполнение данными объекта
        /// BusinessObjectInfo. Метод вызывается, если свойство
        /// BusinessObjectInfo.ActionSuccess = false.
        /// </summary>
        /// <param name="BusinessObjectInfo">Объект, который наследуется от базового объекта
        /// EventArg, которое возвращается событию.</param>
        /// <param name="BubbleEvent">Определяет, перейдет ли действие по умолчанию
        /// (выполнится действие программистом или по умолчанию).</param>
        protected override void CALLAZA_m_FORM_DATA_ADD_BeforeActionFALSE(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            try
            {
                if (BusinessObjectInfo.ActionSuccess)
                {
                    // The assigned DocNum is kept only on success. After a failed add it is
                    // cleared, so the item-pressed handler does not reload the record.
                    this.callaza_i_sDocNum = this.callaza_i_sboDBDataSourceZAP.GetValue("DocNum", 0);
                }
                else
                {
                    this.callaza_i_sDocNum = "";
                }
            }
            catch
            {
            }
            base.CALLAZA_m_FORM_DATA_ADD_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
        }

        /// <summary>
        /// Это событие возникает с нажатием в формуляре ЗАПОЧЕТ некоторых кнопок.
        /// В коде описывается действие при нажатии кнопки.
        /// </summary>
        /// <param name="pVal">Событие события (объект).</param>
        /// <param name="BubbleEvent">Определяет, перейдет ли действие по умолчанию
        /// (выполнится действие программистом или по умолчанию).</param>
        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            IChooseFromListEvent sboCFLEvent = (IChooseFromListEvent)pVal;
            string sUIDCFL = sboCFLEvent.ChooseFromListUID;
            this.CALLAZA_p_SboForm.ChooseFromLists.Item(sUIDCFL);
            SAPbouiCOM.DataTable sboDTResult = sboCFLEvent.SelectedObjects;
            try
            {
                string sOldValueName = "";
                string sOldValueCode = "";
                switch (sUIDCFL)
                {
                    //=== 1A - CFL_CALLAZA_CLF_OCRD1Zap ===
                    //=== 2A - CFL_CALLAZA_CLF_OCRD2Zap ===
                    case "CALLAZA_CLF_OCRD1Zap":
                    case "CALLAZA_CLF_OCRD2Zap":
                        if (sboDTResult != null)
                        {
                            try
                            {
                                // Only a real change of code or name counts. Re-picking the same
                                // partner neither marks the data as changed nor switches the form
                                // to UPDATE mode.
                                bool bChanged = false;
                                //=== Predchadzajuce hodnoty. ===
                                sOldValueName = this.callaza_i_sboDBDataSourceZAP.GetValue("U_CardName", 0).Trim();
                                sOldValueCode = this.callaza_i_sboDBDataSourceZAP.GetValue("U_CardCode", 0).Trim();

                                //========= Поле объекта BuDPartner (CardCode) =========
                                this.callaza_i_sboDBDataSourceZAP.SetValue("U_CardCode", 0, sboDTResult.GetValue("CardCode", 0).ToString().Trim());

                                //========= Поле объекта BuDPartner (CardName) =========
                                this.callaza_i_sboDBDataSourceZAP.SetValue("U_CardName", 0, sboDTResult.GetValue("CardName", 0).ToString().Trim());

                                //========= Поле объекта BuDPartner (Address) =========
                                this.callaza_i_sboDBDataSourceZAP.SetValue("U_Address", 0,
                                    sboDTResult.GetValue("Address", 0).ToString().Trim()
                                    + " " + sboDTResult.GetValue("Block", 0).ToString().Trim() + CRLF
                                    + sboDTResult.GetValue("ZipCode", 0).ToString().Trim()
                                    + " " + sboDTResult.GetValue("City", 0).ToString().Trim() );

                                //======Sprava o novych hodnotach======
                                bChanged =
                                    sOldValueName != this.callaza_i_sboDBDataSourceZAP.GetValue("U_CardName", 0).Trim()
                                    || sOldValueCode != this.callaza_i_sboDBDataSourceZAP.GetValue("U_CardCode", 0).Trim();
                                if (!this.callaza_i_bDataAdded)
                                {
                                    //===Данные частично были добавлены.===
                                    this.callaza_i_bDataAdded = this.callaza_i_bDataAddStart && bChanged;
                                }
                                //==Только если прежние\новые значения были разными.==
                                if (bChanged && pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
                                {
                                    //===Переключаем формуляр на режим UPDATE.===
                                    this.CALLAZA_m_ModeUpdate();
                                }
                            }
                            catch
                            {
                            }
                        }
                        break;
                    //=== 2A - CFL_CALLAZA_CLF_OPDT1 ===
                    //=== 3A - CFL_CALLAZA_CLF_OPDT2 ===
                    case "CALLAZA_CLF_OPDT1":
                    case "CALLAZA_CLF_OPDT2":
                        if (sboDTResult != null)
                        {
                            try
                            {
                                string sCALLAZA_ItemUID;
                                // OPDT1 fills the header text and OPDT2 fills the description. The
                                // chosen standard text is appended on a new line. It is skipped if
                                // it already appears anywhere in the field, so choosing the same
                                // text twice never duplicates it. Note that sOldValueName and
                                // sOldValueCode are reused here to hold the current text and the
                                // new text.
                                if (sUIDCFL == "CALLAZA_CLF_OPDT1") { sCALLAZA_ItemUID = "U_HrdTxt"; } else { sCALLAZA_ItemUID = "U_Dsrc"; }
                                bool bChanged = false;
                                //=== Predchadzajuce hodnoty. ===
                                string sPrevValue = this.callaza_i_sboDBDataSourceZAP.GetValue(sCALLAZA_ItemUID, 0).Trim();
                                sOldValueName = sPrevValue;
                                //========= Поле объекта OPDT (Text) =========
                                sOldValueCode = sboDTResult.GetValue("Text", 0).ToString().Trim();
                                //==Текст добавляется, только если его еще нет.==
                                if (sOldValueName.IndexOf(sOldValueCode) < 0)
                                {
                                    // Example: an empty field becomes CRLF followed by the text,
                                    // so the appended text always starts on a new line, even in an
                                    // empty field.
                                    sOldValueName = sOldValueName + CRLF + sOldValueCode;
                                }
                                this.callaza_i_sboDBDataSourceZAP.SetValue(sCALLAZA_ItemUID, 0, sOldValueName);
                                //======Sprava o novych hodnotach======
                                bChanged =
                                    (sPrevValue != this.callaza_i_sboDBDataSourceZAP.GetValue(sCALLAZA_ItemUID, 0).Trim());
                                if (!this.callaza_i_bDataAdded)
                                {
                                    //===Данные частично были добавлены.===
                                    this.callaza_i_bDataAdded = this.callaza_i_bDataAddStart && bChanged;
                                }
                                //==Только если прежние\новые значения были разными.==
                                if (bChanged && pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
                                {
                                    //===Переключаем формуляр на режим UPDATE.===
                                    this.CALLAZA_m_ModeUpdate();
                                }
                            }
                            catch
                            {
                            }
                        }
                        break;
                }
            }
            catch
            {
            }
            base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Это событие возникает перед нажатием иконки или пунктов меню в формуляре ЗАПОЧЕТ.
        /// В коде можно провести общие действия по очистке ресурсов после нажатия на иконку
        /// или соответствующий пункт меню. Метод вызывается при свойстве
        /// pVal.Action_Success = 1 или свойстве pVal.BeforeAction = 1.
        /// </summary>
        /// <param name="pVal">Событие события (объект).</param>
        /// <param name="BubbleEvent">Определяет, перейдет ли действие по умолчанию
        /// (выполнится действие программистом или по умолчанию). Если значение равно
        /// true, то действие по умолчанию будет выполнено.</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string sErrorMessage;
            BubbleEvent = true;
            // Item "1" is the standard Add/Update button. The checks run in a fixed order:
            // numbering series (ADD mode only), then mandatory items, then validation. Each step
            // runs only if the previous ones passed. Any failure sets BubbleEvent to false, which
            // cancels the save.
            if (pVal.ItemUID == "1")
            {
                //===Режим ADD или UPDATE.===
                if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE
                || pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                {
                    //===ADD===
                    sErrorMessage = "";
                    if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                    {
                        //===Нумератор внутренних номеров.===
                        BubbleEvent = this.CALLAZA_m_ManageSeries(true, out sErrorMessage);
                    }
                    //===Данные.===
                    //===Заполнение обязательных полей.===
                    if (BubbleEvent)
                    {
                        BubbleEvent = this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItemsU(out sErrorMessage);
                    }
                    //===Правильность введенных данных.===
                    if (BubbleEvent)
                    {
                        BubbleEvent = this.CALLAZA_m_ValidateItems();
                    }
                    // Only the series and mandatory-item steps return a message here.
                    // CALLAZA_m_ValidateItems shows its own messages, so its failure leaves
                    // sErrorMessage empty and nothing more is shown.
                    if (!BubbleEvent && sErrorMessage != "")
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrorMessage, 1, "", "", "");
                    }
                    // This flag is remembered for the after-action handler. By then the form is
                    // back in OK mode, so the flag is the only way that handler can tell an update
                    // from a plain OK.
                    this.callaza_i_bUpdated = pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE;
                }
            }
            // If validation failed, the base handler is skipped entirely.
            if (BubbleEvent)
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Это событие возникает после нажатия кнопки в формуляре ЗАПОЧЕТ.
        /// Метод вызывается при свойстве pVal.BeforeAction = 0.
        /// </summary>
        /// <param name="pVal">Событие события (объект).</param>
        /// <param name="BubbleEvent">Определяет, перейдет ли действие по умолчанию
        /// (выполнится действие программистом или по умолчанию). Если значение равно
        /// true, то действие по умолчанию будет выполнено.</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            Conditions sboConds;
            Condition sboCond;
            string sItemUID = pVal.ItemUID;
            switch (sItemUID)
            {
                //=== 1 - Кнопка присвоить/ок. ===
                case "1":
                    if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                    {
                        //=== Режим ADD. ===
                        if (pVal.ActionSuccess && this.callaza_i_sDocNum != "")
                        {
                            sboConds = new Conditions();
                            sboConds.Add();
                            sboCond = sboConds.Item(0);
                            sboCond.Alias = "DocNum";
                            sboCond.Operation = BoConditionOperation.co_EQUAL;
                            sboCond.CondVal = this.callaza_i_sDocNum;
                            // The newly added record is reloaded by DocNum, and then the matching
                            // reconciliation is loaded by the U_NumOsdh stored on that record. The
                            // order matters because the second query reads its value from the
                            // first.
                            callaza_i_sboDBDataSourceZAP.Query(sboConds);

                            //=== Работа с поиском по внутреннему номеру.===
                            sboConds = new Conditions();
                            sboConds.Add();
                            sboCond = sboConds.Item(0);
                            sboCond.Alias = "ReconNum";
                            sboCond.Operation = BoConditionOperation.co_EQUAL;
                            sboCond.CondVal = callaza_i_sboDBDataSourceZAP.GetValue("U_NumOsdh", 0);
                            this.callaza_i_sboDBDataSourceOITR.Query(sboConds);
                            // DocNum is cleared so that a later ADD cannot reload this record by
                            // mistake.
                            this.callaza_i_sDocNum = "";
                            this.CALLAZA_m_FindReset(2);
                        }
                    }
                    else if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
                    {
                        //=== Режим OK. ===
                        if (this.callaza_i_bUpdated)
                        {
                            //=== Документ был обновлен. ===
                            if (pVal.ActionSuccess)
                            {
                                // After a successful update, change tracking restarts from a clean
                                // state.
                                this.callaza_i_bDataAdded = false;
                                this.callaza_i_bDataAddStart = true;
                                this.CALLAZA_m_FindReset(2);
                            }
                        }
                        else
                        {
                            this.CALLAZA_m_FindReset(2);
                        }
                    }
                    break;
                //=== Кнопки печати. ===
                case "CALLAZA_BTNAV":
                case "CALLAZA_BTZAP":
                    try
                    {
                        string sNewLng;
                        sNewLng = this.CALLAZA_p_AddOn.CALLAZA_p_MessagesLng;

                        int iJazyk = 0;

                        // The language prompt appears only when the setting U_WELRILIO_JTZ is "Y".
                        // Otherwise the report uses the add-on's message language. The value
                        // passed as the MessageBox default button maps SK to 1, CZ to 2 and
                        // anything else to 3, so the current language is preselected.
                        if (this.CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_JTZ"].ToString() == "Y")
                        {
                            switch (this.CALLAZA_p_AddOn.CALLAZA_p_MessagesLng)
                            {
                                case "SK": iJazyk = 1; break;
                                case "CZ": iJazyk = 2; break;
                                default: iJazyk = 3; break;
                            }

                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm
                                (callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03");

                            
                            // Button numbers 1, 2 and 3 match the captions SK, CZ and EN in that
                            // order. Any other return value keeps the message language.
                            switch (this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, iJazyk, "SK", "CZ", "EN"))
                            {
                                case 1: sNewLng = "SK"; break;
                                case 2: sNewLng = "CZ"; break;
                                case 3: sNewLng = "EN"; break;
                            }
                        }                      

                        // CALLAZA_BTNAV prints the draft report and CALLAZA_BTZAP prints the final
                        // one. Each reads its own report-name setting. An empty setting falls back
                        // to "Zapocet88".
                        bool bDraft = pVal.ItemUID == "CALLAZA_BTNAV";
                        this.callaza_i_sRptName =
                            this.CALLAZA_p_Bussiness.p_Nastavenia[bDraft ? "U_WELRILIO_RPTZ1" : "U_WELRILIO_RPTZ2"].ToString();
                        this.callaza_i_sRptName =
                            this.callaza_i_sRptName == "" ? "Zapocet88" : this.callaza_i_sRptName;
                        this.callaza_i_sRptLocation = "";
                        // A new Hashtable is created for each print. The print thread reads these
                        // fields, so a new print call replaces the report name and parameters that
                        // the thread will read.
                        this.callaza_i_htRptParams = new Hashtable();
                        this.callaza_i_htRptParams.Add("Schema@", this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                        this.callaza_i_htRptParams.Add("DocKey@", this.callaza_i_sboDBDataSourceZAP.GetValue("U_NumOsdh", 0).Trim());
                        this.callaza_i_htRptParams.Add("Draft", bDraft);
                        this.callaza_i_htRptParams.Add("Lng", sNewLng);
                        System.Threading.Thread invokeThread =
                            new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_ThreadTlac));
                        // The report viewer runs on its own STA thread. An STA thread is needed
                        // because it hosts Windows Forms UI, and running it separately keeps the
                        // add-on's event handler from blocking while the report is open.
                        invokeThread.SetApartmentState(System.Threading.ApartmentState.STA);
                        invokeThread.Start();
                    }
                    catch (Exception ex)
                    {
                        this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac" + ": " + ex.Message, 1, "", "", "");
                    }
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Это событие возникает после обработки изменений в текстовом поле формуляра ЗАПОЧЕТ.
        /// В коде выполняется действия для вставки полей в форму. На форме отображается
        /// соответствующая информация. Метод вызывается, если свойство pVal.ItemChanged = true.
        /// </summary>
        /// <param name="pVal">Событие события (объект).</param>
        /// <param name="BubbleEvent">Определяет, перейдет ли действие по умолчанию
        /// (выполнится действие программистом или по умолчанию). Если значение равно
        /// true, то действие по умолчанию будет выполнено.</param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                // Items whose UID contains "CALLAZA_M" are skipped. The value-changed flag is set
                // only for items that CALLAZA_p_Items tracks.
                if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
                {
                    //===Флаг изменения.===
                    this.CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_ValueChanged = pVal.ItemChanged;
                }

                // Once the changed flag becomes true, it stays true until a reset. It is raised
                // only after callaza_i_bDataAddStart is set, so edits made while the form is being
                // filled do not count as user changes.
                if (!this.callaza_i_bDataAdded)
                {
                    //===Данные частично были добавлены.===
                    this.callaza_i_bDataAdded = this.callaza_i_bDataAddStart && pVal.ItemChanged;
                }

                if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE
                || pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                {
                    switch (pVal.ItemUID)
                    {
                        // Only the reconciliation number and the partner code are checked on
                        // leaving the field, and only in ADD or UPDATE mode. A valid new
                        // reconciliation number also fills the partner and address fields through
                        // CALLAZA_m_LoadDataToForm.
                        case "CALLAZA_ENUMO":
                        case "CALLAZA_ECC":
                            //Проверка введенного значения.
                            CALLAZA_m_ValidateItem(pVal.ItemUID);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch
            {
            }
            if (BubbleEvent)
            {
                base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Это событие возникает после закрытия формуляра ЗАПОЧЕТ. Метод вызывается, если
        /// свойство pVal.ItemUID всегда имеет значение от имени формуляра-владельца.
        /// </summary>
        /// <param name="pVal">Событие события (объект).</param>
        /// <param name="BubbleEvent">Определяет, перейдет ли действие по умолчанию
        /// (выполнится действие программистом или по умолчанию). Если значение равно
        /// true, то действие по умолчанию будет выполнено.</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The base close handler runs first. After it, the calling system form, which was
            // presumably hidden while this form was open, is shown again. The UID is then cleared
            // so the form is restored only once.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
            //============Обработка события.===========
            try
            {
                if (this.callaza_i_sFormSAPUID != "")
                {
                    SAPbouiCOM.Form sFormSAP = this.CALLAZA_p_SboApplication.Forms.Item(this.callaza_i_sFormSAPUID);
                    if (sFormSAP != null)
                    {
                        sFormSAP.Visible = true;
                        this.callaza_i_sFormSAPUID = "";
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Этот метод вызывается при нажатии кнопки "Добавить запись" перед встроенной
        /// обработкой в Business One. В коде производится вызов метода CALLAZA_m_ManageSeries.
        /// Метод вызывается, если свойство BubbleEvent = TRUE.
        /// </summary>
        /// <param name="pVal">Событие события (объект).</param>
        /// <param name="BubbleEvent">Определяет, перейдет ли действие по умолчанию
        /// (выполнится действие программистом или по умолчанию).
        /// Если значение равно true, то действие по умолчанию будет выполнено.</param>
        protected override void CALLAZA_m_RecordAdd_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            // The series check runs before any confirmation prompt. Without a series for the
            // creation date, the Add menu command is refused and the error message is shown.
            if (this.CALLAZA_m_ManageSeries(true, out this.callaza_i_sErrMsg))
            {
                if (this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
                {
                    // In UPDATE mode there are unsaved changes. The user must confirm before they
                    // are discarded. Cancel keeps the current record by setting BubbleEvent to
                    // false.
                    if (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,
                            1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1)
                    {
                        //===Переключаем формуляр на режим OK.===
                        this.CALLAZA_m_ModeOk();
                    }
                    else {BubbleEvent = false;}
                }
            }
            else
            {
                BubbleEvent = false;
                this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
            }
            //=== Вызов обработчика базового класса. ===
            if (BubbleEvent) { base.CALLAZA_m_RecordAdd_BeforeActionTRUE(ref pVal, out BubbleEvent); }
        }

        /// <summary>
        /// Метод вызывается при нажатии кнопки "Добавить запись" после встроенной
        /// обработки в Business One. В коде производится  вызов метода
        /// CALLAZA_m_AddFormInit(). Метод вызывается, если свойство BubbleEvent = FALSE.
        /// </summary>
        /// <param name="pVal">Событие события (объект).</param>
        /// <param name="BubbleEvent">Определяет, перейдет ли действие по умолчанию
        /// (выполнится действие программистом или по умолчанию).
        /// Если значение равно true, то действие по умолчанию будет выполнено.</param>
        protected override void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            try
            {
                this.CALLAZA_m_AddFormInit(false);
            }
            catch
            {
            }
            //=== Вызов обработчика базового класса. ===
            base.CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Метод вызывается при нажатии кнопки "Найти запись" перед встроенной
        /// обработкой в Business One. В коде производится вызов метода CALLAZA_m_FindReset.
        /// Метод вызывается, если свойство BubbleEvent = true.
        /// </summary>
        /// <param name="pVal">Событие события (объект).</param>
        /// <param name="BubbleEvent">Определяет, перейдет ли действие по умолчанию
        /// (выполнится действие программистом или по умолчанию).
        /// Если значение равно true, то действие по умолчанию будет выполнено.</param>
        protected override void CALLAZA_m_RecordFind_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            // This is the same unsaved-changes guard used by all navigation commands. It is
            // triggered either by tracked edits or by UPDATE mode. Code 0 prepares the form for
            // Find mode.
            if (this.callaza_i_bDataAdded || this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                BubbleEvent = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,
                            1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1;
            }
            if (BubbleEvent)
            {
                //=== Ressetujem field. ===
                this.CALLAZA_m_FindReset(0);
                base.CALLAZA_m_RecordFind_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Метод вызывается при нажатии кнопки "Первый документ списка" перед встроенной
        /// обработкой в Business One. В коде производится вызов метода  CALLAZA_m_FindReset.
        /// Метод вызывается, если свойство BubbleEvent = true.
        /// </summary>
        /// <param name="pVal">Событие события (объект).</param>
        /// <param name="BubbleEvent">Определяет, перейдет ли действие по умолчанию
        /// (выполнится действие программистом или по умолчанию).
        /// Если значение равно true, то действие по умолчанию будет выполнено.</param>
        protected override void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            // Codes 1 for navigation: change tracking is switched off and the form is frozen. The
            // freeze is lifted later by code 2 when the record arrives through the data-load
            // event.
            if (this.callaza_i_bDataAdded || this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                BubbleEvent = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,
                            1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1;
            }
            if (BubbleEvent)
            {
                //=== Ressetujem field. ===
                this.CALLAZA_m_FindReset(1);
                base.CALLAZA_m_RecordFirst_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }

        }

        /// <summary>
        /// Метод вызывается при нажатии кнопки "Предыдущий документ списка"
        /// перед встроенной обработкой в Business One. В коде производится  вызов
        /// метода CALLAZA_m_FindReset. Метод вызывается, если свойство BubbleEvent = true.
        /// </summary>
        /// <param name="pVal">Событие события (объект).</param>
        /// <param name="BubbleEvent">Определяет, перейдет ли действие по умолчанию
        /// (выполнится действие программистом или по умолчанию).
        /// Если значение равно true, то действие по умолчанию будет выполнено.</param>
        protected override void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            if (this.callaza_i_bDataAdded || this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                BubbleEvent = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,
                            1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1;
            }
            if (BubbleEvent)
            {
                //=== Ressetujem field. ===
                this.CALLAZA_m_FindReset(1);
                base.CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Метод вызывается при нажатии кнопки "Следующий документ списка"
        /// перед встроенной обработкой в Business One. В коде производится  вызов
        /// метода CALLAZA_m_FindReset. Метод вызывается, если свойство BubbleEvent = true.
        /// </summary>
        /// <param name="pVal">Событие события (объект).</param>
        /// <param name="BubbleEvent">Определяет, перейдет ли действие по умолчанию
        /// (выполнится действие программистом или по умолчанию).
        /// Если значение равно true, то действие по умолчанию будет выполнено.</param>
        protected override void CALLAZA_m_RecordNext_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            if (this.callaza_i_bDataAdded || this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                BubbleEvent = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,
                            1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1;
            }
            if (BubbleEvent)
            {
                //=== Ressetujem field. ===
                this.CALLAZA_m_FindReset(1);
                base.CALLAZA_m_RecordNext_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Метод вызывается при нажатии кнопки "Последний документ списка"
        /// перед встроенной обработкой в Business One. В коде производится  вызов
        /// метода CALLAZA_m_FindReset. Метод вызывается, если свойство BubbleEvent = true.
        /// </summary>
        /// <param name="pVal">Событие события (объект).</param>
        /// <param name="BubbleEvent">Определяет, перейдет ли действие по умолчанию
        /// (выполнится действие программистом или по умолчанию).
        /// Если значение равно true, то действие по умолчанию будет выполнено.</param>
        protected override void CALLAZA_m_RecordLast_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            if (this.callaza_i_bDataAdded || this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                BubbleEvent = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,
                            1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1;
            }
            if (BubbleEvent)
            {
                //=== Ressetujem field. ===
                this.CALLAZA_m_FindReset(1);
                base.CALLAZA_m_RecordLast_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        #endregion

        #region Закрытые методы класса CALLAZA_FDZAP
        /// <summary>
        /// Загружает необходимые параметры и устанавливает СВОЙСТВА объектов управляющей
        /// платформы SAP Business One.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                //=== Тексты состояния документа. ===
                this.callaza_i_sDocOpen = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm
                    (this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                this.callaza_i_sDocCancel = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm
                    (this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadForm_02");

                // Browsing is done by the document number item, so the toolbar navigation moves
                // through the records by DocNum.
                this.CALLAZA_p_SboForm.DataBrowser.BrowseBy = "CALLAZA_EDN";

                this.callaza_i_sboDBDataSourceZAP = this.CALLAZA_p_SboForm.DataSources.DBDataSources.Item("@WELRILIO_BZAPOCTY");
                this.callaza_i_sboDBDataSourceOITR = this.CALLAZA_p_SboForm.DataSources.DBDataSources.Item("OITR");

                //===Назначение CFL объектам формуляра ЗАПОЧЕТ.===
                this.callaza_i_sboCFL_OCRD1 = this.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_ECC",
                    "CALLAZA_CLF_OCRD1Zap", "2", "CardCode", BoConditionOperation.co_NOT_NULL, null);
                this.callaza_i_sboCFL_OCRD2 = this.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_ECN",
                    "CALLAZA_CLF_OCRD2Zap", "2", "CardName", BoConditionOperation.co_NOT_NULL, null);
                //===Назначение CFL по объекту 215 (предопределенные тексты).===
                this.callaza_i_sboCFL_OPDT1 = this.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EHRDT",
                    "CALLAZA_CLF_OPDT1", "215", "TextCode", BoConditionOperation.co_NOT_NULL, null);
                //===Назначение CFL по объекту 215 (предопределенные тексты).===
                this.callaza_i_sboCFL_OPDT2 = this.CALLAZA_m_SetCFL_Item(this.CALLAZA_p_SboForm, "CALLAZA_EDSRC",
                    "CALLAZA_CLF_OPDT2", "215", "TextCode", BoConditionOperation.co_NOT_NULL, null); 

                // When opened from the system form, the add-on starts a new agreement for the
                // given reconciliation. Otherwise it opens the last document returned by the
                // last-document query, filled with the current user's signature. A result of "" or
                // "0" means there is no such document, and the form falls back to ADD mode.
                if (this.callaza_i_clsSPAFORM != null)
                {
                    //=== Устанавливаем режим ADD. ===
                    //===Загружаем данные в форму.===
                    this.CALLAZA_m_AddFormInit(true);
                }
                else
                {
                    //=== Nastavenie na docnum. ===
                    string sSelect = this.callaza_i_sSelectLastDoc.Replace("callaza_parameter1",
                        this.CALLAZA_p_SboCompany.UserSignature.ToString());
                    this.callaza_i_sDocNum = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                    if (this.callaza_i_sDocNum != "" && this.callaza_i_sDocNum != "0")
                    {
                        //=== Работа с поиском по внутреннему номеру.===
                        var sboConds = new Conditions();
                        sboConds.Add();
                        Condition sboCond = sboConds.Item(0);
                        sboCond.Alias = "DocNum";
                        sboCond.Operation = BoConditionOperation.co_EQUAL;
                        sboCond.CondVal = this.callaza_i_sDocNum;
                        callaza_i_sboDBDataSourceZAP.Query(sboConds);

                        //=== Работа с поиском по внутреннему номеру.===
                        sboConds = new Conditions();
                        sboConds.Add();
                        sboCond = sboConds.Item(0);
                        sboCond.Alias = "ReconNum";
                        sboCond.Operation = BoConditionOperation.co_EQUAL;
                        sboCond.CondVal = callaza_i_sboDBDataSourceZAP.GetValue("U_NumOsdh", 0);
                        this.callaza_i_sboDBDataSourceOITR.Query(sboConds);

                        // DocNum is cleared after the reload, for the same reason as after an add:
                        // a later ADD must not reuse it.
                        this.callaza_i_sDocNum = "";
                        this.CALLAZA_m_FindReset(2);
                    }
                    else
                    {
                        //=== Устанавливаем режим ADD ===
                        this.CALLAZA_m_AddFormInit(false);
                    }
                }
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "OK", "", "");
            }
        }

        /// <summary>
        /// Обслуживает нумератор внутренних номеров.
        /// </summary>
        /// <param name="callaza_a_bSetSeries">Параметр-нумератор.</param>
        /// <param name="callaza_a_sErrorMessage">Параметр - сообщение об ошибке.</param>
        private bool CALLAZA_m_ManageSeries(bool callaza_a_bSetSeries, out string callaza_a_sErrorMessage)
        {
            bool bResult = false;
            callaza_a_sErrorMessage = "";
            try
            {

                string sSeries = "";
                //=== Выясняем, есть ли нумератор или нет.===
                sSeries = this.CALLAZA_m_NacitanieSeries();
                // Success means only that a series exists for the creation date. The error text is
                // filled only when the lookup returns empty. If the lookup throws, the catch below
                // supplies the exception message and the result stays false.
                if (sSeries != "")
                {
                    bResult = true;
                }
                else
                {
                    //=== Получить описание кода ошибки. ===
                    callaza_a_sErrorMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                        this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                        this.callaza_i_sFormName,
                        "CALLAZA_m_ManageSeries_01");
                }
                //=== Устанавливаем нумератор. ===
                if (bResult && callaza_a_bSetSeries)
                {
                    // The next number is read for the series chosen by creation date and written
                    // into DocNum together with Series. The form therefore shows the number the
                    // record is expected to receive. Because the series depends on U_DtCrt,
                    // changing the date after this call leaves Series and DocNum from the earlier
                    // date until this method runs again.
                    int iDocNum = this.CALLAZA_p_SboForm.BusinessObject.GetNextSerialNumber(sSeries, this.callaza_i_sUDO);
                    callaza_i_sboDBDataSourceZAP.SetValue("Series", 0, sSeries.ToString());
                    callaza_i_sboDBDataSourceZAP.SetValue("DocNum", 0, iDocNum.ToString());
                }
            }
            catch (Exception ex)
            {
                callaza_a_sErrorMessage = ex.Message;
            }

            return bResult;
        }

        /// <summary>
        /// Устанавливает режим ADD и заполняет необходимые свойства объекты на форме.
        /// </summary>
        /// <param name="callaza_a_bSAPFORM">Параметр</param>
        private void CALLAZA_m_AddFormInit(bool callaza_a_bSAPFORM)
        {
            bool bFormFreeze = false;
            try
            {
                string sError;
                // The form stays in Find mode, with Add disabled, when the demo check fails.
                if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out sError))
                {
                    this.CALLAZA_p_SboForm.Freeze(true);
                    bFormFreeze = true;
                    //===Переключаем формуляр на режим ADD.===
                    this.CALLAZA_m_ModeAdd();
                    //===Меняем текст (название) объекта Status.===
                    this.CALLAZA_p_Items.get_Item("CALLAZA_ESTAT").CALLAZA_p_ValueConverted = "";
                    // OITR is cleared at Offset 0 so that no reconciliation from a previous record
                    // stays on the form.
                    this.callaza_i_sboDBDataSourceOITR.Offset = 0;
                    this.callaza_i_sboDBDataSourceOITR.Clear();
                    //===Объекты формуляра.===
                    ArrayList arItems = new ArrayList();
                    arItems.Add("CALLAZA_EDN");
                    arItems.Add("CALLAZA_BTNAV");
                    arItems.Add("CALLAZA_BTZAP");
                    // When opened from the system form, the reconciliation number is fixed and
                    // locked. When started by hand, the number field stays editable.
                    if (callaza_a_bSAPFORM)
                    {
                        arItems.Add("CALLAZA_ENUMO");
                    }
                    ArrayList arEnable = new ArrayList();
                    if (!callaza_a_bSAPFORM)
                    {
                        arEnable.Add("CALLAZA_ENUMO");
                    }
                    //==Обязательные объекты документа.==
                    ArrayList arMItems = new ArrayList();
                    arMItems.Add("CALLAZA_EDN");
                    arMItems.Add("CALLAZA_ENUMO");
                    arMItems.Add("CALLAZA_EDTCR");
                    arMItems.Add("CALLAZA_ECC");
                    //==Расставляем флаги обязательным объектам.==
                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetMandatoryItems(this.CALLAZA_p_SboForm, arMItems);
                    //==Недоступные объекты.==
                    this.CALLAZA_m_SwitchItemsEnable(arItems, false);
                    //==Доступные объекты.==
                    this.CALLAZA_m_SwitchItemsEnable(arEnable, true);
                    this.CALLAZA_p_SboForm.DefButton = "1";
                    if (callaza_a_bSAPFORM)
                    {
                        // The data is loaded after the items are enabled or disabled and after the
                        // default button is set, but before Update. This way the prefilled values
                        // appear in the first refresh.
                        this.CALLAZA_m_LoadDataToForm(this.callaza_i_sNumOsdh);
                    }
                    this.CALLAZA_p_SboForm.Update();
                    if (!this.CALLAZA_p_SboForm.Selected) { this.CALLAZA_p_SboForm.Select(); }
                    if (callaza_a_bSAPFORM)
                    {
                        //==Активный объект.==
                        this.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_THRDT";
                    }
                    else
                    {
                        //==Активный объект.==
                        this.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ENUMO";
                    }
                    //====Обнуляем СВОЙСТВА формуляра.====
                    this.CALLAZA_p_CallerForm = null;
                    this.callaza_i_bFindActivated = false;
                    this.callaza_i_bFindSelected = false;
                    this.callaza_i_bFindCanceled = false;
                    this.callaza_i_bEndCFL = false;
                    // The form is unfrozen before the series is assigned. ManageSeries reads
                    // U_DtCrt, which may have just been loaded from OITR. The returned error is
                    // ignored here; the save checks the series again.
                    this.CALLAZA_p_SboForm.Freeze(false);
                    bFormFreeze = false;
                    //=== Nastavenia internal number. ===
                    this.CALLAZA_m_ManageSeries(true, out sError);
                    this.CALLAZA_p_SboForm.Update();
                    //==Кнопки на панели инструментов.==
                    this.CALLAZA_m_SwitchToolBarIcons(true, false, true, true, true, true);
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sError, 1, "", "", "");
                    this.CALLAZA_m_SwitchToolBarIcons(false, false, true, true, true, true);
                    this.CALLAZA_m_ModeFind();
                }
                // The tracking flags are set after all programmatic filling, so only edits made by
                // the user from this point count as changes.
                this.callaza_i_bDataAdded = false;
                this.callaza_i_bDataAddStart = true;
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.ToString(), 1, "", "", "");
            }
            finally
            {
                if (bFormFreeze) { this.CALLAZA_p_SboForm.Freeze(false); }
            }
        }

        /// <summary>
        /// Устанавливает ресетовые необходимые параметры и устанавливает СВОЙСТВА объектов
        /// управляющей платформы SAP Business One.
        /// </summary>
        /// <param name="callaza_a_iCode">Код сообщения.</param>
        private void CALLAZA_m_FindReset(int callaza_a_iCode)
        {
            ArrayList arItems = new ArrayList();
            arItems.Add("CALLAZA_EDN");
            arItems.Add("CALLAZA_ENUMO");
            // Code 0 enables the number fields for searching. Code 2 enables the print buttons,
            // which are enabled only for a loaded record.
            this.CALLAZA_m_SwitchItemsEnable(arItems, callaza_a_iCode == 0);
            arItems.Clear();
            arItems.Add("CALLAZA_BTNAV");
            arItems.Add("CALLAZA_BTZAP");
            this.CALLAZA_m_SwitchItemsEnable(arItems, callaza_a_iCode == 2);
            this.CALLAZA_p_SboForm.DefButton = "1";
            switch (callaza_a_iCode)
            {
                //========= Режим "найти запись" ==========
                case 0:
                    this.CALLAZA_p_SboForm.Freeze(true);
                    this.CALLAZA_m_ModeFind();
                    this.CALLAZA_p_CallerForm = this;
                    this.callaza_i_bFindActivated = true;
                    this.callaza_i_bDataAdded = false;
                    this.callaza_i_bDataAddStart = false;
                    this.CALLAZA_p_Items.get_Item("CALLAZA_ESTAT").CALLAZA_p_ValueConverted = "";
                    this.callaza_i_sboDBDataSourceOITR.Offset = 0;
                    this.callaza_i_sboDBDataSourceOITR.Clear();
                    if (!this.CALLAZA_p_SboForm.Selected) { this.CALLAZA_p_SboForm.Select(); }
                    this.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EDN";
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboForm.Update();
                    break;
                //========= Навигация по записям. ==========
                case 1:
                    this.CALLAZA_p_SboForm.Freeze(true);
                    this.callaza_i_bDataAdded = false;
                    this.callaza_i_bDataAddStart = false;
                    this.CALLAZA_m_ModeOk();
                    break;
                //========= Загруженная запись ==========
                case 2:
                    this.CALLAZA_p_CallerForm = null;
                    this.callaza_i_bFindActivated = false;
                    this.callaza_i_bFindSelected = false;
                    this.callaza_i_bFindCanceled = false;
                    this.CALLAZA_m_SetUserItems();
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboForm.Update();
                    this.callaza_i_bDataAdded = false;
                    this.callaza_i_bDataAddStart = true;
                    break;
                //========= Переход в режим поиска ==========
                case 3:
                    this.CALLAZA_p_CallerForm = null;
                    this.callaza_i_bFindActivated = false;
                    this.callaza_i_bFindSelected = false;
                    this.callaza_i_bFindCanceled = false;
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboForm.Update();
                    // Menu 1281 is the standard Find command, so code 3 hands over to that
                    // command's handler.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
                    break;
            }
            // The toolbar's first flag is on in every mode except Find. The second flag follows
            // the demo check.
            this.CALLAZA_m_SwitchToolBarIcons(
                this.CALLAZA_p_SboForm.Mode != BoFormMode.fm_FIND_MODE, CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness),
                true, true, true, true);
        }

        /// <summary>
        /// Устанавливает поля формуляра ЗАПОЧЕТ.
        /// </summary>
        private void CALLAZA_m_SetUserItems()
        {
            try
            {
                if (this.callaza_i_sboDBDataSourceOITR.GetValue("Canceled", 0).ToUpper() == "Y")
                {
                    this.CALLAZA_p_Items.get_Item("CALLAZA_ESTAT").CALLAZA_p_ValueConverted = callaza_i_sDocCancel;
                }
                else
                {
                    this.CALLAZA_p_Items.get_Item("CALLAZA_ESTAT").CALLAZA_p_ValueConverted = callaza_i_sDocOpen;
                }
                this.CALLAZA_m_ModeOk();
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.ToString(), 1, "", "", "");
            }
        }

        /// <summary>
        /// Заполняет форму всеми необходимыми данными.
        /// </summary>
        /// <param name="callaza_a_sNumOsdh">Параметр - номер ОСЗД</param>
        private void CALLAZA_m_LoadDataToForm(string callaza_a_sNumOsdh)
        {
            string sSelect;
            // The reconciliation number is quoted through CALLAZA_m_SqlText before substitution.
            // Only the first row of the result is used; further rows are ignored.
            sSelect = this.callaza_i_sSelectFirstITR1_BP.Replace("callaza_parameter1", CALLAZA_m_SqlText(callaza_a_sNumOsdh));
            System.Data.DataTable dtData = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
            // If the query returns no rows, nothing on the form changes: partner, address,
            // U_NumOsdh and the series all keep their previous values.
            if (dtData.Rows.Count > 0)
            {
                DataRow drITR1_BP = dtData.Rows[0];
                this.callaza_i_sboDBDataSourceZAP.SetValue("U_CardCode", 0, drITR1_BP["ShortName"].ToString());
                this.callaza_i_sboDBDataSourceZAP.SetValue("U_CardName", 0, drITR1_BP["CardName"].ToString());
                // The address is built as "Address Block" followed by CRLF and "ZipCode City". For
                // example, "Main 5", CRLF, "81101 Bratislava". This is the same layout the partner
                // choose-from-list builds, so both ways of picking a partner produce identical
                // text.
                this.callaza_i_sboDBDataSourceZAP.SetValue("U_Address", 0,
                    drITR1_BP["Address"].ToString() + " "
                    + drITR1_BP["Block"].ToString() + CRLF
                    + drITR1_BP["ZipCode"].ToString() + " " 
                    + drITR1_BP["City"].ToString());
                Conditions sboConds = new Conditions();
                sboConds.Add();
                Condition sboCond = sboConds.Item(0);
                sboCond.Alias = "ReconNum";
                sboCond.Operation = BoConditionOperation.co_EQUAL;
                sboCond.CondVal = callaza_a_sNumOsdh;
                this.callaza_i_sboDBDataSourceOITR.Query(sboConds);
                // U_NumOsdh and U_DtCrt are copied only when the reconciliation actually exists in
                // OITR. The creation date must be set before CALLAZA_m_NacitanieSeries runs,
                // because the series is chosen by that date.
                if (this.callaza_i_sboDBDataSourceOITR.Size > 0)
                {
                    //===Номер ВЗАИМОЧЕТА.===
                    this.callaza_i_sboDBDataSourceZAP.SetValue("U_NumOsdh", 0, this.callaza_i_sboDBDataSourceOITR.GetValue("ReconNum", 0));
                    //===Дата создания.===
                    this.callaza_i_sboDBDataSourceZAP.SetValue("U_DtCrt", 0, this.callaza_i_sboDBDataSourceOITR.GetValue("ReconDate", 0));
                    //===Состояние документа.===
                    if (this.callaza_i_sboDBDataSourceOITR.GetValue("Canceled", 0).ToUpper() == "Y")
                    {
                        //===ДОКУМЕНТ ОТМЕНЕН.===
                        this.CALLAZA_p_Items.get_Item("CALLAZA_ESTAT").CALLAZA_p_ValueConverted = callaza_i_sDocCancel;
                    }
                    else
                    {
                        //===ДОКУМЕНТ ОТКРЫТ.===
                        this.CALLAZA_p_Items.get_Item("CALLAZA_ESTAT").CALLAZA_p_ValueConverted = callaza_i_sDocOpen;
                    }
                    //===Нумератор.===
                    string sSeries;
                    sSeries = this.CALLAZA_m_NacitanieSeries();
                    if (sSeries != "")
                    {
                        int iDocNum = this.CALLAZA_p_SboForm.BusinessObject.GetNextSerialNumber(sSeries, this.callaza_i_sUDO);
                        this.callaza_i_sboDBDataSourceZAP.SetValue("Series", 0, sSeries.ToString());
                        this.callaza_i_sboDBDataSourceZAP.SetValue("DocNum", 0, iDocNum.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Правильность введенных данных.
        /// </summary>
        /// <returns>Результат выполнения - true/false</returns>
        private bool CALLAZA_m_ValidateItems()
        {
            bool bResult = true;
            // The non-short-circuit & is used so that both items are always validated. Each one
            // therefore shows its own message, even when the first check has already failed.
            bResult = bResult & this.CALLAZA_m_ValidateItem("CALLAZA_ENUMO") & this.CALLAZA_m_ValidateItem("CALLAZA_ECC");
            return bResult;
        }

        /// <summary>
        /// Правильность введенных данных.
        /// </summary>
        /// <param name="ItemUID">"CALLAZA_ENUMO" - внутренний номер
        /// "CALLAZA_ECC" - код корреспондента</param>
        /// <returns>Результат выполнения - true/false</returns>
        private bool CALLAZA_m_ValidateItem(string ItemUID)
        {
            //вызывается при сохранении документа и при смене номера и кода партнера
            bool bResult = true;
            string sValue;
            string sSelect;
            switch (ItemUID)
            {
                //============Проверяем строку - номер ОСЗД.============
                case "CALLAZA_ENUMO":
                    sValue = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ENUMO").ToString();
                    // An empty reconciliation number is rejected before any query runs, so an
                    // empty value never reaches the SQL text.
                    if (sValue == string.Empty)
                    {
                        bResult = false;
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                            this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                            this.callaza_i_sFormName,
                            "CALLAZA_m_ValidateItem_01");
                        this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }
                    else
                    {
                        //=== Присваиваем требуемые значения полям объектов.===
                        sSelect = this.callaza_i_sSelectExistOITR.Replace("callaza_parameter1", CALLAZA_m_SqlText(sValue));
                        // This check runs in three steps. First, the reconciliation number must
                        // exist in OITR. Second, if no agreement exists yet for it, the partner
                        // and reconciliation data are loaded. Third, if an agreement already
                        // exists, the entry is rejected only in ADD mode. In UPDATE mode a number
                        // that already has an agreement is accepted unchanged.
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect) != "")
                        {
                            sSelect = this.callaza_i_sSelectExistBZAPOCTY.Replace("callaza_parameter1", CALLAZA_m_SqlText(sValue));
                            if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect) == "")
                            {
                                this.CALLAZA_m_LoadDataToForm(sValue);
                            }
                            else
                            {
                                if (this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_ADD_MODE)
                                {
                                    bResult = false;
                                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                                        this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                        this.callaza_i_sFormName,
                                        "CALLAZA_m_ValidateItem_02");
                                    // The %par1% token in the message text is replaced with the
                                    // number the user entered.
                                    this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", sValue);
                                    this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                        }
                        else
                        {
                            bResult = false;
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                                this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                this.callaza_i_sFormName,
                                "CALLAZA_m_ValidateItem_03");
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", sValue);
                            this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                    break;
                //============Проверяем строка - код корреспондента.============
                case "CALLAZA_ECC":
                    //==отсутствие значения в поле.==
                    sValue = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_ECC").ToString();
                    // The partner code must be non-empty and must exist in the partner table. Each
                    // failure has its own message.
                    if (sValue != string.Empty)
                    {
                        sSelect = this.callaza_i_sSelectExistOCRD.Replace("callaza_parameter1", CALLAZA_m_SqlText(sValue));
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect) == "")
                        {
                            bResult = false;
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                                this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                this.callaza_i_sFormName,
                                "CALLAZA_m_ValidateItem_04");
                            this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                    else
                    {
                        bResult = false;
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                            this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                            this.callaza_i_sFormName,
                            "CALLAZA_m_ValidateItem_05");
                        this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }
                    break;
            }
            return bResult;
        }

        /// <summary>
        /// Экранирует значение для вставки в текст SQL-запроса.
        /// </summary>
        /// <param name="callaza_a_sValue">Значение.</param>
        /// <returns>Экранированное значение.</returns>
        private static string CALLAZA_m_SqlText(string callaza_a_sValue)
        {
            // Single quotes are doubled because every value is spliced into SQL text by string
            // replacement rather than bound as a parameter. For example, O'Brien becomes O''Brien.
            // A null value becomes an empty string, so Replace never sees null.
            return callaza_a_sValue == null ? "" : callaza_a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Отображает отчет (выполняется в отдельном потоке).
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                CALLAZA_ReportView clsReportView = new CALLAZA_ReportView(this.CALLAZA_p_AddOn);
                clsReportView.CALLAZA_m_ShowReport(this.callaza_i_sRptName, this.callaza_i_sRptLocation, this.callaza_i_htRptParams);
            }
            catch (Exception ex)
            {
                // Shown here: an exception left on this thread would end the add-on.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac" + ": " + ex.Message, 1, "", "", "");
            }
        }


        /// <summary>
        /// Определяет нумератор по дате создания документа.
        /// </summary>
        private string CALLAZA_m_NacitanieSeries()
        {
            string sSeries = "";
            try
            {                
                // The placeholder here is "callaza_parameter" with no suffix, while the other
                // queries in this form use "callaza_parameter1". Any edit to the series query text
                // must keep this exact token, or the creation date is never substituted. The date
                // is taken trimmed from U_DtCrt. An empty creation date is passed through as an
                // empty string.
                string sSelect = this.callaza_i_sSelectSeries.Replace("callaza_parameter",
                    this.callaza_i_sboDBDataSourceZAP.GetValue("U_DtCrt", 0).Trim());
                 // An empty result means no numbering series matches the creation date.
                 // CALLAZA_m_ManageSeries and CALLAZA_m_LoadDataToForm treat an empty result as
                 // "no series" and skip setting Series and DocNum.
                 sSeries = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);                
                return sSeries;
            }
            catch (Exception ex)
            {
                // The form name and method name are prefixed to the message so the caller's
                // MessageBox shows where the series lookup failed. CALLAZA_m_ManageSeries catches
                // this exception and turns its message into the returned error text.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NacitanieSeries" + " :: " + ex.Message);
            }
        }
        #endregion
    }
}
