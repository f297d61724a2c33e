/*
 * Interceptor for a metadata proxy that answers the Name getter with the name given at
 * construction and leaves other calls' return values unset.
 */
using Castle.DynamicProxy;

namespace Devart.SytaTor.Integration.Internal
{
	internal class ClassificationTypenameAttributeMetadataView: IInterceptor
	{
		public ClassificationTypenameAttributeMetadataView(string name)
        {
			_name = name;
		}
		public virtual void Intercept(IInvocation invocation)
		{
			if (invocation.Method.Name == "get_Name")
				invocation.ReturnValue = _name;
        }
		private readonly string _name;
	}
}
