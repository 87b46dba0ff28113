/*
 * Before any find, add or record-navigation menu action on this SAP form, the menu events of the
 * active add-on segments are detached and the base handler then runs. A background thread attaches
 * them again five seconds later. The unregister step runs on the calling thread and the register
 * step runs on the waiting thread. Those two steps share the segment dictionary of the main add-on
 * and the waiting-thread field. Each new action aborts a restore that is still pending and starts
 * a new one.
 */
using CALLAZA.QUAMEZO;
using CALLAZA.Base;
using CALLAZA.Base.MainAddOn;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using System.Collections.Generic;
using System.Threading;

namespace CALLAZA.QUAMEZO
{
    public class CALLAZA_SAPFORM: CALLAZA_Form
        {
        // Fields of this class (callaza_i_clsAddOn with this add-on's type).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// This is taken from the add-on in the constructor, and its segment dictionary drives both
        /// the detach loop and the re-attach loop.
        /// </summary>
        private CALLAZA_MainAddOn callaza_i_clsMainAddOn;
        /// <summary>
        /// This holds the thread that restores menu events. It is null until the first menu action
        /// and is replaced on every action.
        /// </summary>
        private Thread callaza_i_tWaitingThread;

        public CALLAZA_SAPFORM(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = string.Empty;
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_clsMainAddOn = callaza_a_clsAddOn.CALLAZA_p_MainAddOn;
        }

        #region Property

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        #endregion

        #region Protected Method

        /// <summary>
        /// This override and the five that follow use the same order: detach the menu events first,
        /// then call the base handler, so that the base handler runs while those add-ons are not
        /// registered for menu events.
        /// </summary>
        protected override void CALLAZA_m_RecordFind_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_m_UnregistryMenuEventForSAPFORM();

            base.CALLAZA_m_RecordFind_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_RecordAdd_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_m_UnregistryMenuEventForSAPFORM();

            base.CALLAZA_m_RecordAdd_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_m_UnregistryMenuEventForSAPFORM();

            base.CALLAZA_m_RecordFirst_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_m_UnregistryMenuEventForSAPFORM();

            base.CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_RecordNext_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_m_UnregistryMenuEventForSAPFORM();

            base.CALLAZA_m_RecordNext_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_RecordLast_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_m_UnregistryMenuEventForSAPFORM();

            base.CALLAZA_m_RecordLast_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region Private Method

        private void CALLAZA_m_UnregistryMenuEventForSAPFORM()
        {
            // A restore that is still pending is cancelled, so repeated actions restart the delay.
            // For example, with actions at 0 s and 3 s, the first thread is aborted and events
            // come back at about 8 s.
            if (callaza_i_tWaitingThread != null && callaza_i_tWaitingThread.IsAlive)
            {
                callaza_i_tWaitingThread.Abort();
            }

            if (callaza_i_clsMainAddOn.CALLAZA_p_Segments.Count > 0)
            {
                Base.AddOn.CALLAZA_AddOn callaza_l_clsAddOn;
                foreach (KeyValuePair<string, List<Base.MainAddOn.CALLAZA_Segment>> callaza_l_Segment in callaza_i_clsMainAddOn.CALLAZA_p_Segments)
                {
                    // The first segment in each list supplies the add-on whose events are toggled.
                    callaza_l_clsAddOn = callaza_l_Segment.Value[0].CALLAZA_p_Class;
                    // Add-ons already registered for SAP-form toolbar events keep their menu
                    // events. The same three-part test appears in the register loop, and the two
                    // must stay identical, or an add-on could be detached and never re-attached.
                    if (callaza_i_clsMainAddOn.CALLAZA_p_AddOnAllOK && callaza_l_clsAddOn.CALLAZA_p_AddOnActive && !callaza_l_clsAddOn.CALLAZA_p_RegisteredToolBarEventForSAPFORM)
                    {
                        callaza_l_clsAddOn.CALLAZA_m_UnRegistryEvents(callaza_l_clsAddOn.CALLAZA_p_RegisteredMenuEvent);
                    }
                }
            }

            callaza_i_tWaitingThread = new Thread(CALLAZA_m_RegistryMenuEventForSAPFORM);
            // The apartment state must be set before Start, which is why this call comes before
            // it.
            callaza_i_tWaitingThread.SetApartmentState(ApartmentState.STA);
            callaza_i_tWaitingThread.Start();
        }
        
        private void CALLAZA_m_RegistryMenuEventForSAPFORM()
        {
            // This fixed five-second wait is the only delay before events are restored. It runs on
            // the waiting thread, not the caller's.
            Thread.Sleep(5000);
            if (callaza_i_clsMainAddOn.CALLAZA_p_Segments.Count > 0)
            {
                Base.AddOn.CALLAZA_AddOn callaza_l_clsAddOn;
                foreach (KeyValuePair<string, List<Base.MainAddOn.CALLAZA_Segment>> callaza_l_Segment in callaza_i_clsMainAddOn.CALLAZA_p_Segments)
                {
                    callaza_l_clsAddOn = callaza_l_Segment.Value[0].CALLAZA_p_Class;
                    if (callaza_i_clsMainAddOn.CALLAZA_p_AddOnAllOK && callaza_l_clsAddOn.CALLAZA_p_AddOnActive && !callaza_l_clsAddOn.CALLAZA_p_RegisteredToolBarEventForSAPFORM)
                    {
                        // The add-on's own registered menu event set is passed back, which mirrors
                        // the unregister call.
                        callaza_l_clsAddOn.CALLAZA_m_RegistryEvents(callaza_l_clsAddOn.CALLAZA_p_RegisteredMenuEvent);
                    }
                }
            }
        }
        #endregion
    }
}
