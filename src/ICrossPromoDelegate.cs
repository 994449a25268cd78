/*
 * Declares the callbacks an implementer receives for cross-promotion initialisation, showing,
 * clicks, errors and finished downloads.
 */
using CrossPromo.Unity.Models;

public interface ICrossPromoDelegate
{
    void OnInitComplete(string format);

    void OnCrossPromoShown(AssetModel asset);

    void OnCrossPromoClick(AssetModel asset);

    void OnCrossPromoError(string errMessage);

    void OnDownloadComplete(AssetModel asset);
}
