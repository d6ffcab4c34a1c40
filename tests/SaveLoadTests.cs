using System.IO;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
    [Fact]
    public void SaveWritesTheGameAndLoadReadsItBack()
    {
        Host.Reset();
        Host.PersistentDataPath = Directory.CreateTempSubdirectory().FullName;
        SaveLoad.savedGames.Clear();
        Game.current = new Game { playerGold = 42 };
        SaveLoad.Save();
        SaveLoad.savedGames.Clear();
        SaveLoad.Load();
        Assert.Equal(42, SaveLoad.savedGames[0].playerGold);
    }
}
