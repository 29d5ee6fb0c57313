/*
 * Downloads remote game configuration at startup, caches it in PlayerPrefs and publishes the
 * results through static fields that other code reads, and also handles redeem-code requests and
 * score uploads. Update waits until the plugin's values and the channel are known, then starts
 * LoadXml once. LoadXml runs coroutines in a fixed order: IsReloadNeed sets the access flags,
 * LoadLocalAccess fetches the main settings and sets ReloadresouceNeed when the stored update code
 * differs, and the later PNG, SDK, channel and prefs steps only do work while that flag is set.
 * ServerProgress adds up per step, and LoadFailed, LoadFailedNumber and LoadFailedWord record
 * which stage failed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using SimpleJSON;
using Project.Net;
using pelvavio.game;

/// <summary>
/// Must sit on a scene object: Instance finds it with FindObjectOfType, and its coroutines need a
/// running MonoBehaviour.
/// </summary>
public class Server_Miririo : MonoBehaviour
{

    public static ArrayList Pid_List = new ArrayList();

    public static ArrayList Pricefloat_List = new ArrayList();

    public static ArrayList Des_List = new ArrayList();

    /// <summary>
    /// Cached by the Instance getter after the first scene lookup.
    /// </summary>
    private static Server_Miririo sInstance;
    /// <summary>
    /// Both values come from the version's "Android" block in IsReloadNeed; isLogControl is then
    /// passed to the plugin's FunctionL call.
    /// </summary>
    public static string isUpdataNotice = string.Empty;
    public static string isLogControl = string.Empty;

    /// <summary>
    /// When true, LoadXml makes no requests and only clears IsOnline.
    /// </summary>
    public bool OffLineMode = false;

    /// <summary>
    /// Setting this true in advance forces a full reload, because LoadLocalAccess ORs it with the
    /// update-code comparison.
    /// </summary>
    public bool ReloadresouceNeed = false;

    /// <summary>
    /// Gates every PrintLocal message; direct print calls ignore it.
    /// </summary>
    public bool LogShow = false;

    /// <summary>
    /// Read from the top-level "Security" key, not from the version block, and mirrored in
    /// PlayerPrefs as "SecurityBuff".
    /// </summary>
    public static string Security = string.Empty;

    /// <summary>
    /// Holds the settings JSON as text so LoadAllPNG and LoadAllPlayerPrefs can parse it again;
    /// they must run after LoadLocalAccess fills it.
    /// </summary>
    private static string GameLocalSetting = string.Empty;

    /// <summary>
    /// Also cached as "Md5SwtichBuff", so a run that does not reload still restores it.
    /// </summary>
    public static string Md5Swtich = string.Empty;


    /// <summary>
    /// GameAccessName is sent as the "appid" field by Gift_GetPid.
    /// </summary>
    public static string GameAccessName = string.Empty;
    public static string GameAccessID = string.Empty;

    /// <summary>
    /// Only the string "1" counts as needing the SDK; the key, value and pay fields are read only
    /// in that case.
    /// </summary>
    public static string isSDKNeed = string.Empty;
    public static string SDKKey = string.Empty;
    public static string SDKValue = string.Empty;
    public static string SDKPay = string.Empty;

    /// <summary>
    /// LoadFailedNumber is -1 while nothing has failed, 1 for the reload check or missing cached
    /// data, 2 for the local settings, and 4 for the SDK or channel settings.
    /// </summary>
    public static string LoadFailedWord = string.Empty;
    /// <summary>
    /// On a full successful load the steps add exactly 100; each failure branch that subtracts 10
    /// cancels the +10 its caller adds afterwards.
    /// </summary>
    public static int ServerProgress = 0;
    public static int LoadFailedNumber = -1;

    public static bool LoadFailed = false;
    public static bool IsOnline = false;
    /// <summary>
    /// Start sets this and Update clears it, so LoadXml starts only once per object.
    /// </summary>
    public static bool IsServerGoing = false;



    /// <summary>
    /// The score upload assigns its receiveHandler before sending, so replies reach Receive.
    /// </summary>
    public JFSocket mJFsocket;
    /// <summary>
    /// Base address; the JSON file names and channel paths are appended to it.
    /// </summary>
    public string serverlocal = "http://203.0.113.10/setting/giveitup2";
    /// <summary>
    /// Expected to return a date as text that Convert.ToDateTime can parse.
    /// </summary>
    public string time = "http://203.0.113.10/datetime.php";

    public static string Ad_palfrom = string.Empty;
    /// <summary>
    /// Set true when the server has no settings for this version and no cached copy exists.
    /// </summary>
    public static bool IsOnlineUpdate = false;

    //签到通讯参数
    public static string reward_type = "-1";
    /// <summary>
    /// Both reward values stay "-1" until Gift_GetPid gets errorcode "0".
    /// </summary>
    public static string reward_num = "-1";
    /// <summary>
    /// Gift_GetPid posts appid, accesstoken and the user's code to this endpoint.
    /// </summary>
    public string exchange = "http://203.0.113.10//op/index.php/Api/Excode/verify";
    public string accesstoken = string.Empty;

    //时间比较
    public static bool isOnlineTime = false;
    /// <summary>
    /// istoday is true only when the server date and the device date match; isNewDay is true only
    /// when that date also differs from the stored "TodayTime".
    /// </summary>
    public static bool istoday = false;
    public static bool isNewDay = false;


    //排行榜
    public string UpLoadSocreWeb = "http://192.168.1.8/demo.cgi?";
    /// <summary>
    /// Both stay -1 until Receive gets a MessageUploadScoreNoti.
    /// </summary>
    public static int Rank = -1;
    public static int RankPercent = -1;

    /// <summary>
    /// Version is the key used to index every settings JSON; CurrentChannel picks the per-channel
    /// SDK and channel files, and Update waits until it is non-empty.
    /// </summary>
    public string Version = string.Empty;
    public string CurrentChannel = string.Empty;

    /// <summary>
    /// Filled by LoadChannelSetting and also saved under keys prefixed with the channel name.
    /// </summary>
    public static string ADPlatform = string.Empty;
    public static string ADProbability = string.Empty;

    /// <summary>
    /// "1" turns on the matching step in LoadXml; IsReloadNeed empties both when the server has no
    /// entry for this version.
    /// </summary>
    private string isWebAccess = string.Empty;
    private string isLocalAccess = string.Empty;

    /// <summary>
    /// Overwritten for each network interface, so it ends up holding the address of the last one
    /// listed.
    /// </summary>
    private string MyMac = string.Empty;

    /// <summary>
    /// Update code from the server, written to PlayerPrefs "UpdateCode" at the end of LoadXml;
    /// LoadLocalAccess compares against that stored value on the next start.
    /// </summary>
    public static string isUpDate = string.Empty;

    // Use this for initialization
    void Start()
    {
        IsServerGoing = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Loading waits until the plugin has supplied its MD5 and SimKey and the channel is set,
        // checked again on every frame.
        if (IsServerGoing == true
             && Plugin_Miririo.SaveAppMD5 != string.Empty
             && CurrentChannel != string.Empty
            && Plugin_Miririo.SimKey != string.Empty)
        {
            // The flag is cleared before the coroutine starts so the next frame does not start a
            // second LoadXml.
            ServerProgress = 0;
            IsServerGoing = false;
            StartCoroutine(LoadXml());
        }
    }

    /// <summary>
    /// Lazily finds the scene instance; it stays null if no Server_Miririo exists.
    /// </summary>
    public static Server_Miririo Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = FindObjectOfType<Server_Miririo>();
            }
            return sInstance;
        }
    }

    /// <summary>
    /// Each step is awaited with yield return, so later steps can rely on fields and PlayerPrefs
    /// written by earlier ones.
    /// </summary>
    IEnumerator LoadXml()
    {
        if (OffLineMode == false)
        {
            IsOnline = true;
            LoadFailed = false;
            LoadFailedNumber = -1;

            // Must run first, because it fills isWebAccess and isLocalAccess, which choose the
            // branches below.
            yield return StartCoroutine(IsReloadNeed());
            ServerProgress += 10;
            if (isWebAccess == "1")
            {
                yield return StartCoroutine(LoadWebAccess());
                ServerProgress += 10;
            }
            else
            {
                // A stored update code means an earlier run loaded data, so the step counts as
                // done even without web access.
                if(PlayerPrefs.GetString("UpdateCode") != string.Empty)
                {
                    ServerProgress += 10;
                }
                else
                {
                IsOnline = false;
                LoadFailed = true;
                LoadFailedNumber = 1;
                LoadFailedWord = "1:Never Load Data,Load Failed";
                PrintLocal("[LoadXml:Failed]" + LoadFailedWord);
                }
            }

            // Without local access, the six steps below are skipped and the +80 at the else branch
            // stands in for their 10+10+30+10+10+10.
            if (isLocalAccess == "1")
            {
                // Sets ReloadresouceNeed and GameLocalSetting, which the next four steps depend
                // on.
                yield return StartCoroutine(LoadLocalAccess());
                ServerProgress += 10;

                yield return StartCoroutine(LoadAllPNG());
                ServerProgress += 10;

                yield return StartCoroutine(LoadSDKSetting());
                ServerProgress += 10;

                // Runs before LoadAllPlayerPrefs, so its check of the global "Md5Swtich" pref sees
                // the value saved by an earlier run.
                yield return StartCoroutine(LoadChannelSetting());
                ServerProgress += 10;

                yield return StartCoroutine(LoadAllPlayerPrefs());
                ServerProgress += 10;

                //当日签到比较
                yield return StartCoroutine(LoadTime());
                // settings whose download failed are fetched again at the next start
                if (LoadFailedNumber != 4)
                {
                    // Error codes 1 and 2 do not block this write, so the code is stored even when
                    // those steps failed.
                    PlayerPrefs.SetString("UpdateCode", isUpDate);
                }

            }
            else
            {
                if(PlayerPrefs.GetString("UpdateCode") != string.Empty)
                {
                    // 80 makes the total 100 together with the two earlier +10 steps.
                    ServerProgress += 80;
                }
                else
                {
                     IsOnline = false;
                     LoadFailed = true;
                     LoadFailedNumber = 1;
                     LoadFailedWord = "1:Never Load Data,Load Failed";
                     PrintLocal("[LoadXml:Failed]" + LoadFailedWord);
                }
            }
        }
        else
        {
            IsOnline = false;
        }
    }

    /// <summary>
    /// Reads GameDataLoad.json and takes the access flags from the entry for the current Version; a
    /// missing entry has Count 0.
    /// </summary>
    IEnumerator IsReloadNeed()
    {
        string web = serverlocal + "/GameDataLoad.json";
        {
            WWW w = new WWW(web);
            yield return w;
            if (w.isDone && w.error == null)
            {
                JSONNode N = JSON.Parse(w.text);
                if (N[Version].Count != 0)
                {
                    IsOnline = true;
                    isWebAccess = N[Version]["Android"]["WebAccess"].Value;
                    isLocalAccess = N[Version]["Android"]["LocalAccess"].Value;
                    isUpdataNotice = N[Version]["Android"]["UpdataNotice"].Value;
                    isLogControl = N[Version]["Android"]["LogControl"].Value;

                    PrintLocal("[IsReloadNeed:Success]");
                }
                else
                {
                    IsOnline = false;
                    LoadFailed = true;
                    LoadFailedNumber = 1;
                    LoadFailedWord = "1:Don't Have The Setting Of Version:" + Version;

                    PrintLocal("[IsReloadNeed:Failed]" + LoadFailedWord);

                    isWebAccess = string.Empty;
                    isLocalAccess = string.Empty;
                }
            }
            else
            {
                IsOnline = false;
                LoadFailed = true;
                LoadFailedNumber = 1;
                LoadFailedWord = "1:" + web + " error \n2:StateAccess:" + w.isDone + "\n3:Error" + w.error;

                PrintLocal("[IsReloadNeed:Failed]" + LoadFailedWord);
            }
        }

        // Runs whether or not the download worked; after a failure it passes whatever isLogControl
        // already held.
        Plugin_Miririo._plugin.Call("FunctionL", isLogControl);
    }

    /// <summary>
    /// There are three outcomes: reload from the server, restore the "Buff" values from
    /// PlayerPrefs, or fail with code 2 when there is neither server data nor a cache.
    /// </summary>
    IEnumerator LoadLocalAccess()
    {
        string web = serverlocal + "/GameLocalSetting.json";
        {
            WWW w = new WWW(web);
            yield return w;
            if (w.isDone && w.error == null)
            {
                JSONNode N = JSON.Parse(w.text);
                GameLocalSetting = N.ToString();

                if (N[Version].Count != 0)
                {
                    isUpDate = N[Version]["UpdateCode"].Value;
                    // A changed update code, or a reload already requested, makes the server
                    // values replace the cached ones.
                    if (PlayerPrefs.GetString("UpdateCode") != isUpDate || ReloadresouceNeed )
                    {
                        ReloadresouceNeed = true;

                        GameAccessName = N[Version]["GameAccessName"].Value;
                        PlayerPrefs.SetString("GameAccessNameBuff", GameAccessName);
                        GameAccessID = N[Version]["GameAccessID"].Value;
                        PlayerPrefs.SetString("GameAccessIDBuff", GameAccessID);
                        Security = N["Security"].Value;
                        PlayerPrefs.SetString("SecurityBuff", Security);
                        Md5Swtich = N[Version]["GameSetting"]["Channel"]["Md5Swtich"].Value;
                        PlayerPrefs.SetString("Md5SwtichBuff", Md5Swtich);

                        PrintLocal("[LoadLocalAccess:Success]");
                    }
                    else if (PlayerPrefs.GetString("GameAccessNameBuff") == string.Empty && PlayerPrefs.GetString("SecurityBuff") == string.Empty)
                    {
                        ReloadresouceNeed = true;
                        PlayerPrefs.SetString("UpdateCode", isUpDate);

                        ReloadresouceNeed = true;

                        GameAccessName = N[Version]["GameAccessName"].Value;
                        PlayerPrefs.SetString("GameAccessNameBuff", GameAccessName);
                        GameAccessID = N[Version]["GameAccessID"].Value;
                        PlayerPrefs.SetString("GameAccessIDBuff", GameAccessID);
                        Security = N["Security"].Value;
                        PlayerPrefs.SetString("SecurityBuff", Security);
                        Md5Swtich = N[Version]["GameSetting"]["Channel"]["Md5Swtich"].Value;
                        PlayerPrefs.SetString("Md5SwtichBuff", Md5Swtich);
                        PrintLocal("[LoadLocalAccess:Reload->Success]");
                    }
                    else
                    {
                        // Same update code and caches present: the values come from PlayerPrefs
                        // and ReloadresouceNeed stays false, which makes the later steps skip.
                        GameAccessName = PlayerPrefs.GetString("GameAccessNameBuff");
                        GameAccessID = PlayerPrefs.GetString("GameAccessIDBuff");
                        Security = PlayerPrefs.GetString("SecurityBuff");
                        Md5Swtich = PlayerPrefs.GetString("Md5SwtichBuff");
                        PrintLocal("[LoadLocalAccess]:Using Defalt,Courrent Verison " + isUpDate);
                    }
                }
                else
                {
                    if (PlayerPrefs.GetString("GameAccessNameBuff") == string.Empty && PlayerPrefs.GetString("SecurityBuff") == string.Empty)
                    {
                        IsOnlineUpdate = true;
                        LoadFailed = true;
                        LoadFailedNumber = 2;
                        // Cancels the +10 that LoadXml adds after this coroutine returns.
                        ServerProgress -= 10;
                        PrintLocal(LoadFailedNumber + ":[LoadLocalAccessError]:No Data Setting,And You Hadn't Any Data With Version " + Version);
                    }
                    else
                    {
                        PrintLocal("[LoadLocalAccess]:No Data Setting,Keep Defalt");
                    }
                }
            }
            else
            {
                IsOnline = false;
                LoadFailed = true;
                LoadFailedNumber = 2;
                LoadFailedWord = "1:" + web + " error \n2:StateAccess:" + w.isDone + "\n3:Error" + w.error;

                PrintLocal("[LoadLocalAccess:Failed]" + LoadFailedWord);
            }
        }
    }

    /// <summary>
    /// Runs only when a reload was decided; it fetches the channel's SDK JSON and saves its values
    /// to PlayerPrefs.
    /// </summary>
    IEnumerator LoadSDKSetting()
    {
        if (ReloadresouceNeed == true)
        {
            string web = serverlocal + "/SDKSetting/" + CurrentChannel + ".json";
            {
                PrintLocal("[LoadSDKSetting]:web=" + web);
                WWW w = new WWW(web);
                yield return w;
                if (w.isDone && w.error == null)
                {

                    JSONNode N = JSON.Parse(w.text);
                    if (N[Version].Count != 0)
                    {

                        // Marks that an SDK settings file was found for this channel.
                        PlayerPrefs.SetString("IsSDKChannel", "1");

                        isSDKNeed = N[Version]["SDKNeed"].Value;
                        yield return StartCoroutine(SavePlayerPrefs("isSDKNeed", isSDKNeed));

                        if (isSDKNeed == "1")
                        {
                            SDKKey = N[Version]["SDKKey"].Value;
                            SDKValue = N[Version]["SDKValue"].Value;
                            SDKPay = N[Version]["SDKPay"].Value;
                            yield return StartCoroutine(SavePlayerPrefs("SDKKey", SDKKey));
                            yield return StartCoroutine(SavePlayerPrefs("SDKValue", SDKValue));
                            yield return StartCoroutine(SavePlayerPrefs("SDKPay", SDKPay));

                            // Reads PID1, PID2 and so on until a paycode is empty; for example,
                            // with PID1 and PID2 present, six keys are saved and the loop stops at
                            // countPID 3.
                            int countPID = 1;
                            while (true)
                            {
                                string paycode = N[Version]["PID" + countPID]["paycode"].Value;
                                if (paycode == string.Empty)
                                {
                                    break;
                                }
                                else
                                {
                                    string pricefloat = N[Version]["PID" + countPID]["pricefloat"].Value;
                                    string des = N[Version]["PID" + countPID]["des"].Value;
                                    yield return StartCoroutine(SavePlayerPrefs("PID" + countPID + "paycode", paycode));
                                    yield return StartCoroutine(SavePlayerPrefs("PID" + countPID + "pricefloat", pricefloat));
                                    yield return StartCoroutine(SavePlayerPrefs("PID" + countPID + "des", des));
                                }
                                countPID++;
                            }

                            PrintLocal("[LoadSDKSetting:Success]");
                        }
                    }
                    else
                    {
                        // Failure applies only if an earlier run enabled the SDK; otherwise the
                        // defaults are kept.
                        if(PlayerPrefs.GetString("isSDKNeed") == "1")
                        {
                            LoadFailedNumber = 4;
                            // Cancels the +10 LoadXml adds next; code 4 also stops LoadXml from
                            // saving the update code.
                            ServerProgress -= 10;
                            IsOnlineUpdate = true;
                            PrintLocal("[LoadSDKSettingError:Never Have Data Setting Of Version " + Version + "]");
                        }
                        else
                        {
                            PrintLocal("[LoadSDKSetting:No Data Setting Of Version " + Version + ",Keep Defalt]");
                        }
                    }
                }
                else {
                    // A download error sets code 4 but does not change progress.
                    LoadFailedNumber = 4;
                    PrintLocal("[LoadSDKSetting:Failed]->Don't have such SDK channel->" + CurrentChannel);
                }
            }
        }
    }

    /// <summary>
    /// Finishes after one frame; LoadXml still waits on it before counting its progress.
    /// </summary>
    IEnumerator LoadWebAccess()
    {
        yield return null;
    }

    /// <summary>
    /// Yields one frame and makes no use of its arguments; callers still wait on it.
    /// </summary>
    IEnumerator LoadPNG(string postion, string keyword)
    {
        yield return null;
    }

    /// <summary>
    /// The value is written at once, and the yield makes each saved key take one frame for callers
    /// that wait on it.
    /// </summary>
    IEnumerator SavePlayerPrefs(string keyword, string keyvalue)
    {
        PlayerPrefs.SetString(keyword, keyvalue);
        yield return null;
    }

    /// <summary>
    /// Compares the server date with the device date and, when they match and the day is new, sets
    /// the daily sign-in flags.
    /// </summary>
    IEnumerator LoadTime()
    {
        string s = time;
        {
            WWW w = new WWW(s);
            yield return w;
            if (w.isDone && w.error == null)
            {
                DateTime dateTimeWeb = Convert.ToDateTime(w.text);

                // Compares whole days only; for example, a server date one day ahead of the device
                // gives 1, which makes istoday false.
                int mydaySubtractServer = (dateTimeWeb.Date - DateTime.Now.Date).Days;

                if (mydaySubtractServer == 0)
                {
                    istoday = true;
                }
                else
                {
                    istoday = false;
                }

                if (istoday == true)
                {
                    // A missing "TodayTime" counts as a new day, and the current date is stored.
                    if (PlayerPrefs.GetString("TodayTime") == string.Empty)
                    {
                        PlayerPrefs.SetString("TodayTime", dateTimeWeb.Date.ToString("yyyy-MM-dd"));
                        isNewDay = true;
                    }
                    else
                    {
                        if (dateTimeWeb.Date.ToString("yyyy-MM-dd") != PlayerPrefs.GetString("TodayTime"))
                        {
                            PlayerPrefs.SetString("TodayTime", dateTimeWeb.Date.ToString("yyyy-MM-dd"));
                            isNewDay = true;
                        }
                        else
                        {
                            isNewDay = false;
                        }
                    }

                    // "Signed" and "DailyPopShow" are set only on the first online check of a new
                    // day, as long as the device clock agrees with the server.
                    if (isNewDay == true)
                    {
                        PlayerPrefs.SetString("Signed", "1");
                        PlayerPrefs.SetInt("DailyPopShow", 1);
                    }
                }

                // Reached only after a successful request, so a failed request clears both online
                // flags instead.
                isOnlineTime = true;
                IsOnline = true;
            }
            else
            {
                isOnlineTime = false;
                IsOnline = false;
            }
        }
    }


    /// <summary>
    /// Posts a redeem code and, on errorcode "0", stores the reward type and amount in the static
    /// fields; on any error they keep their earlier values.
    /// </summary>
    public IEnumerator Gift_GetPid(string code)
    {
        string url = exchange;
        WWWForm form = new WWWForm();
        form.AddField("appid", GameAccessName);
        form.AddField("accesstoken", accesstoken);
        form.AddField("code", code);
        WWW getData = new WWW(url, form);
        yield return getData;

        if (getData.error != null)
        {
            yield return null;
        }
        else
        {
            JSONNode N = JSON.Parse(getData.text);
            string errorcodeString = N["errorcode"].Value;
            if (errorcodeString == "0")
            {
                reward_type = N["reward_type"].Value;
                reward_num = N["reward_num"].Value;
                // Uses print directly, so it logs even when LogShow is false.
                print("valueString=" + reward_type + "errmsgString=" + reward_num);
            }
            else
            {
                yield return null;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Logs through Unity's print only when LogShow is set.
    /// </summary>
    public void PrintLocal(string msg)
    {
        if (LogShow == true)
        {
            print(msg);
        }
    }

    /// <summary>
    /// Sends the score with the device address over the socket, and uses the HTTP upload when
    /// SendProtocol returns false.
    /// </summary>
    public void UploadScoreToServer(int MyScore)
    {
        NetworkInterface[] nis = NetworkInterface.GetAllNetworkInterfaces();

        foreach (NetworkInterface ni in nis)
        {
            MyMac = ni.GetPhysicalAddress().ToString();
            print("Mac = " + ni.GetPhysicalAddress());
        }

        // Set before sending so the reply is handled by Receive.
        mJFsocket.receiveHandler = Receive;
        MessageUploadScoreReq req = new MessageUploadScoreReq();
        req.mac = MyMac;
        req.newscore = MyScore;
        if (!mJFsocket.SendProtocol(NetworkInstance.SessionId, req))
        {
            StartCoroutine(UploadScoreToServerWeb(MyScore));
        }
    }

    /// <summary>
    /// Ignores any message that is not a MessageUploadScoreNoti; Rank and RankPercent change only
    /// for that type.
    /// </summary>
    void Receive(object ob, System.EventArgs ar)
    {
        MessageUploadScoreNoti noti = ob as MessageUploadScoreNoti;
        if (noti != null)
        {
            Rank = noti.rank;
            RankPercent = noti.percent;
            PrintLocal("[UploadSorceToServer:Success] rank " + Rank + ", percent " + RankPercent);
        }
    }

    /// <summary>
    /// Builds a GET query from the address and score; for example, a score of 250 appends
    /// "mac=&lt;address&gt;&amp;score=250" to UpLoadSocreWeb.
    /// </summary>
    IEnumerator UploadScoreToServerWeb(int MyScore)
    {

        NetworkInterface[] nis = NetworkInterface.GetAllNetworkInterfaces();

        foreach (NetworkInterface ni in nis)
        {
            MyMac = ni.GetPhysicalAddress().ToString();
            print("Mac = " + ni.GetPhysicalAddress());
        }

        string web = UpLoadSocreWeb + "mac=" + MyMac + "&score=" + MyScore;
        {
            WWW w = new WWW(web);
            yield return w;
            if (w.isDone && w.error == null)
            {
                JSONNode N = JSON.Parse(w.text);
            }
        }
    }


    /// <summary>
    /// Each of the five image slots adds 6, for 30 in all, which matches the three +10 added when
    /// no reload is needed.
    /// </summary>
    IEnumerator LoadAllPNG()
    {
        if (ReloadresouceNeed == true)
        {

            // The final +6 for DailyPop is added after the block, so the five steps still sum to
            // 30.
            int TotalNumber = 6;
            {
                JSONNode N = JSON.Parse(GameLocalSetting);
                {
                    // An empty value skips only the image request; the progress is still added.
                    string postion = N[Version]["GameSetting"]["Announcement"].Value;
                    if (postion != string.Empty)
                        yield return StartCoroutine(LoadPNG(postion, "Announcement"));
                    ServerProgress += TotalNumber;

                    postion = N[Version]["GameSetting"]["BackGround"].Value;
                    if (postion != string.Empty)
                        yield return StartCoroutine(LoadPNG(postion, "BackGround"));
                    ServerProgress += TotalNumber;

                    postion = N[Version]["GameSetting"]["SuperSell"]["BackGround"].Value;
                    if (postion != string.Empty)
                        yield return StartCoroutine(LoadPNG(postion, "SuperSellBackGround"));
                    ServerProgress += TotalNumber;

                    postion = N[Version]["GameSetting"]["SuperSell"]["Button"].Value;
                    if (postion != string.Empty)
                        yield return StartCoroutine(LoadPNG(postion, "SuperSellButton"));
                    ServerProgress += TotalNumber;

                    postion = N[Version]["GameSetting"]["DailyPop"].Value;
                    if (postion != string.Empty)
                        yield return StartCoroutine(LoadPNG(postion, "DailyPop"));
                }
            }
            ServerProgress += TotalNumber;
        }
        else
        {
            ServerProgress += 10;
            ServerProgress += 10;
            ServerProgress += 10;
        }
    }

    /// <summary>
    /// Copies role limits and channel switches from the stored settings JSON into PlayerPrefs, only
    /// during a reload.
    /// </summary>
    IEnumerator LoadAllPlayerPrefs()
    {
        if (ReloadresouceNeed == true)
        {

            JSONNode N = JSON.Parse(GameLocalSetting);
            {
                string keyword = N[Version]["GameSetting"]["RoleList"]["Min"].Value;
                yield return StartCoroutine(SavePlayerPrefs("Min", keyword));
                keyword = N[Version]["GameSetting"]["RoleList"]["Max"].Value;
                yield return StartCoroutine(SavePlayerPrefs("Max", keyword));
                keyword = N[Version]["GameSetting"]["Channel"]["Md5Swtich"].Value;
                yield return StartCoroutine(SavePlayerPrefs("Md5Swtich", keyword));
                keyword = N[Version]["GameSetting"]["Channel"]["WechatShareSwitch"].Value;
                yield return StartCoroutine(SavePlayerPrefs("WechatShareSwitch", keyword));
            }
        }
    }

    /// <summary>
    /// Reads the per-channel JSON and saves its values under keys prefixed with the channel name;
    /// for example, channel "abc" stores "abcADPlatform".
    /// </summary>
    IEnumerator LoadChannelSetting()
    {
        if (ReloadresouceNeed == true)
        {
            string web = serverlocal + "/ChannelSetting/" + CurrentChannel + ".json";
            {
                WWW w = new WWW(web);
                yield return w;
                if (w.isDone && w.error == null)
                {

                    JSONNode N = JSON.Parse(w.text);
                    if (N[Version].Count != 0)
                    {
                        ADPlatform = N[Version]["ADPlatform"].Value;
                        string CMd5Swtich = N[Version]["Md5Swtich"].Value;
                        string WechatShareSwitch = N[Version]["WechatShareSwitch"].Value;
                        string WechatLogo = N[Version]["WechatLogo"].Value;
                        string UpdatePNG = N[Version]["UpdatePNG"].Value;
                        string UpdatePNGLink = N[Version]["UpdatePNGLink"].Value;
                        ADProbability = N[Version]["ADProbability"].Value;

                        if (UpdatePNG != string.Empty)
                            yield return StartCoroutine(LoadPNG(UpdatePNG, "UpdatePNG"));

                        yield return StartCoroutine(SavePlayerPrefs(CurrentChannel + "ADPlatform", ADPlatform));
                        yield return StartCoroutine(SavePlayerPrefs(CurrentChannel + "ADProbability", ADProbability));

                        yield return StartCoroutine(SavePlayerPrefs(CurrentChannel + "Md5Swtich", CMd5Swtich));

                        yield return StartCoroutine(SavePlayerPrefs(CurrentChannel + "WechatShareSwitch", WechatShareSwitch));

                        yield return StartCoroutine(SavePlayerPrefs(CurrentChannel + "WechatLogo", WechatLogo));
                        yield return StartCoroutine(SavePlayerPrefs(CurrentChannel + "UpdatePNG", UpdatePNG));
                        yield return StartCoroutine(SavePlayerPrefs(CurrentChannel + "UpdatePNGLink", UpdatePNGLink));
                        PrintLocal("[LoadChannelSetting:Success]");
                    }
                    else
                    {
                        // The global "Md5Swtich" pref being set means an earlier run saved
                        // settings, so the missing version entry is not counted as a failure.
                        if(PlayerPrefs.GetString("Md5Swtich") != string.Empty)
                        {
                            PrintLocal("[LoadChannelSetting:No Data Setting Of Version " + Version + ",Keep Defalt]");
                        }
                        else
                        {
                           // Cancels the +10 LoadXml adds next; code 4 also keeps the update code
                           // from being saved.
                           ServerProgress -= 10;
                           IsOnline = false;
                           LoadFailedNumber = 4;
                           PrintLocal("[LoadChannelSettingError:Never Have Data Setting Of Version " + Version + "]");
                           IsOnlineUpdate = true;
                        }
                    }
                }
                else
                {
                    // A download error is treated like missing data: progress is cancelled and
                    // code 4 is set.
                    ServerProgress -= 10;
                    IsOnline = false;
                    LoadFailedNumber = 4;
                    LoadFailedWord = "LoadChannelSetting:" + web + " error \n2:StateAccess:" + w.isDone + "\n3:Error" + w.error;
                    PrintLocal("[LoadChannelSetting:Failed]" + LoadFailedWord);
                }
            }
        }
    }

}
