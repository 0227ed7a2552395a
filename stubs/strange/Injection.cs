// Stand-in for StrangeIoC's injection (global [Inject], strange.extensions.injector.impl): bindings, singletons, property/field injection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class InjectAttribute : Attribute { }

namespace strange.extensions.injector.impl
{
    public class InjectionBinding
    {
        internal Type concrete;
        internal object value;
        internal bool singleton, hasValue, valueInjected;

        internal InjectionBinding(Type key) { concrete = key; }

        public InjectionBinding To<U>() { concrete = typeof(U); return this; }
        public InjectionBinding ToSingleton() { singleton = true; return this; }
        public InjectionBinding ToValue(object o) { value = o; hasValue = true; singleton = true; return this; }
    }

    public class InjectionBinder
    {
        readonly Dictionary<Type, InjectionBinding> bindings = new Dictionary<Type, InjectionBinding>();
        // Singletons are kept per concrete type, so Bind<IFoo>().To<Foo>().ToSingleton() and
        // Bind<Foo>().ToSingleton() share one Foo.
        readonly Dictionary<Type, object> singletons = new Dictionary<Type, object>();

        public Injector injector { get; private set; }

        public InjectionBinder() { injector = new Injector(this); }

        public InjectionBinding Bind<T>() { return Bind(typeof(T)); }

        public InjectionBinding Bind(Type type)
        {
            var b = new InjectionBinding(type);
            bindings[type] = b;
            return b;
        }

        public bool IsBound(Type type) { return bindings.ContainsKey(type); }

        public T GetInstance<T>() { return (T)GetInstance(typeof(T)); }

        public object GetInstance(Type type)
        {
            InjectionBinding b;
            if (!bindings.TryGetValue(type, out b))
                throw new InvalidOperationException("InjectionBinder has no binding for " + type.FullName);
            if (b.hasValue)
            {
                if (!b.valueInjected) { b.valueInjected = true; injector.Inject(b.value); }
                return b.value;
            }
            object o;
            if (b.singleton && singletons.TryGetValue(b.concrete, out o)) return o;
            o = Create(b.concrete);
            if (b.singleton) singletons[b.concrete] = o;   // stored before injecting, so cycles resolve
            injector.Inject(o);
            return o;
        }

        static object Create(Type t)
        {
            if (typeof(Component).IsAssignableFrom(t))
            {
                var go = new GameObject(t.Name);
                UnityEngine.Object.DontDestroyOnLoad(go);
                return typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(t).Invoke(go, null);
            }
            return Activator.CreateInstance(t);
        }
    }

    public class Injector
    {
        static readonly Dictionary<Type, List<MemberInfo>> cache = new Dictionary<Type, List<MemberInfo>>();
        readonly InjectionBinder binder;

        internal Injector(InjectionBinder binder) { this.binder = binder; }

        public object Inject(object target) { return Inject(target, null, null); }

        // Fills every [Inject] property/field (public or not, inherited too) whose type is bound;
        // argTypes/args (a signal's payload) win over bindings for their types.
        internal object Inject(object target, Type[] argTypes, object[] args)
        {
            if (target == null) return null;
            foreach (var m in Members(target.GetType()))
            {
                var p = m as PropertyInfo;
                Type t = p != null ? p.PropertyType : ((FieldInfo)m).FieldType;
                object v = null;
                bool found = false;
                for (int i = 0; argTypes != null && i < argTypes.Length && !found; i++)
                    if (argTypes[i] == t) { v = args[i]; found = true; }
                for (int i = 0; argTypes != null && i < argTypes.Length && !found; i++)
                    if (t.IsAssignableFrom(argTypes[i])) { v = args[i]; found = true; }
                if (!found && binder.IsBound(t)) { v = binder.GetInstance(t); found = true; }
                // A member whose type is neither in the payload nor bound is left as it is;
                // StrangeIoC raises an InjectionException for an unbound injection.
                if (!found) continue;
                if (p != null) p.GetSetMethod(true).Invoke(target, new[] { v });
                else ((FieldInfo)m).SetValue(target, v);
            }
            // Returns without running any [PostConstruct] method; StrangeIoC calls those once
            // injection is done.
            return target;
        }

        static List<MemberInfo> Members(Type type)
        {
            List<MemberInfo> list;
            if (cache.TryGetValue(type, out list)) return list;
            list = new List<MemberInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var p in t.GetProperties(flags))
                    if (p.IsDefined(typeof(InjectAttribute), false) && p.GetSetMethod(true) != null) list.Add(p);
                foreach (var f in t.GetFields(flags))
                    if (f.IsDefined(typeof(InjectAttribute), false)) list.Add(f);
            }
            cache[type] = list;
            return list;
        }
    }
}
