/*
 * Redraws the background of a timeline region on a Canvas taken from the control template: first
 * stripe rectangles for each stripe group of the axis, then minor and major grid line marks. Each
 * pass asks the timeline's axis for interval times, maps them to window pixel positions, and
 * stretches each element to the control's full height. ArrangeElements rebuilds everything from
 * scratch, so Timeline must be set and the template applied before it is called.
 */
using System;

using System.Collections.Generic;



using System.Windows;

using System.Windows.Controls;

using System.Windows.Resources;





namespace Infragistics.Silverlight.Timeline

{
	/// <summary>

	/// Control which is used to display grid lines and background fills

	/// in regions of the timeline when least one timeline displays multiple

	/// element types in separate rows.

	/// </summary>

	[TemplatePart( Name = GridCanvasElementName, Type = typeof( Canvas ) )]

	public class GridArea : Control

	{

		#region Constants

		private const string GridCanvasElementName = "GridCanvasElement";

		#endregion Constants



		#region Member variables



		private Canvas _canvas;

		private XamWebTimeline _timeline;



		#endregion Member variables



		#region Constructor



		/// <summary>

		/// Default constructor of the GridArea class.

		/// </summary>

		public GridArea()

		{

			this.DefaultStyleKey = typeof( GridArea );

		}



		#endregion Constructor



		#region Properties



		internal Canvas Canvas

		{

			get

			{

				return _canvas;

			}

			set

			{

				_canvas = value;

			}

		}



		internal XamWebTimeline Timeline

		{

			get

			{

				return _timeline;

			}

			set

			{

				_timeline = value;

			}

		}



		#endregion Properties



		#region Methods



		/// <summary>

		/// Called when applying a template to this element.

		/// </summary>



		public override void OnApplyTemplate()

		{

			base.OnApplyTemplate();



			// Stays null if the template has no part with this name, and ArrangeElements would
			// then fail on Canvas.
			Canvas = GetTemplateChild( GridCanvasElementName ) as Canvas;

		}



		internal void ArrangeElements()

		{

			// Old marks and stripes are dropped so repeated arranges don't pile up elements.
			Canvas.Children.Clear();



			// Stripes are added first so the grid lines added after them sit above them in the
			// Canvas.
			DrawStripes( Timeline.Axis );

			DrawGridlines( Timeline.Axis );

		}



		private void DrawGridlines( Axis axis )

		{

			double gridTime;



			#region Draw Minor Gridlines



			if ( axis.ShowMinorGridLines )

			{

				foreach ( var it in GetMinorGridLineIntervals( axis ) )

				{

					gridTime = ( double )it;



					// Times outside the visible window are skipped, so only on-screen lines get
					// elements.
					if ( ( gridTime < axis.WindowMinimum ) || ( gridTime > axis.WindowMaximum ) )

						continue;



					Mark mark = new Mark();



					mark.Style = axis.MinorGridLineStyle;

					Canvas.Children.Add( mark );



					mark.Height = ActualHeight;



					double x = axis.GetWindowBasedPosition( gridTime );

					// Centers the mark on its time when a width is set; for example, position 100
					// with width 4 gives a left of 98.
					if ( !double.IsNaN( mark.Width ) )

						x -= mark.Width / 2;



					Canvas.SetLeft( mark, x );

				}

			}



			#endregion Draw Minor Gridlines



			#region Draw Major Gridlines



			if ( axis.ShowMajorGridLines )

			{

				foreach ( var it in GetMajorGridLineIntervals( axis ) )

				{

					gridTime = ( double )it;



					if ( ( gridTime < axis.WindowMinimum ) || ( gridTime > axis.WindowMaximum ) )

						continue;



					Mark mark = new Mark();



					mark.Style = axis.MajorGridLineStyle;

					Canvas.Children.Add( mark );



					mark.Height = ActualHeight;



					double x = axis.GetWindowBasedPosition( gridTime );

					if ( !double.IsNaN( mark.Width ) )

						x -= mark.Width / 2;



					Canvas.SetLeft( mark, x );

				}

			}



			#endregion Draw Major Gridlines

		}



		private void DrawStripes( Axis axis )

		{

			double position0 = axis.GetWindowBasedPosition( 0 );



			foreach ( var stripeGroup in axis.Stripes )

			{

				double width;



				// A missing or zero width falls back to one axis unit.
				if ( double.IsNaN( stripeGroup.Width ) || ( stripeGroup.Width == 0 ) )

					width = Math.Abs( axis.GetWindowBasedPosition( axis.ActualUnit ) - position0 );

				else

					width = Math.Abs( axis.GetWindowBasedPosition( stripeGroup.Width ) - position0 );



				foreach ( var it in GetStripeIntervals( axis, stripeGroup ) )

				{

					double stripeTime = ( double )it;

					double x1 = axis.GetWindowBasedPosition( stripeTime );

					double x2 = x1 + width;



					// Skips stripes that end left of the view or start after the window maximum;
					// partly visible stripes are kept.
					if ( ( x2 < 0 ) || ( stripeTime > axis.WindowMaximum ) )

						continue;



					Stripe stripe = new Stripe();



					stripe.Fill = stripeGroup.Fill;

					stripe.Stroke = stripeGroup.Stroke;

					stripe.StrokeThickness = stripeGroup.StrokeThickness;

					stripe.Style = stripeGroup.Style;



					Canvas.SetLeft( stripe, x1 );

					stripe.Width = width;

					stripe.Height = ActualHeight;



					Canvas.Children.Add( stripe );

				}

			}

		}



		#region Interval calculations



		private static IEnumerable<double> GetMajorGridLineIntervals( Axis axis )

		{

			// A throwaway Mark takes the style only so the Unit the style sets can be read.
			Mark mark = new Mark();



			mark.Style = axis.MajorGridLineStyle;



			// With no Unit in the style, major lines fall on every axis unit.
			double gridLineInterval = ( mark.Unit != 0 ) ? mark.Unit : axis.ActualUnit;



			return axis.GetIntervals( gridLineInterval );

		}



		private static IEnumerable<double> GetMinorGridLineIntervals( Axis axis )

		{

			Mark mark = new Mark();



			mark.Style = axis.MinorGridLineStyle;



			// With no Unit in the style, minor lines fall every half unit; for example, ActualUnit
			// 10 gives lines every 5.
			double gridLineInterval = ( mark.Unit != 0 ) ? mark.Unit : axis.ActualUnit / 2;



			return axis.GetIntervals( gridLineInterval );

		}



		private static IEnumerable<double> GetStripeIntervals( Axis axis, StripeGroup stripeGroup )

		{

			// With no Unit set on the group, stripes repeat every two units; for example,
			// ActualUnit 10 gives a stripe every 20.
			double stripeInterval = ( stripeGroup.Unit != 0 ) ? stripeGroup.Unit : 2 * axis.ActualUnit;



			return axis.GetIntervals( stripeInterval );

		}



		#endregion Interval calculations



		#endregion Methods

	}

}
