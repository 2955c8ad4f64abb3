using UnityEngine;
using Xunit;

public class GarageTests : GameTest
{
    [Fact]
    public void J25_FormatMoneyGroupsDigitsBySpaces()
    {
        var any = new GameObject("any").AddComponent<FadeScreenController>();
        Assert.Equal("1 234 567", any.FormatMoney(1234567));
        Assert.Equal("12", any.FormatMoney(12));
    }
}
