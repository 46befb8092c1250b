/*
 * Base for components that push values from a source object into a UI component of type T on the
 * same GameObject. Start finds the component and the enclosing WindowInfo, subscribes to language
 * changes, runs the initialized hook and then refresh. refresh resolves the source object, applies
 * the binding once and, in listenField mode, subscribes to IObservable change events so that
 * matching field names reapply it. Subclasses supply the field filter and the apply step.
 */
using System;
using Engine;
using Engine.Localization;
using UnityEngine;
using Zenject;

namespace Engine.Bindings
{
    public abstract class UIBinding<T> : MonoBehaviour where T : Component
    {
        /// <summary>
        /// Chooses where the source object comes from; sourceProviderObjectKey is used only when
        /// this is sourceProvider.
        /// </summary>
        public ValueSourceType valueSourceType;
        public UpdateType updateType;
        public string sourceProviderObjectKey;

        protected T _component;
        protected WindowInfo _windowInfo;
        protected object _sourceObject;

        [Inject]
        protected ILog _log;

        [Inject]
        protected ILanguageSource _languageSource;

        /// <summary>
        /// True while OnChanged is attached to the current _sourceObject; it is used to detach
        /// before the source is replaced and on destroy.
        /// </summary>
        private bool _isSubscribed;

        protected abstract bool needToUpdate(string field);
        protected abstract void applyBinding();

        public void Start()
        {
            _component = gameObject.GetComponent<T>();
            _windowInfo = gameObject.GetComponentInParent<WindowInfo>();

            if (_languageSource != null)
            {
                _languageSource.OnChanged += OnLanguageChanged;
            }

            // A missing component or WindowInfo is only logged, and Start still goes on to
            // initialized and refresh.
            if (_component == null)
            {
                _log.logErrorFormat("no {0} component on object: {1}", typeof(T).FullName, Utils.createFullNameOfObject(this));
            }

            if (_windowInfo == null)
            {
                _log.logErrorFormat("no WindowInfo component on object: {0}", Utils.createFullNameOfObject(this));
            }

            initialized();
            refresh();
        }

        /// <summary>
        /// Can be called again after Start. It detaches from the old source first, because
        /// findSourceObject may replace _sourceObject.
        /// </summary>
        public void refresh()
        {
            if (_isSubscribed)
            {
                _isSubscribed = false;
                ((IObservable) _sourceObject).OnChanged -= OnChanged;
            }

            findSourceObject();
            applyBinding();

            // Only IObservable sources in listenField mode are followed; otherwise the UI keeps
            // the value from the last refresh until refresh is called again.
            var ob = _sourceObject as IObservable;
            if (updateType == UpdateType.listenField && ob != null)
            {
                if (_isSubscribed)
                {
                    _isSubscribed = false;
                    ob.OnChanged -= OnChanged;
                }

                ob.OnChanged += OnChanged;
                _isSubscribed = true;
            }
        }

        public void OnDestroy()
        {
            if (_languageSource != null)
            {
                _languageSource.OnChanged -= OnLanguageChanged;
            }

            if (_isSubscribed)
            {
                var io = (IObservable) _sourceObject;
                io.OnChanged -= OnChanged;
            }
        }

        /// <summary>
        /// The model, view and presenter cases need _windowInfo. For none, or when no provider is
        /// found, _sourceObject keeps its previous value, which is null before the first resolve.
        /// </summary>
        private void findSourceObject()
        {
            switch (valueSourceType)
            {
                case ValueSourceType.model:
                case ValueSourceType.view:
                case ValueSourceType.presenter:
                    _sourceObject = BindingHelper.getSourceObject(_windowInfo.window, valueSourceType);
                    break;
                case ValueSourceType.sourceProvider:
                    var sourceProvider = BindingHelper.findSourceProvider(gameObject);
                    if (sourceProvider != null)
                    {
                        _sourceObject = sourceProvider.getSource(sourceProviderObjectKey);
                    }
                    else
                    {
                        _log.logErrorFormat("source provider not found on object: {0}", Utils.createFullNameOfObject(this));
                    }
                    break;
                case ValueSourceType.none:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Receives every change event from the source; needToUpdate filters them by field name.
        /// </summary>
        private void OnChanged(string field, object old, object val)
        {
            if (needToUpdate(field))
            {
                applyBinding();
            }
        }

        /// <summary>
        /// Only the "activeLanguage" field triggers languageChanged; other events from the language
        /// source are ignored.
        /// </summary>
        private void OnLanguageChanged(string field, object o, object n)
        {
            if (field == "activeLanguage")
                languageChanged();
        }

        /// <summary>
        /// Runs after the component lookup and before the first refresh, so subclasses can attach
        /// UI listeners here.
        /// </summary>
        protected virtual void initialized()
        {
        }

        protected virtual void languageChanged()
        {
        }
    }
}
