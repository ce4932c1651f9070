/*
 * Runs placement mode for buildable items. When main.isBuild turns true, startBuild spawns a ghost
 * copy of the selected item, makes it a frozen trigger and watches its overlaps. A coroutine then
 * moves it every 0.1 s in front of the camera, snaps its yaw to 45° steps and tints a selection
 * box green or red while toggling the build button. isCanBuild tracks overlaps and
 * isCanBuildThisPlace tracks support; BuildObject needs both and makes the ghost solid, while
 * cancelBuild discards it, and both clear the shared disposables.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;

public class Builder : MonoBehaviour
{
    private MainController main;
    public float raycastDistanceBuild;
    public float raycastDistanceBuildFor4;
    public LayerMask LayerMaskBuild;

    public GameObject obj;
    public GameObject SelectObj;
    public MeshRenderer meshSelectBlock;
    public Bounds bounds;
    public BuildItem buildItem;
    public bool isCanBuild = true;
    public bool isCanBuildThisPlace = true;
    Button btn_build;
    public void Init()
    {
        main = MainController.Instance;
        btn_build = main.ui.bgo_build.GetComponent<Button>();
        main.isBuild.Where(b => b)
        .Subscribe(_ =>
        {
            startBuild();
        }).AddTo(this);
    }
    MeshRenderer mesh;
    private CompositeDisposable disposables = new CompositeDisposable();
    public void startBuild()
    {
        isCanBuild = true;
        obj = CreatBuildObject(main.ui.soItemSelectForAction.gameObject, Vector3.zero, main.player.transform.forward * 5f, main.ui.soItemSelectForAction.name);
        // The frozen, gravity-free rigidbody lets the trigger collider report overlaps while the
        // ghost stays where the tweens put it.
        Rigidbody rb = obj.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.constraints = RigidbodyConstraints.FreezeAll;
        obj.transform.rotation = Quaternion.Euler(Vector3.zero);
        obj.layer = 0;
        obj.GetComponent<Collider>().isTrigger = true;
        buildItem = obj.GetComponent<BuildItem>();
        mesh = buildItem.mesh;
        if (mesh != null) bounds = mesh.bounds;
        else bounds = obj.GetComponent<Collider>().bounds;
        // The selection box is 1.5% larger than the bounds on each axis.
        SelectObj.transform.localScale = new Vector3(bounds.size.x * 1.015f, bounds.size.y * 1.015f, bounds.size.z * 1.015f);
        SelectObj.SetActive(true);
        // Stay events re-block building on every physics step while an overlap outside layer 9
        // lasts, and an exit clears the block.
        obj.OnTriggerStayAsObservable()
       .Where(coll => (coll.gameObject.layer != 9))
       .Subscribe(_ =>
       {
           isCanBuild = false;
       })
       .AddTo(disposables);

        obj.OnTriggerExitAsObservable()
        .Where(coll => (coll.gameObject.layer != 9))
        .Subscribe(_ =>
        {
            isCanBuild = true;
        })
        .AddTo(disposables);
        // Roofs skip the ground raycast and the support check, so their spot is set valid here and
        // stays so.
        if (buildItem.type != BuildItem.TypeItemBuild.roof)
        {
            StartCoroutine(crtRayCastBuilder());
        }
        else
        {
            isCanBuildThisPlace = true;
            StartCoroutine(crtRoofBuilder());
        }
    }
    public void cancelBuild()
    {
        // Clearing disposables drops the overlap subscriptions; this method leaves main.isBuild
        // alone, and that flag is what ends the placement coroutine.
        disposables.Clear();
        Destroy(obj);
        SelectObj.SetActive(false);
    }
    float angleGradation(float angle)
    {
        float value = 0f;
        float min = 360f;
        for (var i = 0; i <= 8; i++)
        {
            if (Mathf.Abs(angle - i * 45f) < min)
            {
                min = Mathf.Abs(angle - i * 45f);
                value = i * 45f;
            }
        }
        return value;
    }
    IEnumerator crtRayCastBuilder()
    {
        while (main.isBuild.Value)
        {
            // Lifts the ghost so its bottom rests on the hit point (half the height up, minus the
            // bounds centre height) and pushes it half its width along the player's facing; with
            // height 2 and centre 1 the lift is 0.
            Vector3 point = LaunchRayBuild() + Vector3.up * bounds.size.y * 0.5f + Vector3.down * bounds.center.y + main.player.transform.forward * bounds.size.x * 0.5f;
            // 0.1 s tweens match the loop period, so the ghost glides between samples.
            obj.transform.DOMove(point, 0.1f);
            obj.transform.DORotate(new Vector3(obj.transform.rotation.eulerAngles.x, angleGradation(main.player.transform.rotation.eulerAngles.y) + buildItem.addAngle, obj.transform.rotation.eulerAngles.z), 0.1f);

            SelectObj.transform.DOMove(point + Vector3.up * bounds.center.y, 0.1f);
            SelectObj.transform.DORotate(new Vector3(obj.transform.rotation.eulerAngles.x, angleGradation(main.player.transform.rotation.eulerAngles.y) + buildItem.addAngle, obj.transform.rotation.eulerAngles.z), 0.1f);

            if (buildItem.type == BuildItem.TypeItemBuild.item)
            {
                // Items also need support under two opposite corners, and this result overrides
                // the one LaunchRayBuild set on this pass.
                isCanBuildThisPlace = LaunchRayBuild4side(point);
            }
            yield return new WaitForSeconds(0.1f);
            // Validity is judged after the wait, so overlaps reported during it count.
            if (!isCanBuild || !isCanBuildThisPlace)
            {
                meshSelectBlock.material.DOColor(new Color(1f, 0f, 0f, 0.2f), 0.1f);
                btn_build.interactable = false;
            }
            else
            {
                meshSelectBlock.material.DOColor(new Color(0f, 1f, 0f, 0.2f), 0.1f);
                btn_build.interactable = true;
            }
        }
    }
    IEnumerator crtRoofBuilder()
    {
        while (main.isBuild.Value)
        {
            // Roofs float 2 units ahead of the camera instead of sitting on a hit point, with the
            // same lift and forward offset.
            Vector3 point = main.CameraFPS.transform.position + main.CameraFPS.transform.forward * 2f + Vector3.up * bounds.size.y * 0.5f + Vector3.down * bounds.center.y + main.player.transform.forward * bounds.size.x * 0.5f;
            obj.transform.DOMove(point, 0.1f);
            obj.transform.DORotate(new Vector3(obj.transform.rotation.eulerAngles.x, angleGradation(main.player.transform.rotation.eulerAngles.y) + buildItem.addAngle, obj.transform.rotation.eulerAngles.z), 0.1f);

            SelectObj.transform.DOMove(point + Vector3.up * bounds.center.y, 0.1f);
            SelectObj.transform.DORotate(new Vector3(obj.transform.rotation.eulerAngles.x, angleGradation(main.player.transform.rotation.eulerAngles.y) + buildItem.addAngle, obj.transform.rotation.eulerAngles.z), 0.1f);
            if (buildItem.type == BuildItem.TypeItemBuild.item)
            {
                isCanBuildThisPlace = LaunchRayBuild4side(point);
            }
            yield return new WaitForSeconds(0.1f);
            if (!isCanBuild || !isCanBuildThisPlace)
            {
                meshSelectBlock.material.DOColor(new Color(1f, 0f, 0f, 0.2f), 0.1f);
                btn_build.interactable = false;
            }
            else
            {
                meshSelectBlock.material.DOColor(new Color(0f, 1f, 0f, 0.2f), 0.1f);
                btn_build.interactable = true;
            }
        }
    }
    public Vector3 LaunchRayBuild()
    {
        RaycastHit hit;
        if (Physics.Raycast(main.CameraFPS.transform.position, main.CameraFPS.transform.forward, out hit, raycastDistanceBuild, LayerMaskBuild))
        {
            // Besides returning the point, this sets isCanBuildThisPlace; a miss returns the ray's
            // far end and marks the spot invalid.
            isCanBuildThisPlace = true;
            return hit.point;
        }
        else
        {
            isCanBuildThisPlace = false;
            return main.CameraFPS.transform.position + main.CameraFPS.transform.forward * raycastDistanceBuild;
        }
    }
    public bool LaunchRayBuild4side(Vector3 point)
    {
        RaycastHit[] hit = new RaycastHit[4];
        bool result=true;
        // Rays start 0.3 above the corner at +right/+forward half extents and above its opposite
        // corner; &= runs both casts, and the result is true only if both hit within
        // raycastDistanceBuildFor4.
        result &=Physics.Raycast(point + (obj.transform.right * bounds.size.x * 0.5f) + (obj.transform.forward * bounds.size.z * 0.5f) + Vector3.up * 0.3f, Vector3.down, out hit[0], raycastDistanceBuildFor4, LayerMaskBuild);
        result &=Physics.Raycast(point - (obj.transform.right * bounds.size.x * 0.5f) - (obj.transform.forward * bounds.size.z * 0.5f) + Vector3.up * 0.3f, Vector3.down, out hit[0], raycastDistanceBuildFor4, LayerMaskBuild);
        return result;
    }
    public void BuildObject()
    {
        // Both flags must hold; otherwise the call does nothing and the ghost stays in placement.
        if (isCanBuild && isCanBuildThisPlace)
        {
            VSound.Play("Craft");
            // Setting isBuild false ends the placement coroutine at its next loop check; the
            // object is then made solid, loses its rigidbody and stops reacting to overlaps.
            main.isBuild.Value = false;
            obj.layer = 14;
            obj.GetComponent<Collider>().isTrigger = false;
            Destroy(obj.GetComponent<Rigidbody>());
            disposables.Clear();
            SelectObj.SetActive(false);
        }
    }
    public GameObject CreatBuildObject(GameObject prefab, Vector3 position, Vector3 rotation, string name_ob)
    {
        GameObject ob = Instantiate(prefab);
        // The rotation vector is used as Euler angles in degrees, and the name gets the creation
        // time to one decimal.
        ob.transform.parent = main.buildTrans;
        ob.transform.position = position;
        ob.transform.rotation = Quaternion.Euler(rotation);
        ob.name = name_ob + Time.unscaledTime.ToString("F1");
        ob.SetActive(true);
        return ob;
    }
}
