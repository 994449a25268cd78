using UnityEngine;

using CrossPromo.Unity.Models;

public class ExampleCrossPromoScript : MonoBehaviour
{
    void Start()
    {
        // Handlers are attached before Init so completion and errors raised during it are caught.
        CrossPromo.Unity.CrossPromotion.Instance.Callback.click +=
            OnClick;
        CrossPromo.Unity.CrossPromotion.Instance.Callback.error +=
            OnError;
        CrossPromo.Unity.CrossPromotion.Instance.Callback.shown +=
            OnShown;
        CrossPromo.Unity.CrossPromotion.Instance.Callback.downloadFinish +=
            OnDownloadFinish;
        CrossPromo.Unity.CrossPromotion.Instance.Callback
            .initComplete += OnInitComplete;

        // Initialize the session
        CrossPromo.Unity.CrossPromotion.Instance.
            Init("BigSquare");
    }

    // Called when the session is ready to launch the showroom
    static void OnInitComplete(string format)
    {
        // Shows the panel as soon as the session is ready, with no further checks.
        CrossPromo.Unity.CrossPromotion.Instance.Show();
    }

    // Called when the showroom is shown
    static void OnShown(AssetModel asset)
    {
    }

    // Called when the user clicks install or learn more
    static void OnClick(AssetModel asset)
    {
    }

    // Called when a download has finish for an asset
    static void OnDownloadFinish(AssetModel asset)
    {
    }

    // Called when an error has happen
    static void OnError(string message)
    {
    }
}
