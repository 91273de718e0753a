// Stand-in for FFME's Library: holds the FFmpeg settings; loading checks only that the FFmpeg folder is there,
// since this stand-in decodes nothing.
using System.IO;
using FFmpeg.AutoGen;

namespace Unosquare.FFME;

public static class Library
{
    public static string FFmpegDirectory { get; set; }

    public static FFmpegLoadMode FFmpegLoadModeFlags { get; set; }

    public static bool EnableWpfMultiThreadedVideo { get; set; }

    public static Task<bool> LoadFFmpegAsync() => Task.Run(() =>
        Directory.Exists(FFmpegDirectory) ? true : throw new DirectoryNotFoundException(FFmpegDirectory));
}
