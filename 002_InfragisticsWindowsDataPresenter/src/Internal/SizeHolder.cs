using System;
using System.Windows;

namespace Infragistics.Windows.DataPresenter.Internal
{
	/// <summary>
	/// Holds width or height precise size information for various parts of the grid/card-view.
	/// </summary>

	#region SizeHolder
	public class SizeHolder : Infragistics.Windows.Helpers.PropertyChangeNotifier
	{
		#region Private Members

		private bool _hasDefaultSize;
		private bool _hasMaxSize;
		private bool _hasSize;
		private Field _field;
		private System.Windows.GridLength _sizeAsGridLength;
		private double _size			= double.NaN;
		private double _minSize			= 6.0;
		private double _maxSize			= double.NaN;
		private double _defaultSize		= double.NaN;

		#endregion //Private Members

		#region Constructors 

		// Added overload to specify the initial size.
		// 
		internal SizeHolder( Field field, double initialSize )
		{
			this._field = field;
			this._size = initialSize;
			this._hasSize = true;

			this._sizeAsGridLength = new GridLength( this._size, GridUnitType.Pixel );
		}

		internal SizeHolder( Field field )
		{
			this._field = field;

			// Don't enforce min if this is OverheadLabelSizeHolder just in case.
			// 
			if ( null == field )
				this._minSize = 0;
		}

		/// <summary>
		/// The default size is not copied, so a copy starts with no default size.
		/// </summary>
		internal SizeHolder( SizeHolder source )
		{
			this._size		= source._size;
			this._minSize	= source._minSize;
			this._maxSize	= source._maxSize;
			this._field		= source._field;
			this._hasMaxSize = source._hasMaxSize;
			this._hasSize = source._hasSize;
			if ( this._hasSize )
				this._sizeAsGridLength = new GridLength( this._size, GridUnitType.Pixel );
		}

		/// <summary>
		/// The larger of the two sizes and the larger of the two minimums are kept. A max is kept
		/// only when both sources have one, in which case the larger max is used. The field
		/// argument is ignored, and the field comes from the first source.
		/// </summary>
		internal SizeHolder( Field field, SizeHolder sourceToMerge1, SizeHolder sourceToMerge2 )
		{
			this._field = sourceToMerge1._field;

			if ( sourceToMerge1._hasSize )
			{
				this._hasSize = true;
				if ( sourceToMerge2._hasSize )
				{
					if ( sourceToMerge1._size > sourceToMerge2._size )
						this._size = sourceToMerge1._size;
					else
						this._size = sourceToMerge2._size;
				}
				else
					this._size = sourceToMerge1._size;
			}
			else if ( sourceToMerge2._hasSize )
			{
				this._hasSize = true;
				this._size = sourceToMerge2._size;
			}

			// set the min size
			if ( sourceToMerge1._minSize > sourceToMerge2._minSize )
				this._minSize = sourceToMerge1._minSize;
			else
				this._minSize = sourceToMerge2._minSize;

			// set the max size
			if ( sourceToMerge1._hasMaxSize && sourceToMerge2._hasMaxSize )
			{
				if ( sourceToMerge1._maxSize > sourceToMerge2._maxSize )
					this._maxSize = sourceToMerge1._maxSize;
				else
					this._maxSize = sourceToMerge2._maxSize;

				this._hasMaxSize = true;
			}

			if ( this._hasSize )
				this._sizeAsGridLength = new GridLength( this._size, GridUnitType.Pixel );
		}

		/// <summary>
		/// Constructs a new size holder which represents a change in size from deltaFrom to
		/// deltaTo.  Since the max and min sizes must only calculated based on the difference
		/// as well, the minSize and maxSize will be calculated as well.
		/// </summary>
		internal SizeHolder( SizeHolder deltaFrom, SizeHolder deltaTo )
		{
			// If the deltaTo has no size but the deltaFrom has a size, then the resulting size
			// should be zero.  Conversely, if the deltaTo has a size but the deltaFrom
			// does not, the resulting size should be the size of the deltaTo.
			if ( !deltaTo._hasSize )
				this._size = 0;
			else if ( !deltaFrom._hasSize )
				this._size = deltaTo._size;
			else
				this._size = deltaTo._size - deltaFrom._size;

			this._hasSize = true;

			// We don't mind if this goes negative, the MinSize property will handle it.
			this.MinSize = deltaTo._minSize - deltaFrom._minSize;

			// If the deltaTo has no max size but the deltaFrom has a max size, then the resulting max size
			// should be the delta from's max size.  Conversely, if the deltaTo has a max size but the deltaFrom
			// does not, the resulting max size should the of the deltaTo.
			if ( !deltaTo._hasMaxSize )
				this._maxSize = deltaFrom._maxSize;
			else if ( !deltaFrom._hasMaxSize )
				this._maxSize = deltaTo._maxSize;
			else
				this._maxSize = deltaTo._maxSize - deltaFrom._maxSize;

			// We don't mind if this goes negative or has no max, this.MaxSize will handle it.
			this._hasMaxSize = !double.IsNaN( this._maxSize );
			// An infinite difference, for example from infinite sizes, is reduced to 0 so the grid
			// length stays a finite pixel value.
			if ( double.IsInfinity( this._size ) )
				this._size = 0;

			this._sizeAsGridLength = new GridLength( this._size, GridUnitType.Pixel );
		}
		#endregion //Constructors 

		#region Properties 

		#region Public Properties

		#region MaxSize

		/// <summary>
		/// Gets or sets the maximum size for this element.  If NaN, there is no maximum size.
		/// </summary>
		public double MaxSize
		{
			get { return this._maxSize; }
			set
			{
				if ( value != this._maxSize )
				{
					this._maxSize = value;

					this._hasMaxSize = !double.IsNaN( value );
					// Lowering the max below the current minimum also pulls the minimum down.
					// MinSize then applies its own floor, which can end at or below the new max.
					if ( this._hasMaxSize && this._maxSize < this._minSize )
						this.MinSize = this._maxSize;

					this.RaisePropertyChangedEvent( "MaxSize" );
				}
			}
		}

		#endregion //MaxSize	

		#region MinSize

		/// <summary>
		/// Gets or sets the minimum size for this element.  This will always be a number
		/// (may 0, but never NaN).
		/// </summary>
		public double MinSize
		{
			get { return this._minSize; }
			set
			{
				if ( value != this._minSize )
				{
					double minimumSize;

					// The floor is normally 6. It is lowered to MaxSize when a max below 6 exists,
					// and to 0 when that max is negative, so MinSize never rises above the max.
					// NaN is stored as the floor, so MinSize is never NaN.
					if ( this._hasMaxSize && this._maxSize < 6 )
						minimumSize = this._maxSize < 0 ? 0 : this._maxSize;
					else
						minimumSize = 6;

					// Setting 2 with no max stores 6, and setting 2 with a max of 4 stores 4.
					// Because the floor is stored, a later read can differ from the value that was
					// set.
					this._minSize = double.IsNaN( value ) || value < minimumSize ? minimumSize : value;

					this.RaisePropertyChangedEvent( "MinSize" );
				}
			}
		}

		#endregion //MinSize	

		#region Size

		/// <summary>
        /// Gets or sets the size in device-independent pixels.
		/// </summary>
		public double Size
		{
			get { return this._size; }
			set
			{
				// The easiest way to help ensure we raise the events for
				// a setter is to call a protected method to set the new
				// value (well, easy from an OM standpoint).
				//
				this.SetSize( value, true, true );
			}
		} 
	
		#endregion //Size	

		#region SizeAsGridLength

		/// <summary>
		/// Gets a gridlength that represents the size
		/// </summary>
		public GridLength SizeAsGridLength
		{
			get { return this._sizeAsGridLength; }
		} 
	
		#endregion //SizeAsGridLength	
    
		#endregion //Public Properties

		#region Internal Properties

		#region DefaultSize

		internal double DefaultSize
		{
			get
			{
				return this._defaultSize;
			}
		}

		#endregion // DefaultSize

		#region Field

		internal Field Field
		{
			get
			{
				return this._field;
			}
		}
		#endregion //Field

		#region HasDefaultSize

		internal bool HasDefaultSize
		{
			get
			{
				return this._hasDefaultSize;
			}
		}
		#endregion //HasDefaultSize

		#region HasMaxSize

		internal bool HasMaxSize
		{
			get { return this._hasMaxSize; }
		}

		#endregion //HasMaxSize

		#region HasSize

		internal bool HasSize
		{
			get
			{
				return this._hasSize;
			}
		}
		#endregion //HasSize

		#endregion //Internal Properties	
    
		#endregion //Properties	

		#region Methods

		#region Add
		internal void Add( SizeHolder sizeToAdd )
		{
			this.Size += sizeToAdd.Size;
			this.MinSize += sizeToAdd.MinSize;

			// A NaN on either side makes the combined max unlimited. Size and MinSize are added
			// through their setters, so both values are clamped again.
			if ( double.IsNaN( this.MaxSize ) || double.IsNaN( sizeToAdd.MaxSize ) )
				this.MaxSize = double.NaN;
			else
				this.MaxSize += sizeToAdd.MaxSize;
		}
		#endregion //Add

		// Added GetSizeHolderForCellValue virtual method.
		// 
		#region GetSizeHolderForCellValue

		internal virtual SizeHolder GetSizeHolderForCellValue( Field field )
		{
			// A holder with no field matches any field.
			if ( null != this._field && field != this._field )
				return null;

			return this;
		} 

		#endregion // GetSizeHolderForCellValue

		#region GetSizeHolderForLabel

		internal virtual SizeHolder GetSizeHolderForLabel( Field field )
		{
			if ( null != this._field && field != this._field )
				return null;

			return this;
		} 

		#endregion // GetSizeHolderForLabel

		// Added DefaultSize so when an autofit or best fitted field is added back into field 
		// auto-sizing calculation we can use the previous default size rather than have to 
		// recalculate it. Since recalculating it is expensive.
		// 
		#region SetDefaultSize

		internal void SetDefaultSize( double newValue )
		{
			this._defaultSize = newValue;
			this._hasDefaultSize = !double.IsNaN( this._defaultSize );
		}

		#endregion // SetDefaultSize

		#region RaiseSizeEvents

		// Split out from SetSize so we could optionally call it after
		// other things have been done.
		//
		internal void RaiseSizeEvents()
		{
			this.RaisePropertyChangedEvent( "Size" );
			this.RaisePropertyChangedEvent( "SizeAsGridLength" );
		} 

		#endregion // RaiseSizeEvents

		#region RecalculateDefaultSize (internal virtual method)

		// Added RecalculateDefaultSize. The recursive parameter determines whether to go through
		// all the child size holders and recalcualte the default size from the children. It's
		// true only before autofitting when we are recalcualting the default sizes.
		// 
		internal virtual void RecalculateDefaultSize( bool recursive )
		{
		} 

		#endregion // RecalculateDefaultSize (internal virtual method)


		#region SetSize

		// Added calledFromSizeSetter parameter to identify whether it was called from the Size
		// property setter. In that case we want to do some extra processing.
		//
		internal virtual void SetSize( double newValue, bool calledFromSizeSetter, bool raiseEvents )
		{
			// If the new height exceeds (or equals) our maximum value then
			// make sure it doesn't happen.
			//
			if ( this._hasMaxSize && newValue > this._maxSize )
				newValue = this._maxSize;

			// make sure the height does not go below the minimum
			if ( newValue < this._minSize )
				newValue = this._minSize;

			if ( newValue != this._size )
			{
				this._size = newValue;

				// NaN marks "no size". In that case the grid length is reset to its default value
				// instead of holding a NaN pixel length.
				if ( double.IsNaN( this._size ) == true )
				{
					this._hasSize = false;
					this._sizeAsGridLength = new GridLength();
				}
				else
				{
					this._hasSize = true;
					this._sizeAsGridLength = new GridLength( this._size, GridUnitType.Pixel );
				}

				// When events are suppressed, the caller must call RaiseSizeEvents later, as the
				// composite holders do after recalculating.
				if ( raiseEvents )
					this.RaiseSizeEvents();
			}
		}
		#endregion //SetSize	
    
		#endregion //Methods	
    
	}
	#endregion //SizeHolder

	#region SpannedSizeHolder class

	/// <summary>
	/// Object to reflect the size of a particular field which may be spanned by one or more fields.
	/// </summary>
	public sealed class SpannedSizeHolder : SizeHolder
	{
		#region Private Members

		private SizeHolder[] _spannedSizeHolders;
		private int _index;
		private int _span;

		#endregion Private Members
			
		#region Constructor

		/// <summary>
		/// The array may contain null entries, but index must be 0 or more and span must be 1 or
		/// more. Every non-null entry is subscribed to and never unsubscribed.
		/// </summary>
		internal SpannedSizeHolder( SizeHolder[] spannedSizeHolders, int index, int span )
			: base( (Field)null )
		{
			if ( null == spannedSizeHolders )
				throw new ArgumentNullException( "spannedSizeHolders" );

			if ( index < 0 )
				throw new ArgumentException( "index" );

			if ( span < 1 )
				throw new ArgumentException( "span" );

			this._spannedSizeHolders = spannedSizeHolders;
			this._index = index;
			this._span = span;

			// Hook up into the PropertyChanged of the spanned size holders so we can keep
			// our size synchronized.
			//
            foreach ( SizeHolder holder in this._spannedSizeHolders )
			{
				if ( null != holder )
					holder.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnSpannedSizePropertyChanged);
			}

			// Calculate the total size.
			//
			this.CalculateTotalSize( );
        }
		#endregion //Constructor

		#region GetSizeHolderForCellValue

		internal override SizeHolder GetSizeHolderForCellValue(Field field)
		{
			// If have constituent size holders, then let them figure it out.
			if ( null != _spannedSizeHolders )
			{
				foreach ( SizeHolder holder in _spannedSizeHolders )
				{
					if ( null == holder )
						continue;

					SizeHolder h = holder.GetSizeHolderForCellValue(field);
					if ( null != h )
						return h;
				}
			}

			return this.Field == field ? this : null;
		} 

		#endregion // GetSizeHolderForCellValue

		#region GetSizeHolderForLabel

		internal override SizeHolder GetSizeHolderForLabel( Field field )
		{
			// If have constituent size holders, then let them figure it out.
			if ( null != this._spannedSizeHolders )
			{
				foreach ( SizeHolder holder in this._spannedSizeHolders )
				{
					if ( null == holder )
						continue;

					SizeHolder h = holder.GetSizeHolderForLabel( field );
					if ( null != h )
						return h;
				}
			}

			return this.Field == field ? this : null;
		} 

		#endregion // GetSizeHolderForLabel

		#region RecalculateDefaultSize

		// Added RecalculateDefaultSize. The recursive parameter determines whether to go through
		// all the child size holders and recalcualte the default size from the children. It's
		// true only before autofitting when we are recalcualting the default sizes.
		// 
		internal override void RecalculateDefaultSize( bool recursive )
		{
			// Calculate the total default size from the spanned size holders.
			// 
			double v = 0;
			// This has no null check, so the array must not be null here. The constructor
			// guarantees that.
			int count = this._spannedSizeHolders.Length;
			for ( int i = 0; i < count; i++ )
			{
				SizeHolder sh = this._spannedSizeHolders[i];

				if ( null != sh )
				{
					if ( recursive )
						sh.RecalculateDefaultSize( recursive );

					if ( sh.HasDefaultSize )
						v += sh.DefaultSize;
				}
			}

			// A total of zero is treated as "no default size" and stored as NaN, so HasDefaultSize
			// becomes false.
			if ( 0 == v )
				v = double.NaN;

			this.SetDefaultSize( v );
		} 

		#endregion // RecalculateDefaultSize

		#region SetSize

		// Modified the SetSize method to take in calledFromSizeSetter parameter. When the 
		// Size property is set on the SpannedSizeHolder, the span size holders need
		// to be updated as well and their sizes added up.
		//
		internal override void SetSize(double newValue, bool calledFromSizeSetter, bool raiseEvents)
		{
			// Only honour the setting of size on spanned size holders when we are coming
			// from size property setter. This is because this method may be called in
			// response to events of the constituent size holders.
			//
			if ( calledFromSizeSetter )
			{
				// When calledFromSizeSetter is true but the delta is zero or there are no holders,
				// nothing is set and the base SetSize is skipped.
				double currentSize = this.Size;
				double deltaSize = newValue - currentSize;

				if ( 0 != deltaSize && null != this._spannedSizeHolders && this._spannedSizeHolders.Length > 0 )
				{
					// The delta is applied from the last spanned holder back to the first. Each
					// holder absorbs what its own limits allow, and the rest moves on to the next
					// one. Null entries are skipped.
					bool[] changed = new bool[ this._spannedSizeHolders.Length ];
					for ( int i = this._spannedSizeHolders.Length - 1; i >= 0; i-- )
					{
						SizeHolder sh = this._spannedSizeHolders[i];
						if ( null != sh )
						{
							double currSize = sh.Size;
							sh.SetSize( currSize + deltaSize, calledFromSizeSetter, false );
							double newSize = sh.Size;
							changed[ i ] = newSize != currSize;
							deltaSize -= ( newSize - currSize );

							// If we have already dealt with the entire delta size we
							// are trying to set then there is no point continuing the
							// loop.
							//
							if ( 0 == deltaSize )
								break;
						}
					}

					// If the size is being set, we cannot count on this.Size being incorrect, since
					// all we know is that the size we are trying to set is different.  If the
					// underlying child size holders don't align with their actual size (perhaps due to
					// an enforced minimum), then we need to go through the same logic to calculate
					// the size.  This flows through to the size being updated, but doesn't check
					// if this.Size is the same.
					{
						// This recalculates from the children because clamping can leave the total
						// different from newValue.
						this.CalculateTotalSize();
					}

					for ( int i = 0; i < changed.Length; i++ )
					{
						if ( changed[ i ] && null != this._spannedSizeHolders[ i ] )
							this._spannedSizeHolders[ i ].RaiseSizeEvents();
					}

					// Set the size based on the delta (if any of the spanned size holders
					// enforced a specific size) and return.
					//
					return;
				}
			}
			else
				base.SetSize( newValue, calledFromSizeSetter, raiseEvents );
		} 
	
		#endregion //SetSize	
    
		#region Private Methods

		#region CalculateTotalSize

		/// <summary>
		/// Adds up all the size values of the respective rows in the spanning field so that
		/// all the fields of a data area row are given a consistent height.  
		/// </summary>
		private void CalculateTotalSize( )
		{
			if ( null == this._spannedSizeHolders )
				return;

			// We need to determine which is the maximum total extent of all the fields in the
			// respective rows of each field.
			//
			// This will the minimum extent of the entire spanned size holder.
			//
			double size = 0;							

			// This will be the extent at which this spanned cell may remain in sync with the
			// cells it is a spanning sibling to.
			//
			double syncExtent = 0;						


			// These will be the maximum minimum and maximum sizes we encounter within the spanning
			// siblings.
			//
			double minSize		= 0;
			double maxSize		= 0;

			bool hasMaxSizeForAll = true;
			int i, size2;

			// Loop through the entire spanning array.
			//
			for ( i = 0, size2 = this._spannedSizeHolders.Length; i < size2; i++ )
			{
				// If there is no holder at this index then skip it.
				//
				SizeHolder holder = this._spannedSizeHolders[i];
				if ( null == holder )
					continue;

				// Add in this holder's height to the total.
				//
				size += holder.Size;

				// Add in this holder's minimum height to the total
				//									
				minSize += holder.MinSize;
						
				// If maxSize is NaN then we've encountered a horizontal sibling for which no
				// max height was specified so don't attempt to update the max height at this
				// point.
				//
				if ( double.IsNaN( holder.MaxSize ) )
					hasMaxSizeForAll = false;
				else
					maxSize += holder.MaxSize;

				// The syncExtent will be the end location of the record fragment prior to our
				// span portion of the array.
				//
				syncExtent = size;
			}
					
			// Update the spanned minimum.
			//
			this.MinSize = System.Math.Max( minSize, size + ( minSize - syncExtent ) );

			// If there are max sizes for all the holders that we encountered then calculate
			// the MaxSize for the spanned size holder.
			//
			if ( hasMaxSizeForAll )
				this.MaxSize = System.Math.Max( minSize, maxSize );

			// Update this size holder with the sync size so that all thre size holders 
			// within the spanned area are updated.
			//
			// Pass in false for calledFromSizeSetter.
			//
			this.SetSize( size, false, true );
		}

		#endregion // CalculateTotalSize

		#region OnSpannedSizePropertyChanged
		private void OnSpannedSizePropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// SizeAsGridLength is skipped because it is always raised together with Size, so
			// handling both would recalculate twice.
			if ( "SizeAsGridLength" != e.PropertyName )
				this.CalculateTotalSize();
		}
		#endregion //OnSpannedSizePropertyChanged
    
		#endregion //Private Methods	
    
		#region Properties

		#region Internal Properties

		#region Index
		internal int Index
		{
			get { return this._index; }
		} 
		#endregion //Index

		#region Span
		internal int Span
		{
			get { return this._span; }
		} 
		#endregion //Span

		#endregion //Internal Properties

		#endregion //Properties

	}
	#endregion SpannedSizeHolder

	#region MergedSizeHolder class

	/// <summary>
	/// Object to reflect the size of a merged cells.
	/// </summary>
	public sealed class MergedSizeHolder : SizeHolder
	{
		#region Private Members

		private System.Collections.Generic.List<SizeHolder> _mergedValues;

		private int _beginUpdateCount;
		private bool _isDirty;

		#endregion //Private Members

		#region Constructor

		internal MergedSizeHolder( ) : base( (Field)null ) { }
		#endregion //Constructor

		#region GetSizeHolderForCellValue

		internal override SizeHolder GetSizeHolderForCellValue(Field field)
		{
			if ( null != _mergedValues )
			{
				for ( int i = 0, count = _mergedValues.Count; i < count; i++ )
				{
					SizeHolder holder = _mergedValues[i];

					SizeHolder h = holder.GetSizeHolderForCellValue(field);
					if ( null != h )
						return h;
				}
			}

			return null;
		} 

		#endregion // GetSizeHolderForCellValue

		#region GetSizeHolderForLabel

		internal override SizeHolder GetSizeHolderForLabel( Field field )
		{
			if ( null != this._mergedValues )
			{
				for ( int i = 0, count = this._mergedValues.Count; i < count; i++ )
				{
					SizeHolder holder = this._mergedValues[i];

					SizeHolder h = holder.GetSizeHolderForLabel( field );
					if ( null != h )
						return h;
				}
			}

			return null;
		} 

		#endregion // GetSizeHolderForLabel

		#region RecalculateDefaultSize

		// Added RecalculateDefaultSize. The recursive parameter determines whether to go through
		// all the child size holders and recalcualte the default size from the children. It's
		// true only before autofitting when we are recalcualting the default sizes.
		// 
		internal override void RecalculateDefaultSize( bool recursive )
		{
			// Calculate the total default size from the merged size holders if want to.
			// 
			if ( null == this._mergedValues )
				return;

			double v = 0;
			if ( null != this._mergedValues )
			{
				int count = this._mergedValues.Count;
				for ( int i = 0; i < count; i++ )
				{
					SizeHolder sh = this._mergedValues[i];

					if ( null != sh )
					{
						if ( recursive )
							sh.RecalculateDefaultSize( recursive );
						if ( sh.HasDefaultSize )
							v = Math.Max( v, sh.DefaultSize );
					}
				}
			}

			// As with the spanned holder, a result of zero means "no default size" and is stored
			// as NaN.
			if ( 0 == v )
				v = double.NaN;

			this.SetDefaultSize( v );
		} 

		#endregion // RecalculateDefaultSize

		#region SetSize

		// Modified the SetSize method to take in calledFromSizeSetter parameter. When the 
		// Size property is set on the MergedSizeHolder, the merged size holders need
		// to be updated as well.
		//
		internal override void SetSize(double newValue, bool calledFromSizeSetter, bool raiseEvents)
		{
			// Only honour the setting of size on merged size holders when we are coming
			// from size property setter. This is because this method may be called in
			// response to events of the constituent size holders.
			//
			if ( calledFromSizeSetter && null != this._mergedValues )
			{
				// Every merged child is given the same newValue, and each clamps it to its own
				// limits. Events are suppressed here; the total and then each child raise theirs
				// afterwards.
				for ( int i = 0, count = this._mergedValues.Count; i < count; i++ )
				{
					SizeHolder sh = this._mergedValues[ i ];
					if ( null != sh )
						sh.SetSize( newValue, calledFromSizeSetter, false );
				}

				this.CalculateTotalSize( );

				for ( int i = 0, count = this._mergedValues.Count; i < count; i++ )
				{
					if ( null != this._mergedValues[ i ] )
						this._mergedValues[ i ].RaiseSizeEvents( );
				}

				return;
			}

			base.SetSize( newValue, calledFromSizeSetter, raiseEvents );
		} 
	
		#endregion //SetSize	
    
		#region Internal Methods

		#region Begin/EndUpdate
		internal void BeginUpdate( )
		{
			this._beginUpdateCount++;
		}
		#endregion //Begin/EndUpdate
    
		#region CalculateTotalSize

		/// <summary>
		/// The merged values are combined by maximum, not by sum. Size is the largest child size
		/// that has one, MinSize is the largest minimum, and MaxSize is the largest finite max. If
		/// any child has no max or an infinite one, MaxSize is NaN, meaning no limit.
		/// </summary>
		private void CalculateTotalSize( )
		{
			// The dirty flag is cleared first, so an early return with no values still counts as
			// calculated.
			this._isDirty = false;

			if ( null == this._mergedValues )
				return;
			
			double maxSizeVal = 0;
			double minSizeVal = 0;
			double maxMaxSizeVal = double.NaN;

			bool hasAtlestOneMaxSize = false;
			bool hasLimitlessMaxSizeHolder = false;

			int count = this._mergedValues.Count;
			for ( int i = 0; i < count; i++ )
			{
				SizeHolder sh = this._mergedValues[i];
				if ( null == sh )
					continue;

				// We don't need to preserve the child min and max sizes because
				// we are going to set our min and max size to the max of all the
				// child size holders.
				//
				if ( sh.HasSize )
				{
					double value = sh.Size;
					if ( value > maxSizeVal )
						maxSizeVal = value;
				}

				double minSizeValue = sh.MinSize;
				if ( minSizeValue > minSizeVal )
					minSizeVal = minSizeValue;

				double maxMaxSize = sh.MaxSize;
				if ( ! sh.HasMaxSize )
					hasLimitlessMaxSizeHolder = true;
				else if ( ! hasLimitlessMaxSizeHolder )
				{
					if ( double.IsPositiveInfinity( maxMaxSize ) )
						hasLimitlessMaxSizeHolder = true;
					else if ( ! hasAtlestOneMaxSize )
					{
						maxMaxSizeVal = maxMaxSize;
						hasAtlestOneMaxSize = true;
					}
					else if ( maxMaxSize > maxMaxSizeVal )
						maxMaxSizeVal = maxMaxSize;
				}
			}

			this.MinSize = minSizeVal;

			if ( hasLimitlessMaxSizeHolder )
				this.MaxSize = double.NaN;
			else
				this.MaxSize = Math.Max( minSizeVal, maxMaxSizeVal );

			this.SetSize( maxSizeVal, false, true );
		}
		#endregion //CalculateTotalSize	
    
		#region EndUpdate
		internal void EndUpdate( )
		{
			this._beginUpdateCount--;

			// Updates can nest, and the recalculation runs only when the outermost EndUpdate finds
			// deferred changes. An extra EndUpdate drives the count negative, and then changes are
			// applied immediately.
			if ( this._beginUpdateCount < 1 && this._isDirty )
				this.CalculateTotalSize( );
		}
		#endregion //EndUpdate
    
		#region EnsureTotalIsCalculated

		internal void EnsureTotalIsCalculated( )
		{
			if ( this._isDirty )
				this.CalculateTotalSize( );
		}
		#endregion //EnsureTotalIsCalculated
    
		#region MergeSiblingValues
		internal void MergeSiblingValues( SizeHolder sibling )
		{
			if ( null == this._mergedValues )
				this._mergedValues = new System.Collections.Generic.List<SizeHolder>();

			this._mergedValues.Add( sibling );

			sibling.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler( this.OnMergedSizePropertyChanged );

			// While an update is open the recalculation is deferred. EndUpdate or
			// EnsureTotalIsCalculated performs it later.
			if ( this._beginUpdateCount < 1 )
				this.CalculateTotalSize( );
			else
				this._isDirty = true;
		}
		#endregion //MergeSiblingValues	
    
		#endregion //Internal Methods	

		#region Private Methods

		#region OnMergedSizePropertyChanged

		private void OnMergedSizePropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
		{
			if ( "SizeAsGridLength" != e.PropertyName )
			{
				if ( this._beginUpdateCount < 1 )
					this.CalculateTotalSize( );
				else
					this._isDirty = true;
			}
		}

		#endregion // OnMergedSizePropertyChanged
	
	
		#endregion //Private Methods	
	}
	#endregion MergedSizeHolder

	#region TandemCellValueAndLabelSizeHolder class

	/// <summary>
	/// Container for two seperate size holders, one representing the cell value
	/// size the other a label size.
	/// </summary>
	public sealed class TandemCellValueAndLabelSizeHolder : SizeHolder
	{
		#region Private Members

		private SizeHolder _cellValueSizeHolder;
		private SizeHolder _labelSizeHolder;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Both parts must be non-null. This holder subscribes to their change events for its whole
		/// lifetime and never unsubscribes.
		/// </summary>
		internal TandemCellValueAndLabelSizeHolder( Field field, SizeHolder cellValueSizeHolder, SizeHolder labelSizeHolder ) : base( field )
		{
			if ( null == cellValueSizeHolder )
				throw new ArgumentNullException( "cellValueSizeHolder" );

			if ( null == labelSizeHolder )
				throw new ArgumentNullException( "labelSizeHolder" );

			this._cellValueSizeHolder = cellValueSizeHolder;
			this._labelSizeHolder = labelSizeHolder;

			// Hook in Prop changed on the child size holders so we can update our
			// size when they change.
			// 
			this._cellValueSizeHolder.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler( this.OnConstituentSizePropertyChanged );
			this._labelSizeHolder.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler( this.OnConstituentSizePropertyChanged );

			this.CalculateTotalSize();
		}
		#endregion //Constructor

		#region GetSizeHolderForCellValue

		internal override SizeHolder GetSizeHolderForCellValue(Field field)
		{
			// A tandem with no field answers for any field. Otherwise it hands back the cell value
			// part only for its own field.
			if ( this.Field == field || null == this.Field )
				return this._cellValueSizeHolder;

			return null;
		} 

		#endregion // GetSizeHolderForCellValue

		#region GetSizeHolderForLabel

		internal override SizeHolder GetSizeHolderForLabel( Field field )
		{
			if ( this.Field == field || null == this.Field )
				return this._labelSizeHolder;

			return null;
		} 

		#endregion // GetSizeHolderForLabel

		#region SetSize

		// Modified the SetSize method to take in calledFromSizeSetter parameter. When the 
		// Size property is set on the tandem size holder, the constituent size holders need
		// to be updated as well and their sizes added up.
		//
		internal override void SetSize(double newValue, bool calledFromSizeSetter, bool raiseEvents)
		{
			// Only honour the setting of size on constituent size holders when we are coming
			// from size property setter. This is because this method may be called in
			// response to events of the constituent size holders.
			//
			if ( calledFromSizeSetter )
			{
				// When calledFromSizeSetter is true and the delta is zero, nothing at all is done,
				// and the base SetSize is skipped as well.
				double currentSize = this.Size;
				double deltaSize = newValue - currentSize;

				if ( 0 != deltaSize )
				{
					// Apply the delta size to the current size of the cell value size holder
					// first and pass what remains on to the label size holder.
					//
					if ( null != this._cellValueSizeHolder )
					{
						// Any part of the delta this holder absorbs is taken off what remains, so
						// a clamp here passes the rest on to the label. For example, growing by 30
						// when the cell value can only grow by 10 leaves 20 for the label.
						double currSize = this._cellValueSizeHolder.Size;
						this._cellValueSizeHolder.SetSize( currSize + deltaSize, calledFromSizeSetter, false );
						double newSize = this._cellValueSizeHolder.Size;
						deltaSize -= ( newSize - currSize );
					}
					
					if ( 0 != deltaSize && null != this._labelSizeHolder )
					{
						this._labelSizeHolder.SetSize( this._labelSizeHolder.Size + deltaSize, calledFromSizeSetter, false );
					}

					// If the size is being set, we cannot count on this.Size being incorrect, since
					// all we know is that the size we are trying to set is different.  If the
					// underlying child size holders don't align with their actual size (perhaps due to
					// an enforced minimum), then we need to go through the same logic to calculate
					// the size.  This flows through to the size being updated, but doesn't check
					// if this.Size is the same.
					{
						// This recalculates from the parts rather than trusting newValue, because
						// either part may have been clamped by its own minimum or maximum.
						this.CalculateTotalSize();
					}

					this._cellValueSizeHolder.RaiseSizeEvents();
					this._labelSizeHolder.RaiseSizeEvents();

					// Set the size based on the delta (if any of the constituent size holders
					// enforced a specific size) and return.
					//
					return;
				}
			}
			else
				base.SetSize( newValue, calledFromSizeSetter, raiseEvents );
		} 
	
		#endregion //SetSize	
    
		#region Internal Properties
		
		internal SizeHolder CellValueSizeHolder
		{
			get { return this._cellValueSizeHolder; }
		}

		internal SizeHolder LabelSizeHolder
		{
			get { return this._labelSizeHolder; }
		}

		#endregion //Internal Properties
    	    
		#region Private Methods

		#region CalculateTotalSize

		/// <summary>
		/// Keeps this tandem in step with its two parts: MinSize is the sum of both minimums,
		/// MaxSize is set only when both parts have a max, and Size is the sum of both sizes. For
		/// example, minimums of 6 and 10 with sizes of 40 and 20 give a MinSize of 16 and a Size of
		/// 60.
		/// </summary>
		private void CalculateTotalSize( )
		{
			this.MinSize = this._cellValueSizeHolder.MinSize + this._labelSizeHolder.MinSize;

			if ( ! double.IsNaN( this._cellValueSizeHolder.MaxSize ) && ! double.IsNaN( this._labelSizeHolder.MaxSize ) )
				this.MaxSize = Math.Max( this.MinSize, this._cellValueSizeHolder.MaxSize + this._labelSizeHolder.MaxSize );

			// Passing false for calledFromSizeSetter routes this to the base SetSize, so the new
			// total is not pushed back into the two parts.
			this.SetSize( this._cellValueSizeHolder.Size + this._labelSizeHolder.Size, false, true );
		}
		#endregion //CalculateTotalSize	

		#region OnConstituentSizePropertyChanged

		private void OnConstituentSizePropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
		{
			if ( "SizeAsGridLength" != e.PropertyName )
				this.CalculateTotalSize( );
		}

		#endregion // OnConstituentSizePropertyChanged

		#endregion //Private Methods	
	}
	#endregion TandemCellValueAndLabelSizeHolder class
}
