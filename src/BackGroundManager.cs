/*
 * Saves the game and hands a snapshot to NotificationManager when the app goes to the background,
 * and settles what happened while it was away when it returns. A pause stores the interval
 * settings, enemy and weapon summaries and messages, and records the pause time. On resume,
 * NotificationManager is stopped and the server time is fetched. If NotificationManager's elapsed
 * time agrees with the server's, its results are applied; otherwise the elapsed time is simulated
 * locally. isCalced stays false from the pause until OnBackGroundCalc finishes, and the fields set
 * at pause are reused on resume.
 */
using UnityEngine;
using System.Collections;

public class BackGroundManager : SMonoBehaviour<BackGroundManager>
{

    /// <summary>
    /// Length of one simulated step, from column 4 of the NotificationInterval row; the local
    /// calculation divides elapsed time by it, so zero would throw.
    /// </summary>
    private int intervalCalc;

    //メッセージ間隔时间（秒）
    private int notification_interval;

    //休眠时间速度补正
    private decimal backgroundSpeed;

    //計算が終わったかどうか
    public bool isCalced = false;

    private static int background_interstitial_cnt = 0;

    void Start()
    {
        // Starts true so that nothing waiting on isCalced blocks before the first pause.
        isCalced = true;
    }

    //バックグラウンドに入った、戻った時
    void OnApplicationPause(bool pauseStatus)
    {
        DataManager DM = SMonoBehaviour<DataManager>.Instance;
        NotificationManager NM = SMonoBehaviour<NotificationManager>.Instance;

        // Until data is loaded and ExplainManager's flag at index 17 is set, a pause neither
        // notifies nor saves, and a resume does no catch-up.
        if (!DM.isLoadedAll)
        {
            return;
        }
        if (!SMonoBehaviour<ExplainManager>.Instance.isExplained[17])
        {
            return;
        }

        //バックグラウンドに入った時
        if (pauseStatus)
        {
            // Columns 2, 4 and 5 of the same row; a non-numeric cell makes Parse throw and ends
            // the pause handling before anything is saved.
            notification_interval = int.Parse(DM.tableSomething["NotificationInterval"][2]);
            intervalCalc = int.Parse(DM.tableSomething["NotificationInterval"][4]);
            backgroundSpeed = decimal.Parse(DM.tableSomething["NotificationInterval"][5]);

            //敵情報取得
            string[] enemyInfo = new string[DM.enemyType];

            Debug.Log("enemyType: " + DM.enemyType + ", enemyCount: " + DM.tableEnemy.Count);

            // Each entry is "n,col7,col8,col6" with a 1-based n in tableEnemy order, e.g. the
            // second enemy gives "2,<col7>,<col8>,<col6>"; the array is sized by enemyType, not by
            // the table count.
            int j = 0;
            foreach (var data in DM.tableEnemy)
            {
                enemyInfo[j] = "" + (j + 1) + "," + DM.TableEnemyAt(data.Key)[7] + "," + DM.TableEnemyAt(data.Key)[8] + "," + DM.TableEnemyAt(data.Key)[6];
                Debug.Log("Device: enemyInfo[" + j + "]: " + enemyInfo[j]);
                j++;
            }
            //武器情報取得
            NM.weaponNum = new int[DM.tableWeapon.Count];
            int t = 0;
            // Copied in tableWeapon enumeration order; the resume path writes the returned counts
            // back by position in the same order, so the table must not change between the two.
            foreach (var data in DM.tableWeapon)
            {
                NM.weaponNum[t] = DM.weaponNum[data.Key];
                Debug.Log("Device: weaponNum[" + t + "]: " + NM.weaponNum[t]);
                t++;
            }

            string[] messages = new string[] {
                DM.tableSomething["BackGroundMessage"][1],
				DM.tableSomething["BackGroundMessage"][2],
				DM.tableSomething["BackGroundMessage"][3],
				DM.tableSomething["BackGroundMessage"][4],
				DM.tableSomething["BackGroundMessage"][5],
				DM.tableSomething["BackGroundMessage"][6],
				DM.tableSomething["BackGroundMessage"][7] };

            Debug.Log("Device: maxprod: " + DM.maxprod + ", speed: " + (backgroundSpeed * DM.Speed) + ", prod: " + DM.Prod + ", energy: " + DM.energy + ", damage: " + DM.damage);
            // The speed is sent pre-multiplied by backgroundSpeed, whereas the resume call at 107
            // passes the raw DM.Speed.
            NM.StartPause(true, NM.weaponNum, notification_interval, DM.maxprod, (backgroundSpeed * DM.Speed), DM.Prod, DM.energy, DM.damage, Global.isTwoParamater, enemyInfo, messages);

            // Pause time is derived as the last server resume time plus the time counted in the
            // app, e.g. 1000 + 250 = 1250, and is later subtracted from the next server time.
            DM.onPauseTime = DM.onResumeTime + DM.OnAppTime;

            Debug.Log("Device: onPause: " + DM.onPauseTime);
            isCalced = false;

            // Kept as the string "true" in save data until the resume path sets "false".
            DM.isQuitBack = "true";

            // Saved here because the app may be killed while in the background.
            DM.SaveSaveData();
            Memorizer.Save();

        }
        //バックグラウンドから戻った時
        else
        {
            StartCoroutine(BackFromPause());
        }
    }

    //バックグラウンドからもどった時
    IEnumerator BackFromPause()
    {
        DataManager DM = SMonoBehaviour<DataManager>.Instance;
        ServerManager SM = SMonoBehaviour<ServerManager>.Instance;
        NotificationManager NM = SMonoBehaviour<NotificationManager>.Instance;

        // Passing false ends the background run; the array arguments are unused on this path and
        // sent as null.
        NM.StartPause(false, NM.weaponNum, notification_interval, DM.maxprod, DM.Speed, DM.Prod, DM.energy, DM.damage, Global.isTwoParamater, null, null);

        SM.isShowError = false;
        yield return StartCoroutine(SM.GetNowTime());

        //nullじゃない場合
        if (SM.time != string.Empty && SM.time != null)
        {
            Debug.Log("Device: onResume: " + double.Parse(SM.time));
            DM.onResumeTime = double.Parse(SM.time);

            //アプリ滯在時間削除
            DM.OnAppTime = 0;

            Debug.Log("Device: Server BackGroundInterval: " + (DM.onResumeTime - DM.onPauseTime));

            DM.isQuitBack = "false";

            //バックグラウンド情報受け取りまで一時停止
            while (SMonoBehaviour<NotificationManager>.Instance.isSetBackParamater == false)
            {
                yield return new WaitForSeconds(0.1f);
            }
            Debug.Log("Device Device BackGroundInterval: " + (NM.background_interval));
            Debug.Log("Device ServerTime - DeviceTime = " + (DM.onResumeTime - DM.onPauseTime - NM.background_interval));

            //サーバー落ちた、または制限時間超え
            if (NM.background_interval - (DM.onResumeTime - DM.onPauseTime) >= 60 || NM.background_interval <= -60)
            {
                yield return StartCoroutine(OnBackGroundCalc(null, 0, 0, 0, 0, null, false));
            }
            //成功
            else
            {
                yield return StartCoroutine(OnBackGroundCalc(NM.weaponNum, NM._prod, NM._sumprod, NM._maxprod, NM._energy, NM.log, true));
            }
        }
        //nullだった場合
        else
        {
            DM.isQuitBack = "false";
            yield return StartCoroutine(OnBackGroundCalc(null, 0, 0, 0, 0, null, false));
        }
    }

    //計算処理
    public IEnumerator OnBackGroundCalc(int[] weaponNum, decimal prod, decimal sumprod, decimal maxprod, float energy, System.Collections.Generic.List<string> log, bool flag)
    {
        DataManager DM = SMonoBehaviour<DataManager>.Instance;
        //DataManager loadedall完了まで処理を止める
        while (DM.isLoadedAll == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Kept only to log the change after the calculation.
        decimal old = DM.Prod;
        float oldEnergy = DM.energy;

        // Index 0 is the escaped outcome and index 1 the defeated one; log fields and the weapon
        // check pick by this index.
        string[] status = { "逃げた", "倒した" };
        Debug.Log("Device: prod, sumprod, maxprod, energy, log, flag: " + prod + "," + sumprod + "," + maxprod + "," + energy + "," + log + "," + flag);

        //フラグがたっていたらthis(受け取ったものを)代入
        if (flag)
        {
            Debug.Log("Device: バックグラウンドに行く前の数 :" + old);
            Debug.Log("Device: バックグラウンドに行く前の体力 :" + oldEnergy);
            DM.Prod = prod;
            // Prod, energy and maxprod are replaced by the received values, but sumprod is added
            // to.
            DM.sumprod = (DM.sumprod + sumprod);//生産数記録のサーバーの数を加算する
            DM.energy = energy;//デバイスのエナジーをサーバーに合わせる
            int i = 0;
            foreach (var data in DM.tableWeapon)
            {
                // Positional copy, so weaponNum must have at least as many entries as tableWeapon.
                DM.weaponNum[data.Key] = weaponNum[i];
                i += 1;

                Debug.Log("Device: WeaponNum[" + data.Key + "]: " + DM.weaponNum[data.Key]);
            }
            DM.maxprod = maxprod;//maxprodをサーバーの数にする

            if (log != null)
            {
                foreach (string l in log)
                {
                    // A log entry reads "id|damage destroy|status", e.g. "3|12.5 40.27|1" gives
                    // key doku3, damage 12.5, destroy 40.3 after N1 rounding, outcome defeated.
                    string[] arr = l.Split("|"[0]);
                    float damage = float.Parse(arr[1].Split(" "[0])[0]);
                    double d_destroy = double.Parse(arr[1].Split(" "[0])[1]);
                    string s_destroy = System.String.Format("{0:N1}", d_destroy);
                    decimal destroy = decimal.Parse(s_destroy);

                    // Without the two-parameter mode, damage is logged as 0 and not added to
                    // enemyDamage.
                    if (Global.isTwoParamater)
                    {
                        DM.logID = DM.PushEnemyLog("doku" + arr[0], status[int.Parse(arr[2])], damage, destroy);

                        DM.enemyDamage = DM.enemyDamage + damage;
                        DM.enemyDestroy = DM.enemyDestroy + destroy;
                    }
                    else
                    {
                        DM.logID = DM.PushEnemyLog("doku" + arr[0], status[int.Parse(arr[2])], 0, destroy);
                        DM.enemyDestroy = DM.enemyDestroy + destroy;
                    }

                    DM.CountEncountEnemy();
                    // Only defeated entries (status 1) call BreakEnemyOnBack; every entry counts
                    // as an encounter.
                    if (int.Parse(arr[2]) == 1)
                    {
                        DM.BreakEnemyOnBack();
                    }

                    Debug.Log("Device: enemyLog : " + l);
                    DM.nowID = 0;
                }
            }
        }
        else//受け取ったものがなかったら計算
        {
            // Re-read so this path does not depend on values set by a pause handled earlier.
            intervalCalc = int.Parse(DM.tableSomething["NotificationInterval"][4]);
            backgroundSpeed = decimal.Parse(DM.tableSomething["NotificationInterval"][5]);

            var background_time = DM.onResumeTime - DM.onPauseTime;
            Debug.Log("backgroundSpeed: " + backgroundSpeed);
            Debug.Log("OnResumeTime: " + DM.onResumeTime);
            Debug.Log("OnPauseTime:" + DM.onPauseTime);
            Debug.Log("backgrond_time" + background_time);

            Debug.Log("時間経過デバッグ用: " + int.Parse(DM.tableSomething["NotificationInterval"][6]));
            // Elapsed time plus the column 6 offset, truncated; e.g. 1234.7 s elapsed, offset 0,
            // interval 300 gives c = 1234 and n = 4 steps.
            int c = (int)(background_time + int.Parse(DM.tableSomething["NotificationInterval"][6]));
            int n = c / intervalCalc;//回数
            DM.enemyEncount += n;


            Debug.Log("Device: バックグラウンドに行く前の数: " + DM.Prod);
            Debug.Log("Device: バックグラウンドに行く前の体力 :" + oldEnergy);

            // With no full step, one partial step of c seconds adds product and drains energy but
            // meets no enemy.
            if (n == 0)
            {
                decimal inc = backgroundSpeed * DM.Speed * c;
                float dam = DM.damage * c;

                DM.SetAddProd(inc, false);
                DM.SetSubEnergy(dam, false);
            }
            else
            {
                // Each full step adds intervalCalc seconds of product and damage; the remainder
                // (134 s in the example) is dropped.
                for (int t = 0; t < n; t++)
                {
                    decimal inc = backgroundSpeed * DM.Speed * intervalCalc;
                    float dam = DM.damage * intervalCalc;

                    DM.SetAddProd(inc, false);
                    DM.SetSubEnergy(dam, false);


                    //敵を決める
                    float totalRate = 0;
                    System.Collections.Generic.List<float> totalList = new System.Collections.Generic.List<float>();
                    // Builds cumulative encounter rates, e.g. rates 2, 3, 5 give totals 2, 5, 10.
                    foreach (var data in DM.tableEnemy)//遭遇率の合計取得
                    {
                        totalRate += float.Parse(DM.TableEnemyAt(data.Key)[5]);
                        totalList.Add(totalRate);
                    }
                    float random = Random.Range(0f, totalRate);

                    int id = 1;
                    // id is 1 plus the number of totals below the draw; a draw of 6.1 passes 2 and
                    // 5, so id = 3, which assumes keys doku1..dokuN in table order.
                    foreach (float total in totalList)
                    {
                        if (random > total)
                        {
                            id += 1;
                        }
                    }
                    DM.nowID = id;

                    string key = "doku" + DM.nowID;

                    Debug.Log(key);


                    //武器チェック
                    string[] weapons = DM.TableEnemyAt(key)[8].Split(" "[0]);
                    int j = 0;
                    for (j = 0; j < weapons.Length; j++)
                    {
                        //武器リストにデータがあるかどうか
                        if (DM.weaponNum.ContainsKey(weapons[j]) || j == weapons.Length - 1)
                        {
                            //武器数が0以上かどうか
                            if (DM.weaponNum.ContainsKey(weapons[j]) && DM.weaponNum[weapons[j]] > 0)
                            {
                                DM.weaponNum[weapons[j]] -= 1;
                                DM.logID = DM.PushEnemyLog(key, status[1], 0, 0);
                                DM.BreakEnemyOnBack();
                                break;
                            }
                            //最後まで弱点の武器がない場合
                            else if (j == weapons.Length - 1)
                            {
                                if (Global.isTwoParamater)
                                {
                                    float damageSum = SMonoBehaviour<EnemyManager>.Instance.OnDamage(key, 1, DM.energy);
                                    decimal destroySum = SMonoBehaviour<EnemyManager>.Instance.OnDestroyed(key, 1, DM.Prod);
                                    DM.logID = DM.PushEnemyLog(key, status[0], damageSum, destroySum);
                                }
                                else
                                {
                                    decimal destroySum = SMonoBehaviour<EnemyManager>.Instance.OnDestroyed(key, 1, DM.Prod);
                                    DM.logID = DM.PushEnemyLog(key, status[0], 0, destroySum);
                                }
                            }
                        }
                    }
                    DM.nowID = 0;
                }
            }
        }
        // Runs after either branch, so the indicator is hidden and isCalced set whether figures
        // came from the server or the local simulation.
        SMonoBehaviour<FilterManager>.Instance.HideIndicator();
        isCalced = true;
        Debug.Log("Device: バックグラウンドで増えた数: " + (DM.Prod - old));
        Debug.Log("Device: バックグラウンドから戻った時の数: " + DM.Prod);

        Debug.Log("Device: バックグラウンドで減った体力 :" + (oldEnergy - DM.energy));
        Debug.Log("Device: バックグラウンドから戻った時の体力 :" + DM.energy);
    }

}
