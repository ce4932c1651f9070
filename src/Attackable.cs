/*
 * Holds an object's hit points as a reactive value and reacts to changes. The first drop to zero
 * or below pushes any DropInfo items into the inventory and flags isDestroy. Any value under the
 * starting maximum refreshes the shared health indicator.
 */
using UnityEngine;
using UniRx;

public class Attackable : MonoBehaviour
{
    public FloatReactiveProperty HP;
    public BoolReactiveProperty isDestroy;
    [HideInInspector] public float hpMax;
    [HideInInspector] public SceneObject so;
    void Awake()
    {
        // The maximum is whatever HP holds when Awake runs.
        hpMax = HP.Value;
        HP.Where(value => (value <= 0f && !isDestroy.Value))
        .Subscribe(_ =>
        {
            if (GetComponent<DropInfo>() != null)
            {
                GetComponent<DropInfo>().PushAllItemInInventar();
            }
            isDestroy.Value = true;
            // Objects with a Bot are left alive here, because the Bot reacts to isDestroy with its
            // own death sequence.
            if (GetComponent<Bot>() == null)
            {
                destroyObject();
            }
        })
        .AddTo(this);
        if (GetComponent<SceneObject>() != null)
        {
            so = GetComponent<SceneObject>();
          HP.Where(value => value < hpMax)
        .Subscribe(value =>
        {
            MainController.Instance.ui.change_indicator(so.icon, so.name, value, hpMax);
            MainController.Instance.timeShowIndicator.Value = 3f;
            MainController.Instance.ui.isShowIndicator = true;
        })
        .AddTo(this); 
        }
    }
    void destroyObject()
    {
        Destroy(gameObject);
    }
}
