// Stand-in for Zenject's DiContainer: bindings, resolving, instantiating and [Inject] by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
	public class DiContainer
	{
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private readonly List<ConcreteBinder> _bindings = new List<ConcreteBinder>();
		// AsSingle instances: keyed by the concrete type for bindings built from a type (so binds of one class share it), else by the binder.
		internal readonly Dictionary<object, object> singletons = new Dictionary<object, object>();
		private readonly HashSet<Type> _constructing = new HashSet<Type>();
		private TickableKernel _kernel;

		public ConcreteBinder Bind<TContract>()
		{
			return Bind(typeof(TContract));
		}

		public ConcreteBinder Bind(Type contract)
		{
			return addBinding(new[] { contract }, contract);
		}

		public ConcreteBinder BindInterfacesTo<TConcrete>()
		{
			return addBinding(typeof(TConcrete).GetInterfaces(), typeof(TConcrete));
		}

		private ConcreteBinder addBinding(Type[] contracts, Type concrete)
		{
			var binder = new ConcreteBinder(this, contracts, concrete);
			_bindings.Add(binder);
			return binder;
		}

		/// <summary>
		/// Only TFactory is bound here, as a single instance, and TParam1 and TContract go unused.
		/// Zenject's BindFactory also sets up how the factory builds TContract, and it returns a
		/// binder for further configuration; this stub returns nothing.
		/// </summary>
		public void BindFactory<TParam1, TContract, TFactory>()
		{
			Bind<TFactory>().AsSingle();
		}

		public void BindFactory<TParam1, TParam2, TContract, TFactory>()
		{
			Bind<TFactory>().AsSingle();
		}

		public void BindFactory<TParam1, TParam2, TParam3, TContract, TFactory>()
		{
			Bind<TFactory>().AsSingle();
		}

		public void BindFactoryCustomInterface<TParam1, TContract, TFactory, TFactoryContract>()
		{
			Bind<TFactoryContract>().To<TFactory>().AsSingle();
		}

		public void Unbind<TContract>()
		{
			UnbindId<TContract>(null);
		}

		public void UnbindId<TContract>(object id)
		{
			_bindings.RemoveAll(b => b.matches(typeof(TContract), id));
		}

		public bool HasBinding<TContract>()
		{
			return find(typeof(TContract), null) != null;
		}

		public TContract Resolve<TContract>()
		{
			return (TContract)resolve(typeof(TContract), null, false);
		}

		public object Resolve(Type contract)
		{
			return resolve(contract, null, false);
		}

		public TContract ResolveId<TContract>(object id)
		{
			return (TContract)resolve(typeof(TContract), id, false);
		}

		public TContract TryResolveId<TContract>(object id)
		{
			return (TContract)resolve(typeof(TContract), id, true);
		}

		public T Instantiate<T>(IEnumerable<object> extraArgs = null)
		{
			return (T)Instantiate(typeof(T), extraArgs);
		}

		public object Instantiate(Type concrete, IEnumerable<object> extraArgs = null)
		{
			// Extra arguments that no constructor parameter or injected member takes are left over
			// without any error in this stub. Zenject throws when arguments passed to it go
			// unused.
			return create(concrete, (extraArgs ?? new object[0]).Select(a => (a.GetType(), a)), null);
		}

		// Instantiates the prefab inactive, injects every MonoBehaviour in the copy, then activates it (so Awake sees the injections).
		public GameObject InstantiatePrefab(Object prefab)
		{
			GameObject source = prefab as GameObject ?? ((Component)prefab).gameObject;
			bool active = source.activeSelf;
			source.SetActive(false);
			GameObject gameObject = Object.Instantiate(source, context());
			source.SetActive(active);
			InjectGameObject(gameObject);
			gameObject.SetActive(active);
			return gameObject;
		}

		public void InjectGameObject(GameObject gameObject)
		{
			foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
			{
				Inject(behaviour);
			}
		}

		public void Inject(object injectable)
		{
			injectMembers(injectable, new List<(Type, object)>());
		}

		internal object instantiate(Type concrete, params (Type, object)[] args)
		{
			return create(concrete, args, null);
		}

		private ConcreteBinder find(Type contract, object id)
		{
			return _bindings.Find(b => b.matches(contract, id));
		}

		private object resolve(Type contract, object id, bool optional)
		{
			if (contract == typeof(DiContainer) && id == null)
			{
				return this;
			}
			// When several bindings match the contract and ID, this stub takes the first one
			// added. Zenject's Resolve throws instead, because it expects a single match.
			ConcreteBinder binder = find(contract, id);
			if (binder != null)
			{
				return binder.getInstance();
			}
			if (optional)
			{
				return null;
			}
			throw new ZenjectException("Unable to resolve type '" + contract.FullName + "'" + (id == null ? "" : " with ID '" + id + "'"));
		}

		// Builds an instance (a component on a new inactive GameObject for components, else through its constructor),
		// hands it to onBuilt (the singleton cache, so member injection may loop back to it), then injects its members.
		private readonly List<Action> _pendingInjections = new List<Action>();

		internal object create(Type concrete, IEnumerable<(Type, object)> extraArgs, Action<object> onBuilt)
		{
			var args = new List<(Type, object)>(extraArgs);
			object instance;
			if (typeof(Component).IsAssignableFrom(concrete))
			{
				var gameObject = new GameObject(concrete.Name);
				gameObject.SetActive(false);
				gameObject.transform.SetParent(context(), false);
				instance = gameObject.AddComponent(concrete);
				onBuilt?.Invoke(instance);
				injectLater(_pendingInjections.Count, () =>
				{
					injectMembers(instance, args);
					gameObject.SetActive(true);
				});
				return instance;
			}
			ConstructorInfo[] constructors = concrete.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			ConstructorInfo constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
				?? constructors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
				?? constructors.FirstOrDefault();
			if (constructor == null || concrete.IsAbstract)
			{
				throw new ZenjectException("Unable to instantiate type '" + concrete.FullName + "'");
			}
			int mark = _pendingInjections.Count;
			if (!_constructing.Add(concrete))
			{
				throw new ZenjectException("Circular dependency while constructing '" + concrete.FullName + "'");
			}
			try
			{
				object[] values = constructor.GetParameters().Select(p => argOrResolve(p.ParameterType, null, args, p)).ToArray();
				instance = constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, values, null);
			}
			finally
			{
				_constructing.Remove(concrete);
			}
			// The container never loops back: a factory gets it at once, as it may be used by the constructor it is handed to.
			for (Type type = concrete; type != null; type = type.BaseType)
			{
				type.GetFields(Members).Where(f => f.FieldType == typeof(DiContainer) && f.IsDefined(typeof(InjectAttribute))).ToList().ForEach(f => f.SetValue(instance, this));
			}
			onBuilt?.Invoke(instance);
			injectLater(mark, () => injectMembers(instance, args));
			return instance;
		}

		// Field, property and method injection allows circular dependencies: what is built while a constructor's
		// arguments are resolved gets its members once the outermost constructor has run.
		private void injectLater(int mark, Action inject)
		{
			_pendingInjections.Add(inject);
			if (_constructing.Count > 0)
			{
				return;
			}
			// Oldest first (a constructor's arguments before the object), and only what this construction queued.
			while (_pendingInjections.Count > mark)
			{
				Action next = _pendingInjections[mark];
				_pendingInjections.RemoveAt(mark);
				next();
			}
		}

		// Fields and properties first, base classes before derived ones, then [Inject] methods in the same order.
		private void injectMembers(object instance, List<(Type, object)> args)
		{
			var chain = new List<Type>();
			for (Type type = instance.GetType(); type != null; type = type.BaseType)
			{
				chain.Insert(0, type);
			}
			foreach (Type type in chain)
			{
				foreach (FieldInfo field in type.GetFields(Members))
				{
					InjectAttribute inject = field.GetCustomAttribute<InjectAttribute>();
					if (inject != null)
					{
						field.SetValue(instance, argOrResolve(field.FieldType, inject.Id, args, null));
					}
				}
				foreach (PropertyInfo property in type.GetProperties(Members))
				{
					InjectAttribute inject = property.GetCustomAttribute<InjectAttribute>();
					if (inject != null)
					{
						property.SetValue(instance, argOrResolve(property.PropertyType, inject.Id, args, null));
					}
				}
			}
			foreach (Type type in chain)
			{
				foreach (MethodInfo method in type.GetMethods(Members).Where(m => m.IsDefined(typeof(InjectAttribute))))
				{
					object[] values = method.GetParameters().Select(p => argOrResolve(p.ParameterType, null, args, p)).ToArray();
					method.Invoke(instance, BindingFlags.DoNotWrapExceptions, null, values, null);
				}
			}
		}

		// An extra argument of a matching type is used (once) before the container is asked.
		private object argOrResolve(Type type, object id, List<(Type, object)> args, ParameterInfo parameter)
		{
			int index = args.FindIndex(a => type.IsAssignableFrom(a.Item1));
			if (index >= 0)
			{
				object value = args[index].Item2;
				args.RemoveAt(index);
				return value;
			}
			if (parameter != null && parameter.HasDefaultValue)
			{
				return resolve(type, id, true) ?? parameter.DefaultValue;
			}
			return resolve(type, id, false);
		}

		// As under a ProjectContext, what the container creates lives under one DontDestroyOnLoad object, which also ticks.
		private Transform context()
		{
			if (_kernel == null)
			{
				var gameObject = new GameObject("ProjectContextObjects");
				Object.DontDestroyOnLoad(gameObject);
				_kernel = gameObject.AddComponent<TickableKernel>();
			}
			return _kernel.transform;
		}

		/// <summary>
		/// In this stub, any AsSingle instance that implements ITickable is ticked, even when
		/// ITickable is not one of its bound contracts. FromInstance and transient objects are
		/// never ticked here. Zenject ticks what is bound as ITickable, however it was provided.
		/// </summary>
		internal void track(object instance)
		{
			if (instance is ITickable tickable)
			{
				context();
				_kernel.tickables.Add(tickable);
			}
		}
	}

	// The fluent binding: Bind<T>()[.WithId][.To][.From...][.AsSingle|.AsTransient][.WithArguments].
	public class ConcreteBinder
	{
		private readonly DiContainer _container;
		private readonly Type[] _contracts;
		private Type _concrete;
		private object _id;
		private object[] _args = new object[0];
		private bool _single;
		private bool _hasInstance;
		private object _instance;
		private GameObject _componentOn;
		private Object _prefab;
		private string _prefabResource;

		internal ConcreteBinder(DiContainer container, Type[] contracts, Type concrete)
		{
			_container = container;
			_contracts = contracts;
			_concrete = concrete;
		}

		internal bool matches(Type contract, object id)
		{
			return Array.IndexOf(_contracts, contract) >= 0 && Equals(_id, id);
		}

		public ConcreteBinder To<TConcrete>()
		{
			return To(typeof(TConcrete));
		}

		public ConcreteBinder To(Type concrete)
		{
			_concrete = concrete;
			return this;
		}

		public ConcreteBinder ToSelf()
		{
			return this;
		}

		public ConcreteBinder WithId(object id)
		{
			_id = id;
			return this;
		}

		public ConcreteBinder FromInstance(object instance)
		{
			_hasInstance = true;
			_instance = instance;
			return this;
		}

		public ConcreteBinder FromNewComponentOn(GameObject gameObject)
		{
			_componentOn = gameObject;
			return this;
		}

		public ConcreteBinder FromComponentInNewPrefab(Object prefab)
		{
			_prefab = prefab;
			return this;
		}

		public ConcreteBinder FromComponentInNewPrefabResource(string resourcePath)
		{
			_prefabResource = resourcePath;
			return this;
		}

		public ConcreteBinder AsSingle()
		{
			_single = true;
			return this;
		}

		public ConcreteBinder AsTransient()
		{
			_single = false;
			return this;
		}

		public ConcreteBinder WithArguments(params object[] args)
		{
			_args = args;
			return this;
		}

		internal object getInstance()
		{
			if (_hasInstance)
			{
				return _instance;
			}
			if (!_single)
			{
				return build(null);
			}
			object key = _componentOn == null && _prefab == null && _prefabResource == null ? (object)_concrete : this;
			if (!_container.singletons.TryGetValue(key, out object instance))
			{
				instance = build(built =>
				{
					_container.singletons[key] = built;
					_container.track(built);
				});
			}
			return instance;
		}

		private object build(Action<object> onBuilt)
		{
			if (_componentOn != null)
			{
				Component component = _componentOn.AddComponent(_concrete);
				onBuilt?.Invoke(component);
				_container.Inject(component);
				return component;
			}
			if (_prefab != null || _prefabResource != null)
			{
				Object prefab = _prefab ?? Resources.Load<GameObject>(_prefabResource);
				if (prefab == null)
				{
					throw new ZenjectException("Could not find prefab at resource location '" + _prefabResource + "'");
				}
				Component found = _container.InstantiatePrefab(prefab).GetComponentsInChildren<Component>(true)
					.FirstOrDefault(c => _concrete.IsInstanceOfType(c));
				if (found == null)
				{
					throw new ZenjectException("Could not find component '" + _concrete.FullName + "' on prefab '" + prefab.name + "'");
				}
				onBuilt?.Invoke(found);
				return found;
			}
			return _container.create(_concrete, _args.Select(a => (a.GetType(), a)), onBuilt);
		}
	}
}
