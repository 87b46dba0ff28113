using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace CALLAZA.Base.MainAddOn
{
    /// <summary>
    /// One add-on object of a segment (the segment's CALLAZA_AddOn).
    /// </summary>
    public class CALLAZA_Segment
    {
        private CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsClass;

        public CALLAZA_Segment(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsClass)
        {
            callaza_i_clsClass = callaza_a_clsClass;
        }

        public CALLAZA.Base.AddOn.CALLAZA_AddOn CALLAZA_p_Class
        {
            get { return callaza_i_clsClass; }
        }
    }

    /// <summary>
    /// The state that the main add-on and its segments share: the segments (their codes and names
    /// in CALLAZA_p_SegmentsInfo "1".."n" -> "code;name;namespace", their add-on objects in
    /// CALLAZA_p_Segments by code), the mode, the debug log and the company-wide values the main
    /// add-on works out at start-up.
    /// </summary>
    public class CALLAZA_MainAddOn
    {
        private Hashtable callaza_i_htSegmentsInfo = new Hashtable();
        private Dictionary<string, List<CALLAZA_Segment>> callaza_i_dicSegments = new Dictionary<string, List<CALLAZA_Segment>>();
        private CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsMain;
        private string callaza_i_sCLCReq = "";

        public CALLAZA_MainAddOn()
        {
            CALLAZA_p_AddOnCode = "";
            CALLAZA_p_AddOnName = "";
            CALLAZA_p_Action = "";
            CALLAZA_p_AddOnStartUpPath = AppDomain.CurrentDomain.BaseDirectory;
            CALLAZA_p_ApplicationMode = "RELEASE";
        }

        /// <summary>
        /// The client the add-ons run in (attached by the start, with its company).
        /// </summary>
        public SAPbouiCOM.Application CALLAZA_p_SboApplication { get; set; }

        public string CALLAZA_p_AddOnCode { get; set; }
        public string CALLAZA_p_AddOnName { get; set; }

        /// <summary>
        /// START while the main add-on starts, CONTINUE when its checks passed, EXIT when not.
        /// </summary>
        public string CALLAZA_p_Action { get; set; }
        public string CALLAZA_p_AddOnStartUpPath { get; set; }
        public string CALLAZA_p_ApplicationMode { get; set; }
        public StreamWriter CALLAZA_p_LogDEBUGDF { get; set; }

        public bool CALLAZA_p_AddOnAllOK { get; set; }
        public bool CALLAZA_p_AllSegmentsUpgraded { get; set; }
        public bool CALLAZA_p_UpgradeNotCompleted { get; set; }
        public bool CALLAZA_p_RestartRequired { get; set; }

        public Hashtable CALLAZA_p_SegmentsInfo
        {
            get { return callaza_i_htSegmentsInfo; }
            set { callaza_i_htSegmentsInfo = value; }
        }

        public Dictionary<string, List<CALLAZA_Segment>> CALLAZA_p_Segments
        {
            get { return callaza_i_dicSegments; }
        }

        /// <summary>
        /// The main add-on object (the first add-on created on this object).
        /// </summary>
        public CALLAZA.Base.AddOn.CALLAZA_AddOn CALLAZA_p_MainClass
        {
            get { return callaza_i_clsMain; }
        }

        /// <summary>
        /// The localisation (SK/CZ) the main add-on settled on.
        /// </summary>
        public string CALLAZA_p_CLCReq
        {
            get { return callaza_i_clsMain != null ? callaza_i_clsMain.CALLAZA_p_CLCReq : callaza_i_sCLCReq; }
            set
            {
                callaza_i_sCLCReq = value;
                if (callaza_i_clsMain != null)
                {
                    callaza_i_clsMain.CALLAZA_p_CLCReq = value;
                }
            }
        }

        public string CALLAZA_p_ImagesDirectoryPath
        {
            get { return callaza_i_clsMain != null ? callaza_i_clsMain.CALLAZA_p_ImagesDirectoryPath : ""; }
        }

        public string CALLAZA_p_LocalCurrency
        {
            get { return CALLAZA_m_AdminInfo("LocalCurrency"); }
        }

        public string CALLAZA_p_SystemCurrency
        {
            get { return CALLAZA_m_AdminInfo("SystemCurrency"); }
        }

        public string CALLAZA_p_HomeCountry
        {
            get { return CALLAZA_m_AdminInfo("Country"); }
        }

        /// <summary>
        /// Direct exchange-rate quotation of the company.
        /// </summary>
        public bool CALLAZA_p_DirectRate
        {
            get { return CALLAZA_m_AdminInfo("DirectIndirectRate") == SAPbobsCOM.BoYesNoEnum.tYES.ToString(); }
        }

        /// <summary>
        /// The client is of version 8.8 or later.
        /// </summary>
        public bool CALLAZA_p_Functionality88
        {
            get { return callaza_i_clsMain != null && callaza_i_clsMain.CALLAZA_p_SboCompany != null && callaza_i_clsMain.CALLAZA_p_SboCompany.Version > 880000; }
        }

        /// <summary>
        /// Called by the add-on constructor: the first add-on is the main one, every other one is
        /// a segment and is listed under its code.
        /// </summary>
        public void CALLAZA_m_RegisterAddOn(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn)
        {
            if (callaza_i_clsMain == null)
            {
                callaza_i_clsMain = callaza_a_clsAddOn;
                if (callaza_i_sCLCReq != "")
                {
                    callaza_a_clsAddOn.CALLAZA_p_CLCReq = callaza_i_sCLCReq;
                }
                return;
            }
            if (!callaza_i_dicSegments.ContainsKey(callaza_a_clsAddOn.CALLAZA_p_AddOnCode))
            {
                callaza_i_dicSegments.Add(callaza_a_clsAddOn.CALLAZA_p_AddOnCode, new List<CALLAZA_Segment>());
            }
            callaza_i_dicSegments[callaza_a_clsAddOn.CALLAZA_p_AddOnCode].Add(new CALLAZA_Segment(callaza_a_clsAddOn));
        }

        private string CALLAZA_m_AdminInfo(string callaza_a_sCode)
        {
            string callaza_l_sValue = "";
            if (callaza_i_clsMain != null && callaza_i_clsMain.CALLAZA_p_Bussiness != null)
            {
                callaza_i_clsMain.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo(callaza_a_sCode, ref callaza_l_sValue);
            }
            return callaza_l_sValue;
        }
    }
}
