// Stand-in for the device (Android JNI bridge): no Java runs here. A call that returns an object
// answers a new AndroidJavaObject, a call that returns a value answers its default (false, 0,
// null), and calls without a result do nothing. So billing never finishes its set-up (unpaid) and
// ads, push and the web view do nothing visible.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		internal string className { get; private set; }

		public void Call(string methodName, params object[] args) { }
		public void CallStatic(string methodName, params object[] args) { }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName); }
		public FieldType GetStatic<FieldType>(string fieldName) { return Answer<FieldType>(fieldName); }
		public void Dispose() { }

		static T Answer<T>(string name)
		{
			if(typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))){ return (T)(object)new AndroidJavaObject(name); }
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
