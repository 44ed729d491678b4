/*
 * Runs an external converter as a child process to re-encode one video file, building its command
 * line from an EncoderInput and reporting progress through EncoderEvent. Encode builds an
 * FxVideoOptions, which turns each input setting into a command-line switch held in a
 * NameValueCollection. It then starts the converter from the entry assembly's folder and returns
 * an EncoderOutput while the process is still running. A pool thread reads the process's error
 * stream. Lines before "stream mapping" fill in the input and output MediaInfo, and later "time="
 * lines become Encoding percentages. When the process exits, p_Exited waits for that reading to
 * finish and then reports Completed.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Threading;
using DexterLib;
using System.Diagnostics.CodeAnalysis;

namespace FxVideoEncoder
{
    public delegate void EncoderProgressEventHandler(object sender, EncoderProgressEventArgs args);

    public enum EncoderProgressPhase
    {
        Scanning,
        /// <summary>
        /// Raised by the error-stream reader each time a "time=" token parses.
        /// </summary>
        Encoding,
        AuxEncoding,
        /// <summary>
        /// Raised by p_Exited after the process ends and its error stream has been read.
        /// </summary>
        Completed
    }

    public class EncoderProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Computed as seconds encoded times 100 divided by the output duration in seconds;
        /// Completed events carry 100.
        /// </summary>
        public double PercentComplete;
        public EncoderProgressPhase Phase;
        public string Message;
        /// <summary>
        /// Id of the converter process the event refers to.
        /// </summary>
        public int ProcessId;

        public EncoderProgressEventArgs()
        {
        }

        /// <summary>
        /// Copies all four fields from the given instance.
        /// </summary>
        public EncoderProgressEventArgs(EncoderProgressEventArgs that)
            : this(that.PercentComplete, that.Message, that.Phase, that.ProcessId)
        {
        }

        public EncoderProgressEventArgs(double percentComplete, string message, EncoderProgressPhase phase, int processid)
        {
            PercentComplete = percentComplete;
            Message = message;
            Phase = phase;
            ProcessId = processid;
        }
    }

    public class Encoder
    {
        /// <summary>
        /// Set right after the process starts; p_Exited stamps this id on the Completed event.
        /// </summary>
        private int PID_p;
        /// <summary>
        /// Incremented before and decremented after each progress line; a line is parsed only when
        /// the increment returns 1, that is, when no other parse is in progress.
        /// </summary>
        private int Monitoring = 0;
        // Set once the converter's error stream has been read to its end.
        private readonly ManualResetEvent ConsoleRead = new ManualResetEvent(false);
        public int PID { get { return PID_p; } set { PID_p = value; } }
        /// <summary>
        /// Replaced by each EncodeProcess call and filled in afterwards by the reader thread, so
        /// its media details change while the conversion runs.
        /// </summary>
        private EncoderOutput CurrentEncoderOutput;
        private bool eventhandled = false;
        /// <summary>
        /// The process started by the most recent EncodeProcess call.
        /// </summary>
        private Process p;

        #region Events

        public event EncoderProgressEventHandler EncoderEvent;

        #endregion Events

        public Encoder()
        {
        }

        /// <summary>
        /// Returns before the conversion finishes. Input and output details keep being filled in by
        /// the reader thread, so they are complete only once the Completed event has fired.
        /// Exceptions from setup are rethrown to the caller.
        /// </summary>
        public EncoderOutput Encode(EncoderInput options)
        {
            if (PreEncodeProcess(options))
            {
                EncodeProcess(options);
            }
            return CurrentEncoderOutput;
        }
        
        /// <summary>
        /// Returns true, so EncodeProcess runs on every Encode call.
        /// </summary>
        private bool PreEncodeProcess(EncoderInput options)
        {
            return true;
        }

        private bool EncodeProcess(EncoderInput options)
        {
            // Building the options also writes the mapped file extension back into
            // options.OutputContentType. The output path below depends on this, so this line must
            // stay before it.
            FxVideoOptions fxvideooptions = new FxVideoOptions(options);
            string InputFilePath = options.InputFilePath;
            // The converter is looked up in the same folder as the entry assembly.
            string Assy = Assembly.GetEntryAssembly().Location;

            try
            {
                //
                // Create the output folder if required
                //
                if (!Directory.Exists(options.WorkFolder))
                {
                    Directory.CreateDirectory(options.WorkFolder);
                }

                //
                // Determine file locations
                //
                string ffmpegPath = Path.Combine(Path.GetDirectoryName(Assy), "Fxvideo.dll");
                // Example: input "C:\in\clip.mov" with content type "divx" has become extension
                // "avi" by now, giving "clip.avi" inside WorkFolder.
                string outputfile = Path.Combine(options.WorkFolder, Path.GetFileNameWithoutExtension(InputFilePath) + "." + options.OutputContentType);

                //
                // Create the CurrentEncoderOutput instance
                //
                CurrentEncoderOutput = new EncoderOutput();
                CurrentEncoderOutput.InputMedia = new MediaInfo();
                CurrentEncoderOutput.InputMedia.Path = InputFilePath;
                CurrentEncoderOutput.OutputMedia = new MediaInfo();
                CurrentEncoderOutput.OutputMedia.Path = outputfile;
                // Both resets let a reused Encoder parse the new run from scratch, and they make
                // p_Exited wait for this run's reader rather than a finished one.
                ParseState = -1;
                ConsoleRead.Reset();
                // A positive requested duration takes precedence over the one parsed from the
                // input. Otherwise SetInputMediaDuration copies the parsed input duration into the
                // output.
                if (options.Duration.TotalSeconds > 0)
                {
                    CurrentEncoderOutput.OutputMedia.Duration = options.Duration;
                }

                // Set last so the quoted output path is the final key and becomes the final
                // argument.
                fxvideooptions.OutputFile = outputfile;

                p = new Process();
                // Example result: -i "C:\in\clip.mov" -y  -b 800 -s 640x480 -vcodec mpeg4 -vtag
                // DIVX "C:\work\clip.avi"  (switches whose values were zero are left out).
                string args = fxvideooptions.GetOptions();
                p.StartInfo = new ProcessStartInfo(ffmpegPath, args);
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.UseShellExecute = false;
                // The converter runs in its own folder.
                p.StartInfo.WorkingDirectory = Path.GetDirectoryName(ffmpegPath);
                p.StartInfo.RedirectStandardOutput = true;
                // The error stream is the one MonitorEncoder reads for media details and progress.
                p.StartInfo.RedirectStandardError = true;
                // Without this, Exited never fires and no Completed event is raised.
                p.EnableRaisingEvents = true;
                p.Exited += new EventHandler(p_Exited);
                if (p.Start())
                {
                    PID = p.Id;
                    // Monitoring runs on the thread pool, so EncodeProcess returns as soon as the
                    // process has started.
                    System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(MonitorEncoder), p);
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex);
                // The exception is recorded on the current output and then rethrown.
                CurrentEncoderOutput.Ex = ex;
                throw ex;
            }
            return true;
        }

        #region Monitor encoding

        /// <summary>
        /// -1 before any section, 0 inside the Input section, 1 inside the Output section, 2 after
        /// "stream mapping". Values below 2 send lines to ParseForMediaInfo; 2 sends them to
        /// progress parsing.
        /// </summary>
        private int ParseState = -1;
        /// <summary>
        /// Queues a second pool work item that does the reading and then returns at once; the
        /// reading item owns the loop until the error stream ends.
        /// </summary>
        private void MonitorEncoder(object state)
        {
            Process p = (Process)state;
            string line = "";
            System.Threading.ThreadPool.QueueUserWorkItem((readerState) =>
            {
                try
                {
                    EncoderProgressEventArgs progressEvent;
                    // Errors on a single line are swallowed by the inner catch, so one bad line
                    // does not end the reading.
                    while (!p.StandardError.EndOfStream)
                    {
                        try
                        {
                            line = p.StandardError.ReadLine();
                            if (line == null)
                            {
                                continue;
                            }

                            if (ParseState < 2)
                            {
                                ParseForMediaInfo(line);
                            }
                            else if (CurrentEncoderOutput.OutputMedia.Duration.TotalSeconds > 0)
                            {
                                // Reached only with a positive output duration, since that
                                // duration is the divisor below. Without one, lines after stream
                                // mapping give no progress.
                                try
                                {
                                    if (1 == Interlocked.Increment(ref Monitoring) && line.Contains("time="))
                                    {
                                        // Tokens are split on single spaces; only the token that
                                        // carries "time=" is parsed.
                                        string[] split = line.Split(" ".ToCharArray());
                                        foreach (string s in split)
                                        {
                                            if (s.Contains("time="))
                                            {
                                                try
                                                {
                                                    // Example: with a 90 s output duration, "time=45.00"
                                                    // parses to 45 and gives 45 * 100 / 90 = 50 percent.
                                                    // A value that is not a plain number fails to parse
                                                    // and is dropped by the empty catch.
                                                    double dtime = double.Parse(s.Substring("time=".Length), CultureInfo.InvariantCulture);
                                                    double percentComplete = (dtime * 100) / CurrentEncoderOutput.OutputMedia.Duration.TotalSeconds;
                                                    progressEvent = new EncoderProgressEventArgs(percentComplete, "Encoder in progress", EncoderProgressPhase.Encoding, p.Id);
                                                    FireProgressUpdated(progressEvent);
                                                }
                                                catch (System.Exception)
                                                {
                                                }
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    // Runs for every line, so the counter returns to its previous
                                    // value even when parsing throws.
                                    Interlocked.Decrement(ref Monitoring);
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                            continue;
                        }

                    }
                }
                catch (System.Exception ex)
                {
                    Trace.WriteLine(ex);
                    throw ex;
                }
                finally
                {
                    // Set in finally so p_Exited is released even when reading throws.
                    ConsoleRead.Set();
                }
            });
        }

        /// <summary>
        /// Handlers run on the calling thread: a pool thread for Encoding events, and the thread
        /// raising Exited for Completed.
        /// </summary>
        protected void FireProgressUpdated(EncoderProgressEventArgs e)
        {
            if (EncoderEvent != null)
            {
                EncoderEvent(this, e);
            }
        }

        /// <summary>
        /// Fires once when the process ends, always reporting 100 percent in the Completed phase.
        /// It does this whether the conversion succeeded or not, once the converter's console has
        /// been read, so that the media details are all set by then.
        /// </summary>
        void p_Exited(object sender, EventArgs e)
        {
            // Blocks until the reader has finished the whole error stream.
            ConsoleRead.WaitOne();
            EncoderProgressEventArgs progressEvent;
            double percentComplete = 100;
            progressEvent = new EncoderProgressEventArgs(percentComplete, "Encoder in progress", EncoderProgressPhase.Completed, PID_p);
            FireProgressUpdated(progressEvent);
        }

        private void SetInputMediaDuration(string linelc)
        {
            try
            {
                // Takes the 8 characters after "duration: ". Example: "duration: 00:01:30.50,
                // start: 0" yields "00:01:30", which becomes 90 s; fractions of a second are
                // dropped. A line too short for that throws, and the exception is only traced.
                string sDuration = linelc.Substring(linelc.IndexOf("duration: ") + "duration: ".Length, 8);
                string[] parts = sDuration.Split(new char[] {':'});
                // Values such as "n/a" do not split into three parts and leave the durations
                // unchanged.
                if (parts.Length == 3)
                {
                    int iHours, iMinutes, iSeconds;
                    iHours = int.Parse(parts[0]);
                    iMinutes = int.Parse(parts[1]);
                    iSeconds = int.Parse(parts[2]);

                    CurrentEncoderOutput.InputMedia.Duration = new TimeSpan(iHours, iMinutes, iSeconds);
                    // The output duration is filled only when the caller did not request one.
                    if (CurrentEncoderOutput.OutputMedia.Duration.TotalSeconds <= 0)
                    {
                        CurrentEncoderOutput.OutputMedia.Duration = CurrentEncoderOutput.InputMedia.Duration;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Reads a video stream line of the Input or the Output section into the given media.
        /// </summary>
        private void SetMediaDimensionsAndFps(string linelc, MediaInfo media)
        {
            try
            {
                // Stream lines hold comma-separated fields, each of which is tested on its own.
                string[] parts = linelc.Split(",".ToCharArray());
                foreach (string part in parts)
                {
                    // Example: the field " 29.97 fps" trims to "29.97 fps", and its first word
                    // parses to 29.97.
                    if (new Regex(@"\d+(\.\d+)? fps").IsMatch(part))
                    {
                        string s1 = part.Trim();
                        string[] splitter = s1.Split(" ".ToCharArray());
                        if (null != splitter && splitter.Length > 0)
                        {
                            double d = double.Parse(splitter[0], CultureInfo.InvariantCulture);
                            // Convert.ToInt32 rounds to the nearest integer, so 29.97 becomes 30.
                            media.FramesPerSecond = Convert.ToInt32(d);
                        }
                    }
                    else if (new Regex(@"\dx\d").IsMatch(part))
                    {
                        // Example: the part " 640x480" splits into " 640" and "480". int.TryParse
                        // accepts the surrounding whitespace, giving 640 by 480. A part with any
                        // extra text after the height fails to parse and is skipped.
                        string[] Dimensions = part.Split("x".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        int width, height;
                        if (Dimensions.Length == 2 && int.TryParse(Dimensions[0], out width) && int.TryParse(Dimensions[1], out height))
                        {
                            media.Dimensions = new Size(width, height);
                        }
                    }
                }
            }
            catch(System.Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void ParseForMediaInfo(string line)
        {
            // Lowercased so that header and keyword tests ignore case.
            string linelc = line.ToLower();
            // Section header lines only switch ParseState and carry no data. Once the state
            // reaches 2, MonitorEncoder stops calling this method for the rest of the run.
            if (linelc.StartsWith("input"))
            {
                ParseState = 0;
                return;
            }
            if (linelc.StartsWith("output"))
            {
                ParseState = 1;
                return;
            }
            if (linelc.StartsWith("stream mapping"))
            {
                ParseState = 2;
                return;
            }
            switch (ParseState)
            {
                case 0:
                    // Duration is tested first, so a line containing both words is read as a
                    // duration.
                    if (linelc.Contains("duration"))
                    {
                        SetInputMediaDuration(linelc);
                    }
                    else if (linelc.Contains("video"))
                    {
                        SetMediaDimensionsAndFps(linelc, CurrentEncoderOutput.InputMedia);
                    }
                    break;
                case 1:
                    if (linelc.Contains("video"))
                    {
                        SetMediaDimensionsAndFps(linelc, CurrentEncoderOutput.OutputMedia);
                    }
                    break;
            }
        }
        #endregion Monitor encoding
    }

    /// <summary>
    /// Details of one media file, filled in from converter output or from the requested settings.
    /// </summary>
    public class MediaInfo
    {
        public string Path;
        public TimeSpan Duration;
        public Size Dimensions;
        public int FramesPerSecond;
        public bool IsThumbnail;

        /// <summary>
        /// Get Media Duration
        /// </summary>
        /// <param name="mediaFilePath">path to media file</param>
        /// <returns>Length of Media<see cref="TimeSpan"/></returns>
        public static TimeSpan GetMediaDuration(string mediaFilePath)
        {
            try
            {
                // Asks DexterLib's MediaDet for the file's stream length and rounds it to whole
                // seconds. Any failure, such as an unreadable file, gives a zero duration.
                MediaDet mediaDet = new MediaDetClass();
                mediaDet.Filename = mediaFilePath;
                return new TimeSpan(0, 0, Convert.ToInt32(mediaDet.StreamLength));
            }
            catch (Exception)
            {
                return new TimeSpan(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Each setter stores its value and, when the value is meaningful, sets a switch in
    /// OptionsCollection. Set replaces an earlier value for the same key in place, so each switch
    /// appears once, at the position where it was first set.
    /// </summary>
    internal class FxVideoOptions
    {
        public int AudioBitRate
        { 
            get 
            { 
                return AudioBitRate_p;
            } 
            set
            {
                AudioBitRate_p = value;
                // Zero or a negative value leaves the switch out.
                if (value > 0)
                {
                    OptionsCollection.Set("-ab", value.ToString());
                }
            }
        }

        public int VideoBitRate
        {
            get
            {
                return VideoBitRate_p;
            }
            set
            {
                VideoBitRate_p = value;
                if (value > 0)
                {
                    OptionsCollection.Set("-b", value.ToString());
                }
            }
        }

        public string SupplementryArgs
        {
            get
            {
                return SupplementryArgs_p;
            }
            set
            {
                SupplementryArgs_p = value;
                if (null != value)
                {
                    // The text is stored as a key with an empty value, so GetOptions emits it
                    // unchanged.
                    OptionsCollection.Set(value, "");
                
                }
            }
        }

        public Size Dimensions
        {
            get
            {
                return Dimensions_p;
            }
            set
            {
                Dimensions_p = value;
                // Both sides must be nonzero. Example: 640 by 480 sets "-s 640x480".
                if (value.Width != 0 && value.Height != 0)
                {
                    string s2 = string.Format("{0}x{1}", value.Width, value.Height);
                    OptionsCollection.Set("-s", s2);
                }
            }

        }

        public int FramesPerSecond
        {
            get
            {
                return FramesPerSecond_p;
            }
            set
            {
                FramesPerSecond_p = value;
                if (value > 0)
                {
                    OptionsCollection.Set("-r", value.ToString());
                }
            }
        }

        public TimeSpan Duration
        {
            get
            {
                return Duration_p;
            }
            set
            {
                Duration_p = value;
                if (value.TotalSeconds > 0)
                {
                    // Example: 90 seconds is emitted as "-t 90". A fractional value is emitted
                    // with its decimals, with a point whatever the current culture.
                    OptionsCollection.Set("-t", value.TotalSeconds.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        public string InputFile
        {
            get
            {
                return InputFile_p;
            }
            set
            {
                InputFile_p = value;
                // Quoted so that a path with spaces stays a single argument.
                OptionsCollection.Set("-i", string.Format("\"{0}\"", value.ToString()));
            }
        }

        public bool OverwriteExisting
        {
            get { return OverwriteExisting_p; }
            // Stored with an empty value, so only the bare switch is emitted.
            set { OverwriteExisting_p = value; if (value) { OptionsCollection.Set("-y", ""); } }
        }

        public string OutputFile
        {
            get
            {
                return OutputFile_p;
            }
            set
            {
                OutputFile_p = value;
                // The quoted path is stored as a key, so it is emitted as a plain argument at the
                // key's position.
                OptionsCollection.Set(string.Format("\"{0}\"",value.ToString()), "");
            }
        }

        public string OutputExtension
        {
            get
            {
                return OutputExtension_p;
            }
            set
            {
                OutputExtension_p = value;
            }
        }

        public string OutputContentType
        { 
            get
            {
                return OutputContentType_p;
            }
            set
            {
                OutputContentType_p = value;
                // Maps the content type to a codec switch and a file extension. Example: "DivX"
                // sets "-vcodec mpeg4 -vtag DIVX" with extension "avi". An unlisted type such as
                // "flv" adds no codec switch and is used as the extension itself.
                switch (value.ToLower())
                {
                    case "mpeg-1":
                        OutputExtension = "mpg";
                        break;
                    case "mpeg-2":
                        OptionsCollection.Set("-vcodec", "mpeg2video");
                        OutputExtension = "mpg";
                        break;
                    case "divx":
                        OptionsCollection.Set("-vcodec", "mpeg4");
                        OptionsCollection.Set("-vtag", "DIVX");
                        OutputExtension = "avi";
                        break;
                    case "xvid":
                        OptionsCollection.Set("-vcodec", "xvid");
                        OutputExtension = "avi";
                        break;
                    case "mpeg-4":
                        OptionsCollection.Set("-vcodec", "h264");
                        OutputExtension = "mp4";
                        break;
                    default:
                        OutputExtension = value;
                        break;
                }
            }
        }

        private Size Dimensions_p;
        private int FramesPerSecond_p;
        private TimeSpan Duration_p;
        private int AudioBitRate_p;
        private int VideoBitRate_p;
        private string OutputContentType_p;
        private int PassCount_p;
        private string InputFile_p;
        private bool OverwriteExisting_p = false;
        private string OutputFile_p;
        private string SupplementryArgs_p;
        private string OutputExtension_p;
        private NameValueCollection OptionsCollection;

        /// <summary>
        /// Assignment order fixes argument order: -i and -y come first, then the bitrates, size,
        /// rate, duration and codec switches.
        /// </summary>
        public FxVideoOptions(EncoderInput options)
        {
            OptionsCollection = new NameValueCollection();
            InputFile = options.InputFilePath;
            OverwriteExisting = true;

            AudioBitRate = options.AudioBitRate;
            VideoBitRate = options.VideoBitRate;
            Dimensions = options.Dimensions;
            FramesPerSecond = options.FramesPerSecond;
            Duration = options.Duration;
            OutputContentType = options.OutputContentType;
            // Overwrites the caller's content type with the mapped extension, so the object passed
            // in is changed.
            options.OutputContentType = OutputExtension;
        }

        /// <summary>
        /// Emits "key value " for each entry in insertion order. Empty values leave a double space,
        /// and the string ends with a space.
        /// </summary>
        public string GetOptions()
        {
            string s1 = string.Empty;
            if (null != OptionsCollection)
            {
                foreach (string key in OptionsCollection.AllKeys)
                {
                    s1 += string.Format("{0} {1} ", key, OptionsCollection[key]);
                }
            }
            return s1;
        }
    }

    public class EncoderInput
    {
        /// <summary>
        /// A zero size means no -s switch is passed.
        /// </summary>
        public Size Dimensions = new Size(0, 0);
        public string WorkFolder;
        public string InputFilePath;
        public int FramesPerSecond;
        public TimeSpan Duration;
        public int AudioBitRate;
        public int VideoBitRate;
        public int PassCount = 2;
        public string OutputContentType;
        public ColumnData[] InputMediaColumnDatas;

        /// <summary>
        /// Calculates the desired output size when the original size is given.  This
        /// is compared with the output dimensions set in this input.  The dimensions returned
        /// are aspect correct for the resizing adjustment.
        /// </summary>
        /// <param name="originalSize">The original size</param>
        /// <returns>The corrected resize value</returns>
        public Size CalculateOutputSize(Size originalSize)
        {
            // Example: requested 640x480 and original 1280x720 give xScale 2 and yScale 1.5. The
            // larger scale wins, so both sides are multiplied by 1/2, giving 640x360. An original
            // that fits within the requested size in both directions is returned unchanged.
            Size outputSize = originalSize;
            // if the original width or height exceeds the desired one then scale down on either width or height
            // to get the appropriate aspect ratio.
            if (originalSize.Width > Dimensions.Width || originalSize.Height > Dimensions.Height)
            {
                double xScale = (double)originalSize.Width / (double)Dimensions.Width;
                double yScale = (double)originalSize.Height / (double)Dimensions.Height;
                double scalevalue = (xScale > yScale) ? 1 / xScale : 1 / yScale;
                outputSize = new Size((int)Math.Round(originalSize.Width * scalevalue), (int)Math.Round(originalSize.Height * scalevalue));
            }
            Trace.WriteLine(string.Format("CalculateOutputSize: desired={0} input={1} output={2}", Dimensions, originalSize, outputSize));
            return outputSize;
        }

        public struct ColumnData
        {
            public object Data;
        }
    }

    internal class EncoderConstants
    {
        public const string FramePerSecond = "12";
        public const string WmvContentType = "video/wmv";
        public const string FlvContentType = "video/flv";
        public const string Gp3ContentType = "video/3gp";
        public const string Mp4ContentType = "video/mp4";
        public const string Mp3ContentType = "audio/mp3";
        public const string Mp2ContentType = "audio/mp2";
        public const string WmvVideoCodec = "wmv1";
        public const string FlvVideoCodec = "flv";
        public const string VideoCodec3gp = "h263";
        public const string AudioCodec3gp = "amr_nb";
        public const string Mp4AudioCodec = "aac";
        public const string Mp3AudioCodec = "mp3";
        public const string AudioRate = "8000";
        public const string AudioChannel = "1";
        public const string VideoCodec = "-vcodec";
        public const string AudioCodec = "-acodec";
    }

    /// <summary>
    /// Result of an encode: the input and output media details, plus the exception if setup failed.
    /// </summary>
    public class EncoderOutput
    {
        public MediaInfo InputMedia;
        public MediaInfo OutputMedia;
        public Exception Ex;

        public EncoderOutput()
        {

        }

        /// <summary>
        /// Creates a new EncoderOutput class based on the EncoderInput object and the 
        /// OutputFilePath.
        /// </summary>
        /// <param name="input">Original input object to the Encoder</param>
        /// <param name="outputFilePath">Result file path to be exposed by this class</param>
        public EncoderOutput(EncoderInput input, string outputFilePath)
        {
            this.InputMedia = new MediaInfo();
            this.InputMedia.Path = input.InputFilePath;

            this.OutputMedia = new MediaInfo();
            this.OutputMedia.Path = outputFilePath;

            if (this.InputMedia.Dimensions.Width * this.InputMedia.Dimensions.Height > 0)
            {
                // With a known input size, the requested size is fitted to the input's aspect
                // ratio.
                this.OutputMedia.Dimensions = input.CalculateOutputSize(this.InputMedia.Dimensions);
            }
            else
            {
                // With an unknown input size, the output takes the requested size as it stands.
                this.InputMedia.Dimensions = Size.Empty;
                this.OutputMedia.Dimensions = new Size(input.Dimensions.Width, input.Dimensions.Height);
            }
        }

        private static readonly Guid DimensionsFmtID = new Guid("6444048f-4c8b-11d1-8b70-080036b11a03");
        private static readonly Guid DurationFmtID = new Guid("64440490-4c8b-11d1-8b70-080036b11a03");
    }
}
