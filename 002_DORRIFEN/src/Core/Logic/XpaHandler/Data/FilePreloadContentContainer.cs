/*
 * Holds per-instance copies of the preloaded text, help, tree, metadata, preset, function and list
 * streams plus per-language extras, and moves them to and from the static
 * FilePreloadContentProvider. CreateContainer gathers the provider's current fields into a
 * temporary container and returns a deep clone of it. SetToPreloadContentProvider clones this
 * container and writes the clone's fields back to the provider. Because both directions go through
 * DeepClone, the two sides never share MemoryStream, dictionary or list objects, and any null
 * stream or collection becomes an empty one.
 */
#region

using Jalvetia.Econ.Core.Logic;
using Jalvetia.Drarodex.Output;
using System.Collections.Generic;
using System.IO;

#endregion

namespace Core.Logic.XPAHandler.Data
{
    public class FilePreloadContentContainer
    {
        public MemoryStream TextStream;
        public MemoryStream HelpStream;
        public MemoryStream DefaultTextStream;
        public MemoryStream DefaultHelpStream;
        /// <summary>
        /// Keyed by language; every value must be non-null, because DeepClone calls ToArray on each
        /// value without a null check.
        /// </summary>
        public Dictionary<ELanguage, MemoryStream> AdditionalTextStreams;
        public Dictionary<ELanguage, MemoryStream> AdditionalHelpStreams;
        /// <summary>
        /// DeepClone copies this list as it stands and never checks it against the keys of the two
        /// dictionaries.
        /// </summary>
        public List<ELanguage> AdditionalLanguages;
        public MemoryStream MenuTreeStream;
        public MemoryStream MonitorTreeStream;
        public MemoryStream MetaDataStream;
        public MemoryStream MetaMonitorDataStream;
        public MemoryStream SeatPresetsStream;
        public MemoryStream SystemFunctionStream;
        public MemoryStream XfwListStream;

        /// <summary>
        /// CreateContainer currently applies a deep clone from a static instance of this container
        /// found in Jalvetia.ECon.Core.Logic.FilePreloadContentprovider.  To change how
        /// streamed content is obtained, implement this static class accordingly.
        ///
        /// Otherwise, create non-static instances of this class and apply a different
        /// DeepClone algorithm.
        /// </summary>
        /// <returns></returns>
        public static FilePreloadContentContainer CreateContainer()
        {
            // The temporary container only refers to the provider's own objects; the clone is what
            // gets returned, so callers can read or reposition their streams without touching the
            // provider's.
            return DeepClone(new FilePreloadContentContainer
            {
                TextStream = FilePreloadContentProvider.TextStream,
                HelpStream = FilePreloadContentProvider.HelpStream,
                DefaultTextStream = FilePreloadContentProvider.DefaultTextStream,
                DefaultHelpStream = FilePreloadContentProvider.DefaultHelpStream,
                AdditionalTextStreams = FilePreloadContentProvider.AdditionalTextStreams,
                AdditionalHelpStreams = FilePreloadContentProvider.AdditionalHelpStreams,
                AdditionalLanguages = FilePreloadContentProvider.AdditionalLanguages,
                MenuTreeStream = FilePreloadContentProvider.MenuTreeStream,
                MonitorTreeStream = FilePreloadContentProvider.MonitorTreeStream,
                MetaDataStream = FilePreloadContentProvider.MetaDataStream,
                MetaMonitorDataStream = FilePreloadContentProvider.MetaMonitorDataStream,
                SeatPresetsStream = FilePreloadContentProvider.SeatPresetsStream,
                SystemFunctionStream = FilePreloadContentProvider.SystemFunctionStream,
                XfwListStream = FilePreloadContentProvider.XfwListStream
            });
        }

        /// <summary>
        /// Gives every stream in the result a fresh MemoryStream built over a byte copy.
        /// MemoryStream.ToArray copies the whole buffer regardless of Position, so a source stream
        /// left at its end still clones completely, and each clone starts at Position 0. Clones
        /// built from a byte array are fixed-size: writing past their length throws
        /// NotSupportedException.
        /// </summary>
        private static FilePreloadContentContainer DeepClone(FilePreloadContentContainer origContainer)
        {
            var rtnContainer = new FilePreloadContentContainer();

            // Copy all bytes to new container fields, the provided container is "owned" by the provider for content use.
            // Also will help ensuring never null streams - empty to check against should they occur.

            var curStream = origContainer.TextStream ?? new MemoryStream();
            rtnContainer.TextStream = new MemoryStream(curStream.ToArray());

            curStream = origContainer.HelpStream ?? new MemoryStream();
            rtnContainer.HelpStream = new MemoryStream(curStream.ToArray());

            curStream = origContainer.DefaultTextStream ?? new MemoryStream();
            rtnContainer.DefaultTextStream = new MemoryStream(curStream.ToArray());

            curStream = origContainer.DefaultHelpStream ?? new MemoryStream();
            rtnContainer.DefaultHelpStream = new MemoryStream(curStream.ToArray());

            curStream = origContainer.MenuTreeStream ?? new MemoryStream();
            rtnContainer.MenuTreeStream = new MemoryStream(curStream.ToArray());

            curStream = origContainer.MonitorTreeStream ?? new MemoryStream();
            rtnContainer.MonitorTreeStream = new MemoryStream(curStream.ToArray());

            curStream = origContainer.MetaDataStream ?? new MemoryStream();
            rtnContainer.MetaDataStream = new MemoryStream(curStream.ToArray());

            curStream = origContainer.MetaMonitorDataStream ?? new MemoryStream();
            rtnContainer.MetaMonitorDataStream = new MemoryStream(curStream.ToArray());

            curStream = origContainer.SeatPresetsStream ?? new MemoryStream();
            rtnContainer.SeatPresetsStream = new MemoryStream(curStream.ToArray());

            curStream = origContainer.SystemFunctionStream ?? new MemoryStream();
            rtnContainer.SystemFunctionStream = new MemoryStream(curStream.ToArray());

            curStream = origContainer.XfwListStream ?? new MemoryStream();
            rtnContainer.XfwListStream = new MemoryStream(curStream.ToArray());

            // The dictionaries are created even when the source is null, so the result never holds
            // a null collection; Add cannot meet a duplicate key because the source is itself a
            // dictionary.
            rtnContainer.AdditionalTextStreams = new Dictionary<ELanguage, MemoryStream>();
            if (origContainer.AdditionalTextStreams != null)
            {
                foreach (var kvp in origContainer.AdditionalTextStreams)
                {
                    rtnContainer.AdditionalTextStreams.Add(kvp.Key, new MemoryStream(kvp.Value.ToArray()));
                }
            }

            rtnContainer.AdditionalHelpStreams = new Dictionary<ELanguage, MemoryStream>();
            if (origContainer.AdditionalHelpStreams != null)
            {
                foreach (var kvp in origContainer.AdditionalHelpStreams)
                {
                    rtnContainer.AdditionalHelpStreams.Add(kvp.Key, new MemoryStream(kvp.Value.ToArray()));
                }
            }

            var curLanguages = origContainer.AdditionalLanguages ?? new List<ELanguage>();
            // Copying into a new list means a later change to either list leaves the other
            // unchanged.
            rtnContainer.AdditionalLanguages = new List<ELanguage>(curLanguages);

            return rtnContainer;
        }

        /// <summary>
        /// Replaces every provider field, setting an empty stream or collection wherever this
        /// container held null.
        /// </summary>
        public void SetToPreloadContentProvider()
        {
            // Cloning first means the provider receives its own streams, so later writes to this
            // container's streams do not change the provider's content.
            var clonedContainer = DeepClone(this);

            FilePreloadContentProvider.TextStream = clonedContainer.TextStream;
            FilePreloadContentProvider.HelpStream = clonedContainer.HelpStream;
            FilePreloadContentProvider.DefaultTextStream = clonedContainer.DefaultTextStream;
            FilePreloadContentProvider.DefaultHelpStream = clonedContainer.DefaultHelpStream;
            FilePreloadContentProvider.AdditionalTextStreams = clonedContainer.AdditionalTextStreams;
            FilePreloadContentProvider.AdditionalHelpStreams = clonedContainer.AdditionalHelpStreams;
            FilePreloadContentProvider.AdditionalLanguages = clonedContainer.AdditionalLanguages;
            FilePreloadContentProvider.MenuTreeStream = clonedContainer.MenuTreeStream;
            FilePreloadContentProvider.MonitorTreeStream = clonedContainer.MonitorTreeStream;
            FilePreloadContentProvider.MetaDataStream = clonedContainer.MetaDataStream;
            FilePreloadContentProvider.MetaMonitorDataStream = clonedContainer.MetaMonitorDataStream;
            FilePreloadContentProvider.SeatPresetsStream = clonedContainer.SeatPresetsStream;
            FilePreloadContentProvider.SystemFunctionStream = clonedContainer.SystemFunctionStream;
            FilePreloadContentProvider.XfwListStream = clonedContainer.XfwListStream;
        }
    }
}
