/*
 * Bit flags that combine with OR, for example OSD | LED gives 5.
 */
using System;

namespace Library.Enumeration
{
    [Flags]
    public enum SwitchFunction
    {
        NONE = 0,
        OSD = 1,
        HWM = 1 << 1,
        LED = 1 << 2,
        XOC = 1 << 3,
        BOOST = 1 << 4
    }
}
