namespace DORRIFEN.Views.Fullscreen.Cloud
{
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Resources;
	using System.Runtime.CompilerServices;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Markup;
	using System.Windows.Media.Animation;
	using DORRIFEN.DataTypes.Interfaces.Composite;
	using Prism.Events;

	/// <summary>
	/// Interaction logic for LoginView.xaml
	/// </summary>
	public partial class LoginView : UserControl, ICompositeView
	{
		private IEventAggregator _eventAggregator;

		/// <summary>
		/// Initializes a new instance of the <see cref="LoginView"/> class.
		/// </summary>
		public LoginView(IEventAggregator eventAggregator)
		{
			InitializeComponent();

			_eventAggregator = eventAggregator;

			NewOfflinePinCheckBox.IsChecked = false;

			Loaded += LoginView_Loaded;
			Unloaded += LoginView_Unloaded;
		}

		private void LoginView_Unloaded(object sender, RoutedEventArgs e)
		{
			// Subscribers learn that the login view is hidden on unload and shown on load.
			_eventAggregator.GetEvent<ViewVisibilityChangeEvent>().Publish(false);
		}

		private void LoginView_Loaded(object sender, RoutedEventArgs e)
		{
			_eventAggregator.GetEvent<ViewVisibilityChangeEvent>().Publish(true);
		}

		/// <summary>
		/// Only rows whose containers have been generated are returned; virtualized rows that are
		/// off screen are skipped.
		/// </summary>
		public IEnumerable<DataGridRow> GetDataGridRows(DataGrid grid)
		{
			var itemsSource = grid.ItemsSource as System.Collections.IEnumerable;
			if (null == itemsSource) yield break;
			foreach (var item in itemsSource)
			{
				if (grid.ItemContainerGenerator.ContainerFromItem(item) is DataGridRow row) yield return row;
			}
		}

		private void UpdateOfflineEntryPosition()
		{
			// The base height covers the rest of the panel above the rows; each realized row adds
			// its actual height.
			var totalHeight = 96.0; // roughly height of x number of rows

			foreach (var row in GetDataGridRows(OfflineUsersDataGrid))
			{
				totalHeight += row.ActualHeight;
			}

			// The height is capped so the PIN entry grid beneath always keeps its own space.
			if (totalHeight > OfflineLoginPinGrid.ActualHeight - OfflinePinEntryGrid.ActualHeight)
			{
				totalHeight = OfflineLoginPinGrid.ActualHeight - OfflinePinEntryGrid.ActualHeight;
			}

			OfflineLoginPinGrid.RowDefinitions[0].MaxHeight = totalHeight;
		}

		/// <summary>
		/// Hands the PIN box to the view model's command held in its Tag.
		/// </summary>
		private void PinBoxPasswordChanged(object sender, RoutedEventArgs e)
		{
			((sender as FrameworkElement)?.Tag as System.Windows.Input.ICommand)?.Execute(sender);
		}

		private void OfflineUsersDataGrid_Loaded(object sender, RoutedEventArgs e)
		{
			UpdateOfflineEntryPosition();
		}
	}

	/// <summary>
	/// Event for Prism's internal messaging mechanism
	/// </summary>
	public class ViewVisibilityChangeEvent : PubSubEvent<bool>
	{
	}
}
