namespace Jalvetia.Econ.Cloud.Models.Request
{
    /// <summary>
    /// Registers this computer as a programming device of the user.
    /// </summary>
    public class RegisterProgrammingDeviceRequest
    {
        public string Hardware { get; set; }
        public string OperatingSystem { get; set; }
        public string UniversallyUniqueIdentifier { get; set; }
        public string Name { get; set; }
        public string AppVersion { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
