// Stand-in for Zenject's Factory<...> classes: Create(...) instantiates TValue through the container with the args.
using System;

namespace Zenject
{
	public abstract class FactoryBase<TValue>
	{
		[Inject] private DiContainer _container;

		protected TValue create(params (Type, object)[] args)
		{
			return (TValue)_container.instantiate(typeof(TValue), args);
		}
	}

	public class Factory<TParam1, TValue> : FactoryBase<TValue>
	{
		public virtual TValue Create(TParam1 param1)
		{
			return create((typeof(TParam1), param1));
		}
	}

	public class Factory<TParam1, TParam2, TValue> : FactoryBase<TValue>
	{
		public virtual TValue Create(TParam1 param1, TParam2 param2)
		{
			return create((typeof(TParam1), param1), (typeof(TParam2), param2));
		}
	}

	public class Factory<TParam1, TParam2, TParam3, TValue> : FactoryBase<TValue>
	{
		public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3)
		{
			return create((typeof(TParam1), param1), (typeof(TParam2), param2), (typeof(TParam3), param3));
		}
	}
}
