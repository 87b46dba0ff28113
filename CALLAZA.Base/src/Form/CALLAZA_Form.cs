using System;
using System.Collections;
using System.Globalization;
using SAPbouiCOM;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// A form of an add-on: its client form (loaded by CALLAZA_AddOn.CALLAZA_m_CreateForm from
    /// the form file), its items and matrices, the records it shows and saves, and the handlers of
    /// the client's events, which the form classes of the parts override. A form class with no
    /// form file (CALLAZA_SAPFORM) has no client form of its own and gets the events of the
    /// client's forms.
    /// </summary>
    public partial class CALLAZA_Form
    {
        #region Fields

        protected CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsAddOn;
        protected string callaza_i_sFormName;
        protected string callaza_i_sErrMsg = "";
        protected string callaza_i_sUserTableName = "";
        protected Hashtable callaza_i_htResize = new Hashtable();
        protected bool callaza_i_bResize;
        protected bool callaza_i_bThread;

        private SAPbouiCOM.Form callaza_i_sboForm;
        private object callaza_i_oParentObject;
        private CALLAZA_Items callaza_i_clsItems;
        private CALLAZA_Matrixes callaza_i_clsMatrixes = new CALLAZA_Matrixes();
        private CALLAZA_AdditiveValues callaza_i_clsAdditiveValues = new CALLAZA_AdditiveValues();
        private CALLAZA_FormDataProcess callaza_i_clsFormDataProcess;
        private CALLAZA_FormDataSupply callaza_i_clsFormDataSupply;
        private Hashtable callaza_i_htFormParams = new Hashtable();
        private Hashtable callaza_i_htContextMenus = new Hashtable();
        private static readonly Hashtable callaza_s_htCallerForms = new Hashtable();

        #endregion

        #region Constructor

        public CALLAZA_Form(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sFormName = callaza_a_sFormName;
            callaza_i_oParentObject = callaza_a_ParentObject;
            callaza_i_clsItems = new CALLAZA_Items(this);
            callaza_i_clsFormDataProcess = new CALLAZA_FormDataProcess(this);
            callaza_i_clsFormDataSupply = new CALLAZA_FormDataSupply(this);
        }

        /// <summary>
        /// Called by the loader with the client form made from the form file: the items and
        /// matrices are taken, then the form's load event runs.
        /// </summary>
        internal void CALLAZA_m_AttachSboForm(SAPbouiCOM.Form callaza_a_sboForm)
        {
            callaza_i_sboForm = callaza_a_sboForm;
            foreach (SAPbouiCOM.Item callaza_l_sboItem in callaza_a_sboForm.Items)
            {
                switch (callaza_l_sboItem.Type)
                {
                    case BoFormItemTypes.it_EDIT:
                    case BoFormItemTypes.it_EXTEDIT: callaza_i_clsItems.CALLAZA_m_Add(new CALLAZA_EditText(this, callaza_l_sboItem)); break;
                    case BoFormItemTypes.it_STATIC: callaza_i_clsItems.CALLAZA_m_Add(new CALLAZA_StaticText(this, callaza_l_sboItem)); break;
                    case BoFormItemTypes.it_OPTION_BUTTON: callaza_i_clsItems.CALLAZA_m_Add(new CALLAZA_OptionButton(this, callaza_l_sboItem)); break;
                    default: callaza_i_clsItems.CALLAZA_m_Add(new CALLAZA_Item(this, callaza_l_sboItem)); break;
                }
                if (callaza_l_sboItem.Type == BoFormItemTypes.it_MATRIX)
                {
                    callaza_i_clsMatrixes.CALLAZA_m_Add(new CALLAZA.Base.Matrix.CALLAZA_clsSboMatrix(this, callaza_l_sboItem));
                }
            }
            CALLAZA_m_FormLoadEvent();
        }

        #endregion

        #region Properties

        public CALLAZA.Base.AddOn.CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        public CALLAZA.Base.Bussiness.CALLAZA_Bussiness CALLAZA_p_BussinessBase { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }
        public SAPbouiCOM.Form CALLAZA_p_SboForm { get { return callaza_i_sboForm; } }
        public string CALLAZA_p_FormName { get { return callaza_i_sFormName; } }
        public SAPbouiCOM.Application CALLAZA_p_SboApplication { get { return callaza_i_clsAddOn.CALLAZA_p_SboApplication; } }
        public SAPbobsCOM.Company CALLAZA_p_SboCompany { get { return callaza_i_clsAddOn.CALLAZA_p_SboCompany; } }

        /// <summary>The SQL-source file of the form: SqlSourceDirectory/FormName.xml.</summary>
        public string CALLAZA_p_SqlSourceFileName
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + callaza_i_clsAddOn.CALLAZA_p_SqlSourceExtension; }
        }

        /// <summary>The object that opened the form (a form, the menu or the add-on).</summary>
        public object CALLAZA_p_ParentObject { get { return callaza_i_oParentObject; } }

        /// <summary>
        /// The form that waits for a form it opens (a dialog of the add-on or a form of the
        /// client): one value of the add-on, set by that form (CALLAZA_p_CallerForm = this) and
        /// read by the form it opened or by the hook on the client's forms; null when none waits.
        /// </summary>
        public CALLAZA_Form CALLAZA_p_CallerForm
        {
            get { return (CALLAZA_Form)callaza_s_htCallerForms[callaza_i_clsAddOn]; }
            set { callaza_s_htCallerForms[callaza_i_clsAddOn] = value; }
        }

        /// <summary>The form was opened as a dialog of its caller.</summary>
        public bool CALLAZA_p_Modal { get; set; }

        public CALLAZA_Items CALLAZA_p_Items { get { return callaza_i_clsItems; } }
        public CALLAZA_Matrixes CALLAZA_p_Matrixes { get { return callaza_i_clsMatrixes; } }
        public CALLAZA_AdditiveValues CALLAZA_p_AdditiveValues { get { return callaza_i_clsAdditiveValues; } }
        public CALLAZA_FormDataProcess CALLAZA_p_FormDataProcess { get { return callaza_i_clsFormDataProcess; } }
        public CALLAZA_FormDataSupply CALLAZA_p_FormDataSupply { get { return callaza_i_clsFormDataSupply; } }

        /// <summary>Values handed to the form by its caller.</summary>
        public Hashtable CALLAZA_p_FormParams
        {
            get { return callaza_i_htFormParams; }
            set { callaza_i_htFormParams = value ?? new Hashtable(); }
        }

        /// <summary>The items the user changed.</summary>
        public CALLAZA_Items CALLAZA_p_ItemsChanged { get { return callaza_i_clsItems.CALLAZA_p_ChangedItems; } }

        /// <summary>The item that shows the record's key (bound to Code or DocEntry).</summary>
        public CALLAZA_Item CALLAZA_p_PrimaryKeyItem
        {
            get
            {
                foreach (CALLAZA_Item callaza_l_clsItem in callaza_i_clsItems)
                {
                    if (callaza_l_clsItem.CALLAZA_p_ColumnAlias == "Code" || callaza_l_clsItem.CALLAZA_p_ColumnAlias == "DocEntry")
                    {
                        return callaza_l_clsItem;
                    }
                }
                throw new InvalidOperationException(callaza_i_sFormName + ": no item is bound to the key (Code)");
            }
        }

        /// <summary>The item that last got the focus.</summary>
        public CALLAZA_Item CALLAZA_p_FocusedItem { get; set; }

        #endregion

        #region Parsing

        public double CALLAZA_m_ParseDouble(string callaza_a_sValue)
        {
            double callaza_l_d;
            return double.TryParse(CALLAZA.Base.Bussiness.CALLAZA_Bussiness.CALLAZA_m_NumberText(callaza_a_sValue), NumberStyles.Any, CultureInfo.InvariantCulture, out callaza_l_d) ? callaza_l_d : 0d;
        }

        public decimal CALLAZA_m_ParseDecimal(string callaza_a_sValue)
        {
            decimal callaza_l_d;
            return decimal.TryParse(CALLAZA.Base.Bussiness.CALLAZA_Bussiness.CALLAZA_m_NumberText(callaza_a_sValue), NumberStyles.Any, CultureInfo.InvariantCulture, out callaza_l_d) ? callaza_l_d : 0m;
        }

        public int CALLAZA_m_ParseInt(string callaza_a_sValue)
        {
            return (int)Math.Truncate(CALLAZA_m_ParseDecimal(callaza_a_sValue));
        }

        /// <summary>A date in the client's or SQL's form (DateTime.MinValue when it is none).</summary>
        public DateTime CALLAZA_m_ParseDateTime(string callaza_a_sValue)
        {
            DateTime callaza_l_dt;
            if (CALLAZA.Base.Bussiness.CALLAZA_Bussiness.CALLAZA_m_TryParseDate(callaza_a_sValue, out callaza_l_dt))
            {
                return callaza_l_dt;
            }
            return DateTime.TryParse(callaza_a_sValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out callaza_l_dt) ? callaza_l_dt : DateTime.MinValue;
        }

        #endregion

        #region Form modes, items and tool bar

        public void CALLAZA_m_ModeOk() { CALLAZA_m_SetMode(BoFormMode.fm_OK_MODE); }
        public void CALLAZA_m_ModeUpdate() { CALLAZA_m_SetMode(BoFormMode.fm_UPDATE_MODE); }
        public void CALLAZA_m_ModeAdd() { CALLAZA_m_SetMode(BoFormMode.fm_ADD_MODE); }
        public void CALLAZA_m_ModeFind() { CALLAZA_m_SetMode(BoFormMode.fm_FIND_MODE); }

        private void CALLAZA_m_SetMode(BoFormMode callaza_a_Mode)
        {
            if (callaza_i_sboForm != null)
            {
                callaza_i_sboForm.Mode = callaza_a_Mode;
            }
        }

        public void CALLAZA_m_SwitchItemEnable(string callaza_a_sItemUID, bool callaza_a_bEnable)
        {
            callaza_i_sboForm.Items.Item(callaza_a_sItemUID).Enabled = callaza_a_bEnable;
        }

        public void CALLAZA_m_SwitchItemsEnable(ArrayList callaza_a_alItemUIDs, bool callaza_a_bEnable)
        {
            foreach (object callaza_l_oUID in callaza_a_alItemUIDs)
            {
                CALLAZA_m_SwitchItemEnable(callaza_l_oUID.ToString(), callaza_a_bEnable);
            }
        }

        public void CALLAZA_m_SwitchMatrixEnable(string callaza_a_sMatrixUID, bool callaza_a_bEnable)
        {
            SAPbouiCOM.Matrix callaza_l_sboMatrix = (SAPbouiCOM.Matrix)callaza_i_sboForm.Items.Item(callaza_a_sMatrixUID).Specific;
            foreach (Column callaza_l_sboColumn in callaza_l_sboMatrix.Columns)
            {
                callaza_l_sboColumn.Editable = callaza_a_bEnable;
            }
        }

        /// <summary>
        /// Enables the client's record menus for the form: find, add, first, previous, next, last.
        /// </summary>
        public void CALLAZA_m_SwitchToolBarIcons(bool callaza_a_bFind, bool callaza_a_bAdd, bool callaza_a_bFirst, bool callaza_a_bPrevious, bool callaza_a_bNext, bool callaza_a_bLast)
        {
            if (callaza_i_sboForm == null)
            {
                return;
            }
            callaza_i_sboForm.EnableMenu("1281", callaza_a_bFind);
            callaza_i_sboForm.EnableMenu("1282", callaza_a_bAdd);
            callaza_i_sboForm.EnableMenu("1290", callaza_a_bFirst);
            callaza_i_sboForm.EnableMenu("1289", callaza_a_bPrevious);
            callaza_i_sboForm.EnableMenu("1288", callaza_a_bNext);
            callaza_i_sboForm.EnableMenu("1291", callaza_a_bLast);
        }

        public void CALLAZA_m_SwitchToolBarIcons(bool callaza_a_bEnable)
        {
            CALLAZA_m_SwitchToolBarIcons(callaza_a_bEnable, callaza_a_bEnable, callaza_a_bEnable, callaza_a_bEnable, callaza_a_bEnable, callaza_a_bEnable);
        }

        /// <summary>
        /// Fills the valid values of a combo box from a query (first column the value, second the
        /// description); callaza_a_bEmpty adds an empty value first.
        /// </summary>
        public void CALLAZA_m_SetItemValidValuesDB(ComboBox callaza_a_sboCombo, string callaza_a_sSelect, bool callaza_a_bEmpty)
        {
            CALLAZA_m_FillValidValues(callaza_a_sboCombo.ValidValues, callaza_a_sSelect, callaza_a_bEmpty);
        }

        public void CALLAZA_m_SetItemValidValuesDB(ComboBox callaza_a_sboCombo, string callaza_a_sSelect)
        {
            CALLAZA_m_FillValidValues(callaza_a_sboCombo.ValidValues, callaza_a_sSelect, false);
        }

        /// <summary>
        /// Fills the valid values of a combo box from the add-on's valid-values table
        /// (CALLAZA_p_TableVV: U_CALLAZA_FORM, U_CALLAZA_ITEM, U_CALLAZA_VAL, the descriptions
        /// U_CALLAZA_DSK / DCZ / DEN by language, "U_" + the add-on's table prefix + "VV" the order)
        /// for a form and item.
        /// </summary>
        public void CALLAZA_m_SetItemValidValuesDB(ComboBox callaza_a_sboCombo, string callaza_a_sFormName, string callaza_a_sItemUID, bool callaza_a_bEmpty)
        {
            CALLAZA_m_FillValidValues(callaza_a_sboCombo.ValidValues, CALLAZA_m_SelectValidValues(callaza_a_sFormName, callaza_a_sItemUID), callaza_a_bEmpty);
        }

        /// <summary>
        /// Fills the valid values of a matrix column from a query.
        /// </summary>
        public void CALLAZA_m_SetColumnValidValuesDB(SAPbouiCOM.Matrix callaza_a_sboMatrix, string callaza_a_sColumnUID, string callaza_a_sSelect, bool callaza_a_bEmpty)
        {
            CALLAZA_m_FillValidValues(callaza_a_sboMatrix.Columns.Item(callaza_a_sColumnUID).ValidValues, callaza_a_sSelect, callaza_a_bEmpty);
        }

        /// <summary>
        /// Fills the valid values of a matrix column from the valid-values table for a form and
        /// item (the matrix).
        /// </summary>
        public void CALLAZA_m_SetColumnValidValuesDB(SAPbouiCOM.Matrix callaza_a_sboMatrix, string callaza_a_sColumnUID, string callaza_a_sFormName, string callaza_a_sItemUID, bool callaza_a_bEmpty)
        {
            CALLAZA_m_FillValidValues(callaza_a_sboMatrix.Columns.Item(callaza_a_sColumnUID).ValidValues, CALLAZA_m_SelectValidValues(callaza_a_sFormName, callaza_a_sItemUID), callaza_a_bEmpty);
        }

        private string CALLAZA_m_SelectValidValues(string callaza_a_sFormName, string callaza_a_sItemUID)
        {
            string callaza_l_sLng = CALLAZA_Lang.CALLAZA_p_MessagesLng == "CZ" ? "DCZ" : CALLAZA_Lang.CALLAZA_p_MessagesLng == "EN" ? "DEN" : "DSK";
            return "SELECT \"U_CALLAZA_VAL\", \"U_CALLAZA_" + callaza_l_sLng + "\" FROM \"@" + callaza_i_clsAddOn.CALLAZA_p_TableVV + "\" WHERE \"U_CALLAZA_FORM\" = '" + callaza_a_sFormName.Replace("'", "''")
                + "' AND \"U_CALLAZA_ITEM\" = '" + callaza_a_sItemUID.Replace("'", "''") + "' ORDER BY \"U_" + callaza_i_clsAddOn.CALLAZA_p_TablePrefixNamespace + "VV\"";
        }

        private void CALLAZA_m_FillValidValues(ValidValues callaza_a_sboValues, string callaza_a_sSelect, bool callaza_a_bEmpty)
        {
            while (callaza_a_sboValues.Count > 0)
            {
                callaza_a_sboValues.Remove(0, BoSearchKey.psk_Index);
            }
            if (callaza_a_bEmpty)
            {
                callaza_a_sboValues.Add("", "");
            }
            System.Data.DataTable callaza_l_dt = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelect, true);
            foreach (System.Data.DataRow callaza_l_dr in callaza_l_dt.Rows)
            {
                string callaza_l_sValue = callaza_l_dr[0].ToString();
                string callaza_l_sDescription = callaza_l_dt.Columns.Count > 1 ? callaza_l_dr[1].ToString() : callaza_l_sValue;
                if (callaza_a_bEmpty && callaza_l_sValue == "")
                {
                    continue;
                }
                callaza_a_sboValues.Add(callaza_l_sValue, callaza_l_sDescription);
            }
        }

        /// <summary>
        /// Shows a wait text on the status bar while the form loads its data.
        /// </summary>
        public void CALLAZA_m_LoadingBegin(string callaza_a_sText)
        {
            CALLAZA_p_SboApplication.StatusBar.SetText(callaza_a_sText, BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
            if (callaza_i_sboForm != null)
            {
                callaza_i_sboForm.Freeze(true);
            }
        }

        public void CALLAZA_m_LoadingEnd()
        {
            if (callaza_i_sboForm != null)
            {
                callaza_i_sboForm.Freeze(false);
            }
            CALLAZA_p_SboApplication.SetStatusBarMessage("", BoMessageTime.bmt_Short, false);
        }

        /// <summary>
        /// Adds an entry (UID, caption) to the client's context menu while the form is active.
        /// </summary>
        public void CALLAZA_m_CreateContextMenu(string callaza_a_sMenuUID, string callaza_a_sCaption, bool callaza_a_bEnabled)
        {
            Menus callaza_l_sboMenus = CALLAZA_p_SboApplication.Menus.Item("1280").SubMenus;
            if (!CALLAZA_p_SboApplication.Menus.Exists(callaza_a_sMenuUID))
            {
                MenuItem callaza_l_sboItem = callaza_l_sboMenus.Add(callaza_a_sMenuUID, callaza_a_sCaption, BoMenuType.mt_STRING, callaza_l_sboMenus.Count);
                callaza_l_sboItem.Enabled = callaza_a_bEnabled;
            }
            callaza_i_htContextMenus[callaza_a_sMenuUID] = callaza_a_sCaption;
        }

        public void CALLAZA_m_RemoveContextMenu(string callaza_a_sMenuUID)
        {
            if (CALLAZA_p_SboApplication.Menus.Exists(callaza_a_sMenuUID))
            {
                CALLAZA_p_SboApplication.Menus.RemoveEx(callaza_a_sMenuUID);
            }
            callaza_i_htContextMenus.Remove(callaza_a_sMenuUID);
        }

        #endregion

        #region Load event

        /// <summary>
        /// The client form was made; the parts fill it here.
        /// </summary>
        protected virtual void CALLAZA_m_FormLoadEvent()
        {
        }

        #endregion
    }
}
