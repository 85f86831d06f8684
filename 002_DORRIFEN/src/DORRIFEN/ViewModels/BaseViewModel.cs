namespace DORRIFEN.ViewModels
{
	using System.Runtime.CompilerServices;
	using Prism.Events;
	using Prism.Mvvm;

	/// <summary>
	/// View model for reuse in different places
	/// </summary>
	public class BaseViewModel : BindableBase
	{
		/// <summary>
		/// Gets the current instance of the <see cref="IEventAggregator"/>
		/// </summary>
		public virtual IEventAggregator CurrentEventAggregator => DORRIFEN.App.ResolveEventAggregator;

		/// <summary>
		/// Event method to inform that a property has changed
		/// </summary>
		/// <param name="propertyName">name of changed property</param>
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			// A null or empty name tells bindings that every property has changed.
			RaisePropertyChanged(propertyName);
		}

		/// <summary>
		/// Helper method to inform that all properties have been changed
		/// </summary>
		protected void OnAllPropertiesChanged() => OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(string.Empty));
	}
}
