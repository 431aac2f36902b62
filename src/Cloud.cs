/*
 * Keeps one persistent Cloud object across scene loads and posts a JSON record of each level
 * attempt to a progress endpoint. playTrack starts a coroutine that collects save data, the
 * caller's result flags, the platform and account ids and the level's button-click log into one
 * JSON object. The coroutine then sends it as a POST and discards the reply.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class Cloud : MonoBehaviour
{
    public static Cloud instance = null;
    public CloudData currentCloud;

    private bool isLoading = false;
    public string url = "https://api.game-backend.example/global/";
    private IEnumerator currentCo;

    public static Cloud Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// The singleton is set up in Start rather than Awake, so a second copy lives until its own
    /// Start runs and then destroys itself. The first copy also loads currentCloud from GameData.
    /// </summary>
    void Start()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
            isLoading = true;
            currentCloud = GameData.instance.getCloudData();
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void playTrack(string id, int moves, bool perfect, float time, bool cleared, bool left, bool restarted, int rank = 0)
    {
        StartCoroutine(playTrackSend(id, moves, perfect, time, cleared, left, restarted, rank));
    }

    IEnumerator playTrackSend(string id, int moves, bool perfect, float time, bool cleared, bool left, bool restarted, int rank)
    {
        JSONNode jsonData = new JSONClass();
        jsonData["userid"] = GameData.instance.save.cloud.uid;
        jsonData["version"].AsInt = GameData.instance.save.version;
        jsonData["gv"] = GameData.instance.gv;
        jsonData["lvlid"] = id;
        jsonData["count"].AsInt = GameData.instance.levelCount(id);
        jsonData["moves"].AsInt = moves;
        jsonData["perfect"].AsBool = perfect;
        jsonData["rank"].AsInt = rank;
        jsonData["time"].AsFloat = time;
        jsonData["cleared"].AsBool = cleared;
        jsonData["left"].AsBool = left;
        jsonData["restarted"].AsBool = restarted;
        jsonData["platform"] = Application.platform.ToString();

        jsonData["shipping"].AsBool = true;

        // Stays "none" unless the account singleton exists and reports itself active.
        string steamuid = "none";

        if (Steam.instance != null && Steam.instance.isActive)
        {
            steamuid = Steam.instance.userid;
        }

        jsonData["steamuid"] = steamuid;

        // recording buttons
        int i = 0;
        // Each recorded click becomes a {time, btn} entry of a "buttons" array, in enumeration
        // order; SimpleJSON creates the nested nodes on assignment.
        foreach (KeyValuePair<float, string> click in LevelSettings.instance.buttonClicks)
        {
            jsonData["buttons"][i]["time"].AsFloat = click.Key;
            jsonData["buttons"][i]["btn"] = click.Value;
            i++;
        }

        string jsonstring = jsonData.ToString();
        // ASCII encoding gives one byte per character, so the Content-Length taken from the string
        // length matches the payload; non-ASCII characters are replaced.
        byte[] payload = System.Text.Encoding.ASCII.GetBytes(jsonstring.ToCharArray());

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("Content-Length", jsonstring.Length.ToString());

        // Supplying post data makes WWW send a POST; the response is only awaited, never
        // inspected.
        WWW request = new WWW(url + "progress", payload, headers);
        yield return request;
        request.Dispose();
    }
}
