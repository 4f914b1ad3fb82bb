/*
 * Provides shared coroutine helpers. The Move overloads slide a transform between two positions by
 * running the per-frame Animation coroutine with a lerp callback, optionally shaped by an
 * AnimationCurve, and WaitFor yields real-time delays. Move starts its coroutine on a
 * MonoBehaviour of the given object rather than on this manager, so the animation stops along with
 * that object.
 */
using System;
using System.Collections;
using UnityEngine;

public class CoroutineManager : MonoBehaviour
{
    private static CoroutineManager _instance;
    public static CoroutineManager Instance { get { return _instance; } }
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(transform.gameObject);
        }
    }

    public void Move(Transform target, Vector3 startPosition, Vector3 endPosition, float duration)
    {
        target.GetComponent<MonoBehaviour>()?.StartCoroutine(Animation(duration, (float delta) => {target.transform.position = Vector3.Lerp(startPosition, endPosition, delta);}));
    }

    public void Move(Transform CoroutineStarter, Transform target, Vector3 startPosition, Vector3 endPosition, float duration)
    {
        CoroutineStarter.GetComponent<MonoBehaviour>()?.StartCoroutine(Animation(duration, (float delta) => { target.transform.position = Vector3.Lerp(startPosition, endPosition, delta); }));
    }

    public void Move(Transform target, Vector3 startPosition, Vector3 endPosition, float duration, AnimationCurve curve)
    {
        target.GetComponent<MonoBehaviour>()?.StartCoroutine(Animation(duration, (float delta) => { target.transform.position = Vector3.Lerp(startPosition, endPosition, curve.Evaluate(delta)); }));
    }


    /// <summary>
    /// Reports progress as time/duration once per frame, with a call at 0 before the loop and a
    /// call at 1 after it. The last value inside the loop can pass 1: with duration 1, time 0.98
    /// plus a 0.05 frame gives 1.03. Vector3.Lerp clamps that value, and the final callback(1)
    /// lands exactly on the end. With a duration of 0 or less, only 0 and then 1 are sent.
    /// </summary>
    public IEnumerator Animation(float duration, Action<float> callback)
    {
        float time = 0;
        callback(0);
        while (time < duration)
        {
            time += Time.deltaTime;
            callback(time / duration);
            yield return new WaitForEndOfFrame();
        }
        callback(1);
    }

    /// <summary>
    /// Real-time waits ignore Time.timeScale. The caller must start the returned enumerator itself.
    /// </summary>
    public IEnumerator WaitFor(float time)
    {
        yield return new WaitForSecondsRealtime(time);
    }

    public IEnumerator WaitFor(float time, Action callback)
    {
        yield return new WaitForSecondsRealtime(time);
        callback();
    }

}
