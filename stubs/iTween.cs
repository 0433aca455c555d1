// Stand-in for the iTween tween library, which no registry serves: only the members that the
// scripts call. A tween applies its end state at once, or after its "delay" in game time; the
// tweens that leave no end state (FadeFrom, PunchScale, ShakePosition, RotateBy, camera fades)
// change nothing.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInExpo,
        easeOutExpo,
    }

    public enum LoopType
    {
        none,
        loop,
    }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Tween(target, args, () =>
        {
            Vector3 position = args.ContainsKey("position") ? (Vector3)args["position"] : target.transform.position;
            if (args.ContainsKey("x")) position.x = Number(args, "x");
            if (args.ContainsKey("y")) position.y = Number(args, "y");
            target.transform.position = position;
        });
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Tween(target, args, () =>
        {
            Vector3 position = target.transform.position;
            if (args.ContainsKey("x")) position.x += Number(args, "x");
            if (args.ContainsKey("y")) position.y += Number(args, "y");
            target.transform.position = position;
        });
    }

    public static void ScaleBy(GameObject target, Hashtable args)
    {
        Tween(target, args, () =>
        {
            Vector3 scale = target.transform.localScale, amount = (Vector3)args["amount"];
            target.transform.localScale = new Vector3(scale.x * amount.x, scale.y * amount.y, scale.z * amount.z);
        });
    }

    /// <summary>
    /// Sets the alpha of the object's SpriteRenderer, or else its GUIText.
    /// </summary>
    public static void FadeTo(GameObject target, Hashtable args)
    {
        Tween(target, args, () =>
        {
            SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
            // Only the target's own sprite or text changes; the library's FadeTo by default fades
            // the children as well.
            Material material = sprite != null ? sprite.material : target.GetComponent<GUIText>().material;
            Color color = material.color;
            color.a = Number(args, "alpha");
            material.color = color;
        });
    }

    public static void FadeFrom(GameObject target, Hashtable args)
    {
    }

    public static void PunchScale(GameObject target, Hashtable args)
    {
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
    }

    public static void ShakePosition(GameObject target, Hashtable args)
    {
    }

    public static void RotateBy(GameObject target, Hashtable args)
    {
    }

    public static void CameraFadeAdd()
    {
    }

    public static void CameraFadeFrom(float amount, float time)
    {
    }

    public static void CameraFadeDestroy()
    {
    }

    /// <summary>
    /// Drops the object's tweens still waiting for their delay.
    /// </summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween waiting in target.GetComponents<iTween>()) waiting.enabled = false;
    }

    private static float Number(Hashtable args, string key)
    {
        return Convert.ToSingle(args[key]);
    }

    private static void Tween(GameObject target, Hashtable args, Action apply)
    {
        // Keys such as "time", "easetype" and "oncomplete" are ignored here, so the end state
        // lands in a single step, whereas the library animates over "time" seconds, one by
        // default.
        float delay = args.ContainsKey("delay") ? Number(args, "delay") : 0;
        if (delay <= 0)
        {
            apply();
            return;
        }
        iTween waiting = target.AddComponent<iTween>();
        waiting.StartCoroutine(waiting.ApplyAfter(delay, apply));
    }

    private IEnumerator ApplyAfter(float delay, Action apply)
    {
        yield return new WaitForSeconds(delay);
        if (enabled) apply();
        enabled = false;
    }
}
