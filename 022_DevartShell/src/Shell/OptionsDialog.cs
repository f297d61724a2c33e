/*
 * Builds a modal options form from option page exports, grouping them under category nodes in a
 * tree and showing the selected page in a panel that fills the rest. A page loads its controls the
 * first time its node is selected and is then kept in the list of shown pages, and only those
 * pages take part in OK and Cancel. OK checks the shown pages in the order they were first shown
 * and jumps to the first that fails. When all pass, OK applies every shown page and closes with an
 * OK result; any other close makes each shown page discard its changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Devart.Shell
{
  /// <summary>
  /// The options dialog: the option pages that [OptionPage] classes export (where their feature is available),
  /// by category in a tree, each beside it when selected. A page loads its values when first shown; OK has each
  /// page shown validate, then apply its changes; Cancel has each discard them.
  /// </summary>
  internal sealed class OptionsDialog : Form
  {
    /// <summary>
    /// Pages shown at least once, in the order first shown; Apply and OnFormClosed act only on
    /// these.
    /// </summary>
    private readonly List<IOptionPage> pages = new List<IOptionPage>();
    private readonly IOptionGroup optionGroup;
    private readonly TreeView tree = new TreeView { Dock = DockStyle.Left, Width = 200, HideSelection = false };
    private readonly Panel host = new Panel { Dock = DockStyle.Fill, Padding = new Padding(8) };

    public OptionsDialog(string navigateTo, IOptionGroup optionGroup)
    {
      this.optionGroup = optionGroup;
      Text = "Options";
      Size = new Size(760, 520);
      StartPosition = FormStartPosition.CenterParent;
      ShowInTaskbar = MinimizeBox = MaximizeBox = false;
      // OK has no DialogResult, so clicking it closes the form only when Apply sets one; Cancel
      // closes on its own.
      Button ok = new Button { Text = "OK" }, cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
      FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
      buttons.Controls.AddRange(new Control[] { cancel, ok });
      // Docked controls are laid out from the end of the collection backwards, so the buttons take
      // the bottom, the tree takes the left, and the host fills what remains.
      Controls.AddRange(new Control[] { host, tree, buttons });
      AcceptButton = ok;
      CancelButton = cancel;
      ok.Click += (sender, e) => Apply();
      tree.AfterSelect += (sender, e) => ShowPage(e.Node.Tag as Control);

      TreeNode selected = null;
      var exports = ServiceManager.GetService<IMefService>().GetExports<IOptionPage>().OfType<MefService.ExportDefinitionInfo>()
        .Where(export => ServiceManager.Features.IsAvailable(export.GetProperty<string>("Feature")))
        .OrderBy(export => export.GetProperty<string>("Category")).ThenBy(export => export.GetProperty<int>("Order"));
      foreach (MefService.ExportDefinitionInfo export in exports)
      {
        // The second argument allows a page class whose parameterless constructor is not public.
        IOptionPage page = (IOptionPage)Activator.CreateInstance(export.PartType, true);
        if (!page.IsPageAvailable)
        {
          (page as IDisposable)?.Dispose();
          continue;
        }
        string id = export.GetProperty<string>("Id"), category = export.GetProperty<string>("Category") ?? string.Empty;
        string name = export.GetProperty<string>("Name");
        Type resource = export.GetProperty<Type>("Resource");
        // Category nodes are found by key, so all pages of one category share a single parent
        // node.
        TreeNode parent = tree.Nodes[category] ?? tree.Nodes.Add(category, category);
        // The text is the resource string when both a resource type and a name are given,
        // otherwise the name, or the id when there is no name.
        TreeNode node = parent.Nodes.Add(id, resource == null || name == null ? name ?? id : new StringResourceAttribute(resource, name).GetValue());
        node.Tag = page;
        // The page is named by its id, or by its category and name ("DataEditor\General").
        if (selected == null && navigateTo != null && (string.Equals(navigateTo, id, StringComparison.OrdinalIgnoreCase)
            || string.Equals(navigateTo, category + "\\" + name, StringComparison.OrdinalIgnoreCase)))
          selected = node;
      }
      tree.ExpandAll();
      // Setting the selection fires AfterSelect, which loads and shows the page; with no match the
      // first page of the first category is chosen.
      tree.SelectedNode = selected ?? (tree.Nodes.Count > 0 ? tree.Nodes[0].Nodes[0] : null);
    }

    public bool Cancelled => DialogResult != DialogResult.OK;

    private void ShowPage(Control page)
    {
      if (page == null)
        return;
      if (!pages.Contains((IOptionPage)page))
      {
        if (optionGroup == null)
          ((IOptionPage)page).LoadToControls();
        else
          ((IOptionPage)page).LoadToControls(optionGroup);
        pages.Add((IOptionPage)page);
      }
      host.Controls.Clear();
      page.Dock = DockStyle.Fill;
      host.Controls.Add(page);
    }

    private void Apply()
    {
      // FirstOrDefault stops at the first failure, and BeforeApplyChanges runs only after a page's
      // controls validate.
      IOptionPage invalid = pages.FirstOrDefault(page => !page.ValidateControls() || !page.BeforeApplyChanges(this));
      if (invalid != null)
      {
        // The node is always found, since every shown page came from a node's Tag.
        tree.SelectedNode = AllNodes(tree.Nodes).First(node => node.Tag == invalid);
        return;
      }
      pages.ForEach(page => page.ApplyChanges());
      DialogResult = DialogResult.OK;
    }

    private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
    {
      return nodes.Cast<TreeNode>().SelectMany(node => new[] { node }.Concat(AllNodes(node.Nodes)));
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      if (Cancelled)
        pages.ForEach(page => page.DiscardChanges());
      base.OnFormClosed(e);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        AllNodes(tree.Nodes).Select(node => node.Tag).OfType<IDisposable>().ToList().ForEach(page => page.Dispose());
      base.Dispose(disposing);
    }
  }
}
