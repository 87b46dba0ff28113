using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;
using SAPbouiCOM;

namespace CALLAZA.Base.AddOn
{
    /// <summary>
    /// The forms loader, the menu and the dispatch of the client's events to the forms of the add-on.
    /// </summary>
    public partial class CALLAZA_AddOn
    {
        #region Forms

        /// <summary>
        /// The form object last made by the loader.
        /// </summary>
        public CALLAZA.Base.Form.CALLAZA_Form CALLAZA_p_Form { get; set; }

        /// <summary>
        /// The form that was last opened or activated.
        /// </summary>
        public CALLAZA.Base.Form.CALLAZA_Form CALLAZA_p_CurrentForm { get; set; }

        /// <summary>
        /// The open forms of the add-on by their client form UID.
        /// </summary>
        public Hashtable CALLAZA_p_FormsCollection { get { return callaza_i_htForms; } }

        /// <summary>
        /// Creates a form: the form class (by the part's loader), then its client form from
        /// FormsDirectory/FormName.srf, then its load event. A form class with no form file
        /// (CALLAZA_SAPFORM) is the add-on's hook on the client's own forms: it gets the events
        /// of every form that is not one of the add-on's forms.
        /// </summary>
        public CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_CreateForm(string callaza_a_sFormName, object callaza_a_ParentObject)
        {
            return CALLAZA_m_CreateForm(callaza_a_sFormName, callaza_a_ParentObject, false);
        }

        /// <summary>
        /// As above; a modal form keeps the calling form in CALLAZA_p_CallerForm.
        /// </summary>
        public CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_CreateForm(string callaza_a_sFormName, object callaza_a_ParentObject, bool callaza_a_bModal)
        {
            CALLAZA.Base.Form.CALLAZA_Form callaza_l_clsOld = CALLAZA_p_Form;
            CALLAZA_p_Form = null;
            CALLAZA.Base.Form.CALLAZA_Form callaza_l_clsForm = CALLAZA_m_LoaderCallazaForms(callaza_a_sFormName, callaza_a_ParentObject);
            if (callaza_l_clsForm == null || (callaza_l_clsForm == callaza_l_clsOld && callaza_l_clsOld != null))
            {
                CALLAZA_p_Form = callaza_l_clsOld;
                throw new InvalidOperationException("Unknown form: " + callaza_a_sFormName);
            }
            CALLAZA_p_Form = callaza_l_clsForm;
            callaza_l_clsForm.CALLAZA_p_Modal = callaza_a_bModal;

            string callaza_l_sFile = CALLAZA_p_FormsDirectoryPath + callaza_a_sFormName + CALLAZA_p_FormExtension;
            if (!File.Exists(callaza_l_sFile))
            {
                if (callaza_i_clsSapForm == null)
                {
                    callaza_i_clsSapForm = callaza_l_clsForm;
                    return callaza_l_clsForm;
                }
                throw new FileNotFoundException("Form file not found: " + callaza_l_sFile, callaza_l_sFile);
            }

            string callaza_l_sXml = CALLAZA_m_AssignSboFormEvent(File.ReadAllText(callaza_l_sFile));
            string callaza_l_sUID;
            lock (callaza_s_htAllForms)
            {
                callaza_s_iFormCounter++;
                callaza_l_sUID = callaza_a_sFormName + "_" + callaza_s_iFormCounter.ToString();
                // the client's events of the form while it loads go to none of the add-ons' hooks
                callaza_s_htAllForms[callaza_l_sUID] = this;
            }
            XmlDocument callaza_l_xmlDoc = new XmlDocument();
            callaza_l_xmlDoc.LoadXml(callaza_l_sXml);
            XmlElement callaza_l_xmlForm = (XmlElement)callaza_l_xmlDoc.GetElementsByTagName("form")[0];
            callaza_l_xmlForm.SetAttribute("uid", callaza_l_sUID);
            callaza_l_sXml = callaza_l_xmlDoc.OuterXml;
            callaza_i_sboApplication.LoadBatchActions(ref callaza_l_sXml);

            SAPbouiCOM.Form callaza_l_sboForm = callaza_i_sboApplication.Forms.Item(callaza_l_sUID);
            callaza_i_htForms[callaza_l_sUID] = callaza_l_clsForm;
            CALLAZA_p_CurrentForm = callaza_l_clsForm;
            callaza_l_clsForm.CALLAZA_m_AttachSboForm(callaza_l_sboForm);
            return callaza_l_clsForm;
        }

        /// <summary>
        /// Makes the form class: by default the class ProjectNamespace + FormName of the part's
        /// assembly with a constructor (add-on, form name, parent object). The parts override it.
        /// </summary>
        protected virtual CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string callaza_a_sFormName, object callaza_a_ParentObject)
        {
            Type callaza_l_type = GetType().Assembly.GetType(CALLAZA_p_ProjectNamespace + callaza_a_sFormName);
            if (callaza_l_type != null)
            {
                CALLAZA_p_Form = (CALLAZA.Base.Form.CALLAZA_Form)Activator.CreateInstance(callaza_l_type, new object[] { this, callaza_a_sFormName, callaza_a_ParentObject });
            }
            return CALLAZA_p_Form;
        }

        /// <summary>
        /// Lets the part change the text of a form file before it is loaded.
        /// </summary>
        protected virtual string CALLAZA_m_AssignSboFormEvent(string callaza_a_sFormSRF)
        {
            return callaza_a_sFormSRF;
        }

        /// <summary>
        /// Called by a form when its client form is closed.
        /// </summary>
        internal void CALLAZA_m_RemoveForm(string callaza_a_sFormUID)
        {
            CALLAZA.Base.Form.CALLAZA_Form callaza_l_clsForm = (CALLAZA.Base.Form.CALLAZA_Form)callaza_i_htForms[callaza_a_sFormUID];
            callaza_i_htForms.Remove(callaza_a_sFormUID);
            lock (callaza_s_htAllForms)
            {
                callaza_s_htAllForms.Remove(callaza_a_sFormUID);
            }
            if (CALLAZA_p_CurrentForm == callaza_l_clsForm)
            {
                CALLAZA_p_CurrentForm = null;
            }
        }

        /// <summary>
        /// Removes the layouts of the add-on's forms that the client keeps as the user's forms
        /// (none are kept: the forms are always loaded from the form files).
        /// </summary>
        public void CALLAZA_m_HandleUserForms(bool callaza_a_bDelete)
        {
            if (callaza_a_bDelete)
            {
                CALLAZA_m_DeleteUserForms();
            }
        }

        /// <summary>
        /// Removes the kept layouts of the add-on's forms so that they are built again from the
        /// form files (there are none to remove; open forms stay open).
        /// </summary>
        public void CALLAZA_m_DeleteUserForms()
        {
        }

        /// <summary>
        /// Closes every open form of the add-on.
        /// </summary>
        private void CALLAZA_m_CloseForms()
        {
            foreach (string callaza_l_sUID in new ArrayList(callaza_i_htForms.Keys))
            {
                try
                {
                    callaza_i_sboApplication.Forms.Item(callaza_l_sUID).Close();
                }
                catch
                {
                }
                CALLAZA_m_RemoveForm(callaza_l_sUID);
            }
        }

        #endregion

        #region Menu

        public CALLAZA.Base.Menu.CALLAZA_Menu CALLAZA_p_Menu { get; set; }

        /// <summary>
        /// Makes the menu object of the add-on; the parts override it.
        /// </summary>
        protected virtual CALLAZA.Base.Menu.CALLAZA_Menu CALLAZA_m_LoaderCallazaMenu(string callaza_a_sMenuName)
        {
            CALLAZA_p_Menu = new CALLAZA.Base.Menu.CALLAZA_Menu(this, callaza_a_sMenuName);
            return CALLAZA_p_Menu;
        }

        /// <summary>
        /// Builds the add-on's menu again (after a licence, demo or language change). An error is
        /// shown on the status bar and leaves the add-on without its menu.
        /// </summary>
        public void CALLAZA_m_RefreshMenu()
        {
            try
            {
                if (CALLAZA_p_Menu == null)
                {
                    CALLAZA_m_LoaderCallazaMenu(callaza_i_sMenuName);
                    CALLAZA_p_Menu.CALLAZA_m_SetMenuInfoGroups();
                }
                CALLAZA_p_Menu.CALLAZA_m_UnLoadCallazaExtendedMenu();
                CALLAZA_p_Menu.CALLAZA_m_UnLoadCallazaMenu();
                CALLAZA_p_Menu.CALLAZA_m_LoadCallazaMenu();
                CALLAZA_p_Menu.CALLAZA_m_LoadCallazaExtendedMenu();
            }
            catch (Exception callaza_l_e)
            {
                callaza_i_sboApplication.StatusBar.SetText(CALLAZA_p_AddOnName + ": " + callaza_l_e.Message, BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Error);
            }
        }

        /// <summary>
        /// Removes the add-on's menu from the client.
        /// </summary>
        public void CALLAZA_m_DeleteMenu()
        {
            if (CALLAZA_p_Menu != null)
            {
                CALLAZA_p_Menu.CALLAZA_m_UnLoadCallazaMenu();
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Registers the add-on's handlers for the client's events (each kind once).
        /// </summary>
        public void CALLAZA_m_RegistryEvents(bool callaza_a_bAppEvent, bool callaza_a_bMenuEvent, bool callaza_a_bItemEvent, bool callaza_a_bFormDataEvent, bool callaza_a_bRightClickEvent)
        {
            if (callaza_a_bAppEvent && !callaza_i_bAppEvent)
            {
                callaza_i_sboApplication.AppEvent += CALLAZA_m_AppEvent;
                callaza_i_bAppEvent = true;
            }
            if (callaza_a_bMenuEvent)
            {
                CALLAZA_m_RegistryEvents(true);
            }
            if (callaza_a_bItemEvent && !callaza_i_bItemEvent)
            {
                callaza_i_sboApplication.ItemEvent += CALLAZA_m_ItemEvent;
                callaza_i_bItemEvent = true;
            }
            if (callaza_a_bFormDataEvent && !callaza_i_bFormDataEvent)
            {
                callaza_i_sboApplication.FormDataEvent += CALLAZA_m_FormDataEvent;
                callaza_i_bFormDataEvent = true;
            }
            if (callaza_a_bRightClickEvent && !callaza_i_bRightClickEvent)
            {
                callaza_i_sboApplication.RightClickEvent += CALLAZA_m_RightClickEvent;
                callaza_i_bRightClickEvent = true;
            }
        }

        /// <summary>
        /// Registers the menu event handler only.
        /// </summary>
        public void CALLAZA_m_RegistryEvents(bool callaza_a_bMenuEvent)
        {
            if (callaza_a_bMenuEvent && !callaza_i_bMenuEvent)
            {
                callaza_i_sboApplication.MenuEvent += CALLAZA_m_MenuEvent;
                callaza_i_bMenuEvent = true;
            }
        }

        public void CALLAZA_m_UnRegistryEvents(bool callaza_a_bAppEvent, bool callaza_a_bMenuEvent, bool callaza_a_bItemEvent, bool callaza_a_bFormDataEvent, bool callaza_a_bRightClickEvent)
        {
            if (callaza_a_bAppEvent && callaza_i_bAppEvent)
            {
                callaza_i_sboApplication.AppEvent -= CALLAZA_m_AppEvent;
                callaza_i_bAppEvent = false;
            }
            if (callaza_a_bMenuEvent)
            {
                CALLAZA_m_UnRegistryEvents(true);
            }
            if (callaza_a_bItemEvent && callaza_i_bItemEvent)
            {
                callaza_i_sboApplication.ItemEvent -= CALLAZA_m_ItemEvent;
                callaza_i_bItemEvent = false;
            }
            if (callaza_a_bFormDataEvent && callaza_i_bFormDataEvent)
            {
                callaza_i_sboApplication.FormDataEvent -= CALLAZA_m_FormDataEvent;
                callaza_i_bFormDataEvent = false;
            }
            if (callaza_a_bRightClickEvent && callaza_i_bRightClickEvent)
            {
                callaza_i_sboApplication.RightClickEvent -= CALLAZA_m_RightClickEvent;
                callaza_i_bRightClickEvent = false;
            }
        }

        public void CALLAZA_m_UnRegistryEvents(bool callaza_a_bMenuEvent)
        {
            if (callaza_a_bMenuEvent && callaza_i_bMenuEvent)
            {
                callaza_i_sboApplication.MenuEvent -= CALLAZA_m_MenuEvent;
                callaza_i_bMenuEvent = false;
            }
        }

        /// <summary>
        /// Registers (or removes) the handler of the client's status bar messages.
        /// </summary>
        public void CALLAZA_m_RegistryEvents_StatusBarEvent(bool callaza_a_bRegistry)
        {
            if (callaza_a_bRegistry && !callaza_i_bStatusBarEvent)
            {
                callaza_i_sboApplication.StatusBarEvent += CALLAZA_m_StatusBarEvent;
                callaza_i_bStatusBarEvent = true;
            }
            else if (!callaza_a_bRegistry && callaza_i_bStatusBarEvent)
            {
                callaza_i_sboApplication.StatusBarEvent -= CALLAZA_m_StatusBarEvent;
                callaza_i_bStatusBarEvent = false;
            }
        }

        /// <summary>
        /// The last status bar message of the client is kept in CALLAZA_p_Message.
        /// </summary>
        protected virtual void CALLAZA_m_StatusBarEvent(string Text, BoStatusBarMessageType messageType)
        {
            CALLAZA_p_Message = Text;
        }

        /// <summary>
        /// The form of the add-on with this UID; the hook on the client's forms (CALLAZA_SAPFORM)
        /// for a form of the client; null for a form of another add-on.
        /// </summary>
        private CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_FindForm(string callaza_a_sFormUID)
        {
            CALLAZA.Base.Form.CALLAZA_Form callaza_l_clsForm = (CALLAZA.Base.Form.CALLAZA_Form)callaza_i_htForms[callaza_a_sFormUID];
            if (callaza_l_clsForm != null)
            {
                return callaza_l_clsForm;
            }
            lock (callaza_s_htAllForms)
            {
                return callaza_s_htAllForms.ContainsKey(callaza_a_sFormUID) ? null : callaza_i_clsSapForm;
            }
        }

        private void CALLAZA_m_ItemEvent(string FormUID, ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            CALLAZA.Base.Form.CALLAZA_Form callaza_l_clsForm = CALLAZA_m_FindForm(FormUID);
            if (callaza_l_clsForm == null)
            {
                return;
            }
            if (pVal.EventType == BoEventTypes.et_FORM_ACTIVATE && !pVal.BeforeAction && callaza_i_htForms.ContainsKey(FormUID))
            {
                CALLAZA_p_CurrentForm = callaza_l_clsForm;
            }
            try
            {
                callaza_l_clsForm.CALLAZA_m_ItemEventDispatch(ref pVal, out BubbleEvent);
            }
            catch (Exception callaza_l_e)
            {
                callaza_i_sboApplication.StatusBar.SetText(callaza_l_e.Message, BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Error);
            }
            if (!pVal.BeforeAction && (pVal.EventType == BoEventTypes.et_FORM_UNLOAD || pVal.EventType == BoEventTypes.et_FORM_CLOSE) && callaza_i_htForms.ContainsKey(FormUID))
            {
                CALLAZA_m_RemoveForm(FormUID);
            }
        }

        private void CALLAZA_m_MenuEvent(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                SAPbouiCOM.Form callaza_l_sboForm = callaza_i_sboApplication.Forms.ActiveForm;
                CALLAZA.Base.Form.CALLAZA_Form callaza_l_clsForm = callaza_l_sboForm != null ? CALLAZA_m_FindForm(callaza_l_sboForm.UniqueID) : null;
                if (callaza_l_clsForm != null && callaza_l_clsForm.CALLAZA_m_MenuEventDispatch(callaza_l_sboForm, ref pVal, out BubbleEvent))
                {
                    return;
                }
                if (CALLAZA_p_Menu != null)
                {
                    CALLAZA_p_Menu.CALLAZA_m_MenuEventDispatch(ref pVal, out BubbleEvent);
                }
            }
            catch (Exception callaza_l_e)
            {
                callaza_i_sboApplication.StatusBar.SetText(callaza_l_e.Message, BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Error);
            }
        }

        private void CALLAZA_m_FormDataEvent(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            BubbleEvent = true;
            CALLAZA.Base.Form.CALLAZA_Form callaza_l_clsForm = CALLAZA_m_FindForm(BusinessObjectInfo.FormUID);
            if (callaza_l_clsForm != null)
            {
                try
                {
                    callaza_l_clsForm.CALLAZA_m_FormDataEventDispatch(ref BusinessObjectInfo, out BubbleEvent);
                }
                catch (Exception callaza_l_e)
                {
                    callaza_i_sboApplication.StatusBar.SetText(callaza_l_e.Message, BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Error);
                }
            }
        }

        private void CALLAZA_m_RightClickEvent(ref ContextMenuInfo eventInfo, out bool BubbleEvent)
        {
            BubbleEvent = true;
            CALLAZA.Base.Form.CALLAZA_Form callaza_l_clsForm = CALLAZA_m_FindForm(eventInfo.FormUID);
            if (callaza_l_clsForm != null)
            {
                try
                {
                    callaza_l_clsForm.CALLAZA_m_RightClickEventDispatch(ref eventInfo, out BubbleEvent);
                }
                catch (Exception callaza_l_e)
                {
                    callaza_i_sboApplication.StatusBar.SetText(callaza_l_e.Message, BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Error);
                }
            }
        }

        private void CALLAZA_m_AppEvent(BoAppEventTypes EventType)
        {
            switch (EventType)
            {
                case BoAppEventTypes.aet_ShutDown: CALLAZA_m_ShutDown(); break;
                case BoAppEventTypes.aet_CompanyChanged: CALLAZA_m_CompanyChanged(); break;
                case BoAppEventTypes.aet_ServerTerminition: CALLAZA_m_ServerTerminition(); break;
                case BoAppEventTypes.aet_LanguageChanged: CALLAZA_m_LanguageChanged(); break;
            }
        }

        protected virtual void CALLAZA_m_ShutDown()
        {
            CALLAZA_m_CompanyDisconnect();
        }

        protected virtual void CALLAZA_m_CompanyChanged()
        {
            CALLAZA_m_CompanyDisconnect();
        }

        protected virtual void CALLAZA_m_ServerTerminition()
        {
            CALLAZA_m_CompanyDisconnect();
        }

        /// <summary>
        /// Closes the add-on's forms, removes its handlers and disconnects the company.
        /// </summary>
        public void CALLAZA_m_CompanyDisconnect()
        {
            CALLAZA_m_CloseForms();
            CALLAZA_m_UnRegistryEvents(true, true, true, true, true);
            CALLAZA_m_RegistryEvents_StatusBarEvent(false);
            if (callaza_i_sboCompany != null)
            {
                callaza_i_sboCompany.Disconnect();
            }
        }

        #endregion
    }
}
