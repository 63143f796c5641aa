// Stand-in for the Varwin platform SDK: the wrapper and scene-logic base types, the object collection, logic
// variables, event binding and the block-editor helpers that the scene calls, with the descriptor types of
// Varwin.Public.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Varwin.Public;

namespace Varwin
{
    public class Wrapper
    {
        public Wrapper(GameObject gameObject)
        {
            GameObject = gameObject;
            gameObject.GetComponent<VarwinObjectDescriptor>().Wrapper = this;
        }

        public GameObject GameObject { get; }

        public T GetBehaviour<T>() => GameObject.GetComponent<T>();
    }

    public abstract class SceneLogic : MonoBehaviour
    {
        public WrappersCollection Collection { get; private set; }

        // The host's start: hands the logic its objects, binds its events, prepares the scene, then sets it up.
        public void Initialize(WrappersCollection collection)
        {
            Collection = collection;
            StartCoroutine(Run());
        }

        IEnumerator Run()
        {
            Events();
            yield return StartCoroutine(PrepareScene());
            Setup();
        }

        protected abstract void Events();
        protected abstract IEnumerator PrepareScene();
        protected abstract void Setup();
        protected abstract void OnPlatformModeChangedToVr();
        protected abstract void OnPlatformModeChangedToDesktop();
    }

    public class WrappersCollection
    {
        readonly Dictionary<int, Wrapper> wrappers = new Dictionary<int, Wrapper>();

        public void Add(int id, Wrapper wrapper) => wrappers.Add(id, wrapper);

        public dynamic Get(int id) => wrappers[id];

        public dynamic Get(string typeName) => new WrapperList(wrappers.Values.Where(w => w.GetType().FullName == typeName));
    }

    public class WrapperList : List<Wrapper>
    {
        public WrapperList(IEnumerable<Wrapper> wrappers) : base(wrappers)
        {
        }

        public List<T> GetBehaviour<T>() => this.Select(wrapper => wrapper.GetBehaviour<T>()).ToList();
    }

    public class LogicVariable
    {
        readonly MonoBehaviour logic;
        object value;

        public LogicVariable(MonoBehaviour logic) => this.logic = logic;

        public event Func<object, object, IEnumerator> ValueChanged;

        public dynamic Value
        {
            get => value;
            set
            {
                var oldValue = this.value;
                this.value = value;
                if (!Equals(oldValue, this.value))
                    LogicUtils.RunHandlers(logic, ValueChanged, oldValue, this.value);
            }
        }
    }

    public static class LogicUtils
    {
        // Binds the named event of the behaviour, or of each behaviour in a list, to the logic's named handler.
        public static void AddEventHandler(SceneLogic logic, object target, string eventName, string handlerName)
        {
            if (target is IEnumerable targets)
            {
                foreach (var each in targets)
                    AddEventHandler(logic, each, eventName, handlerName);
                return;
            }
            var handlerEvent = target.GetType().GetEvent(eventName);
            handlerEvent.AddEventHandler(target, Delegate.CreateDelegate(handlerEvent.EventHandlerType, logic, handlerName));
        }

        // Raising an event runs each of its handlers as a coroutine.
        internal static void RunHandlers(MonoBehaviour runner, Delegate handlers, params object[] args)
        {
            foreach (var handler in handlers?.GetInvocationList() ?? Array.Empty<Delegate>())
                runner.StartCoroutine((IEnumerator) handler.DynamicInvoke(args));
        }
    }

    // Block tracing for the editor, which is not here: the block ids go nowhere.
    public class BlocklyLogger
    {
        public static BlocklyLogger EnterScope(string blockId) => new BlocklyLogger();

        public static void ExitScope(BlocklyLogger logger)
        {
        }

        public void Log(string blockId)
        {
        }
    }

    public static class VCompare
    {
        public static bool NotEmpty(object value) => value is bool flag ? flag : value != null;
    }

    public static class VMath
    {
        public static dynamic Sum(dynamic a, dynamic b) => a + b;
    }

    public static class DynamicCast
    {
        public static float ConvertToFloat(object value) => Convert.ToSingle(value);
    }

    public static class VList
    {
        [ThreadStatic] static Random random;

        // Each thread has its own source, which a test may replace with a seeded one.
        public static Random Random
        {
            get => random ??= new Random();
            set => random = value;
        }

        public static object GetRandomItem(IList list, bool remove)
        {
            var index = Random.Next(list.Count);
            var item = list[index];
            if (remove)
                list.RemoveAt(index);
            return item;
        }
    }
}

namespace Varwin.Public
{
    public class VarwinObjectDescriptor : MonoBehaviour
    {
        public readonly List<ComponentReference> Components = new List<ComponentReference>();

        public Wrapper Wrapper { get; internal set; }
    }

    public class ComponentReference
    {
        public string Name;
        public Component Component;
    }

    public class VarwinObject : MonoBehaviour
    {
    }
}
