// Stand-in for the PROFIBUS sniffer and the DP bus it hears (not the real device): writes the
// byte stream of a small DP network to the serial line it is given, as the sniffer would.
// Master 2 brings up slaves 5 and 6, then exchanges data with them; master 3 shares the token.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

static class ProfibusBus
{
    const byte ShortAck = 0xE5;
    static readonly Random random = new Random();

    static void Main(string[] args)
    {
        using (FileStream line = new FileStream(args[0], FileMode.Open, FileAccess.Write))
        {
            foreach (byte[] cycle in Network())
            {
                // Chunks of random size, so a telegram is now and then split across two reads.
                for (int sent = 0; sent < cycle.Length;)
                {
                    int size = Math.Min(random.Next(1, 48), cycle.Length - sent);
                    line.Write(cycle, sent, size);
                    line.Flush();
                    sent += size;
                    Thread.Sleep(10);
                }
                Thread.Sleep(100);
            }
        }
    }

    /// The bus, one burst of telegrams after another.
    static IEnumerable<byte[]> Network()
    {
        byte[][] config = { new byte[] { 0x21, 0x11 }, new byte[] { 0x20, 0x10 } };
        for (int n = 0; ; n++)
        {
            // Every 200 cycles the slaves are brought up again, as after a restart.
            for (int i = 0; n % 200 == 0 && i < 2; i++)
            {
                byte slave = (byte)(5 + i);
                yield return Join(
                    SD1(slave, 2, 0x49), SD1(2, slave, 0x00),
                    Service(slave, 2, 0x6D, 60, 62), Service(2, slave, 0x08, 62, 60, 0x02, 0x05, 0x00, 0xFF, 0x12, 0x34),
                    Service(slave, 2, 0x5D, 61, 62, 0x88, 0x01, 0x02, 0x0B, 0x12, 0x34, 0x00), new[] { ShortAck },
                    Service(slave, 2, 0x7D, 62, 62, config[i]), new[] { ShortAck },
                    Service(slave, 2, 0x5D, 60, 62), Service(2, slave, 0x08, 62, 60, 0x00, 0x0C, 0x00, 0x02, 0x12, 0x34));
            }
            byte fc = (byte)(n % 2 == 0 ? 0x7D : 0x5D);
            byte[] request = SD2(5, 2, fc, (byte)n, (byte)(n >> 8));
            if (n % 25 == 24)
                request[request.Length - 2]++;
            yield return Join(
                request, SD2(2, 5, 0x08, (byte)~n, 0x5A),
                SD2(6, 2, fc, (byte)(n * 3)), SD2(2, 6, 0x08, (byte)(n & 0x0F)),
                n % 10 == 9 ? Service(127, 2, 0x46, 58, 62, 0x08, 0x00) : new byte[0],
                SD4(3, 2), SD1(4, 3, 0x49), SD4(2, 3));
        }
    }

    static byte[] Join(params byte[][] telegrams) => telegrams.SelectMany(t => t).ToArray();

    static byte Sum(IEnumerable<byte> bytes) => (byte)bytes.Sum(b => b);

    /// SD1: fixed length, no data.
    static byte[] SD1(byte da, byte sa, byte fc) => new byte[] { 0x10, da, sa, fc, Sum(new[] { da, sa, fc }), 0x16 };

    /// SD2: variable length; LE counts DA, SA, FC and the data.
    static byte[] SD2(byte da, byte sa, byte fc, params byte[] data)
    {
        byte[] body = new[] { da, sa, fc }.Concat(data).ToArray();
        return new byte[] { 0x68, (byte)body.Length, (byte)body.Length, 0x68 }.Concat(body).Concat(new byte[] { Sum(body), 0x16 }).ToArray();
    }

    /// SD2 to a service access point: address extension bits set, DSAP and SSAP ahead of the data.
    static byte[] Service(byte da, byte sa, byte fc, byte dsap, byte ssap, params byte[] data) =>
        SD2((byte)(da | 0x80), (byte)(sa | 0x80), fc, new[] { dsap, ssap }.Concat(data).ToArray());

    /// SD4: token pass.
    static byte[] SD4(byte da, byte sa) => new byte[] { 0xDC, da, sa };
}
