// Stand-in for Xamarin.Controls.SignaturePadView: holds the strokes drawn on it (the host's `sign` command) and renders them into a bitmap.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.Widget;
using Bitmap = Android.Graphics.Bitmap;
using Color = Android.Graphics.Color;

namespace Xamarin.Controls
{
	public partial class SignaturePadView : RelativeLayout, ISignatureSurface
	{
		private const int Margin = 5;
		private const int StrokeRadius = 1;
		private readonly List<PointF[]> _strokes = new List<PointF[]>();

		public SignaturePadView(Context context) : base(context)
		{
		}

		public Color StrokeColor { get; set; } = Color.Black;

		public bool IsBlank => _strokes.Count == 0;

		public void AddStroke(PointF[] points) => _strokes.Add(points);

		public void Clear() => _strokes.Clear();

		/// <summary>
		/// The strokes on a transparent picture: cropped to them (plus a margin) or as drawn from the pad's corner.
		/// The aspect ratio is always kept, since the picture is not scaled.
		/// </summary>
		public Bitmap GetImage(bool shouldCrop = true, bool keepAspectRatio = true)
		{
			if (IsBlank)
				return null;
			var all = _strokes.SelectMany(s => s).ToArray();
			var left = shouldCrop ? all.Min(p => p.X) - Margin : 0;
			var top = shouldCrop ? all.Min(p => p.Y) - Margin : 0;
			var width = (int)Math.Ceiling(all.Max(p => p.X) - left + Margin) + 1;
			var height = (int)Math.Ceiling(all.Max(p => p.Y) - top + Margin) + 1;
			var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
			foreach (var stroke in _strokes)
			{
				for (var i = 0; i < stroke.Length; i++)
				{
					var from = stroke[i];
					var to = i + 1 < stroke.Length ? stroke[i + 1] : from;
					var steps = (int)Math.Ceiling(Math.Max(Math.Abs(to.X - from.X), Math.Abs(to.Y - from.Y))) + 1;
					for (var step = 0; step <= steps; step++)
					{
						var x = (int)Math.Round(from.X + (to.X - from.X) * step / steps - left);
						var y = (int)Math.Round(from.Y + (to.Y - from.Y) * step / steps - top);
						for (var dx = -StrokeRadius; dx <= StrokeRadius; dx++)
							for (var dy = -StrokeRadius; dy <= StrokeRadius; dy++)
								if (x + dx >= 0 && y + dy >= 0 && x + dx < width && y + dy < height)
									bitmap.SetPixel(x + dx, y + dy, StrokeColor);
					}
				}
			}
			return bitmap;
		}
	}
}
