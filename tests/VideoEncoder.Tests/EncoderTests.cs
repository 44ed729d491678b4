/*
 * Runs the video encoder on short test clips that ffmpeg generates into a temporary folder, and
 * checks the files, media details, progress events and command-line switches it produces.
 * ClipFixture makes the clips once per test class and deletes its folder at the end.
 * EncoderTestsBase.Encode subscribes to the encoder's progress event, starts an encode and blocks
 * until a Completed event arrives, so each test reads results only after the converter has
 * finished. Work folders are fresh, uniquely named subfolders of the fixture folder, so no two
 * encodes write to the same path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

using System.Threading;
using FxVideoEncoder;
using Xunit;

public class ClipFixture : IDisposable
{
    /// <summary>
    /// Each fixture instance gets its own folder, so the two test classes here, each with its own
    /// fixture, never share clips or work folders.
    /// </summary>
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "encoder-tests-" + Guid.NewGuid().ToString("N"));
    public readonly string Clip;
    public readonly string ShortClip;

    public ClipFixture()
    {
        // The encoder looks for its converter beside the entry assembly, as in a program; the
        // test host has none in this domain, so this assembly is made the entry by running it.
        if (System.Reflection.Assembly.GetEntryAssembly() == null)
        {
            AppDomain.CurrentDomain.ExecuteAssembly(typeof(ClipFixture).Assembly.Location);
        }
        Directory.CreateDirectory(Folder);
        // Ten seconds at 320x240 and 25 frames per second; tests compare the reported input
        // duration, size and rate against these values.
        Clip = MakeClip("clip.avi", 10);
        // A clip so short that the converter may exit before its console has been read.
        ShortClip = MakeClip("short.avi", 1);
    }

    /// <summary>
    /// Generates a synthetic test-pattern clip through ffmpeg's lavfi testsrc source, with -y
    /// overwriting any file of that name; the clip exists once WaitForExit returns.
    /// </summary>
    private string MakeClip(string name, int seconds)
    {
        string path = Path.Combine(Folder, name);
        using (var ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg",
            "-v error -y -f lavfi -i testsrc=duration=" + seconds + ":size=320x240:rate=25 \"" + path + "\"") { UseShellExecute = false }))
        {
            ffmpeg.WaitForExit();
        }
        return path;
    }

    public void Dispose()
    {
        // The recursive delete also removes every work folder made by NewWorkFolder, because they
        // all live under Folder.
        Directory.Delete(Folder, true);
    }

    /// <summary>
    /// Has no body: it exists only so that ExecuteAssembly in the constructor has an entry point to
    /// run.
    /// </summary>
    public static void Main()
    {
    }
}

/// <summary>
/// Through IClassFixture, xunit creates one ClipFixture for each derived test class and passes it
/// to the constructor.
/// </summary>
public abstract class EncoderTestsBase : IClassFixture<ClipFixture>
{
    protected readonly ClipFixture clip;

    protected EncoderTestsBase(ClipFixture clip)
    {
        this.clip = clip;
    }

    /// <summary>
    /// Runs one encode and waits for it. The list is filled under a lock, so the handler and the
    /// test thread don't touch it at once. Only the Completed phase sets the signal, and 60 seconds
    /// without it fails the test. On a reused encoder each call adds another handler; earlier
    /// handlers still fire but only touch their own, already-set signal and list.
    /// </summary>
    protected EncoderOutput Encode(EncoderInput input, List<EncoderProgressEventArgs> events = null, Encoder encoder = null)
    {
        var completed = new ManualResetEvent(false);
        encoder = encoder ?? new Encoder();
        encoder.EncoderEvent += (sender, e) =>
        {
            lock (completed)
            {
                events?.Add(e);
            }
            if (e.Phase == EncoderProgressPhase.Completed)
            {
                completed.Set();
            }
        };
        // A request with no input file defaults to the ten-second clip.
        input.InputFilePath = input.InputFilePath ?? clip.Clip;
        EncoderOutput output = encoder.Encode(input);
        Assert.True(completed.WaitOne(TimeSpan.FromSeconds(60)), "the converter did not complete");
        return output;
    }

    protected string NewWorkFolder()
    {
        // The path does not exist yet: a new GUID folder with a work subfolder, under the fixture
        // folder so that Dispose removes it.
        return Path.Combine(clip.Folder, Guid.NewGuid().ToString("N"), "work");
    }
}

public class EncoderTests : EncoderTestsBase
{
    public EncoderTests(ClipFixture clip) : base(clip)
    {
    }

    [Fact]
    public void EncodeWritesTheOutputWithTheRequestedSwitchesIntoANewWorkFolder()
    {
        string work = NewWorkFolder();
        // Asks for half the clip's size, 15 fps, two seconds and a video bit rate; each assert
        // below checks one request against the written file or the reported output.
        EncoderOutput output = Encode(new EncoderInput
        {
            WorkFolder = work,
            OutputContentType = "divx",
            Dimensions = new Size(160, 120),
            FramesPerSecond = 15,
            Duration = TimeSpan.FromSeconds(2),
            VideoBitRate = 200000
        });

        string written = Path.Combine(work, "clip.avi");
        Assert.Equal(written, output.OutputMedia.Path);
        // In an AVI file the codec tag is stored as ASCII text, so finding it in the raw bytes
        // shows which codec was used.
        Assert.Contains("DIVX", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(written)));
        Assert.Equal(new Size(160, 120), output.OutputMedia.Dimensions);
        Assert.Equal(15, output.OutputMedia.FramesPerSecond);
        // GetMediaDuration measures the file itself, so this checks the requested duration
        // independently of what the encoder reports.
        Assert.Equal(2, MediaInfo.GetMediaDuration(written).TotalSeconds);
        Assert.Equal(TimeSpan.FromSeconds(2), output.OutputMedia.Duration);
    }

    /// <summary>
    /// Each content type maps to the container extension beside it; the output keeps the input's
    /// base name, and a non-empty file shows that the encode ran.
    /// </summary>
    [Theory]
    [InlineData("mpeg-1", "mpg")]
    [InlineData("mpeg-2", "mpg")]
    [InlineData("divx", "avi")]
    [InlineData("xvid", "avi")]
    [InlineData("mpeg-4", "mp4")]
    [InlineData("mkv", "mkv")]
    public void EachContentTypeIsWrittenUnderItsExtension(string contentType, string extension)
    {
        string work = NewWorkFolder();
        // One second keeps each of the six encodes short.
        Encode(new EncoderInput { WorkFolder = work, OutputContentType = contentType, Duration = TimeSpan.FromSeconds(1) });
        Assert.True(new FileInfo(Path.Combine(work, "clip." + extension)).Length > 0);
    }

    [Fact]
    public void ProgressReportsEncodingPercentagesThenCompleted()
    {
        var events = new List<EncoderProgressEventArgs>();
        // No Duration is set, so the whole ten-second clip is encoded.
        Encode(new EncoderInput { WorkFolder = NewWorkFolder(), OutputContentType = "mpeg-2" }, events);

        EncoderProgressEventArgs[] encoding = events.Where(e => e.Phase == EncoderProgressPhase.Encoding).ToArray();
        Assert.NotEmpty(encoding);
        // Encoding events may report anything from 0 to 101, but the last event must be Completed
        // at exactly 100.
        Assert.All(encoding, e => Assert.InRange(e.PercentComplete, 0, 101));
        Assert.Equal(EncoderProgressPhase.Completed, events.Last().Phase);
        Assert.Equal(100, events.Last().PercentComplete);
    }

    /// <summary>
    /// The first encode on a shared encoder must not stop the second from reading its own console:
    /// the second still reports Encoding events and the input's 10 seconds and 320x240.
    /// </summary>
    [Fact]
    public void ASecondEncodeOnTheSameEncoderReadsItsOwnConsoleAgain()
    {
        var encoder = new Encoder();
        Encode(new EncoderInput { WorkFolder = NewWorkFolder(), OutputContentType = "mpeg-1" }, null, encoder);
        var events = new List<EncoderProgressEventArgs>();
        EncoderOutput output = Encode(new EncoderInput { WorkFolder = NewWorkFolder(), OutputContentType = "mpeg-1" }, events, encoder);

        Assert.Contains(events, e => e.Phase == EncoderProgressPhase.Encoding);
        Assert.Equal(TimeSpan.FromSeconds(10), output.InputMedia.Duration);
        Assert.Equal(new Size(320, 240), output.InputMedia.Dimensions);
    }

    [Fact]
    public void UnderACommaDecimalCultureTheConsolesNumbersAreReadWithAPoint()
    {
        // Set process-wide rather than on this thread only, so threads other than the test thread
        // also run under de-DE, where the decimal separator is a comma; finally puts the old value
        // back for other tests.
        CultureInfo before = CultureInfo.DefaultThreadCurrentCulture;
        CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
        try
        {
            var events = new List<EncoderProgressEventArgs>();
            EncoderOutput output = Encode(new EncoderInput { WorkFolder = NewWorkFolder(), OutputContentType = "mpeg-1" }, events);

            EncoderProgressEventArgs[] encoding = events.Where(e => e.Phase == EncoderProgressPhase.Encoding).ToArray();
            Assert.NotEmpty(encoding);
            Assert.All(encoding, e => Assert.InRange(e.PercentComplete, 0, 101));
            // The clip was made at 25 frames per second; under de-DE both the input and the output
            // must still report 25.
            Assert.Equal(25, output.InputMedia.FramesPerSecond);
            Assert.Equal(25, output.OutputMedia.FramesPerSecond);
        }
        finally
        {
            CultureInfo.DefaultThreadCurrentCulture = before;
        }
    }

    [Fact]
    public void CalculateOutputSizeFitsTheAspectIntoDimensionsAndNeverEnlarges()
    {
        // Fitting into 640x480 keeps the aspect: 1280x720 scales by min(640/1280, 480/720) = 0.5
        // to 640x360; 500x600 scales by min(1.28, 0.8) = 0.8 to 400x480; 320x240 would scale by 2
        // but stays 320x240, since sizes are never enlarged.
        var input = new EncoderInput { Dimensions = new Size(640, 480) };
        Assert.Equal(new Size(640, 360), input.CalculateOutputSize(new Size(1280, 720)));
        Assert.Equal(new Size(400, 480), input.CalculateOutputSize(new Size(500, 600)));
        Assert.Equal(new Size(320, 240), input.CalculateOutputSize(new Size(320, 240)));
    }

    [Fact]
    public void GetMediaDurationGivesWholeSecondsOrZeroForAFileThatCannotBeRead()
    {
        // The generated clip gives ten seconds; a text file and a path that does not exist both
        // give TimeSpan.Zero instead of an exception.
        Assert.Equal(TimeSpan.FromSeconds(10), MediaInfo.GetMediaDuration(clip.Clip));
        string text = Path.Combine(clip.Folder, "notes.txt");
        File.WriteAllText(text, "not a media file");
        Assert.Equal(TimeSpan.Zero, MediaInfo.GetMediaDuration(text));
        Assert.Equal(TimeSpan.Zero, MediaInfo.GetMediaDuration(Path.Combine(clip.Folder, "missing.avi")));
    }

    [Fact]
    public void SwitchesFollowTheContentTypeAndZeroValuesAddNone()
    {
        // With mpeg-4 only -vcodec h264 follows the fixed input and overwrite switches, and once
        // the options are built, OutputContentType holds the container extension mp4.
        var input = new EncoderInput { InputFilePath = "in.avi", OutputContentType = "mpeg-4" };
        string plain = new FxVideoOptions(input).GetOptions();
        Assert.Equal("-i \"in.avi\" -y  -vcodec h264 ", plain);
        Assert.Equal("mp4", input.OutputContentType);

        // Each nonzero value adds one switch, in the order ab, b, r, t, then the codec; a height
        // of 0 adds no size switch, and 90 seconds becomes -t 90.
        input = new EncoderInput
        {
            InputFilePath = "in.avi", OutputContentType = "xvid", AudioBitRate = 64, VideoBitRate = 300,
            Dimensions = new Size(320, 0), FramesPerSecond = 12, Duration = TimeSpan.FromSeconds(90)
        };
        // The match is exact, including the two spaces after -y.
        Assert.Equal("-i \"in.avi\" -y  -ab 64 -b 300 -r 12 -t 90 -vcodec xvid ", new FxVideoOptions(input).GetOptions());
        Assert.Equal("avi", input.OutputContentType);
    }
}

// In a class of its own, so that it runs from the start of the test run, beside the others.
public class EncoderMediaDetailsTests : EncoderTestsBase
{
    public EncoderMediaDetailsTests(ClipFixture clip) : base(clip)
    {
    }

    [Fact]
    public void MediaDetailsComeFromTheConvertersConsoleAndTheInputDurationStandsInForAMissingRequest()
    {
        // With no Duration requested, the output's duration must equal the input's one second, and
        // all six details must still be reported.
        EncoderOutput output = Encode(new EncoderInput { InputFilePath = clip.ShortClip, WorkFolder = NewWorkFolder(), OutputContentType = "mpeg-1" });

        Assert.Equal(TimeSpan.FromSeconds(1), output.InputMedia.Duration);
        Assert.Equal(new Size(320, 240), output.InputMedia.Dimensions);
        Assert.Equal(25, output.InputMedia.FramesPerSecond);
        Assert.Equal(new Size(320, 240), output.OutputMedia.Dimensions);
        Assert.Equal(25, output.OutputMedia.FramesPerSecond);
        Assert.Equal(TimeSpan.FromSeconds(1), output.OutputMedia.Duration);
    }
}
