/*
 * Holds the player's save and answers progress queries about levels and worlds. All state lives in
 * one saveSlots object: cloud data, options, and a single saveData slot with per-level and
 * per-world records. The first GameData survives scene loads and loads or creates the save file in
 * Awake, and later copies destroy themselves. Levels are keyed by string id and worlds by int id,
 * and records are created the first time an id is touched. Most mutating methods call saveAll,
 * which rewrites the whole file; played and the two counters only change memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Progress
{
    public List<Level> lvls = new List<Level>();
    public List<World> worlds = new List<World>();
}

/// <summary>
/// Per-level record: count holds plays, rank only rises through cleared, and perfect stays true
/// once set there.
/// </summary>
[Serializable]
public class Level
{
    public string id;
    public bool hasPlayed;
    public bool perfect;
    public float time;
    public int count;
    public int moves;
    public bool hasCleared;
    public int deaths;
    public int world;
    public int rank;

}
/// <summary>
/// isLocked defaults to true, so a record created only to mark a world played, cleared or perfect
/// stays locked until unlockWorld runs. justUnlocked marks a fresh unlock until displayedUnlock
/// clears it.
/// </summary>
[Serializable]
public class World
{
    public int id;
    public bool hasPlayed;
    public bool perfect;
    public bool hasCleared;
    public bool justUnlocked;
    public int count;
    public bool isLocked = true;
}

[Serializable]
public class Options
{
    public bool speedMode;
    public int quality;
    public string lang;
    public float music = 0.5f;
    public float sfx = 0.5f;
    public float voice = 0.5f;
    public bool moveCamera = true;
    public bool hero = true;
    public bool showUI = true;
    public bool screenshake = true;
    public bool bonusMoves = true;
    public bool fullscreen = true;
    public int resolution = -1;
}

[Serializable]
public class CloudData
{
    public bool isActive;
    public string uid;
    public string token;
    public string mail;
    /// <summary>
    /// NonSerialized keeps pwd in memory only, so it comes back null after a load.
    /// </summary>
    [NonSerialized]
    public string pwd;
}
[Serializable]
public class saveData
{
    public bool isActive;
    public string date;
    public int currentWorld;
    public string currentLvlName;
    public string currentLvl = "0";
    public string lastClearedId = "0";
    public Progress progress;
    public int buttonsPressed;
    public int levelsCleared;
    public int powerups;
    public int powerpoints;
    public List<string> platforms = new List<string>();

    public saveData()
    {
        progress = new Progress();
    }
}

[Serializable]
public class saveSlots
{
    public CloudData cloud;
    public Options options;
    public saveData slot;

    public int version = 1;

    /// <summary>
    /// A new save gets a random cloud uid, default options and an empty slot.
    /// </summary>
    public saveSlots()
    {
        cloud = new CloudData();
        cloud.uid = System.Guid.NewGuid().ToString();
        this.options = new Options();
        slot = new saveData();
    }
}

/// <summary>
/// Defaults to inactive, id "none" and world -1; setPerfectWorld resets GameData's copy to these
/// defaults.
/// </summary>
[Serializable]
public class missingPerfect
{
    public bool isActive;
    public string missingId;
    public int worldId;

    public missingPerfect()
    {
        isActive = false;
        missingId = "none";
        worldId = -1;
    }
}

[Serializable]
public class GameData : MonoBehaviour
{
    public static GameData instance = null;
    public static GameData control;
    private BinaryFormatter bf = new BinaryFormatter();
    /// <summary>
    /// Starts with a slash because it is appended directly to persistentDataPath.
    /// </summary>
    private string savePath = "/imprint_X.dat";

    public string fullPath;
    public saveSlots save;
    /// <summary>
    /// Slot number used to name screenshot files; the save file path does not depend on it.
    /// </summary>
    public int current;

    public bool isReady = false;
    public string gv = "1.0.0";

    public missingPerfect perfectChecker = new missingPerfect();

    public int powerCount = 100;

    public static GameData Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        int oldWorldId = save.slot.currentWorld;
        if (control == null)
        {
            DontDestroyOnLoad(gameObject);
            fullPath = Application.persistentDataPath + savePath;
            control = this;
            isReady = true;
            instance = this;
            loadAll();
            oldWorldId = save.slot.currentWorld;


        }
        else if (control != this)
        {
            Destroy(gameObject);
        }

        if (oldWorldId != save.slot.currentWorld)
        {
            save.slot.currentWorld = oldWorldId;
        }

        // Runs on every Awake, including a duplicate that was just scheduled for destruction, so
        // level settings are applied on each scene load.
        if (LevelSettings.instance != null)
        {
            LevelSettings.instance.setLevel();
        }
    }


    /// <summary>
    /// Every threshold is re-checked on each clear, so at 25 clears warden_10 and warden_20 are
    /// both requested again.
    /// </summary>
    public void AddLevelCleared()
    {
        save.slot.levelsCleared += 1;
        if (save.slot.levelsCleared >= 10)
        {
            Achievements.instance.activate("warden_10");
        }
        if (save.slot.levelsCleared >= 20)
        {
            Achievements.instance.activate("warden_20");
        }

        if (save.slot.levelsCleared >= 50)
        {
            Achievements.instance.activate("warden_50");
        }

        if (save.slot.levelsCleared >= 100)
        {
            Achievements.instance.activate("warden_100");
        }

    }

    /// <summary>
    /// Button presses follow the same pattern; the count reaches disk only with the next saveAll.
    /// </summary>
    public void AddButtonPress()
    {
        save.slot.buttonsPressed += 1;
        if (save.slot.buttonsPressed >= 10)
        {
            Achievements.instance.activate("function_10");
        }
        if (save.slot.buttonsPressed >= 25)
        {
            Achievements.instance.activate("function_25");
        }
        if (save.slot.buttonsPressed >= 50)
        {
            Achievements.instance.activate("function_50");
        }

        if (save.slot.buttonsPressed >= 100)
        {
            Achievements.instance.activate("function_100");
        }
        if (save.slot.buttonsPressed >= 250)
        {
            Achievements.instance.activate("function_250");
        }
        if (save.slot.buttonsPressed >= 500)
        {
            Achievements.instance.activate("function_500");
        }
        if (save.slot.buttonsPressed >= 800)
        {
            Achievements.instance.activate("function_800");
        }
        if (save.slot.buttonsPressed >= 1000)
        {
            Achievements.instance.activate("function_1000");
        }
        if (save.slot.buttonsPressed >= 2500)
        {
            Achievements.instance.activate("function_2500");
        }
    }

    /// <summary>
    /// Adds the running platform's name to the slot once, creating the list if it loaded as null,
    /// and removes an empty entry.
    /// </summary>
    private void checkPlatforms()
    {
        string curPlatform = Application.platform.ToString();
        if (save.slot.platforms == null)
        {
            save.slot.platforms = new List<string>();
        }
        if (!save.slot.platforms.Contains(curPlatform))
        {
            save.slot.platforms.Add(curPlatform);
        }
        save.slot.platforms.Remove(string.Empty);
    }
    public void saveAll()
    {
        checkPlatforms();

        // File.Create truncates the existing file, so every save rewrites the whole file.
        FileStream file = File.Create(fullPath);
        bf.Serialize(file, save);
        file.Close();

    }

    /// <summary>
    /// Does nothing when no file exists. Otherwise it deletes the file and puts defaults in memory,
    /// which reach disk only at the next saveAll.
    /// </summary>
    public void clearAll()
    {
        if (File.Exists(fullPath))
        {
            File.Delete(fullPath);
            save = new saveSlots();
            save.options.lang = Application.systemLanguage.ToString();

        }
    }

    public void loadAll()
    {
        if (File.Exists(fullPath))
        {
            save = new saveSlots();
            using FileStream file = File.Open(fullPath, FileMode.Open);
            // After every load the language option is replaced by the system language, so a stored
            // language is not kept.
            save = (saveSlots)bf.Deserialize(file);
            save.options.lang = Application.systemLanguage.ToString();
            file.Close();
        }
        else
        {
            // With no file yet, defaults are written at once, so the file exists from then on.
            save = new saveSlots();
            save.options.lang = Application.systemLanguage.ToString();
            saveAll();
        }
    }

    bool levelExists(string levelId)
    {
        foreach (Level lvl in save.slot.progress.lvls)
        {
            if (lvl.id == levelId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns a new, unstored Level when nothing matches, so isLevelCleared and levelRank give
    /// false and 0 for unknown ids without adding a record.
    /// </summary>
    Level getLevel(string levelId)
    {
        Level currentLevel = new Level();
        currentLevel.id = levelId;
        foreach (Level lvl in save.slot.progress.lvls)
        {
            if (lvl.id == levelId)
            {
                return lvl;
            }
        }

        return currentLevel;
    }

    public int totalDeaths()
    {
        int val = 0;
        foreach (Level lvl in save.slot.progress.lvls)
        {
            val += lvl.deaths;
        }
        return val;
    }
    /// <summary>
    /// An unknown level reports 1 here, not 0; levelCount does the same.
    /// </summary>
    public int levelDeaths(string levelId)
    {
        if (levelExists(levelId))
        {
            Level lvl = getLevel(levelId);
            return lvl.deaths;
        }
        else
        {
            return 1;
        }

    }
    public int levelCount(string levelId)
    {
        if (levelExists(levelId))
        {
            Level lvl = getLevel(levelId);
            return lvl.count;
        }
        else
        {
            return 1;
        }

    }
    public float levelTime(string levelId)
    {
        if (levelExists(levelId))
        {
            Level lvl = getLevel(levelId);
            return lvl.time;
        }
        else
        {
            return 0.0f;
        }
    }
    public int levelMoves(string levelId)
    {
        if (levelExists(levelId))
        {
            Level lvl = getLevel(levelId);
            return lvl.moves;
        }
        else
        {
            return 0;
        }
    }
    public bool levelPerfect(string levelId)
    {
        if (levelExists(levelId))
        {
            Level lvl = getLevel(levelId);
            return lvl.perfect;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// A known level is only saved; an unknown one is stored as played once, in the current world.
    /// </summary>
    public void leave(string levelId)
    {
        if (levelExists(levelId))
        {

            saveAll();
        }
        else
        {
            Level lvl = new Level();
            lvl.hasPlayed = true;
            lvl.count = 1;
            lvl.world = currentWorldId();
            lvl.id = levelId;
            save.slot.progress.lvls.Add(lvl);
            saveAll();

        }
    }

    /// <summary>
    /// The first failure on a new level creates it with one play and one death.
    /// </summary>
    public void failed(string levelId)
    {
        if (levelExists(levelId))
        {
            Level lvl = getLevel(levelId);
            lvl.deaths += 1;
            saveAll();
        }
        else
        {
            Level lvl = new Level();
            lvl.hasPlayed = true;
            lvl.count = 1;
            lvl.world = currentWorldId();
            lvl.deaths = 1;
            lvl.id = levelId;
            save.slot.progress.lvls.Add(lvl);

            saveAll();
        }
    }

    public int currentWorldId()
    {
        return save.slot.currentWorld;
    }
    /// <summary>
    /// Marks the world played, creating a still-locked record if it is missing, then makes it
    /// current and saves.
    /// </summary>
    public void setCurrentWorld(int id)
    {
        if (worldExist(id))
        {
            World wl = getWorldById(id);
            wl.hasPlayed = true;
        }
        else
        {
            World wl = new World();
            wl.id = id;
            wl.hasPlayed = true;
            save.slot.progress.worlds.Add(wl);
        }
        save.slot.currentWorld = id;
        saveAll();
    }

    /// <summary>
    /// True if any record with this id is cleared.
    /// </summary>
    public bool worldIsCleared(int id)
    {
        foreach (World wl in save.slot.progress.worlds)
        {
            if (wl.id == id)
            {
                if (wl.hasCleared)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool worldIsPerfect(int id)
    {
        foreach (World wl in save.slot.progress.worlds)
        {
            if (wl.id == id)
            {
                if (wl.perfect)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Picks the highest id among unlocked, uncleared worlds, or 0 if there is none; with worlds 0
    /// and 1 cleared and world 2 unlocked, it returns 2.
    /// </summary>
    public int latestWorld()
    {
        int val = -1;
        int check = -1;
        foreach (World wl in save.slot.progress.worlds)
        {
            if (!wl.isLocked && !wl.hasCleared)
            {

                if (wl.id > check)
                {
                    val = wl.id;
                    check = wl.id;
                }
            }
        }
        if (val < 0)
        {
            return 0;
        }
        return val;

    }

    /// <summary>
    /// An empty list gets an unlocked world 0, which becomes current and is saved. If the current
    /// id has no record, a new locked World is returned without being stored.
    /// </summary>
    public World currentWorld()
    {
        List<World> worlds = save.slot.progress.worlds;
        if (worlds.Count <= 0)
        {
            World wl = new World();
            wl.id = 0;
            wl.isLocked = false;
            save.slot.currentWorld = 0;
            worlds.Add(wl);
            saveAll();
            return worlds[0];
        }


        foreach (World wl in save.slot.progress.worlds)
        {
            if (wl.id == currentWorldId())
            {
                return wl;
            }
        }

        return new World();
    }

    public bool worldExist(int id)
    {
        bool returnValue = false;
        foreach (World wl in save.slot.progress.worlds)
        {
            if (wl.id == id)
            {
                returnValue = true;
            }
        }
        return returnValue;
    }

    public void finishWorld(int id)
    {
        if (worldExist(id))
        {
            World wl = getWorldById(id);
            wl.hasCleared = true;
            saveAll();
        }
        else
        {
            World wl = new World();
            wl.id = id;
            wl.hasCleared = true;
            save.slot.progress.worlds.Add(wl);
            saveAll();
        }


    }

    public void setPerfectWorld(int id)
    {
        // Clears any pending missing-perfect data before marking the world perfect.
        perfectChecker = new missingPerfect();
        if (worldExist(id))
        {
            World wl = getWorldById(id);
            wl.perfect = true;
            saveAll();
        }
        else
        {
            World wl = new World();
            wl.id = id;
            wl.perfect = true;
            save.slot.progress.worlds.Add(wl);
            saveAll();
        }
    }
    /// <summary>
    /// justUnlocked is set only when the world was locked, so a repeat call on an already unlocked
    /// world does not flag it again.
    /// </summary>
    public void unlockWorld(int id)
    {
        if (worldExist(id))
        {
            World wl = getWorldById(id);
            if (wl.isLocked)
            {
                wl.justUnlocked = true;
            }

            wl.isLocked = false;
            saveAll();
        }
        else
        {
            World wl = new World();
            wl.id = id;
            wl.isLocked = false;
            wl.justUnlocked = true;
            save.slot.progress.worlds.Add(wl);
            saveAll();
        }


    }

    /// <summary>
    /// An unknown id changes nothing and triggers no save.
    /// </summary>
    public void displayedUnlock(int id)
    {
        if (worldExist(id))
        {
            World wl = getWorldById(id);
            wl.justUnlocked = false;
            saveAll();
        }
    }


    /// <summary>
    /// If several records share the id, the last one is returned. A missing world is created and
    /// saved, and it is unlocked only when its id is 0.
    /// </summary>
    public World getWorldById(int id)
    {
        World wl = null;
        if (worldExist(id))
        {
            foreach (World mwl in save.slot.progress.worlds)
            {
                if (mwl.id == id)
                {
                    wl = mwl;
                }
            }
            if (wl == null)
            {
                wl = new World();
                wl.id = id;
                if (id == 0)
                {
                    wl.isLocked = false;
                }
                save.slot.progress.worlds.Add(wl);
                saveAll();
            }
        }
        else
        {
            wl = new World();
            wl.id = id;
            if (id == 0)
            {
                wl.isLocked = false;
            }
            save.slot.progress.worlds.Add(wl);
            saveAll();
        }
        return wl;
    }

    /// <summary>
    /// Every clear, repeats included, counts toward the milestones. On a replay the best rank and
    /// an earned perfect flag are kept, but time and moves take the latest run's values. A first
    /// clear creates the record with this run's values.
    /// </summary>
    public void cleared(string levelId, float time, int moves, bool perfect, int rank)
    {
        AddLevelCleared();
        save.slot.lastClearedId = levelId;
        if (levelExists(levelId))
        {
            Level lvl = getLevel(levelId);
            lvl.time = time;
            lvl.hasCleared = true;
            lvl.perfect = lvl.perfect || perfect;
            if (rank >= lvl.rank)
            {
                lvl.rank = rank;
            }
            lvl.moves = moves;
            saveAll();
        }
        else
        {
            Level lvl = new Level();
            lvl.hasPlayed = true;
            lvl.count = 1;
            lvl.moves = moves;
            lvl.time = time;
            lvl.hasCleared = true;
            lvl.perfect = perfect;
            lvl.rank = rank;
            lvl.world = currentWorldId();
            lvl.id = levelId;
            save.slot.progress.lvls.Add(lvl);
            screenshot();
            saveAll();

        }
    }
    /// <summary>
    /// Changes memory only; setCurrentLevel saves right after calling this.
    /// </summary>
    public void played(string levelId)
    {
        if (levelExists(levelId))
        {
            Level lvl = getLevel(levelId);
            lvl.count += 1;
        }
        else
        {
            Level lvl = new Level();
            lvl.hasPlayed = true;
            lvl.count = 1;
            lvl.world = currentWorldId();
            lvl.id = levelId;
            save.slot.progress.lvls.Add(lvl);
        }

    }

    public void setCurrentLevel(string lvlId, string lvlName)
    {
        save.slot.currentLvl = lvlId;
        save.slot.currentLvlName = lvlName;
        played(lvlId);
        saveAll();
    }

    public string getCurrentLevelId()
    {
        return save.slot.currentLvl;
    }

    public string getCurrentLevelName()
    {
        return save.slot.currentLvlName;
    }

    public bool isLevelCleared(string levelId)
    {
        Level lvl = getLevel(levelId);
        return lvl.hasCleared;
    }

    public int levelRank(string levelId)
    {
        Level lvl = getLevel(levelId);
        return lvl.rank;
    }

    public string lastClearedId()
    {
        return save.slot.lastClearedId;
    }


    public void setCurrent(int slot)
    {
        current = slot;
    }
    /// <summary>
    /// Replaces the slot and all its progress with a fresh saveData and saves; options and cloud
    /// data are kept.
    /// </summary>
    public void resetSlot(int slot)
    {
        save.slot = new saveData();
        saveAll();

    }
    public void activateSlot()
    {

        save.slot.isActive = true;
        // The year-first digit format down to ten-thousandths of a second makes later activations
        // compare greater as plain strings.
        save.slot.date = System.DateTime.Now.ToString("yyyyMMddHHmmssffff");
        saveAll();
    }

    IEnumerator TakeScreenshot()
    {
        // Waiting for the end of the frame lets ReadPixels copy the fully rendered screen.
        yield return new WaitForEndOfFrame();

        //Create a Texture2D with the size of the rendered image on the screen.
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        //Put the image into the Texture2D.
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();


        // The file name carries the current slot number, for example save2.png when current is 2.
        File.WriteAllBytes(Application.persistentDataPath + "/save" + current + ".png", texture.EncodeToPNG());
    }

    IEnumerator delayedShot(float sec)
    {
        yield return new WaitForSeconds(sec);
        StartCoroutine(TakeScreenshot());
    }

    public void screenshot()
    {
    }

    public CloudData getCloudData()
    {
        return save.cloud;
    }


    /// <summary>
    /// Replaces the whole cloud record and saves it; the new record's pwd is not written to disk.
    /// </summary>
    public void setCloudData(CloudData newCloud)
    {
        save.cloud = newCloud;
        saveAll();
    }
}
