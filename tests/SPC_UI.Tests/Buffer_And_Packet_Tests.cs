/*
 * Checks the byte and string ring buffers, and how queued commands are framed into packets while
 * no link is open.
 */
using Circular_Buffers;
using DIGITEL_Controllers;
using SPC_UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Buffer_And_Packet_Tests
{
    [Fact]
    public void Ring_Buffers_Are_First_In_First_Out_Wrap_At_256_And_Flush_Drops_Unread()
    {
        var bytes = new CircularByteBuffer();
        var strings = new CircularStringBuffer();
        // Reads lag two stores behind, so 300 stores and 298 reads pass the 256-slot end and leave
        // HEAD at 44 and TAIL at 42.
        for (int i = 0; i < 300; i++)
        {
            bytes.StoreElement((byte) i);
            strings.StoreElement("s" + i);
            if (i >= 2)
            {
                Assert.Equal((byte) (i - 2), bytes.GetElement());
                Assert.Equal("s" + (i - 2), strings.GetElement());
            }
        }
        Assert.Equal(300 - 256, bytes.HEAD);
        Assert.Equal(298 - 256, strings.TAIL);
        bytes.FlushBuffer();
        strings.FlushBuffer();
        Assert.True(bytes.BufferIsProcessed());
        Assert.True(strings.BufferIsProcessed());
        bytes.StoreElement(7);
        Assert.Equal(7, bytes.GetElement());
    }

    [Fact]
    public void Queued_Commands_Are_Framed_With_Their_Checksum_And_Dropped_With_No_Link()
    {
        var main = new Main_Form();
        main.Queue_Command(Commands.GET_SET_TFTP_SRV_ADDR, "");
        main.Queue_Command(Commands.GET_SET_TFTP_SRV_ADDR, "127.0.0.1");
        string packet;
        // No connection is open, so each packet is still framed but reported Dropped; 3F is the
        // byte sum of " 05 4F " (319) modulo 256, the sum the stub checks.
        Assert.Equal(CmdPktStatus.Dropped, main.SPC.TransmitPacket(out packet));
        Assert.Equal("~ 05 4F 3F\r", packet);
        Assert.Equal(CmdPktStatus.Dropped, main.SPC.TransmitPacket(out packet));
        Assert.Equal("~ 05 4F 127.0.0.1 14\r", packet);
        Assert.Null(main.SPC.TransmitPacket(out packet));
    }
}
