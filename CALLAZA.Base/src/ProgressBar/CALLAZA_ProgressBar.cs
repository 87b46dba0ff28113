using System;

namespace CALLAZA.Base.ProgressBar
{
    /// <summary>
    /// A progress bar drawn by an item of a form: the item's width follows the current value out
    /// of the maximum value; Restore gives the item its width back.
    /// </summary>
    public class CALLAZA_ProgressBar
    {
        private SAPbouiCOM.Item callaza_i_sboItem;
        private int callaza_i_iWidth;

        public CALLAZA_ProgressBar(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID)
        {
            callaza_i_sboItem = callaza_a_sboForm.Items.Item(callaza_a_sItemUID);
            callaza_i_iWidth = callaza_i_sboItem.Width;
        }

        public long CALLAZA_p_ProgressMaxValue { get; set; }
        public long CALLAZA_p_ProgressCurrentValue { get; set; }

        public void CALLAZA_m_Refresh()
        {
            long callaza_l_lMax = Math.Max(CALLAZA_p_ProgressMaxValue, 1);
            long callaza_l_lCurrent = Math.Min(Math.Max(CALLAZA_p_ProgressCurrentValue, 0), callaza_l_lMax);
            callaza_i_sboItem.Width = (int)Math.Max(1, callaza_i_iWidth * callaza_l_lCurrent / callaza_l_lMax);
        }

        public void CALLAZA_m_Restore()
        {
            CALLAZA_p_ProgressCurrentValue = 0;
            callaza_i_sboItem.Width = callaza_i_iWidth;
        }
    }
}

