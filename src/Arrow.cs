/*
 * Flies an arrow by letting its rigidbody move it while Update turns it along its path and
 * raycasts ahead. On the first hit it tweens the arrow onto the hit point and freezes its physics.
 * It then either damages an enemy or adds itself to the target's drop list. Init must run before
 * flight so oldPosition holds a real starting point, and timeLife both lengthens the look-ahead as
 * flight goes on and destroys an arrow that never hits.
 */
using UnityEngine;
using DG.Tweening;

public class Arrow : MonoBehaviour
{
    public bool isFly;
    public TrailRenderer trail;
    public Rigidbody rigibody;
    public float LengthRayMin = 5f;
    public float timeLife = 20f;
    public float LenghtRayMax = 20f;
    public float LenghtArrow = 1f;
    public Collider ColliderTake;
    public LayerMask layerMask;
    public SceneObject targetShotSO;
    public Vector3 oldPosition;
    public void Init()
    {
        oldPosition = transform.position;
    }
    public Vector3 LaunchRay()
    {
        RaycastHit hit;
        // Look-ahead length is LenghtRayMax minus the remaining life, clamped to the min and max;
        // with defaults 20 - 20 = 0 clamps up to 5, and after 10 seconds of flight it is 10.
        if (Physics.Raycast(transform.position, transform.forward, out hit, Mathf.Clamp(LenghtRayMax - timeLife, LengthRayMin, LenghtRayMax), layerMask))
        {
            if (hit.collider.gameObject.GetComponent<SceneObject>() != null)
            {
                targetShotSO = hit.collider.gameObject.GetComponent<SceneObject>();
            }

            return hit.point;
        }
        else return Vector3.zero;
    }
    void arrowMoveTarget(Vector3 v3)
    {
        // Tween time is 5 divided by the current speed, e.g. 0.2 s at 25 units per second;
        // velocity is read here before it is zeroed below.
        float timeMove = 5f / rigibody.velocity.magnitude;
        // Stops LenghtArrow short of the hit point along the flight direction.
        transform.DOMove(v3 - transform.forward * LenghtArrow, timeMove);
        rigibody.isKinematic = true;
        rigibody.useGravity = false;
        rigibody.velocity = Vector3.zero;
        ColliderTake.enabled = true;
        if (targetShotSO != null)
        {
            transform.parent = targetShotSO.transform;
            ColliderTake.enabled = false;
            if (targetShotSO.type == SceneObject.Type.enemy)
            {
                MainController.Instance.getDamageToTarget(targetShotSO.GetComponent<Attackable>());
                Destroy(gameObject, 0.5f);
            }
            else
            {
                DropInfo dropInfo = targetShotSO.GetComponent<DropInfo>();
                dropInfo.dropList.Add(new DropInfo.DropInfoCount(GetComponent<SceneObject>(), 1));
            }
        }
    }

    private void Update()
    {
        if (isFly)
        {
            // Faces along the last frame's displacement: the look point is position plus (position
            // - oldPosition).
            transform.LookAt(transform.position - (oldPosition - transform.position));
            oldPosition = transform.position;
            Vector3 v3 = LaunchRay();
            if (v3 != Vector3.zero)
            {
                isFly = false;
                arrowMoveTarget(v3);
            }
            timeLife -= Time.deltaTime;
            if (timeLife < 0f)
            {
                Destroy(gameObject);
            }
        }
    }
}
