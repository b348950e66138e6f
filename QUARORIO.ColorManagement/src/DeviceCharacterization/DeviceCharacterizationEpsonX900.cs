/*
 * Converts between L*a*b* colors and five-element ink vectors (indices 0–2 cyan, magenta, yellow,
 * 3 orange, 4 green) by delegating to two four-ink characterizations, one with orange and one with
 * green as the fourth ink. The ink vectors these methods build set at most one of orange and
 * green. Most methods pick a characterization from whichever of ink[3] and ink[4] is larger, with
 * ties going to orange. They pass it a four-element vector and copy cyan, magenta and yellow back
 * into the five-ink array. Presets built from single-ink ramps can supply starting orange and
 * green amounts, and the private overloads may search around those amounts when the target is out
 * of gamut.
 */
using System;
using cscBase = QUARORIO.cscBase;

namespace QUARORIO.ColorManagement.DeviceCharacterization
{
    public class DeviceCharacterizationEpsonX900 : DisposeBaseClass, IDeviceCharacterization
    {
        /// <summary>
        /// Four-ink model indexed cyan, magenta, yellow, orange; used whenever orange is the chosen
        /// extra ink.
        /// </summary>
        private DeviceCharacterization4Inks devCharCMYO;
        /// <summary>
        /// Four-ink model indexed cyan, magenta, yellow, green; used whenever green is the chosen
        /// extra ink.
        /// </summary>
        private DeviceCharacterization4Inks devCharCMYG;
        /// <summary>
        /// Stays null when the first constructor is used, so Lab2Ink(target, presetRGBOnly) then
        /// starts orange at 0.
        /// </summary>
        private cscBase.PresetWrapper presetOrange;
        private cscBase.PresetWrapper presetGreen;

        /// <summary>
        /// Builds only the two characterizations and leaves both presets null.
        /// </summary>
        public DeviceCharacterizationEpsonX900(IGamut4D cmyoGamut, IGamut4D cmygGamut)
        {
            if(cmyoGamut == null)
            {
                throw new ArgumentException();
            }
            if(cmygGamut == null)
            {
                throw new ArgumentException();
            }
            this.devCharCMYO = new DeviceCharacterization4Inks(cmyoGamut.InkSteps, cmyoGamut.Data4D);
            this.devCharCMYG = new DeviceCharacterization4Inks(cmygGamut.InkSteps, cmygGamut.Data4D);

        }
        public DeviceCharacterizationEpsonX900(IGamut4D cmyoGamut, IGamut4D cmygGamut, double orangeDist, double orangeElev, double greenDist, double greenElev)
        {
            if(cmyoGamut == null)
            {
                throw new ArgumentException();
            }
            if(cmygGamut == null)
            {
                throw new ArgumentException();
            }
            this.devCharCMYO = new DeviceCharacterization4Inks(cmyoGamut.InkSteps, cmyoGamut.Data4D);
            this.devCharCMYG = new DeviceCharacterization4Inks(cmygGamut.InkSteps, cmygGamut.Data4D);
            // The step count of the CMYO gamut sizes all five ramps, including the green ramp read
            // from the CMYG gamut.
            int iLength = cmyoGamut.InkSteps.Length;
            cscBase.Lab[] cyan = new cscBase.Lab[iLength];
            cscBase.Lab[] magenta = new cscBase.Lab[iLength];
            cscBase.Lab[] yellow = new cscBase.Lab[iLength];
            cscBase.Lab[] orange = new cscBase.Lab[iLength];
            cscBase.Lab[] green = new cscBase.Lab[iLength];
            // Each ramp walks one axis of the 4D grid with the other three inks at index 0, giving
            // the color of that ink printed alone at each step.
            for (int i = 0; i < iLength; i++)
            {
                cyan[i].L = cmyoGamut.Data4D[i, 0, 0, 0].L;
                cyan[i].a = cmyoGamut.Data4D[i, 0, 0, 0].a;
                cyan[i].b = cmyoGamut.Data4D[i, 0, 0, 0].b;

                magenta[i].L = cmyoGamut.Data4D[0, i, 0, 0].L;
                magenta[i].a = cmyoGamut.Data4D[0, i, 0, 0].a;
                magenta[i].b = cmyoGamut.Data4D[0, i, 0, 0].b;

                yellow[i].L = cmyoGamut.Data4D[0, 0, i, 0].L;
                yellow[i].a = cmyoGamut.Data4D[0, 0, i, 0].a;
                yellow[i].b = cmyoGamut.Data4D[0, 0, i, 0].b;

                orange[i].L = cmyoGamut.Data4D[0, 0, 0, i].L;
                orange[i].a = cmyoGamut.Data4D[0, 0, 0, i].a;
                orange[i].b = cmyoGamut.Data4D[0, 0, 0, i].b;

                green[i].L = cmygGamut.Data4D[0, 0, 0, i].L;
                green[i].a = cmygGamut.Data4D[0, 0, 0, i].a;
                green[i].b = cmygGamut.Data4D[0, 0, 0, i].b;
            }
            // Each preset gets yellow, the extra ink and the ink on its other side: magenta for
            // orange and cyan for green.
            cscBase.Lab[][] labs = new cscBase.Lab[3][];
            labs[0] = yellow;
            labs[1] = orange;
            labs[2] = magenta;
            this.presetOrange = new cscBase.PresetWrapper(labs, orangeDist, orangeElev);

            // The same labs array is refilled for the green preset after the orange preset has
            // been built.
            labs[0] = yellow;
            labs[1] = green;
            labs[2] = cyan;
            this.presetGreen = new cscBase.PresetWrapper(labs, greenDist, greenElev);

        }
        /// <summary>
        /// The ink array must have exactly five entries, or ArgumentOutOfRangeException is thrown.
        /// </summary>
        public Lab Ink2Lab(double[] ink)
        {
            if (ink.Length != 5)
            {
                throw new ArgumentOutOfRangeException();
            }
            double[] ink4 = new double[4];
            for (int i = 0; i < 3; i++)
            {
                ink4[i] = ink[i];
            }
            // Orange is used when ink[3] >= ink[4] and green is 0. For {10,20,30,0,0} the maximum
            // 0 equals ink[3], so CMYO is evaluated with orange 0.
            if (Math.Max(ink[3], ink[4]) == ink[3])
            {
                if (ink[4] == 0)
                {
                    ink4[3] = ink[3];
                    return this.devCharCMYO.Ink2Lab(ink4);
                }
            }
            else
            {
                // Green is used only when ink[4] > ink[3] and orange is 0.
                if (ink[3] == 0)
                {
                    ink4[3] = ink[4];
                    return this.devCharCMYG.Ink2Lab(ink4);
                }
            }
            // Reached when orange and green are both nonzero; a default Lab is returned and no
            // model is evaluated.
            return new Lab();
        }
        /// <summary>
        /// Looks up starting orange and green amounts from the presets, or uses 0 when a preset is
        /// null. When presetRGBOnly is true those amounts are kept as they are, and when false they
        /// may be searched around.
        /// </summary>
        public Lab2InkResult Lab2Ink(Lab target, bool presetRGBOnly)
        {
            Lab2InkResult current = new Lab2InkResult();
            current.Inks = new double[5];
            current.Inks[3] = this.presetOrange?.Lookup(target.L, target.a, target.b) ?? 0d;
            current.Inks[4] = this.presetGreen?.Lookup(target.L, target.a, target.b) ?? 0d;

            return this.Lab2Ink(target, current, !presetRGBOnly);
        }

        /// <summary>
        /// rgb[0] is taken as the starting orange amount and rgb[1] as the starting green amount.
        /// </summary>
        public Lab2InkResult Lab2Ink(Lab target, double[] rgb, bool optimizeRGB)
        {
            Lab2InkResult current = new Lab2InkResult();
            current.Inks = new double[5];
            current.Inks[3] = rgb[0];
            current.Inks[4] = rgb[1];

            return this.Lab2Ink(target, current, optimizeRGB);
        }

        /// <summary>
        /// The model is solved from the given current color. Only cyan, magenta and yellow come
        /// from the solver, while the chosen extra ink keeps the value passed in and the other one
        /// is set to 0.
        /// </summary>
        public Lab2InkResult Lab2Ink(Lab target, Lab current, double[] ink)
        {
            Lab2InkResult result, res;
            res = new Lab2InkResult();
            res.Inks = new double[5];
            if (Math.Max(ink[3], ink[4]) == ink[3])
            {
                res.Inks[4] = 0d;
                result = this.devCharCMYO.Lab2InkFromCurrent(target, current, new double[] { ink[0], ink[1], ink[2], ink[3] });
                res.Inks[3] = ink[3];
            }
            else
            {
                res.Inks[3] = 0d;
                result = this.devCharCMYG.Lab2InkFromCurrent(target, current, new double[] { ink[0], ink[1], ink[2], ink[4] });
                res.Inks[4] = ink[4];
            }
            res.Inks[0] = result.Inks[0];
            res.Inks[1] = result.Inks[1];
            res.Inks[2] = result.Inks[2];
            res.OutOfGamut = result.OutOfGamut;
            res.Current = result.Current;
            return res;
        }

        /// <summary>
        /// Sweeps the extra ink over whole values 0 to 100 for both orange and green, which is 202
        /// solves. It keeps the in-gamut solution with the lowest InkAmount. Ties keep the earlier
        /// candidate, so a lower extra-ink value wins, and orange wins over green at the same
        /// value. If no solution is in gamut, a default result is returned.
        /// </summary>
        public Lab2InkResult Lab2MinInk(Lab target, IInkAmount inkAmount)
        {
            Lab2InkResult ink = new Lab2InkResult();
            double dMinInk = Double.MaxValue;
            for (int i4 = 0; i4 <= 100.0; i4++)
            {
                for (int i = 3; i <= 4; i++)
                {
                    Lab2InkResult current;
                    if (i == 3)
                    {
                        current = this.devCharCMYO.Lab2InkFromTarget(target, i4);
                    }
                    else
                    {
                        current = this.devCharCMYG.Lab2InkFromTarget(target, i4);
                    }
                    if (!current.OutOfGamut)
                    {
                        double[] inktmp = new double[5];
                        inktmp[0] = current.Inks[0];
                        inktmp[1] = current.Inks[1];
                        inktmp[2] = current.Inks[2];
                        inktmp[3] = 0.0;
                        inktmp[4] = 0.0;
                        // Only the ink being swept is set, so the candidate never mixes orange and
                        // green.
                        inktmp[i] = i4;
                        double a = inkAmount.InkAmount(inktmp);

                        if (a < dMinInk)
                        {
                            dMinInk = a;
                            ink = new Lab2InkResult(inktmp, current.Current, false);
                        }
                    }
                }
            }
            return ink;
        }

        /// <summary>
        /// The rgb values only choose orange (rgb[0] &gt;= rgb[1]) or green. The sweep still covers
        /// 0 to 100 for that one ink. If the larger value rounds to 0.00, a default result is
        /// returned without solving.
        /// </summary>
        public Lab2InkResult Lab2MinInk(Lab target, double[] rgb, IInkAmount inkAmount)
        {
            Lab2InkResult ink = new Lab2InkResult();
            double dMinInk = Double.MaxValue;
            double dRGB = Math.Max(rgb[0], rgb[1]);
            if (Math.Round(dRGB, 2) == 0.0)
            {
                return ink;
            }
            int i = 4;
            if (dRGB == rgb[0])
            {
                i = 3;
            }
            for (int i4 = 0; i4 <= 100; i4++)
            {
                Lab2InkResult current;
                if (i == 3)
                {
                    current = this.devCharCMYO.Lab2InkFromTarget(target, i4);
                }
                else
                {
                    current = this.devCharCMYG.Lab2InkFromTarget(target, i4);
                }
                if (!current.OutOfGamut)
                {
                    double[] inktmp = new double[5];
                    inktmp[0] = current.Inks[0];
                    inktmp[1] = current.Inks[1];
                    inktmp[2] = current.Inks[2];
                    inktmp[3] = 0.0;
                    inktmp[4] = 0.0;
                    inktmp[i] = i4;
                    double a = inkAmount.InkAmount(inktmp);
                    if (a < dMinInk)
                    {
                        dMinInk = a;
                        ink = new Lab2InkResult(inktmp, current.Current, false);
                    }
                }
            }

            return ink;
        }
        
        /// <summary>
        /// Calculate orange and green ink.
        /// </summary>
        /// <param name="target">target L*a*b* color</param>
        /// <param name="res">last result</param>
        /// <returns>new result</returns>
        private Lab2InkResult Lab2Ink(Lab target, Lab2InkResult res, bool optimizeRGB)
        {
            Lab2InkResult result;
            double dRGB = Math.Max(res.Inks[3], res.Inks[4]);
            // Extra-ink amounts up to 0.2 after rounding are treated as none. For example, a
            // maximum of 0.15 zeroes both inks and solves plain CMYO at 0 with no search.
            if (Math.Round(dRGB, 2) <= 0.2)
            {
                // This overload changes and returns the same res object it was given.
                res.Inks[3] = res.Inks[4] = 0;
                result = Lab2Ink(devCharCMYO, target, 0, false);
            }
            else if (dRGB == res.Inks[3])
            {
                res.Inks[4] = 0;
                result = Lab2Ink(devCharCMYO, target, res.Inks[3], optimizeRGB);
                // result.Inks[3] holds the fourth ink the solver settled on, which may differ from
                // the start value when the search ran.
                res.Inks[3] = result.Inks[3];
            }
            else
            {
                res.Inks[3] = 0;
                result = Lab2Ink(devCharCMYG, target, res.Inks[4], optimizeRGB);
                // The CMYG solution also stores its fourth ink, green, at index 3, so it is moved
                // to index 4 here.
                res.Inks[4] = result.Inks[3];
            }
            res.Inks[0] = result.Inks[0];
            res.Inks[1] = result.Inks[1];
            res.Inks[2] = result.Inks[2];
            res.OutOfGamut = result.OutOfGamut;
            res.Current = result.Current;
            return res;
        }

        /// <summary>
        /// Calculate best possible solution for device with four inks.
        /// </summary>
        /// <param name="devChar">device characterization to call, cmyo or cmyg.</param>
        /// <param name="target">target L*a*b* color</param>
        /// <param name="ink4">import ink.</param>
        /// <param name="optimizeInk4">optimize import ink or use fixed device.</param>
        /// <returns>new result</returns>
        private Lab2InkResult Lab2Ink(DeviceCharacterization4Inks devChar, Lab target, double ink4, bool optimizeInk4)
        {
            Lab2InkResult result = devChar.Lab2InkFromTarget(target, ink4);
            // Inks is replaced with a four-element array whose last entry is ink4, so callers can
            // read the extra ink at index 3.
            result.Inks = new double[] { result.Inks[0], result.Inks[1], result.Inks[2], ink4 };
            if (!result.OutOfGamut)
            {
                return result;
            }
            else
            {
                if (!optimizeInk4)
                {
                    return result;
                }
                else
                {
                    // The search keeps the out-of-gamut candidate whose color is closest to the
                    // target by DeltaE, and it stops at the first in-gamut candidate.
                    double dE1 = Lab.DeltaE(target, result.Current);
                    double diff = 0.5;
                    double range = 50;
                    double ival = ink4;
                    // The search window is ink4 ± 50, clamped to 0..100. For ink4 = 30 it spans 0
                    // to 80, and for ink4 = 80 it spans 30 to 100.
                    double lowlim = ival - range;
                    if (lowlim < 0)
                    {
                        lowlim = 0;
                    }
                    double hilim = ival + range;
                    if (hilim > 100)
                    {
                        hilim = 100;
                    }
                    // The downward sweep starts at ink4 itself and steps by 0.5 down to just above
                    // lowlim. For ink4 = 30 that is 30, 29.5 … 0.5, so 60 solves, and 0 itself is
                    // never tried.
                    for (double i = ival; i > lowlim; i -= diff)
                    {
                        Lab2InkResult result2 = devChar.Lab2InkFromTarget(target, i);
                        result2.Inks = new double[] { result2.Inks[0], result2.Inks[1], result2.Inks[2], i };
                        if (!result2.OutOfGamut)
                        {
                            return result2;
                        }
                        else
                        {
                            double dE2 = Lab.DeltaE(target, result2.Current);
                            if (dE2 < dE1)
                            {
                                result = result2;
                                dE1 = dE2;
                            }
                        }
                    }
                    // The upward sweep runs only after the downward one finds nothing in gamut, so
                    // lower amounts are preferred. For ink4 = 30 it tries 30.5 … 79.5, and hilim
                    // itself is never tried.
                    for (double i = ival + diff; i < hilim; i += diff)
                    {
                        Lab2InkResult result2 = devChar.Lab2InkFromTarget(target, i);
                        result2.Inks = new double[] { result2.Inks[0], result2.Inks[1], result2.Inks[2], i };
                        if (!result2.OutOfGamut)
                        {
                            return result2;
                        }
                        else
                        {
                            double dE2 = Lab.DeltaE(target, result2.Current);
                            if (dE2 < dE1)
                            {
                                result = result2;
                                dE1 = dE2;
                            }
                        }
                    }
                    // No candidate was in gamut, so the closest one by DeltaE is returned with
                    // OutOfGamut still set.
                    return result;
                }
            }
        }

        /// <summary>
        /// Device characterization space.
        /// </summary>
        private enum DeviceCharacterizationSpace
        {
            MYO = 0,
            CYG
        }

        #region " Overrides "
        /// <summary>
        /// Releases resources owned by this instance.
        /// </summary>
        protected override void Cleanup()
        {
            // base.Cleanup runs in finally, so the base class is cleaned up even if disposing a
            // preset throws.
            try
            {
                if (this.presetGreen != null || this.presetOrange != null)
                {
                    this.DisposeDependenciesFromCscBase();
                }
            }
            finally
            {
                base.Cleanup();
            }
        }

        /// <summary>
        /// Releases ressources owned by CSCBase.
        /// </summary>
        protected virtual void DisposeDependenciesFromCscBase()
        {
            // Each preset is checked separately because the first constructor leaves both null.
            if (this.presetOrange != null)
            {
                this.presetOrange.Dispose();
            }

            if (this.presetGreen != null)
            {
                this.presetGreen.Dispose();
            }
        }

        #endregion
    }
}
