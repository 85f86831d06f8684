/*
 * Builds a loaded-file entry in the shared XpaDataContainer, makes it the active container and
 * reads the list that the error history view model builds from it. The entry holds per-error
 * access levels, display numbers and text guids, a text table for "ENU" and three stored errors.
 * The test expects three things: an error whose level is above the unbranded user's is dropped,
 * the text and display number come from the matching params entry, and stored years are offset by
 * 2000.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Logic.XPAHandler.Data;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using DORRIFEN.ViewModels.ErrorLog;
using jalvetia.ex1.logicalMaster.errorHandling;
using jalvetia.x1menutree.v00;
using jalvetia.x1meta;
using Jalvetia.Econ.Branding.Logic.AccessLevel;
using Jalvetia.Econ.Branding.Logic.Process;
using Jalvetia.Econ.Core.DataModel;
using NUnit.Framework;
using Prism.Events;
using Exception = jalvetia.ex1.logicalMaster.errorHandling.Exception;

namespace DORRIFEN.WpfTests.Screens
{
    /// <summary>
    /// The error history screen of a loaded file: which stored errors it shows, with which texts
    /// and times.
    /// </summary>
    [TestFixture]
    public class ErrorHistoryViewModelTest
    {
        private const string FileName = "errors.xpa";

        [TearDown]
        public void CloseFile()
        {
            // The container is shared across tests, so the entry and the active name are both
            // cleared to keep this file out of later fixtures.
            XpaDataContainer.getInstance().Remove(FileName);
            XpaDataContainerBase.ActiveContainerName = string.Empty;
        }

        /// <summary>
        /// Line numbers are 40 + id, so the asserted list tells which errors were kept: ids 1 and 3
        /// give 41 and 43.
        /// </summary>
        private static Exception Error(uint id, uint year)
        {
            return new Exception
            {
                id = id,
                lineNumber = 40 + id,
                timestamp = new Timestamp { date = new Date { year = year, month = 5, day = 3 }, time = new Time { hours = 14, minutes = 30, seconds = 9 } }
            };
        }

        [Test]
        public void ErrorsAboveTheUsersLevelAreHiddenAndStoredYearsCountFrom2000()
        {
            var monitorRoot = new MonitorRoot
            {
                ExceptionHandlerParams = new List<ExceptionHandlerParams>
                {
                    new ExceptionHandlerParams { ErrorId = 1, AccessLevel = 0, DisplayNo = 12, ErrorTextGuid = 0x90 },
                    new ExceptionHandlerParams { ErrorId = 2, AccessLevel = 3 }
                }
            };
            var texts = new SystemLanguageStorage();
            // Key 0x90 matches ErrorTextGuid of error 1, which links the stored error to "Motor
            // stalled".
            texts.SetDispTextDict("ENU", new Dictionary<uint, string> { { 0x90, "Motor stalled" } });
            XpaDataContainer.getInstance().Add(new XpaContainerItem
            {
                Identifier = FileName,
                Monitorroot = monitorRoot,
                TextContainer = texts,
                // Error 3 has no entry in the file's list: it is shown with its id only.
                ExceptionData = new List<Exception> { Error(1, 24), Error(2, 24), Error(3, 0) }
            });
            XpaDataContainerBase.ActiveContainerName = FileName;
            // No brand: the lowest level, the user's.
            var brandManager = new BrandManager(new EventAggregator(), new AccessLevelModel(), new ProcessManager(), null);

            var history = new ErrorHistoryViewModel(brandManager, null).ErrorData.ErrorListData.ErrorHistoryDataContext;

            // Error 2 needs level 3 and is expected missing, leaving 41 and 43.
            Assert.AreEqual(new uint[] { 41, 43 }, history.Select(error => error.LineNumber).ToArray());
            Assert.AreEqual("Motor stalled", history[0].ErrorMessage);
            Assert.AreEqual(12u, history[0].DisplayNumber);
            // Stored year 24 is expected as 2024.
            Assert.AreEqual(new DateTime(2024, 5, 3, 14, 30, 9), history[0].TimeStamp);
            // A stored year of 0 is expected to give year 1 rather than 2000, with the time of day
            // kept.
            Assert.AreEqual(new DateTime(1, 1, 1, 14, 30, 9), history[1].TimeStamp);
            Assert.IsNotNull(history[1].ErrorIcon);
        }
    }
}
