/*
 * Keeps one scene-persistent manager that creates and removes three overlays under its own
 * transform: a filter and a fade overlay, both made from filterPrefab, and an indicator. Each Show
 * method does nothing while its object still exists, and each Hide method destroys it. A fade
 * stores its colours and duration, and Update blends the fade sprite's colour each frame, then
 * hides the overlay once the duration is reached.
 */
using UnityEngine;

public class FilterManager : SMonoBehaviour<FilterManager> {

	/// <summary>
	/// Upper bound, in seconds, on how long an indicator can exist before it is destroyed
	/// automatically.
	/// </summary>
	const float MAX_SHOW_INDICATOR = 10.0f;

	public GameObject filterPrefab;
	public GameObject indicatorPrefab;

	GameObject filter;
	GameObject indicator;
	GameObject fadein;
	bool isFade = false;
	float fadeTimer = 0.0f;
	Color startColor;
	Color goalColor;
	float fadeTime;
	SpriteRenderer fadeSprite;
	void Awake(){
		DontDestroyOnLoad(this.gameObject);
	}
	
	void Update () {
		if(isFade) {
			// Clamped so the last frame lands exactly on goalColor; with fadeTime 1.0 and alpha
			// going from 0 to 1, alpha is 0.25 after 0.25 s of frames.
			fadeTimer = Mathf.Min(fadeTimer + Time.deltaTime, fadeTime);
			// Linear from startColor at fadeTimer 0 to goalColor at fadeTimer == fadeTime.
			float colorR = ((startColor.r * (fadeTime - fadeTimer)) + (goalColor.r * fadeTimer)) / fadeTime;
			float colorG = ((startColor.g * (fadeTime - fadeTimer)) + (goalColor.g * fadeTimer)) / fadeTime;
			float colorB = ((startColor.b * (fadeTime - fadeTimer)) + (goalColor.b * fadeTimer)) / fadeTime;
			float fadeForce = ((startColor.a * (fadeTime - fadeTimer)) + (goalColor.a * fadeTimer)) / fadeTime;
			fadeSprite.color = new Color(colorR, colorG, colorB, fadeForce);
			// Ends on the frame that reaches the goal colour.
			if(fadeTimer >= fadeTime) {
				HideFadeIn();
				isFade = false;
			}
		}
	}

	public void ShowFilter(float z = -50.0f) {
		if(filter != null) {
			return;
		}
		filter = Instantiate(filterPrefab);
		filter.name = "Filter";
		filter.transform.parent = this.transform;
		filter.GetComponent<CommonSetting>().z = z;
	}

	public void ShowIndicator(float timer = MAX_SHOW_INDICATOR) {
		if(indicator != null) {
			return;
		}
		indicator = Instantiate(indicatorPrefab);
		indicator.name = "Indicator";
		indicator.transform.parent = this.transform;

		// A request for 30 s becomes 10 s, and the delayed Destroy removes the indicator even if
		// HideIndicator is never called.
		if (timer > MAX_SHOW_INDICATOR) timer = MAX_SHOW_INDICATOR;
		Destroy(indicator, timer);
	}

	public void ShowFadeIn(Color start, Color goal, float timer = 1.0f) {
		if(fadein != null) {
			return;
		}

		startColor = start;
		goalColor = goal;
		isFade = true;
		fadeTime = timer;
		fadeTimer = 0.0f;
		
		fadein = Instantiate(filterPrefab);
		fadein.name = "FadeIn";
		fadein.transform.parent = this.transform;
		fadein.GetComponent<CommonSetting>().z = Camera.main.transform.position.z + 2.0f;
		fadeSprite = fadein.GetComponent<SpriteRenderer>();
		fadeSprite.color = startColor;
	}
	
	public void HideFilter() {
		Destroy(filter);
	}

	public void HideIndicator() {
		Destroy(indicator);
	}

	public void HideFadeIn() {
		Destroy(fadein);
	}
}
