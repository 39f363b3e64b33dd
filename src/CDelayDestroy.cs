using UnityEngine;

//------
//ps(빌보드) 가 destroy 됐을 시 파티클시스템이 Emission 될 때 방지

public class CDelayDestroy : MonoBehaviour
{
    float m_fInitiallyStartedTime;

    // Use this for initialization
    void Start () {
        // The object removes itself a little over three seconds after Start, measured in scaled
        // game time.
        m_fInitiallyStartedTime = Time.time;
    }
	
	// Update is called once per frame
	public void Update () {

        //--------
        if (Time.time - m_fInitiallyStartedTime > 3.0f)
            Destroy(transform.gameObject);
    }        
}
