// Stand-in for the Unity engine (UnityEngine.Component, UnityEngine.Behaviour): plain headless version for this project.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectValue;

        public GameObject gameObject
        {
            get => gameObjectValue;
            internal set => gameObjectValue = value;
        }

        public Transform transform => gameObjectValue?.transform;

        public T GetComponent<T>() => gameObjectValue.GetComponent<T>();

        public T[] GetComponents<T>() => gameObjectValue.GetComponents<T>();

        public T GetComponentInChildren<T>() => gameObjectValue.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => gameObjectValue.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectValue.GetComponentsInChildren<T>(includeInactive);

        // Calls the named method on every MonoBehaviour of this object (with or without the argument).
        public void SendMessage(string methodName, object value) => gameObjectValue.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        // True between OnEnable and OnDisable.
        internal bool enabledCalled;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (value)
                {
                    Engine.WakeUp(this);
                }
                else
                {
                    Engine.Disable(this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledValue && !destroyed && gameObjectValue != null && gameObjectValue.activeInHierarchy;
    }
}
