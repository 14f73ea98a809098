/*
 * Frames the camera on the blocks still on the board and switches between a framed mode and a
 * touch pan-and-zoom mode. UpdateCamera computes the centre of all on-board renderer bounds,
 * tweens the camera there unless zoom mode is active, and stores that spot in startPosCamera.
 * UpdateStartLimits then turns startPosCamera into a pan rectangle for MobileTouchCamera. ZoomIn
 * turns on the touch controllers, and ZoomOut turns them off and reframes once the field of view
 * is back at its maximum. InitCamera must run before UpdateCamera, because it supplies the block
 * list.
 */
using System.Collections.Generic;
using DG.Tweening;
using CyneVik.Utils;
using UnityEngine;
using BitBenderGames;

public class CameraDragZoom : Singleton<CameraDragZoom>
{
    private Camera camera;
    private Vector3 startPosCamera;
    private Vector3 upperLeftLimit;
    private Vector3 downRightLimit;
    public List<Block> blocks;
    private Vector3 centerFocused;
    [HideInInspector]
    public bool zoomActive;

    /// <summary>
    /// Field of view change in degrees for each zoom step.
    /// </summary>
    public float stepZoom = 5;
    public float maxFov = 65;
    public float minFov = 20;
    /// <summary>
    /// Z offset from the front face of the blocks; the negative value puts the camera on the
    /// negative z side.
    /// </summary>
    public float maxHeight = -80;

    Vector2 beginMousePos;
    Vector2 deltaMousePos;

    bool dragging;
    bool dragLater;
    public float dragEndTime;
    public float clickTrashold = 0.15f;
    private float dragStartTime;

    private TouchInputController touchInputController;
    private MobileTouchCamera mobileTouchCamera;

    void Awake ()
    {
        camera = GetComponent<Camera>();
        mobileTouchCamera = GetComponent<MobileTouchCamera>();
        touchInputController = GetComponent<TouchInputController>();
        mobileTouchCamera.CamZoom = camera.fieldOfView;
        mobileTouchCamera.CamZoomMin = minFov;
        mobileTouchCamera.CamZoomMax = maxFov;
        // The touch controllers stay off until ZoomIn, so input cannot move the framed camera.
        mobileTouchCamera.enabled = false;
        touchInputController.enabled = false;
    }

    internal void InitCamera (List<Block> allBlocks, int defaultZoom)
    {

        camera.fieldOfView = GameplayManager.Instance.cameraFOV;

        mobileTouchCamera.CamZoom = camera.fieldOfView;
        mobileTouchCamera.CamZoomMin = minFov;
        mobileTouchCamera.CamZoomMax = maxFov;
        mobileTouchCamera.enabled = false;

        touchInputController.enabled = false;

        zoomActive = false;

        blocks = allBlocks;
        UpdateCamera();
        // Applied after framing and not clamped here.
        mobileTouchCamera.CamZoom = defaultZoom;

    }

    private float GetFrustrumHeight (float distance )
    {
        
        // Height is 2·d·tan(fov/2) at the widest zoom, so limits do not depend on the current
        // zoom; d 80 and max 65 give about 101.9.
        return 2.0f * distance * Mathf.Tan(mobileTouchCamera.CamZoomMax * 0.5f * Mathf.Deg2Rad);
    }

    public void UpdateCamera ()
    {
        // Outside play, tweens on the camera are paused and no framing is done.
        if (GameplayManager.Instance.gameState != GameState.Playing)
        {
            transform.DOPause();
            return;
        }

        List<Bounds> boundses = new List<Bounds>();

        for (int i = 0; i < blocks.Count; i++)
        {
            if (blocks[i].OnBoard)
            {
                boundses.Add(blocks[i].rendererBlock.bounds);
            }

        }

        // With no block on the board, the camera and its limits stay as they were.
        if (boundses.Count > 0)
        {
            //Calculator center focus
            centerFocused = CalcCenter(boundses);
            //Move Camera to Center with Animation DoTween
            if (!zoomActive)
            {
                transform.DOMove(new Vector3(centerFocused.x, centerFocused.y, centerFocused.z + maxHeight), 1f);
            }
            //Set Start Position and Update limits
            startPosCamera = new Vector3(centerFocused.x, centerFocused.y, centerFocused.z + maxHeight);
            UpdateStartLimits(-maxHeight);
        }

    }

    public void ZoomIn ()
    {
        // E.g. 65 − 5 gives 60, clamped to the minFov..maxFov range.
        mobileTouchCamera.CamZoom = Mathf.Clamp(mobileTouchCamera.CamZoom - stepZoom, minFov, maxFov);

        if (!zoomActive)
        {
            zoomActive = true;
            mobileTouchCamera.enabled = true;
            touchInputController.enabled = true;
        }

    }
    public void ZoomOut ()
    {
        mobileTouchCamera.CamZoom = Mathf.Clamp(mobileTouchCamera.CamZoom + stepZoom, minFov, maxFov);

        // E.g. 60 + 5 reaches the 65 maximum, which ends zoom mode and reframes.
        if (mobileTouchCamera.CamZoom >= mobileTouchCamera.CamZoomMax)
        {
            zoomActive = false;
            touchInputController.enabled = false;
            mobileTouchCamera.enabled = false;
            UpdateCamera();
        }
       

    }


    private Vector3 CalcCenter (List<Bounds> bounds)
    {
        Vector3 minCoord = Vector3.one * float.PositiveInfinity;
        Vector3 maxCoord = Vector3.one * float.NegativeInfinity;

        foreach (var bound in bounds)
        {
            minCoord = Vector3.Min(minCoord, bound.min);
            maxCoord = Vector3.Max(maxCoord, bound.max);
        }

        Vector3 center = (maxCoord + minCoord) / 2;
        // Z is the nearest face rather than the middle, so maxHeight is measured from the front of
        // the blocks.
        center.z = minCoord.z;
        return center;
    }

    /// <summary>
    /// A frustum-sized rectangle centred on startPosCamera; height 101.9 and aspect 1.78 give about
    /// x ±90.6 and y ±51.0.
    /// </summary>
    private void UpdateStartLimits (float distance)
    {
        float frustrumHeight = GetFrustrumHeight(distance);
        float frustrumWidth = frustrumHeight * camera.aspect;

        upperLeftLimit = new Vector3(startPosCamera.x - frustrumWidth / 2, startPosCamera.y + frustrumHeight / 2, startPosCamera.z);
        downRightLimit = new Vector3(startPosCamera.x + frustrumWidth / 2, startPosCamera.y - frustrumHeight / 2, startPosCamera.z);
        mobileTouchCamera.BoundaryMax = new Vector2(downRightLimit.x, upperLeftLimit.y);
        mobileTouchCamera.BoundaryMin = new Vector2(upperLeftLimit.x, downRightLimit.y);
    }

    private Vector2 getWorldPoint (Vector2 screenPoint)
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Mathf.Abs(transform.position.z)));
    }
}
