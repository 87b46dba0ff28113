/*
 * Shows the results of a report for a period chosen on a parent form. When the form loads, it
 * reads the month, year and calculation mode from the parent and turns them into a month-end date.
 * It then fills the placeholders of an SQL query taken from the form's XML source and loads the
 * returned rows into a matrix. The constructor prepares the query template once, and the period
 * values go in at load time. Every even matrix row is then shaded grey, given a dotted separator
 * and has its first cell merged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_FDVPU : CALLAZA_Form
    {
        #region Private Members

        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Set by casting the parent object, so it is null when the parent is another type, and
        /// then loading fills nothing.
        /// </summary>
        private CALLAZA_FDPVPU callaza_i_clsFDPVPU;

        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Year text, month text and day count joined together, e.g. year 2024 with month value
        /// "02" gives "20240229".
        /// </summary>
        private string callaza_i_sDatum = string.Empty;
        /// <summary>
        /// Placeholders are replaced in this field itself, so once filled, the period values stay
        /// in it.
        /// </summary>
        private string callaza_i_sSelectExecVykaz = string.Empty;
        #endregion Private Members

        #region Constructors

        public CALLAZA_FDVPU(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject) :
            base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Both steps run before the load event, which needs the parent reference and the
            // prepared query.
            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }

        #endregion Constructors

        #region Private Form Methods

        private void CALLAZA_m_SettingParentForms()
        {
            this.callaza_i_clsFDPVPU = base.CALLAZA_p_ParentObject as CALLAZA_FDPVPU;
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            // Index 0 takes the first query from the form's SQL source file.
            this.callaza_i_sSelectExecVykaz = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 0);
            this.callaza_i_sSelectExecVykaz = callaza_i_sSelectExecVykaz.Replace("PrefixNamespace", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace);
            this.callaza_i_sSelectExecVykaz = callaza_i_sSelectExecVykaz.Replace("AddOnCode", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            this.callaza_i_sSelectExecVykaz = callaza_i_sSelectExecVykaz.Replace("callaza_Lng", CALLAZA_Lang.CALLAZA_p_MessagesLng);
            
        }

        #endregion Private Form Methods

        #region Public Form Properties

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
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        #endregion Public Form Properties

        #region Event Handlers

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Fills the form before the base load handler runs.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        

        #endregion Event Handlers

        #region Private Form Methods

        private void CALLAZA_m_LoadForm()
        {
            try
            {


                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                if (this.callaza_i_clsFDPVPU != null)
                {
                    // Shows the period as month/year, e.g. "2/2024".
                    base.CALLAZA_p_Items["CALLAZA_EDATUM"].CALLAZA_p_ValueConverted = this.callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_Value +"/"+ this.callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CROK"].CALLAZA_p_Value;

                    // A non-numeric year or month makes int.Parse throw, and the catch below
                    // passes that on. For year 2024 and month 2 this gives 29.
                    int Days = System.DateTime.DaysInMonth(int.Parse(this.callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CROK"].CALLAZA_p_Value), int.Parse(this.callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_Value));
                    this.callaza_i_sDatum = this.callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CROK"].CALLAZA_p_Value + this.callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_Value + Days.ToString();
                    base.CALLAZA_p_Items["CALLAZA_CSP"].CALLAZA_p_ValueConverted = this.callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CSP"].CALLAZA_p_Value;
                    

                    // Freezing keeps the form from redrawing while the matrix is filled row by
                    // row.
                    CALLAZA_p_SboForm.Freeze(true);
                    this.CALLAZA_m_NaplnVysledky();
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // The help key is the item id followed by the current language code.
            if (pVal.ItemUID == "CALLAZA_BH")
            {
                CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(CALLAZA_p_FormName, pVal.ItemUID + CALLAZA_p_Bussiness.CALLAZA_m_GetLanguage());
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out  BubbleEvent);
        }
        private void CALLAZA_m_NaplnVysledky()
            {
                try
                { 
                // The date goes in as is, while the other values have their quotes doubled by
                // CALLAZA_m_EscapeSql.
                callaza_i_sSelectExecVykaz = callaza_i_sSelectExecVykaz.Replace("callaza_Datum", callaza_i_sDatum);
                callaza_i_sSelectExecVykaz = callaza_i_sSelectExecVykaz.Replace("callaza_TypDate", CALLAZA_m_EscapeSql(callaza_i_clsFDPVPU.CALLAZA_p_TypDate));
                callaza_i_sSelectExecVykaz = callaza_i_sSelectExecVykaz.Replace("callaza_CalkOD", CALLAZA_m_EscapeSql(callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CPOD"].CALLAZA_p_Value));
                callaza_i_sSelectExecVykaz = callaza_i_sSelectExecVykaz.Replace("callaza_SposobPocitania", CALLAZA_m_EscapeSql(callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CSP"].CALLAZA_p_Value));

            DataTable dataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectExecVykaz);

               
                    // An empty result leaves the matrix and column descriptions as they were.
                    if (dataTable.Rows.Count > 0)
                    {
                        // The first row carries the period labels that become the column
                        // descriptions. These columns and Kod_FinAnal are then removed so they do
                        // not become matrix columns.
                        string ObdobieMin = dataTable.Rows[0]["ObdobieMin"].ToString();
                        string ObdobieAkt = dataTable.Rows[0]["ObdobieAkt"].ToString();
                        dataTable.Columns.Remove("ObdobieMin");
                        dataTable.Columns.Remove("ObdobieAkt");
                        dataTable.Columns.Remove("Kod_FinAnal");
                    
                    string cursor = "";

                    int color;

                    foreach (DataRow row in dataTable.Rows)
                    {
                        cursor = row["ColP"].ToString();
                        // A pipe in the text becomes a line break, so one cell can show several
                        // lines.
                        cursor = cursor.Replace("|", "\r\n");
                        row["ColP"] = cursor;
                    }
                    CALLAZA_Matrix matrix = this.CALLAZA_p_Matrixes["CALLAZA_MV"];
                    matrix.CALLAZA_m_SetMatrixFromDataTable(dataTable, false);
                    matrix.CALLAZA_p_ColumnsMtx["ColM"].CALLAZA_p_SboColumn.Description = ObdobieMin;
                    matrix.CALLAZA_p_ColumnsMtx["ColA"].CALLAZA_p_SboColumn.Description = ObdobieAkt;


                    // Rows are 1-based. Starting at 2 with a step of 2 visits rows 2, 4, 6 and so
                    // on up to the row count.
                    for (int i = 2; i <= matrix.CALLAZA_p_SboMatrix.RowCount; i = i + 2)
                    {

                        // The colour is packed as R | G<<8 | B<<16, so black gives 0.
                        color = Color.Black.R | Color.Black.G << 8 | Color.Black.B << 16;
                        matrix.CALLAZA_p_SboMatrix.CommonSetting.SeparateLine(i + 1, color: color, lineType: SAPbouiCOM.BoSeparateLineType.ssl_MediumDotted, dashedLine: true);

                        // This uses the same packing for a light grey, 234*65536 + 234*256 + 234 =
                        // 15395562.
                        color = (234 * 65536) + (234 * 256) + 234;
                        matrix.CALLAZA_p_SboMatrix.CommonSetting.SetCellBackColor(i, 1, color);

                        matrix.CALLAZA_p_SboMatrix.CommonSetting.SetCellBackColor(i, 2, color);
                        // The font colour is set to the background colour, so any text in columns
                        // 2 and 3 of these rows cannot be seen.
                        matrix.CALLAZA_p_SboMatrix.CommonSetting.SetCellFontColor(i, 2, color);

                        matrix.CALLAZA_p_SboMatrix.CommonSetting.SetCellBackColor(i, 3, color);
                        matrix.CALLAZA_p_SboMatrix.CommonSetting.SetCellFontColor(i, 3, color);

                        // Merges the first cell of the even row.
                        matrix.CALLAZA_p_SboMatrix.CommonSetting.MergeCell(i, 1, true);
                    }
                   
                }
            }

                catch (Exception e1)
                {
                    // Adds the form and method name to the front of the message.
                    throw new Exception(CALLAZA_p_FormName+ ".CALLAZA_m_NaplnVysledky :: " + e1.Message);
                }
            }

        private static string CALLAZA_m_EscapeSql(string value)
        {
            // Null is passed through. Single quotes are doubled, e.g. O'Neil becomes O''Neil.
            return value == null ? value : value.Replace("'", "''");
        }

        #endregion Private Form Methods
    }
}
