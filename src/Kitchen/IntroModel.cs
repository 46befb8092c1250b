/*
 * Drives the intro screen's state. It picks a random hint index from a localized count and
 * publishes a progress value through OnChanged. setProgressSource stores an async process and a
 * from–to range and publishes a starting value. Tick then maps the process's progress into that
 * range while the process is not done. init and setProgressSource must run before the first Tick,
 * because Tick reads the stored process.
 */
using UnityEngine;

namespace Kitchen
{
    using System;
    using Engine;
    using Engine.Localization;
    using Zenject;


    public class IntroModel : IIntroModel
    {
        public const string FIELD_PROGRESS = "progress";
        public const string FIELD_HINT = "hint";

        private readonly ILocalization _localization;
        private readonly ILog _log;
        private readonly IRandom _random;

        private AsyncProcess _progressSource;

        private float _totalFrom;
        private float _totalTo;
        public Action<string, object, object> OnChanged { get; set; }


        private float _progress;

        public int hint { get; private set; }

        public IntroModel(ILocalization localization, ILog log, IRandom random)
        {
            _localization = localization;
            _log = log;
            _random = random;
        }

        public void init()
        {
            initHint();
            WindowModelHelper.safeCall(OnChanged, FIELD_HINT, 0, hint);
        }

        private void initHint()
        {
            // If the localized count is not an integer, the error is logged and a count of 0 is
            // used, so hint becomes _random.Range(0, 0).
            if (!int.TryParse(_localization["HINT_PRELOADER_COUNT"], out var hintCount))
            {
                _log.logErrorFormat("hintCount no parsed");
                hintCount = 0;
            }

            hint = _random.Range(0, hintCount);
        }

        public void setProgressSource(AsyncProcess progressSource, float from, float to)
        {
            _progressSource = progressSource;
            _totalFrom = from;
            _totalTo = to;
            if (to > from)
            {
                // Publishes the larger bound scaled by 100 and truncated, e.g. from 0.2 and to 0.6
                // give 60; when to is not greater than from, from is used instead.
                progress = (int)(to * 100);
            }
            else
            {
                progress = (int)(from * 100);
            }
            
        }

        public float progress
        {
            get => _progress;
            private set
            {
                _progress = value;
                // Every assignment raises FIELD_PROGRESS, and the old-value slot carries
                // _totalFrom rather than the previous progress.
                WindowModelHelper.safeCall(OnChanged, FIELD_PROGRESS, _totalFrom, _progress);
            }
        }

        public void Tick()
        {
            Debug.Log("TICK");
            // Nothing is published once the process reports done, so progress keeps its last
            // value; e.g. bounds 0.2 and 0.6 with process progress 0.5 give Lerp 0.4, and an
            // unchanged value raises no event.
            if( _progressSource.isDone==false){
                var animatedProgress = Mathf.Lerp(_totalFrom, _totalTo, _progressSource.progress);

                if (progress != animatedProgress)
                {
                    progress = animatedProgress;
                }
            }
        }

        public void destroy()
        {
        }
        public void closeByTap()
        {
        }
    }
}
