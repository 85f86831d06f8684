namespace DORRIFEN.Models
{
using Prism.Mvvm;

/// <summary>
/// This is the shared Prism BindableBase root for models. It adds nothing of its own.
/// </summary>
public class BaseModel : BindableBase
{
    #region Constructors and Destructors

    /// <summary>
    ///     Initializes a new instance of the <see cref="BaseModel" /> class.
    /// </summary>
    public BaseModel()
    {
    }

    #endregion
}
}
