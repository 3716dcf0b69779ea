/*
 * Runs the game's startup networking and the later chip-sync calls. Awake builds a device id and
 * an encrypted password, then Init fetches a config file, a title image and split zip archives,
 * logs in through ChipAPI and reads the server time, in that order. Download and Update share one
 * request slot: Download stores the request in the www field and sets status to 1, and Update
 * polls it each frame, saves the result under persistentDataPath and sets status back to 0, so
 * callers wait on status before starting another. Signed form posts carry uid, pass, time and a
 * key encrypted from them. isShowError marks that an error dialog has appeared, which stops
 * isServerInited from being set.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Security.Cryptography;
using VelriNex;

/// <summary>
/// Keeps its own static instance, assigned in Awake, alongside the generic SMonoBehaviour base.
/// </summary>
public class ServerManager : SMonoBehaviour<ServerManager> {

    /// <summary>
    /// Server time string, set by GetNowTime or by the fourth field of a ChipAPI reply, and mixed
    /// into each signing key; LocalToServer and ServerToLocal refetch it and stop when it comes
    /// back empty.
    /// </summary>
    public string time;

    //ゲームサーバーを起動しているか
    public bool isServerInited = false;
    /// <summary>
    /// Set whenever an error dialog is shown; GetNowTime and GetNowTimeFormat show no second dialog
    /// once it is true.
    /// </summary>
    public bool isShowError = false;


    /// <summary>
    /// Set in Awake; Init calls ChipAPI through it.
    /// </summary>
    public static ServerManager instance;
    /// <summary>
    /// The single request started by Download and polled by Update; coroutines use their own local
    /// WWW objects.
    /// </summary>
    private WWW www;

    public float progress;
    /// <summary>
    /// 0 means idle and 1 means a Download request is in flight; Download refuses to start while it
    /// is 1, and Update does nothing while it is 0.
    /// </summary>
    public int status;

    /// <summary>
    /// Captured by Download so Update knows where to save the result and how.
    /// </summary>
    private string filename;
    private string dataType;

    //分割ダウンローダー用
    public int splitcnt;
    /// <summary>
    /// Next part number to request, counting down from splitMAX toward 1.
    /// </summary>
    private int splitcounter = 0;
    /// <summary>
    /// Parts handled by LoadProcess's first pass; used to scale the progress text.
    /// </summary>
    private int alreadyLoading = 0;
    /// <summary>
    /// Part count read from slice.txt by LoadSlice.
    /// </summary>
    private int splitMAX;

    //切りのいいデータを取れたら消す用
    public TextMesh showDownloadZIPText;
    public GameObject TextArea;


    /// <summary>
    /// dictionaries
    /// </summary>
    public Dictionary<string, string> text = new Dictionary<string, string>();

    public Dictionary<string, AudioClip> audios = new Dictionary<string, AudioClip>();

    public Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();





    /// <summary>
    /// サーバー通信をやっているかどうか
    /// </summary>
    System.Action<bool> m_callback;
    public int m_deltaChip = 0;
    public string m_actionType = "";

    public float waitTime;

    /// <summary>
    /// Filled by GetNowTimeFormat; left empty when that request fails.
    /// </summary>
    public string timeFormat;

    /// <summary>
    /// Key and IV for EncryptRJ256, which uses a 256-bit key and block, so each must encode to 32
    /// UTF-8 bytes.
    /// </summary>
    public static string sKy = "YOUR_32_BYTE_ENCRYPTION_KEY_HERE";
    public static string sIV = "YOUR_32_BYTE_ENCRYPTION_IV_HERE_";

    private string localImagePath = "";

    /// <summary>
    /// Set in Awake: uid is the device id and pass is that id encrypted with sKy and sIV.
    /// </summary>
    private string uid = "";
    private string pass = "";

    private string device = "";
    /// <summary>
    /// Epoch placed nine hours after UTC midnight, so AddSeconds with a Unix timestamp gives
    /// wall-clock time nine hours ahead of UTC, matching the JST comments.
    /// </summary>
    private static DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 9, 0, 0, DateTimeKind.Utc);


    /// <summary>
    /// Default dialog text used by Update and LoadSlice.
    /// </summary>
    private string title = "接続エラー";
    private string msg = "このアプリはネットワークに接続する必要があります。\n今一度ネットワーク環境をお確かめの上、アプリを再起動してください。";


    #region Server
    /// <summary>
    /// Archives LoadProcess fetches in order; each name is also the folder it unpacks into, and
    /// that folder's presence skips the download.
    /// </summary>
    private string[] zipname = { "Img" };
    [HideInInspector]
    private string nowloadFile = "";
    #endregion


    /// <summary>
    /// While an earlier call's callback is still stored, a new call is only logged and its callback
    /// never runs.
    /// </summary>
    public void ChipAPI(string actionType, int deltaChip, System.Action<bool> callback)
    {
        if (m_callback != null)
        {
            Debug.LogError("ChipAPI処理中に、別場所からChipAPIが呼ばれました");
            return;
        }
        this.m_callback = callback;
        m_actionType = actionType;
        m_deltaChip = deltaChip;
        StartCoroutine(_ChipAPI());
    }
    /// <summary>
    /// Picks Japanese text when User.language is Japanese and English text otherwise, then shows a
    /// dialog whose callback does nothing.
    /// </summary>
    public void ServerErrorDialog()
    {
        if (DialogManager.instance == null)
        {
            Debug.LogError("DialogManagerを生成してください");
        }
        string title = string.Empty;
        string msg = string.Empty;
        if (User.language == "Japanese")
        {
            title = "接続エラー";
            msg = "\nこのアプリはネットワークに接続する必要があります。" +
                                           "\n今一度ネットワーク環境をお確かめの上、アプリを再起動してください。\n";
        }
        else
        {
            title = "Interrupte connection.";
            msg = "\nOnly the first, it will take some time to load." +
                                          "\nWhen you have finished loading once, you don't need to load.\n";
        }
        DialogManager.instance.ShowSubmitDialog(title, msg, (bool b) =>
        {
         
        });
    }

    /// <summary>
    /// Posts the signed form and expects a reply of four fields split on '|': field 1 becomes
    /// User.chip, field 2 is a bonus count and field 3 replaces time, while field 0 is not read.
    /// </summary>
    IEnumerator _ChipAPI()
    {
        WWWForm form = new WWWForm();
        form.AddField("uid", this.uid);
        form.AddField("pass", this.pass);
        form.AddField("time", this.time);
        form.AddField("key", AES.EncryptRJ256(uid + pass + time + "sylaria"));
        form.AddField("device", this.device);
        form.AddField("ac", m_actionType);
        form.AddField("dc", m_deltaChip);

        // Stores 0 for missing keys so first-run requests still send both fields.
        if (!PlayerPrefs.HasKey("car")) PlayerPrefs.SetInt("car", 0);
        if (!PlayerPrefs.HasKey("noah")) PlayerPrefs.SetInt("noah", 0);

        form.AddField("car", PlayerPrefs.GetInt("car"));
        form.AddField("noah", PlayerPrefs.GetInt("noah"));


        using (WWW www = new WWW(Server.AMS_CHIP_API, form))
        {
            yield return www;
            Debug.Log(www.text);
            // Network errors and replies with any field count other than four both show the error
            // dialog and report false.
            if (www.error != null)
            {
                ServerErrorDialog();
                m_callback(false);
            }
            else
            {
                var split = www.text.Split('|');
                if (split.Length != 4)
                {
                    ServerErrorDialog();
                    m_callback(false);
                }
                else
                {
                    // TryParse writes 0 into User.chip when the field is not a number.
                    int.TryParse(split[1], out User.chip);
                    int dc = 0;
                    int.TryParse(split[2], out dc);
                    time = split[3];
                    // Copied because m_callback is cleared below before the dialog closes, and the
                    // lambda still needs the callback.
                    System.Action<bool> callback = m_callback;
                    // The dialog shows the sum when both counts are positive, e.g. deltaChip 3 and
                    // bonus 2 show 5; with neither positive the callback runs at once with no
                    // dialog.
                    if (m_deltaChip > 0 && dc > 0)
                    {
                        DialogManager.instance.SetLabel("YES", "NO", "CLOSE");
                        DialogManager.instance.ShowSubmitDialog(string.Format("賢者の石を{0}個GETしました!"
                            , m_deltaChip + dc), (bool res) =>
                            {
                                callback(true);
                            }
                            );
                    }
                    else if (m_deltaChip > 0)
                    {
                        DialogManager.instance.SetLabel("YES", "NO", "CLOSE");
                        DialogManager.instance.ShowSubmitDialog(string.Format("賢者の石を{0}個GETしました!"
                            , m_deltaChip), (bool res) =>
                            {
                                callback(true);
                            }
                            );
                    }
                    else if (dc > 0)
                    {
                        DialogManager.instance.SetLabel("YES", "NO", "CLOSE");
                        DialogManager.instance.ShowSubmitDialog(string.Format("賢者の石を{0}個GETしました!"
                            , dc), (bool res) =>
                            {
                                callback(true);
                            }
                            );
                    }
                    else
                    {
                        m_callback(true);
                    }
                }
            }
            // Frees the busy flag on every path, success or error, so the next ChipAPI call can
            // run.
            m_callback = null;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Application.temporaryCachePath.Replace("Caches", "Application Support");

        //UDIDを取得
        this.uid = SystemInfo.deviceUniqueIdentifier;
        // Same key, IV and device id give the same Base64 string on every launch, so pass stays
        // stable per device.
        this.pass = EncryptRJ256(sKy, sIV, this.uid);
        this.device = SystemInfo.operatingSystem;


        instance = this;
        progress = 0;
        status = 0;
        DontDestroyOnLoad(gameObject); // シーンが変わってもオブジェクトを保持
        App.Init();
        // Creates the folder where Update writes zip files and split parts.
        Directory.CreateDirectory(Application.persistentDataPath + "/zip");

        StartCoroutine(Init());
    }

    //画像・音楽の準備
    IEnumerator LoadProcess()
    {
        //サーバーからコンフィグを受け取ってくるまで待機
        while (!App.isInit)
        {
            // Waits for Update or an error path to set App.isInit after the config request.
            yield return null;
        }

        // For each archive not yet unpacked: read the part count, make one pass that stops at the
        // first part needing a real request, retry until splitcounter reaches 0, then unzip.
        for (int i = 0; i < zipname.Length; i++)
        {
            splitcounter = 0;
            splitMAX = 0;
            alreadyLoading = 0;
            nowloadFile = zipname[i];
            string dir = Application.persistentDataPath + "/" + nowloadFile;
            if (Directory.Exists(dir))//フォルダがあったら通信せず終了
            {
                //do nothing
            }
            else
            {
                //スライサー情報取得
                yield return StartCoroutine(LoadSlice());

                //ダウンロード
                while (status == 1)
                {
                    // Waits until the shared request slot is free before requesting parts.
                    yield return null;
                }

                //はじめから終わりまでのループ
                for (int j = 0; j < splitMAX; j++)
                {
                    bool isDownload = false;
                    // Parts are requested from the highest number downward; with splitMAX 3 the
                    // calls ask for parts 3, 2 and 1.
                    if (splitcounter > 0)
                    {
                        isDownload = Download(Server.APP_ROOT + "/zip/" + nowloadFile + "/" + nowloadFile, nowloadFile, "zip", 10, splitcounter);
                        splitcounter--;
                    }
                    yield return null;
                    // Status is still 0 after a frame only when Download found the part already
                    // saved, so this pass counts saved parts and ends once a real request is in
                    // flight.
                    if (status == 0 && isDownload)
                    {
                        alreadyLoading++;
                    }
                    else
                    {
                        break;
                    }
                }


                while (status == 1)
                {
                    yield return null;
                }

                //ロードもれ部分を繰り返し
                while (splitcounter > 0)
                {
                    // Download returns false while the previous part is still in flight, so this
                    // loop retries one frame at a time until Update frees the slot.
                    bool isDownloaded = Download(Server.APP_ROOT + "/zip/" + nowloadFile + "/" + nowloadFile, nowloadFile, "zip", 10, splitcounter);
                    yield return null;
                    if (!isDownloaded)
                    {
                        continue;
                    }
                    else
                    {
                        splitcounter--;
                        // bunbo is the number of parts left after the first pass, and bunsi is how
                        // many of those are done; with splitMAX 5, alreadyLoading 1 and
                        // splitcounter 2 the text reads 2/4.
                        int bunbo = splitMAX - alreadyLoading;
                        int bunsi = splitMAX - splitcounter - alreadyLoading;
                        // Zero values become 1 so the text never shows 0 as either number.
                        if (bunbo == 0) bunbo = 1;
                        if (bunsi == 0) bunsi = 1;
                        if (!TextArea.activeSelf) TextArea.SetActive(true);
                        if (nowloadFile == "Img")
                        {
                            showDownloadZIPText.text = "画像ダウンロード中です。\n" + bunsi + "/" + bunbo;
                        }
                        else if (nowloadFile == "SE")
                        {
                            showDownloadZIPText.text = "サウンドダウンロード中です。\n" + bunsi + "/" + bunbo;
                        }
                        else if (nowloadFile == "Voice")
                        {
                            showDownloadZIPText.text = "サウンドダウンロード中です。\n" + bunsi + "/" + bunbo;
                        }
                        yield return null;
                    }
                }

                while (status == 1)
                {
                    yield return null;
                }

                // Passes splitMAX as the part count, whereas Update passes 0 for an unsplit
                // archive.
                Zipper.UnZip(Application.persistentDataPath + "/zip/" + nowloadFile + ".zip", splitMAX);
            }
        }
    }

    /// <summary>
    /// Reads slice.txt as the part count; a request error or non-numeric text leaves splitMAX at 0,
    /// so both download loops in LoadProcess run zero times.
    /// </summary>
    IEnumerator LoadSlice()
    {
        using (WWW www = new WWW(Server.APP_ROOT + "/zip/" + nowloadFile + "/slice.txt"))
        {
            yield return www;
            // エラー判定
            if (www.error != null)
            {
                DialogManager.instance.ShowSubmitDialog(title, Server.GetBind("server_error_mes"), (bool b) =>
                {
                   
                });
                Debug.Log(www.error + " " + Server.APP_ROOT + "/zip/" + nowloadFile + "/slice.txt");
                isShowError = true;
            }
            // データ取得
            else
            {
                int.TryParse(www.text, out splitMAX);
                splitcounter = splitMAX;
            }
        }
    }


    /// <summary>
    /// Polls the request started by Download once per frame and does nothing while the slot is
    /// idle.
    /// </summary>
    void Update()
    {
        if (status == 0)
        {
            return;
        }

        // After an earlier error a failed download ends quietly; a good one is still kept.
        if (isShowError && www.error != null)
        {
            www.Dispose();
            status = 0;
            return;
        }


        // For the config file, a failure still applies the default bindings and sets App.isInit,
        // so LoadProcess stops waiting even without a network.
        if (www.error != null)
        {
            Debug.Log("Failed : " + www.error);
            www.Dispose();
            status = 0;
            DialogManager.instance.ShowSubmitDialog(title, msg, (bool b) =>
            {
                
            });
            isShowError = true;

            if (dataType == "conf")
            {
                Server.SetBind(); //デフォルトのテキスト適応
                App.isInit = true; //ゲーム起動
            }
            return;
        }

        progress = www.progress;

        // Saves by type: conf and txt as text at the root, zip bytes in the zip folder, anything
        // else as bytes at the root.
        if (www.isDone)
        {
            Debug.Log("Download Success : filename: " + filename);

            if (dataType == "conf")
            {
                File.WriteAllText(Application.persistentDataPath + "/" + filename, www.text);
                Server.SetBind(); //テキスト適応
                App.isInit = true; //ゲーム起動
            }
            else if (dataType == "txt")
            {
                File.WriteAllText(Application.persistentDataPath + "/" + filename, www.text);
            }
            else if (dataType == "zip")
            {
                File.WriteAllBytes(Application.persistentDataPath + "/zip/" + filename, www.bytes);


                // Only an unsplit archive is unzipped here; split parts wait for LoadProcess to
                // unzip them all at once.
                if (splitcnt == 0)
                {
                    Zipper.UnZip(Application.persistentDataPath + "/zip/" + filename, 0);
                }
            }
            else
            {
                File.WriteAllBytes(Application.persistentDataPath + "/" + filename, www.bytes);
            }

            // Disposing and resetting status together frees the slot for the next Download call.
            www.Dispose();
            status = 0;
        }

    }

    /// <summary>
    /// Returns false only when a request is already in flight; it returns true both when a request
    /// starts and when the file is already present, in which case no request is made.
    /// </summary>
    public bool Download(string url, string name, string type, float wait, int split = 0)
    {

        if (status == 1)
        {
            return false;
        }

        if (type == "conf")
        {
            //常に取得お願いします。
        }
        else if (type == "zip")
        {
            // The folder name is the file name without .zip, e.g. Img.zip and Img both map to the
            // Img folder.
            string ziproot = Application.persistentDataPath + "/" + name.Replace(".zip", string.Empty);
            if (Directory.Exists(ziproot))
            {
                status = 0;
                //解凍済み
                return true;
            }
            //通信しないといけないの
            else if (File.Exists(Application.persistentDataPath + "/zip/" + name))
            {
                //zip持ってる
                //解凍しちゃう
                status = 0;
                // An already-saved whole zip is unpacked right away, with no request.
                Zipper.UnZip(Application.persistentDataPath + "/zip/" + name, 0);
                return true;

            }
        }
        else
        {
            //テキストとかmp3とか
            if (File.Exists(Application.persistentDataPath + "/" + name))
            {
                status = 0;
                //すでにあるよ
                return true;
            }
        }

        //アプリ特定のパスワードなど
        WWWForm form = new WWWForm();
        form.AddField("appname", App.name);

        //分割ダウンロード
        if (type == "zip" && split > 0)
        {
            // E.g. url .../zip/Img/Img with split 3 becomes .../zip/Img/Img_3.downloadfile, saved
            // as zip/Img_3.downloadfile.
            url = string.Format(url + "_{0}.downloadfile", "" + split);
            name = string.Format(name + "_{0}.downloadfile", "" + split);
            if (File.Exists(Application.persistentDataPath + "/zip/" + name))
            {
                status = 0;
                return true;
            }
        }

        form.AddField("filename", name);
        form.AddField("datatype", type);
        form.AddField("platform", "Android");

        www = new WWW(url, form);

        //ローカルファイルのチェック
        filename = name;
        dataType = type;
        status = 1;
        progress = 0f;
        splitcnt = split;

        return true;
    }

    IEnumerator Init()
    {
        Download(Server.AMS_DOWNLOAD, App.confFileName, "conf", 5f, 0);
        // Waits until Update has saved the config or handled its failure.
        while (status != 0)
        {
            yield return null;
        }

        // The title image is fetched only when no saved copy exists, and a failed fetch is
        // ignored.
        if (!File.Exists(Application.persistentDataPath + "/title.png"))
        {
            using (WWW www = new WWW(Server.APP_ROOT + "/Img/screenshot.png"))
            {
                // ダウンロードが終わるまで待つ
                yield return www;

                Debug.Log("load sns screenshot");
                if (www.error == null)
                {
                    Debug.Log("success sns screenshot");
                    File.WriteAllBytes(Application.persistentDataPath + "/title.png", www.bytes);
                }
            }
        }
        Global.SetConfig(false, false, false);




        //画像・音楽の準備
        yield return StartCoroutine(LoadProcess());

        // Logs in with a delta of 0; Init does not wait for this reply before fetching the time.
        instance.ChipAPI("login", 0, (bool res) =>
        {
          
        });

        yield return StartCoroutine(GetNowTime());

        // isServerInited stays false when any step above showed an error dialog.
        if (!isShowError)
        {
            isServerInited = true;
        }
    }

    /// <summary>
    /// Callers yield on this to wait for startup; it checks again every 0.1 seconds until
    /// isServerInited is true.
    /// </summary>
    public IEnumerator Inited()
    {
        if (isServerInited)
        {
            yield return false;
        }
        else
        {
            while (!isServerInited) yield return new WaitForSeconds(0.1f);
        }
    }
    /// <summary>
    /// An error of null or empty both count as success; the text is stored under the file name,
    /// replacing any earlier entry.
    /// </summary>
    IEnumerator InitText(string path, string file)
    {
        WWW www = new WWW(path + "/" + file);
        yield return www;
        if (www.error == string.Empty || www.error == null)
        {
            Debug.Log(www.text);
            if (text.ContainsKey(file))
            {
                text[file] = www.text;

            }
            else
            {
                text.Add(file, www.text);
            }
        }
        www.Dispose();
    }


    //JSTの時間を取得
    public IEnumerator GetNowTime()
    {
        // Cleared first so callers can tell a failed fetch by the empty string.
        time = string.Empty;
        var www = new WWW(Server.AMS_TIME);
        yield return www;

        if (www.error == string.Empty || www.error == null)
        {
            time = www.text;
        }
        else
        {
            if (!isShowError)
            {
                string title = "接続エラー";
                string msg = Server.GetBind("server_error_mes");
                DialogManager.instance.ShowSubmitDialog(title, msg, (bool b) =>
                {

                });
                isShowError = true;
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// sns削除回避
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator limitCallShare(System.Action<bool> callback)
    {
        yield return StartCoroutine(GetNowTime());
        if (time == string.Empty)
        {
            Debug.Log("時間取得に失敗.");
            yield break;
        }

        int nowCallCnt = 0;
        if (PlayerPrefs.HasKey("nowCallCnt"))
        {
            nowCallCnt = PlayerPrefs.GetInt("nowCallCnt");
        }
        long nowTime = 0;
        long.TryParse(time, out nowTime);
        long oldTime = 0;
        if (PlayerPrefs.HasKey("oldTime"))
        {
            long.TryParse(PlayerPrefs.GetString("oldTime"), out oldTime);
        }

        int callLimit = 0;
        int.TryParse(Server.GetBind("limitShare_limit"), out callLimit);

        //日付の更新を時報で取ることにした。
        long a = 0;
        long b = 0;
        long.TryParse(UNIX_EPOCH.AddSeconds(nowTime).ToString(Server.GetBind("limitShare_diff")), out a);
        long.TryParse(UNIX_EPOCH.AddSeconds(oldTime).ToString(Server.GetBind("limitShare_diff")), out b);
        if (a == 0 || b == 0)
        {
            Debug.Log("データの取得に失敗");
            yield break;
        }
        Debug.Log("a:" + a + "/b:" + b);

        // oldTime holds the reset point set at the last allowed call, so a >= b means that point
        // has passed, or no call has been stored yet.
        if (a >= b)
        {
            //日付をまたいだのでリセット
            nowCallCnt = 0;
        }

        long dt = 0;
        if (nowCallCnt < callLimit)
        {
            nowCallCnt++;
            callback(true);

            //cheat対策ｗｗｗ
            //時報がサーバー時間と一致しているかどうかはわからないので...想定しすぎかな？
            long.TryParse(Server.GetBind("limitShare_diff_time"), out dt);
            // Each allowed call moves the reset point to the current time plus
            // limitShare_diff_time seconds.
            PlayerPrefs.SetString("oldTime", "" + (nowTime + dt));
        }
        else
        {
            callback(false);
            //制限回数デス
            DialogManager.instance.ShowSubmitDialog(Server.GetBind("limitShare_limit_mes_jp").Replace("%next_time%", UNIX_EPOCH.AddSeconds(oldTime).ToString(Server.GetBind("limitShare_next_time_range"))).Replace("%newline%", System.Environment.NewLine), (bool res) =>
            {

            });
        }
        // The count is saved on both paths, including after a reset.
        PlayerPrefs.SetInt("nowCallCnt", nowCallCnt);
    }


    //JSTの時間を取得
    public IEnumerator GetNowTimeFormat()
    {
        timeFormat = string.Empty;
        var www = new WWW(Server.AMS_TIMEFORMAT);
        yield return www;

        if (www.error == string.Empty || www.error == null)
        {
            timeFormat = www.text;
        }
        else
        {
            if (!isShowError)
            {
                string title = "接続エラー";
                string msg = Server.GetBind("server_error_mes");
                DialogManager.instance.ShowSubmitDialog(title, msg, (bool b) =>
                {

                });
                isShowError = true;
            }
        }
        www.Dispose();
    }
    //Server client

    public IEnumerator DownloadText(string path, string file)
    {
        WWW www = new WWW(path + "/" + file);
        yield return www;
        if (www.error == string.Empty || www.error == null)
        {
            if (text.ContainsKey(file))
            {
                text[file] = www.text;
            }
            else
            {
                text.Add(file, www.text);
            }
        }
        www.Dispose();
    }
    /// <summary>
    /// Stores a streamed clip that is not 3D under the file name; errors are only logged.
    /// </summary>
    public IEnumerator DownloadBGM(string path, string file)
    {
        WWW www = new WWW(path + "/" + file);
        yield return www;
        if (www.error == string.Empty || www.error == null)
        {
            while (www.progress < 1)
            {
                yield return null;
            }
            if (audios.ContainsKey(file))
            {
                audios[file] = www.GetAudioClip(false, true);
            }
            else
            {
                audios.Add(file, www.GetAudioClip(false, true));
            }
        }
        else
        {
            Debug.Log(www.error);
        }

    }
    /// <summary>
    /// Only waits one frame.
    /// </summary>
    public IEnumerator DownloadImg(string path, string file)
    {
        yield return null;
    }




    /// <summary>
    /// Parses key,value lines. Lines with more or fewer than one comma are logged and skipped, so
    /// blank lines and values that contain commas are dropped, and a carriage return from CRLF text
    /// stays in the value. An unknown key gives an empty dictionary, and a repeated key makes Add
    /// throw.
    /// </summary>
    public Dictionary<string, string> GetText(string key)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();

        //存在する辞書ならば
        if (!text.ContainsKey(key))
        {
            return dic;
        }

        string[] tmp = text[key].Split('\n');
        foreach (string s in tmp)
        {
            string[] t = s.Split(',');
            if (t.Length > 2)
            {
                Debug.Log("コンマが多いよ");
            }
            else if (t.Length < 2)
            {
                Debug.Log("コンマが少ないよ");
            }
            else
            {
                dic.Add(t[0], t[1]);
            }
        }
        return dic;
    }

    /// <summary>
    /// Moves App.stockTapPoints into User.chip, then posts the total; on a request error the points
    /// have already moved, and the routine stops after the dialog.
    /// </summary>
    public IEnumerator LocalToServer(bool isGet = false, bool isShare = false)
    {
        Debug.Log(isGet);
        yield return StartCoroutine(GetNowTime());
        if (time == string.Empty)
        {
            yield break;
        }
        User.chip += App.stockTapPoints;
        Debug.Log("get tapjoy point :" + App.stockTapPoints);
        App.stockTapPoints = 0;

        // Uses this class's EncryptRJ256, while _ChipAPI signs with the one-argument
        // AES.EncryptRJ256.
        string key = EncryptRJ256(sKy, sIV, uid + pass + time + "sylaria");
        WWWForm form = new WWWForm();
        form.AddField("uid", this.uid);
        form.AddField("pass", this.pass);
        form.AddField("time", this.time);
        form.AddField("key", key);
        form.AddField("device", this.device);
        form.AddField("chip", User.chip);
        string title = string.Empty;
        string msg = string.Empty;

        SMonoBehaviour<FilterManager>.Instance.ShowIndicator(-70f);

        Debug.Log(User.chip);

        using (WWW www = new WWW(Server.AMS_LOCAL_TO_SERVER, form))
        {
            // Polls isDone each frame, so the indicator stays up until the request ends.
            while (!www.isDone)
            {
                yield return null;
            }

            SMonoBehaviour<FilterManager>.Instance.HideIndicator();

            if (www.error != null)
            {
                title = "接続エラー";
                msg = Server.GetBind("server_error_mes");
                DialogManager.instance.ShowSubmitDialog(title, msg, (bool b) =>
                {

                });
                isShowError = true;
                yield break;
            }
            Debug.Log(string.Empty + www.text);
            if (isGet)
            {
                title = "賢者の石をGETしました!";
                DialogManager.instance.ShowSubmitDialog(title, string.Empty, (bool b) =>
                {
                    // With isShare, closing the success dialog runs the review share checkpoint.
                    if (isShare)
                    {
                        ReviewManager.instance.CheckPoint_Share();
                    }
                }
                );
            }
        }
    }

    /// <summary>
    /// The reply body is the chip count; text that is not a number sets User.chip to 0.
    /// </summary>
    public IEnumerator ServerToLocal(bool isShare = false)
    {
        yield return StartCoroutine(GetNowTime());
        if (time == string.Empty)
        {
            yield break;
        }

        string key = EncryptRJ256(sKy, sIV, uid + pass + time + "sylaria");
        WWWForm form = new WWWForm();
        form.AddField("uid", this.uid);
        form.AddField("pass", this.pass);
        form.AddField("time", this.time);
        form.AddField("key", key);
        form.AddField("device", this.device);
        form.AddField("p", "0");
        form.AddField("appc", "0");


        SMonoBehaviour<FilterManager>.Instance.ShowIndicator(-70f);


        using (WWW www = new WWW(Server.AMS_SERVER_TO_LOCAL, form))
        {
            while (!www.isDone)
            {
                yield return null;
            }

            SMonoBehaviour<FilterManager>.Instance.HideIndicator();

            if (www.error != null)
            {
                string title = "接続エラー";
                string msg = Server.GetBind("server_error_mes");
                DialogManager.instance.ShowSubmitDialog(title, msg, (bool b) =>
                {

                });
                isShowError = true;
                yield break;
            }
            int.TryParse(www.text, out User.chip);
        }

    }
    /// <summary>
    /// 文字列データをRijndaelManaged(256)で暗号化し、Base64でエンコードして返す
    /// </summary>
    /// <param name="prm_key">暗号化キー(32bytes)</param>
    /// <param name="prm_iv">暗号化初期化ベクタ(32bytes)</param>
    /// <param name="prm_text_to_encrypt">暗号化する平文</param>
    /// <returns>エンコードされた暗号文</returns>
    public static string EncryptRJ256(string prm_key, string prm_iv, string prm_text_to_encrypt)
    {
        string sToEncrypt = prm_text_to_encrypt;

        RijndaelManaged RijndaelCipher = new RijndaelManaged();

        RijndaelCipher.Padding = PaddingMode.Zeros;
        RijndaelCipher.Mode = CipherMode.CBC;
        RijndaelCipher.KeySize = 0x100;
        RijndaelCipher.BlockSize = 0x100;
        byte[] Encrypted;
        byte[] KeyBytes = new byte[0x20];
        byte[] IVBytes = new byte[0x20];

        KeyBytes = System.Text.Encoding.UTF8.GetBytes(prm_key);
        IVBytes = System.Text.Encoding.UTF8.GetBytes(prm_iv);

        ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor(KeyBytes, IVBytes);
        MemoryStream msEncrypt = new MemoryStream();
        CryptoStream csEncrypt = new CryptoStream(msEncrypt, Encryptor, CryptoStreamMode.Write);

        byte[] toEncrypt = System.Text.Encoding.UTF8.GetBytes(sToEncrypt);

        csEncrypt.Write(toEncrypt, 0, toEncrypt.Length);
        // Writes the last zero-padded block; without it the final partial block would be missing
        // from the output.
        csEncrypt.FlushFinalBlock();

        Encrypted = msEncrypt.ToArray();
        csEncrypt.Dispose();
        Encryptor.Dispose();
        RijndaelCipher.Dispose();

        return (System.Convert.ToBase64String(Encrypted));
    }
}
