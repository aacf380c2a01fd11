// Stand-in for Unity's bridge to the phone's Java classes: a static call goes, by the Java class's full name and the method name, to the C# class of the same full name in this folder.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaClass
	{
		readonly string className;

		public AndroidJavaClass(string className) { this.className = className; }

		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			object result = Invoke(methodName, args);
			return result == null ? default : (T)result;
		}

		object Invoke(string methodName, object[] args)
		{
			Type type = typeof(AndroidJavaClass).Assembly.GetType(className);
			MethodInfo method = null;
			if (type != null)
				foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
					if (m.Name == methodName && m.GetParameters().Length == args.Length) method = m;
			if (method == null)
				throw new InvalidOperationException("No Java method " + className + "." + methodName + " taking " + args.Length + " arguments on this device");
			return method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}
}
