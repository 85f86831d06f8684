/*
 * Exercises XpaDataContainer with items built from Master.xpa, which sits next to the test
 * sources. The tests cover adding items, searching by Identifier, removing, saving to test.xpa and
 * changing a stored value. Each test loads a fresh ParameterHandler, wraps it with
 * CreateDataContainerItem, and works on the container returned by getInstance.
 */
using System.IO;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;
using DORRIFEN.Logic;
using NUnit.Framework;

namespace DORRIFEN.Test
{
    public class XpaDataContainerTest : TestBase
    {
        private const string FILE1 = "Master.xpa";
        private const string FILE2 = "test.xpa";


        [Test]
        public void AddRemoveAndSearchTest()
        {
            XpaContainerItem item = XpaDataContainer.CreateDataContainerItem(GetParameterHandler(), "testversion");
            item.Identifier = GetSourceFileName();

            XpaDataContainer container = XpaDataContainer.getInstance();
            // Empty items placed before and after the loaded one make Search find the matching
            // Identifier among several entries.
            container.Add(new XpaContainerItem(){Identifier = "empty_Item1"});
            container.Add(new XpaContainerItem(){Identifier = "empty_Item2"});
            container.Add(item);
            container.Add(new XpaContainerItem(){Identifier = "empty_Item3"});

            XpaContainerItem itemSearched = container.Search(GetSourceFileName());
            Assert.AreEqual(item,itemSearched);

            // Removal goes by Identifier, which is the full path of Master.xpa; after it, Search
            // must return null.
            container.Remove(GetSourceFileName());
            itemSearched = container.Search(GetSourceFileName());

            Assert.IsTrue(itemSearched == null);
        }

        [Test]
        public void SaveTest()
        {
            // File.Delete does not throw when the file is absent. Clearing the file first means
            // the later Exists check shows that this run wrote test.xpa.
            File.Delete(GetGeneratedFileName());
            XpaContainerItem item = XpaDataContainer.CreateDataContainerItem(GetParameterHandler(), "testversion");
            item.Identifier = GetSourceFileName();
            item.HasChanged = true;

            XpaDataContainer container = XpaDataContainer.getInstance();
            container.Add(item);
            XpaContainerItem itemSearched = container.Search(GetSourceFileName());

            container.Save(itemSearched, GetGeneratedFileName(), false);

            Assert.IsTrue(File.Exists(GetGeneratedFileName()));
        }

        [Test]
        public void ChangeTest()
        {
            XpaContainerItem item = XpaDataContainer.CreateDataContainerItem(GetParameterHandler(), "testversion");
            item.HasChanged = true;
            item.Identifier = GetSourceFileName();

            XpaDataContainer container = XpaDataContainer.getInstance();
            container.Add(item);

            // The first float block's value is set to 99 on the item that was already added, and
            // then Change is called with that item; the search afterwards must return this value.
            item.ParameterValueData.DataBlockFloatContainer[0].ActualValue = 99.0f;
            item.Identifier = GetSourceFileName();
            container.Change(item);

            Assert.IsTrue(container.Search(GetSourceFileName()).ParameterValueData.DataBlockFloatContainer[0].ActualValue == 99.0f);
        }

        ParameterHandler GetParameterHandler()
        {
            string fileName = GetSourceFileName();
            ParameterHandler paramHandler = new ParameterHandler("Test");
            bool result;
            // The success flag from LoadXpaFile is not checked, and the handler is returned either
            // way.
            paramHandler.LoadXpaFile(fileName, out result);
            return paramHandler;
        }

        static string GetSourceFileName()
        {
            return Path.Combine(GetTestPath(), FILE1);
        }

        static string GetGeneratedFileName()
        {
            return Path.Combine(GetTestPath(), FILE2);
        }
    }
}
