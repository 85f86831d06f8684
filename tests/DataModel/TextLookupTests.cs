/*
 * Builds a language store with English and German texts under the same guids and points an enum
 * type definition at it. The test then switches the global current language and checks that
 * ActLangEtors follows it each time it is read. TearDown restores English because CurrentLanguage
 * is static and shared with other tests.
 */
using System.Collections.Generic;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using NUnit.Framework;

namespace DORRIFEN.Tests.DataModel
{
    [TestFixture]
    public class TextLookupTests
    {
        private static SystemLanguageStorage MakeStore()
        {
            var store = new SystemLanguageStorage();
            store.SetDispTextDict("ENU", new Dictionary<uint, string> { { 0x10, "Off" }, { 0x11, "On" } });
            store.SetDispTextDict("GER", new Dictionary<uint, string> { { 0x10, "Aus" }, { 0x11, "Ein" } });
            return store;
        }

        [TearDown]
        public void ResetLanguage()
        {
            ProtoApplicationContext.CurrentLanguage = ELanguage.EE_LANGUAGE_ENGLISH;
        }

        [Test]
        public void EnumTextsFollowTheCurrentLanguage()
        {
            var definition = new EnumTypeDefinition { EtorDispNameGuids = new List<uint> { 0x10, 0x11 }, TextContainer = MakeStore() };

            ProtoApplicationContext.CurrentLanguage = ELanguage.EE_LANGUAGE_DEUTSCH;
            // Index 1 is guid 0x11, so German gives "Ein" and English gives "On".
            Assert.AreEqual("Ein", definition.ActLangEtors[1]);

            ProtoApplicationContext.CurrentLanguage = ELanguage.EE_LANGUAGE_ENGLISH;
            Assert.AreEqual("On", definition.ActLangEtors[1]);
        }
    }
}
