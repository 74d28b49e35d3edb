/*
 * Swaps the wall model to match the current stage, then lowers the wall into place once play
 * starts. ChangeWall resets the wall to the position saved in Start and shows child stageNum + 1,
 * leaving child 0 as it is. WallUp moves it 0.1 along -z per frame until z drops below -2.5 and
 * then clamps it, so from z 0 it takes about 26 frames to end at -2.5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wall3DCtrl : MonoBehaviour {

    public Transform tr;
    Vector3 initPos;
    // Use this for initialization
    void Start () {
        tr = GetComponent<Transform>();
        initPos = tr.position;

    }

    // 지형 변경
    public void ChangeWall()
    {
        if(StageMgr.stageNum <= 9)
        {
            for (int i = 1; i < tr.childCount; i++)
            {
                tr.GetChild(i).gameObject.SetActive(false);
            }
            tr.GetChild(StageMgr.stageNum + 1).gameObject.SetActive(true);
            tr.position = initPos;
            StartCoroutine(WallUp());
        }
    }
    IEnumerator WallUp()
    {
        while (tr.position.z >= -2.5f)
        {
            if (StageMgr.isStart)
            {
                tr.Translate(new Vector3(0f, 0f, -0.1f), Space.World);
            }
            yield return null;
        }
        tr.position = new Vector3(tr.position.x, tr.position.y, Mathf.Clamp(tr.position.z, -2.5f, 2.5f));
    }

}
