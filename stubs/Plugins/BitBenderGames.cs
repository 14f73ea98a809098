// Stand-in for the BitBenderGames mobile touch camera plug-in: a small working replacement in which a mouse
// drag pans the camera within its boundary and the zoom sets the camera's field of view.
using System;
using UnityEngine;

namespace BitBenderGames
{
    public class TouchInputController : MonoBehaviour
    {
        public event Action<Vector3> OnInputClick;
        internal event Action<Vector3> OnDragUpdate;
        Vector3 lastPosition;
        bool dragged;

        void Update()
        {
            if (Input.GetMouseButtonDown(0)) { lastPosition = Input.mousePosition; dragged = false; }
            else if (Input.GetMouseButton(0) && Input.mousePosition != lastPosition)
            {
                dragged = true;
                OnDragUpdate?.Invoke(Input.mousePosition - lastPosition);
                lastPosition = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0) && !dragged) OnInputClick?.Invoke(Input.mousePosition);
        }
    }

    public class MobileTouchCamera : MonoBehaviour
    {
        float zoom = 60;
        public float CamZoomMin = 1, CamZoomMax = 179;
        public Vector2 BoundaryMin, BoundaryMax;

        public float CamZoom
        {
            get => zoom;
            set { zoom = Mathf.Clamp(value, CamZoomMin, CamZoomMax); GetComponent<Camera>().fieldOfView = zoom; }
        }

        void Awake() => GetComponent<TouchInputController>().OnDragUpdate += Pan;

        void Pan(Vector3 screenDelta)
        {
            if (!enabled) return;
            var pos = transform.position;
            var worldPerPixel = 2 * Mathf.Abs(pos.z) * Mathf.Tan(zoom * 0.5f * Mathf.Deg2Rad) / Screen.height;
            pos -= screenDelta * worldPerPixel;
            transform.position = new Vector3(Mathf.Clamp(pos.x, BoundaryMin.x, BoundaryMax.x), Mathf.Clamp(pos.y, BoundaryMin.y, BoundaryMax.y), pos.z);
        }
    }
}
