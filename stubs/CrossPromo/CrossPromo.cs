// Stand-in for the cross-promotion SDK (CrossPromo.Unity.CrossPromotion and its models) and the publisher SDK's
// cross-promo model (FenvaZo.CrossPromo.Models.AssetModel). The network has no campaign: every session start
// or show request is answered with the error event; nothing is ever shown.
using System;

namespace CrossPromo.Unity.Models
{
    /// A promoted game's asset (the network never serves one).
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

        /// Starts a session for a format; the network answers that it has no campaign for it.
        public void Init(string format)
        {
            this.format = format;
            Callback.RaiseError("No cross promo campaign available for format " + format);
        }

        /// The panel's container exists; the panel would be laid out in it.
        public void ContainerReady()
        {
            containerReady = true;
        }

        public void Show()
        {
            Callback.RaiseError("No cross promo campaign to show (" + format + (containerReady ? ", container ready)" : ", no container)"));
        }

        /// Nothing is ever on screen, so there is nothing to take down.
        public void Hide() { }
    }
}

namespace FenvaZo.CrossPromo.Models
{
    /// The cross-promo asset the publisher SDK hands to its success callback.
    public class AssetModel { }
}
