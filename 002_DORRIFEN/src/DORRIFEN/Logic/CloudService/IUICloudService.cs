namespace DORRIFEN.Logic.CloudService
{
    /// <summary>
    /// The cloud screens of the program: sign-in and registration.
    /// </summary>
    public interface IUICloudService
    {
        void ShowLogin();

        void ShowRegistration(string registrationUrl);
    }
}
