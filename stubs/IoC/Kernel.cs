// Stand-in for the Ninject container: modules bind services to implementations or constants; the kernel builds them through their constructors.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ninject.Modules;
using Ninject.Syntax;

namespace Ninject
{
    public interface IKernel
    {
        object Get(Type service);
    }

    public class ActivationException : Exception
    {
        public ActivationException(string message) : base(message) { }
    }

    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, Binding> _bindings = new Dictionary<Type, Binding>();
        private readonly Dictionary<Binding, object> _singletons = new Dictionary<Binding, object>();
        private readonly object _sync = new object();

        public StandardKernel(params INinjectModule[] modules)
        {
            foreach (var module in modules)
            {
                module.OnLoad(this);
            }
        }

        internal void AddBinding(Binding binding)
        {
            // A second binding for the same service replaces the first, whereas Ninject keeps
            // both, so Get then fails as ambiguous.
            _bindings[binding.Service] = binding;
        }

        public object Get(Type service)
        {
            lock (_sync)
            {
                return Resolve(service, new Stack<Type>());
            }
        }

        private object Resolve(Type service, Stack<Type> path)
        {
            if (!_bindings.TryGetValue(service, out var binding))
            {
                // A concrete class that has no binding is built as itself, each time anew.
                if (service.IsAbstract || service.IsInterface || service.IsValueType || service == typeof(string))
                {
                    throw new ActivationException($"No binding is available for {service.FullName}.");
                }
                binding = new Binding(service) { Implementation = service };
            }

            if (binding.HasConstant)
            {
                return binding.Constant;
            }

            if (binding.Singleton && _singletons.TryGetValue(binding, out var existing))
            {
                return existing;
            }

            if (path.Contains(binding.Implementation))
            {
                throw new ActivationException($"Cyclical dependency while building {binding.Implementation.FullName}.");
            }

            path.Push(binding.Implementation);
            var instance = Create(binding.Implementation, path);
            path.Pop();

            if (binding.Singleton)
            {
                _singletons[binding] = instance;
            }

            return instance;
        }

        /// <summary>Uses the public constructor with the most parameters whose types can all be resolved.</summary>
        private object Create(Type implementation, Stack<Type> path)
        {
            // [Inject] attributes are not considered, whereas Ninject prefers a constructor marked
            // with one; the choice here depends only on the parameter count and on whether each
            // parameter type looks resolvable.
            var constructors = implementation.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length);
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => CanResolve(p.ParameterType)))
                {
                    var arguments = parameters.Select(p => Resolve(p.ParameterType, path)).ToArray();
                    return constructor.Invoke(arguments);
                }
            }
            throw new ActivationException($"No constructor of {implementation.FullName} can be satisfied.");
        }

        private bool CanResolve(Type type)
        {
            return _bindings.ContainsKey(type) || (!type.IsAbstract && !type.IsInterface && !type.IsValueType && type != typeof(string));
        }
    }

    public static class ResolutionExtensions
    {
        public static T Get<T>(this IKernel kernel)
        {
            return (T)kernel.Get(typeof(T));
        }
    }

    internal class Binding
    {
        public Binding(Type service) { Service = service; }
        public Type Service { get; }
        public Type Implementation { get; set; }
        public bool Singleton { get; set; }
        public bool HasConstant { get; set; }
        public object Constant { get; set; }
    }
}

namespace Ninject.Modules
{
    public interface INinjectModule
    {
        void OnLoad(StandardKernel kernel);
    }

    public abstract class NinjectModule : INinjectModule
    {
        private StandardKernel _kernel;

        public abstract void Load();

        public void OnLoad(StandardKernel kernel)
        {
            _kernel = kernel;
            Load();
        }

        protected IBindingToSyntax<T> Bind<T>()
        {
            var binding = new Binding(typeof(T));
            _kernel.AddBinding(binding);
            return new BindingBuilder<T>(binding);
        }
    }
}

namespace Ninject.Syntax
{
    public interface IBindingToSyntax<T>
    {
        IBindingInSyntax<T> To<TImplementation>() where TImplementation : T;
        IBindingInSyntax<T> ToConstant<TImplementation>(TImplementation value) where TImplementation : T;
    }

    public interface IBindingInSyntax<T>
    {
        void InSingletonScope();
        void InTransientScope();
    }

    internal class BindingBuilder<T> : IBindingToSyntax<T>, IBindingInSyntax<T>
    {
        private readonly Binding _binding;

        public BindingBuilder(Binding binding) { _binding = binding; }

        public IBindingInSyntax<T> To<TImplementation>() where TImplementation : T
        {
            _binding.Implementation = typeof(TImplementation);
            return this;
        }

        public IBindingInSyntax<T> ToConstant<TImplementation>(TImplementation value) where TImplementation : T
        {
            _binding.HasConstant = true;
            _binding.Constant = value;
            _binding.Singleton = true;
            return this;
        }

        public void InSingletonScope() { _binding.Singleton = true; }
        public void InTransientScope() { _binding.Singleton = false; }
    }
}
