/*
 * Copies the main camera's y onto this object at start and every frame, leaving x and z unchanged,
 * so the object tracks the camera vertically.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour {
    GameObject cam;
    // Use this for initialization
    void Start () {
        if(cam == null){
            cam = GameObject.FindGameObjectWithTag("MainCamera");
        }
        if(cam == null){
            Debug.LogError("not found");
        }

        var pos = transform.position;

        pos = new Vector3(pos.x,cam.transform.position.y,pos.z);

        transform.position = pos;
    }
    
    // Update is called once per frame
    void Update () {
        // The camera is looked up by tag again whenever the reference is null, for example after a
        // scene load.
        if(cam == null){
            cam = GameObject.FindGameObjectWithTag("MainCamera");
        }

        if(cam == null){
            Debug.LogError("not found");
        }

        var pos = transform.position;

        pos = new Vector3(pos.x,cam.transform.position.y,pos.z);

        transform.position = pos;
    }
}
