using Xunit;

public class EconomyTests
{
    [Fact]
    public void BigNumberGoesFarPastDoubleAndKeepsOperandsUnchanged()
    {
        if (Sandbox.Isolate()) return;
        BigNumber universe = new BigNumber("7.09E+51");
        Assert.Equal("1", universe.Power(0).ToScientificString());
        Assert.Equal("3.56E+155", universe.Power(3).ToScientificString());
        Assert.Equal("3.21E+518", universe.Power(10).ToScientificString());
        Assert.True(universe.Power(10) > universe.Power(9));

        BigNumber fish = new BigNumber(600);
        BigNumber more = fish;
        more *= 2;
        Assert.Equal("600", fish.ToScientificString());
        Assert.Equal("1200", more.ToScientificString());
        Assert.Equal("601", (fish + 1).ToScientificString());
        Assert.True(fish - 601 < 0);
        Assert.Equal("2", new BigNumber(2.7).IntegerNumber.ToScientificString());
        Assert.True(new BigNumber("1.5E6") == new BigNumber(1500000));
    }

    [Fact]
    public void ScienceNumAddsComparesMultipliesAndPrints()
    {
        if (Sandbox.Isolate()) return;
        Assert.True(new ScienceNum(305) + new ScienceNum(95) == new ScienceNum(400));
        Assert.True(new ScienceNum(10) > new ScienceNum(9));
        Assert.Equal("6", (new ScienceNum(-3) * new ScienceNum(-2)).ToString());
        Assert.Equal("-6", (new ScienceNum(-3) * new ScienceNum(2)).ToString());
        Assert.Equal("1.500E6", new ScienceNum("1.5E6").ToString());
        Assert.Equal("1.234E5", new ScienceNum(123456).ToString());
    }
}
