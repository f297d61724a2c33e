namespace Devart.Shell.IocContainer
{
	using System;
	using System.Runtime.Serialization;
	
	/// <summary>
	/// Exception that is throw when component is not registered in container.
	/// </summary>
	[Serializable]
	public class ComponentNotRegisteredException : Exception
	{
		public ComponentNotRegisteredException()
			: base()
		{
		}

		public ComponentNotRegisteredException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Used by Container.Resolve to wrap an Autofac resolution error that has no inner
		/// exception.
		/// </summary>
		public ComponentNotRegisteredException(string message, System.Exception inner)
			: base(message, inner)
		{
		}

		/// <summary>
		/// Needed so the serializable exception can be rebuilt across serialization.
		/// </summary>
		protected ComponentNotRegisteredException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
