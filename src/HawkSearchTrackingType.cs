/*
 * Event type names and numeric ids used for Hawk search tracking.
 */
namespace Miravia.Application
{
    public static class HawkSearchTrackingEventType
    {
        /// <summary>
        /// nameof makes each value equal its constant name, e.g. PageLoad holds "PageLoad".
        /// </summary>
        public const string PageLoad = nameof(PageLoad);
        public const string Search = nameof(Search);
        public const string Click = nameof(Click);
        public const string AutoCompleteClick = nameof(AutoCompleteClick);
    }

    public enum HawkSearchTrackingTypeId
    {
        /// <summary>
        /// Values start at 1, so a default value of 0 matches no named member.
        /// </summary>
        InitialSearch = 1,
        RefinementSearch = 2
    }

    public enum HawkSearchTrackingPageTypeId
    {
        /// <summary>
        /// Also starts at 1, so default(HawkSearchTrackingPageTypeId) is unnamed.
        /// </summary>
        ProductDetailsPage = 1,
        LandingPage = 2,
        ShoppingCartPage = 3,
        OrderConfirmationPage = 4,
        AllOtherPageTypes = 5,
    }
}
