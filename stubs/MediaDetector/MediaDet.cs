// Replacement for DexterLib, the COM interop of Windows' media detector (DirectShow Editing
// Services), which can't be had here. It holds only the members that the video encoder calls;
// StreamLength really measures the file, through ffprobe from Debian's ffmpeg.
using System;
using System.Diagnostics;
using System.Globalization;

namespace DexterLib
{
    public interface MediaDet
    {
        string Filename { get; set; }

        /// <summary>Length of the file's stream, in seconds.</summary>
        double StreamLength { get; }
    }

    public class MediaDetClass : MediaDet
    {
        public string Filename { get; set; }

        public double StreamLength
        {
            get
            {
                var info = new ProcessStartInfo("ffprobe",
                    "-v error -show_entries format=duration -of default=noprint_wrappers=1:nokey=1 \"" + Filename + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };
                using (Process probe = Process.Start(info))
                {
                    string output = probe.StandardOutput.ReadToEnd().Trim();
                    string error = probe.StandardError.ReadToEnd().Trim();
                    probe.WaitForExit();
                    double seconds;
                    if (probe.ExitCode != 0 || !double.TryParse(output, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        throw new ArgumentException("The media detector cannot read " + Filename + ": " + error);
                    }
                    return seconds;
                }
            }
        }
    }
}
