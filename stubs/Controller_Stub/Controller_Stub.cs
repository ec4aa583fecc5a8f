// Stand-in for the ion-pump controller at the far end of the serial line, for runs with no device:
// stubs/serial_link.sh runs it on stdin and stdout. It takes each "~ AA CC DATA CS\r" packet for its
// address with a right checksum and answers "AA OK 00 DATA CS\r": a packet with data stores it under
// its command code, one without is answered with the stored value. After answering SET_SERIAL_ADDRESS
// (62) it answers to the new address. Other packets get no answer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

static class Controller_Stub
{
    static string Checksum(string text)
    {
        return (text.Sum(c => c) % 256).ToString("X2");
    }

    static void Main()
    {
        string address = "05";
        var stored = new Dictionary<string, string>();
        var packet = new StringBuilder();
        for (int c; (c = Console.In.Read()) >= 0; )
        {
            if (c != '\r')
            {
                packet.Append((char) c);
                continue;
            }
            string line = packet.ToString();
            packet.Clear();
            if (line.Length < 10 || line[0] != '~' || Checksum(line.Substring(1, line.Length - 3)) != line.Substring(line.Length - 2))
                continue;
            string[] fields = line.Substring(2, line.Length - 5).Split(new[] { ' ' }, 3);
            if (fields[0] != address)
                continue;
            if (fields.Length == 3)
                stored[fields[1]] = fields[2];
            string data;
            stored.TryGetValue(fields[1], out data);
            string answer = address + " OK 00 " + (string.IsNullOrEmpty(data) ? "" : data + " ");
            Console.Out.Write(answer + Checksum(answer) + "\r");
            Console.Out.Flush();
            if (fields[1] == "62" && fields.Length == 3)
                address = fields[2];
        }
    }
}
