/*
 * Series is an abstract base element for one series of timeline events: it holds appearance
 * properties, builds its event entries from a data source, and tells the owning timeline when
 * either changes. Subclasses supply the entry collection, a factory for blank entries, and the add
 * and clear operations. Setting DataMapping or DataSource calls DataBind, which splits the mapping
 * into entry-property and column pairs. It then turns each item of the source into an entry whose
 * values are read by reflection. While rebuilding, the timeline's Initialized flag is held false
 * so per-entry notifications are suppressed, and a single SeriesChanged or EntryChanged follows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media;
using System.Windows.Automation.Peers;
using System.Reflection;
using System.ComponentModel;

namespace Infragistics.Silverlight.Timeline
{
	#region Series Class
	

	[System.Windows.StyleTypedProperty(Property = "TitleStyle", StyleTargetType = typeof(EventTitle))]
	[System.Windows.StyleTypedProperty(Property = "PointStyle", StyleTargetType = typeof(EventPoint))]
	[System.Windows.StyleTypedProperty(Property = "LegendItemStyle", StyleTargetType = typeof(LegendItem))]
	[System.Windows.StyleTypedProperty(Property = "DetailsStyle", StyleTargetType = typeof(EventDetails))]
	[System.Windows.StyleTypedProperty(Property = "SpanTopStyle", StyleTargetType = typeof(EventSpan))]
	public abstract class Series : FrameworkElement
	{
		#region Fields

		/// <summary>
		/// Source property names taken from the right side of each DataMapping pair, index-aligned
		/// with _bindProperties; both arrays are null when DataMapping is null.
		/// </summary>
		private string[] _bindColumns;
		/// <summary>
		/// Entry property keys taken from the left side of each pair; CreateEntry passes them
		/// upper-cased to SetBindValue.
		/// </summary>
		private string[] _bindProperties;
		/// <summary>
		/// Maps a column name to its entry property name; it is created lazily, filled only for
		/// mappings with more than one pair, and not cleared between parses in the shown code.
		/// </summary>
		private Dictionary<string, string> _bindParams;
		/// <summary>
		/// Owning timeline; every callback here checks it for null before notifying, so a series
		/// with no timeline still binds but refreshes nothing.
		/// </summary>
		private XamWebTimeline _timeline;
		/// <summary>
		/// When true, appearance changes skip SeriesChanged and title changes skip the legend
		/// re-layout.
		/// </summary>
		private bool _suspendPropertyUpdates;
		#endregion //Fields

		#region DataType 
		/// <summary>
		/// Supplied by each subclass.
		/// </summary>
		internal abstract DataType DataType { get; }
		#endregion

		#region EventEntries Property

		/// <summary>
		/// The entries this series shows; MinTimeValue and MaxTimeValue scan it.
		/// </summary>
		internal abstract ObservableCollection<EventEntry> EventEntries { get; }


		#endregion //EventEntries Property

		#region CreateEntry

		/// <summary>
		/// Returns a blank entry of the subclass's type; CreateEntry(object) below fills it from a
		/// data item.
		/// </summary>
		internal abstract EventEntry CreateEntry();

		#endregion //CreateEntry

		#region AddToCollection

		/// <summary>
		/// Called once per data item during binding, in source order.
		/// </summary>
		internal abstract void AddToCollection(EventEntry entry);

		#endregion //AddToCollection

		#region ClearCollection

		/// <summary>
		/// Called before every rebuild, so entries never accumulate across binds.
		/// </summary>
		internal abstract void ClearCollection();

		#endregion //ClearCollection


		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="Series"/> class.
		/// </summary>
		protected Series()
		{

		}

		#endregion //Constructor

		#region Title Property

		/// <summary>
		/// Identifies the <see cref="Title"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
			"Title",
			typeof(object),
			typeof(Series), new PropertyMetadata(new PropertyChangedCallback(OnTitlePropertyChanged)));


		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>The title.</value>
		[System.ComponentModel.TypeConverter(typeof(Infragistics.Silverlight.ObjectConverter))]
		[Description("Gets or sets the title.")]
		[Category("General")]
		public Object Title
		{
			get
			{
				return GetValue(TitleProperty);
			}
			set
			{
				SetValue(TitleProperty, value);
			}
		}

		/// <summary>
		/// Static callback required by the dependency property system; it forwards to the instance
		/// overload.
		/// </summary>
		private static void OnTitlePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Series series = d as Series;
			series.OnTitlePropertyChanged(e);
		}

		private void OnTitlePropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// DataBind sets Initialized to false while rebuilding, so title changes made during a
			// rebuild do not trigger a legend layout.
			if (Timeline == null || (!Timeline.Initialized))
				return;

			if (SuspendPropertyUpdates)
				return;

			// A title change only re-lays out the legend rather than notifying the whole series.
			this.Timeline.Legend.ArrangeElements();
		}


		#endregion //Title Property

		#region Fill Property

		/// <summary>
		/// Identifies the <see cref="Fill"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FillProperty = DependencyProperty.Register(
			"Fill",
			typeof(Brush),
			typeof(Series), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged))
			);

		/// <summary>
		/// Gets or sets the fill.
		/// </summary>
		/// <value>The fill.</value>
		[Category("General")]
		[Description("Gets or sets the fill.")]
		public Brush Fill
		{
			get { return (Brush)this.GetValue(FillProperty); }
			set { this.SetValue(FillProperty, value); }
		}

		#endregion

		#region Stroke Property

		/// <summary>
		/// Identifies the <see cref="Stroke"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
			"Stroke",
			typeof(Brush),
			typeof(Series), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged))
			);

		/// <summary>
		/// Gets or sets the stroke.
		/// </summary>
		/// <value>The stroke.</value>
		[Category("General")]
		[Description("Gets or sets the stroke.")]
		public Brush Stroke
		{
			get { return (Brush)this.GetValue(StrokeProperty); }
			set { this.SetValue(StrokeProperty, value); }
		}

		#endregion

		#region Position Property

		/// <summary>
		/// Identifies the <see cref="Position"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
			"Position",
			typeof(Position),
			typeof(Series), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged))
			);

		/// <summary>
		/// Gets or sets the position.
		/// </summary>
		/// <value>The position.</value>
		[Description("Gets or sets the position.")]
		[Category("General")]
		public Position Position
		{
			get { return (Position)this.GetValue(PositionProperty); }
			set { this.SetValue(PositionProperty, value); }
		}

		#endregion Position Property

		#region EventTitleStyle Property

		/// <summary>
		/// Identifies the <see cref="EventTitleStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty EventTitleStyleProperty = DependencyProperty.Register(
			"EventTitleStyle",
			typeof(Style),
			typeof(Series), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged))
			);

		/// <summary>
		/// Gets or sets the event title style.
		/// </summary>
		/// <value>The event title style.</value>
		[Category("General")]
		[Description("Gets or sets the event title style.")]
		public Style EventTitleStyle
		{
			get { return (Style)this.GetValue(EventTitleStyleProperty); }
			set { this.SetValue(EventTitleStyleProperty, value); }
		}

		#endregion

		#region EventDetailsStyle Property

		/// <summary>
		/// Identifies the <see cref="EventDetailsStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty EventDetailsStyleProperty = DependencyProperty.Register(
			"EventDetailsStyle",
			typeof(Style),
			typeof(Series), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged))
			);

		/// <summary>
		/// Gets or sets the event details style.
		/// </summary>
		/// <value>The event details style.</value>
		[Category("General")]
		[Description("Gets or sets the event details style.")]
		public Style EventDetailsStyle
		{
			get { return (Style)this.GetValue(EventDetailsStyleProperty); }
			set { this.SetValue(EventDetailsStyleProperty, value); }
		}

		#endregion

		#region EventPointStyle Property

		/// <summary>
		/// Identifies the <see cref="EventPointStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty EventPointStyleProperty = DependencyProperty.Register(
			"EventPointStyle",
			typeof(Style),
			typeof(Series), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged))
			);

		/// <summary>
		/// Gets or sets the event point style.
		/// </summary>
		/// <value>The event point style.</value>
		[Description("Gets or sets the event point style.")]
		[Category("General")]
		public Style EventPointStyle
		{
			get { return (Style)this.GetValue(EventPointStyleProperty); }
			set { this.SetValue(EventPointStyleProperty, value); }
		}

		#endregion

		#region EventSpanStyle Property

		/// <summary>
		/// Identifies the <see cref="EventSpanStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty EventSpanStyleProperty = DependencyProperty.Register(
			"EventSpanStyle",
			typeof(Style),
			typeof(Series), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged))
			);

		/// <summary>
		/// Gets or sets the event span style.
		/// </summary>
		/// <value>The event span style.</value>
		[Description("Gets or sets the event span style.")]
		[Category("General")]
		public Style EventSpanStyle
		{
			get { return (Style)this.GetValue(EventSpanStyleProperty); }
			set { this.SetValue(EventSpanStyleProperty, value); }
		}

		#endregion

		#region LegendItemStyle Property

		/// <summary>
		/// Identifies the <see cref="LegendItemStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LegendItemStyleProperty = DependencyProperty.Register(
			"LegendItemStyle",
			typeof(Style),
			typeof(Series), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged))
			);

		/// <summary>
		/// Gets or sets the style to use for the legend items.
		/// </summary>
		/// <value>The legend item style.</value>
		[Category("General")]
		[Description("Gets or sets the style to use for the legend items.")]
		public Style LegendItemStyle
		{
			get { return this.GetValue(LegendItemStyleProperty) as Style; }
			set { this.SetValue(LegendItemStyleProperty, value); }
		}

		#endregion

		#region DataMapping Property

		/// <summary>
		/// Identifies the <see cref="DataMapping"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty DataMappingProperty = DependencyProperty.Register(
			"DataMapping",
			typeof(string),
			typeof(Series), new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnDataBindPropertyChanged))
			);


		/// <summary>
		/// Gets or sets an expression string used to define data binding.
		/// </summary>
		/// <value>The data mapping.</value>
		[Description("Gets or sets an expression string used to define data binding.")]
		[Category("Data")]
		public string DataMapping
		{
			get { return (string)this.GetValue(DataMappingProperty); }
			set { this.SetValue(DataMappingProperty, value); }
		}


		/// <summary>
		/// Example: "Time=Date;Title=Name" gives _bindProperties ["Time","Title"], _bindColumns
		/// ["Date","Name"] and _bindParams {Date→Time, Name→Title}; a pair with two '=' signs, such
		/// as "a=b=c", throws.
		/// </summary>
		private void SplitDataMapping()
		{
			// DataMapping defaults to the empty string, so this branch runs only when null is set
			// explicitly; an empty mapping parses as property "Value" with an empty column, which
			// CreateEntry skips, giving entries with no bound values.
			if (this.DataMapping == null)
			{
				_bindColumns = null;
				_bindProperties = null;
				return;
			}

			string[] pairs = this.DataMapping.Split(';');

			_bindColumns = new string[pairs.Length];
			_bindProperties = new string[pairs.Length];

			// A lone pair without '=' names a column bound to "Value"; for example, "Date" becomes
			// Value=Date.
			if (pairs.Length == 1)
			{
				string[] keyVal = pairs[0].Split('=');

				if (keyVal.Length == 1)
					keyVal = new string[] { "Value", pairs[0] };
				else if (keyVal.Length != 2)
					throw new InvalidOperationException("Bad format");

				this._bindProperties[0] = keyVal[0].Trim();
				this._bindColumns[0] = keyVal[1].Trim();

			}
			else
			{

				// Only this branch fills _bindParams, so GetBindedPropName relies on a mapping
				// with at least two pairs.
				if (_bindParams == null)
				{
					_bindParams = new Dictionary<string, string>();
				}

				int i = 0;
				foreach (string pair in pairs)
				{
					string[] keyVal = pair.Split('=');

					// Here a pair without '=' is treated as a property with an empty column, which
					// CreateEntry skips; a trailing ';' likewise yields an empty property and
					// column.
					if (keyVal.Length == 1)
						keyVal = new string[] { pair, string.Empty };
					else if (keyVal.Length != 2)
						throw new InvalidOperationException("Bad format");

					this._bindProperties[i] = keyVal[0].Trim();
					this._bindColumns[i] = keyVal[1].Trim();

					// When two pairs read the same column, the first one wins in _bindParams,
					// while _bindProperties keeps both so CreateEntry sets both values.
					if (!_bindParams.ContainsKey(_bindColumns[i]))
					{
						_bindParams.Add(_bindColumns[i], _bindProperties[i]);
					}

					i++;
				}
			}
		}


		/// <summary>
		/// Reverse lookup from a source column name to the entry property it feeds.
		/// </summary>
		internal string GetBindedPropName(string propName)
		{
			return _bindParams[propName];
		}

		#endregion //DataMapping Property

		#region DataSource Property

		/// <summary>
		/// Identifies the <see cref="DataSource"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty DataSourceProperty =
			  DependencyProperty.Register("DataSource", typeof(object), typeof(Series),
			  new PropertyMetadata(null, OnDataBindPropertyChanged));

		/// <summary>
		/// Gets or sets a data source used to bind data to this series.
		/// </summary>
		/// <value>The data source.</value>
		[Description("Gets or sets a data source used to bind data to this series.")]
		[Category("Data")]
		public object DataSource {
			get { return this.GetValue(DataSourceProperty); } 
			set { this.SetValue(DataSourceProperty, value); }
		}

		/// <summary>
		/// Bind this series control to a data source
		/// </summary>
		public void DataBind()
		{
			// The mapping is re-parsed on every bind so the current DataMapping string is used.
			SplitDataMapping();

			if (this._bindProperties == null)
				return;

			object source = this.DataSource;

			if (source == null)
				return;

			// Holding Initialized false keeps Series_CollectionChanged and the property callbacks
			// from refreshing once per added entry.
			if (this.Timeline != null)
				this.Timeline.Initialized = false;

			INotifyCollectionChanged notifyingSource = source as INotifyCollectionChanged;
			if (notifyingSource != null)
			{
				// Removing before adding keeps repeated DataBind calls from attaching the handler
				// more than once.
				notifyingSource.CollectionChanged -= new NotifyCollectionChangedEventHandler(DataSourceAsCollection_CollectionChanged);
				notifyingSource.CollectionChanged += new NotifyCollectionChangedEventHandler(DataSourceAsCollection_CollectionChanged);
			}

			BindToIEnumerable();

			// One SeriesChanged after all entries are added replaces the suppressed per-entry
			// refreshes.
			if (this.Timeline != null)
			{
				this.Timeline.Initialized = true;
				this.Timeline.SeriesChanged();
			}

		}

		/// <summary>
		/// Any change to the source, whatever its action, rebuilds the whole entry list and then
		/// calls EntryChanged once.
		/// </summary>
		private void DataSourceAsCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (this.Timeline == null)
				return;

			this.Timeline.Initialized = false;
			this.BindToIEnumerable();
			this.Timeline.Initialized = true;
			this.Timeline.EntryChanged();
		}

		/// <summary>
		/// The collection is always cleared first; a DataSource that is not IEnumerable therefore
		/// leaves the series empty.
		/// </summary>
		private void BindToIEnumerable()
		{
			this.ClearCollection();
			IEnumerable dataEnumerable = this.DataSource as IEnumerable;
			if (dataEnumerable != null)
			{
				this.DataBind(dataEnumerable);
			}

		}

		private void DataBind(IEnumerable source)
		{
			IEnumerator enumerator = source.GetEnumerator();
			while (enumerator.MoveNext())
			{
				Object current = enumerator.Current;
				EventEntry entry = this.CreateEntry(current);

				this.AddToCollection(entry);
			}

		}

		/// <summary>
		/// Example: with "Title=Name" and an item whose Name is "Launch", the entry gets
		/// SetBindValue("TITLE", "Launch") after receiving the item itself through
		/// SetBindingObject.
		/// </summary>
		private EventEntry CreateEntry(Object current)
		{
			EventEntry entry = this.CreateEntry();
			entry.SetBindingObject(current);
			for (int i = 0; i < this._bindColumns.Length; i++)
			{
				if (!string.IsNullOrEmpty(this._bindColumns[i]))
				{
					if (!string.IsNullOrEmpty(this._bindColumns[i]))
					{
						// Only public instance properties are found this way; a column naming no
						// such property is skipped without error.
						PropertyInfo info = current.GetType().GetProperty(this._bindColumns[i]);

						if (info != null)
						{
							Object data = info.GetValue(current, null);

							// Upper-casing means "title" and "Title" in the mapping produce the
							// same key.
							entry.SetBindValue(this._bindProperties[i].ToUpper(), data);

						}

					}

				}

			}

			return entry;
		}


		#endregion //DataSource Property

		#region Timeline

		/// <summary>
		/// Assigned from outside this class; it stays null until then.
		/// </summary>
		internal XamWebTimeline Timeline
		{
			get { return this._timeline; }
			set { this._timeline = value; }
		}

		#endregion //Timeline

		#region SuspendPropertyUpdates

		/// <summary>
		/// Read by the property callbacks below and by the Title callback.
		/// </summary>
		internal bool SuspendPropertyUpdates
		{
			get { return this._suspendPropertyUpdates; }
			set { this._suspendPropertyUpdates = value; }
		}

		#endregion //SuspendPropertyUpdates

		#region MaxTimeValue

		/// <summary>
		/// Largest EndTimeValue among the entries; with no entries it returns double.MinValue.
		/// </summary>
		internal double MaxTimeValue
		{
			get
			{
				double max = double.MinValue;
				// Max reads EndTimeValue while Min reads TimeValue, so together they cover the
				// full extent of spans as well as points.
				foreach (EventEntry entry in EventEntries)
				{
					double v = entry.EndTimeValue;
					if (max < v)
						max = v;
				} 

				return max;
			}
		}

		#endregion //MaxTimeValue

		#region MinTimeValue

		internal double MinTimeValue
		{
			get
			{
				// Smallest TimeValue among the entries; with no entries it returns
				// double.MaxValue, so an empty series gives min greater than max.
				double min = double.MaxValue;
				foreach (EventEntry entry in EventEntries)
				{
					if (min > entry.TimeValue)
						min = entry.TimeValue;
				}
				return min;

			}
		} 

		#endregion //MinTimeValue

		#region Methods

		#region Series_CollectionChanged

		/// <summary>
		/// Intended as the handler for a subclass's entry collection: added entries get their
		/// Series back-reference, and every action then refreshes the timeline when it is
		/// initialized.
		/// </summary>
		protected void Series_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			NotifyCollectionChangedAction action = e.Action;
			switch (action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (EventEntry entry in e.NewItems)
					{
						entry.Series = this;				
					}

					break;
			}

			//refresh this series
			if (Timeline != null && Timeline.Initialized)
				Timeline.EntryChanged();
		}

		#endregion //Series_CollectionChanged
		
		#region BindToData

		/// <summary>
		/// Shared by DataMapping and DataSource; either change triggers a full rebind.
		/// </summary>
		private static void OnDataBindPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Series series = d as Series;
			if(series != null)
				series.OnDataBindPropertyChanged(e);
		}

		private void OnDataBindPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// The old source is detached only when DataSource itself changed; a DataMapping change
			// rebinds against the same source, and DataBind re-attaches without duplicating the
			// handler.
			INotifyCollectionChanged oldSource = e.OldValue as INotifyCollectionChanged;
			if (e.Property == DataSourceProperty && oldSource != null)
				oldSource.CollectionChanged -= new NotifyCollectionChangedEventHandler(DataSourceAsCollection_CollectionChanged);

			this.DataBind();
		} 
		#endregion //BindToData

		#region PropertyChanged

		private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Series series = d as Series;
			if(series != null)
				series.OnPropertyChanged(e);
		}

		/// <summary>
		/// Used by every appearance property; it notifies only after the timeline is initialized
		/// and while updates are not suspended.
		/// </summary>
		private void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			if (Timeline != null && Timeline.Initialized)
			{
				if (!SuspendPropertyUpdates)
					this.Timeline.SeriesChanged();
			}
		}

		#endregion //PropertyChanged
		#endregion //Methods
	} 
	#endregion
}
