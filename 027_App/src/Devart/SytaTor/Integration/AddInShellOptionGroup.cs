/*
 * Option group named "Shell" whose constructor makes CheckUpdatesOnStartup default to true.
 */
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.Integration
{
	[OptionGroup(Name = "Shell")]
	public class AddInShellOptionGroup : ShellOptionGroup
	{
		public AddInShellOptionGroup()
		{
			base.ChangeDefaultValue("CheckUpdatesOnStartup", true);
		}
	}
}
