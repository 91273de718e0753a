// Stand-in for FFME's Utilities: the audio sample level that the audio meter reads.
namespace Unosquare.FFME.Common;

public static class Utilities
{
    /// <summary>
    /// The level, from 0 to 1, of the signed 16-bit little-endian sample at the offset.
    /// </summary>
    public static double GetAudioSampleLevel(byte[] buffer, int offset)
        => Math.Abs((int)BitConverter.ToInt16(buffer, offset)) / 32768d;
}
