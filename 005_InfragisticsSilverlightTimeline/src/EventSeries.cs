using System.Collections.ObjectModel;
using System.Windows.Markup;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// A series that holds entries of one type; the concrete series name the type for their axis.
    /// </summary>
    [ContentProperty("Entries")]
    public abstract class EventSeries<TEntry> : Series where TEntry : EventEntry, new()
    {
        private readonly ObservableCollection<TEntry> _entries = new ObservableCollection<TEntry>();

        /// <summary>
        /// Initializes a new instance of the series.
        /// </summary>
        protected EventSeries()
        {
            _entries.CollectionChanged += Series_CollectionChanged;
        }

        /// <summary>
        /// Gets the entries of the series.
        /// </summary>
        public ObservableCollection<TEntry> Entries
        {
            get { return _entries; }
        }

        /// <summary>
        /// A copy of the entries, as the base type that the scene and the axis read.
        /// </summary>
        internal override ObservableCollection<EventEntry> EventEntries
        {
            get { return new ObservableCollection<EventEntry>(_entries); }
        }

        internal override EventEntry CreateEntry()
        {
            return new TEntry();
        }

        internal override void AddToCollection(EventEntry entry)
        {
            _entries.Add((TEntry)entry);
        }

        internal override void ClearCollection()
        {
            _entries.Clear();
        }
    }
}
