using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using SAPbouiCOM;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// One item of a CALLAZA form. CALLAZA_p_Value is the value as the user sees it (dates
    /// dd.MM.yyyy), CALLAZA_p_ValueConverted the value as the data source holds it (dates
    /// yyyyMMdd, numbers with a point); for a check box both are its on/off value, for an option
    /// button the value of its data source, for a static text or a button their caption (setting
    /// it leaves the caption as it is). The
    /// table column of an item is the alias of its data binding.
    /// </summary>
    public class CALLAZA_Item
    {
        private CALLAZA_Form callaza_i_clsForm;
        private SAPbouiCOM.Item callaza_i_sboItem;

        public CALLAZA_Item(CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Item callaza_a_sboItem)
        {
            callaza_i_clsForm = callaza_a_clsForm;
            callaza_i_sboItem = callaza_a_sboItem;
            CALLAZA_p_MandatoryErrMsg = "";
        }

        public CALLAZA_Form CALLAZA_p_Form { get { return callaza_i_clsForm; } }
        public SAPbouiCOM.Item CALLAZA_p_SboItem { get { return callaza_i_sboItem; } }
        public string CALLAZA_p_ItemUID { get { return callaza_i_sboItem.UniqueID; } }

        public EditText CALLAZA_p_SboEditText { get { return callaza_i_sboItem.Specific as EditText; } }
        public ComboBox CALLAZA_p_SboComboBox { get { return callaza_i_sboItem.Specific as ComboBox; } }
        public CheckBox CALLAZA_p_SboCheckBox { get { return callaza_i_sboItem.Specific as CheckBox; } }
        public OptionBtn CALLAZA_p_SboOptionButton { get { return callaza_i_sboItem.Specific as OptionBtn; } }
        public StaticText CALLAZA_p_SboStaticText { get { return callaza_i_sboItem.Specific as StaticText; } }
        public Button CALLAZA_p_SboButton { get { return callaza_i_sboItem.Specific as Button; } }

        /// <summary>The item must have a value when the form's data are saved.</summary>
        public bool CALLAZA_p_Mandatory { get; set; }
        public string CALLAZA_p_MandatoryErrMsg { get; set; }

        /// <summary>The user changed the value since the data were last loaded or saved.</summary>
        public bool CALLAZA_p_ValueChanged { get; set; }

        /// <summary>
        /// The data binding of the item (null when it has none).
        /// </summary>
        public DataBind CALLAZA_p_DataBind
        {
            get
            {
                object callaza_l_oSpecific = callaza_i_sboItem.Specific;
                if (callaza_l_oSpecific is EditText) return ((EditText)callaza_l_oSpecific).DataBind;
                if (callaza_l_oSpecific is ComboBox) return ((ComboBox)callaza_l_oSpecific).DataBind;
                if (callaza_l_oSpecific is CheckBox) return ((CheckBox)callaza_l_oSpecific).DataBind;
                if (callaza_l_oSpecific is OptionBtn) return ((OptionBtn)callaza_l_oSpecific).DataBind;
                return null;
            }
        }

        /// <summary>
        /// The user data source the item is bound to (null when it is bound to none).
        /// </summary>
        public UserDataSource CALLAZA_p_SboUserDataSource
        {
            get
            {
                DataBind callaza_l_bind = CALLAZA_p_DataBind;
                if (callaza_l_bind == null || !callaza_l_bind.DataBound || callaza_l_bind.TableName != "")
                {
                    return null;
                }
                return callaza_i_clsForm.CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_l_bind.Alias);
            }
        }

        /// <summary>
        /// The table column the item shows (the alias of its data binding, "" when unbound).
        /// </summary>
        public string CALLAZA_p_ColumnAlias
        {
            get
            {
                DataBind callaza_l_bind = CALLAZA_p_DataBind;
                return callaza_l_bind != null && callaza_l_bind.DataBound ? callaza_l_bind.Alias : "";
            }
        }

        /// <summary>
        /// The value as the data source holds it.
        /// </summary>
        public string CALLAZA_p_ValueConverted
        {
            get
            {
                object callaza_l_oSpecific = callaza_i_sboItem.Specific;
                if (callaza_l_oSpecific is EditText) return ((EditText)callaza_l_oSpecific).Value;
                if (callaza_l_oSpecific is ComboBox) return ((ComboBox)callaza_l_oSpecific).Value;
                if (callaza_l_oSpecific is CheckBox) return ((CheckBox)callaza_l_oSpecific).Checked ? ((CheckBox)callaza_l_oSpecific).ValOn : ((CheckBox)callaza_l_oSpecific).ValOff;
                if (callaza_l_oSpecific is OptionBtn) return CALLAZA_m_OptionValue((OptionBtn)callaza_l_oSpecific);
                if (callaza_l_oSpecific is StaticText) return ((StaticText)callaza_l_oSpecific).Caption;
                if (callaza_l_oSpecific is Button) return ((Button)callaza_l_oSpecific).Caption;
                return "";
            }
            set
            {
                string callaza_l_sValue = value ?? "";
                object callaza_l_oSpecific = callaza_i_sboItem.Specific;
                if (callaza_l_oSpecific is EditText) ((EditText)callaza_l_oSpecific).Value = callaza_l_sValue;
                else if (callaza_l_oSpecific is ComboBox) CALLAZA_m_SelectCombo((ComboBox)callaza_l_oSpecific, callaza_l_sValue, callaza_i_clsForm.CALLAZA_p_SboForm);
                // a check box is ticked by its "on" value or by a flag given as TRUE
                else if (callaza_l_oSpecific is CheckBox) ((CheckBox)callaza_l_oSpecific).Checked = callaza_l_sValue == ((CheckBox)callaza_l_oSpecific).ValOn || callaza_l_sValue == "TRUE";
                else if (callaza_l_oSpecific is OptionBtn) CALLAZA_m_SetOptionValue((OptionBtn)callaza_l_oSpecific, callaza_l_sValue);
                // a static text or a button has no value: it keeps its caption
            }
        }

        /// <summary>
        /// The value as the user sees it.
        /// </summary>
        public string CALLAZA_p_Value
        {
            get
            {
                object callaza_l_oSpecific = callaza_i_sboItem.Specific;
                if (callaza_l_oSpecific is EditText) return ((EditText)callaza_l_oSpecific).String;
                return CALLAZA_p_ValueConverted;
            }
            set
            {
                object callaza_l_oSpecific = callaza_i_sboItem.Specific;
                if (callaza_l_oSpecific is EditText) ((EditText)callaza_l_oSpecific).String = value ?? "";
                else CALLAZA_p_ValueConverted = value;
            }
        }

        /// <summary>
        /// The description of the value a combo box shows ("" when none).
        /// </summary>
        public string CALLAZA_p_ComboDescription
        {
            get
            {
                ComboBox callaza_l_sboCombo = CALLAZA_p_SboComboBox;
                return callaza_l_sboCombo != null && callaza_l_sboCombo.Selected != null ? callaza_l_sboCombo.Selected.Description : "";
            }
        }

        public void CALLAZA_m_Click()
        {
            callaza_i_sboItem.Click(BoCellClickType.ct_Regular);
        }

        public override string ToString()
        {
            return CALLAZA_p_Value;
        }

        private string CALLAZA_m_OptionValue(OptionBtn callaza_a_sboOption)
        {
            DataBind callaza_l_bind = callaza_a_sboOption.DataBind;
            if (callaza_l_bind.DataBound)
            {
                SAPbouiCOM.Form callaza_l_sboForm = callaza_i_clsForm.CALLAZA_p_SboForm;
                if (callaza_l_bind.TableName == "")
                {
                    return callaza_l_sboForm.DataSources.UserDataSources.Item(callaza_l_bind.Alias).ValueEx;
                }
                DBDataSource callaza_l_sboDB = callaza_l_sboForm.DataSources.DBDataSources.Item(callaza_l_bind.TableName);
                return callaza_l_sboDB.Size > 0 ? callaza_l_sboDB.GetValue(callaza_l_bind.Alias, callaza_l_sboDB.Offset) : "";
            }
            return callaza_a_sboOption.Selected ? callaza_a_sboOption.ValOn : callaza_a_sboOption.ValOff;
        }

        private void CALLAZA_m_SetOptionValue(OptionBtn callaza_a_sboOption, string callaza_a_sValue)
        {
            DataBind callaza_l_bind = callaza_a_sboOption.DataBind;
            if (callaza_l_bind.DataBound)
            {
                SAPbouiCOM.Form callaza_l_sboForm = callaza_i_clsForm.CALLAZA_p_SboForm;
                if (callaza_l_bind.TableName == "")
                {
                    callaza_l_sboForm.DataSources.UserDataSources.Item(callaza_l_bind.Alias).ValueEx = callaza_a_sValue;
                }
                else
                {
                    DBDataSource callaza_l_sboDB = callaza_l_sboForm.DataSources.DBDataSources.Item(callaza_l_bind.TableName);
                    if (callaza_l_sboDB.Size == 0)
                    {
                        callaza_l_sboDB.InsertRecord(0);
                    }
                    callaza_l_sboDB.SetValue(callaza_l_bind.Alias, callaza_l_sboDB.Offset, callaza_a_sValue);
                }
                return;
            }
            callaza_a_sboOption.Selected = callaza_a_sValue == callaza_a_sboOption.ValOn;
        }

        internal static void CALLAZA_m_SelectCombo(ComboBox callaza_a_sboCombo, string callaza_a_sValue, SAPbouiCOM.Form callaza_a_sboForm = null)
        {
            for (int callaza_l_i = 0; callaza_l_i < callaza_a_sboCombo.ValidValues.Count; callaza_l_i++)
            {
                if (callaza_a_sboCombo.ValidValues.Item(callaza_l_i).Value == callaza_a_sValue)
                {
                    callaza_a_sboCombo.Select(callaza_l_i, BoSearchKey.psk_Index);
                    return;
                }
            }
            // a value not (yet) among the valid values is kept in the bound data source, as the client does
            DataBind callaza_l_bind = callaza_a_sboCombo.DataBind;
            if (callaza_a_sboForm == null || callaza_l_bind == null || !callaza_l_bind.DataBound)
            {
                return;
            }
            if (callaza_l_bind.TableName == "")
            {
                callaza_a_sboForm.DataSources.UserDataSources.Item(callaza_l_bind.Alias).ValueEx = callaza_a_sValue;
                return;
            }
            DBDataSource callaza_l_sboDB = callaza_a_sboForm.DataSources.DBDataSources.Item(callaza_l_bind.TableName);
            if (callaza_l_sboDB.Size == 0)
            {
                callaza_l_sboDB.InsertRecord(0);
            }
            callaza_l_sboDB.SetValue(callaza_l_bind.Alias, callaza_l_sboDB.Offset, callaza_a_sValue);
        }
    }

    /// <summary>An edit item of a CALLAZA form.</summary>
    public class CALLAZA_EditText : CALLAZA_Item
    {
        public CALLAZA_EditText(CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Item callaza_a_sboItem) : base(callaza_a_clsForm, callaza_a_sboItem) { }
    }

    /// <summary>A static text item of a CALLAZA form.</summary>
    public class CALLAZA_StaticText : CALLAZA_Item
    {
        public CALLAZA_StaticText(CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Item callaza_a_sboItem) : base(callaza_a_clsForm, callaza_a_sboItem) { }
    }

    /// <summary>An option button item of a CALLAZA form.</summary>
    public class CALLAZA_OptionButton : CALLAZA_Item
    {
        public CALLAZA_OptionButton(CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Item callaza_a_sboItem) : base(callaza_a_clsForm, callaza_a_sboItem) { }
    }

    /// <summary>
    /// A collection by UID (items, matrices, matrix columns): an indexer, Item / get_Item / ITEM /
    /// CALLAZA_m_Item by UID or position, in the order the members were added.
    /// </summary>
    public class CALLAZA_Collection<T> : IEnumerable where T : class
    {
        private List<T> callaza_i_list = new List<T>();
        private Dictionary<string, T> callaza_i_dic = new Dictionary<string, T>();

        [IndexerName("CALLAZA_Member")]
        public T this[object callaza_a_oIndex]
        {
            get { return CALLAZA_m_Item(callaza_a_oIndex); }
        }

        public T Item(object callaza_a_oIndex) { return CALLAZA_m_Item(callaza_a_oIndex); }
        public T get_Item(object callaza_a_oIndex) { return CALLAZA_m_Item(callaza_a_oIndex); }
        public T ITEM(object callaza_a_oIndex) { return CALLAZA_m_Item(callaza_a_oIndex); }

        public T CALLAZA_m_Item(object callaza_a_oIndex)
        {
            if (callaza_a_oIndex is int)
            {
                return callaza_i_list[(int)callaza_a_oIndex];
            }
            if (callaza_a_oIndex is T)
            {
                return (T)callaza_a_oIndex;
            }
            T callaza_l_member;
            if (!callaza_i_dic.TryGetValue(Convert.ToString(callaza_a_oIndex), out callaza_l_member))
            {
                throw new KeyNotFoundException("Not found: " + callaza_a_oIndex);
            }
            return callaza_l_member;
        }

        public bool CALLAZA_m_Contains(string callaza_a_sUID)
        {
            return callaza_i_dic.ContainsKey(callaza_a_sUID);
        }

        public int Count { get { return callaza_i_list.Count; } }
        public int CALLAZA_m_Count { get { return callaza_i_list.Count; } }

        protected void CALLAZA_m_Add(string callaza_a_sUID, T callaza_a_member)
        {
            if (callaza_i_dic.ContainsKey(callaza_a_sUID))
            {
                callaza_i_list.Remove(callaza_i_dic[callaza_a_sUID]);
            }
            callaza_i_dic[callaza_a_sUID] = callaza_a_member;
            callaza_i_list.Add(callaza_a_member);
        }

        public void Clear()
        {
            callaza_i_list.Clear();
            callaza_i_dic.Clear();
        }

        protected List<T> CALLAZA_p_List { get { return callaza_i_list; } }

        public IEnumerator GetEnumerator()
        {
            return new List<T>(callaza_i_list).GetEnumerator();
        }
    }

    /// <summary>
    /// Items of a form (or a chosen subset, e.g. the changed items).
    /// </summary>
    public class CALLAZA_Items : CALLAZA_Collection<CALLAZA_Item>
    {
        private CALLAZA_Form callaza_i_clsForm;

        public CALLAZA_Items(CALLAZA_Form callaza_a_clsForm)
        {
            callaza_i_clsForm = callaza_a_clsForm;
        }

        public void CALLAZA_m_Add(CALLAZA_Item callaza_a_clsItem)
        {
            CALLAZA_m_Add(callaza_a_clsItem.CALLAZA_p_ItemUID, callaza_a_clsItem);
        }

        /// <summary>The items that must have a value.</summary>
        public CALLAZA_Items CALLAZA_p_MandatoryItems
        {
            get
            {
                CALLAZA_Items callaza_l_clsItems = new CALLAZA_Items(callaza_i_clsForm);
                foreach (CALLAZA_Item callaza_l_clsItem in CALLAZA_p_List)
                {
                    if (callaza_l_clsItem.CALLAZA_p_Mandatory)
                    {
                        callaza_l_clsItems.CALLAZA_m_Add(callaza_l_clsItem);
                    }
                }
                return callaza_l_clsItems;
            }
        }

        /// <summary>The items the user changed.</summary>
        public CALLAZA_Items CALLAZA_p_ChangedItems
        {
            get
            {
                CALLAZA_Items callaza_l_clsItems = new CALLAZA_Items(callaza_i_clsForm);
                foreach (CALLAZA_Item callaza_l_clsItem in CALLAZA_p_List)
                {
                    if (callaza_l_clsItem.CALLAZA_p_ValueChanged)
                    {
                        callaza_l_clsItems.CALLAZA_m_Add(callaza_l_clsItem);
                    }
                }
                return callaza_l_clsItems;
            }
        }

        public void CALLAZA_m_ResetItemsChangedProperty()
        {
            foreach (CALLAZA_Item callaza_l_clsItem in CALLAZA_p_List)
            {
                callaza_l_clsItem.CALLAZA_p_ValueChanged = false;
            }
        }
    }

    /// <summary>
    /// Matrices of a form.
    /// </summary>
    public class CALLAZA_Matrixes : CALLAZA_Collection<CALLAZA_Matrix>
    {
        public void CALLAZA_m_Add(CALLAZA_Matrix callaza_a_clsMatrix)
        {
            CALLAZA_m_Add(callaza_a_clsMatrix.CALLAZA_p_SboItem.UniqueID, callaza_a_clsMatrix);
        }
    }
}
