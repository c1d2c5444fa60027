// Stand-in for UnityEngine's AndroidJavaObject (Unity engine, Android bridge): Call/Call<T> are passed to the
// Java-side stand-in (AndroidActivity), GetStatic<T> to the class (AndroidJavaClass); other Java objects answer
// nothing (default values), never throw.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;

		internal AndroidJavaObject(string className)
		{
			this.className = className;
		}

		internal virtual object Invoke(string methodName, object[] args)
		{
			return null;
		}

		internal virtual object GetStaticField(string fieldName)
		{
			return null;
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(methodName, args);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			object result = Invoke(methodName, args);
			return result is ReturnType ? (ReturnType)result : default(ReturnType);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			object result = GetStaticField(fieldName);
			return result is FieldType ? (FieldType)result : default(FieldType);
		}

		/// <summary>
		/// Releases nothing here; Unity's Dispose frees the Java object's global reference.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
