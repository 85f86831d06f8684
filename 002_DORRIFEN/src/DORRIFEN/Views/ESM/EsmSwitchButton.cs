/*
 * Starts drag-and-drop of a mapped function reference from a button and offers a small menu to
 * delete that reference or toggle dragging. A left press, when dragging is enabled, finds the
 * EsmSwitchButton for the clicked element and drags the FunctionReference of its MappedIo data
 * context with the Link effect. A Link result clears the reference on the source, so the function
 * moves rather than being copied. Releasing the mouse button during a drag turns dragging off
 * until DragClicked toggles it back.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using jalvetia;
using jalvetia.x1meta;
using belviVel;
using Jalvetia.Econ.Core.DataModel.Mio;

namespace DORRIFEN.Views.ESM
{
    public partial class EsmSwitchButton
    {
        private MappedIo IoMapping { get; set; }

        public event EventHandler DragActivated;

        public static readonly DependencyProperty AdvancedEnabledProperty = DependencyProperty.Register(
            "AdvancedEnabled", typeof(bool), typeof(EsmSwitchButton));

        public bool AdvancedEnabled
        {
            get =>
                (bool)GetValue(AdvancedEnabledProperty);
            set =>
                SetValue(AdvancedEnabledProperty, value);
        }

        private bool _dragIsEnabled = true;
        public bool DragIsEnabled
        {
            get => _dragIsEnabled;
            set
            {
                _dragIsEnabled = value;
            }
        }
        public EsmSwitchButton()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(
            object sender,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // Only an EsmSwitchDefinition context fills IoMapping; the same instance is reused and
            // its module and Guid fields are overwritten on each change.
            if (DataContext is EsmSwitchDefinition esmInput)
            {
                if (IoMapping == null)
                {
                    IoMapping = new MappedIo();
                }
                IoMapping.deciveId = esmInput.UsedEsmModule;
                IoMapping.inputId = esmInput.Guid;
            }
        }
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs mouseButtonEventArgs)
        {
            // When DragIsEnabled is false the press is ignored entirely.
            if (_dragIsEnabled)
            {
                if (mouseButtonEventArgs.Source is UIElement sourceObject)
                {
                    EsmSwitchButton reference = FindVisualParent<EsmSwitchButton>(sourceObject);

                    if (reference != null)
                    {
                        if (reference.DataContext != null)
                        {
                            MappedIo mappedIo = reference.DataContext as MappedIo;
                            // DoDragDrop blocks until the drop ends, and the reference is cleared
                            // only when the target accepted with Link, so cancelled or refused
                            // drops keep it.
                            if(mappedIo != null &&
                               mappedIo.FunctionReference != null &&
                               DragDrop.DoDragDrop(reference, mappedIo.FunctionReference, DragDropEffects.Link) == DragDropEffects.Link)
                            {
                                mappedIo.FunctionReference = null;
                            }
                        }
                    }
                }
            }
        }

        protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
        {
            base.OnQueryContinueDrag(e);
            // This runs repeatedly while DoDragDrop is in progress; the left button missing from
            // KeyStates means it was released.
            if (!(e.KeyStates.HasFlag(DragDropKeyStates.LeftMouseButton)))
            {
                DragIsEnabled = false; // this will disable relating if the the mouse button was released without source detecting
            }
        }

        private void DeleteClicked(object sender, RoutedEventArgs e)
        {
            AdvancedEnabled = false;
            if (DataContext is MappedIo)
            {
                ((MappedIo)DataContext).FunctionReference = null;
            }
        }

        /// <summary>
        /// Each click flips DragIsEnabled, so it also re-enables dragging after a release turned it
        /// off; both menu handlers close the advanced menu first.
        /// </summary>
        private void DragClicked(object sender, RoutedEventArgs e)
        {
            AdvancedEnabled = false;
            DragIsEnabled = !DragIsEnabled;
        }

        private void DragActionActivated(object sender, EventArgs e)
        {
            OnDragActivated();
        }

        private void HideAutomatically(object sender, MouseEventArgs e)
        {
            AdvancedEnabled = false;
        }

        /// <summary>
        /// Raised only through DragActionActivated, passing this button as sender.
        /// </summary>
        protected virtual void OnDragActivated()
        {
            DragActivated?.Invoke(this, EventArgs.Empty);
        }
    }

}
