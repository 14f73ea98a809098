/*
 * Checks the camera and music: framing of the remaining tiles, panning and its limits while zoomed
 * in, the music toggle kept across a rebuild and its fades, and a debug camera that takes over on
 * a key. After the first removal, the expected resting point is computed by Framing from the
 * tiles' renderer bounds rather than written out.
 */
using System.Linq;
using CyneVik;
using UnityEngine;
using UnityEngine.UI;
using BitBenderGames;
using Xunit;

public class CameraTests : Play
{
    /// <summary>
    /// The camera should rest with x at the middle of the remaining tiles' bounds, y at 0, and z 80
    /// units before their nearest (smallest z) face. For example, bounds spanning x -5 to 25 with
    /// nearest z -10 give (10, 0, -90).
    /// </summary>
    static Vector3 Framing()
    {
        var left = Board.Where(b => b.OnBoard).Select(b => b.rendererBlock.bounds).ToArray();
        return new Vector3((left.Min(b => b.min.x) + left.Max(b => b.max.x)) / 2, 0, left.Min(b => b.min.z) - 80);
    }

    [Fact]
    public void CameraFramesTheTilesAndPansOnlyWhileZoomedIn()
    {
        StartLevel(0, 1);
        var camera = Camera.main;
        var touch = camera.GetComponent<MobileTouchCamera>();
        Do("wait 1.5");
        Assert.Equal(new Vector3(10, 0, -89), camera.transform.position);
        Assert.Equal(50, camera.fieldOfView);
        RemovePair();
        Do("wait 1.5");
        Assert.Equal(Framing(), camera.transform.position);

        var start = camera.transform.position;
        // A drag while not zoomed in must not move the camera.
        Do("drag 100 0");
        Assert.Equal(start, camera.transform.position);
        Do("click zoomin");
        Assert.True(touch.enabled);
        Assert.Equal(45, camera.fieldOfView);
        Do("drag 100 0");
        // A 100 pixel drag must move x by 100 times 2·z·tan 22.5° (the 45 degree view's height at
        // the camera's distance) divided by 720, checked to 2 decimals.
        Assert.Equal(start.x + 100 * 2 * start.z * Mathf.Tan(22.5f * Mathf.Deg2Rad) / 720, camera.transform.position.x, 2);
        Do("drag 100000 100000");
        // A huge drag must stop at the lower boundary in x and y, keeping z.
        Assert.Equal(new Vector3(touch.BoundaryMin.x, touch.BoundaryMin.y, start.z), camera.transform.position);
        Assert.True(touch.BoundaryMin.x < start.x && start.x < touch.BoundaryMax.x);
        // The limits span the widest view at the camera's distance from the tiles' nearest face.
        Assert.Equal(2 * 80 * Mathf.Tan(32.5f * Mathf.Deg2Rad), touch.BoundaryMax.y - touch.BoundaryMin.y, 3);

        // Panning stays on after three zoom-outs. The fourth ends the zoom, and 1.5 seconds later
        // the 65 degree view is back at the framed position.
        Do("click zoomout", "click zoomout", "click zoomout");
        Assert.True(touch.enabled);
        Do("click zoomout", "wait 1.5");
        Assert.False(touch.enabled);
        Assert.False(CameraDragZoom.Instance.zoomActive);
        Assert.Equal(65, camera.fieldOfView);
        Assert.Equal(start, camera.transform.position);
    }

    [Fact]
    public void MusicToggleIsRememberedAndFades()
    {
        AudioSource Music() => Object.FindObjectsOfType<AudioSource>().Single(a => a.name == "Music");
        Assert.True(Music().loop);
        // Volume is 0.6 when the music is on and 0 when it is off. The off state must survive
        // Host.Build, with the off sprite and an unchecked toggle.
        Assert.Equal(0.6f, Music().volume);
        Do("toggle music");
        Assert.Equal(0, Music().volume);
        var sprites = Object.FindObjectsOfType<ToggleSprites>().Single(t => t.name == "music");
        Assert.Equal(sprites.offSprite, sprites.GetComponent<Image>().sprite);

        Host.Build();
        Assert.Equal(0, Music().volume);
        Assert.False(Object.FindObjectsOfType<Toggle>().Single(t => t.name == "music").isOn);
        Do("toggle music");
        Assert.Equal(0.6f, Music().volume);

        // Half a second into a fade-out the volume must lie between 0.2 and 0.4, and after 1.5
        // seconds it must be 0. A fade-in must be back at 0.6 within 1.5 seconds.
        MusicManager.Instance.FadeOut();
        Do("wait 0.5");
        Assert.InRange(Music().volume, 0.2f, 0.4f);
        Do("wait 1");
        Assert.Equal(0, Music().volume);
        MusicManager.Instance.FadeIn();
        Do("wait 1.5");
        Assert.Equal(0.6f, Music().volume);
    }

    [Fact]
    public void DebugCameraTakesOverAndGivesBackTheGame()
    {
        var canvas = Object.FindObjectOfType<Canvas>();
        // The canvas is set to camera space so the test can see P switch it to world space and
        // then restore it.
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        var game = Camera.main;
        var debug = Object.FindObjectOfType<TarantinoCamera>().GetComponent<Camera>();

        Do("key P");
        Assert.False(game.enabled);
        Assert.True(debug.enabled);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(RenderMode.WorldSpace, canvas.renderMode);
        Assert.Equal(game.transform.position, debug.transform.position);
        // While the debug camera runs, key 3 gives a time scale of 0.25, 0 then Q about 4.995, E
        // gives 1 and R about 1.005. Leaving with P restores 1.
        Do("key 3");
        Assert.Equal(0.25f, Time.timeScale);
        Do("key 0", "key Q");
        Assert.Equal(4.995f, Time.timeScale, 4);
        Do("key E");
        Assert.Equal(1, Time.timeScale);
        Do("key R");
        Assert.Equal(1.005f, Time.timeScale, 4);

        Do("key P");
        Assert.True(game.enabled);
        Assert.False(debug.enabled);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(RenderMode.ScreenSpaceCamera, canvas.renderMode);
    }
}
