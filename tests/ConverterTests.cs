/*
 * Exercises the Akima spline and the three converters against the printer model, whose patches
 * reach each converter through init. The tests invert a Lab target with the get_cmy or get_cmyk
 * methods and check the answer with the converter's own get_lab. They then pass a measured print
 * to the second-stage methods, which update the inks given by ref. Colours are compared by
 * Lab.DeltaE, mostly within 0.1.
 */
using System;
using QUARORIO.ColorManagement;
using QUARORIO.ColorManagement.Interpolation;
using QUARORIO.cscx;
using Xunit;

namespace QUARORIO.Tests
{
    public class ConverterTests
    {
        /// <summary>
        /// CMY levels 0, 25, 50, 75, 100 for every grid built here.
        /// </summary>
        private static readonly double[] Steps = Printer.Steps(5);

        /// <summary>
        /// 375 patches: the 125 CMY combinations at black 0, 50 and 100. CIECAM02 mode is switched
        /// on before init, the same order the black generator uses below.
        /// </summary>
        private static cnvLabk2cmyk Cmyk(bool ciecam02 = false)
        {
            var device = new cnvLabk2cmyk();
            if (ciecam02) device.enableCIECAM02();
            device.init(new Printer(Printer.Black, Steps, Printer.Steps(3)));
            return device;
        }

        private static Lab Predict(ICmykToLab device, double c, double m, double y, double k)
        {
            device.get_lab(c, m, y, k, out double L, out double a, out double b);
            return new Lab(L, a, b);
        }

        private static void Near(Lab expected, Lab actual, double tolerance = 0.1) =>
            Assert.True(Lab.DeltaE(expected, actual) < tolerance, $"{actual.L} {actual.a} {actual.b}");

        [Fact]
        public void AkimaPassesThroughItsPointsAndF1StaysWithin0To100()
        {
            double[] x = { 0, 25, 50, 75, 100 };
            double[] y = { -10, 20, 60, 90, 110 };
            var akima = new Akima(x, y);
            // f1 must give 0 and 100 at the ends, where the samples are -10 and 110, yet equal f
            // at the inner point 40.
            for (int i = 0; i < x.Length; i++) Assert.Equal(y[i], akima.f(x[i]), 9);
            Assert.Equal(0, akima.f1(0));
            Assert.Equal(100, akima.f1(100));
            Assert.Equal(akima.f(40), akima.f1(40));
        }

        [Fact]
        public void Lab2CmyInvertsTheMeasuredCube()
        {
            var printer = new Printer(Printer.Black, Steps, new double[] { 0 });
            var device = new cnvLab2cmy();
            device.init(printer);

            // Rows run yellow fastest, so patch 37 = 1·25 + 2·5 + 2 is c 25, m 50, y 50; get_lab
            // must reproduce its measured Lab to 1e-9.
            printer.get_fulcrum(37, out double c0, out double m0, out double y0, out _, out double L0, out double a0, out double b0);
            device.get_lab(c0, m0, y0, out double L, out double a, out double b);
            Near(new Lab(L0, a0, b0), new Lab(L, a, b), 1e-9);

            // 30, 60, 20 lies off the grid, so this target comes from the converter's
            // interpolation, and get_cmy1 must invert it to within 0.1.
            device.get_lab(30, 60, 20, out L, out a, out b);
            var target = new Lab(L, a, b);
            device.get_cmy1(target.L, target.a, target.b, out double c, out double m, out double y);
            device.get_lab(c, m, y, out L, out a, out b);
            Near(target, new Lab(L, a, b));

            device.get_cmy3(target.L, target.a, target.b, out _, out _, out _, out int inGamut);
            Assert.Equal(1, inGamut);
            device.get_cmy3(50, 120, 0, out _, out _, out _, out inGamut);
            Assert.Equal(0, inGamut);

            // the printer prints 2, -1, 1 off the model: get_cmy2 moves the inks so that the print lands on the target
            var offset = new Lab(2, -1, 1);
            Lab printed = target + offset;
            device.get_lab(c, m, y, out L, out a, out b);
            var before = new Lab(L, a, b);
            // c, m and y still hold the get_cmy1 answer and are updated in place; the model must
            // move by about -2, 1, -1 to cancel the offset.
            device.get_cmy2(target.L, target.a, target.b, printed.L, printed.a, printed.b, ref c, ref m, ref y);
            device.get_lab(c, m, y, out L, out a, out b);
            Near(target, printed + (new Lab(L, a, b) - before));
        }

        [Fact]
        public void Labk2CmykKeepsTheBlackAndReachesTheTarget()
        {
            var device = Cmyk();
            Lab target = Predict(device, 20, 50, 40, 30);

            // Each row is one c, m, y, k set; the results must equal single get_lab calls exactly,
            // not just within a tolerance.
            device.get_lab(new double[,] { { 20, 50, 40, 30 }, { 5, 0, 90, 70 } }, out Lab[] batch);
            Assert.Equal(target, batch[0]);
            Assert.Equal(Predict(device, 5, 0, 90, 70), batch[1]);

            // Black is an input here: k must come back as exactly 10 while c, m and y reach the
            // target.
            device.get_cmyk1(target.L, target.a, target.b, 10, out double c, out double m, out double y, out double k);
            Assert.Equal(10, k);
            Lab current = Predict(device, c, m, y, k);
            Near(target, current);

            // Starting from the first answer and its Lab, black changes to 40, and c, m and y must
            // still reach the target.
            device.get_cmyk2(target.L, target.a, target.b, current.L, current.a, current.b, 40, ref c, ref m, ref y, ref k);
            Assert.Equal(40, k);
            Near(target, Predict(device, c, m, y, k));
        }

        /// <summary>
        /// Hides the concrete converter so the generator's init sees only ICmykToLab; both ways in
        /// must agree to six decimals.
        /// </summary>
        private class SimpleProvider : ICmykToLab
        {
            private readonly ICmykToLab device;

            public SimpleProvider(ICmykToLab device) => this.device = device;

            public void get_lab(double c, double m, double y, double k, out double L, out double a, out double b) =>
                device.get_lab(c, m, y, k, out L, out a, out b);
        }

        [Fact]
        public void BlackGeneratorGivesBlackForDarkNeutrals()
        {
            var device = Cmyk();
            var batch = new cnvBlackGenerator();
            batch.init(device);
            var simple = new cnvBlackGenerator();
            simple.init(new SimpleProvider(device));

            foreach (IBlackGenerator generator in new IBlackGenerator[] { batch, simple })
            {
                // Neutral L 25 needs more black than neutral L 70, both above 0; a red printed
                // without black gets none.
                generator.get_black1(25, 0, 0, out double dark);
                generator.get_black1(70, 0, 0, out double light);
                Assert.True(dark > light && light > 0, $"{dark} {light}");
                Lab red = Predict(device, 0, 80, 70, 0);
                generator.get_black1(red.L, red.a, red.b, out double none);
                Assert.Equal(0, none);
            }
            batch.get_black1(25, 0, 0, out double k1);
            simple.get_black1(25, 0, 0, out double k2);
            Assert.Equal(k1, k2, 6);

            // a print measured lighter than the target needs more black
            batch.get_black1(60, 0, 0, out double k);
            // Measured L 63 is 3 lighter than the target L 60, so get_black2 must raise black from
            // its ref start value.
            device.get_cmyk1(60, 0, 0, k, out double c, out double m, out double y, out _);
            double black = k;
            batch.get_black2(60, 0, 0, 63, 0, 0, c, m, y, ref black);
            Assert.True(black > k, $"{black} {k}");
        }

        [Fact]
        public void Ciecam02ModeConvertsInJab()
        {
            // Print gives the model's exact colour off the grid; the check uses the converter's
            // own forward model, not Print.
            var device = Cmyk(true);
            Lab target = Printer.Print(Printer.Black, 30, 40, 50, 20);
            device.get_cmyk1(target.L, target.a, target.b, 20, out double c, out double m, out double y, out double k);
            Near(target, Predict(device, c, m, y, k));

            var generator = new cnvBlackGenerator();
            generator.enableCIECAM02();
            generator.init(device);
            generator.get_black1(25, 0, 0, out double black);
            Assert.True(black > 0);
        }

        [Fact]
        public void InitRejectsNoProviderAndMissingPatches()
        {
            // A plain object implements neither IProvideFulcrums nor ICmykToLab, so each init must
            // throw ArgumentException.
            Assert.Throws<ArgumentException>(() => new cnvLab2cmy().init(new object()));
            Assert.Throws<ArgumentException>(() => new cnvLabk2cmyk().init(new object()));
            Assert.Throws<ArgumentException>(() => new cnvBlackGenerator().init(new object()));

            // Steps 0 and 50 stop short of 100, in CMY or, for cnvLabk2cmyk, in black; both inits
            // must fail with No patches defined.
            double[] noFull = { 0, 50 };
            var e = Assert.Throws<ArgumentException>(() => new cnvLab2cmy().init(new Printer(Printer.Black, noFull, new double[] { 0 })));
            Assert.Equal("No patches defined.", e.Message);
            e = Assert.Throws<ArgumentException>(() => new cnvLabk2cmyk().init(new Printer(Printer.Black, Steps, noFull)));
            Assert.Equal("No patches defined.", e.Message);
        }
    }
}
