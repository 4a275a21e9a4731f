// Stand-in for QFramework: the architecture (models, utilities, commands, events), BindableProperty,
// UIKit with a UI root and levels, ResKit and ResLoader over res/, AudioKit.Settings, and the
// extension methods that the game calls. Written from the game's callers.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.U2D;

namespace QFramework
{
    public interface IBelongToArchitecture
    {
        IArchitecture GetArchitecture();
    }

    public interface IController : IBelongToArchitecture
    {
    }

    public interface IModel : IBelongToArchitecture
    {
        void SetArchitecture(IArchitecture architecture);
        void Init();
    }

    public interface IUtility
    {
    }

    public interface ICommand : IBelongToArchitecture
    {
        void SetArchitecture(IArchitecture architecture);
        void Execute();
    }

    public interface IUnRegister
    {
        void UnRegister();
    }

    public interface IArchitecture
    {
        void RegisterModel<T>(T model) where T : IModel;
        void RegisterUtility<T>(T utility) where T : IUtility;
        T GetModel<T>() where T : class, IModel;
        T GetUtility<T>() where T : class, IUtility;
        void SendCommand<T>(T command) where T : ICommand;
        void SendEvent<T>() where T : new();
        IUnRegister RegisterEvent<T>(Action<T> onEvent);
        void Deinit();
    }

    public abstract class Architecture<T> : IArchitecture where T : Architecture<T>, new()
    {
        private static T mArchitecture;
        private bool mInited;
        private readonly List<IModel> mModels = new List<IModel>();
        private readonly Dictionary<Type, object> mContainer = new Dictionary<Type, object>();
        private readonly Dictionary<Type, Delegate> mEvents = new Dictionary<Type, Delegate>();

        /// <summary>Made on first use: Init registers everything, then the models are initialised in order.</summary>
        public static IArchitecture Interface
        {
            get
            {
                if (mArchitecture == null)
                {
                    mArchitecture = new T();
                    mArchitecture.Init();
                    foreach (var model in mArchitecture.mModels) model.Init();
                    mArchitecture.mInited = true;
                }

                return mArchitecture;
            }
        }

        protected abstract void Init();

        /// <summary>Forgets this architecture; the next use of Interface makes a new one.</summary>
        public void Deinit()
        {
            if (mArchitecture == this) mArchitecture = null;
        }

        public void RegisterModel<TModel>(TModel model) where TModel : IModel
        {
            model.SetArchitecture(this);
            mContainer[typeof(TModel)] = model;
            mModels.Add(model);
            if (mInited) model.Init();
        }

        public void RegisterUtility<TUtility>(TUtility utility) where TUtility : IUtility => mContainer[typeof(TUtility)] = utility;

        public TModel GetModel<TModel>() where TModel : class, IModel => mContainer.TryGetValue(typeof(TModel), out var m) ? (TModel) m : null;

        public TUtility GetUtility<TUtility>() where TUtility : class, IUtility => mContainer.TryGetValue(typeof(TUtility), out var u) ? (TUtility) u : null;

        public void SendCommand<TCommand>(TCommand command) where TCommand : ICommand
        {
            command.SetArchitecture(this);
            command.Execute();
        }

        public void SendEvent<TEvent>() where TEvent : new()
        {
            if (mEvents.TryGetValue(typeof(TEvent), out var d)) ((Action<TEvent>) d)?.Invoke(new TEvent());
        }

        public IUnRegister RegisterEvent<TEvent>(Action<TEvent> onEvent)
        {
            mEvents.TryGetValue(typeof(TEvent), out var d);
            mEvents[typeof(TEvent)] = (Action<TEvent>) d + onEvent;
            return new CustomUnRegister(() => mEvents[typeof(TEvent)] = (Action<TEvent>) mEvents[typeof(TEvent)] - onEvent);
        }
    }

    public class CustomUnRegister : IUnRegister
    {
        private Action mOnUnRegister;

        public CustomUnRegister(Action onUnRegister) => mOnUnRegister = onUnRegister;

        public void UnRegister()
        {
            mOnUnRegister?.Invoke();
            mOnUnRegister = null;
        }
    }

    /// <summary>Unregisters what it holds when its game object is destroyed.</summary>
    public class UnRegisterOnDestroyTrigger : MonoBehaviour
    {
        internal readonly List<IUnRegister> unRegisters = new List<IUnRegister>();

        private void OnDestroy() => unRegisters.ForEach(u => u.UnRegister());
    }

    public abstract class AbstractModel : IModel
    {
        private IArchitecture mArchitecture;

        IArchitecture IBelongToArchitecture.GetArchitecture() => mArchitecture;
        void IModel.SetArchitecture(IArchitecture architecture) => mArchitecture = architecture;
        void IModel.Init() => OnInit();

        protected abstract void OnInit();
    }

    public abstract class AbstractCommand : ICommand
    {
        private IArchitecture mArchitecture;

        IArchitecture IBelongToArchitecture.GetArchitecture() => mArchitecture;
        void ICommand.SetArchitecture(IArchitecture architecture) => mArchitecture = architecture;
        void ICommand.Execute() => OnExecute();

        protected abstract void OnExecute();
    }

    public static class ArchitectureExtensions
    {
        public static T GetModel<T>(this IBelongToArchitecture self) where T : class, IModel => self.GetArchitecture().GetModel<T>();
        public static T GetUtility<T>(this IBelongToArchitecture self) where T : class, IUtility => self.GetArchitecture().GetUtility<T>();
        public static void SendCommand<T>(this IBelongToArchitecture self) where T : ICommand, new() => self.GetArchitecture().SendCommand(new T());
        public static void SendCommand<T>(this IBelongToArchitecture self, T command) where T : ICommand => self.GetArchitecture().SendCommand(command);
        public static void SendEvent<T>(this IBelongToArchitecture self) where T : new() => self.GetArchitecture().SendEvent<T>();
        public static IUnRegister RegisterEvent<T>(this IBelongToArchitecture self, Action<T> onEvent) => self.GetArchitecture().RegisterEvent(onEvent);

        public static IUnRegister UnRegisterWhenGameObjectDestroyed(this IUnRegister self, GameObject gameObject)
        {
            var trigger = gameObject.GetComponent<UnRegisterOnDestroyTrigger>() ?? gameObject.AddComponent<UnRegisterOnDestroyTrigger>();
            trigger.unRegisters.Add(self);
            return self;
        }

        public static void ForEach<TKey, TValue>(this Dictionary<TKey, TValue> self, Action<KeyValuePair<TKey, TValue>> action)
        {
            foreach (var pair in self) action(pair);
        }

        public static GameObject LocalPosition(this GameObject self, float x, float y)
        {
            self.transform.localPosition = new Vector3(x, y, self.transform.localPosition.z);
            return self;
        }

        public static void DestroySelf(this GameObject self) => UnityEngine.Object.Destroy(self);
    }

    public class BindableProperty<T>
    {
        private T mValue;
        private Action<T> mOnValueChanged;

        public BindableProperty(T defaultValue = default) => mValue = defaultValue;

        public T Value
        {
            get => mValue;
            set
            {
                if (Equals(value, mValue)) return;
                mValue = value;
                mOnValueChanged?.Invoke(value);
            }
        }

        public IUnRegister Register(Action<T> onValueChanged)
        {
            mOnValueChanged += onValueChanged;
            return new CustomUnRegister(() => mOnValueChanged -= onValueChanged);
        }

        public static implicit operator T(BindableProperty<T> property) => property.Value;
    }

    public interface IUIData
    {
    }

    public class UIPanelData : IUIData
    {
    }

    /// <summary>
    /// Only two levels exist here; UIKit's UILevel has more, such as Bg and Forward.
    /// </summary>
    public enum UILevel
    {
        Common,
        PopUI
    }

    public abstract class UIPanel : MonoBehaviour
    {
        protected IUIData mUIData;

        internal void Init(IUIData uiData) => OnInit(uiData);
        internal void Open(IUIData uiData) => OnOpen(uiData);
        internal void Show() => OnShow();

        internal void Close()
        {
            OnClose();
            Destroy(gameObject);
        }

        protected abstract void OnInit(IUIData uiData = null);
        protected abstract void OnOpen(IUIData uiData = null);
        protected abstract void OnShow();
        /// <summary>
        /// Nothing here ever calls OnHide, since there is no HidePanel, unlike UIKit, which calls
        /// it when a panel is hidden.
        /// </summary>
        protected abstract void OnHide();
        protected abstract void OnClose();
        protected abstract void ClearUIComponents();

        protected void CloseSelf() => UIKit.ClosePanel(this);

        private void OnDestroy() => ClearUIComponents();
    }

    /// <summary>The UI root: one node for each level, under which the panels open.</summary>
    public class UIRoot : MonoBehaviour
    {
        public RectTransform Common;
        public RectTransform PopUI;
    }

    public static class UIKit
    {
        private static UIRoot mRoot;
        private static readonly Dictionary<Type, UIPanel> mPanels = new Dictionary<Type, UIPanel>();
        private static readonly ResLoader mLoader = ResLoader.Allocate();

        public static UIRoot Root
        {
            get
            {
                if (!mRoot)
                {
                    mPanels.Clear();
                    // A bare object with one child node for each level and no Canvas or scaler,
                    // where UIKit builds its root from its UIRoot prefab.
                    mRoot = new GameObject("UIRoot").AddComponent<UIRoot>();
                    mRoot.Common = Level("Common");
                    mRoot.PopUI = Level("PopUI");
                }

                return mRoot;
            }
        }

        private static RectTransform Level(string name)
        {
            var level = (RectTransform) new GameObject(name).transform;
            level.parent = mRoot.transform;
            return level;
        }

        /// <summary>Opens the panel T from its view, or, when it is open, opens and shows it again.</summary>
        public static T OpenPanel<T>(UILevel level = UILevel.Common, IUIData uiData = null) where T : UIPanel
        {
            var parent = level == UILevel.PopUI ? Root.PopUI : Root.Common;
            var panel = GetPanel<T>();
            if (panel == null)
            {
                var view = mLoader.LoadSync<GameObject>(typeof(T).Name) ?? throw new FileNotFoundException("no view for " + typeof(T).Name);
                var go = UnityEngine.Object.Instantiate(view);
                go.name = typeof(T).Name;
                go.transform.parent = parent;
                go.transform.localPosition = new Vector3();
                panel = go.GetComponent<T>();
                mPanels[typeof(T)] = panel;
                panel.Init(uiData);
            }

            panel.Open(uiData);
            panel.Show();
            return panel;
        }

        public static T OpenPanel<T>(IUIData uiData) where T : UIPanel => OpenPanel<T>(UILevel.Common, uiData);

        public static void ClosePanel<T>() where T : UIPanel
        {
            var panel = GetPanel<T>();
            if (panel != null) ClosePanel(panel);
        }

        public static void ClosePanel(UIPanel panel)
        {
            if (mPanels.TryGetValue(panel.GetType(), out var open) && open == panel) mPanels.Remove(panel.GetType());
            panel.Close();
        }

        public static T GetPanel<T>() where T : UIPanel =>
            mRoot && mPanels.TryGetValue(typeof(T), out var panel) && panel ? (T) panel : null;
    }

    public static class ResKit
    {
        /// <summary>
        /// Does nothing here, where ResKit's Init prepares its asset bundle configuration before
        /// any loading.
        /// </summary>
        public static void Init()
        {
        }
    }

    /// <summary>Loads from res/: views (GameObject) from res/prefabs, a bundle (AssetBundle) from the
    /// folder of that name, and sprite atlases, whose art is a blank placeholder.</summary>
    public class ResLoader
    {
        private static readonly Dictionary<string, GameObject> mViews = new Dictionary<string, GameObject>();
        private bool mRecycled;

        public static ResLoader Allocate() => new ResLoader();

        public T LoadSync<T>(string assetName) where T : UnityEngine.Object
        {
            if (mRecycled) throw new InvalidOperationException("the loader was recycled");
            if (typeof(T) == typeof(GameObject))
            {
                if (!mViews.TryGetValue(assetName, out var view)) mViews[assetName] = view = Views.Load(assetName);
                return (T) (UnityEngine.Object) view;
            }

            if (typeof(T) == typeof(AssetBundle))
            {
                var folder = Path.Combine(Views.ResFolder, assetName);
                return Directory.Exists(folder) ? (T) (UnityEngine.Object) new AssetBundle {name = assetName, folder = folder} : null;
            }

            if (typeof(T) == typeof(SpriteAtlas)) return (T) (UnityEngine.Object) new SpriteAtlas {name = assetName};
            return null;
        }

        /// <summary>
        /// Only marks this loader: nothing is unloaded, and a later LoadSync through it throws. In
        /// ResKit this releases the loader's assets and returns it to a pool that Allocate reuses,
        /// whereas Allocate here always makes a new loader.
        /// </summary>
        public void Recycle2Cache() => mRecycled = true;
    }

    public class AudioKitSettings
    {
        public BindableProperty<bool> IsSoundOn { get; } = new BindableProperty<bool>(true);
        public BindableProperty<bool> IsMusicOn { get; } = new BindableProperty<bool>(true);
        public BindableProperty<bool> IsVoiceOn { get; } = new BindableProperty<bool>(true);
    }

    public static class AudioKit
    {
        public static AudioKitSettings Settings { get; } = new AudioKitSettings();
    }
}
