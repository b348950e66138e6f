/*
 * Tests a five-ink characterization built from two four-ink gamuts: cyan, magenta and yellow plus
 * orange, and plus green. Each gamut is sampled from the printer model through a CMYK converter
 * whose fourth channel is the orange or green ink. Ink arrays run cyan, magenta, yellow, orange,
 * green, as the assertions index them. Targets are made with Ink2Lab, inverted with Lab2Ink or
 * Lab2MinInk, and checked by mapping the inks back through Ink2Lab.
 */
using System;
using System.Linq;
using QUARORIO.ColorManagement;
using QUARORIO.ColorManagement.DeviceCharacterization;
using QUARORIO.cscx;
using Xunit;

namespace QUARORIO.Tests
{
    public class EpsonX900Tests
    {
        /// <summary>
        /// Builds 375 patches with the chosen fourth ink, then samples the converter on the 11-step
        /// grid of Gamut.
        /// </summary>
        private static Gamut Measure(int fourth)
        {
            var device = new cnvLabk2cmyk();
            device.init(new Printer(fourth, Printer.Steps(5), Printer.Steps(3)));
            return new Gamut(device);
        }

        private static readonly Gamut Cmyo = Measure(Printer.Orange), Cmyg = Measure(Printer.Green);

        private static readonly DeviceCharacterizationEpsonX900 Epson = new DeviceCharacterizationEpsonX900(Cmyo, Cmyg, 30, 20, 30, 20);

        private class Sum : IInkAmount
        {
            /// <summary>
            /// Cost handed to Lab2MinInk: the plain total of all inks.
            /// </summary>
            public double InkAmount(double[] v) => v.Sum();
        }

        private static void Reaches(Lab target, Lab2InkResult result)
        {
            // Compares against the characterization's own forward model, not Printer.Print.
            Assert.False(result.OutOfGamut);
            Assert.True(Lab.DeltaE(target, Epson.Ink2Lab(result.Inks)) <= 0.1);
        }

        [Fact]
        public void PresetsPutOrangeAndGreenIntoTheirHues()
        {
            Lab orangeRed = Epson.Ink2Lab(new double[] { 0, 30, 60, 70, 0 });
            Lab2InkResult orange = Epson.Lab2Ink(orangeRed, false);
            Assert.True(orange.Inks[3] > 0 && orange.Inks[4] == 0);
            Reaches(orangeRed, orange);

            Lab green = Epson.Ink2Lab(new double[] { 20, 0, 50, 0, 80 });
            Lab2InkResult greenInks = Epson.Lab2Ink(green, false);
            Assert.True(greenInks.Inks[4] > 0 && greenInks.Inks[3] == 0);
            Reaches(green, greenInks);

            // without orange the orange-red is out of gamut; a given amount is kept
            Assert.True(Epson.Lab2Ink(orangeRed, new double[] { 0, 0 }, false).OutOfGamut);
            Assert.Equal(40, Epson.Lab2Ink(orangeRed, new double[] { 40, 0 }, false).Inks[3]);
            // made without presets, no orange or green is preset
            var noPresets = new DeviceCharacterizationEpsonX900(Cmyo, Cmyg);
            Assert.Equal(Epson.Lab2Ink(orangeRed, new double[] { 0, 0 }, true).Inks, noPresets.Lab2Ink(orangeRed, false).Inks);

            // a print measured 1.5 L lighter than the model: refined inks move it onto the target
            Lab measured = orangeRed + new Lab(1.5, 0, 0);
            Lab2InkResult refined = Epson.Lab2Ink(orangeRed, measured, orange.Inks);
            Assert.Equal(orange.Inks[3], refined.Inks[3]);
            // The print's change is taken to equal the model's change between old and refined
            // inks, so that change must be about -1.5 L while the orange amount stays fixed.
            Lab moved = measured + (Epson.Ink2Lab(refined.Inks) - Epson.Ink2Lab(orange.Inks));
            Assert.True(Lab.DeltaE(orangeRed, moved) <= 0.1);
        }

        [Fact]
        public void MinInkUsesNoMoreInkThanCmyAlone()
        {
            Lab grey = Epson.Ink2Lab(new double[] { 60, 50, 50, 0, 0 });
            Lab2InkResult cmy = Epson.Lab2Ink(grey, new double[] { 0, 0 }, false);
            Reaches(grey, cmy);
            Lab2InkResult least = Epson.Lab2MinInk(grey, new Sum());
            Reaches(grey, least);
            Assert.True(least.Inks.Sum() <= cmy.Inks.Sum());

            // With orange and green both fixed at 0, Lab2MinInk must return null Inks for this
            // grey, although Lab2Ink reached it with the same zeros above.
            Assert.Null(Epson.Lab2MinInk(grey, new double[] { 0, 0 }, new Sum()).Inks);
            Lab2InkResult greenOnly = Epson.Lab2MinInk(grey, new double[] { 0, 50 }, new Sum());
            Reaches(grey, greenOnly);
            Assert.Equal(0, greenOnly.Inks[3]);
        }

        [Fact]
        public void RejectsMissingGamutsAndWrongInkCounts()
        {
            Assert.Throws<ArgumentException>(() => new DeviceCharacterizationEpsonX900(null, Cmyg));
            Assert.Throws<ArgumentException>(() => new DeviceCharacterizationEpsonX900(Cmyo, null, 30, 20, 30, 20));
            // Four entries are one short of the five inks.
            Assert.Throws<ArgumentOutOfRangeException>(() => Epson.Ink2Lab(new double[] { 0, 0, 0, 0 }));
        }
    }
}
