/*
 * Round-trips a play list item through System.Text.Json, as the play list file is saved and
 * loaded. It checks that the id, name, address and every stream setting survive.
 */
using System.Text.Json;
using SolmeRel.Models;
using Xunit;

namespace SolmeRel.Tests;

public class PlayListFileTests
{
    [Fact]
    public void A_play_list_written_and_read_back_keeps_every_field()
    {
        var item = new PriroVikListItem { Name = "Studio" };
        item.Data.Address = "239.8.8.8:53165";
        item.Data.Format = "mpegts udp";
        item.Data.Interface = "192.0.2.10";
        item.Data.SrtMode = "listener";
        item.Data.SrtLatency = "120000";
        item.Data.SrtMaxbw = "1000000";
        item.Data.SrtStreamId = "live/1";
        item.Data.UdpBufferSize = "65536";
        item.Data.UdpFifoSize = "1000";

        // As PlayListViewModel.Save writes and Load reads an .ecppl file.
        var json = JsonSerializer.Serialize(new List<PriroVikListItem> { item }, new JsonSerializerOptions { WriteIndented = true });
        // Assert.Single also checks that the list holds exactly one item.
        var read = Assert.Single(JsonSerializer.Deserialize<List<PriroVikListItem>>(json));

        // The Id is compared to the original, so it has to survive serialization rather than be
        // made anew on load.
        Assert.Equal(item.Id, read.Id);
        Assert.Equal("Studio", read.Name);
        // The item's Url is expected to read back the address set on its Data.
        Assert.Equal("239.8.8.8:53165", read.Url);
        Assert.Equal(
            ("mpegts udp", "192.0.2.10", "listener", "120000", "1000000", "live/1", "65536", "1000"),
            (read.Data.Format, read.Data.Interface, read.Data.SrtMode, read.Data.SrtLatency, read.Data.SrtMaxbw,
                read.Data.SrtStreamId, read.Data.UdpBufferSize, read.Data.UdpFifoSize));
    }
}
