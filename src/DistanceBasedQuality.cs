/*
 * Swaps an object between high- and low-quality child objects based on its distance from the ball.
 * The check runs five times a second in a coroutine that lives only while the component is
 * enabled. CheckType decides whether "far" is measured along z, along z or y, or as straight-line
 * distance beyond lowQualityDistance. currentQuality starts as None, so the first check always
 * activates one variant, and later checks change objects only when the state changes.
 */
using UnityEngine;

public class DistanceBasedQuality : MonoBehaviour
{
    public enum CheckType
    {
        zDistance,
        distance,
        zOrYDistance
    }

    private enum Quality
    {
        Low,
        High,
        None
    }

    private Transform ballTransform;
    public GameObject highQuality;
    public GameObject lowQuality;
    public CheckType checkType;
    public float lowQualityDistance = 400;
    private Quality currentQuality = Quality.None;

    private Coroutine qualityRoutine = null;

    /// <summary>
    /// A single cached wait is reused on every loop cycle.
    /// </summary>
    private WaitForSeconds checkTime = new WaitForSeconds(0.2f);

    private void OnEnable()
    {
        // The ball transform is fetched once and kept across disable and enable.
        if (!ballTransform)
            ballTransform = Alrenix.Baseball.Ball.Instance.transform;
        qualityRoutine = StartCoroutine(UpdateQuality());
    }

    private void OnDisable()
    {
        // The handle is null only if OnDisable runs before any OnEnable.
        if(qualityRoutine != null)
            StopCoroutine(qualityRoutine);
    }

    System.Collections.IEnumerator UpdateQuality()
    {
        while (true)
        {
            if (isOutOfRange())
            {
                if (currentQuality != Quality.Low)
                {
                    lowQuality.SetActive(true);
                    highQuality.SetActive(false);
                    currentQuality = Quality.Low;
                }
            }
            else if (currentQuality != Quality.High)
            {
                lowQuality.SetActive(false);
                highQuality.SetActive(true);
                currentQuality = Quality.High;
            }
            yield return checkTime;
        }
    }

    private bool isOutOfRange()
    {
        switch (checkType)
        {
            case CheckType.zDistance:
                if (Mathf.Abs(transform.position.z - ballTransform.position.z) > lowQualityDistance)
                    return true;
                break;
            case CheckType.zOrYDistance:
                // One axis alone is enough: with a limit of 400, a 10-unit z gap and a 500-unit y
                // gap counts as out of range.
                if (Mathf.Abs(transform.position.z - ballTransform.position.z) > lowQualityDistance ||
                    Mathf.Abs(transform.position.y - ballTransform.position.y) > lowQualityDistance)
                    return true;
                break;
            case CheckType.distance:
                if (Vector3.Distance(transform.position, ballTransform.position) > lowQualityDistance)
                    return true;
                break;
        }
        return false;
    }
}
