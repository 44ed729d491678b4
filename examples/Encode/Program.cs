/*
 * Runs one encode from three command-line arguments, printing each progress event. It blocks until
 * an event reports the Completed phase, then prints the input and output media details taken from
 * the encoder's result.
 */
using System;
using System.Threading;
using FxVideoEncoder;

// Converts a media file: Encode <input file> <work folder> <content type>
// (content type: mpeg-1, mpeg-2, divx, xvid, mpeg-4, or any other extension).
class Program
{
    static int Main(string[] args)
    {
        // A wrong argument count prints usage and exits with code 2.
        if (args.Length != 3)
        {
            Console.Error.WriteLine("usage: Encode <input file> <work folder> <content type>");
            return 2;
        }
        var completed = new ManualResetEvent(false);
        var encoder = new Encoder();
        // The handler is attached before Encode is called, so no progress event is missed.
        encoder.EncoderEvent += (sender, e) =>
        {
            Console.WriteLine("{0} {1:0.#}%", e.Phase, e.PercentComplete);
            if (e.Phase == EncoderProgressPhase.Completed)
            {
                completed.Set();
            }
        };
        EncoderOutput output = encoder.Encode(new EncoderInput
        {
            InputFilePath = args[0],
            WorkFolder = args[1],
            OutputContentType = args[2]
        });
        // Waits here until the handler sees Completed; only then does the program read the
        // output's media fields.
        completed.WaitOne();
        Console.WriteLine("input:  {0} {1} {2}x{3} {4} fps", output.InputMedia.Path, output.InputMedia.Duration,
            output.InputMedia.Dimensions.Width, output.InputMedia.Dimensions.Height, output.InputMedia.FramesPerSecond);
        Console.WriteLine("output: {0} {1}x{2} {3} fps", output.OutputMedia.Path,
            output.OutputMedia.Dimensions.Width, output.OutputMedia.Dimensions.Height, output.OutputMedia.FramesPerSecond);
        return 0;
    }
}
