using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace TimelineExample
{
    /// <summary>
    /// The example window: two timelines, one numeric and one of dates.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            // The series takes its events from these records through its DataMapping, and follows
            // later changes to the collection.
            ReleaseSeries.DataSource = new ObservableCollection<Release>
            {
                new Release("1.0", new DateTime(2021, 3, 1), TimeSpan.Zero, "First release."),
                new Release("1.1", new DateTime(2021, 7, 15), TimeSpan.FromDays(90), "Fixes, supported for 90 days."),
                new Release("2.0", new DateTime(2022, 1, 10), TimeSpan.Zero, "New file format."),
            };
        }
    }

    /// <summary>
    /// A release: the record that the date-time series is bound to.
    /// </summary>
    public class Release
    {
        public Release(string name, DateTime date, TimeSpan support, string notes)
        {
            Name = name;
            Date = date;
            Support = support;
            Notes = notes;
        }

        public string Name { get; private set; }

        public DateTime Date { get; private set; }

        public TimeSpan Support { get; private set; }

        public string Notes { get; private set; }
    }
}
