/*
 * Time bar drawn as a full-screen quad that slides down as time runs out; when it has dropped one
 * full screen height, the game is lost. Awake builds the quad and records its centred rest y and
 * the screen height in world units. progressAsTime is a deadline on the realtime clock, where 10
 * seconds left equals 100 percent. Increase and LevelUp move that deadline later, and Update eases
 * the quad toward the matching height while the logic is running.
 */
using System;
using UnityEngine;

public class ProgressLogic : MonoBehaviour
{
    Vector3 bottomLeft;
    Vector3 topRight;
    public Color colorOfProgress;
    public float progress;
    public float decreaseSpeed;
    float requestedProgressAsY;
    float requestedCurrentY;
    float progressHeight;
    float progressDefaultY;
    float progressAsTime;
    KlockiLogic2 logic;

    public Material progressMaterial;

    Mesh CreateMesh(float width, float height)
    {
        Mesh m = new Mesh();
        m.name = "ScriptedMesh";
        // The quad spans minus to plus each half size, so the half sizes passed in cover the whole
        // screen.
        m.vertices = new[] { new Vector3(-width, -height, 0.01f), new Vector3(width, -height, 0.01f), new Vector3(width, height, 0.01f), new Vector3(-width, height, 0.01f) };
        m.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
        m.triangles = new[] { 0, 1, 2, 0, 2, 3 };
        m.RecalculateNormals();

        return m;
    }

    void Awake()
    {
        logic = GameObject.Find("Klocki").GetComponent<KlockiLogic2>();
        bottomLeft = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, Camera.main.nearClipPlane));
        topRight = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, Camera.main.nearClipPlane));

        MeshFilter mf = (MeshFilter)gameObject.AddComponent(typeof(MeshFilter));
        // The half sizes come from the visible area at the near clip plane, while progressHeight
        // keeps the full height.
        mf.mesh = CreateMesh((topRight.x - bottomLeft.x) / 2f, (progressHeight = (topRight.y - bottomLeft.y)) / 2f);

        MeshRenderer mr = gameObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
        mr.material = progressMaterial;
        transform.localScale = new Vector3(1, 1, -1);
        Vector3 zPos = Camera.main.WorldToScreenPoint(transform.position);
        // Recentres the bar on screen and keeps its depth from the camera; this y becomes the 100
        // percent position.
        transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, zPos.z));
        progressDefaultY = transform.position.y;
    }

    void Start()
    {
    }

    public float GetProgress()
    {
        return GetProgress(transform.position.y);
    }

    float GetProgress(float posY)
    {
        // Maps y to percent: at progressDefaultY it is 100, and one progressHeight lower it is 0.
        return 100 - (((progressDefaultY - posY) * 100) / progressHeight);
    }

    public void ResetProgress(float rp)
    {
        // rp percent becomes rp/10 seconds left, so 50 sets the deadline 5 seconds from now.
        progressAsTime = Time.realtimeSinceStartup + 10 * rp / 100f;
        Vector3 current = transform.position;
        current.y = GetPosY(rp);
        transform.position = current;
    }

    public bool hasRunOut()
    {
        // Rounding to one decimal lets a lerp that creeps toward the clamped bottom count as run
        // out.
        return Math.Round(progressDefaultY - transform.position.y, 1) >= Math.Round(progressHeight, 1);
    }

    public bool reachedMax()
    {
        return (progressDefaultY - transform.position.y) <= 0;
    }

    float GetPosY(float progress)
    {
        // Inverse of GetProgress: with progressHeight 10 and progress 75, the result is 2.5 below
        // the rest y.
        return progressDefaultY - (100 - progress) / 100f * progressHeight;
    }

    public void Increase()
    {
        // Adds 0.225 s, which is 2.25 percent, unless the bar is at or above its top.
        if (!reachedMax())
            progressAsTime += 0.225f;
    }

    public void LevelUp(float time)
    {
        if (!reachedMax())
            progressAsTime += time;
    }

    void Update()
    {
        if (logic.Running())
        {
            Vector3 current = transform.position;
            float dif = progressAsTime - Time.realtimeSinceStartup;
            // dif seconds times 10 gives the target percent, and the y clamp absorbs targets above
            // 100 or below 0. Lerp by smoothDeltaTime closes only a fraction of the gap each
            // frame.
            current.y = Mathf.Clamp(Mathf.Lerp(current.y, GetPosY(dif * 100f / 10f), Time.smoothDeltaTime), progressDefaultY - progressHeight, progressDefaultY);
            transform.position = current;
            if (hasRunOut())
            {
                // Sets the deadline to now and pins the bar at the bottom before reporting the
                // loss.
                ResetProgress(0);
                logic.Lose();
            }
        }
    }

}
