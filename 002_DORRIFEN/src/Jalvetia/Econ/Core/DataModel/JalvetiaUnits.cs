/*
 * Keeps a shared table of measurement units and turns a numeric unit code into its display symbol.
 * Store starts out holding the table that CreateSimpleUnitsStore builds, and because it is a
 * settable static property, whatever is assigned later is what every following lookup reads.
 * LookupUnitScientificSymbol does not search the table: it treats the code as a one-based position
 * in StandardUnits, so a code's meaning comes from list order, not from the JalvetiaCode stored in
 * the entry. A zero code or a missing store or list gives null, and a code beyond the end gives a
 * marker string.
 */
using jalvetia.x1meta;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Jalvetia.Econ.Core.Logic;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Holds no instance state: the only state is the static Store, shared by every caller of
    /// LookupUnitScientificSymbol.
    /// </summary>
    internal static class JalvetiaUnits
    {
        #region Properties

        /// <summary>
        /// The table LookupUnitScientificSymbol reads; it starts as the built-in table.
        /// </summary>
        public static UnitsOfMeasureStore Store { get; set; } = CreateSimpleUnitsStore(); // this exposes instance file contents

        #endregion

        #region Methods

        /// <summary>
        /// Builds the built-in table of 64 units. Each unit's position in the list must equal
        /// JalvetiaCode minus one, because the lookup indexes by position.
        /// </summary>
        internal static UnitsOfMeasureStore CreateSimpleUnitsStore()
        {
            // FormatVersion is set to 100 on the built-in table; nothing in this class reads it
            // back.
            UnitsOfMeasureStore result = new UnitsOfMeasureStore() {  FormatVersion = 100 };
            // The list is filled completely and attached as StandardUnits only at the end, so the
            // returned store already holds all 64 entries.
            List<UnitOfMeasure> entryList = new List<UnitOfMeasure>();
            
            // Entries must stay in ascending JalvetiaCode order with no gaps; inserting or
            // reordering shifts every code that follows it.
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 1, ScientificSymbol="%", CiACode=1, EnglishFull="percent", Cat="G0" });
            // Worked example of the positional rule: this is the second entry, index 1, so
            // LookupUnitScientificSymbol(2) returns "V".
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 2, ScientificSymbol="V", CiACode=2490368, EnglishFull="volt", Cat="E0" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 3, ScientificSymbol="A", CiACode=262144, EnglishFull="ampere", Cat="E10" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 4, ScientificSymbol="mΩ", CiACode=4247257088, EnglishFull="milliohm", Cat="E22" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 5, ScientificSymbol="h", CiACode=4718592, EnglishFull="hours", Cat="T1" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 6, ScientificSymbol="min", CiACode=4653056, EnglishFull="minutes", Cat="T2" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 7, ScientificSymbol="s", CiACode=196608, EnglishFull="seconds", Cat="T3" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 8, ScientificSymbol="rpm", CiACode=8, EnglishFull="revolutions per minute", Cat="G31" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 9, ScientificSymbol="W", CiACode=2359296, EnglishFull="watt", Cat="E31" });
            // Code 10 sits at index 9; moving any earlier line would make code 10 resolve to a
            // different symbol.
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 10, ScientificSymbol="°C", CiACode=2949120, EnglishFull="degree celsius", Cat="P0" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 11, ScientificSymbol="[]", CiACode=11, EnglishFull="calendar date", Cat="G10" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 12, ScientificSymbol="Hz", CiACode=2097152, EnglishFull="hertz", Cat="E41" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 13, ScientificSymbol="ms", CiACode=4244832256, EnglishFull="milliseconds", Cat="T4" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 14, ScientificSymbol="°F", CiACode=14, EnglishFull="degree fahrenheit", Cat="P1" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 15, ScientificSymbol="lb", CiACode=15, EnglishFull="pound-mass", Cat="W10" });
            // Codes with an SI prefix, like cm here, are separate entries; the lookup never
            // derives a prefixed symbol from its base unit.
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 16, ScientificSymbol="cm", CiACode=4261478400, EnglishFull="centimeter", Cat="D2" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 17, ScientificSymbol="in", CiACode=17, EnglishFull="inch", Cat="D12" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 18, ScientificSymbol="km/h", CiACode=50415616, EnglishFull="kilometer per hour", Cat="D20" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 19, ScientificSymbol="mph", CiACode=19, EnglishFull="miles per hour", Cat="D30" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 20, ScientificSymbol="km", CiACode=50397184, EnglishFull="kilometer", Cat="D0" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 21, ScientificSymbol="m", CiACode=65536, EnglishFull="meter", Cat="D1" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 22, ScientificSymbol="mm", CiACode=4244701184, EnglishFull="millimeter", Cat="D3" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 23, ScientificSymbol="°", CiACode=4259840, EnglishFull="degree of arc", Cat="G40" });
            // Several symbols use non-ASCII characters such as Ω, µ, ° and superscripts, so
            // callers receive Unicode strings, not plain ASCII.
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 24, ScientificSymbol="Ω", CiACode=2621440, EnglishFull="ohm", Cat="E21" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 25, ScientificSymbol="m/s", CiACode=66304, EnglishFull="meter per second", Cat="D21" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 26, ScientificSymbol="ft/s", CiACode=26, EnglishFull="feet per second", Cat="D31" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 27, ScientificSymbol="d", CiACode=4784128, EnglishFull="days", Cat="T0" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 28, ScientificSymbol="N", CiACode=2162688, EnglishFull="newton", Cat="O0" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 29, ScientificSymbol="mi", CiACode=29, EnglishFull="miles", Cat="D10" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 30, ScientificSymbol="ft", CiACode=30, EnglishFull="feet", Cat="D11" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 31, ScientificSymbol="Torr", CiACode=31, EnglishFull="torr", Cat="O31" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 32, ScientificSymbol="mV", CiACode=4247126016, EnglishFull="millivolt", Cat="E1" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 33, ScientificSymbol="mA", CiACode=4244897792, EnglishFull="milliampere", Cat="E11" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 34, ScientificSymbol="kJ", CiACode=52625408, EnglishFull="kilojoule", Cat="O10" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 35, ScientificSymbol="J", CiACode=2293760, EnglishFull="joule", Cat="O11" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 36, ScientificSymbol="mJ", CiACode=4246929408, EnglishFull="millijoule", Cat="O12" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 37, ScientificSymbol="Nm", CiACode=5636096, EnglishFull="newton metre", Cat="O1" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 38, ScientificSymbol="µs", CiACode=4194500608, EnglishFull="microseconds", Cat="T5" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 39, ScientificSymbol="kg", CiACode=131072, EnglishFull="kilogram", Cat="W0" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 40, ScientificSymbol="g", CiACode=4915200, EnglishFull="gram", Cat="W1" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 41, ScientificSymbol="l", CiACode=4456448, EnglishFull="litre", Cat="W20" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 42, ScientificSymbol="ml", CiACode=4249092096, EnglishFull="millilitre", Cat="W21" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 43, ScientificSymbol="s⁻¹", CiACode=43, EnglishFull="n per second", Cat="G30" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 44, ScientificSymbol="kW", CiACode=52690944, EnglishFull="kilowatt", Cat="E30" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 45, ScientificSymbol="kΩ", CiACode=52953088, EnglishFull="kiloohm", Cat="E20" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 46, ScientificSymbol="Pa", CiACode=2228224, EnglishFull="pascal", Cat="O30" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 47, ScientificSymbol="kHz", CiACode=52428800, EnglishFull="kilohertz", Cat="E40" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 48, ScientificSymbol="mH", CiACode=4247519232, EnglishFull="millihenry", Cat="E50" });
            // Code 49 has the symbol "#" and code 11 has "[]"; these are returned as they are, so
            // a caller that shows the unit after a value displays those characters literally.
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 49, ScientificSymbol="#", CiACode=49, EnglishFull="numeric", Cat="G20" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 50, ScientificSymbol="µH", CiACode=4197187584, EnglishFull="microhenry", Cat="E51" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 51, ScientificSymbol="Wb", CiACode=2752512, EnglishFull="weber", Cat="O20" });
            // Codes 52 and 53 are plain table entries here; this class does not format values in
            // binary or hexadecimal itself.
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 52, ScientificSymbol="bin", CiACode=52, EnglishFull="binary (base 2)", Cat="O90" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 53, ScientificSymbol="hex", CiACode=53, EnglishFull="hexadecimal (base 16)", Cat="O91" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 54, ScientificSymbol="m/s²", CiACode=5570560, EnglishFull="(accel.) meter p.sec. squared", Cat="D40" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 55, ScientificSymbol="ft/s²", CiACode=55, EnglishFull="(accel.) foot p.sec. squared", Cat="D41" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 56, ScientificSymbol="g₀", CiACode=56, EnglishFull="standard gravity", Cat="D42" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 57, ScientificSymbol="rad/s", CiACode=57, EnglishFull="radian per second, ω", Cat="D50" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 58, ScientificSymbol="T", CiACode=2818048, EnglishFull="tesla", Cat="E52" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 59, ScientificSymbol="mT", CiACode=4247453696, EnglishFull="millitesla", Cat="E53" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 60, ScientificSymbol="K", CiACode=327680, EnglishFull="kelvin", Cat="P2" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 61, ScientificSymbol="Vs/rad", CiACode=61, EnglishFull="volt-second per radian", Cat="E60" });
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 62, ScientificSymbol="mVs/rad", CiACode=62, EnglishFull="millivolt-second per radian", Cat="E61" });
            // Cat is not unique in this list: Pa at code 46 and kPa at code 63 both carry O30, so
            // Cat cannot be used as a key to find one entry.
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 63, ScientificSymbol="kPa", CiACode=63, EnglishFull="kilopascal", Cat="O30" });
            // With 64 entries, 64 is the highest code the built-in table resolves; 65 falls
            // through to the unknown-unit marker.
            entryList.Add(new UnitOfMeasure() { JalvetiaCode = 64, ScientificSymbol="hh:mm:ss", CiACode=64, EnglishFull="Hourmeter", Cat="O40" });

            // Any store later assigned to Store must keep the same layout, code n at index n-1,
            // because the lookup never compares JalvetiaCode.
            result.StandardUnits = entryList;

            // A fresh store and list are built on each call, so a caller that changes the returned
            // store does not alter another call's result.
            return result;
        }

        #endregion



        /// <summary>
        /// Reads Store on every call, so it follows replacements; of the matched entry it uses only
        /// ScientificSymbol, while CiACode, EnglishFull and Cat take no part.
        /// </summary>
        internal static string LookupUnitScientificSymbol(uint unit)
        {
            // Codes are one-based, so 0 has no entry; rejecting it here also keeps the index
            // (int)unit-1 from becoming -1.
            if (Store == null || Store.StandardUnits == null || unit == 0)
            {
                return null;
            }

            // Count is the inclusive upper bound: with the built-in 64 entries, codes 1 through 64
            // pass this test.
            if (unit <= Store.StandardUnits.Count)
            {
                // Code n reads index n-1, e.g. code 1 gives "%", code 25 at index 24 gives "m/s",
                // and code 64 gives "hh:mm:ss".
                return Store.StandardUnits[(int)unit-1].ScientificSymbol;
            }

            // Codes past the end, such as 65 with the built-in table, get this marker instead of
            // null, which keeps them apart from code 0 or an absent store.
            return "?unkUnit!";
        }
    }
}
