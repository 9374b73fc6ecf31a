// Stand-in for the Plugin.StoreReview package, an app store: it prints that the store's review page
// for the app opened.
using System;

namespace Plugin.StoreReview
{
    public static class CrossStoreReview
    {
        public static StoreReview Current { get; } = new StoreReview();
    }

    public class StoreReview
    {
        public void OpenStoreReviewPage(string appId) => Console.WriteLine($"store: review page of {appId} opened");
    }
}
