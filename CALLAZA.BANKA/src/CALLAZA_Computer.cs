/*
 * Wraps a Visual Basic Computer object, created once per instance, and reports whether a Ctrl key
 * is currently held down.
 */
using Microsoft.VisualBasic.Devices;

namespace CALLAZA.BANKA
{
    public class CALLAZA_Computer
    {
        private Computer _computer;
        public CALLAZA_Computer()
        {
            _computer = new Computer();
        }
        public bool CALLAZA_m_Keyboard()
        {
            Keyboard k = _computer.Keyboard;
            bool numLock = k.NumLock;
            return k.CtrlKeyDown;
        }
    }
}
