// Stand-in for UnityEngine.SceneManagement, Addressables (UnityEngine.AddressableAssets,
// UnityEngine.ResourceManagement.*) and Awaitable: scenes built by the host's
// registered builders, assets found by label, handles that complete on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class Scene
    {
        internal readonly List<GameObject> roots = new List<GameObject>();
        public string name { get; internal set; }
        public GameObject[] GetRootGameObjects() => roots.ToArray();
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> loaded = new List<Scene>();
        internal static Scene active;

        public static Scene GetActiveScene() => active;
        /// <summary>
        /// Any scene is accepted and true returned, unlike Unity, which returns false for a scene
        /// that is not loaded.
        /// </summary>
        public static bool SetActiveScene(Scene scene) { active = scene; return true; }
        public static int sceneCount => loaded.Count;
        public static Scene GetSceneAt(int i) => loaded[i];

        internal static void Unload(Scene scene)
        {
            if (!loaded.Remove(scene)) return;
            foreach (var go in scene.roots.ToList()) go.DestroyNow();
            if (active == scene) active = loaded.FirstOrDefault();
        }

        /// <summary>Builds the scene registered under key; its objects wake once the whole build is done.</summary>
        internal static Scene Load(string key, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single) foreach (var s in loaded.ToList()) Unload(s);
            var scene = new Scene { name = key };
            loaded.Add(scene);
            if (active == null) active = scene;
            var (b, bs, p) = (Host.building, Host.buildScene, Host.pending);
            (Host.building, Host.buildScene, Host.pending) = (true, scene, new List<GameObject>());
            var made = Host.pending;
            try { Host.scenes[key](); }
            finally { (Host.building, Host.buildScene, Host.pending) = (b, bs, p); }
            Host.Wake(made);
            return scene;
        }
    }
}

namespace UnityEngine
{
    /// <summary>The awaitable of `async Awaitable` methods and of Unity's waits.</summary>
    [AsyncMethodBuilder(typeof(AwaitableBuilder))]
    public class Awaitable
    {
        bool done;
        Exception error;
        Action continuation;

        public static Awaitable WaitForSecondsAsync(float seconds)
        {
            var a = new Awaitable();
            Host.After(seconds, () => a.Complete());
            return a;
        }

        internal void Complete(Exception e = null)
        {
            done = true;
            error = e;
            var c = continuation;
            continuation = null;
            c?.Invoke();
        }

        public Awaiter GetAwaiter() => new Awaiter(this);

        public readonly struct Awaiter : INotifyCompletion
        {
            readonly Awaitable a;
            public Awaiter(Awaitable a) => this.a = a;
            public bool IsCompleted => a.done;
            public void OnCompleted(Action c) { if (a.done) c(); else a.continuation += c; }
            public void GetResult() { if (a.error != null) throw a.error; }
        }
    }

    public struct AwaitableBuilder
    {
        Awaitable task;
        public static AwaitableBuilder Create() => new AwaitableBuilder { task = new Awaitable() };
        public Awaitable Task => task;
        public void Start<TSM>(ref TSM machine) where TSM : IAsyncStateMachine => machine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine machine) { }
        public void SetResult() => task.Complete();
        public void SetException(Exception e) => task.Complete(e);

        public void AwaitOnCompleted<TA, TSM>(ref TA awaiter, ref TSM machine) where TA : INotifyCompletion where TSM : IAsyncStateMachine
        {
            IAsyncStateMachine boxed = machine;
            awaiter.OnCompleted(boxed.MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TA, TSM>(ref TA awaiter, ref TSM machine) where TA : ICriticalNotifyCompletion where TSM : IAsyncStateMachine
        {
            IAsyncStateMachine boxed = machine;
            awaiter.OnCompleted(boxed.MoveNext);
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    /// <summary>
    /// A class here, where Addressables makes this handle a struct; here, every copy of a handle is
    /// the same object and shares its state.
    /// </summary>
    public class AsyncOperationHandle<TObject>
    {
        readonly TaskCompletionSource<TObject> source = new TaskCompletionSource<TObject>();
        Action<AsyncOperationHandle<TObject>> completed;
        public AsyncOperationStatus Status { get; private set; }
        public TObject Result { get; private set; }
        public Task<TObject> Task => source.Task;

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { if (Status != AsyncOperationStatus.None) value(this); else completed += value; }
            remove { completed -= value; }
        }

        internal void Complete(TObject result, bool ok)
        {
            (Result, Status) = (result, ok ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed);
            completed?.Invoke(this);
            source.SetResult(result);
        }
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public enum SceneReleaseMode { ReleaseSceneWhenSceneUnloaded }

    public struct SceneInstance
    {
        public Scene Scene { get; internal set; }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public static AsyncOperationHandle<IList<T>> LoadAssetsAsync<T>(string label, Action<T> callback)
        {
            var handle = new AsyncOperationHandle<IList<T>>();
            Host.Later(() =>
            {
                var found = (Host.labels.TryGetValue(label, out var list) ? list : new List<Object>()).OfType<T>().ToList();
                foreach (var asset in found) callback?.Invoke(asset);
                handle.Complete(found, found.Count > 0);
            });
            return handle;
        }

        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode mode = LoadSceneMode.Single,
            bool activateOnLoad = true, int priority = 100, SceneReleaseMode releaseMode = SceneReleaseMode.ReleaseSceneWhenSceneUnloaded)
        {
            var handle = new AsyncOperationHandle<SceneInstance>();
            string name = key is AssetReference r ? r.RuntimeKey : key.ToString();
            // activateOnLoad, priority and releaseMode have no effect here, whereas Addressables
            // holds back activation when activateOnLoad is false.
            Host.Later(() =>
            {
                var scene = SceneManager.Load(name, mode);
                if (mode == LoadSceneMode.Single) SceneManager.SetActiveScene(scene);
                handle.Complete(new SceneInstance { Scene = scene }, true);
            });
            return handle;
        }
    }

    [Serializable]
    public class AssetReference
    {
        [SerializeField] string key;
        public AssetReference() { }
        public AssetReference(string key) => this.key = key;
        public string RuntimeKey => key;

        AsyncOperationHandle<SceneInstance> operation;

        /// <summary>The reference holds the handle of its load until UnLoadScene releases it.</summary>
        public AsyncOperationHandle<SceneInstance> LoadSceneAsync(LoadSceneMode mode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            if (operation != null) Debug.Write($"AssetReference {key} is loaded again while it still holds the handle of its last load.", LogType.Error);
            return operation = Addressables.LoadSceneAsync(this, mode, activateOnLoad, priority);
        }

        /// <summary>Unloads the scene this reference loaded and releases its handle.</summary>
        public AsyncOperationHandle<SceneInstance> UnLoadScene()
        {
            var (unload, instance) = (new AsyncOperationHandle<SceneInstance>(), operation.Result);
            operation = null;
            SceneManager.Unload(instance.Scene);
            Host.Later(() => unload.Complete(instance, true));
            return unload;
        }
    }
}
