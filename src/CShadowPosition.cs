/*
 * Keeps this object under its parent as a ground shadow. Each frame it copies the parent's x and
 * z, takes y from the nearest NavMesh point within 100 units, and resets rotation to identity.
 */
using UnityEngine;

public class CShadowPosition : MonoBehaviour
{
    private Vector3 shadowPosition = Vector3.zero;
    private Transform parentTransform = null;
    // Use this for initialization
    void Start () 
    {
    
    }
	
    // Update is called once per frame
    public void Update()
    {
        if (parentTransform == null)
        {
            parentTransform = transform.parent;
            shadowPosition = parentTransform.position;
        }

        // If sampling fails, y keeps its previous value, which at first is the parent's own
        // height. CDefine.TempNavHit is shared scratch.
        if (NavMesh.SamplePosition(parentTransform.position, out CDefine.TempNavHit, 100f, NavMesh.AllAreas))
        {
            shadowPosition.y = CDefine.TempNavHit.position.y;
        }
        shadowPosition.x = parentTransform.position.x;
        shadowPosition.z = parentTransform.position.z;
        transform.position = shadowPosition;
        transform.localRotation = Quaternion.identity;
        transform.rotation = Quaternion.identity;
    }
}
