/*
 * Shows the current cloud user's details from ICloudServiceProvider.CurrentUserDetails: the names
 * of the registered devices, the non-temporary accesses and the last login date. Every getter
 * reads CurrentUserDetails afresh, so the values follow whatever the provider holds at that
 * moment.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Jalvetia.Econ.Cloud.Models;
using Jalvetia.Econ.Cloud.Models.Response;
using Jalvetia.Econ.Core.Utilities;

using DORRIFEN.DataTypes.Interfaces.Composite;
using DORRIFEN.Logic.CloudService;

namespace DORRIFEN.ViewModels.Fullscreen.Cloud
{
  public class UserDetailsViewModel : ChildFullscreenViewModel
  {
    private readonly ICloudServiceProvider _cloudServiceProvider;

    public UserDetailsResponse CloudUserDetails => _cloudServiceProvider.CurrentUserDetails;
    public string RegisteredDeviceNames
    {
      get
      {
        string registeredDeviceNames = string.Empty;
        // The Count check returns an empty string when any part of the chain is null or the list
        // is empty, and it keeps Aggregate, which throws on an empty sequence, from running. Names
        // "A", "B" and "C" become "A, B, C".
        if (CloudUserDetails?.ProgrammingDevice?.RegisteredDevices?.Count > 0)
        {
          registeredDeviceNames = CloudUserDetails.ProgrammingDevice.RegisteredDevices
            .Select(registerDevice => registerDevice.Name).Aggregate((i, j) => i + ", " + j);
        }
        return registeredDeviceNames;
      }
    }
    public List<CloudUserAccess> Accesses
    {
      get
      {
        UserDetailsResponse cloudUserDetails = CloudUserDetails;
        // Null when the details or their Access list are null; otherwise only the accesses whose
        // TemporaryAccess is false.
        return cloudUserDetails?.Access?.Where(access => !access.TemporaryAccess)?.ToList();
      }
    }
    public string LastLoginConverted => ConvertLastLogin();

    #region Ctor

    public UserDetailsViewModel(ICompositeParent parent, ICloudServiceProvider cloudServiceProvider)
      : base(parent)
    {
      _cloudServiceProvider = cloudServiceProvider;
    }

    #endregion

    /// <summary>
    /// Parses LastLogin with en-US culture and formats it as a two-digit day, the full English
    /// month name and a four-digit year.
    /// </summary>
    private string ConvertLastLogin()
    {
      const string tempDateTimeFormat = "dd MMMM yyyy";
      CultureInfo tempCultureInfo = new CultureInfo("en-US");
      return CloudClientTools.TextToDateTime(CloudUserDetails?.LastLogin, tempCultureInfo).ToString(tempDateTimeFormat);
    }
  }
}
