using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Drarodex.Output;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Class that contains all text strings supported by a Chair
    /// Main function for this class is to manage core text strings
    /// and ensure consistency over unlimited variation in chair
    /// types.
    /// 
    /// Provide atomic method for reading the text string of the
    /// currently selected language.
    /// </summary>
    public class SystemLanguageStorage
    {
        /// <summary>
        /// The language set that all the other languages are made up from.
        /// This set identifies all the core text properties and associates
        /// them to a number that uniquely identifies the string.
        /// 
        /// If the active language set has no entries, the display
        /// strings are read from this set.
        /// </summary>
        readonly protected Dictionary<string, Dictionary<UInt32, String>> _defaultTextDict = new Dictionary<string, Dictionary<UInt32, string>>();

        /// <summary>
        /// The language set that contains all the help text
        /// strings for the default language.
        /// Structure is held to mirror the text strings.
        /// </summary>
        readonly protected Dictionary<string, Dictionary<UInt32, string>> _defaultHelpTextDict = new Dictionary<string, Dictionary<UInt32, string>>();

        /// <summary>
        /// Language set that stores all the text strings associated
        /// with the language selected in the chair.  This is held
        /// as one item for quick access when storing the language
        /// based on the current chair configuration.
        /// </summary>
        readonly protected Dictionary<string, Dictionary<UInt32, string>> _activeTextDict = new Dictionary<string, Dictionary<UInt32, string>>();

        /// <summary>
        /// The language set that contains all the help text
        /// strings for the selected language.
        /// Structure is held to mirror the text strings.
        /// </summary>
        readonly protected Dictionary<string, Dictionary<UInt32, string>> _activeHelpTextDict = new Dictionary<string, Dictionary<UInt32, string>>();

        public SystemLanguageStorage()
        {
        }

        /// <summary>
        /// Copies the language sets of another storage
        /// into new language set collections.
        /// </summary>
        /// <param name="itemToCopy"></param>
        public SystemLanguageStorage(SystemLanguageStorage itemToCopy)
        {
            // This is a shallow copy. The inner per-language dictionaries are shared with
            // itemToCopy, so editing one storage's strings changes the other's.
            _defaultHelpTextDict = new Dictionary<string, Dictionary<uint, string>>(itemToCopy._defaultHelpTextDict);
            _defaultTextDict = new Dictionary<string, Dictionary<uint, string>>(itemToCopy._defaultTextDict);
            _activeTextDict = new Dictionary<string, Dictionary<uint, string>>(itemToCopy._activeTextDict);
            _activeHelpTextDict = new Dictionary<string, Dictionary<uint, string>>(itemToCopy._activeHelpTextDict);
        }

        public SystemLanguageStorage(Dictionary<UInt32, string> defaultTextData,
            Dictionary<UInt32, string> activeTextData,
            Dictionary<UInt32, string> defaultHelpData,
            Dictionary<UInt32, string> activeHelpData,
            ELanguage activeLanguage)
        {
            // The fields are empty at this point. Add would throw if the active language code
            // equaled an existing key, but each dictionary is new.
            this.ClearAllTextDictonaries();
            

            // The default sets are always stored under the English code, and the getters look them
            // up only by that key.
            _defaultTextDict.Add(ProtoApplicationContext.GetLanguageCode(ELanguage.EE_LANGUAGE_ENGLISH), defaultTextData);
            _activeTextDict.Add(ProtoApplicationContext.GetLanguageCode(activeLanguage), activeTextData);

            _defaultHelpTextDict.Add(ProtoApplicationContext.GetLanguageCode(ELanguage.EE_LANGUAGE_ENGLISH), defaultHelpData );
            _activeHelpTextDict.Add(ProtoApplicationContext.GetLanguageCode(activeLanguage), activeHelpData);

        }

        public void ClearAllTextDictonaries()
        {
            _defaultTextDict.Clear();
            _defaultHelpTextDict.Clear();
            _activeTextDict.Clear();
            _activeHelpTextDict.Clear();
        }

        public Dictionary<UInt32, String> GetCurrentTextDict
        {
            get
            {
                return DispTextDict;
            }
        }
        public Dictionary<UInt32, String> GetCurrentHelpDict
        {
            get
            {
                return DispHelpTextDict;
            }
        }

        /// <summary>
        /// Retrieves the English Text Dictionary which is the master 
        /// representation of the Text Guids that everything is keyed off
        /// </summary>
        public Dictionary<UInt32, String> GetDefaultTextDict
        {
            get
            {
                {
                    Dictionary<UInt32, String> ret = new Dictionary<uint, string>();
                    // TryGetValue overwrites the new dictionary with null when English is missing,
                    // so this returns null, not an empty set.
                    _defaultTextDict.TryGetValue(ProtoApplicationContext.GetLanguageCode(ELanguage.EE_LANGUAGE_ENGLISH), out ret);
                    return ret;
                }
            }
        }
        public Dictionary<UInt32, String> GetDefaultHelpDict
        {
            get
            {
                {
                    Dictionary<UInt32, String> ret = new Dictionary<uint, string>();
                    _defaultHelpTextDict.TryGetValue(ProtoApplicationContext.GetLanguageCode(ELanguage.EE_LANGUAGE_ENGLISH), out ret);
                    return ret;
                
                }

            }
        }
  

        private Dictionary<UInt32, String> DispHelpTextDict
        {
            get
            {
                Dictionary<UInt32, String> ret = null;
                string lang = ProtoApplicationContext.GetLanguageCode( ProtoApplicationContext.CurrentLanguage);
                Dictionary<string, Dictionary<UInt32, String>> dict = this._activeHelpTextDict;
                // The choice hinges on whether the text dictionary is empty, not the help
                // dictionary. Help text follows whichever source the display text uses.
                if (this._activeTextDict.Count() == 0)
                {
                    dict = this._defaultHelpTextDict;
                }

                // Lookup order: active set for the current language, then the default set for the
                // current language, then English from the default set.
                if (dict != null)
                {
                    dict.TryGetValue(lang, out ret);
                    if (ret == null)
                    {
                        // After this switch, the English fallback below also searches the default
                        // set. The help fallback searches the default set even when the active set
                        // was chosen.
                        dict = this._defaultHelpTextDict;
                        dict.TryGetValue(lang, out ret);
                    }
                    if (ret == null)
                    {
                        dict.TryGetValue(ProtoApplicationContext.GetLanguageCode(ELanguage.EE_LANGUAGE_ENGLISH), out ret);
                    }
                }

                return ret;
            }
        }


        private Dictionary<UInt32, String> DispTextDict
        {
            get
            {
                Dictionary<UInt32, String> ret = null;
                string lang = ProtoApplicationContext.GetLanguageCode(ProtoApplicationContext.CurrentLanguage);
                

                Dictionary<string, Dictionary<UInt32, String>> dict = this._activeTextDict;
                if (this._activeTextDict.Count() == 0)
                {
                    dict = this._defaultTextDict;
                }
              
            
                
                if (dict != null)
                {

                    dict.TryGetValue(lang, out ret);
                    if (ret == null)
                    {
                        dict = this._defaultTextDict;
                        dict.TryGetValue(lang, out ret);
                      
                    }
                    if (ret == null)
                    {                          
                        dict.TryGetValue(ProtoApplicationContext.GetLanguageCode(ELanguage.EE_LANGUAGE_ENGLISH), out ret);
                    }
                }


                return ret;



            }
        }

        /// <summary>
        /// aDefaultLanguage picks the set to store into. An empty language code is ignored. An
        /// existing entry is replaced, not merged.
        /// </summary>
        public void SetDispTextDict(string lang, Dictionary<UInt32, String> langSet, bool aDefaultLanguage = false)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return;
            }
            Dictionary<string, Dictionary<UInt32, String>> dict = aDefaultLanguage ? _defaultTextDict : _activeTextDict;

            if (dict != null && !dict.Keys.Contains(lang))
            {
                dict.Add(lang, langSet);
            }
            else if (dict != null)
            {
                dict[lang] = langSet;
            }


        }

        public void SetDispHelpTextDict(string lang, Dictionary<UInt32, String> langSet, bool aDefaultLanguage = false)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return;
            }
            Dictionary<string, Dictionary<UInt32, String>> dict = aDefaultLanguage ? _defaultHelpTextDict : _activeHelpTextDict;
            if (dict != null && !dict.Keys.Contains(lang))
            {
                dict.Add(lang, langSet);
            }
            else if (dict != null)
            {
                dict[lang] = langSet;
            }

        }

        /// <summary>
        /// Convinience method to read a text string of the
        /// displayed language.
        /// 
        /// Returns the text id in hexadecimal form if no
        /// text is found.
        /// </summary>
        public string GetTextFromDictionary(
           UInt32 aTextGuid)
        {
            string ret = "";
            // DispTextDict is built again on every access, so it is resolved twice here.
            if (DispTextDict != null)
            {
                DispTextDict.TryGetValue(aTextGuid, out ret);
            }
            // A missing or empty string is shown as the id in 8 lowercase hex digits. For example,
            // 255 shows as "000000ff".
            if( string.IsNullOrEmpty( ret ) )
            {
                ret = aTextGuid.ToString("x8");
            }
            return ret;

        }

        /// <summary>
        /// Convinience method to read a help text string of the
        /// displayed language.
        /// </summary>
        public string GetHelpTextFromDictionary(
           UInt32 aHelptextGuid)
        {
            // A missing help text returns null, not an empty string, because TryGetValue resets
            // ret.
            string ret = "";
            if (DispHelpTextDict != null)
            {
                DispHelpTextDict.TryGetValue(aHelptextGuid, out ret);
            }
            return ret;
        }


    }
}
