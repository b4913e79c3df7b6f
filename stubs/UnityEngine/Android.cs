// Stand-in of UnityEngine.AndroidJavaObject and AndroidJavaClass, the game's bridge to the phone's Java side.
// Each call goes to a stand-in of that Java class: a C# class marked [JavaClass("the.java.Name")], found in the
// loaded assemblies and in the phone assemblies beside the program (Phone.dll). Static calls go to its public
// static methods, instance calls to the public methods of the object a call returned, both matched by name and
// argument count. A Java class with no stand-in throws, as on a phone without it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

namespace UnityEngine
{
    /// <summary>Marks a C# class as the stand-in of the named Java class.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class JavaClassAttribute : Attribute
    {
        private readonly string className;

        public JavaClassAttribute(string className)
        {
            this.className = className;
        }

        public string ClassName
        {
            get { return className; }
        }
    }

    public class AndroidJavaObject
    {
        internal readonly string className;
        internal readonly Type standIn;
        internal readonly object instance;

        internal AndroidJavaObject(string className, Type standIn, object instance)
        {
            this.className = className;
            this.standIn = standIn;
            this.instance = instance;
        }

        public void Call(string methodName, params object[] args)
        {
            if (instance == null)
            {
                throw new InvalidOperationException("java.lang.NoSuchMethodError: " + className + "." + methodName + " is called on the class, not on an object");
            }
            JavaBridge.Invoke(this, methodName, args, false);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            JavaBridge.Invoke(this, methodName, args, true);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return JavaBridge.Convert<T>(JavaBridge.Invoke(this, methodName, args, true));
        }

        public T GetStatic<T>(string fieldName)
        {
            return JavaBridge.Convert<T>(JavaBridge.GetStatic(this, fieldName));
        }

        public override string ToString()
        {
            return className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, JavaBridge.FindClass(className), null)
        {
        }
    }

    /// <summary>Finds the stand-in of a Java class and calls it by reflection.</summary>
    static class JavaBridge
    {
        /// <summary>The assemblies beside the program that hold Java stand-ins, loaded when not loaded yet.</summary>
        private static readonly string[] phoneAssemblies = { "Phone" };

        private static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();

        public static Type FindClass(string className)
        {
            if (!classes.TryGetValue(className, out Type found))
            {
                Scan();
                classes.TryGetValue(className, out found);
            }
            if (found == null)
            {
                // Unity throws AndroidJavaException for a class it cannot find. This stub throws
                // InvalidOperationException with the Java exception's name in the message, and so
                // do the missing-method and missing-field errors here.
                throw new InvalidOperationException("java.lang.ClassNotFoundException: " + className);
            }
            return found;
        }

        private static void Scan()
        {
            foreach (string name in phoneAssemblies)
            {
                LoadBeside(name);
            }
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!References(asm, typeof(JavaClassAttribute).Assembly))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    JavaClassAttribute mark = t?.GetCustomAttribute<JavaClassAttribute>();
                    if (mark != null && !classes.ContainsKey(mark.ClassName))
                    {
                        classes[mark.ClassName] = t;
                    }
                }
            }
        }

        private static bool References(Assembly asm, Assembly engine)
        {
            if (asm == engine)
            {
                return true;
            }
            foreach (AssemblyName referenced in asm.GetReferencedAssemblies())
            {
                if (referenced.Name == engine.GetName().Name)
                {
                    return true;
                }
            }
            return false;
        }

        private static void LoadBeside(string name)
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.GetName().Name == name)
                {
                    return;
                }
            }
            try
            {
                Assembly.Load(new AssemblyName(name));
                return;
            }
            catch (Exception)
            {
                // Not among the program's references: it may still lie beside the program.
            }
            string path = Path.Combine(AppContext.BaseDirectory, name + ".dll");
            if (File.Exists(path))
            {
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path);
            }
        }

        public static object Invoke(AndroidJavaObject target, string methodName, object[] args, bool isStatic)
        {
            args = args ?? new object[0];
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            foreach (MethodInfo m in target.standIn.GetMethods(flags))
            {
                // A method is chosen by name and argument count, and then by whether each argument
                // converts. Unity instead finds the Java method by a signature built from the C#
                // arguments' own types.
                if (m.Name != methodName || m.GetParameters().Length != args.Length)
                {
                    continue;
                }
                if (!TryArguments(m.GetParameters(), args, out object[] converted))
                {
                    continue;
                }
                try
                {
                    return m.Invoke(isStatic ? null : target.instance, converted);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                    throw;
                }
            }
            throw new InvalidOperationException("java.lang.NoSuchMethodError: no " + (isStatic ? "static " : "") + "method " + target.className + "." + methodName + " with " + args.Length + " arguments");
        }

        public static object GetStatic(AndroidJavaObject target, string fieldName)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            PropertyInfo prop = target.standIn.GetProperty(fieldName, flags);
            if (prop != null && prop.CanRead)
            {
                return prop.GetValue(null);
            }
            FieldInfo field = target.standIn.GetField(fieldName, flags);
            if (field != null)
            {
                return field.GetValue(null);
            }
            throw new InvalidOperationException("java.lang.NoSuchFieldError: no static field " + target.className + "." + fieldName);
        }

        private static bool TryArguments(ParameterInfo[] parameters, object[] args, out object[] converted)
        {
            converted = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                object arg = args[i];
                if (arg == null || type.IsInstanceOfType(arg))
                {
                    if (arg == null && type.IsValueType)
                    {
                        return false;
                    }
                    converted[i] = arg;
                }
                else if (arg is AndroidJavaObject wrapped && wrapped.instance != null && type.IsInstanceOfType(wrapped.instance))
                {
                    converted[i] = wrapped.instance;
                }
                else if (arg is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                {
                    try
                    {
                        converted[i] = System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>A Java answer as the type the game asked for; a returned object is wrapped as a Java object.</summary>
        public static T Convert<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            if (value is T t)
            {
                return t;
            }
            if (typeof(T).IsAssignableFrom(typeof(AndroidJavaObject)))
            {
                JavaClassAttribute mark = value.GetType().GetCustomAttribute<JavaClassAttribute>();
                object wrapped = new AndroidJavaObject(mark != null ? mark.ClassName : value.GetType().FullName, value.GetType(), value);
                return (T)wrapped;
            }
            return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
