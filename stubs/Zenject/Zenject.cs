// Stand-in for Zenject's [Inject] attribute, ITickable and ZenjectException.
using System;

namespace Zenject
{
	/// <summary>
	/// Unlike Zenject's attribute, this one can't target parameters and has no Optional setting.
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property)]
	public class InjectAttribute : Attribute
	{
		public object Id { get; set; }
	}

	public interface ITickable
	{
		void Tick();
	}

	public class ZenjectException : Exception
	{
		public ZenjectException(string message) : base(message)
		{
		}
	}
}
