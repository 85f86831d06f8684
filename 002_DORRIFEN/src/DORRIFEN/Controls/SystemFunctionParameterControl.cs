using System;
using System.Windows;
using System.Windows.Controls;
using DORRIFEN.ViewModels.Parameter;
using Jalvetia.Econ.Core.DataModel;
using jalvetia.systemfunctions;

namespace DORRIFEN.Controls
{
    /// <summary>
    /// The input area of a system function tile (SystemFunctionControl.xaml); it inherits the tile's
    /// current step as its DataContext and shows a parameter editor for each value the step adjusts
    /// (ParameterAdjustRefList), whose values a Select or Adjust button writes to the chair.
    /// </summary>
    public class SystemFunctionParameterControl : UserControl
    {
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property != DataContextProperty)
                return;

            // The editors of the previous step let go of their parameters.
            if (Content is Panel oldEditors)
            {
                foreach (var editor in oldEditors.Children)
                {
                    (editor as IDisposable)?.Dispose();
                }
            }

            var editors = new StackPanel();
            if (e.NewValue is SystemFunctionStep step)
            {
                foreach (var parameter in step.ParameterAdjustRefList)
                {
                    var editor = CreateEditor(parameter);
                    if (editor != null)
                        editors.Children.Add(editor);
                }
            }
            Content = editors;
        }

        private static UIElement CreateEditor(BaseParameter parameter)
        {
            if (parameter is EnumParameter enumParameter)
                return new EnumParameterItemControl { DataContext = new EnumParameterDataContext { Parameter = enumParameter } };
            if (parameter is Int32Parameter || parameter is Float32Parameter)
                return new FloatParameterItemControl { DataContext = new ParameterDataContext { Parameter = parameter } };
            if (parameter is StringParameter stringParameter)
                return new StringTopControl { DataContext = new StringParameterDataContext { Parameter = stringParameter } };
            return null;
        }
    }
}
