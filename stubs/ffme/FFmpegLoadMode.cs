// Stand-in for the FFmpegLoadMode of the FFmpeg.AutoGen build that FFME uses; the served FFmpeg.AutoGen lacks it.
namespace FFmpeg.AutoGen;

public enum FFmpegLoadMode
{
    FullFeatures
}
