/*
 * Handles drops onto a list box of switch buttons by writing the dragged function definition into
 * the FunctionReference of the MappedIo item under the cursor. Items are treated as groups of
 * eight, where slot n and slot n + 4 form a pair. A combined function fills both slots of a pair.
 * Dropping a single function onto a slot that belongs to a double function first clears both slots
 * of that pair. A pair whose lower slot holds either of two specific Guid values is left
 * untouched, and the drop is then reported as refused.
 */
using DORRIFEN.Utilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DORRIFEN.Views.ESM
{
    public class SwitchesListBox : ListBox
    {
        public SwitchesListBox()
        {
            var style = new Style(typeof(ListBoxItem));
            style.Setters.Add(new Setter(AllowDropProperty, true));
        }

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            e.GetPosition(this);
        }

        protected override void OnDrop(DragEventArgs e)
        {
            // The index of the target item is looked up in ItemsSource, but the items are then
            // read from Items, so both must list the items in the same order. Without an IList
            // source, nothing is assigned.
            System.Collections.IList collection = this.ItemsSource as System.Collections.IList;
            DragDropEffects effects = e.Effects;
            // The caller's effects are saved and the result starts as None. The drag source
            // therefore sees a refused drop unless a branch below assigns a function and restores
            // the saved effects.
            e.Effects = DragDropEffects.None;

            if (e.Data.GetData(typeof(jalvetia.x1meta.FunctionDefinition)) is jalvetia.x1meta.FunctionDefinition fun)
            {
                // Hit-tests at the cursor to find the switch button under it. A drop on empty
                // space or on anything that is not a button leaves the list unchanged.
                var item = ItemContainerExtension.GetObjectAtPoint<EsmSwitchButton>(this, e.GetPosition(this));
                if (item is EsmSwitchButton button)
                {
                    var mappedIo = button.DataContext as belviVel.MappedIo;

                    if (collection != null)
                    {
                        int idx = collection.IndexOf(mappedIo);
                        int tester = idx;

                        if (mappedIo?.FunctionReference != null && mappedIo.FunctionReference.IsPartOfDoubleFunction)
                        {
                            // Maps the index to the lower slot of its pair within each group of
                            // eight: 5 gives 1, 13 gives 9, and 2 stays 2. The partner slot is
                            // then tester + 4.
                            tester = idx % 8 > 3 ? (idx < 4 ? idx : idx - 4) : idx;

                            if (this.Items[tester] is belviVel.MappedIo mappedIo1)
                            {
                                var functionRef = mappedIo1.FunctionReference;
                                bool isRCFLRO = false;
                                bool isRCLRO = false;
                                if (functionRef != null)
                                {
                                    isRCFLRO = functionRef.Guid == 2213609557;
                                    isRCLRO = functionRef.Guid == 2213609548;
                                }
                                // If the lower slot holds either of the two Guid values, the
                                // method returns here, so neither slot changes and the effects
                                // stay None.
                                if (!isRCLRO && !isRCFLRO)
                                {
                                    // Both halves of the pair are cleared before the single
                                    // function is written, so the old double function does not
                                    // stay half assigned.
                                    mappedIo1.FunctionReference = null;

                                    if (this.Items[tester + 4] is belviVel.MappedIo mappedIo4)
                                    {
                                        mappedIo4.FunctionReference = null;
                                    }
                                }
                                else return;
                            }
                        }

                        // This also runs for unpaired slots. For a paired slot, the target was
                        // cleared above and now receives the new function.
                        if (this.Items[idx] is belviVel.MappedIo mappedIo2)
                        {
                            mappedIo2.FunctionReference = fun;
                            e.Effects = effects;
                        }
                    }
                }
            }
            else if (e.Data.GetData(typeof(jalvetia.x1meta.SwitchDefinition)) is jalvetia.x1meta.SwitchDefinition switchDefinition)
            {

            }
            else if (e.Data.GetData(typeof(jalvetia.x1meta.CombinedFunctionDefinition)) is jalvetia.x1meta.CombinedFunctionDefinition doubleFunction)
            {
                var item = ItemContainerExtension.GetObjectAtPoint<EsmSwitchButton>(this, e.GetPosition(this));
                if (item is EsmSwitchButton button)
                {
                    object itemData = button.DataContext;

                    if (collection != null)
                    {
                        int idx = collection.IndexOf(itemData);
                        int tester = idx;

                        // Uses the same pairing as the single-function branch, so a drop on slot 6
                        // fills slots 2 and 6.
                        tester = idx % 8 > 3 ? (idx < 4 ? idx : idx - 4) : idx;

                        if (this.Items[tester] is belviVel.MappedIo mappedIo)
                        {
                            var functionRef = mappedIo.FunctionReference;
                            bool isRCFLRO = false;
                            bool isRCLRO = false;
                            if (functionRef != null)
                            {
                                isRCFLRO = functionRef.Guid == 2213609557;
                                isRCLRO = functionRef.Guid == 2213609548;
                            }
                            if (!isRCLRO && !isRCFLRO)
                            {
                                // FunctionOne goes to the lower slot and FunctionTwo to the slot
                                // four places above, whichever of the two was the drop target.
                                mappedIo.FunctionReference = doubleFunction.FunctionOne;
                                e.Effects = effects;

                                if (this.Items[tester + 4] is belviVel.MappedIo mappedIo4)
                                {
                                    mappedIo4.FunctionReference = doubleFunction.FunctionTwo;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
