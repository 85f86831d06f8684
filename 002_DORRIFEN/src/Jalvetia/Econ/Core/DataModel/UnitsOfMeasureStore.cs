/*
 * Serializable data classes for a store of units of measure: a format version plus a list of
 * units. Each unit has a category, two numeric codes, an English full name, a language guid and a
 * scientific symbol.
 */
using System;
using System.Collections.Generic;

namespace Jalvetia.Econ.Core.DataModel
{
    [Serializable]
    class UnitsOfMeasureStore
    {
        public int FormatVersion { get; set; }

        public List<UnitOfMeasure> StandardUnits { get; set; }
    }

    [Serializable]
    class UnitOfMeasure
    {
        public string Cat
        {
            get;
            set;
        }

        /// <summary>
        /// CiACode and JalvetiaCode are two separate numeric codes for the same unit.
        /// </summary>
        public uint CiACode
        {
            get;
            set;
        }

        public uint JalvetiaCode
        {
            get;
            set;
        }

        public string EnglishFull
        {
            get;
            set;
        }


        public uint LanguageGuid
        {
            get;
            set;
        }

     
        public string ScientificSymbol
        {
            get;
            set;
        }
    }

}
