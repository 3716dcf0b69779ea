/*
 * Keeps one persistent sprite with sorting order 9999 above other sprites, and each frame moves it
 * to the main camera's position offset 0.5 along z.
 */
using UnityEngine;

public class CoverManager : MonoBehaviour {
    public static CoverManager instance = null;
    public GameObject cam;
    public SpriteRenderer sr;
	void Start () {
        // A later copy destroys itself, so the first instance remains the single static one.
        if(instance != null){
            Destroy(gameObject);
            return;
        }
        instance = this;
        sr = GetComponent<SpriteRenderer>();
        sr.sortingOrder = 9999;
        DontDestroyOnLoad(gameObject);
    }
    
    // Update is called once per frame
    void LateUpdate () {
        // The camera is looked up by tag again whenever the reference is null, for example after a
        // scene change.
        if(cam == null){
            cam = GameObject.FindGameObjectWithTag("MainCamera");
        }

        if(cam != null){
            transform.position = cam.transform.position + new Vector3(0,0,0.5f);
        }
	}
}
