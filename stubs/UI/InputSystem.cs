// Stand-in for the Unity Input System package (headless, no devices): PlayerInput with named
// action maps. The example triggers actions; each one sends On<Action> to the object's scripts.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.InputSystem
{
    [Serializable]
    public class InputAction
    {
        [SerializeField] protected string m_Name;
        public InputAction(string name) { m_Name = name; }
        public string name { get { return m_Name; } }
    }

    [Serializable]
    public class InputActionMap
    {
        [SerializeField] protected string m_Name;
        [SerializeField] protected List<InputAction> m_Actions = new List<InputAction>();

        public InputActionMap(string name) { m_Name = name; }
        public string name { get { return m_Name; } }
        public IReadOnlyList<InputAction> actions { get { return m_Actions; } }

        public InputAction FindAction(string actionName)
        {
            return m_Actions.Find(a => string.Equals(a.name, actionName, StringComparison.OrdinalIgnoreCase));
        }

        internal void AddAction(string actionName) { if (FindAction(actionName) == null) m_Actions.Add(new InputAction(actionName)); }
    }

    /// The value an action sends with its message.
    public class InputValue
    {
        private readonly object m_Value;

        public InputValue(object value, bool isPressed) { m_Value = value; this.isPressed = isPressed; }

        public bool isPressed { get; }
        public object Get() { return m_Value; }
        public T Get<T>() { return m_Value is T v ? v : default(T); }
    }

    public class PlayerInput : MonoBehaviour
    {
        [SerializeField] protected List<InputActionMap> m_ActionMaps = new List<InputActionMap>();
        [SerializeField] protected string m_CurrentMapName = "";

        public InputActionMap currentActionMap
        {
            get { return m_ActionMaps.Find(m => m.name == m_CurrentMapName); }
        }

        /// Stand-in only: defines (or extends) a named action map; the first map becomes current.
        public void AddActionMap(string mapName, params string[] actionNames)
        {
            InputActionMap map = m_ActionMaps.Find(m => m.name == mapName);
            if (map == null) { map = new InputActionMap(mapName); m_ActionMaps.Add(map); }
            foreach (string actionName in actionNames) map.AddAction(actionName);
            if (string.IsNullOrEmpty(m_CurrentMapName)) m_CurrentMapName = mapName;
        }

        public void SwitchCurrentActionMap(string mapNameOrId)
        {
            if (m_ActionMaps.Find(m => m.name == mapNameOrId) == null)
            {
                Debug.LogError("Cannot find action map '" + mapNameOrId + "' in actions of PlayerInput on '" + name + "'");
                return;
            }
            m_CurrentMapName = mapNameOrId;
        }

        /// Stand-in only: one performance of an action of the current map. As the engine's
        /// PlayerInput does, it sends On<Action> to every MonoBehaviour on this object that has such
        /// a method (with the InputValue when the method takes one parameter); an exception is
        /// logged as an error. False when the current map has no such action, or when this
        /// component is disabled or its object inactive.
        public bool TriggerAction(string actionName, object value = null, bool isPressed = true)
        {
            InputActionMap map = currentActionMap;
            InputAction action = map != null ? map.FindAction(actionName) : null;
            if (action == null || !enabled || !gameObject.activeInHierarchy) return false;

            string methodName = "On" + action.name;
            var inputValue = new InputValue(value, isPressed);
            foreach (MonoBehaviour target in GetComponents<MonoBehaviour>())
            {
                MethodInfo method = FindMessage(target.GetType(), methodName);
                if (method == null) continue;
                try { method.Invoke(target, method.GetParameters().Length == 1 ? new object[] { inputValue } : null); }
                catch (TargetInvocationException e) { UnityEventBase.LogException(e.InnerException ?? e); }
            }
            return true;
        }

        // The most derived method of that name, public or not, taking nothing or an InputValue.
        private static MethodInfo FindMessage(Type type, string methodName)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != methodName) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(InputValue))))
                        return m;
                }
            }
            return null;
        }
    }
}
