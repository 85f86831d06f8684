namespace Jalvetia.Econ.Cloud.Services.OidcClientService
{
    /// <summary>
    /// The feature set an access grants; its lowercase name is the resource requested from the
    /// cloud (None asks for "pro").
    /// </summary>
    public enum FeatureAccessResource
    {
        None,
        Basic,
        Pro
    }
}
