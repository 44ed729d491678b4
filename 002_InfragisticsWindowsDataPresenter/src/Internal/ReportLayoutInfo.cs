using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Editors;
using System.Diagnostics;
using Infragistics.Windows.Licensing;
using Infragistics.Windows.Controls;
using System.Collections;
using System.Collections.ObjectModel;

namespace Infragistics.Windows.DataPresenter.Internal
{
	#region ReportLayoutInfo Class

	/// <summary>
	/// Analog of <see cref="RecordsPanelInfo"/> involving multiple pages of information
	/// within a report
	/// </summary>
	internal class ReportLayoutInfo
	{
		#region Private Vars

		private List<PageInfo> _pages;
		private Dictionary<Field, PageFieldInfo> _fieldsTooLargeToFit;
		private Dictionary<Field, PageFieldInfo> _allFields;
		private double _overallExtent;
		private double _offsetWithinPanel;

		#endregion //Private Vars

		#region Constructor

		internal ReportLayoutInfo(double offsetWithinPanel, double panelExtent, FieldLayout fieldLayout)
		{
			_offsetWithinPanel = offsetWithinPanel;
			_allFields = new Dictionary<Field, PageFieldInfo>();

			TemplateDataRecordCache tdrc = fieldLayout.TemplateDataRecordCache;
			DataPresenterReportControl dpr = fieldLayout.DataPresenter as DataPresenterReportControl;
			// Returning here leaves _pages and _fieldsTooLargeToFit null; only _allFields exists.
			if (dpr == null)
				return;

			ReportViewBase rvb = dpr.CurrentViewInternal as ReportViewBase;
			Debug.Assert(rvb != null);
			if (rvb == null)
				return;

			_fieldsTooLargeToFit = new Dictionary<Field, PageFieldInfo>();
			CellPageSpanStrategy cpss = rvb.CellPageSpanStrategy;
			bool vertical = rvb.LogicalOrientation == Orientation.Vertical;
			FieldLayout.SizeHolderManager lcsm = fieldLayout.LogicalColumnSizeManager;

			// Build the list of controls and page field infos in sequence from the first element,
			// rather than in field visible position order, to avoid re-ordering issues.
			List<System.Windows.Controls.Control> controls = tdrc.CellElementsInReportOrder;

			// The first page only gets what remains of the panel after the offset, clamped at 0.
			double currentPanelExtent = Math.Max(0, panelExtent - offsetWithinPanel);
			List<PageFieldInfo> fieldInfos = new List<PageFieldInfo>();

			// The first page is always partial (with scrolliing wtihin the panel as a whole)
			// so don't apply a width limit to it.
			this._pages = new List<PageInfo>();
			this._pages.Add(new PageInfo(currentPanelExtent));

			Field field;
			foreach (System.Windows.Controls.Control ctrl in controls)
			{
				field = GridUtilities.GetFieldFromControl(ctrl);
				if (field == null)
					continue;

				Field.FieldGridPosition pos = field.GridPosition;
				int beginSlot;
				int span;
				if (vertical)
				{
					beginSlot = pos.Column;
					span = pos.ColumnSpan;
				}
				else
				{
					beginSlot = pos.Row;
					span = pos.RowSpan;
				}

				// The end slot is inclusive, so begin 3 with span 2 covers slots 3 and 4.
				int endSlot = (beginSlot + span) - 1;

				SizeHolder sizeHolder = lcsm.GetSizeHolder(beginSlot, span);
				double fieldSize = sizeHolder.Size;

				PageFieldInfo pfi = new PageFieldInfo(fieldSize, beginSlot, endSlot, field);

				// A field is kept off every page if it is wider than a full page, or if it starts
				// at slot 0 and is wider than the partial first page. Instead, each page it
				// overlaps gets its own copy of it when offsets are initialized.
				if (fieldSize > panelExtent ||
					(fieldSize > currentPanelExtent && beginSlot == 0))
				{
					_fieldsTooLargeToFit.Add(field, pfi);
				}
				else
				{
					fieldInfos.Add(pfi);
				}
			}

			// If all of the fields were tooLargeToFit then the pages
			// with have NaN width and the current page is not shown.
			// So, in this case we will pretend that none of them were
			// too large to fit.
			if (fieldInfos.Count == 0 && _fieldsTooLargeToFit.Count > 0)
			{
				foreach (PageFieldInfo pfi in _fieldsTooLargeToFit.Values)
				{
					fieldInfos.Add(pfi);
				}
				_fieldsTooLargeToFit.Clear();
			}

			int currentPageIndex = 0;

			int lastAssignmentIndex = 0;

			for (int i = 0, count = fieldInfos.Count; i < count; i++)
			{
				PageFieldInfo pfi = fieldInfos[i];

				PageInfo oldPage1 = this._pages[currentPageIndex];

				// I. If there are no fields for the current page add new field
				//
				if (oldPage1.FieldCount < 1)
				{
					oldPage1.AddFieldInfo(pfi);
					lastAssignmentIndex = i;
				}
				else
				{
					// II. If the new field fits in the current page, add it
					//
					if (pfi.BeginSlot >= oldPage1.FirstSlot
						&& pfi.EndSlot <= oldPage1.LastSlot)
					{
						oldPage1.AddFieldInfo(pfi);
					}
					else
					{
						// III. Cell doesn't fit in current page, create next logical page
						// (but refer to it by current name since we may end up not using it)
						//
						double cellStartToPageStart = 0.0;
						if (pfi.BeginSlot > oldPage1.FirstSlot)
							cellStartToPageStart = lcsm.GetSizeHolder(oldPage1.FirstSlot, pfi.BeginSlot - oldPage1.FirstSlot).Size;

						// The field stays on this page if its end, measured from the page's first
						// slot, is within the page extent. Adding it may widen the page's slot
						// range.
						if (cellStartToPageStart + pfi.Extent > oldPage1.OverallPanelExent)
						{
							PageInfo currentPage;
							if (currentPageIndex < this._pages.Count)
							{
								// Set page extent album which is used to determin how may places
								// to fill on the page.
								//
								currentPage = new PageInfo(panelExtent);

								this._pages.Add(currentPage);
							}
							else
							{
								currentPage = this._pages[currentPageIndex + 1];
							}

							// Accommodate accounting for cell spanning more that one column on the first page
							bool shiftedPages = false;
							// Fields placed since the last page break that start at or after the
							// new field's begin slot move to the new page with it. The old page's
							// slot range is then recomputed from the fields it still holds.
							for (int j = lastAssignmentIndex; j < i; j++)
							{
								PageFieldInfo currentPfi = fieldInfos[j];
								if (currentPfi.BeginSlot >= pfi.BeginSlot)
								{
									oldPage1.RemoveFieldInfo(currentPfi);
									currentPage.AddFieldInfo(currentPfi);
									shiftedPages = true;
								}
							}
							currentPage.AddFieldInfo(pfi);
							// The new page's fields begin at this index, which is where the
							// next move-back scan starts.
							lastAssignmentIndex = i;

							if (shiftedPages)
								oldPage1.RefreshFirstAndLastSlots();

							++currentPageIndex;
						}
						else
							oldPage1.AddFieldInfo(pfi);
					}
				}
			}

			// This flag is used to extend the size of the fields on a page to fill the width of the
			// page - as opposed to just leaving the exent for each field that would be initially
			// calculated
			bool extendEndingFieldsToFill = cpss == CellPageSpanStrategy.NextPageFillWithPreviousCell;

			// Initialize Page field offsets.
			this._overallExtent = 0;
			for (int i = 0, count = _pages.Count; i < count; i++)
			{
				// The last page is never stretched to fill, so ExtentUsed reflects its real
				// content.
				bool lastPage = i == count - 1;
				this._pages[i].InitializeFieldOffsets(
					lcsm,
					this._fieldsTooLargeToFit.Values,
					this._allFields,
					extendEndingFieldsToFill && !lastPage);

				// The overall extent is used in determining how far to scroll, so don't use the panel extent
				// but an extent based on the fields inside the page that need to be scrolled into view.
				//
				if (lastPage)
					this._overallExtent += this._pages[i].ExtentUsed;
				else
					this._overallExtent += this._pages[i].OverallPanelExent;
			}
		}

		#endregion //Constructor

		#region Properties

		internal double OffsetWithinPanel
		{
			get { return this._offsetWithinPanel; }
		}

		internal double OverallExtent
		{
			get { return this._overallExtent; }
		}

		internal int PageCount
		{
			get { return this._pages.Count; }
		}

		#endregion //Properties

		#region Methods

		internal double GetExtent(Field field, int beginSlot, int span)
		{
			int endSlot = (beginSlot + span) - 1;

			double extent = 0.0;

			bool foundField = false;

			for (int j = 0, count = this._pages.Count; j < count; j++)
			{
				PageInfo page = this._pages[j];

				// Pages before the field's page add nothing. Pages after it that are still within
				// the slot range add their full extent.
				if (page.LastSlot >= beginSlot)
				{
					bool onPage = page.GetPageFieldInfo(field) != null;

					if (onPage)
						foundField = true;

					if (page.FirstSlot <= endSlot)
					{
						if (onPage)
							extent += page.GetExtent(beginSlot, endSlot);
						else if (foundField)
						{
							extent += page.OverallPanelExent;
						}
					}
				}
			}

			return extent;
		}

		internal double GetOffset(Field field, int slot)
		{
			double offset = 0;

			for (int j = 0, count = this._pages.Count; j < count; j++)
			{
				PageInfo page = this._pages[j];

				bool onPage = page.GetPageFieldInfo(field) != null;

				// Every page before the one holding the field adds its full extent to the offset.
				if (slot > page.LastSlot || !onPage)
				{
					offset += page.OverallPanelExent;
				}
				else
				{
					if (slot < page.FirstSlot)
						return offset;
					else
						return offset + page.GetOffset(slot);
				}
			}

			// This method should not be returning NaN so returning 0.
			return 0;
		}

		// The slot of the first field on the page at the index.
		internal int GetPageFirstSlot(int pageIndex)
		{
			return this._pages[pageIndex].FirstSlot;
		}

		#endregion //Methods

		#region PageInfo Class

		internal class PageInfo
		{
			private Dictionary<Field, PageFieldInfo> _finalFieldInfos;
			private IList<PageFieldInfo> _fieldInfos;
			private double _overallPanelExtent;
			private int _firstSlot;
			private int _lastSlot;
			private double _extentUsed;
			private double[] _slotExtents;

			internal PageInfo(double overallPanelExtent)
			{
				this._overallPanelExtent = overallPanelExtent;
				this._fieldInfos = new List<PageFieldInfo>();

				// -1 marks a page with no fields yet; UpdateFirstAndLastSlots treats a negative
				// first slot as unset.
				this._firstSlot = -1;
				this._lastSlot = -1;
			}

			internal void AddFieldInfo(PageFieldInfo pfi)
			{
				this._fieldInfos.Add(pfi);
				this.UpdateFirstAndLastSlots(pfi);
			}

			internal PageFieldInfo GetPageFieldInfo(Field fld)
			{
				PageFieldInfo result;
				this._finalFieldInfos.TryGetValue(fld, out result);
				return result;
			}

			internal double GetExtent(int beginSlot, int endSlot)
			{
				// The range is clamped to this page's slots, so a span that continues onto other
				// pages counts only its part here.
				int startIndex = Math.Max(0, beginSlot - this._firstSlot);
				int endIndex = Math.Min(this._slotExtents.Length - 1, endSlot - this._firstSlot);

				double extent = 0.0;
				for (int i = startIndex; i <= endIndex; i++)
				{
					extent += this._slotExtents[i];
				}

				return extent;
			}

			internal double GetOffset(int slot)
			{
				// A slot past the page's last slot is clamped to the last slot, so it never
				// returns the page's full width.
				int slotIndex = Math.Min(this._slotExtents.Length - 1, slot - this._firstSlot);

				double offset = 0.0;
				for (int i = 0; i < slotIndex; i++)
				{
					offset += this._slotExtents[i];
				}

				return offset;
			}

			internal void InitializeFieldOffsets(FieldLayout.SizeHolderManager shm, IEnumerable<PageFieldInfo> fieldsTooLargeToFit, Dictionary<Field, PageFieldInfo> allFields, bool extendEndingFieldsToFill)
			{
				// Each page can be initialized only once, because offsets and allFields entries
				// must not be added twice.
				if (this._finalFieldInfos != null)
					throw new InvalidOperationException("PageInfo is already initialized");

				this._finalFieldInfos = new Dictionary<Field, PageFieldInfo>(this._fieldInfos.Count);

				int lastSetSlot = -1;

				double cellStartToPageStart = 0.0;
				this._extentUsed = 0.0;
				foreach (PageFieldInfo pfi in this._fieldInfos)
				{
					int currentSlot = pfi.BeginSlot;
					if (currentSlot != lastSetSlot)
					{
						lastSetSlot = currentSlot;

						if (currentSlot > this._firstSlot)
							cellStartToPageStart = shm.GetSizeHolder(this._firstSlot, currentSlot - this._firstSlot).Size;
						else
							cellStartToPageStart = 0.0;
					}

					// If we're supposed to be filling the page width then set the extent of any cell that ended on the last slot
					// overall of the page to fill the length of the page
					if (extendEndingFieldsToFill && pfi.EndSlot == this._lastSlot)
						pfi.InitializeExtent(this._overallPanelExtent - cellStartToPageStart);

					pfi.InitializeOffset(cellStartToPageStart);

					// ExtentUsed is the farthest end of any field on the page, measured from
					// the page start.
					this._extentUsed = Math.Max(this._extentUsed, cellStartToPageStart + pfi.Extent);

					this._finalFieldInfos.Add(pfi.Field, pfi);
					// Dictionary.Add throws if a field is already present, so each field may be
					// placed on only one page. Too-large fields are not added here.
					allFields.Add(pfi.Field, pfi);
				}

				// Slot extents are indexed by slot minus FirstSlot and cover FirstSlot through
				// LastSlot inclusive.
				this._slotExtents = new double[this._lastSlot - this._firstSlot + 1];
				double totalSlotExtent = 0.0;
				for (int i = 0, count = this._slotExtents.Length; i < count; i++)
				{
					double slotExtent = shm.GetSizeHolder(this._firstSlot + i, 1).Size;
					this._slotExtents[i] = slotExtent;
					totalSlotExtent += slotExtent;
				}

				// If the page doesn't have enough cells to fit the overall panel extent them adjust
				// the extent of the last cell to fill the page; otherwise a scrunched last cell
				// will be rendered.
				//
				if (extendEndingFieldsToFill)
					this._slotExtents[this._slotExtents.Length - 1] += Math.Max(0, this._overallPanelExtent - totalSlotExtent);

				foreach (PageFieldInfo tooBigPfi in fieldsTooLargeToFit)
				{
					int tooBigBeginSlot = tooBigPfi.BeginSlot;
					if (tooBigBeginSlot == this._firstSlot)
					{
						cellStartToPageStart = 0.0;
					}
					else if (tooBigBeginSlot > this._firstSlot)
					{
						if (tooBigBeginSlot > this._lastSlot)
							continue;
						cellStartToPageStart = shm.GetSizeHolder(this._firstSlot, tooBigBeginSlot - this._firstSlot).Size;
					}
					else
					{
						if (tooBigPfi.EndSlot < this._firstSlot)
							continue;
						// The field started on an earlier page, so its offset is negative. For
						// example, if it starts at slot 2, the page starts at slot 4, and slots 2
						// and 3 are 50 each, the offset is -100.
						cellStartToPageStart = -shm.GetSizeHolder(tooBigBeginSlot, this._firstSlot - tooBigBeginSlot).Size;
					}

					// A fresh PageFieldInfo is made for each page because InitializeOffset throws
					// once an offset has been set, and each page needs its own offset.
					PageFieldInfo pfi = new PageFieldInfo(tooBigPfi.Extent, tooBigPfi.BeginSlot, tooBigPfi.EndSlot, tooBigPfi.Field);
					pfi.InitializeOffset(cellStartToPageStart);
					this._finalFieldInfos.Add(tooBigPfi.Field, pfi);
					this._fieldInfos.Add(pfi);

					this._extentUsed = Math.Max(this._extentUsed, cellStartToPageStart + pfi.Extent);
				}

				// Create a read only collection so that FieldInfos list doesn't get altered after
				// offsets have been initialized.
				this._fieldInfos = new ReadOnlyCollection<PageFieldInfo>(this._fieldInfos);
			}

			internal void RemoveFieldInfo(PageFieldInfo pfi)
			{
				this._fieldInfos.Remove(pfi);
			}

			internal void RefreshFirstAndLastSlots()
			{
				this._firstSlot = -1;
				this._lastSlot = -1;

				for (int i = 0, count = this._fieldInfos.Count; i < count; i++)
				{
					PageFieldInfo pfi = this._fieldInfos[i];
					this.UpdateFirstAndLastSlots(pfi);
				}
			}

			private void UpdateFirstAndLastSlots(PageFieldInfo pfi)
			{
				if (this._firstSlot < 0 || this._firstSlot > pfi.BeginSlot)
					this._firstSlot = pfi.BeginSlot;
				if (pfi.EndSlot > this._lastSlot)
					this._lastSlot = pfi.EndSlot;
			}

			/// <summary>
			/// Returns the amount of extent used by the page. Used to determin the extent to use
			/// when caculating the scrollable height.
			/// </summary>
			internal double ExtentUsed
			{
				get { return this._extentUsed; }
			}

			/// <summary>
			/// Returns the number of fields on the page.
			/// </summary>
			internal int FieldCount
			{
				get { return this._fieldInfos.Count; }
			}

			internal int FirstSlot
			{
				get { return this._firstSlot; }
			}

			internal int LastSlot
			{
				get { return this._lastSlot; }
			}

			/// <summary>
			/// Returns the extent of the portion of the overall panel used for the page.
			/// </summary>
			internal double OverallPanelExent
			{
				get { return this._overallPanelExtent; }
			}

			internal IList<PageFieldInfo> FieldInfos
			{
				get { return this._fieldInfos; }
			}
		}

		#endregion //PageInfo Class

		#region PageFieldInfo Class

		internal class PageFieldInfo
		{
			private double _extent;
			private Field _field;
			private int _beginSlot;
			private int _endSlot;
			/// <summary>
			/// NaN means the offset is not set yet, and both initializers check for it.
			/// </summary>
			private double _offset = double.NaN;

			internal PageFieldInfo(double extent, int beginSlot, int endSlot, Field fld)
			{
				this._extent = extent;
				this._beginSlot = beginSlot;
				this._endSlot = endSlot;
				this._field = fld;
			}

			internal void InitializeOffset(double offset)
			{
				if (!double.IsNaN(this._offset))
					throw new System.InvalidOperationException();
				this._offset = offset;
			}

			internal void InitializeExtent(double extent)
			{
				if (!double.IsNaN(this._offset))
					throw new System.InvalidOperationException();
				this._extent = extent;
			}

			internal int BeginSlot
			{
				get { return this._beginSlot; }
			}

			internal int EndSlot
			{
				get { return this._endSlot; }
			}

			internal double Extent
			{
				get { return this._extent; }
			}

			internal Field Field
			{
				get { return this._field; }
			}

			internal double Offset
			{
				get { return this._offset; }
			}
		}

		#endregion //PageFieldInfo Class

	}
	#endregion //ReportLayoutInfo Class
}
