/*
 * Once the stage has started, fades the shadow sprite in by 0.01 alpha per frame until its alpha
 * passes 0.3, about 31 frames.
 */
using UnityEngine;

public class ShadowFadeOut : MonoBehaviour {

    SpriteRenderer spRenderer;
    float alpha;
    
	// Use this for initialization
	void Start () {
        spRenderer = GetComponent<SpriteRenderer>();
	}
    private void Update()
    {
        if (StageMgr.isStart && alpha <= 0.3f)
        {
            alpha += 0.01f;
            spRenderer.color = new Color(1, 1, 1, alpha);
        }
    }
}
