/*
 * Field names for Hawk search documents, grouped as document fields, facet names and landing page
 * paths.
 */
namespace Miravia.Application
{
    /// <summary>
    /// Keys read from search documents; several share the productattr_ prefix that most facet names
    /// also use.
    /// </summary>
    public struct HawkDocumentFields
    {
        public const string ProductId = "unique_id";
        public const string Name = "name";
        public const string Image = "image";
        public const string CountryOfOrigin = "productattr_countryoforigin";
        public const string ProductCode = "product_code";
        public const string SampleItem = "productattr_sampleitem";
        public const string ContentNet = "productattr_contentnet";
    }

    /// <summary>
    /// Facet names that search requests and results can filter or group on.
    /// </summary>
    public struct HawkFacets
    {
        public const string GuidedQuestions = "productattr_guidedquestions";
        public const string ProductType = "productattr_producttype";
        public const string Category = "category";
        public const string ProductGroup = "productattr_productgroup";
        public const string BrandName = "productattr_brandname";
    }

    /// <summary>
    /// Landing page paths, each starting with a slash.
    /// </summary>
    public struct HawkLandingPages
    {
        public const string Products = "/products";
        public const string EarthChoice = "/products-earthchoice";
        public const string Exploration = "/product-exploration";
    }
}
