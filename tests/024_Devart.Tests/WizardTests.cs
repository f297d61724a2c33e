/*
 * Drives a three-page wizard and a wizard step list through navigation, a refused page change,
 * execution and keyboard input. ThreePageWizard registers the pages 'first', 'second' and 'last',
 * all of the one Page type, and counts its executions. Page reads the static Refuse flag and
 * throws from BeforeLeavePageAsync while it is on 'second'. When SkipSecond is set, CanShowPage
 * turns 'second' away on forward moves. The wizard tests run inside a ProgramShell for the shell's
 * services; the list box test needs none.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Devart.Shell.Wizards;
using Xunit;

namespace Devart.Shell.Tests
{
  public class WizardTests
  {
    private sealed class Page : WizardPage
    {
      /// <summary>
      /// Static, so it affects every Page; the test sets it and clears it in a finally block so
      /// that a failed assertion can't carry it into later code.
      /// </summary>
      public static bool Refuse;

      public Page(IWizard wizard) : base(wizard) { }

      /// <summary>
      /// Throwing OperationCanceledException is how a page refuses to be left; only 'second'
      /// refuses, and only while Refuse is set.
      /// </summary>
      public override Task BeforeLeavePageAsync(CancellationToken cancellationToken)
      {
        if (Refuse && Id == "second")
          throw new OperationCanceledException();
        return base.BeforeLeavePageAsync(cancellationToken);
      }
    }

    private sealed class ThreePageWizard : Wizard
    {
      public int Executed;

      /// <summary>Going forward skips the second page.</summary>
      public bool SkipSecond;

      /// <summary>
      /// RegisterPages is protected, so Start exposes it; after Start, the first NextPage is what
      /// shows 'first'.
      /// </summary>
      public void Start() { RegisterPages(); }

      /// <summary>
      /// Id is read through a cast to WizardPage, so CurrentPage must be a WizardPage whenever this
      /// is read.
      /// </summary>
      public string PageId { get { return ((WizardPage)CurrentPage).Id; } }

      protected override void RegisterPages()
      {
        RegisterPage(typeof(Page), "first", "First", null, null);
        RegisterPage(typeof(Page), "second", "Second", null, null);
        RegisterPage(typeof(Page), "last", "Last", null, null);
      }

      protected override void DoExecuteInternal() { Executed++; }

      /// <summary>
      /// Returns false only when SkipSecond is set, the move is forward and the candidate is
      /// 'second'; going back, or with SkipSecond off, any page may be shown.
      /// </summary>
      protected override bool CanShowPage(bool forward, string currentPageId, string candidateId) { return !SkipSecond || !forward || candidateId != "second"; }
    }

    [Fact]
    public async Task WizardMovesNextBackAndFinishesAndStaysWhereThePageRefusesToLeave()
    {
      // The wizard uses the services of the program's shell.
      using (new ProgramShell())
      {
        var wizard = new ThreePageWizard();
        wizard.Start();
        // Next, Next, Back, Next visits first, second, first, second, so the wizard is on 'second'
        // when the refusal is switched on.
        await wizard.NextPage();
        Assert.Equal("first", wizard.PageId);
        await wizard.NextPage();
        Assert.Equal("second", wizard.PageId);
        wizard.PrevPage();
        Assert.Equal("first", wizard.PageId);
        await wizard.NextPage();

        Page.Refuse = true;
        try
        {
          // ThrowsAnyAsync also accepts subclasses of OperationCanceledException; afterwards the
          // wizard must still be on the page that refused.
          await Assert.ThrowsAnyAsync<OperationCanceledException>(() => wizard.NextPage());
          Assert.Equal("second", wizard.PageId);
        }
        finally
        {
          Page.Refuse = false;
        }

        await wizard.NextPage();
        Assert.Equal("last", wizard.PageId);
        // On the last page Steps is FinalPage, and PrepareToExecute must return true before
        // DoExecute runs.
        Assert.Equal(UISequenceSteps.FinalPage, wizard.Steps);
        WizardExecutionDoneEventArgs done = null;
        // The handler is attached before DoExecute so the done event is caught; the run is
        // expected to report no Exception and not be aborted.
        wizard.ExecutionDone += (s, e) => done = e;
        Assert.True(wizard.PrepareToExecute());
        wizard.DoExecute();
        Assert.Equal(1, wizard.Executed);
        Assert.NotNull(done);
        Assert.Null(done.Exception);
        Assert.False(wizard.Aborted);
      }
    }

    [Fact]
    public void EnterInTheStepListClicksOnlyAnEnabledSelectedStep()
    {
      using (var list = new WizardListBox())
      {
        // Only the first step has AllowNavigation set; the second keeps its default and serves as
        // the disabled step.
        list.Update(new[] { new WizardPageInfo("First", null, null, null, "first", 0) { AllowNavigation = true },
          new WizardPageInfo("Second", null, null, null, "second", 1) });
        var clicked = new System.Collections.Generic.List<int>();
        list.ItemClick += (sender, index) => clicked.Add(index);
        // OnKeyPress is protected on ListBox and so is reached by reflection; '\r' is the
        // character that Enter produces.
        var onKeyPress = typeof(ListBox).GetMethod("OnKeyPress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        // The key as the list receives it: with no step selected, with the disabled one, with the enabled one.
        foreach (int selected in new[] { -1, 1, 0 })
        {
          list.SelectedIndex = selected;
          onKeyPress.Invoke(list, new object[] { new KeyPressEventArgs('\r') });
        }
        // Selections -1 and 1 give no click and 0 gives one, so index 0 is the only value the
        // handler receives.
        Assert.Equal(new[] { 0 }, clicked);
      }
    }

    [Fact]
    public async Task JumpToAPageThatGoingForwardSkipsStaysOnTheCurrentPage()
    {
      using (new ProgramShell())
      {
        var wizard = new ThreePageWizard { SkipSecond = true };
        wizard.Start();
        await wizard.NextPage();
        Assert.Equal("first", wizard.PageId);

        // SetPage runs on a pool thread and is waited for at most 10 seconds, so a call that never
        // returns fails the test instead of hanging it.
        Task<bool> jump = Task.Run(() => wizard.SetPage("second"));
        Assert.True(jump.Wait(TimeSpan.FromSeconds(10)), "SetPage did not return");
        // CanShowPage turns away 'second' on the way forward, so SetPage returns false and the
        // page does not change.
        Assert.False(jump.Result);
        Assert.Equal("first", wizard.PageId);
      }
    }
  }
}
