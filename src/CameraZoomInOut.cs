/*
 * Moves a cutscene camera by a fixed offset each frame and fades its background colour toward
 * black or back up. Awake stores the starting colour, so every fade scales that colour, never one
 * that is already faded.
 */
using System.Collections;
using UnityEngine;

// 컷씬 카메라 이동과 페이드
public class CameraZoomInOut : MonoBehaviour {

    Camera cam;
    Color initColor;

    void Awake()
    {
        cam = GetComponent<Camera>();
        initColor = cam.backgroundColor;
    }

    public void CameraMoveCor(float frames, float x, float y, float z)
    {
        // A float frame count is truncated, so 2.9 moves the camera for 2 frames, with no delay.
        StartCoroutine(CameraMove(0f, (int)frames, x, y, z));
    }

    public void CameraMoveCor(float delay, int frames, float x, float y, float z)
    {
        StartCoroutine(CameraMove(delay, frames, x, y, z));
    }

    IEnumerator CameraMove(float delay, int frames, float x, float y, float z)
    {
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < frames; i++)
        {
            transform.position += new Vector3(x, y, z);
            yield return null;
        }
    }

    // true: 페이드 아웃, false: 페이드 인 (1초)
    public IEnumerator FadeInOutCamera(bool isFadeOut)
    {
        for (float t = 0; t <= 1f; t += 0.05f)
        {
            float k = isFadeOut ? 1f - t : t;
            cam.backgroundColor = new Color(initColor.r * k, initColor.g * k, initColor.b * k, 1f);
            yield return new WaitForSeconds(0.05f);
        }
    }
}
