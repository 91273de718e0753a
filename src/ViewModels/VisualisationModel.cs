using CommunityToolkit.Mvvm.ComponentModel;
using SolmeRel.Modules;
using System;
using System.Windows;
using System.Windows.Media;
using Unosquare.FFME;
using Unosquare.FFME.Common;

namespace SolmeRel.ViewModels
{
    public partial class VisualisationModel : AttachedViewModel
    {
        #region Properties

        [ObservableProperty]
        private TimeSpan? playTimeSpan;

        [ObservableProperty]
        private AudioMeter? m_AudioMeter;

        #endregion



        #region Fields

        private DateTime playStartTime;

        private long m_UpdateTick;

        private readonly Action<MediaOpenedEventArgs> m_OnMediaChanged;
        private readonly Action<RenderingVideoEventArgs> m_OnRenderingVideo;
        private readonly Action m_OnMediaClosed;

        #endregion



        #region Constructors

        /// <summary>
        /// These are static events, so each instance stays subscribed until the handlers are
        /// removed. The handlers reach the instance through a weak reference, so a discarded
        /// model is collected and its finalizer removes them.
        /// </summary>
        public VisualisationModel(RootViewModel model) : base(model)
        {
            var self = new WeakReference<VisualisationModel>(this);
            m_OnMediaChanged = args => { if (self.TryGetTarget(out var it)) it.MediaManager_OnMediaChanged(args); };
            m_OnRenderingVideo = args => { if (self.TryGetTarget(out var it)) it.MediaManager_RenderingVideo(args); };
            m_OnMediaClosed = () => { if (self.TryGetTarget(out var it)) it.MediaManager_OnMediaClosed(); };
            MediaManager.OnMediaChanged += m_OnMediaChanged;
            MediaManager.OnMediaRenderingVideo += m_OnRenderingVideo;
            MediaManager.OnMediaClosed += m_OnMediaClosed;
        }

        ~VisualisationModel()
        {
            MediaManager.OnMediaChanged -= m_OnMediaChanged;
            MediaManager.OnMediaRenderingVideo -= m_OnRenderingVideo;
            MediaManager.OnMediaClosed -= m_OnMediaClosed;
        }

        #endregion



        #region Methods

        /// <summary>
        /// The audio meter is made once, when the window has loaded, on the UI thread that draws it.
        /// </summary>
        internal override void OnApplicationLoaded()
        {
            AudioMeter = new AudioMeter
            {
                MeterBrush = new LinearGradientBrush(new GradientStopCollection
                {
                    new GradientStop(Colors.LimeGreen, 0),
                    new GradientStop(Colors.Yellow, 0.7),
                    new GradientStop(Colors.Red, 1),
                }, 0)
            };
        }

        private void MediaManager_OnMediaClosed()
        {
            Reset();
        }

        private void MediaManager_OnMediaChanged(MediaOpenedEventArgs args)
        {
            Reset();
        }

        /// <summary>
        /// Both opening new media and closing it restart the clock from zero, so the shown time
        /// counts from the latest open or close.
        /// </summary>
        private void Reset()
        {
            playStartTime = DateTime.Now;

            PlayTimeSpan = TimeSpan.FromSeconds(0);
        }

        private void MediaManager_RenderingVideo(RenderingVideoEventArgs args)
        {
            DateTime now = DateTime.Now;

            // PlayTimeSpan changes at most once a second however fast frames render.
            if (now.Ticks - m_UpdateTick >= TimeSpan.TicksPerSecond)
            {
                m_UpdateTick = now.Ticks;

                // Elapsed wall-clock time since the last reset, not the media position.
                PlayTimeSpan = now - playStartTime;
            }
        }

        #endregion

    }
}
