/*
 * Keeps a static handle to this component and offers a review request that, as shown, always
 * returns false and writes a not-supported message to an optional Text.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

public class StoreReviewController : MonoBehaviour
{
	public static StoreReviewController instance;

    [DllImport("__Internal", EntryPoint = "_UnityStoreReviewControllerRequestReview")]
    static extern int _UnityStoreReviewControllerRequestReview();

    public Text debugText;

    void Start()
    {
        // Assigned only in Start, so instance stays null until this component has started.
        instance = this;
    }

    public bool requestReview()
    {
        int success = 0;
        if (debugText != null)
        {
            debugText.text = "This platform does not support SKStoreReviewController";
        }
        // success is never changed from 0, so this comparison is always false.
        return success == 1;
    }
}
