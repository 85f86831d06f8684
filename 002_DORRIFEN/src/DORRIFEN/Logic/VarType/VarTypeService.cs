/*
 * Checks serialized VARTYPE blocks against a size limit before they are used, and tells the user
 * which ones are too large. The limit comes from the MaxBulkLength parameter of the online or
 * active XPA container, or defaults to 3072 bytes. The names of the oversized blocks are collected
 * and shown in one confirmation dialog, and the caller gets false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DORRIFEN.Dialogs;
using DORRIFEN.DataTypes.Enums.Dialogs;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using Core.Logic.XPAHandler.Data;
using jalvetia.x1menutree.v00;

namespace DORRIFEN.Logic.VarType
{
    public class VarTypeService : IVarTypeService
    {
        private const int DefaultVarTypeSize = 3072;
        private readonly INotificationDialogService _notificationDialogService;
        private bool _notificationBusy;
        /// <summary>
        /// Maps some VARTYPE ids to resource keys so that the dialog shows a localized name instead
        /// of the enum name.
        /// </summary>
        private readonly Dictionary<Guids, string> _guidMessageText = new Dictionary<Guids, string>
        {
            {Guids.Ep801Guid, "Seat_Configuration"},
            {Guids.Ep861Guid, "Txt_MioConfiguration" },
            {Guids.Ep1038Guid, "ToolTip_BatteryStatistics" },
        };

        public VarTypeService(INotificationDialogService notificationDialogService)
        {
            _notificationDialogService = notificationDialogService;
        }

        public bool CheckVarTypeSizes(Dictionary<uint, MemoryStream> varTypes, bool onlineOperation)
        {
            // Online checks always read the limit from the "OnlineSystem.XPA" container, and
            // offline checks read it from the currently active container.
            var activeContainerName = onlineOperation ? "OnlineSystem.XPA" : XpaDataContainerBase.ActiveContainerName;
            var container = XpaDataContainer.getInstance().Search(activeContainerName);
            var maxResultCountParameter = container?.ParameterValueData?.DataBlockInt32Container.FirstOrDefault(x => x.Guid == XpaParameterMetaData.MaxBulkLength.UnitId);

            var maxVarTypeSizeBytes = DefaultVarTypeSize;

            // A missing container, a missing parameter or a value of 0 all fall back to the
            // default limit.
            if (maxResultCountParameter != null && maxResultCountParameter.ActualValue != 0)
            {
                EconLogger.Log.Info(
                    string.Format(CultureInfo.InvariantCulture, "Max VARTYPE size from [{0}] = {1} bytes.",
                        activeContainerName, maxResultCountParameter.ActualValue));

                maxVarTypeSizeBytes = maxResultCountParameter.ActualValue;
            }
            else
            {
                EconLogger.Log.Info(
                    string.Format(CultureInfo.InvariantCulture, "Max VARTYPE size from [{0}] not available! Default size = {1} bytes.",
                    activeContainerName, DefaultVarTypeSize));
            }


            List<string> exceededVarTypeTexts = new List<string>();

            if (varTypes != null)
            {
                foreach (KeyValuePair<uint, MemoryStream> element in varTypes)
                {
                    // The limit is exclusive of equality: with the default, a 3072-byte stream
                    // passes and a 3073-byte stream fails.
                    if (element.Value.Length > maxVarTypeSizeBytes)
                    {
                        EconLogger.Log.Error(
                            string.Format(CultureInfo.InvariantCulture, "Size of VARTYPE [{0}] exceeded! Current size = {1} bytes, maximal size = {2} bytes.",
                                (Guids)element.Key, element.Value.Length, maxVarTypeSizeBytes));

                        // Ids without a resource key are shown by their enum name.
                        if (_guidMessageText.TryGetValue((Guids)element.Key, out string messageKey))
                        {
                            exceededVarTypeTexts.Add(AppResources.ResourceManager.GetString(messageKey, CultureInfo.DefaultThreadCurrentCulture));
                        }
                        else
                        {
                            exceededVarTypeTexts.Add(((Guids)element.Key).ToString());
                        }
                    }
                }
            }

            // Every oversized block is logged first, so a single dialog lists all of them.
            if (exceededVarTypeTexts.Count > 0)
            {
                NotifyVarTypeSizeExceeded(exceededVarTypeTexts);

                return false;
            }


            return true;
        }

        /// <summary>
        /// Builds the message as header, names separated by "," and a line break, then the
        /// reduce-size hint. With names A and B the message is the header, "A,", "B" and the hint,
        /// each on its own line.
        /// </summary>
        private void NotifyVarTypeSizeExceeded(List<string> exceededVarTypeTexts)
        {
            string body = AppResources.Msg_VarTypeSizeExceeded + Environment.NewLine;
            bool first = true;

            foreach (string t in exceededVarTypeTexts)
            {
                if (!first)
                {
                    body += "," + Environment.NewLine;
                }

                first = false;
                body += t;
            }

            body = body + Environment.NewLine + AppResources.Msg_VarTypeReduceSize;

            // While a dialog from this service is open, the flag is set, so a call made during
            // ShowNotificationDialog opens no second dialog and its message is not shown.
            if (!_notificationBusy)
            {
                _notificationBusy = true;

                _notificationDialogService.ShowNotificationDialog(
                    NotificationType.Confirmation,
                    body,
                    NotificationDialogButton.Ok);

                _notificationBusy = false;
            }

        }


    }
}
