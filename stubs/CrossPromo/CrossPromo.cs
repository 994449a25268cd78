// Stand-in for the cross-promotion SDK (CrossPromo.Unity.CrossPromotion and its models) and the publisher SDK's
// cross-promo model (FenvaZo.CrossPromo.Models.AssetModel). The network serves one test campaign: a session start
// answers initComplete; a show request, once a container is ready, raises shown and prints a "[cross promo]" line.
using System;

namespace CrossPromo.Unity.Models
{
    /// A promoted game's asset.
    public class AssetModel { }
}

namespace CrossPromo.Unity
{
    using CrossPromo.Unity.Models;

    public class CrossPromoCallback
    {
        public event Action<string> initComplete;       // raised with the format once a campaign is ready
        public event Action<AssetModel> shown;
        public event Action<AssetModel> click;
        public event Action<AssetModel> downloadFinish;
        public event Action<string> error;

        internal void RaiseInitComplete(string format)
        {
            if (initComplete != null)
                initComplete(format);
        }

        internal void RaiseShown(AssetModel asset)
        {
            if (shown != null)
                shown(asset);
        }

        internal void RaiseError(string message)
        {
            if (error != null)
                error(message);
        }
    }

    public class CrossPromotion
    {
        public static CrossPromotion Instance { get; } = new CrossPromotion();

        public CrossPromoCallback Callback { get; } = new CrossPromoCallback();

        private string format = "BigSquare";
        private bool containerReady;
        private AssetModel shownAsset;

        /// Starts a session for a format; the test campaign is ready at once.
        public void Init(string format)
        {
            this.format = format;
            Callback.RaiseInitComplete(format);
        }

        /// The panel's container exists; the panel is laid out in it.
        public void ContainerReady()
        {
            containerReady = true;
        }

        public void Show()
        {
            if (!containerReady)
            {
                Callback.RaiseError("No cross promo container for format " + format);
                return;
            }
            shownAsset = new AssetModel();
            Console.WriteLine("[cross promo] shown test campaign (" + format + ")");
            Callback.RaiseShown(shownAsset);
        }

        public void Hide()
        {
            if (shownAsset == null)
                return;
            Console.WriteLine("[cross promo] hidden test campaign");
            shownAsset = null;
        }
    }
}

namespace FenvaZo.CrossPromo.Models
{
    /// The cross-promo asset the publisher SDK hands to its success callback.
    public class AssetModel { }
}
