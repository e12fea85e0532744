/*
 * Holds per-instance settings: types that Save skips, and whether construction loads stored
 * values.
 */
using System;
using System.Collections.Generic;

namespace Plugin.SavableObject.Shared
{
    public class GlobalSetting
    {
        public GlobalSetting() { }
        public IList<Type> IgnoredTypes { get; set; }
        public bool LoadAutomaticly { get; set; }
    }
}
