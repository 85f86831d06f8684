/*
 * Loads two XPA parameter files, a reference and a compared one, through separate ParameterHandler
 * instances. For each file it keeps the menu tree, the default texts and the initialised parameter
 * values in fields. CompareParameterData must run first: it loads the reference file, then the
 * compared file, then builds the reference menu model for the chosen access level. The two text
 * dictionaries are static, so GetReferenceText and GetComparerText answer for the files most
 * recently loaded by any instance. Before any load, both return empty text.
 */
using System.Collections.Generic;
using System.Linq;
using jalvetia.x1menutree.v00;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00.Logic;
using Jalvetia.Drarodex.Output;

namespace Jalvetia.Econ.Core.Logic
{
    public class XPACompareHandler
    {
        private Dictionary<uint, List<X1MenuNode>> _referenceMenuTree;
        /// <summary>
        /// Static and shared by all instances, so each GetReferenceData call replaces it for every
        /// caller of GetReferenceText.
        /// </summary>
        private static Dictionary<uint, string> _referenceTextData;
        private global::Core.Logic.XPAHandler.Data.ParameterValueDataContainer _referenceParameterValueData;
        private global::Core.Logic.XPAHandler.Data.ParameterValueDataContainer _comparedParameterValueData;
        private Dictionary<uint, List<X1MenuNode>> _comparedMenuTree;
        private static Dictionary<uint, string> _comparedTextData;
        private EAccessLevel _AccessLevel;
        private SystemLanguageStorage _referenceTextContainer;

        /// <summary>
        /// GetMetaData uses the access level to pick a menu tree, and the level's value cast to
        /// byte must equal a tree key.
        /// </summary>
        public XPACompareHandler(EAccessLevel aAccessLevel)
        {
            _AccessLevel = aAccessLevel;
        }

        public void CompareParameterData(string aReferenceXpaFile, string aComparedXpaFile)
        {
            GetReferenceData(aReferenceXpaFile);
            GetComparedData(aComparedXpaFile);
            GetMetaData(_referenceMenuTree, _referenceTextContainer);
        }

        private void GetComparedData(string aComparedXpaFile)
        {
            var handler = new global::Core.Logic.XPAHandler.Logic.ParameterHandler("");
            bool loaded;
            handler.LoadXpaFile(aComparedXpaFile, out loaded);

            _comparedMenuTree = handler.GetMenuTree;
            _comparedTextData = handler.GetDefaultTextData;
            // InitParameterValues receives the handler's metadata and value container before the
            // container is stored, so the field refers to the container that call was given.
            global::Core.Logic.XPAHandler.ParameterValueHandler.InitParameterValues(handler.GetMetaData, handler.GetParameterValueData);
            _comparedParameterValueData = handler.GetParameterValueData;
        }

        private void GetReferenceData(string aReferenceXpaFile)
        {
            var handler = new global::Core.Logic.XPAHandler.Logic.ParameterHandler("");
            bool loaded;
            handler.LoadXpaFile(aReferenceXpaFile, out loaded);

            _referenceMenuTree = handler.GetMenuTree;
            _referenceTextData = handler.GetDefaultTextData;
            // The text container is built only for the reference file. It combines default and
            // active text and help data with the current application language, which
            // BuildSubNodesList uses to label menu nodes.
            _referenceTextContainer = new SystemLanguageStorage(handler.GetDefaultTextData, handler.GetActiveTextData,
                handler.GetDefaultHelpData, handler.GetActiveHelpData, ProtoApplicationContext.CurrentLanguage);
            global::Core.Logic.XPAHandler.ParameterValueHandler.InitParameterValues(handler.GetMetaData, handler.GetParameterValueData);
            _referenceParameterValueData = handler.GetParameterValueData;
        }

        private List<MenuModelNode> GetMetaData(Dictionary<uint, List<X1MenuNode>> aMenuTree, SystemLanguageStorage textContainer)
        {
            if (aMenuTree != null)
            {
                // Keeps only the tree whose key equals the access level byte, so level value 2
                // uses key 2, and turns its nodes into menu model nodes. FirstOrDefault yields
                // null when no tree has that key.
                return aMenuTree
                    .Where(menutree => menutree.Key == (byte)_AccessLevel)
                    .Select(menutree => ParameterValueTree.BuildSubNodesList(menutree.Value, textContainer))
                    .FirstOrDefault();
            }
            return null;
        }

        public static string GetReferenceText(uint aTextGuid)
        {
            string text = "";
            if (_referenceTextData != null)
            {
                // Dictionary.TryGetValue sets text to null on a missing key. An unknown id
                // therefore returns null, while a dictionary that was never loaded returns the
                // empty string.
                _referenceTextData.TryGetValue(aTextGuid, out text);
            }
            return text;
        }

        public static string GetComparerText(uint aTextGuid)
        {
            string text = "";
            if (_comparedTextData != null)
            {
                // Same rule as GetReferenceText: null for an unknown id, and an empty string
                // before any compared file is loaded.
                _comparedTextData.TryGetValue(aTextGuid, out text);
            }
            return text;
        }
    }
}
