/*
 * Extends ITextBlock with separate source and target comparison states per symbol position.
 */
namespace Devart.Shell {
    public interface IModifiedTextBlock : ITextBlock {
        ComparisonState GetSourceSymbolState(int lineIndex, int symbolIndex);
        ComparisonState GetTargetSymbolState(int lineIndex, int symbolIndex);
    }
}
