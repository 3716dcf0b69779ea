/*
 * Builds scene hierarchies from a newline-separated list of resource paths, creating an empty
 * GameObject for each folder entry and instantiating each active prefab beneath it. A
 * "CommonScene" root is built once whenever none is found. Switching scenes either reuses a
 * deactivated root from the cache or builds a new one, then keeps, caches or destroys the previous
 * root. nowScene tracks the active root, and the cache maps root names to roots hidden for reuse.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class SceneCreator : SMonoBehaviour<SceneCreator>
{

    /// <summary>
    /// Keyed by root name; a cached root is reactivated instead of rebuilt.
    /// </summary>
    private Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

    public GameObject nowScene;
    /// <summary>
    /// Loaded lazily from Resources when unassigned; each line is a path relative to the resource
    /// root.
    /// </summary>
    public TextAsset dirList;

    private FilterManager FM;



    //back
    //他の階層に戻ったり、もとの階層に再度移る
    public void BackDirectories(String scene)
    {
        // Requesting the current scene does nothing.
        if (nowScene != null && nowScene.name == scene)
        {
            return;
        }

        if (dirList == null)
        {
            dirList = Resources.Load("DataFile/HierarchyList") as TextAsset;
        }

        GameObject HierarchyManager;

        //CommonScene生成
        if (GameObject.Find("CommonScene") == null)
        {
            HierarchyManager = new GameObject();
            HierarchyManager.name = "CommonScene";
            this.CreateDirectories_("CommonScene", HierarchyManager, dirList.text.Split("\n"[0]));
        }

        var oldScene = nowScene;
        //初めてのシーンなら
        if (!cache.ContainsKey(scene))
        {
            HierarchyManager = new GameObject();
            HierarchyManager.name = scene;
            this.CreateDirectories_(scene, HierarchyManager, dirList.text.Split("\n"[0]), String.Empty);
            nowScene = HierarchyManager;
        }
        //キャッシュから再表示
        else
        {
            cache[scene].SetActive(true);
            nowScene = cache[scene];
        }

        //キャッシュにSceneがなければ追加
        if (!cache.ContainsKey(oldScene.name))
        {
            cache.Add(oldScene.name, oldScene);
        }

        oldScene.SetActive(false);

    }

    public void CreateDirectories(String scene, int mode = 0)
    {
        //mode=0 - 既存のSceneを消さない。
        //mode=1 - 既存のSceneをキャッシュする。(SetActive(false))
        //mode=2 - 既存のSceneを消す。

        Resources.UnloadUnusedAssets();

        var interstitial_cnt = 1;
        // The global counter rises on every call; the threshold comes from the server binding, and
        // a failed TryParse yields 0, so an ad then shows on every call. With threshold 3, the
        // third call shows one and resets the counter.
        Global.interstitial_cnt++;
        int.TryParse(VelriNex.Server.GetBind("trans_interstitial_cnt", 0), out interstitial_cnt);
        if (Global.interstitial_cnt >= interstitial_cnt)
        {
            Global.interstitial_cnt = 0;
            AdManager.ins.ShowInterstitial("trans_inter", null);
        }

        FM = FilterManager.Instance;
        // Shown before the early return so that path hides it too.
        FM.ShowIndicator(10);

        if (nowScene != null && nowScene.name == scene)
        {
            FM.HideIndicator();
            return;
        }

        if (dirList == null)
        {
            dirList = Resources.Load("DataFile/HierarchyList") as TextAsset;
        }

        GameObject HierarchyManager;

        //CommonScene生成
        if (GameObject.Find("CommonScene") == null)
        {
            HierarchyManager = new GameObject();
            HierarchyManager.name = "CommonScene";
            this.CreateDirectories_("CommonScene", HierarchyManager, dirList.text.Split("\n"[0]));
        }

        // Application.LoadLevel (the story) destroys the scenes, the cached ones too.
        if (nowScene == null) cache.Clear();
        var oldScene = nowScene;
        //初めてのSceneなら
        if (!cache.ContainsKey(scene))
        {
            HierarchyManager = new GameObject();
            HierarchyManager.name = scene;
            this.CreateDirectories_(scene, HierarchyManager, dirList.text.Split("\n"[0]), String.Empty);
            nowScene = HierarchyManager;
        }
        //キャッシュから再表示
        else
        {
            cache[scene].SetActive(true);
            nowScene = cache[scene];
        }

        // Values other than 1 and 2 act like 0: the old root stays active and is not cached.
        if (mode == 0)
        {
            //特になにもしない
        }
        //既存のSceneを完全に削除する。
        else if (mode == 2)
        {
            // A destroyed root is not cached, so requesting it again rebuilds it.
            Destroy(oldScene);
        }
        //既存のSceneをキャッシュ
        else if (mode == 1)
        {
            if (!cache.ContainsKey(oldScene.name))
            {
                cache.Add(oldScene.name, oldScene);
            }

            oldScene.SetActive(false);
        }

        FM.HideIndicator();

    }

    private void CreateDirectories_(String dir, GameObject parent, String[] fileList, String relativePath = "")
    {
        // The resource path starts at the folder name and grows by one folder per recursion level.
        if (relativePath == String.Empty) relativePath = dir;

        var dirList_ = new List<String>();
        var fileList_ = new List<String>();

        foreach (String file in fileList)
        {
            // Keeps lines containing "dir/" with that text removed, e.g. dir "Title":
            // "Title/UI/Button.prefab" becomes "UI/Button.prefab", which is passed down but is not
            // a direct child.
            if (file.IndexOf(dir + "/") == -1) continue;
            var file2 = file.Replace(dir + "/", String.Empty);
            fileList_.Add(file2);
            if (file2.IndexOf("/") != -1) continue;//指定したのフォルダだったら
            if (file2.IndexOf("DataFile") != -1) continue;//DataFileだったら
            // Direct children need a line of their own, so a subfolder appears only if the list
            // has a line for it such as "Title/UI".
            dirList_.Add(file2);

        }

        foreach (String name in dirList_)
        {

            if (name.IndexOf("/") == -1 && name.IndexOf(".prefab") >= 0)
            {

                // e.g. "Logo.prefab" under "Title" loads "Title/Logo"; non-prefab entries become
                // folders and recurse with the trimmed list.
                String path = relativePath + "/" + name.Replace(".prefab", String.Empty);

                var child = Resources.Load(path) as GameObject;

                //アクティブ状態なら複製(Instantiate)する
                if (child.activeSelf)
                {
                    var obj = Instantiate(child);
                    obj.transform.parent = parent.transform;
                    // Named after the file so the clone keeps the prefab's name.
                    obj.name = Path.GetFileNameWithoutExtension(path);
                }
            }
            else
            {
                var child = new GameObject();
                child.transform.parent = parent.transform;
                child.name = name;

                CreateDirectories_(name, child, fileList_.ToArray(), relativePath + "/" + name);

            }
        }

    }

}
