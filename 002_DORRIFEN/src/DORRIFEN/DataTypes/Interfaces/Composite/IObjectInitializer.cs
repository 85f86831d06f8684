namespace DORRIFEN.DataTypes.Interfaces.Composite
{
    /// <summary>
    /// An object that is (re)initialized with a parameter after it is created.
    /// </summary>
    public interface IObjectInitializer<in T>
    {
        void Initialize(T parameter);
    }
}
