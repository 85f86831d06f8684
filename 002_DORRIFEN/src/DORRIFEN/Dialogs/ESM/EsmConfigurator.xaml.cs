/*
 * Lets the user edit how ESM switch buttons map to functions. SwitchesListbox takes a dragged
 * FunctionDefinition or CombinedFunctionDefinition and writes it into the MappedIo under the drop
 * point. EsmConfigurator clears mappings, pages the button list and raises SaveConfiguration.
 * Items come in pages of eight, and within a page positions 0–3 pair with 4–7, so a double or
 * combined function fills an item and the one four places after it. A function whose Guid equals
 * either of two fixed values (tested as isScollFunction and isVolumeFunction) is left alone by the
 * delete methods and blocks a drop that would clear or refill its pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Jalvetia.Econ.Core.DataModel.Mio;
using jalvetia.x1meta;
using belviVel;
using DORRIFEN.Utilities;
using DORRIFEN.Views.ESM;

namespace DORRIFEN.Dialogs.ESM
{
    /// <summary>
    /// Interaction logic for EsmConfigurator.xaml
    /// </summary>
    public partial class EsmConfigurator : Grid
    {
        #region public class members

        /// <summary>
        /// Page last passed to ScrollToPage; it is only compared with the next request to pick the
        /// scroll direction, and manual scrolling does not update it.
        /// </summary>
        int _CurrentPage=0;

        /// <summary>
        /// Registered with no default metadata, so EsmMode reads 0 until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty EsmModeProperty =
            DependencyProperty.Register("EsmMode", typeof(uint),
            typeof(EsmConfigurator));
        #endregion

        public uint EsmMode
        {
            get { return (uint)GetValue(EsmModeProperty); }
            set
            {
                SetValue(EsmModeProperty, value);
            }
        }

        #region public event

        /// <summary>
        /// Raised through OnSaveConfiguration with the clicked element as sender and empty args;
        /// nothing in this class persists data, so subscribers decide what saving means.
        /// </summary>
        public event EventHandler SaveConfiguration;

        #endregion

        public EsmConfigurator()
        {
            InitializeComponent();
        }

        #region public methods

        /// <summary>
        /// Stops an inner ScrollViewer from swallowing wheel input. The event is marked handled and
        /// a new MouseWheelEvent with the same device, timestamp and delta is raised on the
        /// viewer's logical parent, so the enclosing container scrolls instead.
        /// </summary>
        private void ButtonsGrid_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (sender is ScrollViewer && !e.Handled)
            {
                e.Handled = true;
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);

                eventArg.RoutedEvent = UIElement.MouseWheelEvent;

                eventArg.Source = sender;

                // With no logical parent the original event stays handled and the wheel input goes
                // nowhere.
                var parent = ((Control)sender).Parent as UIElement;
                if (parent!=null)
                {
                    parent.RaiseEvent(eventArg);   
                }
            }
        }
        /// <summary>
        /// Scrolls EsmButtonsList to show the requested 8-item page and reports the page to
        /// EsmSupportDataContext.SelectedPage. Moving forward targets the page's last item and any
        /// other move targets its first, because ScrollIntoView only scrolls far enough to reveal
        /// one item. E.g. from page 0 to page 2: sweeper 8, index 2*8+8-1 = 23, the last of items
        /// 16–23; back to page 1: sweeper 1, index 8, its first item.
        /// </summary>
        public void ScrollToPage(int page)
        {
            int sweeper = 1;

            if (_CurrentPage < page)
            {
                sweeper = 8;
            }

            int index = page*8 + sweeper -1;

            // The list must hold index page*8+sweeper-1, or Items[index] throws before
            // _CurrentPage changes.
            EsmButtonsList.ScrollIntoView(EsmButtonsList.Items[index]);
            _CurrentPage = page;
            var esmSupportDataContext = DataContext as EsmSupportDataContext;    
            
            if (esmSupportDataContext!=null)
            {
                esmSupportDataContext.SelectedPage = page;
            }
        }
        #endregion

        #region private methods

        #region Context Menu

        /// <summary>
        /// Clears the mapping of the selected button. Its position within a half-page,
        /// SelectedIndex % 8 % 4, picks the context properties IsSimplePosN, FunctionPosN and
        /// FunctionPosNa by reflection. E.g. index 13 gives 13 % 8 = 5, then 5 % 4 = 1, so the
        /// *Pos1 properties are used. The context must expose these names for N 0 to 3.
        /// </summary>
        private void DeleteSelectedButtonMapping()
        {
            var myDataConetxt = DataContext as EsmSupportDataContext;



            int buttonpos = EsmButtonsList.SelectedIndex % 8 % 4;
            // find mapping

            if (myDataConetxt!=null && EsmButtonsList.SelectedIndex < myDataConetxt.EsmSwitchConfiguration.Count)
            {
                PropertyInfo isSimpleProp = myDataConetxt.GetType().GetProperty(string.Format("IsSimplePos{0}", buttonpos));
                PropertyInfo funcProp = myDataConetxt.GetType().GetProperty(string.Format("FunctionPos{0}", buttonpos));
                PropertyInfo funcPropa = myDataConetxt.GetType().GetProperty(string.Format("FunctionPos{0}a", buttonpos));

                // The function read from FunctionPosN decides protection; if it has either fixed
                // Guid, nothing is cleared.
                var funcDef = (FunctionDefinition) funcProp.GetValue(myDataConetxt);
                bool isSimplePos = (bool) isSimpleProp.GetValue(myDataConetxt);

                bool isScollFunction = false;
                bool isVolumeFunction = false;

                if(funcDef!=null)
                {
                    isScollFunction = funcDef.Guid == 2213609557U;
                    isVolumeFunction = funcDef.Guid == 2213609548U;
                }

                if(!isVolumeFunction && !isScollFunction)
                {
                    // A non-simple position clears both FunctionPosN and FunctionPosNa through the
                    // context; a simple one clears only the selected MappedIo's FunctionReference.
                    if(!isSimplePos)
                    {
                        funcProp.SetValue(myDataConetxt, null);
                        funcPropa.SetValue(myDataConetxt, null);
                    }
                    else
                    {
                        var mappedIo = EsmButtonsList.SelectedItem as MappedIo;
                        if(mappedIo != null)
                        {
                            mappedIo.FunctionReference = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears FunctionReference on each EsmSwitchConfiguration entry except those with the two
        /// fixed Guids, then raises SaveConfiguration even when there was no context to clear.
        /// </summary>
        private void DeleteEsmMappings(object sender, RoutedEventArgs e)
        {
            var myDataConetxt = DataContext as EsmSupportDataContext;
            if (myDataConetxt != null)
            {
                if (myDataConetxt.EsmSwitchConfiguration != null)
                {
                    foreach (MappedIo mappedIo in myDataConetxt.EsmSwitchConfiguration)
                    {
                        if (mappedIo.FunctionReference != null && (mappedIo.FunctionReference.Guid != 2213609557U && mappedIo.FunctionReference.Guid != 2213609548U))
                        {
                            mappedIo.FunctionReference = null;
                        }
                    }
                }
            }

            OnSaveConfiguration(sender);
        }

        private void Save(object sender, RoutedEventArgs e)
        {
            
            OnSaveConfiguration(sender);
        }


        protected virtual void OnSaveConfiguration(object sender)
        {
            EventHandler handler = SaveConfiguration;
            handler?.Invoke(sender, EventArgs.Empty);
        }



        #endregion
        /// <summary>
        /// Selection acts as a delete gesture, so clicking an item removes its mapping. Resetting
        /// SelectedIndex to -1 lets the same item be clicked again; it also raises SelectionChanged
        /// once more, which the &gt;= 0 check ignores.
        /// </summary>
        private void EsmButtonsList_Selected(object sender, SelectionChangedEventArgs e)
        {
            if (EsmButtonsList.SelectedIndex >= 0)
            {                
                DeleteSelectedButtonMapping();
                EsmButtonsList.SelectedIndex = -1;
            }
        }
        #endregion
    }

    /// <summary>
    /// provides a simple Listbox to drag and drop switch and function 
    /// </summary>
    public class SwitchesListbox : ListBox
    {

        public SwitchesListbox()
        {

            // the next few lines set the Drag and Drop information
            // to signify that we'll allow drops of Drag and Drop type
            var style = new Style(typeof(ListBoxItem));
            // AllowDrop on each ListBoxItem container lets drops over an item reach OnDrop.
            style.Setters.Add(new Setter(AllowDropProperty, true));

            ItemContainerStyle = style;
 
        }


        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            Point point = e.GetPosition(this);

        }

        /// <summary>
        /// Applies a dropped object to the MappedIo under the cursor. e.Effects is set to None
        /// first and gets back the drag source's effects only when a mapping is written, so the
        /// source can tell whether the drop took.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            // get the listbox's item collection
            var source = ItemsSource as IList;
            var effects = e.Effects;
            e.Effects = DragDropEffects.None;

            
            if (e.Data.GetData(typeof(FunctionDefinition)) is FunctionDefinition)
            {

                var functionDefinition = e.Data.GetData(typeof(FunctionDefinition)) as FunctionDefinition;
              

                if (functionDefinition != null)
                {
                    // The target is the EsmSwitchButton that
                    // ItemContainerExtension.GetObjectAtPoint returns for the drop position; its
                    // DataContext is the MappedIo to change.
                    var setConfigSwitch = (ItemContainerExtension.GetObjectAtPoint<EsmSwitchButton>
                                     (this, e.GetPosition(this)) as EsmSwitchButton);
 
                    if (setConfigSwitch != null)
                    {

                        var switchFunctionMapping = setConfigSwitch.DataContext as MappedIo;

                        if (source != null)
                        {
                            int indexOf = source.IndexOf(switchFunctionMapping);


                            // If the target holds half of a double function, both items of its
                            // pair are cleared first, so the other half does not stay behind.
                            if ( switchFunctionMapping != null &&  switchFunctionMapping.FunctionReference != null && switchFunctionMapping.FunctionReference.IsPartOfDoubleFunction)
                            {
                                int dindex = indexOf;

                                // In each group of eight, index i with i % 8 in 4–7 pairs with i -
                                // 4. E.g. a drop on 13 gives 13 % 8 = 5 > 3, so dindex = 9 and the
                                // pair is 9 and 13; a drop on 9 keeps dindex 9.
                                if (indexOf % 8 > 3)
                                {
                                    dindex = indexOf < 4 ? indexOf : indexOf - 4;
                                }   

                                MappedIo twoPostionIO = Items[dindex] as MappedIo;
                                if (twoPostionIO != null )
                                {
                                    FunctionDefinition funcdef = twoPostionIO.FunctionReference;
                                    bool isScollFunction = false;
                                    bool isVolumeFunction = false;

                                    if (funcdef != null)
                                    {
                                        isScollFunction = funcdef.Guid == 2213609557U;
                                        isVolumeFunction = funcdef.Guid == 2213609548U;
                                    }

                                    // If the pair's first item holds a fixed Guid, the drop is
                                    // refused and Effects stays None.
                                    if (!isVolumeFunction && !isScollFunction)
                                    {
                                        twoPostionIO.FunctionReference = null;
                                        twoPostionIO = Items[dindex +4] as MappedIo;
                                        if (twoPostionIO != null)
                                        {
                                            twoPostionIO.FunctionReference = null;
                                        }
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                            }

                            
                            // The target is written whether or not a pair was cleared; Items is
                            // indexed with a position found in ItemsSource, so both must list
                            // entries in the same order.
                            var mappedIO = Items[indexOf] as MappedIo;

                            

                            if (mappedIO != null)
                            {
                                mappedIO.FunctionReference = functionDefinition;
                                e.Effects = effects;
                            }
                        }
                    }
                }
            }
            else if (e.Data.GetData(typeof(SwitchDefinition)) is SwitchDefinition)
            {
                // the data came in as SwitchDefinition
                var switchDef = e.Data.GetData(typeof(SwitchDefinition)) as SwitchDefinition;

               
               
            }
          
            else if (e.Data.GetData(typeof(CombinedFunctionDefinition)) is CombinedFunctionDefinition)
            {
                // the data came in as CombinedFunctionDefinition
                var combinedFunctionDef = e.Data.GetData(typeof(CombinedFunctionDefinition)) as CombinedFunctionDefinition;


                // A combined function fills a whole pair, whichever half is the drop target:
                // FunctionOne goes to dindex and FunctionTwo to dindex + 4. E.g. a drop on 6 gives
                // dindex 2, so items 2 and 6 are written.
                if (combinedFunctionDef != null)
                {
                    var setConfigSwitch = (ItemContainerExtension.GetObjectAtPoint<EsmSwitchButton>
                                     (this, e.GetPosition(this)) as EsmSwitchButton);
                    if (setConfigSwitch!= null)
                    {
                        var dataContext = setConfigSwitch.DataContext;
                        if (source!=null)
                        {
                            int indexOf = source.IndexOf(dataContext);

                            int dindex = indexOf;

                            if (indexOf % 8 > 3)
                            {
                                dindex = indexOf < 4 ? indexOf : indexOf - 4;
                            }

                            MappedIo twoPostionIO = Items[dindex] as MappedIo;

                            if (twoPostionIO != null)
                            {
                                FunctionDefinition funcdef = twoPostionIO.FunctionReference;
                                bool isScollFunction = false;
                                bool isVolumeFunction = false;

                                if (funcdef != null)
                                {
                                    isScollFunction = funcdef.Guid == 2213609557U;
                                    isVolumeFunction = funcdef.Guid == 2213609548U;
                                }

                                // A pair whose first item holds a fixed Guid is left unchanged and
                                // the drop reports None.
                                if (!isVolumeFunction && !isScollFunction)
                                {
                                    MappedIo simpleIO = Items[dindex + 4] as MappedIo;
                                    if (simpleIO != null)
                                    {
                                        simpleIO.FunctionReference = combinedFunctionDef.FunctionTwo;
                                    }

                                    twoPostionIO.FunctionReference = combinedFunctionDef.FunctionOne;
                                    e.Effects = effects;
                                }
                            }
                        }
                    }
                }
            }
        }

    }
}
