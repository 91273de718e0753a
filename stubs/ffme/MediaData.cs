// Stand-in for FFME's MediaData as SolmeRel uses it: the stream that the control panel and the play-list
// dialog edit, and the URL that FFmpeg opens for it.
using System.Net;
using System.Text.Json.Serialization;

namespace Unosquare.FFME;

public sealed class MediaData
{
    public const string FormatUdp = "mpegts udp";
    public const string FormatSrt = "mpegts srt";

    // Fields, since the dialog's view model passes them by ref; JsonInclude keeps them in the settings and
    // in play-list files.
    [JsonInclude] public string Address;
    [JsonInclude] public string Format;
    [JsonInclude] public string Interface;
    [JsonInclude] public string SrtMode;
    [JsonInclude] public string SrtLatency;
    [JsonInclude] public string SrtMaxbw;
    [JsonInclude] public string SrtStreamId;
    [JsonInclude] public string UdpBufferSize;
    [JsonInclude] public string UdpFifoSize;

    public MediaData()
    {
    }

    public MediaData(string userAgent) => UserAgent = userAgent;

    public string UserAgent { get; set; }

    public bool IsUdp => IsUDP(Format);

    public bool IsSrt => IsSRT(Format);

    /// <summary>
    /// RTSP, RTMP, HTTP, files and "Format auto": the address is opened as given.
    /// </summary>
    public bool IsAsIs => !IsUdp && !IsSrt;

    public bool HasLocalAddress => HaveLocalAddress(Format);

    public bool HasExtra => IsUdp || IsSrt;

    public static bool IsUDP(string format) => format == FormatUdp;

    public static bool IsSRT(string format) => format == FormatSrt;

    /// <summary>
    /// Only UDP binds to a local interface (FFmpeg's localaddr); SRT has no such option.
    /// </summary>
    public static bool HaveLocalAddress(string format) => IsUDP(format);

    public void Overwrite(MediaData other) => Overwrite(other, true);

    /// <summary>
    /// Copies every stream field of other; the user agent only when withUserAgent is set.
    /// </summary>
    public void Overwrite(MediaData other, bool withUserAgent)
    {
        Address = other.Address;
        Format = other.Format;
        Interface = other.Interface;
        SrtMode = other.SrtMode;
        SrtLatency = other.SrtLatency;
        SrtMaxbw = other.SrtMaxbw;
        SrtStreamId = other.SrtStreamId;
        UdpBufferSize = other.UdpBufferSize;
        UdpFifoSize = other.UdpFifoSize;
        if (withUserAgent)
        {
            UserAgent = other.UserAgent;
        }
    }

    /// <summary>
    /// The URL as FFmpeg would open it, unchecked: udp://group:port and srt://host:port with their options,
    /// any other address as given.
    /// </summary>
    public string FormatRawURL()
    {
        if (IsAsIs)
        {
            return Address?.Trim() ?? string.Empty;
        }

        var options = new List<string>();
        if (IsUdp)
        {
            if (IPAddress.TryParse(Interface, out _)) options.Add("localaddr=" + Interface);
            AddOption(options, "buffer_size", UdpBufferSize);
            AddOption(options, "fifo_size", UdpFifoSize);
        }
        else
        {
            AddOption(options, "mode", SrtMode);
            AddOption(options, "latency", SrtLatency);
            AddOption(options, "maxbw", SrtMaxbw);
            AddOption(options, "streamid", SrtStreamId);
        }

        return Scheme + HostAndPort() + (options.Count > 0 ? "?" + string.Join("&", options) : string.Empty);
    }

    /// <summary>
    /// Refuses an empty address, a UDP or SRT address that names another scheme, numeric options that are
    /// not whole numbers, and anything that is no absolute URI.
    /// </summary>
    public bool TryFormatURL(out Uri url)
    {
        url = null;
        if (string.IsNullOrWhiteSpace(Address))
        {
            return false;
        }

        if (!IsAsIs)
        {
            var numbers = IsUdp ? new[] { UdpBufferSize, UdpFifoSize } : new[] { SrtLatency, SrtMaxbw };
            if (HostAndPort().Contains("://") || numbers.Any(n => !string.IsNullOrWhiteSpace(n) && !long.TryParse(n, out _)))
            {
                return false;
            }
        }

        return Uri.TryCreate(FormatRawURL(), UriKind.Absolute, out url);
    }

    private string Scheme => IsUdp ? "udp://" : "srt://";

    /// <summary>
    /// The address without its own udp:// or srt:// prefix: "239.8.8.8:53165", or "239.8.8.4" with no port.
    /// </summary>
    private string HostAndPort()
    {
        var address = Address?.Trim() ?? string.Empty;
        return address.StartsWith(Scheme, StringComparison.OrdinalIgnoreCase) ? address[Scheme.Length..] : address;
    }

    private static void AddOption(List<string> options, string name, string value)
    {
        if (!string.IsNullOrWhiteSpace(value))
        {
            options.Add(name + "=" + Uri.EscapeDataString(value.Trim()));
        }
    }
}
