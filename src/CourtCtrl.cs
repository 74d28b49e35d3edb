/*
 * Picks the stage's court by activating only the child whose index equals StageMgr.stageNum and
 * deactivating the others.
 */
using UnityEngine;

public class CourtCtrl : MonoBehaviour {

    public Transform tr;

    void Awake()
    {
        tr = GetComponent<Transform>();
    }

    // 스테이지별 코트 변경
    public void ChangeCourt()
    {
        for (int i = 0; i < tr.childCount; i++)
        {
            tr.GetChild(i).gameObject.SetActive(i == StageMgr.stageNum);
        }
    }
}
