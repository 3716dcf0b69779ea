/*
 * Unity helpers: one instantiates a Resources prefab under a parent, one rebuilds the single
 * global indicator object, and one loads sprites from the downloaded Img folder, caching them by
 * file name and pivot.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

namespace VelriNex
{
    public static class Util
    {

        /// <summary>
        /// Logs and returns null when the prefab is missing.
        /// </summary>
        public static GameObject CreateGameObject(string path, string name, Transform parent)
        {
            GameObject obj = Resources.Load<GameObject>(path);

            if (obj == null)
            {
                Debug.Log("Not Found Prefab :" + path);
                return obj;
            }
            GameObject instance = GameObject.Instantiate(obj);
            instance.name = name;
            instance.transform.parent = parent;
            return instance;
        }

        /// <summary>
        /// Destroys any earlier indicator first, so App.indicator refers only to the new one.
        /// </summary>
        public static GameObject CreateIndicator()
        {
            if (App.indicator != null)
            {
                GameObject.Destroy(App.indicator);
            }

            App.indicator = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Indicator"));
            App.indicator.name = "Indicator";
            return App.indicator;
        }

        /// <summary>
        /// Holds the texture most recently loaded by GetSprite.
        /// </summary>
        public static Texture2D tex;
        public static Vector2 center = new Vector2(0.5f, 0.5f);
        static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        public static Sprite GetSprite(string file, Vector2 pivot)
        {
            // E.g. a.png with pivot (0.5, 0.5) gives the key a.png:0.5_0.5, so one file with two
            // pivots caches two sprites.
            string key = file + ":" + pivot.x + "_" + pivot.y;
            if (sprites.ContainsKey(key))
            {
                return sprites[key];
            }

            // Reads from the Img folder that LoadProcess unpacks under persistentDataPath.
            string path = Application.persistentDataPath + "/Img/" + file;
            tex = new Texture2D(16, 16, TextureFormat.ARGB32, false);
            // A missing file returns null and is not cached, so a later call tries again.
            if (!File.Exists(path))
            {
                Debug.Log("Failed GetSprite : not found file : " + path);
                return null;
            }
            // LoadImage resizes the 16x16 placeholder to the image's own size.
            tex.LoadImage(File.ReadAllBytes(path));
            tex.filterMode = FilterMode.Trilinear;
            // src.png is never cached; each call builds a new sprite from a freshly loaded
            // texture.
            if (file != "src.png")
            {
                sprites.Add(key, Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot));
            }
            else
            {
                Debug.Log(file);
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot);
            }
            return sprites[key];

        }

    }
}
