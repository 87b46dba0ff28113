/*
 * Packages an insertion progress snapshot as event data: the constructor stores a maximum and a
 * current count, and two read-only properties return them, so a handler sees fixed values.
 */
using System;
using System.Windows.Forms;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_InsertingEventArgs : System.EventArgs
    {
        //========================================================================
        private long callaza_i_lInsertingProgressMaxValue;
        private long callaza_i_lInsertingProgressCurrentValue;
        //========================================================================
        public CALLAZA_InsertingEventArgs(long callaza_a_lInsertingProgressMaxValue,long callaza_a_lInsertingProgressCurrentValue)
        {
            // Stored exactly as passed, with no range check, so a current value above the maximum
            // or a negative one reaches handlers unchanged.
            callaza_i_lInsertingProgressMaxValue = callaza_a_lInsertingProgressMaxValue;
            callaza_i_lInsertingProgressCurrentValue = callaza_a_lInsertingProgressCurrentValue;
        }

        //========================================================================
        public long CALLAZA_p_InsertingProgressMaxValue { get { return callaza_i_lInsertingProgressMaxValue; } }
        public long CALLAZA_p_InsertingProgressCurrentValue { get { return callaza_i_lInsertingProgressCurrentValue; } }
    }
}
