/*
 * Search routine that reports through the progress object, given a container and parameters.
 */
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.Interfaces
{
	public interface IFindInvalidObjectStrategy
	{
		void Find(IIocContainer container, IFindInvalidObjectProgress progress, FindInvalidObjectParameters parameters);
	}
}
