/*
 * Holds four on/off flags for this screen, which other code sets and reads through its properties.
 * The screen registers itself on the business object during load so that code can reach it.
 * Activating the window clears all four flags, but only when the F120060805 selected flag is set,
 * and the base activate handler runs before that reset.
 */
using CALLAZA.Base;
using System;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using SAPbouiCOM;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FDBGND : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// These flags change only through the properties below and the reset on activation.
        /// </summary>
        private bool callaza_i_bF120060803Activated, callaza_i_bF120060803Selected, callaza_i_bF120060805Activated, callaza_i_bF120060805Selected;

        public CALLAZA_FDBGND(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = string.Empty;
            callaza_i_clsAddOn = callaza_a_clsAddOn;
        }

        // معرف انكين 
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        // معرف رجعيه
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }
        // خاصيه معرفه واستبدال قيمه تفعيل مدي النمط الموظف
        public bool CALLAZA_p_F120060803Activated
        {
            set
            {
                callaza_i_bF120060803Activated = value;
            }
            get
            {
                return callaza_i_bF120060803Activated;
            }
        }
        // خاصيه معرفه واستبدال قيمه اختيار مدي النمط الموظف
        public bool CALLAZA_p_F120060803Selected
        {
            set
            {
                callaza_i_bF120060803Selected = value;
            }
            get
            {
                return callaza_i_bF120060803Selected;
            }
        }
        // خاصيه معرفه واستبدال قيمه تفعيل مدي هيكل النمط
        public bool CALLAZA_p_F120060805Activated
        {
            set
            {
                callaza_i_bF120060805Activated = value;
            }
            get
            {
                return callaza_i_bF120060805Activated;
            }
        }
        // خاصيه معرفه واستبدال قيمه اختيار مدي هيكل النمط
        public bool CALLAZA_p_F120060805Selected
        {
            // Write-only from outside; the flag is read only inside this class, where it triggers
            // the reset on activation.
            set
            {
                callaza_i_bF120060805Selected = value;
            }
        }

        // حدث تحميل الشاشه
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }
        // حدث تفعيل النافذه
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The base handler runs before the reset, so it sees the flags as they were.
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);

            try
            {
                // All four flags are cleared together, not only the F120060805 pair; when this
                // flag is false, activation leaves every flag as it is.
                if (callaza_i_bF120060805Selected == true)
                {
                    callaza_i_bF120060805Selected = false;
                    callaza_i_bF120060805Activated = false;
                    callaza_i_bF120060803Selected = false;
                    callaza_i_bF120060803Activated = false;
                }
            }
            catch
            {
            }
        }
        // Cالدوال الرئيسية
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Publishes this instance on the business object so other code can reach its
                // flags; it is set only once the form has loaded.
                CALLAZA_p_Bussiness.CALLAZA_p_FDBGND = this;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
