// Stand-in for the Unity engine's bridge to Java (AndroidJavaObject, AndroidJavaClass). There is no JVM:
// each call is recorded as (class, method, args) and logged; a call answers what a test set for its method, else default.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>Every call made, in order.</summary>
        public static readonly List<(string className, string method, object[] args)> Calls = new List<(string, string, object[])>();
        /// <summary>What a call of the method answers (set by a test).</summary>
        public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();

        protected readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        protected object Record(string method, object[] args)
        {
            Calls.Add((className, method, args));
            Debug.Log("Java " + className + "." + method + "(" + string.Join(", ", args) + ")");
            return Answers.TryGetValue(method, out var answer) ? answer : null;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Record(methodName, args) is T answer ? answer : default(T);
        }
    }
}
