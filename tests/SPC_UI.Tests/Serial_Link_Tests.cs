/*
 * Each test gets a fresh Main_Form, may start the link script and wait for its port file, and then
 * drives the menus and buttons. Pump_Until runs the message loop so Timer_Comm ticks move packets,
 * and the results are read back from the comm log. Dispose closes the link, every open form and
 * the script.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DIGITEL_Controllers;
using SPC_UI;
using Xunit;

/// <summary>
/// Drives the forms as a user does, over the serial stand-in in stubs/ (run with stubs/modem_lines.so
/// preloaded, as the README's test command does).
/// </summary>
public class Serial_Link_Tests : IDisposable
{
    private const string PORT = "/dev/ttyUSB_SPC";

    private readonly Main_Form main = new Main_Form();

    private Process socat;

    private void Start_Link(string far_end = "")
    {
        string script = Path.Combine(Path.GetDirectoryName(typeof(Serial_Link_Tests).Assembly.Location), "../../../../../stubs/serial_link.sh");
        // A non-empty far_end is handed to the script; the timing test passes a PTY address and
        // then writes the answers itself.
        socat = Process.Start(new ProcessStartInfo("bash", script + " " + far_end) { UseShellExecute = false });
        // The script creates PORT; this waits up to 10 s for it. Only the port name is set here,
        // and opening is left to each test.
        Pump_Until(() => File.Exists(PORT));
        main.SPC.Port.PortName = PORT;
    }

    public void Dispose()
    {
        main.Close_Serial_Connection();
        // The list is copied first because closing a form removes it from Application.OpenForms
        // during the loop.
        foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            form.Close();
        if (socat != null)
        {
            // Waits for the script to end so the next test's Start_Link begins without it.
            Process.Start("kill", socat.Id.ToString()).WaitForExit();
            socat.WaitForExit();
        }
    }

    /// <summary>
    /// Between checks it lets queued window messages and timer ticks run, and it sleeps 10 ms;
    /// after 10 s the final assert fails the test.
    /// </summary>
    private static void Pump_Until(Func<bool> done)
    {
        for (DateTime end = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < end; Thread.Sleep(10))
            Application.DoEvents();
        Assert.True(done());
    }

    private static T Find<T>(Form form, string name) where T : Control
    {
        // Searches nested controls too; Single fails if the name is missing or appears twice.
        return (T) form.Controls.Find(name, true).Single();
    }

    private T Open_Dialog<T>(string menu_item) where T : Form
    {
        // Looks the item up by its Name and fires its Click handler; Single requires exactly one
        // dialog of that type to be open.
        main.MainMenuStrip.Items[menu_item].PerformClick();
        return Application.OpenForms.OfType<T>().Single();
    }

    private string[] Comm_Log()
    {
        return Find<ListBox>(main, "LB_Comm_Log").Items.Cast<string>().ToArray();
    }

    [Fact]
    public void Serial_Dialog_Lists_Choices_Shows_Current_Settings_And_Fills_Defaults()
    {
        main.Show();
        var dialog = Open_Dialog<Serial_Port_Form>("Menu_Serial_Port");
        Assert.False(main.Enabled);
        var addresses = Find<ComboBox>(dialog, "CB_Serial_Address").Items;
        // 255 addresses are listed as two-digit hex strings, "01" at index 0 through "FF" at index
        // 254.
        Assert.Equal(new object[] { 255, "01", "FF" }, new object[] { addresses.Count, addresses[0], addresses[254] });
        Assert.Equal(5, Find<ComboBox>(dialog, "CB_Parity").Items.Count);
        string[] names = { "CB_Baud_Rate", "CB_Data_Bits", "CB_Parity", "CB_Stop_Bits", "CB_Flow_Control", "CB_Serial_Address" };
        Assert.Equal(new[] { "9600", "8", "None", "One", "None", "05" }, names.Select(n => Find<ComboBox>(dialog, n).SelectedItem));
        // Setting another address first shows that the defaults button restores address 05 as well
        // as a baud rate of 115200.
        Find<ComboBox>(dialog, "CB_Serial_Address").SelectedItem = "0A";
        Find<Button>(dialog, "Btn_SPCe_Default_Settings").PerformClick();
        Assert.Equal(new[] { "115200", "8", "None", "One", "None", "05" }, names.Select(n => Find<ComboBox>(dialog, n).SelectedItem));
        dialog.Close();
        Assert.True(main.Enabled);
    }

    [Fact]
    public void Applying_On_A_Closed_Link_Opens_It_With_The_Chosen_Settings_And_Address()
    {
        Start_Link();
        main.SPC.SerialAddr = "0A";
        main.Show();
        var dialog = Open_Dialog<Serial_Port_Form>("Menu_Serial_Port");
        Find<ComboBox>(dialog, "CB_COM_Port").SelectedItem = PORT;
        Find<Button>(dialog, "Btn_SPCe_Default_Settings").PerformClick();
        Find<Button>(dialog, "Btn_Apply").PerformClick();
        Assert.True(dialog.IsDisposed && main.Enabled && main.SPC.Port.IsOpen);
        Assert.Equal(115200, main.SPC.Port.BaudRate);
        // BF is the stub's answer sum for "05 OK 00 " (447 − 256 = 191); the first log line is the
        // query that Open_Serial_Connection queues, addressed to 05 rather than 0A.
        Pump_Until(() => Comm_Log().Contains("Received: 05 OK 00 BF"));
        Assert.Equal("Transmitted: ~ 05 4F 3F", Comm_Log()[0]);
    }

    [Fact]
    public void Applying_Another_Address_On_An_Open_Link_Moves_The_Controller_To_It()
    {
        Start_Link();
        main.Show();
        main.Open_Serial_Connection();
        var dialog = Open_Dialog<Serial_Port_Form>("Menu_Serial_Port");
        // With no port chosen, Apply keeps the dialog open and leaves the open link alone.
        Find<ComboBox>(dialog, "CB_COM_Port").SelectedIndex = -1;
        Find<Button>(dialog, "Btn_Apply").PerformClick();
        Assert.True(main.SPC.Port.IsOpen && !dialog.IsDisposed);
        Find<ComboBox>(dialog, "CB_COM_Port").SelectedItem = PORT;
        Find<ComboBox>(dialog, "CB_Serial_Address").SelectedItem = "0A";
        Find<Button>(dialog, "Btn_Apply").PerformClick();
        // Right after Apply the address still reads 05; it turns to 0A only after the timer has
        // sent the change, which is addressed to the old 05 with command 62.
        Assert.Equal("05", main.SPC.SerialAddr);
        Pump_Until(() => main.SPC.SerialAddr == "0A");
        Assert.Contains("Transmitted: ~ 05 62 0A BE", Comm_Log());
        main.Queue_Command(Commands.GET_SET_TFTP_SRV_ADDR, "");
        // The stub now answers only to 0A.
        Pump_Until(() => Comm_Log().Contains("Received: 0A OK 00 CB"));
    }

    [Fact]
    public void TFTP_Dialog_Sends_The_Address_And_Shows_The_One_The_Controller_Reported()
    {
        Start_Link();
        main.Show();
        main.Open_Serial_Connection();
        var dialog = Open_Dialog<TFTP_Form>("Menu_TFTP");
        // The stub has nothing stored under command 4F, so no address is reported.
        Assert.Equal("", Find<TextBox>(dialog, "TB_TFTP_IP_Address").Text);
        Find<TextBox>(dialog, "TB_TFTP_IP_Address").Text = "127.0.0.1";
        Find<Button>(dialog, "Btn_Apply_Settings").PerformClick();
        Assert.True(dialog.IsDisposed && main.Enabled);
        Pump_Until(() => Comm_Log().Contains("Received: 05 OK 00 127.0.0.1 94"));
        Assert.Contains("Transmitted: ~ 05 4F 127.0.0.1 14", Comm_Log());
        // A second dialog is filled from TFTP_Srv_Addr, which is taken from the controller's
        // answer.
        Assert.Equal("127.0.0.1", Find<TextBox>(Open_Dialog<TFTP_Form>("Menu_TFTP"), "TB_TFTP_IP_Address").Text);
    }

    [Fact]
    public void Next_Packet_Waits_For_A_Whole_Answer_Split_Over_Reads_Or_One_Second()
    {
        Start_Link("PTY,link=/tmp/SPC_peer,raw,echo=0");
        Pump_Until(() => File.Exists("/tmp/SPC_peer"));
        main.Open_Serial_Connection();
        main.Queue_Command(Commands.GET_SET_TFTP_SRV_ADDR, "");
        main.Queue_Command(Commands.GET_SET_TFTP_SRV_ADDR, "");
        string packet;
        Assert.Equal(CmdPktStatus.Transmitted, main.SPC.TransmitPacket(out packet));
        // The first packet goes out, and the second is held as Pending while no answer has
        // arrived.
        Assert.Equal(CmdPktStatus.Pending, main.SPC.TransmitPacket(out packet));
        using (var peer = new FileStream("/tmp/SPC_peer", FileMode.Open))
        {
            foreach (string part in new[] { "05 OK 00 127.0.", "0.1 94\r" })
            {
                // A part with no closing \r yields no packet; reading it empties the port, which
                // is why BytesToRead equals just the newer part.
                Assert.Empty(main.SPC.ReceivePackets());
                Assert.Equal(CmdPktStatus.Pending, main.SPC.TransmitPacket(out packet));
                peer.Write(Encoding.ASCII.GetBytes(part), 0, part.Length);
                peer.Flush();
                Pump_Until(() => main.SPC.Port.BytesToRead == part.Length);
            }
        }
        Assert.Equal(new[] { "05 OK 00 127.0.0.1 94" }, main.SPC.ReceivePackets());
        Assert.Equal("127.0.0.1", main.SPC.TFTP_Srv_Addr);
        // Once the whole answer has been read, the next packet goes out.
        Assert.Equal(CmdPktStatus.Transmitted, main.SPC.TransmitPacket(out packet));
        Assert.Equal(CmdPktStatus.Pending, main.SPC.TransmitPacket(out packet));
        Thread.Sleep(1000);
        // After a second with no answer, TransmitPacket stops waiting and reports Transmitted
        // again.
        Assert.Equal(CmdPktStatus.Transmitted, main.SPC.TransmitPacket(out packet));
    }

    [Fact]
    public void A_Port_That_Cannot_Be_Opened_Throws_And_Leaves_No_Link()
    {
        main.SPC.Port.PortName = "/dev/ttyUSB_NONE";
        // The IOException from opening the port propagates before Interface is set, so it keeps
        // NoComm.
        Assert.Throws<IOException>(() => main.Open_Serial_Connection());
        Assert.Equal(CommInterface.NoComm, main.SPC.Interface);
    }
}
