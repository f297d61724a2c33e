using System;

namespace Devart.SytaTor.ExecutionListener
{
	/// <summary>
	/// A value made on first use by its factory and kept until ResetValue, after which the next use makes it again.
	/// </summary>
	internal sealed class ResettableLazy<T>
	{
		private readonly Func<T> factory;
		private Lazy<T> lazy;

		public ResettableLazy(Func<T> factory)
		{
			this.factory = factory;
			lazy = new Lazy<T>(factory);
		}

		public T Value => lazy.Value;

		public void ResetValue()
		{
			lazy = new Lazy<T>(factory);
		}
	}
}
