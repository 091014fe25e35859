/*
 * Checks the read marks that LocalCache keeps per pair of feed and item, using fresh GUIDs so the
 * keys belong to this test alone.
 */
using System;
using Telmezo.Droid;
using Xunit;

namespace Telmezo.Tests
{
    public class LocalCacheTests
    {
        [Fact]
        public void ReadsAreAddedCheckedRemovedAndCleared()
        {
            var cache = LocalCache.Instance;
            Guid feed = Guid.NewGuid(), item = Guid.NewGuid(), other = Guid.NewGuid();

            // Marking the same pair twice must not stack. One removal makes it unread, and a
            // second removal returns false.
            cache.AddFeedItemRead(feed, item);
            cache.AddFeedItemRead(feed, item);
            cache.AddFeedItemRead(feed, other);
            Assert.True(cache.IsFeedItemRead(feed, item));
            Assert.False(cache.IsFeedItemRead(other, item));

            Assert.True(cache.RemoveFeedItemRead(feed, item));
            Assert.False(cache.IsFeedItemRead(feed, item));
            Assert.False(cache.RemoveFeedItemRead(feed, item));

            cache.ClearFeedItemReads();
            Assert.False(cache.IsFeedItemRead(feed, other));
        }
    }
}
