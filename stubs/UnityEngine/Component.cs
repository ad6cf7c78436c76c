// Stand-in of the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NoClone] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.tf; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        internal override string GetName() { return go == null ? base.GetName() : go.name; }
        internal override void SetName(string value) { if (go == null) base.SetName(value); else go.name = value; }

        public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
        public ParticleSystem particleSystem { get { return go.GetComponent<ParticleSystem>(); } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(System.Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        /// <summary>Off: no Update/FixedUpdate/LateUpdate/Start; switching calls OnEnable/OnDisable on an active object.</summary>
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && go != null && go.IsLive && mb.awoken)
                {
                    if (value) { Engine.Call(mb, "OnEnable"); Engine.QueueStart(mb); }
                    else Engine.Call(mb, "OnDisable");
                }
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && go != null && go.IsLive; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NoClone] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(routine); }
        public void StopAllCoroutines() { Engine.StopAllCoroutines(this); }

        /// <summary>Calls the method (any visibility) after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
    }
}
