/*
 * Adds a per-symbol comparison state lookup, by line and symbol index, to IComparedBlock.
 */
namespace Devart.Shell {
	public interface IModifiedComparedBlock : IComparedBlock {
		ComparisonState GetSymbolState(int lineIndex, int symbolIndex);
	}
}
