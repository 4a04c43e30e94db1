// Stand-in for the engine's bridge to the Android device (AndroidJavaClass, AndroidJavaObject,
// AndroidJavaRunnable): a Java class name is answered by the C# class in stubs/Android that
// carries the same name in [JavaClass], any other name by the one [JavaClass] with no name (the
// game's plug-in class), and its static members are reached by reflection.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	[AttributeUsage(AttributeTargets.Class)]
	internal sealed class JavaClass : Attribute { public readonly string name; public JavaClass(string name = null) { this.name = name; } }

	public class AndroidJavaObject : IDisposable
	{
		internal readonly object target;
		internal readonly Type type;
		internal AndroidJavaObject(object target, Type type) { this.target = target; this.type = type; }
		public AndroidJavaObject(string className) : this(null, JavaType(className)) { }
		static Type JavaType(string className)
		{
			Type[] java = typeof(AndroidJavaObject).Assembly.GetTypes().Where(x => x.IsDefined(typeof(JavaClass))).ToArray();
			return java.FirstOrDefault(x => x.GetCustomAttribute<JavaClass>().name == className) ?? java.Single(x => x.GetCustomAttribute<JavaClass>().name == null);
		}
		object Invoke(string methodName, object[] args, bool isStatic)
		{
			MethodInfo m = type.GetMethod(methodName, (isStatic ? BindingFlags.Static : BindingFlags.Instance) | BindingFlags.Public);
			if (m == null) throw new Exception("java.lang.NoSuchMethodError: " + methodName);
			object r = m.Invoke(isStatic ? null : target, args);
			return r != null && !(r is string) && !r.GetType().IsPrimitive ? new AndroidJavaObject(r, r.GetType()) : r;
		}
		public void Call(string methodName, params object[] args) { Invoke(methodName, args, false); }
		public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args, false); }
		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args, true); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args, true); }
		public T GetStatic<T>(string fieldName)
		{
			object v = type.GetProperty(fieldName, BindingFlags.Static | BindingFlags.Public).GetValue(null);
			return (T)(v is T t ? t : (object)new AndroidJavaObject(v, v.GetType()));
		}
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
