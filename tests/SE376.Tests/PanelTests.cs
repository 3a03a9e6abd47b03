/*
 * Builds 16-byte 'A' frames by hand and passes them to Main's decoder through Ui.Feed, so the
 * panel's labels can be checked without any meter or port. Each test feeds frames in sequence to
 * one Main and reads back value, time and status labels and the MAX/MIN indicators.
 */
using Xunit;

namespace SE376.Tests
{
    public class PanelTests
    {
        // An 'A' frame: flags, range byte, present/max/min values (first byte, value in hundredths)
        // and the time counter as BCD hh, mm.
        private static byte[] Frame(byte flags, byte range, int present, int max, int min, byte b1 = 0)
        {
            byte[] f = new byte[16];
            // The frame opens with 0x02 and closes with 0x03.
            f[0] = 0x02;
            f[15] = 0x03;
            f[1] = flags;
            f[2] = range;
            int[] values = { present, max, min };
            for (int i = 0; i < 3; i++)
            {
                // Each value takes three big-endian bytes, with b1 ORed into the first; for
                // example 100000 is 0x0186A0, giving 0x01, 0x86, 0xA0.
                f[3 + 3 * i] = (byte)(b1 | (values[i] >> 16));
                f[4 + 3 * i] = (byte)(values[i] >> 8);
                f[5 + 3 * i] = (byte)values[i];
            }
            // These two BCD bytes are shown as 12:34.
            f[12] = 0x12;
            f[13] = 0x34;
            return f;
        }

        [Fact]
        public void AFrameShowsTheReadingTheTimeCounterAndTheStatus()
        {
            using (Main main = Ui.Start())
            {
                RTPanel panel = Ui.Panel(main);

                // A present value of 2345 hundredths is shown as 23.45; range byte 0x20 goes with
                // AUTO in the status.
                Ui.Feed(main, Frame(0x00, 0x20, 2345, 3010, 1500));
                Assert.Equal("23.45 °C", Ui.Text(panel, "lblValue"));
                Assert.Equal("12:34", Ui.Text(panel, "lblTime"));
                Assert.Equal("Connected  AUTO", Ui.Text(panel, "lblStatus"));
                Assert.False(panel.lblMAX.Visible);
                Assert.False(panel.lblMIN.Visible);

                // MAX mode shows the maximum slot and lblMAX alone.
                Ui.Feed(main, Frame(0x01 | 0x02 | 0x20, 0x00, 2345, 3010, 1500));
                // The max slot, 3010, is shown as 30.10.
                Assert.Equal("30.10 °C", Ui.Text(panel, "lblValue"));
                Assert.Equal("Connected  MAX HOLD REC", Ui.Text(panel, "lblStatus"));
                Assert.True(panel.lblMAX.Visible);
                Assert.False(panel.lblMIN.Visible);

                // MIN mode shows the minimum slot, in °F.
                Ui.Feed(main, Frame(0x04 | 0x80, 0x00, 2345, 3010, 1500));
                // The min slot, 1500, gives 15.00, with flag 0x80 choosing °F.
                Assert.Equal("15.00 °F", Ui.Text(panel, "lblValue"));
                Assert.False(panel.lblMAX.Visible);
                Assert.True(panel.lblMIN.Visible);

                // MAX and MIN together start the flashing timer.
                Ui.Feed(main, Frame(0x06 | 0x10, 0x00, 2345, 3010, 1500));
                Assert.Equal("Connected  MAX/MIN REL", Ui.Text(panel, "lblStatus"));
                Assert.True(Ui.Get<System.Windows.Forms.Timer>(main, "MaxMinTimer").Enabled);
                // A frame without MAX or MIN stops the flashing timer again.
                Ui.Feed(main, Frame(0x00, 0x00, 2345, 3010, 1500));
                Assert.False(Ui.Get<System.Windows.Forms.Timer>(main, "MaxMinTimer").Enabled);
            }
        }

        [Fact]
        public void OverloadOpenSensorAndLargeNegativeReadings()
        {
            using (Main main = Ui.Start())
            {
                RTPanel panel = Ui.Panel(main);
                // Bit 0x40 of the first value byte gives OL; with 0x80 added it gives -OL.
                Ui.Feed(main, Frame(0x00, 0x00, 0, 0, 0, 0x40));
                Assert.Equal("OL", Ui.Text(panel, "lblValue"));
                Ui.Feed(main, Frame(0x00, 0x00, 0, 0, 0, 0x40 | 0x80));
                Assert.Equal("-OL", Ui.Text(panel, "lblValue"));
                // Bit 0x10 of the first value byte gives OPEN.
                Ui.Feed(main, Frame(0x00, 0x00, 0, 0, 0, 0x10));
                Assert.Equal("OPEN", Ui.Text(panel, "lblValue"));
                // Below -99.99 one decimal; the value's top bit is bit 0 of the first byte.
                Ui.Feed(main, Frame(0x80, 0x00, 12340, 0, 0, 0x80));
                // 12340 fits in 16 bits, so the first byte is 0x80 alone and the value becomes
                // -123.40, shown as -123.4.
                Assert.Equal("-123.4 °F", Ui.Text(panel, "lblValue"));
                Ui.Feed(main, Frame(0x00, 0x00, 100000, 0, 0));
                // 100000 sets bit 0 of the first byte and is shown as 1000.00.
                Assert.Equal("1000.00 °C", Ui.Text(panel, "lblValue"));
            }
        }
    }
}
