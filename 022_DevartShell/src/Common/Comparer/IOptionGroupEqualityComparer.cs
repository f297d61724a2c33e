/*
 * Contract for comparing two option groups of one type on a single option, named by its id.
 */
using Devart.Shell.Common.OptionGroup;

namespace Devart.Shell.Common.Comparer;

public interface IOptionGroupEqualityComparer<TOptionGroup>
    where TOptionGroup : IOptionGroup
{
    bool Compare(TOptionGroup x, TOptionGroup y, string optionId);
}
