/*
 * Unit tests for small helpers: ObservableStack's change notifications, HtmlEncodedTextWriter's
 * escaping, the ToEnum string extension and the range of RandomUtility.Next. Each test drives one
 * helper directly and compares what it observes with a fixed expectation.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using Miravia.Application.Collections;
using Xunit;

namespace Miravia.Application.Tests
{
    public class HelperTests
    {
        [Fact]
        public void ObservableStackRaisesEventsForEachChange()
        {
            var stack = new ObservableStack<string>();
            var events = new List<string>();
            // Each collection event is recorded as its action and its first new or old item; Reset
            // carries neither, so it is recorded as "Reset:".
            stack.CollectionChanged += (s, e) => events.Add(e.Action + ":" + (e.NewItems ?? e.OldItems)?[0]);
            stack.PropertyChanged += (s, e) => events.Add(e.PropertyName);

            stack.Push("a");
            stack.Push("b");
            Assert.Equal("b", stack.Pop());
            Assert.True(stack.TryPop(out var popped));
            Assert.Equal("a", popped);
            Assert.False(stack.TryPop(out _));
            stack.Clear();

            // Each change raises CollectionChanged before PropertyChanged for Count, and the
            // failed TryPop on an empty stack raises no event.
            Assert.Equal(new[] { "Add:a", "Count", "Add:b", "Count", "Remove:b", "Count", "Remove:a", "Count", "Reset:", "Count" }, events);
        }

        [Fact]
        public void HtmlEncodedTextWriterEncodesTextOnce()
        {
            var output = new StringWriter();
            using (var writer = new HtmlEncodedTextWriter(output))
            {
                writer.WriteElementString("p", "Fish & \"Chips\" <hot>");
            }

            // Each of &, the quotes, < and > is escaped exactly once; a doubled escape such as
            // &amp;amp; would fail the test.
            Assert.Equal("<p>Fish &amp; &quot;Chips&quot; &lt;hot&gt;</p>", output.ToString());
        }

        [Fact]
        public void ToEnumIgnoresCaseAndThrowsOnUnknownName()
        {
            Assert.Equal(ServiceCachingBehavior.DisableCaching, "disablecaching".ToEnum<ServiceCachingBehavior>());
            // An unknown name throws ArgumentException instead of giving a default value.
            Assert.Throws<ArgumentException>(() => "Sometimes".ToEnum<ServiceCachingBehavior>());
        }

        [Fact]
        public void RandomUtilityStaysInRange()
        {
            var seen = new HashSet<int>();
            // Two hundred draws from Next(3) must stay within 0 to 2 and together hit all three
            // values, so the upper bound is exclusive.
            for (var i = 0; i < 200; i++)
            {
                var value = RandomUtility.Next(3);
                Assert.InRange(value, 0, 2);
                seen.Add(value);
            }
            Assert.Equal(3, seen.Count);
        }
    }
}
