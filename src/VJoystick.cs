/*
 * Turns touch drags on a UI stick into two CrossPlatformInput virtual axes, and the WASD keys
 * drive the same axes. Pointer down can move the base under the finger and records its position.
 * Drags offset the stick from that base, clamp it, and feed the offset divided by MovementRange to
 * the axes, while pointer up recentres the stick. The factor k converts screen pixels to canvas
 * units; it is set in CreateVirtualAxes, called from OnEnable, and again in Start. The axes are
 * registered on enable and removed on disable, so they exist only while the component is enabled.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class VJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler {
    public string horizontalAxisName = "Horizontal"; 
    public string verticalAxisName = "Vertical"; 
    public Canvas canvas;
    public Camera camera;

    public int MovementRange = 100;
    public GameObject BackStick;
    public GameObject Stick;
    public bool IsJoystickFixed = false;
    public bool IsReturnMove = false;
    public bool IsFade = false;

    private Vector3 m_StartPosStick;
    private Vector3 m_StartPosBackStick;
    private CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis;
    private CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis;

    RectTransform backStickRect;
    RectTransform stickRect;
    Image backStickImage;
    Image stickImage;
    /// <summary>
    /// Canvas units per screen pixel, or 1 when no camera is set.
    /// </summary>
    float k;

    /// <summary>
    /// Both axes end up as (value - start) / MovementRange. Example: with start at zero and a range
    /// of 100, a value of (50, -100) gives 0.5 on the horizontal axis and -1 on the vertical.
    /// </summary>
    private void UpdateVirtualAxes(Vector3 value) {
        var delta = m_StartPosStick - value;
        delta.y = -delta.y;
        delta /= MovementRange;
        m_HorizontalVirtualAxis.Update(-delta.x);
        m_VerticalVirtualAxis.Update(delta.y);
    }

    public void OnDrag(PointerEventData eventData) {
        Vector3 newPos = Vector3.zero;

        // The touch point is scaled into canvas units, offset from the base and truncated to an
        // int, then each axis is clamped to ±MovementRange.
        int deltaX = (int)((eventData.position.x * k) - m_StartPosBackStick.x);
        deltaX = Mathf.Clamp(deltaX, -MovementRange, MovementRange);
        newPos.x = deltaX;

        int deltaY = (int)((eventData.position.y * k) - m_StartPosBackStick.y);
        deltaY = Mathf.Clamp(deltaY, -MovementRange, MovementRange);
        newPos.y = deltaY;

        Vector3 value = new Vector3(m_StartPosStick.x + newPos.x, m_StartPosStick.y + newPos.y, m_StartPosStick.z + newPos.z);
        // The drawn stick is limited to a circle, while the axes get the square-clamped value.
        // Example: with a range of 100, a drag to (100, 100) draws the stick at about (70.7, 70.7)
        // yet reports 1 on both axes.
        stickRect.localPosition = Vector3.ClampMagnitude(value, MovementRange);
        UpdateVirtualAxes(value);
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (IsJoystickFixed == false) {
            // The touch position, scaled by k, becomes the base's anchored position and the new
            // reference point for drags.
            backStickRect.anchoredPosition3D = eventData.position * k ;
            m_StartPosBackStick = backStickRect.anchoredPosition3D;
        }
        if (IsFade) {
            backStickImage.CrossFadeAlpha(1, 0.1f, true);
            stickImage.CrossFadeAlpha(1, 0.1f, true);
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        stickRect.localPosition = Vector3.zero;
        // When IsReturnMove is false, the axes are zeroed from the recentred stick; otherwise they
        // keep their last drag value.
        if (IsReturnMove == false) {
            UpdateVirtualAxes(stickRect.localPosition);
        }
        if (IsFade) {
            backStickImage.CrossFadeAlpha(0, 0.5f, true);
            stickImage.CrossFadeAlpha(0, 0.5f, true);
        }
    }

    void Start() {
        backStickRect = BackStick.GetComponent<RectTransform>();
        stickRect = Stick.GetComponent<RectTransform>();
        backStickImage = BackStick.GetComponent<Image>();
        stickImage = Stick.GetComponent<Image>();
        m_StartPosStick = Vector3.zero;
        m_StartPosBackStick = backStickRect.anchoredPosition3D;


        if (camera == null) {
            k = 1;
        } else {
            // Example: a canvas 1080 units high over a camera 540 pixels high gives k = 2.
            k = canvas.GetComponent<RectTransform>().rect.height / camera.pixelHeight;
        }
    }

    void OnEnable() {
        CreateVirtualAxes();
    }

    void OnDisable() {
        m_HorizontalVirtualAxis.Remove();
        m_VerticalVirtualAxis.Remove();
    }

    private void CreateVirtualAxes() {
        m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
        CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
        m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
        CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);

        if (camera == null) {
            k = 1;
        } else {
            k = canvas.GetComponent<RectTransform>().rect.height / camera.pixelHeight;
        }
    }

    /// <summary>
    /// Restores the base to its recorded position and zeroes both axes; the stick itself is not
    /// moved.
    /// </summary>
    public void Reset() {
        backStickRect.anchoredPosition3D = m_StartPosBackStick;
        m_HorizontalVirtualAxis.Update(0);
        m_VerticalVirtualAxis.Update(0);
    }

    void Update() {
        // A held key sets its axis to ±1 every frame. When opposite keys are both held, the later
        // check (S or D) wins.
        if (Input.GetKey(KeyCode.W)) {
            m_VerticalVirtualAxis.Update(1);
        }
        if (Input.GetKey(KeyCode.S)) {
            m_VerticalVirtualAxis.Update(-1);
        }
        if (Input.GetKey(KeyCode.A)) {
            m_HorizontalVirtualAxis.Update(-1);
        }
        if (Input.GetKey(KeyCode.D)) {
            m_HorizontalVirtualAxis.Update(1);
        }

        // Releasing a key zeroes its whole axis for that frame even if the opposite key is still
        // held. The next frame's GetKey check sets the axis again.
        if (Input.GetKeyUp(KeyCode.W)) {
            m_VerticalVirtualAxis.Update(0);
        }
        if (Input.GetKeyUp(KeyCode.S)) {
            m_VerticalVirtualAxis.Update(0);
        }
        if (Input.GetKeyUp(KeyCode.A)) {
            m_HorizontalVirtualAxis.Update(0);
        }
        if (Input.GetKeyUp(KeyCode.D)) {
            m_HorizontalVirtualAxis.Update(0);
        }
    }
}
