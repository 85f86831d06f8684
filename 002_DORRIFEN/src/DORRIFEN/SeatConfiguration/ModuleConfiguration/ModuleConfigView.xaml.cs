/*
 * Shows the modules of a ModuleConfig in a grid and lets check boxes add or remove modules. Each
 * time the ModuleConfiguration dependency property changes, a fresh ModuleViewModel is built
 * around the new config, four modules are picked out of it by fixed type id, and the grid's
 * DataContext is switched to that view model. Checking a box builds a new Module whose type id is
 * looked up from the box's text and hands it to the view model. Unchecking removes by that same
 * text directly on the config.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ch.jalvetia.econ.Resx;
using prineNia;

namespace DORRIFEN.SeatConfiguration.ModuleConfiguration
{
	public partial class ModuleConfigView : UserControl
	{
		#region Members
		private ModuleViewModel _ViewModel;
		/// <summary>
		/// The change callback runs on every new value, whether it comes from a binding or from
		/// code, so the view model is rebuilt each time.
		/// </summary>
		public static readonly DependencyProperty ModuleConfigurationProperty = DependencyProperty.Register(nameof(ModuleConfiguration), typeof(ModuleConfig), typeof(ModuleConfigView), new PropertyMetadata(ModuleConfigurationPropertyChanged));
		#endregion

		#region Properties
		public ModuleConfig ModuleConfiguration
		{
			get { return (ModuleConfig)GetValue(ModuleConfigurationProperty); }
			set { SetValue(ModuleConfigurationProperty, value); }
		}
		private static void ModuleConfigurationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ModuleConfigView)d).ModuleConfigurationPropertyChanged((ModuleConfig)e.NewValue);
		}
		/// <summary>
		/// The old view model is dropped rather than updated, so nothing from a previous config
		/// carries over.
		/// </summary>
		private void ModuleConfigurationPropertyChanged(ModuleConfig moduleConfig)
		{
			ViewModel = new ModuleViewModel { ModuleConfiguration = moduleConfig };
			// Uses the ModuleConfiguration property rather than the moduleConfig argument; a null
			// config leaves every module null. FirstOrDefault leaves a module null when the type id is absent.
			ViewModel.AamModule = ModuleConfiguration?.modules.FirstOrDefault(module => module.assignedModuleTypeId == 0x8001000Bu);
			ViewModel.Am1Module = ModuleConfiguration?.modules.FirstOrDefault(module => module.assignedModuleTypeId == 0x80010016u);
			ViewModel.Am2Module = ModuleConfiguration?.modules.FirstOrDefault(module => module.assignedModuleTypeId == 0x80010017u);
			ViewModel.LamModule = ModuleConfiguration?.modules.FirstOrDefault(module => module.assignedModuleTypeId == 0x80010018u);

			// Set last so the grid binds to a view model that already holds all four module slots.
			ConfigurationGrid.DataContext = ViewModel;
		}

		private ModuleViewModel ViewModel
		{
			get { return _ViewModel; }
			set { _ViewModel = value; }
		}
		#endregion
		#region Events
		private void OnCheckboxChecked(object sender, RoutedEventArgs e)
		{
			CheckBox c = sender as CheckBox;
			string moduleConfig = null;

			if (c != null)
			{
				moduleConfig = c.Content as string;

				if (ViewModel != null && ViewModel.ModuleConfiguration != null)
				{
				    uint moduleId;
				    Jalvetia.Econ.Core.DataModel.SeatConfiguration.Dependencies.ModulNames.TryGetValue(moduleConfig, out moduleId);

				    // The moduleId is the current module count, so with three modules in the
				    // config the new one gets id 3.
				    Module newModule = new Module
				    {
				        assignedModuleTypeIdSpecified = true,
				        assignedModuleTypeId = moduleId,
				        moduleIdSpecified = true, 
                        moduleId = (uint) ModuleConfiguration.modules.Count,
				        mounting = new Mounting()
				    };
				    // The mounting is initialised from the config's own meta store and text
				    // container before the module is handed to the view model.
				    newModule.mounting.InitialiazeDataModel(ModuleConfiguration.MetaDefStore, ModuleConfiguration.TextContainer);

					ViewModel.AddModule(newModule);
				}
				
			}
		}

		private void OnCheckboxUnchecked(object sender, RoutedEventArgs e)
		{
			CheckBox c = sender as CheckBox;
			string moduleConfig = null;

			if (c != null)
			{
				moduleConfig = c.Content as string;
			}

			if (ModuleConfiguration != null)
			{
				ModuleConfiguration.RemoveModule(moduleConfig);
			}
        }
		#endregion
		#region Init
		public ModuleConfigView()
		{
			InitializeComponent();
		}

		#endregion
	}
}
