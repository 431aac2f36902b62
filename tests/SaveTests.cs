/*
 * Checks that the first level load writes the save file, that saving keeps the cloud password out
 * of the file's plain text, and that a fresh host reloads the saved slot before clearAll deletes
 * it.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void Job01_SaveFile_MadeOnFirstStart_LoadedAfter_Cleared()
    {
        LoadLevel();
        string file = Path.Combine(Data, "imprint_X.dat");
        Assert.True(File.Exists(file));
        GameData.instance.save.slot.powerups = 7;
        GameData.instance.save.cloud.pwd = "hunter2";
        GameData.instance.saveAll();
        Assert.DoesNotContain("hunter2", Encoding.UTF8.GetString(File.ReadAllBytes(file)));

        Host.Reset();
        // Points the reloaded game at the same folder so it reads the file just written.
        Application.persistentDataPath = Data;
        LoadLevel();
        Assert.Equal(7, GameData.instance.save.slot.powerups);

        GameData.instance.clearAll();
        Assert.False(File.Exists(file));
        Assert.Equal(0, GameData.instance.save.slot.powerups);
    }
}
