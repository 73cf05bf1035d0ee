/*
 * Builds each framework object as a Castle DynamicProxy class proxy and wires it up in a fixed
 * order before returning it. CreateInstance adds a fresh mixin for each framework interface the
 * type lacks and routes every intercepted call through CastleInterceptor into the framework's
 * Interceptor. It then binds the proxy to itself, gives it a new ProxyObserver subscribed to its
 * entity events (and to its collection events when it is a collection), sets up its rule and
 * finally attaches it to its parent. The overloads without a parent pass null, which skips that
 * last step, and the generic ones only cast the result to T.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Castle.DynamicProxy;
using Zenvatec.Mixins;

namespace Zenvatec
{
    /// <summary>
    /// Creates entities, collections and nodes as Castle DynamicProxy class proxies: each framework
    /// interface that the type does not implement itself is mixed in, every virtual member and every
    /// mixed-in member is intercepted by the <see cref="Interceptor"/>, and the object's events go to
    /// a new <see cref="ProxyObserver"/>. The type needs a public parameterless constructor.
    /// </summary>
    public static class Generator
    {
        /// <summary>
        /// Shared by every call, so proxy types that Castle has already built come from its cache
        /// instead of being emitted again.
        /// </summary>
        private static readonly ProxyGenerator proxyGenerator = new ProxyGenerator();

        /// <summary>
        /// Pairs each framework interface with the mixin class that implements it; a type that
        /// already implements an interface keeps its own implementation and gets no mixin for it.
        /// </summary>
        private static readonly Dictionary<Type, Type> mixins = new Dictionary<Type, Type>
        {
            { typeof(IEntity), typeof(EntityMixin) },
            { typeof(IBindable), typeof(BindableMixin) },
            { typeof(IInstance), typeof(InstanceMixin) },
            { typeof(INestable), typeof(NestableMixin) },
            { typeof(IObservable), typeof(ObservableMixin) },
            { typeof(IRuleable), typeof(RuleableMixin) },
        };

        public static T CreateInstance<T>()
        {
            return (T)CreateInstance(typeof(T), null);
        }

        /// <summary>
        /// Creates the object with the given parent in the hierarchy.
        /// </summary>
        public static T CreateInstance<T>(object parent)
        {
            return (T)CreateInstance(typeof(T), parent);
        }

        public static object CreateInstance(Type type)
        {
            return CreateInstance(type, null);
        }

        public static object CreateInstance(Type type, object parent)
        {
            ProxyGenerationOptions options = new ProxyGenerationOptions();
            foreach (KeyValuePair<Type, Type> mixin in mixins)
            {
                // True when the type implements the interface itself; Group, for example,
                // implements only ICaption, so all six mixins are added for it.
                if (!mixin.Key.IsAssignableFrom(type))
                {
                    // A new mixin instance for each proxy, so objects share no mixin state; each
                    // mixin class needs a public parameterless constructor.
                    options.AddMixinInstance(Activator.CreateInstance(mixin.Value));
                }
            }

            // Castle runs the type's parameterless constructor here, and each proxy gets its own
            // Interceptor behind the Castle adapter.
            object instance = proxyGenerator.CreateClassProxy(type, options, new CastleInterceptor(new Interceptor()));

            // The bound entity is the proxy itself, so the adapter's later work on it goes through
            // interception.
            instance.ToBindable().BoundEntity = instance;

            ProxyObserver observer = new ProxyObserver();
            ((IObservable)instance).Observer = observer;

            // These casts cannot fail, since each of these interfaces is either implemented by the
            // type or mixed in above.
            IEntity entity = (IEntity)instance;
            entity.MethodCalled += observer.MethodCalled;
            entity.MethodCalling += observer.MethodCalling;
            entity.PropertyRead += observer.PropertyRead;
            entity.PropertyReading += observer.PropertyReading;
            entity.PropertySet += observer.PropertySet;
            entity.PropertySetting += observer.PropertySetting;

            // IEntityCollection has no mixin, so only types that implement it themselves get the
            // item events wired.
            IEntityCollection collection = instance as IEntityCollection;
            if (collection != null)
            {
                collection.ItemAdded += observer.ItemAdded;
                collection.ItemAdding += observer.ItemAdding;
                collection.ItemRemoved += observer.ItemRemoved;
                collection.ItemRemoving += observer.ItemRemoving;
                collection.ItemsCleared += observer.ItemsCleared;
                collection.ItemsClearing += observer.ItemsClearing;
            }

            // Runs after the observer is subscribed, so any events raised while the rule is set up
            // already reach it.
            instance.ToRuleable().InitializeRule(instance);

            if (parent != null)
            {
                // Parenting comes last, once the object is fully wired.
                instance.ToNestable().SetParent(parent.ToNestable());
            }

            return instance;
        }

        /// <summary>
        /// Hands each Castle invocation to the framework's interceptor and returns its result.
        /// </summary>
        private sealed class CastleInterceptor : Castle.DynamicProxy.IInterceptor
        {
            private readonly Zenvatec.Proxy.IInterceptor interceptor;

            public CastleInterceptor(Zenvatec.Proxy.IInterceptor interceptor)
            {
                this.interceptor = interceptor;
            }

            public void Intercept(Castle.DynamicProxy.IInvocation invocation)
            {
                // Castle reads ReturnValue after Intercept returns, so whatever the framework
                // interceptor returns becomes the result of the proxied call.
                invocation.ReturnValue = this.interceptor.Intercept(new Invocation(invocation), invocation.Arguments);
            }
        }

        /// <summary>
        /// A Castle invocation in the shape that the framework's interceptor uses.
        /// </summary>
        private sealed class Invocation : Zenvatec.Proxy.IInvocation
        {
            private readonly Castle.DynamicProxy.IInvocation invocation;
            /// <summary>
            /// Cached on first read; it stays null for calls that are not property accessors, so
            /// for those the name check runs again on every read.
            /// </summary>
            private PropertyInfo propertyInfo;

            public Invocation(Castle.DynamicProxy.IInvocation invocation)
            {
                this.invocation = invocation;
            }

            public MethodInfo Method
            {
                get { return this.invocation.Method; }
            }

            public PropertyInfo PropertyInfo
            {
                get
                {
                    MethodInfo method = this.invocation.Method;
                    // IsSpecialName keeps an ordinary method named like get_X from being taken for
                    // a property; Substring(4) drops the four-character prefix, so get_Name gives
                    // Name.
                    if (this.propertyInfo == null && method.IsSpecialName && (method.Name.StartsWith("get_") || method.Name.StartsWith("set_")))
                    {
                        this.propertyInfo = method.DeclaringType.GetProperty(method.Name.Substring(4), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    }
                    return this.propertyInfo;
                }
            }

            public object Proxy
            {
                get { return this.invocation.Proxy; }
            }

            /// <summary>
            /// Writes the given values over the call's arguments by position before running the
            /// base member; with no values the original arguments are used as they are.
            /// </summary>
            public object Proceed(params object[] args)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    this.invocation.SetArgumentValue(i, args[i]);
                }
                this.invocation.Proceed();
                // After Proceed this holds the base member's result, which CastleInterceptor then
                // sets again as the call's return value.
                return this.invocation.ReturnValue;
            }
        }
    }
}
