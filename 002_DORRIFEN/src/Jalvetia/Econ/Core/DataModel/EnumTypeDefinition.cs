using System;
using System.Collections.Generic;
using System.Linq;

using Jalvetia.Econ.Core.Logic;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// A custom definition of an enum parameter
    /// </summary>
    public class EnumTypeDefinition
    {
        private string _ActLanguage;

        /// <summary>
        /// A null source leaves every list null.
        /// </summary>
        public EnumTypeDefinition(EnumTypeDefinition oldType)
        {
            if (oldType != null)
            { 
                ActLangs = new string[0];
                if (oldType.ActLangs != null)
                { 
                    // The label array is shared, not duplicated.
                    ActLangs = oldType.ActLangs;
                }
                EnumeratorValues = new List<uint>();
                // Throws if the source lists are null.
                EnumeratorValues.AddRange(oldType.EnumeratorValues);
                EtorDispNameGuids = new List<uint>();
                EtorDispNameGuids.AddRange(oldType.EtorDispNameGuids);
                EnumStyle = oldType.EnumStyle; 
            }
        }

        public EnumTypeDefinition()
        {
        }

        // generic name identifies this enum typedef. if several controllers share a typedef, this is usefull
        public uint DispTypeGuid { get; set; }

        internal EnumStyle EnumStyle { get; set; }

        // this is the enum value
        public List<uint> EnumeratorValues { get; set; }

        // this is the language dependent name of the enum value
        public List<uint> EtorDispNameGuids { get; set; }

        /// <summary>
        /// The enumerators offered for selection (a subset of EnumeratorValues).
        /// </summary>
        public List<uint> FilteredEnumeratorValues { get; } = new List<uint>();

        /// <summary>
        /// The current-language names of the offered enumerators, in the order of
        /// FilteredEnumeratorValues; all of them (ActLangEtors) when no filter is set.
        /// </summary>
        public string[] DisplayNames
        {
            get
            {
                var names = ActLangEtors;
                if (FilteredEnumeratorValues.Count == 0) return names;
                return FilteredEnumeratorValues.Select(value => EnumeratorValues.IndexOf(value))
                    .Select(index => names != null && index >= 0 && index < names.Length ? names[index] : string.Empty).ToArray();
            }
        }

        /// <summary>
        /// Position of an enumerator in FilteredEnumeratorValues (and DisplayNames); -1 when not offered.
        /// </summary>
        public int FindIndexByEnumeratorValue(uint value)
        {
            return FilteredEnumeratorValues.IndexOf(value);
        }

        // set from language store at time of first ActLang* access(see below)
        public string[] ActLangs { get; set; }

        internal SystemLanguageStorage TextContainer { get; set; }

        /// <summary>
        /// loaded at runtime depending on current language, proxy for the language repositories. the getter only retrieves the value for the current language
        /// </summary>
        public string[] ActLangEtors
        {
            get
            {
                // The cache key is compared with CurrentLanguage, but GetLanguageCode's result is
                // what gets stored; if those differ, labels are rebuilt on every read.
                if (string.IsNullOrEmpty(_ActLanguage) || !(_ActLanguage.Equals(ProtoApplicationContext.CurrentLanguage)))
                {
                    // With no label keys the old ActLangs is returned as it is, possibly null.
                    if (EtorDispNameGuids != null)
                    {
                        int langCount = EtorDispNameGuids.Count;

                        ActLangs = new string[langCount];

                        _ActLanguage = ProtoApplicationContext.GetLanguageCode(ProtoApplicationContext.CurrentLanguage);

                        for (int idLang = 0; idLang < langCount; idLang++)
                        {
                            string translation = null;
                            uint guid = EtorDispNameGuids[idLang];


                            if (TextContainer != null)
                            {
                                 translation = TextContainer.GetTextFromDictionary(guid);
                            }
                            
                            // A missing translation gets a placeholder of the type name and the
                            // key in eight hex digits, for example 255 gives
                            // "EnumTypeDefinition?_G:0x000000ff".
                            if (string.IsNullOrEmpty(translation))
                            {
                                translation = this.GetType().Name + "?_G:0x" + guid.ToString("x8");
                            }

                            ActLangs[idLang] = translation;

                        }

                    }
                }
                return ActLangs;
            }
        }

        public List<string> ActLangList
        {
            get
            {
                // Throws ArgumentNullException when ActLangEtors returns null.
                return ActLangEtors.ToList<string>();
            }
        }

    }
}
