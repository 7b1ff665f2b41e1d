/*
 * Checks the text parsers directly, without the phone host: splitting title from date, reading lrc
 * subtitles with two separate readers, and extracting an article page's fields.
 */
using System.Text;
using Xunit;

namespace VOA.Tests
{
    public class RuleTests
    {
        [Fact]
        public void TitleMatchSplitsTheDateFromTheTitle()
        {
            var match = new TitleMatch();
            // Only year and month are kept as the date, so "2012-3-15" gives "2012-3".
            match.SetContent("[2012-3-15]Scientists Study Sleep");
            Assert.Equal("Scientists Study Sleep", match.GetTitle());
            Assert.Equal("2012-3", match.GetDate());
            // Text without a bracketed date yields an empty title rather than the whole text.
            match.SetContent("No date here");
            Assert.Equal("", match.GetTitle());
        }

        [Fact]
        public void LrcLinesOfOneTimeAreJoinedAndReadingStopsAtABlankLine()
        {
            // Entries 00:01.50 and 00:01.90 share the key 00:01 and are joined. The blank line
            // ends reading, so 01:05 never appears.
            var lrc = new MemoryStream(Encoding.UTF8.GetBytes("[00:01.50]One\n[00:01.90] and more\n[01:02.00]Two\n\n[01:05.00]Never\n"));
            var lines = new LrcProcess().GetLrcDic(lrc);
            Assert.Equal(new[] { "00:01", "01:02" }, lines.Keys);
            Assert.Equal(new[] { "One and more", "Two" }, lines.Values);
        }

        [Fact]
        public void LrcControlKeysEachLineByItsTimeEachTimeItReads()
        {
            var control = new PhoneApp1.LrcControl();
            string lrc = "[00:01.50]One\n[00:01.90] and more\n[01:02.00]One\n";
            control.GetLrcDic(new MemoryStream(Encoding.UTF8.GetBytes(lrc)));
            // The second read on the same control still gives two keys, and the repeated text
            // "One" is kept under each of its times.
            var lines = control.GetLrcDic(new MemoryStream(Encoding.UTF8.GetBytes(lrc)));
            Assert.Equal(new[] { "00:01", "01:02" }, lines.Keys);
            Assert.Equal(new[] { "One and more", "One" }, lines.Values);
        }

        [Fact]
        public void MatchHelperReadsAnArticlePage()
        {
            // The same page file the local site serves, so parser and app see identical markup.
            string page = File.ReadAllText(Path.Combine(AppContext.BaseDirectory,
                "../../../../../stubs/Site/www/www.51voa.com/voa_special_english/sleep-43101.html"));
            var helper = new MatchHelper(page);
            Assert.Equal("Scientists Study Sleep", helper.GetTitle());
            Assert.Equal("2012-3-15", helper.GetTime());
            Assert.Equal("/path.asp?url=/201203/sleep-43101.mp3", helper.GetURL());
            Assert.Equal("/lrc/201203/sleep-43101.lrc", helper.GetLRC());
            Assert.Equal("/images/201203/sleep.jpg", helper.GetImg());
            Assert.StartsWith("<p>Scientists study sleep. People need rest.</p><p>", helper.GetText());
            // A page without an audio link gives an empty URL.
            Assert.Equal("", new MatchHelper("<p>only text</p>").GetURL());
        }
    }
}
