/*
 * Holds the game's saved and per-session state in static fields and moves it between those fields
 * and an XML save document. One instance survives scene loads. Its Awake reads the save into the
 * statics and sets base asset stats, then replays the upgrade award of every saved asset level so
 * speeds, counts, times and scores match the save. During play other code changes the statics
 * through helpers such as Upgrade, SetupLevel and the score setters, and SaveGame writes them back
 * on quit. Text lookups go to the language XML under the selected language code.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Globalization;

public class CS_GameData : MonoBehaviour
{
    public const int MAX_GAMEDTAT_TPYE = 11;
    /// <summary>
    /// Car-type arrays are sized MAX_CARTYPE + 1 so each type uses its own slot 1 to 7; slot 0 gets
    /// no default values.
    /// </summary>
    public const int MAX_CARTYPE = 7;
    public const int MAX_TUTORIAL = 7;
    /// <summary>
    /// Base names passed to CS_XML for the saved files and to Resources for their bundled
    /// templates.
    /// </summary>
    public const string GAMEDATA_FILENAME = "save";
    public const string LANGUAGE_FILENAME = "lang";

    /// <summary>
    /// Loaded by InitXML in Awake; every save read and write in this class goes through this
    /// document, and it reaches disk only in SaveGame.
    /// </summary>
    public static XmlDocument g_XmlSaveDoc;
    public static XmlDocument g_XmlLanguageDoc;

    public static string g_PlayerName = null;
    public static float g_PlayerMoney = 0f;
    public static float g_SoundVolume = 0f;
    public static float g_MusicVolume = 0f;
    public static float g_GameTimePlayed = 0f;

    /// <summary>
    /// Kept as 0 or 1 ints because they are saved as integer nodes; Update treats only 1 as
    /// fullscreen.
    /// </summary>
    public static int g_IsFullscreen = 0;
    public static int g_IsAdvLight = 0;
    public static int g_IsShadow = 0;

    /// <summary>
    /// Indexed by asset, each entry an upgrade level from 0 to 5; LoadGame replaces this array with
    /// one sized by the saved digit string.
    /// </summary>
    public static int[] g_AssetLevel = null;
    /// <summary>
    /// Indexed by tutorial level minus one; 1 marks a finished tutorial.
    /// </summary>
    public static int[] g_TutorialState = null;
    /// <summary>
    /// Indexed by tutorial or mission level minus one, in the same order as the matching nodes
    /// under highscore in the save.
    /// </summary>
    public static int[] g_HighScoreTut = null;
    public static int[] g_HighScoreMission = null;
    public static int[] g_HighScoreTutBestTime = null;
    public static int[] g_HighScoreMissionBestTime = null;
    public static int[] g_Trophy = null;

    public static int g_UnlockStage = 0;

    public static int g_Quality = 0;

    public static bool g_LampOn = false;

    public static bool g_SplashFinised = false;

    /// <summary>
    /// Set at the end of the first Awake; later copies of this object destroy themselves when they
    /// see it.
    /// </summary>
    public static bool g_Inited = false;

    public static bool g_GamePause = false;

    /// <summary>
    /// Set only by the UNLOCK award in ApplyAward and not saved, so it is rebuilt each launch when
    /// ReloadAssetContent replays awards.
    /// </summary>
    public static bool g_A380Release = false;

    // Asset section
    public static int[] g_NumOfCars = null;

    /// <summary>
    /// Dollies towed behind each baggage car; Awake starts it at 2 and NUM awards on the baggage
    /// type add to it.
    /// </summary>
    public static int g_NumOfDollys;

    public static float[] g_CarsSpeed = null;

    public static int[] g_MinigameTime = null;

    public static int[] g_MinigameScore = null;

    // End Asset section

    public static int g_TutorialLv = 0;

    /// <summary>
    /// Mission level of the current run; with g_TutorialLv it picks which high-score slot the
    /// getters and setters use, tutorial first.
    /// </summary>
    public static int g_Level = 0;

    public static int g_Weather = 0;

    public static int g_LevelIndex = 0;

    /// <summary>
    /// Mission time limit in seconds; 0 makes CS_GameMain run without a countdown.
    /// </summary>
    public static int g_TimeLimited = 0;

    /// <summary>
    /// Profit goal of the current mission; CS_GameMain shows the result once g_LevelMoney reaches
    /// it, provided it is above 0.
    /// </summary>
    public static int g_TargetMoney = 0;

    public static int g_LevelMoney = 0;

    public static float g_TimeBounsRatio = 0f;

    public static float g_TimeUsed = 0;

    /// <summary>
    /// Seconds left; SetupLevel starts it at g_TimeLimited and CS_GameMain recomputes it each frame
    /// as limit minus time used.
    /// </summary>
    public static float g_TimeRemind = 0;

    public static int g_HighestScore = 0;

    public static int g_MissionFinishCount = 0;

    public static int g_TrophyCount = 0;

    public static int g_AssetCount = 0;

    public static int g_NumOfGate = 0;

    public static int g_NumOfPlayerAirplane = 0;

    public static int g_PlayerAirplaneCount = 0;

    public static int g_PlayerGateUsed = 0;

    /// <summary>
    /// Stays -1 until SetupLevel picks a mission.
    /// </summary>
    public static int g_CurrMissionIndex = 0;

    public static int g_Language = 1; // English

    public static CS_LevelConst g_LevelConsts = null;

    public static CS_MissionConst g_MissionConsts = null;

    public static CS_TrophyConst g_TrophyConsts = null;

    public static CS_AssetConst g_AssetConsts = null;

    /// <summary>
    /// The surviving instance, set in Awake; scenes test it to see whether startup has already run.
    /// </summary>
    public static CS_GameData g_GameData = null;

    public static float g_ScaleRatio = 0f;

    /// <summary>
    /// Fullscreen uses the last entry of Screen.resolutions; windowed mode always uses 1024 by 768.
    /// </summary>
    private void ChangeResolution(bool fullscreen)
    {
        if (fullscreen)
        {
            Resolution[] resolutions = Screen.resolutions;
            int index = resolutions.Length - 1;
            Screen.SetResolution(resolutions[index].width, resolutions[index].height, true);
        }
        else
        {
            Screen.SetResolution(1024, 768, false);
        }
    }

    /// <summary>
    /// Runs every frame on the persistent instance: adds frame time to the play-time total SaveGame
    /// stores, and pushes the fullscreen flag and quality level to the engine, so option screens
    /// only need to set the statics.
    /// </summary>
    void Update()
    {
        g_GameTimePlayed += Time.deltaTime;

        Screen.fullScreen = (g_IsFullscreen == 1) ? true : false;

        int qualityLevel = QualitySettings.GetQualityLevel();
        if (qualityLevel != g_Quality)
        {
            QualitySettings.SetQualityLevel(g_Quality);

        }
    }

    /// <summary>
    /// The order matters: arrays are allocated before LoadGame overwrites some of them, defaults
    /// are set after loading, and the mission, trophy and asset constants exist before
    /// ReloadAssetContent, which reads g_LevelConsts and calls g_MissionConsts.UpdateStatus.
    /// </summary>
    void Awake()
    {
        // A second copy arriving with a later scene load finds the flag set and removes itself,
        // keeping one holder of the shared state.
        if (g_Inited)
        {
            Destroy(gameObject); // no need to bring the other one in
            return;
        }

        print("GameData Awake");

        g_GameData = transform.GetComponent<CS_GameData>();
        g_LevelConsts = new CS_LevelConst();
        // LoadGame later replaces g_AssetLevel and g_TutorialState with arrays sized from the
        // saved strings; the other three keep this size.
        g_AssetLevel = new int[CS_GameData.MAX_CARTYPE + 1];
        g_NumOfCars = new int[CS_GameData.MAX_CARTYPE + 1];
        g_CarsSpeed = new float[CS_GameData.MAX_CARTYPE + 1];
        g_MinigameTime = new int[CS_GameData.MAX_CARTYPE + 1];
        g_MinigameScore = new int[CS_GameData.MAX_CARTYPE + 1];
        g_TutorialState = new int[CS_GameData.MAX_TUTORIAL];
        g_NumOfDollys = 2;
        g_TutorialLv = 0;
        g_CurrMissionIndex = -1;
        g_Language = 1; // English

        // The save is copied from its Resources template only when no saved copy exists; the
        // language file is recopied on every start, so the on-disk copy matches the bundled one.
        g_XmlSaveDoc = InitXML(GAMEDATA_FILENAME);
        g_XmlLanguageDoc = InitXML(LANGUAGE_FILENAME,0,true);

        // AssetLevelCount needs g_AssetLevel from the save, so it follows LoadGame.
        LoadGame();
        AssetLevelCount();
        InitDefaultContent();

        // Contents
        g_MissionConsts = new CS_MissionConst();
        g_TrophyConsts = new CS_TrophyConst();
        g_AssetConsts = new CS_AssetConst();
        ReloadAssetContent();

        g_Inited = true;

        // Keeps the object, and with it Update and OnApplicationQuit, alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Tries the saved file first; when it is missing on the first attempt, or rewrite is set,
    /// writes the Resources TextAsset of the same name to the default path and loads again. The
    /// retry passes done + 1 and no rewrite, so it recurses at most once, and returns null if the
    /// file is still missing.
    /// </summary>
    XmlDocument InitXML(string filename, int done = 0, bool rewrite = false)
    {
        XmlDocument Doc = CS_XML.LoadXMLAsDocWithDefaultPath(filename);

        if ((Doc == null && done == 0) || rewrite)
        {
            TextAsset xml = Resources.Load(filename) as TextAsset;
            CS_XML.CreateXMLWithDefaultPath(filename, xml.text);
            Doc = InitXML(filename, done + 1);
        }

        return Doc;
    }

    /// <summary>
    /// Loop index i fills car slot i + 1, so slots 1 to 7 get 4 for the cargo type and 1 for every
    /// other type; slot 0 is left at 0.
    /// </summary>
    void InitDefaultNumOfCar()
    {
        for (int i = 0; i < CS_GameData.MAX_CARTYPE; i++)
        {
            // cargo
            if (i + 1 == (int)E_CARTYPE.CARGO) { g_NumOfCars[i + 1] = 4; continue; }
            g_NumOfCars[i + 1] = 1;
        }

    }

    void InitDefaultMinigameScore()
    {
        // Base points added to g_LevelMoney when that slot's minigame finishes; SCORE awards add
        // on top.
        g_MinigameScore[1] = 1000; //refuel
        g_MinigameScore[2] = 100; //carwash
        g_MinigameScore[3] = 100; //cargo
        g_MinigameScore[4] = 100; //baggage
        g_MinigameScore[5] = 100; //prepare
        g_MinigameScore[6] = 100; //coffee
        g_MinigameScore[7] = 100; //clean
    }

    void InitDefaultMinigameTime()
    {
        // Base minigame times per slot; TIME awards add on top of these.
        g_MinigameTime[1] = 0; //refuel
        g_MinigameTime[2] = 15; //carwash
        g_MinigameTime[3] = 0; //cargo
        g_MinigameTime[4] = 0; //baggage
        g_MinigameTime[5] = 30; //prepare
        g_MinigameTime[6] = 30; //coffee
        g_MinigameTime[7] = 0; //clean
    }

    void InitDefaultCarSpeed()
    {
        // SPEED awards add to these bases, so they must be set before ReloadAssetContent replays
        // awards.
        g_CarsSpeed[1] = 3f; // refuel
        g_CarsSpeed[2] = 4.5f; //carwash
        g_CarsSpeed[3] = 4.5f;//cargo
        g_CarsSpeed[4] = 4.5f;//baggage
        g_CarsSpeed[5] = 4.5f;//prepare
        g_CarsSpeed[6] = 4.5f;//coffee
        g_CarsSpeed[7] = 3f;//clean
    }

    /// <summary>
    /// Resets every per-type stat to its base; Awake calls it after LoadGame and before
    /// ReloadAssetContent, so replayed awards land on top of these values.
    /// </summary>
    void InitDefaultContent()
    {
        // Asset
        InitDefaultCarSpeed();
        InitDefaultMinigameTime();
        InitDefaultMinigameScore();
        InitDefaultNumOfCar();
    }

    /// <summary>
    /// Rebuilds upgraded stats by applying the award of every level from 1 up to each asset's saved
    /// level. Example: asset 3 at level 2 applies awards (3,1) and (3,2); an asset at level 0
    /// applies none. Mission status is refreshed afterwards.
    /// </summary>
    void ReloadAssetContent()
    {        
        for (int i = 0; i < CS_GameData.g_AssetLevel.Length; i++)
        {
            for (int j = 1; j <= CS_GameData.g_AssetLevel[i]; j++)
            {
                ReceiveLevelAward(i, j);
            }
        }

        g_MissionConsts.UpdateStatus();
    }

    string GetSingleNodeValue(string nodeName)
    {
        // Every single-value save node keeps its value as the text of its first child.
        return g_XmlSaveDoc.SelectSingleNode("/save/" + nodeName).FirstChild.Value;
    }

    void SetSingleNodeValue(string nodeName, int[] val)
    {
        // Stored as one digit string, the form GetIntArrayFromString reads back.
        string newVal = ConvertStringFromIntArray(val);
        SetSingleNodeValue(nodeName, newVal);
    }

    void SetSingleNodeValue(string nodeName, int val)
    {
        SetSingleNodeValue(nodeName, val.ToString());
    }

    void SetSingleNodeValue(string nodeName, float val)
    {
        // The invariant culture keeps a dot as the decimal separator, matching the invariant parse
        // in LoadGame.
        SetSingleNodeValue(nodeName, val.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Logs and skips this write when the document or node is missing, so SaveGame goes on with the
    /// remaining nodes.
    /// </summary>
    void SetSingleNodeValue(string nodeName, string val)
    {
        if (g_XmlSaveDoc == null)
        {
            Debug.LogError("g_XmlSaveDoc is null - " + nodeName + " val:" + val);
            return;
        }
        XmlNode savedoc = g_XmlSaveDoc.SelectSingleNode("/save/" + nodeName);

        if (savedoc == null)
        {
            Debug.LogError("XmlNode is null - /save/" + nodeName);
            return;
        }
        savedoc.FirstChild.Value = val;

    }



    /// <summary>
    /// Joins each value's decimal text with no separator. It round-trips through
    /// GetIntArrayFromString only when every value is 0 to 9: {1,0,5} gives "105" and back, while
    /// 12 would read back as 1 and 2.
    /// </summary>
    string ConvertStringFromIntArray(int[] d)
    {
        string s = string.Empty;
        for (int i = 0; i < d.Length; i++)
        {
            s += d[i].ToString();
        }
        return s;
    }

    /// <summary>
    /// Parses each character as one digit, so the array length equals the string length; a
    /// non-digit character makes int.Parse throw.
    /// </summary>
    int[] GetIntArrayFromString(string s)
    {
        int[] d = new int[s.Length];
        for (int i = 0; i < s.Length; i++)
        {
            d[i] = int.Parse(s[i].ToString());
        }
        return d;
    }

    /// <summary>
    /// Reads the named attribute of every node matching /save/nodePath, in document order.
    /// </summary>
    int[] GetIntArrayFromNodeListAttributes(string nodePath, string attributesName)
    {

        XmlNodeList nodeList = g_XmlSaveDoc.SelectNodes("/save/" + nodePath);
        int[] t = new int[nodeList.Count];

        for (int i = 0; i < nodeList.Count; i++)
        {
            t[i] = int.Parse(nodeList.Item(i).Attributes[attributesName].Value);
        }

        return t;
    }

    /// <summary>
    /// Reads the text of every matching node in document order; the result has one entry per node
    /// in the save.
    /// </summary>
    int[] GetIntArrayFromNodeList(string nodePath)
    {

        XmlNodeList nodeList = g_XmlSaveDoc.SelectNodes("/save/" + nodePath);
        int[] t = new int[nodeList.Count];

        for (int i = 0; i < nodeList.Count; i++)
        {
            t[i] = int.Parse(nodeList.Item(i).FirstChild.Value);
        }

        return t;
    }

    string[] ConvertSringArrayFromIntArray(int[] d)
    {
        string[] s = new string[d.Length];

        for (int i = 0; i < d.Length; i++)
        {
            s[i] = d[i].ToString();
        }
        return s;
    }

    void SetNodeListAttributesValue(string nodePath, string attributesName, int[] val)
    {
        string[] s = ConvertSringArrayFromIntArray(val);
        SetNodeListAttributesValue(nodePath, attributesName, s);
    }

    /// <summary>
    /// Writes val[i] to the i-th matching node, so val needs at least as many entries as there are
    /// nodes; extra entries are ignored.
    /// </summary>
    void SetNodeListAttributesValue(string nodePath, string attributesName, string[] val)
    {
        XmlNodeList nodeList = g_XmlSaveDoc.SelectNodes("/save/" + nodePath);

        for (int i = 0; i < nodeList.Count; i++)
        {
            nodeList.Item(i).Attributes[attributesName].Value = val[i];
        }
    }

    void SetNodeListValue(string nodePath, int[] val)
    {
        string[] s = ConvertSringArrayFromIntArray(val);
        SetNodeListValue(nodePath, s);
    }

    /// <summary>
    /// Same pairing as the attribute version: node i gets val[i] as its text.
    /// </summary>
    void SetNodeListValue(string nodePath, string[] val)
    {
        XmlNodeList nodeList = g_XmlSaveDoc.SelectNodes("/save/" + nodePath);

        for (int i = 0; i < nodeList.Count; i++)
        {
            nodeList.Item(i).FirstChild.Value = val[i];
        }
    }

    /// <summary>
    /// Loads the game.
    /// </summary>
    void LoadGame()
    {
        print("Load Game");

        // Each node read here must be present in the save with a text child.
        g_PlayerName = GetSingleNodeValue("player");
        g_Quality = int.Parse(GetSingleNodeValue("quality"));
        // Floats are parsed with the invariant culture to match how SaveGame writes them.
        g_PlayerMoney = float.Parse(GetSingleNodeValue("money"), CultureInfo.InvariantCulture);
        g_SoundVolume = float.Parse(GetSingleNodeValue("soundvolume"), CultureInfo.InvariantCulture);
        g_MusicVolume = float.Parse(GetSingleNodeValue("musicvolume"), CultureInfo.InvariantCulture);
        g_GameTimePlayed = float.Parse(GetSingleNodeValue("gametime"), CultureInfo.InvariantCulture);

        g_IsFullscreen = int.Parse(GetSingleNodeValue("fullscreen"));
        g_IsAdvLight = int.Parse(GetSingleNodeValue("advlight"));
        g_IsShadow = int.Parse(GetSingleNodeValue("shadow"));

        g_UnlockStage = int.Parse(GetSingleNodeValue("unlock"));

        // Digit strings: each character becomes one entry, so these array lengths come from the
        // saved text.
        g_AssetLevel = GetIntArrayFromString(GetSingleNodeValue("assetlv"));
        g_TutorialState = GetIntArrayFromString(GetSingleNodeValue("tutorial"));
        g_Trophy = GetIntArrayFromString(GetSingleNodeValue("trophy"));


        g_HighScoreTut = GetIntArrayFromNodeList("highscore/tutorial");
        g_HighScoreMission = GetIntArrayFromNodeList("highscore/mission");
        // Best times are a bestTime attribute on the same highscore nodes that hold the scores, so
        // score i and time i share one node.
        g_HighScoreTutBestTime = GetIntArrayFromNodeListAttributes("highscore/tutorial", "bestTime");
        g_HighScoreMissionBestTime = GetIntArrayFromNodeListAttributes("highscore/mission", "bestTime");

    }

    /// <summary>
    /// Saves the game.
    /// </summary>
    public void SaveGame()
    {
        // Copies every saved static into its node in memory.
        SetSingleNodeValue("player", g_PlayerName);
        SetSingleNodeValue("money", g_PlayerMoney);
        SetSingleNodeValue("quality", g_Quality);
        SetSingleNodeValue("soundvolume", g_SoundVolume);
        SetSingleNodeValue("musicvolume", g_MusicVolume);
        SetSingleNodeValue("fullscreen", g_IsFullscreen);
        SetSingleNodeValue("advlight", g_IsAdvLight);
        SetSingleNodeValue("shadow", g_IsShadow);
        SetSingleNodeValue("assetlv", g_AssetLevel);
        SetSingleNodeValue("tutorial", g_TutorialState);
        SetSingleNodeValue("trophy", g_Trophy);
        SetSingleNodeValue("gametime", g_GameTimePlayed);
        SetSingleNodeValue("unlock", g_UnlockStage);

        SetNodeListValue("highscore/tutorial", g_HighScoreTut);
        SetNodeListValue("highscore/mission", g_HighScoreMission);
        SetNodeListAttributesValue("highscore/tutorial", "bestTime", g_HighScoreTutBestTime);
        SetNodeListAttributesValue("highscore/mission", "bestTime", g_HighScoreMissionBestTime);


        // Only this call writes the document to disk under the save name.
        CS_XML.SaveXmlDoc(g_XmlSaveDoc, GAMEDATA_FILENAME);
    }

    /// <summary>
    /// Raises the application quit event.
    /// </summary>
    void OnApplicationQuit()
    {
        print("Save Game On Quit");
        // Saving on quit also stores the play time that Update has accumulated.
        SaveGame();
    }

    /// <summary>
    /// Adds one award to the per-type stat at index i, chosen by type. NUM, TIME and SCORE floor
    /// the value first, so 1.9 adds 1; NUM on the baggage type also adds floor(sub) dollies, so val
    /// 1 and sub 2 give one more car and two more dollies. SPEED adds the float unchanged, UNLOCK
    /// sets g_A380Release, and any other type changes nothing.
    /// </summary>
    public static void ApplyAward(int i, int type, float val, float sub)
    {
        switch (type)
        {
            case CS_LevelConst.NUM:
                g_NumOfCars[i] += Mathf.FloorToInt(val);
                if (i == (int)E_CARTYPE.BAGGAGE) { g_NumOfDollys += Mathf.FloorToInt(sub); }

                break;
            case CS_LevelConst.SPEED:
                g_CarsSpeed[i] += val;

                break;
            case CS_LevelConst.TIME:

                g_MinigameTime[i] += Mathf.FloorToInt(val);

                break;
            case CS_LevelConst.SCORE:

                g_MinigameScore[i] += Mathf.FloorToInt(val);

                break;
            case CS_LevelConst.UNLOCK:

                g_A380Release = true;

                break;
        }
    }

    /// <summary>
    /// Receives the level award.
    /// </summary>
    /// <param name="i">The index.</param>
    /// <param name="level">Level.</param>
    public static void ReceiveLevelAward(int i, int level)
    {
        // m_Updated marks the award as applied on the shared g_LevelConsts, so later calls for the
        // same asset and level, as from ReloadAssetContent and Upgrade, add nothing more.
        CS_LevelContent content = g_LevelConsts.GetContent(i, level);
        if (!content.m_Updated)
        {
            ApplyAward(i, content.m_Type, content.m_Value, content.m_SubValue);
            content.m_Updated = true;
        }

    }


    public static void Upgrade(int i)
    {
        // Only below level 5, which keeps levels single digits in the save string. The cost is
        // read before the level rises; then mission status is refreshed, the new level's award
        // applied, the total recounted and the asset updated.
        if (g_AssetLevel[i] < 5)
        {
            g_PlayerMoney -= g_AssetConsts.m_Assets[i].GetCost();
            g_AssetLevel[i] += 1;
            g_MissionConsts.UpdateStatus();
            ReceiveLevelAward(i, g_AssetLevel[i]);
            AssetLevelCount();
            g_AssetConsts.m_Assets[i].UpdateAsset();
        }
    }

    public static string GetLanguage()
    {
        // Maps g_Language to the code used as the first path segment under /lang; any other value
        // gives an empty string.
        switch (g_Language)
        {
            case 1:
                return "eng";
                
            case 2:
                return "ger";
                
            case 3:
                return "fr";
                

        }
            return string.Empty;
    }

    public static void FinishTutorial(int lv = 0)
    {
        // lv 0 means the tutorial now being played. Tutorial state uses lv - 1 while asset level
        // uses lv, so tutorial 3 is state[2] and asset 3.
        if (lv == 0) { lv = g_TutorialLv; }

        // Only the first finish counts: it marks the tutorial done and, if that asset is still
        // level 0, upgrades it. When that upgrade happens for tutorial 3, tutorial 4 is finished
        // too; for tutorial 5, asset 0 is also upgraded if it is still 0.
        if (g_TutorialState[lv - 1] == 0)
        {
            g_TutorialState[lv - 1] = 1;

            if (g_AssetLevel[lv] == 0)
            {
                Upgrade(lv);

                if(lv == 3)
                {
                    FinishTutorial(4);
                }
                if (lv == 5 && CS_GameData.g_AssetLevel[0] == 0) //execute bonus tutorial;
                {
                    Upgrade(0);
                }

            }
        }
    }

    /// <summary>
    /// Finds the lanuage single node.
    /// </summary>
    /// <returns>The lanuage single node.</returns>
    /// <param name="tag">Tag.</param>
    public static XmlNode FindLanuageSingleNode(string tag)
    {
        // Returns null when no language document is loaded.
        if (g_XmlLanguageDoc == null)
        {
            return null;
        }

        // Builds /lang/<code><tag>, so tag must start with a slash: with English and
        // /gamemain/timeup the path is /lang/eng/gamemain/timeup.
        XmlNode node = g_XmlLanguageDoc.SelectSingleNode("/lang/" + GetLanguage() + tag);

        return node;
    }

    /// <summary>
    /// Finds the lanuage node list.
    /// </summary>
    /// <returns>The lanuage node list.</returns>
    /// <param name="tag">Tag.</param>
    public static XmlNodeList FindLanuageNodeList(string tag)
    {
        if (g_XmlLanguageDoc == null)
        {
            return null;
        }
        
        // Same path rule as the single-node lookup; returns every match.
        XmlNodeList nodeList = g_XmlLanguageDoc.SelectNodes("/lang/" + GetLanguage() + tag);

        return nodeList;
    }

    /// <summary>
    /// Gets the best time.
    /// </summary>
    /// <returns>The best time.</returns>
    public static int GetBestTime()
    {
        // A tutorial run takes priority over a mission level; each uses its level minus one as
        // index, and 0 comes back when neither is set.
        if (CS_GameData.g_TutorialLv > 0)
        {
            return CS_GameData.g_HighScoreTutBestTime[CS_GameData.g_TutorialLv - 1]; 
        }
        //mission
        if (CS_GameData.g_Level > 0)
        {
            return CS_GameData.g_HighScoreMissionBestTime[CS_GameData.g_Level - 1];
        }
        return 0;
    }


    /// <summary>
    /// Gets the high score.
    /// </summary>
    /// <returns>The high score.</returns>
    public static int GetHighScore()
    {
        //tutorial
        if (CS_GameData.g_TutorialLv > 0)
        {
            return CS_GameData.g_HighScoreTut[CS_GameData.g_TutorialLv - 1];
        }
        //mission
        if (CS_GameData.g_Level > 0)
        {
            return CS_GameData.g_HighScoreMission[CS_GameData.g_Level - 1];
        }
        return 0;
    }

    /// <summary>
    /// Sets the best time.
    /// </summary>
    /// <param name="sec">Sec.</param>
    public static void SetBestTime(int sec)
    {
        // Same selection as GetBestTime; with neither level set nothing is written.
        if (CS_GameData.g_TutorialLv > 0)
        {
            CS_GameData.g_HighScoreTutBestTime[CS_GameData.g_TutorialLv - 1] = sec;
        }
        //mission
        else if (CS_GameData.g_Level > 0)
        {
            CS_GameData.g_HighScoreMissionBestTime[CS_GameData.g_Level - 1] = sec;

        }
    }

    /// <summary>
    /// Sets the high score.
    /// </summary>
    /// <param name="score">Score.</param>
    public static void SetHighScore(int score)
    {
        //tutorial
        if (CS_GameData.g_TutorialLv > 0)
        {
            CS_GameData.g_HighScoreTut[CS_GameData.g_TutorialLv - 1] = score;
        }
        //mission
        else if (CS_GameData.g_Level > 0)
        {
            CS_GameData.g_HighScoreMission[CS_GameData.g_Level - 1] = score;

        }
    }

    /// <summary>
    /// Asset level count.
    /// </summary>
    public static void AssetLevelCount()
    {
        // Sums all asset levels into g_AssetCount; levels {1,2,0} give 3.
        int c = 0;
        for (int i = 0; i < CS_GameData.g_AssetLevel.Length; i++)
        {
            c += g_AssetLevel[i];
        }
        g_AssetCount = c;

    }

    /// <summary>
    /// Updates the highest score.
    /// </summary>
    public static void UpdateHighestScore()
    {
        // c tracks the best mission score and d counts missions with a score above 0, which are
        // taken as finished.
        int c = 0, d = 0;
        for (int i = 0; i < CS_GameData.g_HighScoreMission.Length; i++)
        {
            if (CS_GameData.g_HighScoreMission[i] > c) { c = CS_GameData.g_HighScoreMission[i]; }
            if (CS_GameData.g_HighScoreMission[i] > 0) { d++; }
        }
        CS_GameData.g_MissionFinishCount = d;
        CS_GameData.g_HighestScore = c;
    }

    /// <summary>
    /// Finishs the minigame.
    /// </summary>
    /// <param name="type">Type.</param>
    public static void FinishMinigame(int type)
    {
        // Adds that slot's current score value, awards included, to this run's money.
        g_LevelMoney += g_MinigameScore[type];
    }

    /// <summary>
    /// Setups the level.
    /// </summary>
    /// <param name="i">The index.</param>
    public static void SetupLevel(int i)
    {
        // Negative indices are ignored. Copies the mission's settings into the statics, resets the
        // run counters so nothing carries over from the previous run, starts g_TimeRemind at the
        // full limit and loads the GameMain scene, whose Start reads these values.
        if (i < 0) { return; }
        g_CurrMissionIndex = i;
        g_Level = g_MissionConsts.m_Missions[i].m_Level;
        g_TutorialLv = g_MissionConsts.m_Missions[i].m_TutorialLv;
        g_TimeLimited = g_MissionConsts.m_Missions[i].m_TimeSec;
        g_TargetMoney = g_MissionConsts.m_Missions[i].m_TargetProfit;
        g_TimeBounsRatio = g_MissionConsts.m_Missions[i].m_BounsRatio;
        g_Weather = g_MissionConsts.m_Missions[i].m_Weather;
        // Gate count is fixed at 4 for every mission.
        g_NumOfGate = 4;
        g_NumOfPlayerAirplane = g_MissionConsts.m_Missions[i].m_NumOfAircraft;
        g_LevelMoney = 0;
        g_TimeUsed = 0f;
        g_PlayerGateUsed = 0;
        g_PlayerAirplaneCount = 0;
        g_TimeRemind = g_TimeLimited;
        g_LevelIndex = i;

        Application.LoadLevel("GameMain");
    }


    public static Matrix4x4 GetScaleGUIMatrix()
    {

        float rRatio = Screen.width / 1024f;
        rRatio = 1f;
        Matrix4x4 svMat = Matrix4x4.Scale(new Vector3(rRatio, rRatio, 1f));

        return svMat;
    }
}
