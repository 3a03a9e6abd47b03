// Stand-in for the SE375/SE376 meter (see README). It answers the program's serial protocol on
// one end of a pty pair: its model to 'K', a reading frame to 'A' from a readings file, its
// memory from a .rec file to 'P'/'y'/'Q', and the REL command.
//   mono meter.exe PTY [--model 375|376] [--readings FILE] [--memory FILE.rec]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace SE376.Meter
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: meter.exe PTY [--model 375|376] [--readings FILE] [--memory FILE.rec]");
                return 2;
            }
            int model = 376;
            string[] readings = { "25.00" };
            byte[] memory = null;
            for (int i = 1; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--model") model = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
                else if (args[i] == "--readings") readings = File.ReadAllLines(args[i + 1]);
                else if (args[i] == "--memory") memory = File.ReadAllBytes(args[i + 1]);
            }
            var meter = new Meter(model, readings, memory);
            using (var port = new FileStream(args[0], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1))
                meter.Serve(port);
            return 0;
        }
    }

    public class Meter
    {
        private const int BlockSize = 64;

        private readonly int model;
        private readonly string[] readings;
        private readonly byte[] memory;
        private readonly DateTime started = DateTime.Now;
        private int nextReading;
        private double? highest, lowest;
        private bool rel;
        private bool transferring;
        private int blockAddress;

        /// <param name="memory">The .rec image; null for an empty (all-zero) memory.</param>
        public Meter(int model, string[] readings, byte[] memory)
        {
            this.model = model;
            this.readings = readings.Where(l => l.Trim().Length > 0).ToArray();
            this.memory = memory;
        }

        private byte RelCommand => (byte)(model == 375 ? 'R' : 'T');

        /// <summary>Reads 8-byte command frames (02 cmd 00 00 00 00 00 03) and writes the answers.</summary>
        public void Serve(Stream port)
        {
            var frame = new byte[8];
            while (true)
            {
                int b = port.ReadByte();
                if (b < 0) return;
                if (b != 0x02) continue;
                frame[0] = 0x02;
                for (int i = 1; i < 8; i++)
                {
                    b = port.ReadByte();
                    if (b < 0) return;
                    frame[i] = (byte)b;
                }
                if (frame[7] != 0x03) continue;
                byte[] reply = Answer(frame[1]);
                if (reply != null)
                {
                    port.Write(reply, 0, reply.Length);
                    port.Flush();
                }
            }
        }

        /// <summary>The reply to one command, or null when the command has none.</summary>
        public byte[] Answer(byte cmd)
        {
            switch (cmd)
            {
                case 0x4B: // 'K': the model
                    return Encoding.ASCII.GetBytes(model + "\r");
                case 0x41: // 'A': one reading frame
                    return ReadingFrame();
                case 0x50: // 'P': memory from block 0
                    transferring = true;
                    blockAddress = 0;
                    return Block(blockAddress);
                case 0x79: // 'y': the next block
                    if (!transferring) return null;
                    blockAddress += BlockSize;
                    return Block(blockAddress);
                case 0x51: // 'Q': end of transfer
                    transferring = false;
                    return null;
            }
            if (cmd == RelCommand)
                rel = !rel;
            return null;
        }

        // 64 bytes of memory and a sum byte. Past the file's end memory reads 0xFF; with no file it
        // is all zeros.
        private byte[] Block(int address)
        {
            var block = new byte[BlockSize + 1];
            for (int i = 0; i < BlockSize; i++)
            {
                int a = address + i;
                block[i] = memory == null ? (byte)0 : a < memory.Length ? memory[a] : (byte)0xFF;
                block[BlockSize] += block[i];
            }
            return block;
        }

        // A reading line: a value, OL or OPEN, then any of MAX MIN HOLD REC BAT AUTO F.
        private byte[] ReadingFrame()
        {
            string[] words = readings[nextReading].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            nextReading = (nextReading + 1) % readings.Length;
            var flags = new HashSet<string>(words.Skip(1).Select(w => w.ToUpperInvariant()));

            var f = new byte[16];
            f[0] = 0x02;
            f[15] = 0x03;
            if (flags.Contains("REC")) f[1] |= 0x01;
            if (flags.Contains("MAX")) f[1] |= 0x02;
            if (flags.Contains("MIN")) f[1] |= 0x04;
            if (rel) f[1] |= 0x10;
            if (flags.Contains("HOLD")) f[1] |= 0x20;
            if (flags.Contains("BAT")) f[1] |= 0x40;
            if (flags.Contains("F")) f[1] |= 0x80;
            if (flags.Contains("AUTO")) f[2] |= 0x20;

            string value = words[0].ToUpperInvariant();
            if (value == "OL") f[3] = 0x40;
            else if (value == "OPEN") f[3] = 0x10;
            else
            {
                double v = double.Parse(value, CultureInfo.InvariantCulture);
                highest = Math.Max(highest ?? v, v);
                lowest = Math.Min(lowest ?? v, v);
                Encode(v, f, 3);
            }
            if (highest.HasValue)
            {
                Encode(highest.Value, f, 6);
                Encode(lowest.Value, f, 9);
            }
            else
            {
                Array.Copy(f, 3, f, 6, 3);
                Array.Copy(f, 3, f, 9, 3);
            }

            // The time counter: hours and minutes since the stand-in started, as BCD.
            int minutes = (int)(DateTime.Now - started).TotalMinutes;
            f[12] = ToBcd(minutes / 60 % 100);
            f[13] = ToBcd(minutes % 60);
            return f;
        }

        // bit7 minus, bit0 the top bit of the value in hundredths, then two more bytes.
        private static void Encode(double v, byte[] f, int at)
        {
            int raw = (int)Math.Round(Math.Abs(v) * 100);
            f[at] = (byte)((v < 0 ? 0x80 : 0) | ((raw >> 16) & 0x01));
            f[at + 1] = (byte)(raw >> 8);
            f[at + 2] = (byte)raw;
        }

        private static byte ToBcd(int n)
        {
            return (byte)((n / 10) << 4 | n % 10);
        }
    }
}
