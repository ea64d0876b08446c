/*
 * Tests the control end to end against a real four-second clip with video and audio. ffmpeg
 * generates the clip once for the class. xUnit creates a new class instance for each test, so each
 * test gets its own form, control and empty temporary folder. Timing checks poll with WaitFor
 * rather than fixed sleeps wherever a state is waited for.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MyCSharpActiveX;
using Xunit;

// Each test drives the control as the page does: a Form holds it, then Init.
public class PlayerTests : IDisposable
{
    /// <summary>
    /// The static initializer runs MakeClip once, before first use, and the clip is shared by all
    /// tests.
    /// </summary>
    static readonly string Clip = MakeClip();
    /// <summary>
    /// A new GUID name per instance keeps files from other tests out of the FileSize counts.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
    readonly Form form = new Form();
    readonly VlcControl control = new VlcControl { Dock = DockStyle.Fill };

    static string MakeClip()
    {
        string clip = Path.Combine(Path.GetTempPath(), "vlcplayer-test.mp4");
        // -y overwrites an earlier clip, and both generated sources last four seconds, which the
        // Duration test relies on.
        Process.Start("ffmpeg", "-v error -y -f lavfi -i testsrc=duration=4 -f lavfi -i sine=duration=4 -g 25 " + clip).WaitForExit();
        return clip;
    }

    public PlayerTests()
    {
        Directory.CreateDirectory(folder);
        form.Controls.Add(control);
        form.Show();
    }

    public void Dispose()
    {
        // Every test leaves player_ set, so this Stop call doesn't hit a null player.
        control.Stop();
        form.Dispose();
    }

    static void WaitFor(Func<bool> condition)
    {
        // Polls up to 100 times at 100 ms, about 10 seconds, then asserts once more so a timeout
        // fails the test.
        for (int i = 0; i < 100 && !condition(); i++)
            Thread.Sleep(100);
        Assert.True(condition());
    }

    long FileSize(string pattern)
    {
        return Directory.GetFiles(folder, pattern).Select(f => new FileInfo(f).Length).Sum();
    }

    void Play(bool is_record = false)
    {
        control.Init(folder, is_record);
        control.PlayFile(Clip);
        // Waiting for half a second of playback ensures later assertions see a running player.
        WaitFor(() => control.GetPlayTime() > 0.5);
    }

    [Fact]
    public void PlayFileKnowsTheDurationAndAdvances()
    {
        Play();
        Assert.InRange(control.Duration(), 3.9, 4.1);
        double time = control.GetPlayTime();
        WaitFor(() => control.GetPlayTime() > time);
    }

    [Fact]
    public void PauseHoldsSeekMovesStopResets()
    {
        Play();
        control.Pause();
        // The first sleep lets the pause take effect; the time must then stay exactly the same for
        // the next 500 ms.
        Thread.Sleep(300);
        double time = control.GetPlayTime();
        Thread.Sleep(500);
        Assert.Equal(time, control.GetPlayTime());
        control.SetPlayTime(2.5);
        WaitFor(() => Math.Abs(control.GetPlayTime() - 2.5) < 0.2);
        control.Stop();
        // After Stop the time is expected to be exactly -0.001.
        Assert.Equal(-0.001, control.GetPlayTime());
    }

    [Fact]
    public void SetVolumeThenGetVolume()
    {
        Play();
        control.SetVolume(37);
        Assert.Equal(37, control.GetVolume());
    }

    [Fact]
    public void TakeSnapshotWritesPngIntoTheFolder()
    {
        Play();
        control.take_snapshot(folder);
        Assert.True(FileSize("\\*.png") > 0);
    }

    [Fact]
    public void PlayFileRtspPlaysALocation()
    {
        control.Init(folder, false);
        control.PlayFile_rtsp("file://" + Clip);
        WaitFor(() => control.GetPlayTime() > 0.5);
    }

    [Fact]
    public void VersionIsLibVlc3()
    {
        control.Init(folder, false);
        Assert.StartsWith("3.", control.Version());
    }

    [Fact]
    public void RecordStartThenStopLeavesARecording()
    {
        Play();
        control.video_record_start(folder);
        Thread.Sleep(1500);
        control.video_record_stop();
        Assert.True(FileSize("\\*") > 0);
    }

    [Fact]
    public void RecordingModeWritesAGrowingFile()
    {
        Play(true);
        // In recording mode an mp4 must appear and then grow while playing.
        WaitFor(() => FileSize("\\*.mp4") > 0);
        long size = FileSize("\\*.mp4");
        WaitFor(() => FileSize("\\*.mp4") > size);
        // After release the file size must stay the same for one second.
        control.Vlc_release();
        size = FileSize("\\*.mp4");
        Thread.Sleep(1000);
        Assert.Equal(size, FileSize("\\*.mp4"));
        // Re-initialising gives Dispose's Stop call a new player to work on.
        control.Init(folder, false);
    }

    [Fact]
    public void CallsBeforeAnythingPlaysDoNoHarm()
    {
        control.Init(folder, false);
        control.Pause();
        control.video_record_start(folder);
        control.video_record_stop();
        // Calls made before any media is set must neither throw nor create files.
        Assert.Empty(Directory.GetFiles(folder));
    }
}
