// Stand-in for FFME's stream descriptions: what SolmeRel reads of a stream, a program and the media.
using FFmpeg.AutoGen;

namespace Unosquare.FFME.Common;

public sealed class StreamInfo
{
    public int StreamIndex { get; init; }

    public AVMediaType CodecType { get; init; }

    public int PixelWidth { get; init; }

    public int PixelHeight { get; init; }
}

public sealed class ProgramInfo
{
    public int ProgramNumber { get; init; }

    public IReadOnlyList<StreamInfo> Streams { get; init; } = [];
}

public sealed class MediaInfo
{
    public string MediaSource { get; init; }

    public IReadOnlyDictionary<int, StreamInfo> Streams { get; init; } = new Dictionary<int, StreamInfo>();

    public IReadOnlyList<ProgramInfo> Programs { get; init; } = [];
}
