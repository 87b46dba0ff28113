using System;
using System.Collections;
using SAPbouiCOM;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// Choose-from-list of the form's items and matrix columns.
    /// </summary>
    public partial class CALLAZA_Form
    {
        /// <summary>
        /// Ties a choose-from-list of a business object (object type, e.g. "2" partners) to an edit
        /// item: the item takes the chosen object's field callaza_a_sAlias; the list shows only the
        /// objects whose callaza_a_sCondAlias meets the operation with callaza_a_sCondVal (co_NOT_NULL:
        /// whose callaza_a_sCondAlias, or else callaza_a_sAlias, is set). A list of this UID that
        /// the form already has is used as it is.
        /// </summary>
        public ChooseFromList CALLAZA_m_SetCFL_Item(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sCFLUID, string callaza_a_sObjectType, string callaza_a_sAlias, BoConditionOperation callaza_a_Operation, string callaza_a_sCondAlias, string callaza_a_sCondVal = "")
        {
            ChooseFromList callaza_l_sboCFL = CALLAZA_m_AddCFL(callaza_a_sboForm, callaza_a_sCFLUID, callaza_a_sObjectType, callaza_a_sAlias, callaza_a_Operation, callaza_a_sCondAlias, callaza_a_sCondVal);
            EditText callaza_l_sboEdit = (EditText)callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
            callaza_l_sboEdit.ChooseFromListUID = callaza_a_sCFLUID;
            callaza_l_sboEdit.ChooseFromListAlias = callaza_a_sAlias;
            return callaza_l_sboCFL;
        }

        /// <summary>
        /// As CALLAZA_m_SetCFL_Item, for a column of a matrix.
        /// </summary>
        public ChooseFromList CALLAZA_m_SetCFL_Column(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID, string callaza_a_sColumnUID, string callaza_a_sCFLUID, string callaza_a_sObjectType, string callaza_a_sAlias, BoConditionOperation callaza_a_Operation, string callaza_a_sCondAlias, string callaza_a_sCondVal = "")
        {
            ChooseFromList callaza_l_sboCFL = CALLAZA_m_AddCFL(callaza_a_sboForm, callaza_a_sCFLUID, callaza_a_sObjectType, callaza_a_sAlias, callaza_a_Operation, callaza_a_sCondAlias, callaza_a_sCondVal);
            Column callaza_l_sboColumn = ((SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrixUID).Specific).Columns.Item(callaza_a_sColumnUID);
            callaza_l_sboColumn.ChooseFromListUID = callaza_a_sCFLUID;
            callaza_l_sboColumn.ChooseFromListAlias = callaza_a_sAlias;
            return callaza_l_sboCFL;
        }

        private ChooseFromList CALLAZA_m_AddCFL(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sCFLUID, string callaza_a_sObjectType, string callaza_a_sAlias, BoConditionOperation callaza_a_Operation, string callaza_a_sCondAlias, string callaza_a_sCondVal)
        {
            foreach (ChooseFromList callaza_l_sboExisting in callaza_a_sboForm.ChooseFromLists)
            {
                if (callaza_l_sboExisting.UniqueID == callaza_a_sCFLUID)
                {
                    return callaza_l_sboExisting;
                }
            }
            ChooseFromListCreationParams callaza_l_sboParams = (ChooseFromListCreationParams)CALLAZA_p_SboApplication.CreateObject(BoCreatableObjectType.cot_ChooseFromListCreationParams);
            callaza_l_sboParams.MultiSelection = false;
            callaza_l_sboParams.ObjectType = callaza_a_sObjectType;
            callaza_l_sboParams.UniqueID = callaza_a_sCFLUID;
            ChooseFromList callaza_l_sboCFL = callaza_a_sboForm.ChooseFromLists.Add(callaza_l_sboParams);
            Conditions callaza_l_sboConditions = callaza_l_sboCFL.GetConditions();
            Condition callaza_l_sboCondition = callaza_l_sboConditions.Add();
            callaza_l_sboCondition.Alias = string.IsNullOrEmpty(callaza_a_sCondAlias) ? callaza_a_sAlias : callaza_a_sCondAlias;
            callaza_l_sboCondition.Operation = callaza_a_Operation;
            if (callaza_a_Operation != BoConditionOperation.co_NOT_NULL)
            {
                callaza_l_sboCondition.CondVal = callaza_a_sCondVal ?? "";
            }
            callaza_l_sboCFL.SetConditions(callaza_l_sboConditions);
            return callaza_l_sboCFL;
        }
    }
}
