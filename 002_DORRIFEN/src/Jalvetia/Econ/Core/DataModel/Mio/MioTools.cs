/*
 * Holds a fixed lookup from 40 uint keys to switch positions 0 through 39, with each position
 * appearing exactly once.
 */
using System.Collections.Generic;

namespace Jalvetia.Econ.Core.DataModel.Mio
{
    public static class MioTools
    {
        /// <summary>
        /// Keys are not listed in position order, so a position must come from this lookup and not
        /// from key arithmetic: 2161311845 maps to 1 but 2161311844 maps to 4. The indexer throws
        /// KeyNotFoundException for an unlisted key, while TryGetValue returns false.
        /// </summary>
        public static readonly Dictionary<uint, int> SwitchPosition = new Dictionary<uint,int>
        {
            { 2161311843, 0 }, { 2161311845, 1 }, { 2161311847, 2 }, { 2161311849, 3 }, { 2161311844, 4 },
            { 2161311846, 5 }, { 2161311848, 6 }, { 2161311850, 7 }, { 2161311851, 8 }, { 2161311853, 9 },
            { 2161311855, 10 }, { 2161311857, 11 }, { 2161311852, 12 }, { 2161311854, 13 }, { 2161311856, 14 },
            { 2161311858, 15 }, { 2161311859, 16 }, { 2161311861, 17 }, { 2161311863, 18 }, { 2161311865, 19 },
            { 2161311860, 20 }, { 2161311862, 21 }, { 2161311864, 22 }, { 2161311866, 23 }, { 2161311867, 24 },
            { 2161311869, 25 }, { 2161311871, 26 }, { 2161311873, 27 }, { 2161311868, 28 }, { 2161311870, 29 },
            { 2161311872, 30 }, { 2161311874, 31 }, { 2161311875, 32 }, { 2161311877, 33 }, { 2161311879, 34 },
            { 2161311881, 35 }, { 2161311876, 36 }, { 2161311878, 37 }, { 2161311880, 38 }, { 2161311882, 39 }
        };

    }
}
