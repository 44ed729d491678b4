/*
 * Saves each field layout's user customizations as XML and puts loaded ones back on the layouts.
 * The saved document has a Customizations root with one FieldLayout element per layout, matched by
 * key. Each child element of a layout is a Sort, Extent, Position or Summary entry naming its
 * field. Loading keeps the new root element, forgets which layouts were served and applies at
 * once; ApplyCustomizations can run again later and serves each layout once, after its fields are
 * initialized. Clearing resets the live layouts and also strips the matching elements from the
 * held XML, so a later apply cannot bring them back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Saves the user's customizations of each field layout (sorting and grouping, field extents,
	/// field positions, summaries) as XML, and applies loaded ones to the layouts as their fields
	/// get initialized.
	/// </summary>
	internal class CustomizationsManager
	{
		#region Member Variables

		private DataPresenterBase _presenter;
		/// <summary>
		/// The root element of the last loaded document; while it is null, ApplyCustomizations does
		/// nothing.
		/// </summary>
		private XmlElement _customizations;
		/// <summary>
		/// Layouts that have already had the loaded customizations applied; emptied on each load so
		/// that a new document reaches every layout again.
		/// </summary>
		private List<FieldLayout> _appliedLayouts = new List<FieldLayout>();

		#endregion // Member Variables

		#region Constructor

		internal CustomizationsManager(DataPresenterBase presenter)
		{
			_presenter = presenter;
		}

		#endregion // Constructor

		#region Methods

		/// <summary>
		/// Applies the loaded customizations to each layout whose fields are initialized and that
		/// did not get them yet.
		/// </summary>
		internal void ApplyCustomizations()
		{
			FieldLayoutCollection layouts = _presenter.FieldLayoutsIfAllocated;

			if (null == _customizations || null == layouts)
				return;

			foreach (FieldLayout fieldLayout in layouts)
			{
				// A layout whose fields are not initialized yet is not recorded, so a later call
				// applies to it. A recorded layout is never served again, even when no element
				// matched it.
				if (!fieldLayout.AreFieldsInitialized || _appliedLayouts.Contains(fieldLayout))
					continue;

				_appliedLayouts.Add(fieldLayout);

				// Every FieldLayout element with a matching key is applied, so duplicate keys are
				// applied in document order.
				foreach (XmlElement layoutElement in _customizations.SelectNodes("FieldLayout"))
				{
					if (layoutElement.GetAttribute("Key") == GetLayoutKey(fieldLayout))
						Apply(fieldLayout, layoutElement);
				}
			}
		}

		/// <summary>
		/// Resets the given kinds of customizations of every layout, and drops them from the
		/// loaded ones.
		/// </summary>
		internal void ClearCustomizations(CustomizationType customizations)
		{
			FieldLayoutCollection layouts = _presenter.FieldLayoutsIfAllocated;

			if (null != layouts)
			{
				foreach (FieldLayout fieldLayout in layouts)
				{
					// sorting, extents and dragged positions are cleared by the layout itself (the
					// fields' own Row and Column are settings, not customizations)
					fieldLayout.ClearCustomizations(customizations);

					// Summaries are only cleared where the collection already exists, which avoids
					// allocating an empty one.
					if (0 != (customizations & CustomizationType.Summaries) && null != fieldLayout.SummaryDefinitionsIfAllocated)
						fieldLayout.SummaryDefinitionsIfAllocated.Clear();

					foreach (Field field in fieldLayout.Fields)
					{
						// Clearing FieldPosition also unfixes every field, while the layout's own
						// ClearCustomizations above handles the dragged positions.
						if (0 != (customizations & CustomizationType.FieldPosition))
							field.SetFixedLocation(FixedFieldLocation.Scrollable);
					}

					// Templates are regenerated for every layout, whatever kinds were cleared.
					fieldLayout.InvalidateGeneratedStyles(true, false);
				}
			}

			if (null != _customizations)
			{
				foreach (string name in GetElementNames(customizations))
				{
					// The matches are copied into a list before any is removed, so the removals do
					// not disturb the enumeration of the selected nodes.
					foreach (XmlNode node in new List<XmlNode>(EnumerateNodes(_customizations.SelectNodes("FieldLayout/" + name))))
						node.ParentNode.RemoveChild(node);
				}
			}
		}

		internal void LoadCustomizations(Stream stream)
		{
			XmlDocument document = new XmlDocument();
			// If the stream does not hold well-formed XML, Load throws before the held
			// customizations are replaced.
			document.Load(stream);

			this.Load(document);
		}

		internal void LoadCustomizations(string customizations)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(customizations);

			this.Load(document);
		}

		internal void SaveCustomizations(Stream stream)
		{
			this.CreateDocument().Save(stream);
		}

		internal string SaveCustomizations()
		{
			return this.CreateDocument().OuterXml;
		}

		#endregion // Methods

		#region Private Methods

		private static void Apply(FieldLayout fieldLayout, XmlElement layoutElement)
		{
			FieldCollection fields = fieldLayout.Fields;
			XmlNodeList sorts = layoutElement.SelectNodes("Sort");

			// When the element has Sort entries, the layout's current sorting is replaced rather
			// than added to; with none, the current sorting stays.
			if (sorts.Count > 0)
				fieldLayout.SortedFields.Clear();

			foreach (XmlElement element in layoutElement.ChildNodes)
			{
				int index = fields.IndexOf(element.GetAttribute("Field"));

				// Elements whose Field attribute names no field of this layout are skipped.
				if (index < 0)
					continue;

				Field field = fields[index];

				switch (element.Name)
				{
					case "Sort":
						FieldSortDescription description = new FieldSortDescription();
						description.Field = field;
						// A missing or unknown Direction name makes Enum.Parse throw.
						description.Direction = (ListSortDirection)Enum.Parse(typeof(ListSortDirection), element.GetAttribute("Direction"));
						description.IsGroupBy = XmlConvert.ToBoolean(element.GetAttribute("GroupBy"));
						fieldLayout.SortedFields.Add(description);
						break;
					case "Extent":
						Field.FieldResizeInfo extent = field.ExplicitResizeInfo;
						extent.CellWidth = XmlConvert.ToDouble(element.GetAttribute("CellWidth"));
						extent.CellHeight = XmlConvert.ToDouble(element.GetAttribute("CellHeight"));
						extent.LabelWidth = XmlConvert.ToDouble(element.GetAttribute("LabelWidth"));
						extent.LabelHeight = XmlConvert.ToDouble(element.GetAttribute("LabelHeight"));
						break;
					case "Position":
						// a dragged position goes back among the layout's drag positions
						if (element.HasAttribute("Row"))
						{
							if (null == fieldLayout._dragFieldLayoutInfo)
								fieldLayout._dragFieldLayoutInfo = new Dictionary<Field, ItemLayoutInfo>();

							fieldLayout._dragFieldLayoutInfo[field] = new ItemLayoutInfo(
								XmlConvert.ToInt32(element.GetAttribute("Column")), XmlConvert.ToInt32(element.GetAttribute("Row")),
								XmlConvert.ToInt32(element.GetAttribute("ColumnSpan")), XmlConvert.ToInt32(element.GetAttribute("RowSpan")));
						}
						FixedFieldLocation location = (FixedFieldLocation)Enum.Parse(typeof(FixedFieldLocation), element.GetAttribute("Fixed"));
						// A saved fixed location is applied only if the layout's settings allow it
						// now; otherwise the field keeps its current location.
						if (field.IsFixedLocationAllowed(location))
							field.SetFixedLocation(location);
						break;
					case "Summary":
						SummaryCalculator calculator = GetCalculator(element.GetAttribute("Calculator"));
						// Calculator names not among the registered calculators are ignored, and a
						// summary already present for the same field and calculator is not added
						// twice.
						if (null != calculator && !HasSummary(fieldLayout, field.Name, calculator))
						{
							SummaryDefinition summary = new SummaryDefinition();
							summary.SourceFieldName = field.Name;
							summary.Calculator = calculator;
							fieldLayout.SummaryDefinitions.Add(summary);
						}
						break;
				}
			}

			// The layout's templates are regenerated once, after all of its elements have been
			// applied.
			fieldLayout.InvalidateGeneratedStyles(true, false);
		}

		private XmlDocument CreateDocument()
		{
			XmlDocument document = new XmlDocument();
			XmlElement root = document.CreateElement("Customizations");
			document.AppendChild(root);

			FieldLayoutCollection layouts = _presenter.FieldLayoutsIfAllocated;

			if (null == layouts)
				return document;

			foreach (FieldLayout fieldLayout in layouts)
			{
				XmlElement layoutElement = document.CreateElement("FieldLayout");
				layoutElement.SetAttribute("Key", GetLayoutKey(fieldLayout));
				root.AppendChild(layoutElement);

				// Checking HasSortedFields first leaves a layout without sorting with no Sort
				// elements.
				if (fieldLayout.HasSortedFields)
				{
					foreach (FieldSortDescription description in fieldLayout.SortedFields)
						AddElement(layoutElement, "Sort", description.Field, "Direction", description.Direction.ToString(), "GroupBy", XmlConvert.ToString(description.IsGroupBy));
				}

				foreach (Field field in fieldLayout.Fields)
				{
					Field.FieldResizeInfo extent = field.ExplicitResizeInfoIfAllocated;

					// Extents are written only for fields whose explicit resize info has been
					// allocated.
					if (null != extent)
						AddElement(layoutElement, "Extent", field,
							"CellWidth", XmlConvert.ToString(extent.CellWidth), "CellHeight", XmlConvert.ToString(extent.CellHeight),
							"LabelWidth", XmlConvert.ToString(extent.LabelWidth), "LabelHeight", XmlConvert.ToString(extent.LabelHeight));

					ItemLayoutInfo position = null;

					if (null != fieldLayout._dragFieldLayoutInfo)
						fieldLayout._dragFieldLayoutInfo.TryGetValue(field, out position);

					// Every field gets a Position element carrying Fixed, but only a dragged field
					// gets the grid values. For example, an undragged, unfixed field is written as
					// just Field and Fixed="Scrollable".
					if (null != position)
						AddElement(layoutElement, "Position", field, "Row", XmlConvert.ToString(position.Row), "Column", XmlConvert.ToString(position.Column),
							"RowSpan", XmlConvert.ToString(position.RowSpan), "ColumnSpan", XmlConvert.ToString(position.ColumnSpan), "Fixed", field.FixedLocation.ToString());
					else
						AddElement(layoutElement, "Position", field, "Fixed", field.FixedLocation.ToString());
				}

				if (null != fieldLayout.SummaryDefinitionsIfAllocated)
				{
					foreach (SummaryDefinition summary in fieldLayout.SummaryDefinitionsIfAllocated)
					{
						int index = fieldLayout.Fields.IndexOf(summary.SourceFieldName);

						// Summaries whose source field is not in the layout, or that have no
						// calculator, are not saved.
						if (index >= 0 && null != summary.Calculator)
							AddElement(layoutElement, "Summary", fieldLayout.Fields[index], "Calculator", summary.Calculator.Name);
					}
				}
			}

			return document;
		}

		private static void AddElement(XmlElement parent, string name, Field field, params string[] attributes)
		{
			XmlElement element = parent.OwnerDocument.CreateElement(name);
			element.SetAttribute("Field", field.Name);

			// Attributes arrive as name and value pairs. For example, "Direction", "Ascending",
			// "GroupBy", "true" sets two attributes.
			for (int i = 0; i < attributes.Length; i += 2)
				element.SetAttribute(attributes[i], attributes[i + 1]);

			parent.AppendChild(element);
		}

		private static IEnumerable<XmlNode> EnumerateNodes(XmlNodeList nodes)
		{
			foreach (XmlNode node in nodes)
				yield return node;
		}

		private static SummaryCalculator GetCalculator(string name)
		{
			foreach (SummaryCalculator calculator in SummaryCalculator.RegisteredCalculators)
			{
				if (calculator.Name == name)
					return calculator;
			}

			return null;
		}

		private static IEnumerable<string> GetElementNames(CustomizationType customizations)
		{
			if (0 != (customizations & CustomizationType.GroupingAndSorting))
				yield return "Sort";
			if (0 != (customizations & CustomizationType.FieldExtent))
				yield return "Extent";
			if (0 != (customizations & CustomizationType.FieldPosition))
				yield return "Position";
			if (0 != (customizations & CustomizationType.Summaries))
				yield return "Summary";
		}

		/// <summary>
		/// A layout is known by its key, or by its position when it has none.
		/// </summary>
		private static string GetLayoutKey(FieldLayout fieldLayout)
		{
			// For example, a layout with no key at index 2 is saved and matched as "#2".
			return null != fieldLayout.Key ? fieldLayout.Key.ToString() : "#" + fieldLayout.Index;
		}

		internal static bool HasSummary(FieldLayout fieldLayout, string fieldName, SummaryCalculator calculator)
		{
			foreach (SummaryDefinition summary in fieldLayout.SummaryDefinitions)
			{
				if (summary.SourceFieldName == fieldName && summary.Calculator == calculator)
					return true;
			}

			return false;
		}

		private void Load(XmlDocument document)
		{
			_customizations = document.DocumentElement;
			// Clearing the applied list makes the new document apply to every layout whose fields
			// are initialized, including ones served from an earlier document.
			_appliedLayouts.Clear();

			this.ApplyCustomizations();
		}

		#endregion // Private Methods
	}
}
