/*
 * Checks PAXmlJson's two relative-time texts by passing a time the given number of seconds before
 * now and matching only the text's ending.
 */
using System;
using PhotoAlbum;
using Xunit;

namespace PhotoAlbum.Tests
{
    public class TimeTextTests
    {
        /// <summary>
        /// Under a minute only " seconds ago" is fixed, as the count varies. Thirty hours reads
        /// "yesterday", forty days "one month ago" and four hundred days "one year ago".
        /// </summary>
        [Theory]
        [InlineData(10, " seconds ago")]
        [InlineData(90, "a minute ago")]
        [InlineData(10 * 60, "10 minutes ago")]
        [InlineData(60 * 60, "an hour ago")]
        [InlineData(5 * 3600, "5 hours ago")]
        [InlineData(30 * 3600, "yesterday")]
        [InlineData(10 * 86400, "10 days ago")]
        [InlineData(40 * 86400, "one month ago")]
        [InlineData(100 * 86400, "3 months ago")]
        [InlineData(400 * 86400, "one year ago")]
        [InlineData(800 * 86400, "2 years ago")]
        public void RelativeDatetimeNamesTheSpanSinceTheDate(int vSecondsAgo, string vExpected)
        {
            string lsText = new PAXmlJson().RelativeDatetime(DateTime.Now.AddSeconds(-vSecondsAgo));
            Assert.EndsWith(vExpected, lsText);
        }

        /// <summary>
        /// TimeAgo adds "about". Seventy seconds reads "about a minute ago" and ninety minutes
        /// "about an hour ago"; the month and year inputs sit an hour past thirty and 365 days.
        /// </summary>
        [Theory]
        [InlineData(10, " seconds ago")]
        [InlineData(70, "about a minute ago")]
        [InlineData(10 * 60, "about 10 minutes ago")]
        [InlineData(90 * 60, "about an hour ago")]
        [InlineData(5 * 3600, "about 5 hours ago")]
        [InlineData(30 * 3600, "yesterday")]
        [InlineData(10 * 86400, "about 10 days ago")]
        [InlineData(30 * 86400 + 3600, "about a month ago")]
        [InlineData(100 * 86400, "about 3 months ago")]
        [InlineData(365 * 86400 + 3600, "about a year ago")]
        [InlineData(800 * 86400, "about 2 years ago")]
        public void TimeAgoNamesTheSpanSinceTheDate(int vSecondsAgo, string vExpected)
        {
            string lsText = new PAXmlJson().TimeAgo(DateTime.Now.AddSeconds(-vSecondsAgo));
            Assert.EndsWith(vExpected, lsText);
        }
    }
}
