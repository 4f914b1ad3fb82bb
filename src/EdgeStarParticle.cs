/*
 * Moves a star particle back and forth along an edge tube, endlessly, while spinning around the
 * tube's axis. SetPositions fixes the two endpoints, either from given points or from the parent
 * TubeRenderer. StartAnimation then places the child named Star off the axis and loops the travel,
 * picking a random direction for each pass.
 */
using System;
using System.Collections;
using UnityEngine;

public class EdgeStarParticle : MonoBehaviour
{
    private Vector3 source;
    private Vector3 target;
    private Transform Star;
    private float distance = 0.1f;

    public void SetPositions(Vector3 sourcePosition, Vector3 targetPosition) {
        source = sourcePosition;
        target = targetPosition;
        distance = Vector3.Distance(source, target);
    }

    /// <summary>
    /// Reads the parent's TubeRenderer, so the object must already be parented to an edge that has
    /// one.
    /// </summary>
    public void SetPositions()
    {
        source = transform.parent.GetComponent<TubeRenderer>().GetPosition(0);
        target = transform.parent.GetComponent<TubeRenderer>().GetPosition(1);
        distance = Vector3.Distance(source, target);
    }

    IEnumerator RotateAroundTube(float radius) {
        Star = transform.Find("Star");

        // Determine a direction vector perpendicular to the tube
        Vector3 direction = (source - target).normalized;

        Vector3 perpendicularDirection;
        // Crossing with an axis almost parallel to the tube gives a near-zero vector, so the axis
        // used is switched.
        if (Mathf.Abs(Vector3.Dot(direction, Vector3.up)) > 0.9f) {
            perpendicularDirection = Vector3.Cross(direction, Vector3.right).normalized;
        } else if (Mathf.Abs(Vector3.Dot(direction, Vector3.forward)) > 0.9f) {
            perpendicularDirection = Vector3.Cross(direction, Vector3.up).normalized;
        } else {
            perpendicularDirection = Vector3.Cross(direction, Vector3.forward).normalized;
        }

        // Calculate the initial position of the star
        Vector3 starOffset = perpendicularDirection * (1.5f * radius);
        // Star is a child, so when this object later spins around the tube axis, the offset of 1.5
        // tube radii swings the star around the tube.
        Star.position = new Vector3(
            transform.position.x + starOffset.x,
            transform.position.y + starOffset.y,
            transform.position.z + starOffset.z
        );

        Coroutine currentCoroutine = null;

        while (true) {
            // About four passes in ten swap the endpoints, which reverses the direction of travel.
            if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.6f) {
                Vector3 tempPosition = source;
                source = target;
                target = tempPosition;
            } 

            // A pass lasts distance / 0.005 seconds, so a tube of length 0.5 takes 100 s. Each
            // frame adds a 0.36 degree turn about the tube axis and keeps the star facing the
            // camera. Yielding the Coroutine waits for the pass to finish.
            yield return currentCoroutine = StartCoroutine(Animation((distance / 0.005f), (float delta) => {
                transform.Rotate(source - target, 0.36f);

                transform.position = Vector3.Lerp(source, target, delta);

                Star.LookAt(SceneCamera.Instance.transform);
            }));
        }
    }

    public void StartAnimation(float radius)
    {
        StartCoroutine(RotateAroundTube(radius));
    }

    public IEnumerator Animation(float duration, Action<float> callback)
    {
        // Each pass starts at a random point in its first half: with duration 100 and a draw of
        // 0.3, time begins at 30 and the first callback gets 0.3.
        float time = duration * UnityEngine.Random.Range(0f, 0.5f);
        callback(time / duration);
        while (time < duration)
        {
            time += Time.deltaTime;
            callback(time / duration);
            yield return new WaitForEndOfFrame();
        }
        callback(1);
    }

}
