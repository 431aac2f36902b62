/*
 * Keeps one object alive across scene loads that signs the local user in to the platform's social
 * service, then reports achievements and progress. Awake keeps the first instance and destroys
 * later copies. Authentication sets isActive, which trigger checks before reporting an achievement
 * as complete. A failed achievement reset turns isActive off.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenter : MonoBehaviour
{
    public static GameCenter instance = null;

    public bool isActive = false;

    public static GameCenter Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        // if we don't have an [_instance] set yet
        if (!instance)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
            Init();
        }

        // otherwise, if we do, kill this thing
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }
    // Use this for initialization
    void Init()
    {
        // Lets the system show its own banner when an achievement completes.
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
        Social.localUser.Authenticate(ProcessAuthentication);
    }

    // Handle initialization of the GameCenter connection.
    void ProcessAuthentication(bool hasAccess)
    {
        // if we have access, start loading the achievements
        if (hasAccess)
        {
            this.isActive = true;
            Social.LoadAchievements(ProcessLoadedAchievements);
        }
        else
        {
            this.isActive = false;
        }

    }

    public void Reset()
    {
        // Only a failed reset changes state: it turns isActive off, so later trigger calls do
        // nothing.
        GameCenterPlatform.ResetAllAchievements((bool result) =>
        {
            if (result)
            {
            }
            else
            {
                this.isActive = false;
            }
        });
    }
    public void trigger(string key)
    {
        if (!isActive)
        {
            return;
        }
        IAchievement achievement = Social.CreateAchievement();
        achievement.id = key;
        // Achievements are reported only as fully complete, never as partial progress.
        achievement.percentCompleted = 100.0;
        achievement.ReportProgress((bool result) =>
        {
            if (!result)
            {
                Debug.Log("failed");
            }
        });

    }

    public void score(string key, float score)
    {
        // Unlike trigger, this reports even when isActive is false, and its result is ignored.
        Social.ReportProgress(key, score, success =>
           {

           });
    }

    // This function gets called when the LoadAchievement call completes
    void ProcessLoadedAchievements(IAchievement[] achievements)
    {

        if (achievements.Length == 0)
        {
            Debug.Log("no achievements");
            return;
        }

    }
}
