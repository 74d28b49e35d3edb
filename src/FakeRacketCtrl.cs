/*
 * Runs the clone and shukuchi effects for 10 seconds each and turns its own object off once
 * neither is active. Update starts each effect's coroutine at most once while its flag is set.
 * Clone shows children 0 and 1 and doubles the hit area's width. Shukuchi shows child 2. Each
 * coroutine clears its flag and handle at the end so the effect can run again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FakeRacketCtrl : MonoBehaviour {

    Transform tr;

    public bool isCloneOn;
    public bool isShukuchiOn;
    [SerializeField]
    Transform hitArea;
    Coroutine clone;
    Coroutine shukuchi;

    // Use this for initialization
    void Start () {
        // tr is already assigned, because OnEnable runs before Start.
        for (int i = 0; i < tr.childCount; i++)
        {
            tr.GetChild(i).gameObject.SetActive(false);
        }
    }
	
    private void OnEnable()
    {
        tr = GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update () {

        if (!isCloneOn && !isShukuchiOn)
        {
            // Deactivating the object stops Update here, so it must be enabled again from
            // elsewhere before the effects can run.
            gameObject.SetActive(false);
        }
        else
        {
            // 효과마다 코루틴 하나: 10초 뒤 끝난다
            if (isCloneOn && clone == null)
            {
                clone = StartCoroutine(Clone());
            }

            if (isShukuchiOn && shukuchi == null)
            {
                shukuchi = StartCoroutine(Shukuchi());
            }
        }
	}

    IEnumerator Clone()
    {
        tr.GetChild(0).gameObject.SetActive(true);
        tr.GetChild(1).gameObject.SetActive(true);
        // Doubling x scale widens the hit area for as long as the clone children are shown.
        hitArea.localScale = new Vector3(2f, 1f, 1f);

        yield return new WaitForSeconds(10f);
        tr.GetChild(0).gameObject.SetActive(false);
        tr.GetChild(1).gameObject.SetActive(false);
        hitArea.localScale = new Vector3(1f, 1f, 1f);
        isCloneOn = false;
        clone = null;
    }

    IEnumerator Shukuchi()
    {
        tr.GetChild(2).gameObject.SetActive(true);

        yield return new WaitForSeconds(10f);
        tr.GetChild(2).gameObject.SetActive(false);
        isShukuchiOn = false;
        shukuchi = null;
    }
}
