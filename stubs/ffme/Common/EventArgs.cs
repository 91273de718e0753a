// Stand-in for FFME's event arguments and log message types.
namespace Unosquare.FFME.Common;

public sealed class MediaOpenedEventArgs(MediaInfo info) : EventArgs
{
    public MediaInfo Info { get; } = info;
}

public sealed class MediaFailedEventArgs(Exception errorException) : EventArgs
{
    public Exception ErrorException { get; } = errorException;
}

public enum MediaLogMessageType
{
    Info,
    Warning,
    Error
}

public sealed class MediaLogMessageEventArgs(MediaLogMessageType messageType, string message) : EventArgs
{
    public MediaLogMessageType MessageType { get; } = messageType;

    public string Message { get; } = message;
}

public sealed class RenderingAudioEventArgs(byte[] rawBuffer, int bufferLength, int bitsPerSample, int samplesPerChannel) : EventArgs
{
    public byte[] RawBuffer { get; } = rawBuffer;

    public int BufferLength { get; } = bufferLength;

    public int BitsPerSample { get; } = bitsPerSample;

    public int SamplesPerChannel { get; } = samplesPerChannel;
}

/// <summary>
/// Empty in this stub, unlike FFME, whose arguments carry the rendered frame's bitmap and its
/// timing.
/// </summary>
public sealed class RenderingVideoEventArgs : EventArgs
{
}
