/*
 * Describes one PDO for monitor values, with an id, a COB-ID from CanHelper and a list of
 * MappingSet entries. Initialize sets the id and COB-ID and creates the list. The two-argument
 * form can also append to an existing list, and CalculatedMappings packs the entries into mapping
 * words ordered by index.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using Jalvetia.Econ.Core.DataModel;

#endregion

namespace Jalvetia.Econ.Core.Comm.Monitors
{
    public class Pdo
    {
        #region Public Fields

        #region Private Fields

        private List<MappingSet> _mappingSets;

        #endregion

        public List<MappingSet> GetMappingSets
        {
            get { return _mappingSets; }
        }

        public int Id { get; set; }

        public int Number { get; set; }

        public uint CobId { get; set; }

        #endregion

        #region Initialization

        public static uint GetCobId(BaseMonitorValue aBaseMonitorValue)
        {
            return CanHelper.GetCobId(aBaseMonitorValue);
        }

        public static bool IsStaticMonitorValue(BaseMonitorValue aBaseMonitorValue)
        {
            return CanHelper.IsStaticMonitorValue(aBaseMonitorValue.Guid);
        }

        /// <summary>
        /// Always creates two entries, subindex 1 and 2, with the value's index and size, and
        /// ignores the value's own subIndex.
        /// </summary>
        public void Initialize(BaseMonitorValue aBaseMonitorValue)
        {
            Id = aBaseMonitorValue.remoteServiceId;
            CobId = GetCobId(aBaseMonitorValue);

            _mappingSets = new List<MappingSet>
            {
                new MappingSet(aBaseMonitorValue.index, 1, aBaseMonitorValue.dataSize),
                new MappingSet(aBaseMonitorValue.index, 2, aBaseMonitorValue.dataSize)
            };
        }

        public void Initialize(BaseMonitorValue aBaseMonitorValue, List<MappingSet> aMappingSet)
        {
            // A null list starts a fresh one-entry list and sets Id and CobId. A non-null list
            // only selects the append path; the entry goes into this object's own list, so an
            // earlier Initialize must have created it.
            if (aMappingSet == null)
            {
                Id = aBaseMonitorValue.remoteServiceId;
                CobId = GetCobId(aBaseMonitorValue);

                _mappingSets = new List<MappingSet>
                {
                    new MappingSet(aBaseMonitorValue.index, aBaseMonitorValue.subIndex, aBaseMonitorValue.dataSize)
                };
            }
            else
            {
                _mappingSets.Add(new MappingSet(aBaseMonitorValue.index, aBaseMonitorValue.subIndex,
                    aBaseMonitorValue.dataSize));
            }
        }

        public int MappingSetsCount()
        {
            // Before any Initialize the list is null, which counts as zero entries.
            if (_mappingSets == null)
            {
                return 0;
            }
            return _mappingSets.Count();
        }

        public uint[] CalculatedMappings()
        {
            if (_mappingSets == null)
            {
                return new uint[] {};
            }

            // OrderBy is stable, so entries with equal index keep insertion order. For example,
            // index 0x2000 with size 4 from the one-argument Initialize yields 0x20000120 then
            // 0x20000220.
            var sortedList = _mappingSets.OrderBy(o => o.Index).ToList();

            var mappings = new uint[sortedList.Count];

            for (var i = 0; i < sortedList.Count; i++)
            {
                mappings[i] = sortedList[i].GetMapping();
            }

            return mappings;
        }

        #endregion
    }
}
