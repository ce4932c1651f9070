using UnityEngine;

/// <summary>
/// Removes a dead creature only once it leaves every camera's view.
/// </summary>
public class NPCDestructor : MonoBehaviour
{
    Enemy enemy_script;
    // Start is called before the first frame update
    void Start()
    {
        enemy_script = GetComponentInParent<Enemy>();
    }

    private void OnBecameInvisible()
    {
        if (enemy_script.Dead)
            Destroy(enemy_script.gameObject);
    }
}
