/*
 * Checks the easing curves against known values: a few fixed points with their expected shapes,
 * such as Back.In dipping below zero, then ends of 0 at 0 and 1 at 1 for a set of curves, and
 * exact ends for Exponential.
 */
using Xunit;

public class EasingTests
{
    [Fact]
    public void CurvesRunFromZeroToOneWithTheirOwnShape()
    {
        // The expected values follow the usual formulas: 2·0.25² = 0.125 for Quadratic.InOut, and
        // 1 − 0.5³ = 0.875 for Cubic.Out.
        Assert.Equal(0.125f, Easing.Quadratic.InOut(0.25f), 5);
        Assert.Equal(0.875f, Easing.Cubic.Out(0.5f), 5);
        Assert.Equal(0.9375f, Easing.Cubic.InOut(0.75f), 5);
        Assert.Equal(0.5f, Easing.Sinusoidal.InOut(0.5f), 5);
        Assert.Equal(0.75f, Easing.Bounce.Out(1.5f / 2.75f), 5);
        Assert.True(Easing.Back.In(0.3f) < 0);
        foreach (System.Func<float, float> curve in new System.Func<float, float>[] {
            Easing.Linear, Easing.Quartic.Out, Easing.Quintic.InOut, Easing.Circular.InOut, Easing.Elastic.Out, Easing.Back.InOut, Easing.Bounce.InOut })
        {
            Assert.Equal(0, curve(0), 4);
            Assert.Equal(1, curve(1), 4);
        }
    }

    [Fact]
    public void ExponentialEndsAreExact()
    {
        Assert.Equal(0f, Easing.Exponential.In(0));
        Assert.Equal(1f, Easing.Exponential.Out(1));
        Assert.Equal(0f, Easing.Exponential.InOut(0));
        Assert.Equal(1f, Easing.Exponential.InOut(1));
        Assert.True(Easing.Exponential.InOut(0.01f) > 0);
    }
}
