/*
 * Draws a two-bar stereo level meter into a bitmap from audio rendered by the FFME media manager.
 * A static handler, subscribed while any meter is attached, splits each interleaved buffer into
 * left and right arrays shared by all meters and reduces each array to one level under a lock.
 * Each enabled meter's own handler paints both bars from those shared levels on the application
 * dispatcher. Media changes or closes reset the shared levels and clear the bitmap.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Unosquare.FFME;
using Unosquare.FFME.Common;


namespace SolmeRel.Modules
{
	public sealed partial class AudioMeter : ObservableObject
	{
		/// <summary>
		/// Serves as the bitmap DPI and as the factor on each sample level; drawing divides it back
		/// out, so it does not change bar width.
		/// </summary>
		private const double DPI = 48;
		private const double DrawVuMeterScaleFactor = 16.0;


		[ObservableProperty] private RenderTargetBitmap m_bitmap;

		private readonly static object drawLock = new();

		private static double[] drawVuMeterLeftSamples, drawVuMeterRightSamples;
		private static double drawVuMeterLeftValue = 0, drawVuMeterRightValue = 0;

		private DrawingVisual drawingVisual;

		/// <summary>
		/// Counts attached meters across instances, so the shared handler is subscribed once, by
		/// the first meter, and removed when the count falls to zero.
		/// </summary>
		private static int m_totalMeters;
		private bool m_attached;

		private readonly Action<RenderingAudioEventArgs> m_renderingAudio;
		private readonly Action<MediaOpenedEventArgs> m_mediaChanged;
		private readonly Action m_mediaClosed;

		/// <summary>
		/// m_internalBrush is a working copy whose gradient offsets are rewritten every frame,
		/// leaving the caller's brush untouched.
		/// </summary>
		private LinearGradientBrush m_MeterBrush, m_internalBrush;
		public LinearGradientBrush MeterBrush
		{
			get => m_MeterBrush;
			set
			{
				if (SetProperty(ref m_MeterBrush, value))
					m_internalBrush = m_MeterBrush?.Clone();
			}
		}

		private bool m_swapSides;
		public bool SwapSides
		{
			get => m_swapSides;
			set => SetProperty(ref m_swapSides, value);
		}

		private bool m_enabled;
		public bool Enabled
		{
			get => m_enabled;
			set
			{
				if (SetProperty(ref m_enabled, value))
				{
					if (value) AttachEvents();
					else DetachEvents();
				}
			}
		}

		public AudioMeter(bool enabled, RenderTargetBitmap bitmap = null)
		{
			Bitmap = bitmap ?? new(2048, 40, DPI, DPI, PixelFormats.Pbgra32);
			drawingVisual = new();

			// The static media events reach the meter through a weak reference, so a meter that is
			// dropped while enabled is still collected and its finalizer detaches it.
			var self = new WeakReference<AudioMeter>(this);
			m_renderingAudio = args => { if (self.TryGetTarget(out var it)) it.MediaManager_RenderingAudio(args); };
			m_mediaChanged = args => { if (self.TryGetTarget(out var it)) it.MediaManager_OnMediaChanged(args); };
			m_mediaClosed = () => { if (self.TryGetTarget(out var it)) it.MediaManager_OnMediaClosed(); };

			if (enabled)
			{
				m_enabled = true;
				AttachEvents();
			}
		}

		public AudioMeter() : this(true, null) { }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public AudioMeter(RenderTargetBitmap bitmap) : this(true, bitmap) { }
		~AudioMeter() => DetachEvents();


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void Pause() => Enabled = false;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void Play() => Enabled = true;


		private void AttachEvents()
		{
			if (m_attached) return;
			m_attached = true;

			MediaManager.OnMediaRenderingAudio += m_renderingAudio;
			MediaManager.OnMediaChanged += m_mediaChanged;
			MediaManager.OnMediaClosed += m_mediaClosed;
			if (++m_totalMeters == 1)
				MediaManager.OnMediaRenderingAudio += MediaManager_Static_RenderingAudio;
		}


		private void DetachEvents()
		{
			if (!m_attached) return;
			m_attached = false;

			MediaManager.OnMediaRenderingAudio -= m_renderingAudio;
			MediaManager.OnMediaChanged -= m_mediaChanged;
			MediaManager.OnMediaClosed -= m_mediaClosed;

			if (--m_totalMeters <= 0)
				MediaManager.OnMediaRenderingAudio -= MediaManager_Static_RenderingAudio;
		}

		private static void MediaManager_Static_RenderingAudio(RenderingAudioEventArgs args)
		{
			if (drawVuMeterLeftSamples == null || drawVuMeterLeftSamples.Length != args.SamplesPerChannel)
				drawVuMeterLeftSamples = new double[args.SamplesPerChannel];

			if (drawVuMeterRightSamples == null || drawVuMeterRightSamples.Length != args.SamplesPerChannel)
				drawVuMeterRightSamples = new double[args.SamplesPerChannel];

			var isLeft = true;
			var counter = 0;
			var buff = args.RawBuffer;

			// Samples are read as interleaved stereo, one sample width in bytes at a time; counter
			// advances only after a right sample, so with 16-bit audio bytes 0 and 2 fill index 0
			// and bytes 4 and 6 fill index 1.
			for (var i = 0; i < args.BufferLength; i += args.BitsPerSample / 8)
			{
				var v = DPI * Utilities.GetAudioSampleLevel(buff, i);

				if (isLeft)
					drawVuMeterLeftSamples[counter] = v;
				else
					drawVuMeterRightSamples[counter] = v;

				counter += isLeft ? 0 : 1;
				isLeft = !isLeft;
			}

			lock (drawLock)
			{
				var sqrSum = 0.0D;
				for (int i = 0; i < drawVuMeterLeftSamples.Length; i++)
					sqrSum += drawVuMeterLeftSamples[i];

				// Each level is the square root of the mean of the stored values, e.g. four values
				// summing to 16 give sqrt(16 / 4) = 2.
				drawVuMeterLeftValue = Math.Sqrt(1.0 / drawVuMeterLeftSamples.Length * sqrSum);
				sqrSum = 0.0;

				for (int i = 0; i < drawVuMeterRightSamples.Length; i++)
					sqrSum += drawVuMeterRightSamples[i];

				drawVuMeterRightValue = Math.Sqrt(1.0 / drawVuMeterRightSamples.Length * sqrSum);
			}
		}

		private void MediaManager_RenderingAudio(RenderingAudioEventArgs args)
		{
			System.Windows.Application.Current.Dispatcher.Invoke(() =>
			{
				Bitmap.Clear();

				using var drawingContext = drawingVisual.RenderOpen();

				if (m_MeterBrush != null && Bitmap.Width > 0)
				{
					m_internalBrush ??= m_MeterBrush.Clone();
					// Width is 16 × (level / DPI) × bitmap width: on 2048 pixels a ratio of 0.03
					// gives about 983 pixels, and 0.1 gives 3277, which is clamped to 2048.
					var width = DrawVuMeterScaleFactor * ((drawVuMeterLeftValue / DPI) * Bitmap.Width);

					if (width > Bitmap.Width) width = Bitmap.Width;

					// Stop 0 is kept; later stops are stretched by bitmap width over bar width so
					// colours stay tied to positions on the full bitmap, e.g. a stop at 0.5 on a
					// 1024-pixel bar becomes 1.0.
					for (int i = 1; i < m_internalBrush.GradientStops.Count; i++)
						m_internalBrush.GradientStops[i].Offset = (Bitmap.Width * m_MeterBrush.GradientStops[i].Offset) / width;

					// left channel
					drawingContext.DrawRectangle(m_internalBrush, null, new(0, 0, width, (Bitmap.Height * 0.5) - 4));

					width = DrawVuMeterScaleFactor * ((drawVuMeterRightValue / DPI) * Bitmap.Width);

					if (width > Bitmap.Width) width = Bitmap.Width;

					for (int i = 1; i < m_internalBrush.GradientStops.Count; i++)
						m_internalBrush.GradientStops[i].Offset = (Bitmap.Width * m_MeterBrush.GradientStops[i].Offset) / width;

					// right channel
					drawingContext.DrawRectangle(m_internalBrush, null, new(0, Bitmap.Height * 0.5, width, (Bitmap.Height * 0.5) + 4));
				}
			});

			// The visual is rendered into the bitmap only after the first call has closed its
			// drawing context.
			System.Windows.Application.Current.Dispatcher.Invoke(() => Bitmap.Render(drawingVisual));
		}

		private void MediaManager_OnMediaChanged(MediaOpenedEventArgs args) => Reset();
		private void MediaManager_OnMediaClosed() => Reset();

		/// <summary>
		/// Clears the static levels and buffers, so a media change seen by any meter resets what
		/// every meter draws; the next audio event reallocates the buffers.
		/// </summary>
		private void Reset()
		{
			drawVuMeterLeftValue = 0;
			drawVuMeterRightValue = 0;
			drawVuMeterLeftSamples = null;
			drawVuMeterRightSamples = null;
			System.Windows.Application.Current.Dispatcher.Invoke(Bitmap.Clear);
		}
	}
}
