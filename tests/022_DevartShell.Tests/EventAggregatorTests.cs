/*
 * Exercises the shell's EventAggregator with two event types: one carries only an int, and the
 * other also passes the publisher's sender to filters. GetEvent hands back the same instance for a
 * type on every call. A filtered subscriber gets only the payloads its predicate accepts, and
 * Unsubscribe stops delivery to that delegate alone.
 */
using System.Collections.Generic;
using Devart.Shell;
using Xunit;

namespace Devart.Shell.Tests
{
  public class NumberEvent : CompositePresentationEvent<int> { }

  public class NamedEvent : CompositePresentationEventWithSender<string> { }

  public class EventAggregatorTests
  {
    [Fact]
    public void PublishReachesFilteredSubscribersUntilUnsubscribed()
    {
      var aggregator = new EventAggregator();
      Assert.Same(aggregator.GetEvent<NumberEvent>(), aggregator.GetEvent<NumberEvent>());

      var all = new List<int>();
      var even = new List<int>();
      NumberEvent numbers = aggregator.GetEvent<NumberEvent>();
      // The delegate is held in a variable, so Contains and Unsubscribe are given the same
      // instance that was subscribed.
      System.Action<int> onAll = all.Add;
      numbers.Subscribe(onAll, true);
      // Of 1, 2 and 4, only 1 fails n % 2 == 0, so even ends as {2, 4}, while all stays {1, 2}
      // once onAll is unsubscribed.
      numbers.Subscribe(even.Add, ThreadOption.PublisherThread, true, n => n % 2 == 0);

      numbers.Publish(1);
      numbers.Publish(2);
      Assert.Equal(new[] { 1, 2 }, all);
      Assert.Equal(new[] { 2 }, even);

      Assert.True(numbers.Contains(onAll));
      numbers.Unsubscribe(onAll);
      Assert.False(numbers.Contains(onAll));
      numbers.Publish(4);
      Assert.Equal(new[] { 1, 2 }, all);
      Assert.Equal(new[] { 2, 4 }, even);

      // The sender variant publishes (sender, payload); its filter sees the sender.
      var received = new List<string>();
      var named = aggregator.GetEvent<NamedEvent>();
      object wanted = new object();
      named.Subscribe(received.Add, ThreadOption.PublisherThread, true, (sender, payload) => sender == wanted);

      named.Publish(new object(), "other");
      named.Publish(wanted, "mine");
      Assert.Equal(new[] { "mine" }, received);
    }
  }
}
