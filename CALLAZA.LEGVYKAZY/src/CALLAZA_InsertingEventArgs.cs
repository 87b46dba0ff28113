/*
 * Event data for progress, with a maximum and a current count. Both are set once in the
 * constructor and can only be read afterwards.
 */
using System;

namespace CALLAZA.LEGVYKAZY
{
    // Handler of the forms' callaza_Inserting event, raised for each partner VAT ID checked.
    public delegate void callaza_InsertingEventHandler(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs);

    public class CALLAZA_InsertingEventArgs : EventArgs
    {
        private long callaza_i_lInsertingProgressMaxValue;
        private long callaza_i_lInsertingProgressCurrentValue;

        /// <summary>
        /// Neither value is checked, so a handler that divides current by maximum must guard
        /// against a maximum of zero.
        /// </summary>
        public CALLAZA_InsertingEventArgs(long callaza_a_lInsertingProgressMaxValue, long callaza_a_lInsertingProgressCurrentValue)
        {
            this.callaza_i_lInsertingProgressMaxValue = callaza_a_lInsertingProgressMaxValue;
            this.callaza_i_lInsertingProgressCurrentValue = callaza_a_lInsertingProgressCurrentValue;
        }

        /// <summary>
        /// The same 64-bit long as the stored field.
        /// </summary>
        public Int64 CALLAZA_p_InsertingProgressMaxValue
        {
            get { return this.callaza_i_lInsertingProgressMaxValue; }
        }

        public Int64 CALLAZA_p_InsertingProgressCurrentValue
        {
            get { return this.callaza_i_lInsertingProgressCurrentValue; }
        }
    }
}
