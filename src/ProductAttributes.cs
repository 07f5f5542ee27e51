/*
 * Product attribute keys, in a custom group and a web group. These camelCase keys differ from the
 * lower-case productattr_ names in HawkDocumentFields for similar data, e.g. contentNet against
 * productattr_contentnet, so keep the two sets apart.
 */
namespace Miravia.Application
{
    public struct ProductAttributes
    {
        //Custom Attributes
        public const string ContentNet = "contentNet";
        public const string SampleItem = "sampleItem";
        public const string CountryOfOrigin = "countryOfOrigin";
        public const string Reduce = "reduce";
        public const string Reuse = "reuse";
        /// <summary>
        /// Some key strings differ from their constant names: Renewable is "renewRenewable",
        /// Compostable "renewCompostable", Recyclable "recycleRecyclable" and RecycledContent
        /// "recycleRecycledContent". Match on the string, not the constant name.
        /// </summary>
        public const string Renewable = "renewRenewable";
        public const string Compostable = "renewCompostable";
        public const string Recyclable = "recycleRecyclable";
        public const string RecycledContent = "recycleRecycledContent";
        public const string CatalogMaterialType = "catalogMaterialType";
        public const string Highlights = "highlights";
        public const string CatalogColor = "catalogColor";
        /// <summary>
        /// Gtin and the pallet keys (TotalPalletQuantity, PalletTie, PalletHi) keep plain camelCase
        /// strings that match their names.
        /// </summary>
        public const string Gtin = "gtin";
        public const string TotalPalletQuantity = "totalPalletQuantity";
        public const string PalletTie = "palletTie";
        public const string PalletHi = "palletHi";
        public const string Temp = "temp";
        public const string Capacity = "capacity";
        public const string ResinCode = "resinCode";
        public const string BrandName = "brandName";
        public const string ProductType = "productType";
        public const string Size = "size";
        public const string UnitOfSize = "unitOfSize";

        //Web Attributes
        public const string CaseHeightGrossIN = "caseHeightGrossIN";
        /// <summary>
        /// Web keys come in unit pairs, one per measurement system: case height, length and width
        /// in IN and CM, volume in SQFT and MSQ, weight in LBS and KGS, and storage temperatures in
        /// F and C.
        /// </summary>
        public const string CaseHeightGrossCM = "caseHeightGrossCM";
        public const string CaseLengthGrossIN = "caseLengthGrossIN";
        public const string CaseLengthGrossCM = "caseLengthGrossCM";
        public const string CaseVolumeGrossSQFT = "caseVolumeGrossSQFT";
        public const string CaseVolumeGrossMSQ = "caseVolumeGrossMSQ";
        public const string CaseWeightGrossLBS = "caseWeightGrossLBS";
        public const string CaseWeightGrossKGS = "caseWeightGrossKGS";
        public const string CaseWidthGrossIN = "caseWidthGrossIN";
        public const string CaseWidthGrossCM = "caseWidthGrossCM";
        public const string MinimumStorageTemperatureF = "minimumStorageTemperatureF";
        public const string MinimumStorageTemperatureC = "minimumStorageTemperatureC";
        public const string MaximumStorageTemperatureF = "maximumStorageTemperatureF";
        public const string MaximumStorageTemperatureC = "maximumStorageTemperatureC";
    }
}
