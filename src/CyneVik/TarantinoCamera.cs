/*
 * A free-flying camera toggled with P. On entry it copies the main camera's pose, pauses the game,
 * swaps which camera renders and pushes screen-space canvases into world space. On exit it
 * reverses these steps and sets the time scale to 1. While it is active, each Update runs the
 * boost handler first, so the Shift and Ctrl multipliers are current for the mouse, keyboard and
 * time-scale handlers that follow. Movement and rotation are per-frame amounts with no deltaTime
 * scaling, so the camera keeps responding while Time.timeScale is 0.
 */
using UnityEngine;

namespace CyneVik
{
    [Prefab("TarantinoCamera")]
    public class TarantinoCamera : SingletonPrefab<TarantinoCamera>
    {

        Camera camera;
        Camera gameCamera;

        public bool enabled = false;
        bool guiEnabled = false;

        public float moveSpeed = 0.2f;
        public float turnSpeed = 4.0f;
        public float panSpeed = 0.2f;
        public float zoomSpeed = 1.0f;

        public float gameTimeSpeed = 0.005f;

        /// <summary>
        /// Multiplier applied to movement, mouse and time-scale steps this frame: speedBoostShiftK
        /// while Shift is held, otherwise 1.
        /// </summary>
        float _speedBoostShiftCurrent = 1;
        public float speedBoostShiftK = 2.5f;

        /// <summary>
        /// Same as the Shift multiplier but for Ctrl; with both keys held the factor is 2.5 × 1.5 =
        /// 3.75 at the defaults.
        /// </summary>
        public float _speedBoostCtrlCurrent = 1;
        public float speedBoostCtrlK = 1.5f;

        /// <summary>
        /// Time scale saved when key 2 pauses, so the next press of 2 can restore it.
        /// </summary>
        float _prevTimeSpeed = 1;

        private Vector3 mouseOrigin;	// Position of cursor when mouse dragging starts
        private bool isPanning;		// Is the camera being panned?
        private bool isRotating;	// Is the camera being rotated?
        private bool isZooming;		// Is the camera zooming?

        /// <summary>
        /// screenK is the screen width relative to 1920 pixels, fixed once in Awake; at 960 pixels
        /// wide it is 0.5, which halves every mouse-drag rate.
        /// </summary>
        private float idealScreenWidth = 1920f;
        private float screenK = 1;

        /// <summary>
        /// Canvases found at Enable and the names of their render modes, index for index, so
        /// ShowCanvas can put each one back.
        /// </summary>
        private Canvas[] canvases;
        private string[] canvasRenderModes;

        void Awake()
        {
            base.Awake ();
            screenK = Screen.width / idealScreenWidth;
            camera = GetComponent<Camera> ();
            // The debug camera starts off so the game camera renders until P is pressed;
            // SwitchCamera relies on exactly one of the two being enabled.
            camera.enabled = false;
        }

        void Update()
        {
            HandleControl ();
        }

        void HandleControl()
        {
            // Enable and Disable each flip both cameras, so they must alternate, which this single
            // toggle keeps.
            if (Input.GetKeyDown (KeyCode.P)) {
                if (enabled) {
                    Disable ();
                }
                else {
                    Enable ();
                }
            }

            if (enabled) {
                HandleControlBoost ();
                HandleControlMouse ();
                HandleControlMovement ();
                HandleControlGameSpeed ();
                HandleControlUI ();
            }
        }

        void OnGUI()
        {
            if (enabled && guiEnabled) {
                GUI.Label (new Rect (10, 10, 100, 100), "Speed: " + Time.timeScale.ToString ("F2"));
            }
        }

        void HandleControlUI()
        {
            if (Input.GetKeyDown (KeyCode.U)) {
                guiEnabled = !guiEnabled;
            }
        }

        void HandleControlGameSpeed()
        {

            if (Input.GetKeyDown (KeyCode.Alpha1)) {
                // Key 1 toggles between paused and normal speed; any speed other than exactly 1,
                // such as 0.5, goes to 1.
                if (Time.timeScale.Equals (1f)) {
                    Time.timeScale = 0;
                }
                else {
                    Time.timeScale = 1;
                }
            }

            if (Input.GetKeyDown (KeyCode.Alpha2)) {
                // Key 2 pauses while remembering the current speed, and a second press resumes
                // that speed, e.g. 1.5 → 0 → 1.5.
                if (Time.timeScale.Equals (0f)) {
                    Time.timeScale = _prevTimeSpeed;
                }
                else {
                    _prevTimeSpeed = Time.timeScale;
                    Time.timeScale = 0;
                }
            }

            if (Input.GetKeyDown (KeyCode.Alpha3)) {
                Time.timeScale = 0.25f;
            }

            if (Input.GetKeyDown (KeyCode.Alpha4)) {
                Time.timeScale = 0.5f;
            }

            if (Input.GetKeyDown (KeyCode.Alpha5)) {
                Time.timeScale = 0.75f;
            }

            if (Input.GetKeyDown (KeyCode.Alpha6)) {
                Time.timeScale = 1;
            }

            if (Input.GetKeyDown (KeyCode.Alpha7)) {
                Time.timeScale = 1.25f;
            }

            if (Input.GetKeyDown (KeyCode.Alpha8)) {
                Time.timeScale = 1.5f;
            }

            if (Input.GetKeyDown (KeyCode.Alpha9)) {
                Time.timeScale = 2;
            }

            if (Input.GetKeyDown (KeyCode.Alpha0)) {
                Time.timeScale = 5;
            }

            // Per-frame step for Q, E and R: 0.005 at the defaults, or 0.01875 with Shift and Ctrl
            // held; because it is applied per frame, the rate of change follows the frame rate.
            float increase = gameTimeSpeed * _speedBoostCtrlCurrent * _speedBoostShiftCurrent;

            if (Input.GetKey (KeyCode.Q)) {
                Time.timeScale = Mathf.Max (0, Time.timeScale - increase);
            }

            if (Input.GetKey (KeyCode.E)) {
                // E raises the speed but clamps it at 1, so holding it while the speed is above 1
                // sets it to 1; R raises it up to 5.
                Time.timeScale = Mathf.Min (1, Time.timeScale + increase);
            }

            if (Input.GetKey (KeyCode.R)) {
                Time.timeScale = Mathf.Min (5, Time.timeScale + increase);
            }
        }

        void HandleControlMouse()
        {
            // Pressing a button records the start point; while the button stays down, the offset
            // from that point, not from the last frame, sets a per-frame rate, so a longer drag
            // gives faster motion.
            if (Input.GetMouseButtonDown (0)) {
                mouseOrigin = Input.mousePosition;
                isRotating = true;
            }
            if (Input.GetMouseButtonDown (1)) {
                mouseOrigin = Input.mousePosition;
                isPanning = true;
            }
            if (Input.GetMouseButtonDown (2)) {
                mouseOrigin = Input.mousePosition;
                isZooming = true;
            }

            if (!Input.GetMouseButton (0)) {
                isRotating = false;
            }
            if (!Input.GetMouseButton (1)) {
                isPanning = false;
            }
            if (!Input.GetMouseButton (2)) {
                isZooming = false;
            }

            if (isRotating) {
                // The offset is converted to viewport units (fractions of the screen for a
                // full-screen camera). Dragging 192 px right on a 1920 px wide screen gives x ≈
                // 0.1, which turns 0.4° per frame at turnSpeed 4. Vertical drag pitches about the
                // local right axis, and horizontal drag yaws about world up, so the horizon stays
                // level.
                Vector3 pos = camera.ScreenToViewportPoint (Input.mousePosition - mouseOrigin) * screenK * _speedBoostShiftCurrent * _speedBoostCtrlCurrent;
                transform.RotateAround (transform.position, transform.right, -pos.y * turnSpeed);
                transform.RotateAround (transform.position, Vector3.up, pos.x * turnSpeed);
            }
            if (isPanning) {
                // The offset is negated so the view shifts opposite to the drag, moving within the
                // camera's own X/Y plane.
                Vector3 pos = camera.ScreenToViewportPoint (-Input.mousePosition + mouseOrigin) * screenK * _speedBoostShiftCurrent * _speedBoostCtrlCurrent;
                Vector3 move = new Vector3 (pos.x * panSpeed, pos.y * panSpeed, 0);
                transform.Translate (move, Space.Self);
            }
            if (isZooming) {
                Vector3 pos = camera.ScreenToViewportPoint (Input.mousePosition - mouseOrigin) * screenK * _speedBoostShiftCurrent * _speedBoostCtrlCurrent;
                // Vertical drag moves along the camera's forward direction: dragging up moves
                // forward and dragging down moves back.
                Vector3 move = pos.y * zoomSpeed * transform.forward; 
                transform.Translate (move, Space.World);
            }
        }

        void HandleControlMovement()
        {
            float moveUp = 0;

            // When opposing keys are held, the later check wins: C over Space, D over A, S over W.
            if (Input.GetKey(KeyCode.Space)) {
                moveUp = moveSpeed;
            }
            if (Input.GetKey(KeyCode.C)) {
                moveUp = -moveSpeed;
            }

            // Arrow keys turn by turnSpeed degrees per frame and are not scaled by the Shift or
            // Ctrl multipliers.
            if (Input.GetKey(KeyCode.LeftArrow)) {
                transform.RotateAround (transform.position, Vector3.up, -turnSpeed);
            }
            if (Input.GetKey(KeyCode.RightArrow)) {
                transform.RotateAround (transform.position, Vector3.up, turnSpeed);
            }
            if (Input.GetKey(KeyCode.UpArrow)) {
                transform.RotateAround (transform.position, transform.right, -turnSpeed);
            }
            if (Input.GetKey(KeyCode.DownArrow)) {
                transform.RotateAround (transform.position, transform.right, turnSpeed);
            }

            float moveHorizontal = 0;

            if (Input.GetKey (KeyCode.Keypad4) || Input.GetKey(KeyCode.A)) {
                moveHorizontal = -moveSpeed;
            }
            if (Input.GetKey (KeyCode.Keypad6) || Input.GetKey(KeyCode.D)) {
                moveHorizontal = moveSpeed;
            }

            float moveForward = 0;

            if (Input.GetKey (KeyCode.Keypad8) || Input.GetKey(KeyCode.W)) {
                moveForward = moveSpeed;
            }
            if (Input.GetKey (KeyCode.Keypad5) || Input.GetKey(KeyCode.S)) {
                moveForward = -moveSpeed;
            }

            moveUp *= _speedBoostShiftCurrent * _speedBoostCtrlCurrent;
            moveHorizontal *= _speedBoostShiftCurrent * _speedBoostCtrlCurrent;
            moveForward *= _speedBoostShiftCurrent * _speedBoostCtrlCurrent;

            // Forward and sideways follow the camera's orientation, while up and down use world
            // up, so Space and C change height even when the camera looks downward.
            transform.position += transform.forward * moveForward + transform.right * moveHorizontal + Vector3.up * moveUp;
        }

        void HandleControlBoost()
        {
            if (Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift)) {
                _speedBoostShiftCurrent = speedBoostShiftK;
            }
            else {
                _speedBoostShiftCurrent = 1;
            }

            if (Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.RightControl)) {
                _speedBoostCtrlCurrent = speedBoostCtrlK;
            }
            else {
                _speedBoostCtrlCurrent = 1;
            }
        }

        void SwitchCamera()
        {
            // Toggles rather than sets, so it assumes the game camera is on and this one is off
            // when Enable runs.
            gameCamera.enabled = !gameCamera.enabled;
            camera.enabled = !camera.enabled;
        }

        void Enable()
        {
            enabled = true;
            // The main camera is looked up on each Enable and kept for Disable; it is read before
            // SwitchCamera turns it off.
            gameCamera = Camera.main;
            HideCanvas ();
            transform.position = gameCamera.gameObject.transform.position;
            transform.rotation = gameCamera.gameObject.transform.rotation;
            // Pauses on entry; Disable sets the time scale to 1 rather than to the value it had
            // before.
            Time.timeScale = 0;
            SwitchCamera ();
        }

        void Disable()
        {
            enabled = false;
            SwitchCamera ();
            Time.timeScale = 1;
            ShowCanvas ();
        }

        void HideCanvas()
        {
            // Only canvases that exist at Enable are captured and later restored by ShowCanvas.
            canvases = FindObjectsOfType<Canvas> ();
            canvasRenderModes = new string[canvases.Length];
            for (int i = 0; i < canvases.Length; i++) {
                canvasRenderModes [i] = canvases [i].renderMode.ToString ();
                // Switching to world space stops screen-space canvases from drawing over the view.
                canvases [i].renderMode = RenderMode.WorldSpace;
            }
        }

        void ShowCanvas()
        {
            for (int i = 0; i < canvases.Length; i++) {
                // Stored names are compared with enum names; a canvas that was already in world
                // space, or in any other mode, ends in WorldSpace.
                if (canvasRenderModes[i] == RenderMode.ScreenSpaceCamera.ToString()) {
                    canvases [i].renderMode = RenderMode.ScreenSpaceCamera;
                }
                else if (canvasRenderModes[i] == RenderMode.ScreenSpaceOverlay.ToString()) {
                    canvases [i].renderMode = RenderMode.ScreenSpaceOverlay;
                }
                else {
                    canvases [i].renderMode = RenderMode.WorldSpace;
                }
            }
        }
    }
}
