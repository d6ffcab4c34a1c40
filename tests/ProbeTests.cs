using UnityEngine;
using Xunit;
public class ProbeTests
{
    [Fact]
    public void HomeStarts()
    {
        Play.World("Home", "biomass", "biomass", "Iron");
        Play.Click("Inventory_Button");
        Host.RunFrame();
        Assert.Equal(2, Play.InventoryItems().Length);
        Play.NoErrors();
    }
}
