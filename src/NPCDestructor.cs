using UnityEngine;

/// <summary>
/// Removes a dead creature only once it is out of every camera's view.
/// </summary>
public class NPCDestructor : MonoBehaviour
{
    Enemy enemy_script;
    // Start is called before the first frame update
    void Start()
    {
        enemy_script = GetComponentInParent<Enemy>();
    }

    void Update()
    {
        // A creature that dies already out of view gets no further OnBecameInvisible.
        if (enemy_script.Dead && !GetComponent<Renderer>().isVisible)
            Destroy(enemy_script.gameObject);
    }

    private void OnBecameInvisible()
    {
        if (enemy_script.Dead)
            Destroy(enemy_script.gameObject);
    }
}
