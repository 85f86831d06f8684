/*
 * Presents the ESM subset of the MIO switch data as pages of eight switch-to-function mappings:
 * four primary positions plus four partner positions, for a bound view. EsmSwitchConfiguration
 * picks the ESM switches out of MioSwitchData and orders them by MioTools.SwitchPosition. It then
 * returns their MappedIo entries, creating any that MioMappingData lacks. The FunctionPos
 * properties read and write the FunctionReference of slots on the page chosen by SelectedPage. The
 * IsSimplePos properties tell whether a position's two functions form a pair listed in
 * MioCombinedFunctionData. Changes flow back through MappedIoChanged and MioMappingUpdated, which
 * raise notifications only for the affected position on the current page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;

using jalvetia.x1meta;
using belviVel;

namespace Jalvetia.Econ.Core.DataModel.Mio
{
    /// <summary>
    /// Builds on MioSupportDataContext, using its MioSwitchData, DeviceDataList, MioMappingData,
    /// MioCombinedFunctionData, _mioFunctionData and Changed. None of the page-based properties
    /// cache anything, so each read recomputes from that shared data.
    /// </summary>
    public class EsmSupportDataContext : MioSupportDataContext
    {
        /// <summary>
        /// Zero-based page index; page p covers slots p*8 through p*8+7 of EsmSwitchConfiguration.
        /// Any int is stored as given.
        /// </summary>
        private int _SelectedPage;

        /// <summary>
        /// Rebuilt on every read, so each FunctionPos getter, setter and IsSimplePos check repeats
        /// the whole scan. It also adds missing mappings to MioMappingData, so the first read after
        /// new switches appear grows that shared list, and later reads find the added entries
        /// instead of creating more.
        /// </summary>
        public List<MappedIo> EsmSwitchConfiguration
        {
            get
            {
                List<EsmSwitchDefinition> tmpEsmSwitchDefinitions = new List<EsmSwitchDefinition>();
                uint usedEsmModuleGuid = 0;

                // A switch counts as ESM if its DeviceGuids hold either of the two device type
                // values named in the comments below, or, when it lists no devices at all, if its
                // Unused field equals one of them.
                foreach (SwitchDefinition switchDefinition in MioSwitchData)
                {
                    if (switchDefinition.DeviceGuids.Contains(2147549219) //DeviceTypeEnum.Esm8ACE
                        || switchDefinition.DeviceGuids.Contains(2147549215) //DeviceTypeEnum.Esm4KE
                        || (switchDefinition.DeviceGuids.Count == 0
                        && (switchDefinition.Unused == 2147549215
                        || switchDefinition.Unused == 2147549219)))
                    {
                        // The module GUID is chosen once, from the first ESM switch, and then
                        // shared by every later ESM switch. It stays 0 only while DeviceDataList
                        // is empty, in which case the next ESM switch retries the lookup.
                        if (usedEsmModuleGuid == 0)
                        {
                            foreach (X1TopoDevice topoDevice in this.DeviceDataList)
                            {
                                // The first device whose type GUID this switch lists wins. Each
                                // device checked before a match sets the Esm4KE value as a
                                // fallback, so with devices present but none matching, the result
                                // is that fallback. Example: with devices of type A then Esm8ACE
                                // and a switch listing Esm8ACE, A sets the fallback, then Esm8ACE
                                // overwrites it and the loop stops.
                                if (switchDefinition.DeviceGuids.Contains(topoDevice.HwVersion.DeviceTypeGuid))
                                {
                                    usedEsmModuleGuid = topoDevice.HwVersion.DeviceTypeGuid;
                                    break;
                                }
                                else
                                {
                                    usedEsmModuleGuid = 2147549215; //DeviceTypeEnum.Esm4KE
                                }
                            }
                        }

                        // Each EsmSwitchDefinition wraps the original definition and carries the
                        // chosen module GUID.
                        tmpEsmSwitchDefinitions.Add(new EsmSwitchDefinition(switchDefinition) { UsedEsmModule = usedEsmModuleGuid });
                    }
                }

                // Puts the switches into display order. SwitchPosition maps a switch Guid to its
                // slot index, and Find places the first ESM definition with that Guid in that
                // slot. The array length equals the number of ESM switches, so every slot index in
                // SwitchPosition must be below that count.
                EsmSwitchDefinition[] lSortedSwitches = new EsmSwitchDefinition[tmpEsmSwitchDefinitions.Count];
                foreach (KeyValuePair<uint, int> keyValue in MioTools.SwitchPosition)
                {
                    lSortedSwitches[keyValue.Value] = tmpEsmSwitchDefinitions.Find(definition => definition.Guid == keyValue.Key);
                }

                List<MappedIo> toRetrun = new List<MappedIo>();
                foreach (EsmSwitchDefinition switchDefinition in lSortedSwitches)
                {
                    // An existing mapping is matched by inputId against the switch Guid, so
                    // repeated reads reuse the same MappedIo objects and any FunctionReference
                    // already stored on them.
                    MappedIo mappedOutput = MioMappingData.FirstOrDefault(mappedIo => mappedIo.inputId == switchDefinition.Guid);

                    // A new mapping targets the chosen module; DeviceReference is the first device
                    // of that type, or null when DeviceDataList holds none.
                    if (mappedOutput == null)
                    {
                        mappedOutput = new MappedIo()
                        {
                            deciveId = switchDefinition.UsedEsmModule,
                            
                            DeviceReference = this.DeviceDataList.Find(device => device.HwVersion.DeviceTypeGuid == switchDefinition.UsedEsmModule),                            
                            inputId = switchDefinition.Guid,
                            SwitchReference = switchDefinition,
                        };

                        // Added to the shared list so that later reads of this property return
                        // this same object rather than a fresh one.
                        MioMappingData.Add(mappedOutput);
                    }

                    toRetrun.Add(mappedOutput);

                    // Removing before adding keeps exactly one MappedIoChanged subscription per
                    // mapping, even though this getter runs on every read; removing a handler that
                    // is not attached does nothing.
                    mappedOutput.PropertyChanged -= MappedIoChanged;
                    mappedOutput.PropertyChanged += MappedIoChanged;                    
                }

                return toRetrun;
            }
        }

        /// <summary>
        /// Returns a new collection on each read holding the functions whose EsmEnabled equals 1.
        /// Adding to or removing from it does not touch _mioFunctionData.
        /// </summary>
        public ObservableCollection<FunctionDefinition> EsmFunctionData
        {
            get
            {
                return new ObservableCollection<FunctionDefinition>(_mioFunctionData.Where(definition => definition.EsmEnabled == 1u));
            }
        }

        /// <summary>
        /// Handles PropertyChanged from every mapping hooked up in EsmSwitchConfiguration and
        /// passes on only FunctionReference changes. A sender that is not a MappedIo becomes null,
        /// which MioMappingUpdated ignores.
        /// </summary>
        void MappedIoChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "FunctionReference")
            {
                MioMappingUpdated(sender as MappedIo);
            }
        }

        public int SelectedPage
        {
            get
            {
                return _SelectedPage;
            }
            set
            {
                // Changing the page shifts every slot the position properties read, so all eight
                // FunctionPos properties and the four IsSimplePos flags are announced along with
                // SelectedPage.
                _SelectedPage = value;
                Changed("SelectedPage");
                Changed("FunctionPos0");
                Changed("FunctionPos0a");
                Changed("FunctionPos1");
                Changed("FunctionPos1a");
                Changed("FunctionPos2");
                Changed("FunctionPos2a");
                Changed("FunctionPos3");
                Changed("FunctionPos3a");
                Changed("IsSimplePos0");
                Changed("IsSimplePos1");
                Changed("IsSimplePos2");
                Changed("IsSimplePos3");
            }
        }

        /// <summary>
        /// True unless MioCombinedFunctionData holds a definition whose two GUIDs include both the
        /// slot p*8 and slot p*8+4 functions, in either order. If either function is null, no
        /// definition can match, so the result is true. Example: FunctionPos0 Guid 5 and
        /// FunctionPos0a Guid 9 with a definition One=9, Two=5 make found0 and found1 both true, so
        /// this returns false; a definition One=5, Two=7 leaves found1 false.
        /// </summary>
        public bool IsSimplePos0
        {
            get
            {
                // Both reads rebuild EsmSwitchConfiguration; taking them once here keeps the
                // predicate from repeating that for every definition.
                var func0 = this.FunctionPos0;
                var func0a = this.FunctionPos0a;

                return this.MioCombinedFunctionData.FirstOrDefault(definition =>
                {
                    bool found0 = false;
                    if (func0 != null)
                    {
                        found0 = ((definition.GuidFunctionOne == func0.Guid) || (definition.GuidFunctionTwo == func0.Guid));
                    }

                    bool found1 = false;
                    if (func0a != null)
                    {
                        found1 = ((definition.GuidFunctionOne == func0a.Guid) || (definition.GuidFunctionTwo == func0a.Guid));
                    }

                    return found0 && found1;
                }) == null;
            }
        }

        /// <summary>
        /// Same test as IsSimplePos0 for the pair in slots p*8+1 and p*8+5.
        /// </summary>
        public bool IsSimplePos1
        {
            get
            {
                var func1 = this.FunctionPos1;
                var func1a = this.FunctionPos1a;

                return this.MioCombinedFunctionData.FirstOrDefault(definition =>
                {
                    var found0 = false;
                    if (func1 != null)
                    {
                        found0 = ((definition.GuidFunctionOne == func1.Guid) || (definition.GuidFunctionTwo == func1.Guid));
                    }

                    var found1 = false;
                    if (func1a != null)
                    {
                        found1 = ((definition.GuidFunctionOne == func1a.Guid) || (definition.GuidFunctionTwo == func1a.Guid));
                    }

                    return found0 && found1;
                }) == null;
            }
        }

        /// <summary>
        /// Same test as IsSimplePos0 for the pair in slots p*8+2 and p*8+6.
        /// </summary>
        public bool IsSimplePos2
        {
            get
            {
                var func2 = this.FunctionPos2;
                var func2A = this.FunctionPos2a;

                return this.MioCombinedFunctionData.FirstOrDefault(definition =>
                {
                    var found0 = false;
                    if (func2 != null)
                    {
                        found0 = ((definition.GuidFunctionOne == func2.Guid) || (definition.GuidFunctionTwo == func2.Guid));

                    }

                    var found1 = false;
                    if (func2A != null)
                    {
                        found1 = ((definition.GuidFunctionOne == func2A.Guid) || (definition.GuidFunctionTwo == func2A.Guid));
                    }

                    return found0 && found1;
                }) == null;
            }
        }

        /// <summary>
        /// Same test as IsSimplePos0 for the pair in slots p*8+3 and p*8+7.
        /// </summary>
        public bool IsSimplePos3
        {
            get
            {
                var func3 = this.FunctionPos3;
                var func3a = this.FunctionPos3a;

                return this.MioCombinedFunctionData.FirstOrDefault(definition =>
                {
                    var found0 = false;
                    if (func3 != null)
                    {
                        found0 = ((definition.GuidFunctionOne == func3.Guid) || (definition.GuidFunctionTwo == func3.Guid));

                    }

                    var found1 = false;
                    if (func3a != null)
                    {
                        found1 = ((definition.GuidFunctionOne == func3a.Guid) || (definition.GuidFunctionTwo == func3a.Guid));
                    }

                    return found0 && found1;
                }) == null;
            }
        }

        /// <summary>
        /// Primary function of position 0 at slot SelectedPage*8. Example: on page 1 this is slot
        /// 8, and its partner FunctionPos0a is slot 12. Returns null when there are no ESM
        /// switches.
        /// </summary>
        public FunctionDefinition FunctionPos0
        {
            get
            {
                List<MappedIo> data = this.EsmSwitchConfiguration;
                if (data != null && data.Count != 0)
                {
                    return data[(SelectedPage * 8) + 0].FunctionReference;
                }

                return null;
            }
            // Does nothing, and raises no change, when there are no ESM switches.
            set
            {
                List<MappedIo> data = this.EsmSwitchConfiguration;
                if (data != null && data.Count != 0)
                {
                    // Clearing one half of a combined pair also clears the other half. The nested
                    // FunctionPos0a setter does not loop back: by then this slot is null, so
                    // IsSimplePos0 reads true and it takes the plain branch, only nulling slot
                    // p*8+4. Setting a value, or clearing a simple pair, touches only this slot.
                    if (value == null && IsSimplePos0 == false)
                    {
                        data[(SelectedPage * 8) + 0].FunctionReference = null;

                        // clear 2nd link
                        this.FunctionPos0a = null;
                    }
                    else
                    {
                        data[(SelectedPage * 8) + 0].FunctionReference = value;
                    }

                    // Raised here in addition to whatever MioMappingUpdated sends when the mapping
                    // itself reports the FunctionReference change.
                    Changed("FunctionPos0");
                }
            }
        }

        /// <summary>
        /// Partner function of position 0, four slots after FunctionPos0, at slot SelectedPage*8+4.
        /// </summary>
        public FunctionDefinition FunctionPos0a
        {
            get
            {
                List<MappedIo> data = this.EsmSwitchConfiguration;
                if (data != null && data.Count != 0)
                {
                    return data[(SelectedPage * 8) + 4].FunctionReference;
                }

                return null;
            }
            set
            {
                List<MappedIo> data = this.EsmSwitchConfiguration;
                if (data != null && data.Count != 0)
                {
                    // Mirrors the FunctionPos0 setter. Clearing this half of a combined pair
                    // clears FunctionPos0 as well, and that nested call then sees a simple pair
                    // and clears only its own slot.
                    if (value == null && IsSimplePos0 == false)
                    {
                        data[(SelectedPage * 8) + 4].FunctionReference = null;

                        // clear 2nd link
                        this.FunctionPos0 = null;
                    }
                    else
                    {
                        data[(SelectedPage * 8) + 4].FunctionReference = value;
                    }

                    Changed("FunctionPos0a");
                }
            }
        }



        /// <summary>
        /// Position 1 follows the FunctionPos0 pattern at slot SelectedPage*8+1; clearing it while
        /// it is combined with FunctionPos1a clears that partner too.
        /// </summary>
        public FunctionDefinition FunctionPos1
        {
            get
            {
                List<MappedIo> data = this.EsmSwitchConfiguration;
                if (data != null && data.Count != 0)
                {
                    return data[(SelectedPage * 8) + 1].FunctionReference;
                }

                return null;
            }
            set
            {
                List<MappedIo> data = this.EsmSwitchConfiguration;
                if (data != null && data.Count != 0)
                {
                    if (value == null && IsSimplePos1 == false)
                    {
                        data[(SelectedPage * 8) + 1].FunctionReference = null;

                        // clear 2nd link
                        this.FunctionPos1a = null;
                    }
                    else
                    {
                        data[(SelectedPage * 8) + 1].FunctionReference = value;
                    }

                    Changed("FunctionPos1");
                }
            }
        }


        /// <summary>
        /// Partner of position 1 at slot SelectedPage*8+5; clearing it while the pair is combined
        /// also clears FunctionPos1.
        /// </summary>
        public FunctionDefinition FunctionPos1a
        {
            get
            {
                List<MappedIo> data = this.EsmSwitchConfiguration;
                if (data != null && data.Count != 0)
                {
                    return data[(SelectedPage * 8) + 1 + 4].FunctionReference;
                }

                return null;
            }
            set
            {
                List<MappedIo> data = this.EsmSwitchConfiguration;
                if (data != null && data.Count != 0)
                {
                    if (value == null && IsSimplePos1 == false)
                    {
                        data[(SelectedPage * 8) + 1 + 4].FunctionReference = null;

                        // clear 2nd link
                        this.FunctionPos1 = null;
                    }
                    else
                    {
                        data[(SelectedPage * 8) + 1 + 4].FunctionReference = value;
                    }

                    Changed("FunctionPos1a");
                }
            }
        }


        /// <summary>
        /// Position 2 at slot SelectedPage*8+2, paired with FunctionPos2a; the clear-both rule uses
        /// IsSimplePos2.
        /// </summary>
        public FunctionDefinition FunctionPos2
        {
            get
            {
                List<MappedIo> data = this.EsmSwitchConfiguration;
                if (data != null && data.Count != 0)
                {
                    return data[(SelectedPage * 8) + 2].FunctionReference;
                }

                return null;
            }
            set
            {
                List<MappedIo> data = this.EsmSwitchConfiguration;
                if (data != null && data.Count != 0)
                {
                    if (value == null && IsSimplePos2 == false)
                    {
                        data[(SelectedPage * 8) + 2].FunctionReference = null;

                        // clear 2nd link
                        this.FunctionPos2a = null;
                    }
                    else
                    {
                        data[(SelectedPage * 8) + 2].FunctionReference = value;
                    }

                    Changed("FunctionPos2");
                }
            }
        }


        /// <summary>
        /// Partner of position 2 at slot SelectedPage*8+6; clearing it while the pair is combined
        /// also clears FunctionPos2.
        /// </summary>
        public FunctionDefinition FunctionPos2a
        {
            get
            {
                List<MappedIo> data = this.EsmSwitchConfiguration;
                if (data != null && data.Count != 0)
                {
                    return data[(SelectedPage * 8) + 2 + 4].FunctionReference;
                }

                return null;
            }
            set
            {
                List<MappedIo> data = this.EsmSwitchConfiguration;
                if (data != null && data.Count != 0)
                {
                    if (value == null && IsSimplePos2 == false)
                    {
                        data[(SelectedPage * 8) + 2 + 4].FunctionReference = null;

                        // clear 2nd link
                        this.FunctionPos2 = null;
                    }
                    else
                    {
                        data[(SelectedPage * 8) + 2 + 4].FunctionReference = value;
                    }

                    Changed("FunctionPos2a");
                }
            }
        }


        /// <summary>
        /// Position 3 at slot SelectedPage*8+3, the last primary slot of a page, paired with
        /// FunctionPos3a.
        /// </summary>
        public FunctionDefinition FunctionPos3
        {
            get
            {
                List<MappedIo> data = this.EsmSwitchConfiguration;
                if (data != null && data.Count != 0)
                {
                    return data[(SelectedPage * 8) + 3].FunctionReference;
                }

                return null;
            }
            set
            {
                List<MappedIo> data = this.EsmSwitchConfiguration;
                if (data != null && data.Count != 0)
                {
                    if (value == null && IsSimplePos3 == false)
                    {
                        data[(SelectedPage * 8) + 3].FunctionReference = null;

                        // clear 2nd link
                        this.FunctionPos3a = null;
                    }
                    else
                    {
                        data[(SelectedPage * 8) + 3].FunctionReference = value;
                    }

                    Changed("FunctionPos3");
                }
            }
        }


        /// <summary>
        /// Partner of position 3 at slot SelectedPage*8+7, the last slot of a page; page p+1 starts
        /// at slot p*8+8.
        /// </summary>
        public FunctionDefinition FunctionPos3a
        {
            get
            {
                List<MappedIo> data = this.EsmSwitchConfiguration;
                if (data != null && data.Count != 0)
                {
                    return data[(SelectedPage * 8) + 3 + 4].FunctionReference;
                }

                return null;
            }
            set
            {
                List<MappedIo> data = this.EsmSwitchConfiguration;
                if (data != null && data.Count != 0)
                {
                    if (value == null && IsSimplePos3 == false)
                    {
                        data[(SelectedPage * 8) + 3 + 4].FunctionReference = null;

                        // clear 2nd link
                        this.FunctionPos3 = null;
                    }
                    else
                    {
                        data[(SelectedPage * 8) + 3 + 4].FunctionReference = value;
                    }

                    Changed("FunctionPos3a");
                }
            }
        }



        /// <summary>
        /// Turns a FunctionReference change on one mapping into notifications for just the position
        /// that mapping occupies on the current page. It compares the changed mapping's SwitchGuid
        /// with those of the eight current-page slots, primary then partner for each position, and
        /// stops at the first match. A mapping on another page matches none and raises nothing.
        /// Example: on page 0, a change to the mapping in slot 5 raises IsSimplePos1 and
        /// FunctionPos1a.
        /// </summary>
        private void MioMappingUpdated(MappedIo mappingChanged)
        {
            if (mappingChanged != null)
            {
                // Rebuilt here, which also re-runs the subscription step for every mapping. The
                // current page must have all eight slots in the list, since each comparison
                // indexes directly.
                var data = this.EsmSwitchConfiguration;
                if (data[(SelectedPage * 8) + 0].SwitchGuid == mappingChanged.SwitchGuid)
                {
                    // IsSimplePos is raised with the slot because changing either half can make or
                    // break a combined pair.
                    Changed("IsSimplePos0");
                    Changed("FunctionPos0");
                }
                else if (data[(SelectedPage * 8) + 0 + 4].SwitchGuid == mappingChanged.SwitchGuid)
                {
                    Changed("IsSimplePos0");
                    Changed("FunctionPos0a");
                }
                else if (data[(SelectedPage * 8) + 1].SwitchGuid == mappingChanged.SwitchGuid)
                {
                    Changed("IsSimplePos1");
                    Changed("FunctionPos1");
                }
                else if (data[(SelectedPage * 8) + 1 + 4].SwitchGuid == mappingChanged.SwitchGuid)
                {
                    Changed("IsSimplePos1");
                    Changed("FunctionPos1a");
                }
                else if (data[(SelectedPage * 8) + 2].SwitchGuid == mappingChanged.SwitchGuid)
                {
                    Changed("IsSimplePos2");
                    Changed("FunctionPos2");
                }
                else if (data[(SelectedPage * 8) + 2 + 4].SwitchGuid == mappingChanged.SwitchGuid)
                {
                    Changed("IsSimplePos2");
                    Changed("FunctionPos2a");
                }
                else if (data[(SelectedPage * 8) + 3].SwitchGuid == mappingChanged.SwitchGuid)
                {
                    Changed("IsSimplePos3");
                    Changed("FunctionPos3");
                }
                else if (data[(SelectedPage * 8) + 3 + 4].SwitchGuid == mappingChanged.SwitchGuid)
                {
                    Changed("IsSimplePos3");
                    Changed("FunctionPos3a");
                }
            }
        }
    }
}
