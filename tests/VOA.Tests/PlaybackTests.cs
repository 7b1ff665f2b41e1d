/*
 * Plays the Scientists Study Sleep audio on the host's simulated clock. The tests check the state
 * text, the time labels, the slider and the selected subtitle line after play, pause, replay,
 * drag, reaching the end, and reload. "wait" advances time by the given seconds, so positions are
 * asserted as whole-second labels plus a regex for the slider's fraction. The slider's 9.1 matches
 * the /00:00:09 length label. Some tests toggle SiteUp around opening the article to reach the
 * closed-audio and never-loaded cases.
 */
using Xunit;

namespace VOA.Tests
{
    public class PlaybackTests : PhoneTest
    {
        // Opens the article with audio, taps play, and turns to the subtitles by way of the full text,
        // since each pivot change shows or hides the app bar.
        string Playing()
        {
            Start();
            // Pause.png on the play button shows that playback began.
            Assert.Contains("AppBar: 播放 Pause.png", Do("tap Scientists Study Sleep", "tap 播放"));
            return Do("tap 全文", "tap 字幕");
        }

        [Fact]
        public void PlayRunsTheClockAndSelectsThePassedSubtitle()
        {
            Assert.Contains("TextBlock #TimeInfoTextBlock /00:00:09", Playing());
            // A 2.3-second wait shows as 00:00:02 on the whole-second label and as 2.x on the
            // slider.
            string screen = Do("wait 2.3");
            Assert.Contains("TextBlock People need rest. *", screen);
            Assert.Contains("TextBlock #NowTimeTextBlock 00:00:02", screen);
            Assert.Matches(@"Slider #MediaSlider 2\.\d/9\.1", screen);
            Assert.Contains("TextBlock #StateTextBlock Playing", screen);
        }

        [Fact]
        public void PlayAgainPausesAndStopsTheClock()
        {
            Playing();
            // After pausing, a further 1.2-second wait must leave the clock at 00:00:01, which
            // proves time stopped.
            string paused = Do("wait 1.2", "tap 播放");
            Assert.Contains("TextBlock #StateTextBlock Paused", paused);
            Assert.Contains("AppBar: 播放 Play2.png", paused);
            Assert.Contains("TextBlock #NowTimeTextBlock 00:00:01", Do("wait 1.2"));
        }

        [Fact]
        public void ReplayStopsAtTheStart()
        {
            Playing();
            string stopped = Do("wait 1.2", "tap 重播");
            Assert.Contains("TextBlock #StateTextBlock Stopped", stopped);
            Assert.Contains("TextBlock #NowTimeTextBlock 00:00:00", stopped);
            Assert.Contains("Slider #MediaSlider 0/9.1", stopped);
        }

        [Fact]
        public void DragMovesThePosition()
        {
            Playing();
            // Jumping to 5 and then waiting 0.3 seconds still reads 00:00:05 while playing
            // continues.
            string screen = Do("drag MediaSlider 5", "wait 0.3");
            Assert.Contains("TextBlock #NowTimeTextBlock 00:00:05", screen);
            Assert.Matches(@"Slider #MediaSlider 5\.\d/9\.1", screen);
        }

        [Fact]
        public void TheEndSelectsTheFirstLineAndShowsPlay()
        {
            Playing();
            // From 8 seconds, a 1.5-second wait passes the 9.1-second end, after which the first
            // line is selected and play is shown again.
            string ended = Do("drag MediaSlider 8", "wait 1.5");
            Assert.Contains("TextBlock Scientists study sleep. *", ended);
            Assert.Contains("AppBar: 播放 Play2.png", ended);
        }

        [Fact]
        public void PlayWhileTheAudioIsClosedOpensItAgainAndPlays()
        {
            Start();
            // Opening and leaving the article caches it. Reopening it with the site down then
            // leaves the MediaElement Closed.
            Do("tap Scientists Study Sleep", "back");
            SiteUp(false);
            Assert.Contains("MediaElement Closed", Do("tap Scientists Study Sleep"));
            SiteUp(true);
            Assert.Contains("TextBlock #StateTextBlock Playing", Do("tap 播放", "wait 0.3", "tap 全文", "tap 字幕"));
        }

        [Fact]
        public void PlayOnAnArticleThatNeverLoadedSaysThereIsNoAudio()
        {
            Start();
            // The site is down before the article is ever opened, so nothing of it is cached.
            SiteUp(false);
            string screen = Do("tap Scientists Study Sleep", "tap 播放", "wait 0.3");
            Assert.Contains("AppBar: 播放 (disabled)", screen);
            Assert.Contains("TextBlock #StateTextBlock 暂无音频", Do("tap 全文", "tap 字幕"));
        }

        [Fact]
        public void ReloadDuringPlaybackStopsAndLoadsAgain()
        {
            Playing();
            string reloaded = Do("tap 重新加载");
            Assert.Contains("TextBlock #StateTextBlock Stopped", reloaded);
            Assert.Contains("AppBar: 播放 Play2.png", reloaded);
            // Reloading must not duplicate subtitle lines, and playback starts again afterwards.
            Assert.Single(reloaded.Split('\n'), line => line.Trim() == "TextBlock People need rest.");
            Assert.Contains("TextBlock #StateTextBlock Playing", Do("tap 播放", "wait 0.3"));
        }
    }
}
